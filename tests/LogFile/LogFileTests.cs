/*
 * Runs the game in a new temporary working folder to check the log-file setting. A plain start
 * writes nothing there. A start with --WriteLogFile writes one file under ServersLogs that holds
 * the startup line and folds a repeated line into a repeat marker. The finally block restores the
 * working directory and deletes the folder even when an assert fails.
 */
using System.IO;
using System.Linq;
using Player;
using UI.UGUI;
using Xunit;

namespace Game.Tests.LogFile
{
    public class LogFileTests
    {
        [Fact]
        public void WithTheSettingOnTheLogIsWrittenToAFileInTheServersLogsFolderAndWithItOffNothingIs()
        {
            string working = Directory.GetCurrentDirectory();
            string folder = Directory.CreateTempSubdirectory().FullName;
            Directory.SetCurrentDirectory(folder);
            try
            {
                Lobby.Lobby.Open();
                // A start without the setting leaves the folder empty.
                Assert.Empty(Directory.GetFileSystemEntries(folder));

                BootScenes.Load("--WriteLogFile");
                // The second start runs in the same process and waits for the match panel before
                // logging.
                Lobby.Lobby.RunUntil(() => WindowManager.GetLastPanelType() == PanelType.MatchGamePanel);
                UnityEngine.Debug.Log("one line");
                UnityEngine.Debug.Log("one line");
                UnityEngine.Debug.Log("another line");
                Core.Debug.Close();

                string file = Assert.Single(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
                // The name starts with Log, has no path separators before __Id., and ends in six
                // lowercase hex digits and .txt.
                Assert.Matches(@"^Log[^/\\]+__Id\.[0-9a-f]{6}\.txt$", Path.GetFileName(file));
                Assert.Equal(Path.Combine(folder, "ServersLogs"), Path.GetDirectoryName(file));
                string[] lines = File.ReadAllLines(file);
                Assert.Contains(lines, line => line.Contains("Client and SharedSingletons initialized."));
                // The last three lines are the first message, a marker counting its one repeat,
                // and the other message; each message is followed by a colon and a space.
                Assert.Equal(new[] { "one line: ", "-=< previous line REPEATED 1 more times >=-", "another line: " }, lines.Skip(lines.Length - 3));
            }
            finally
            {
                Directory.SetCurrentDirectory(working);
                Directory.Delete(folder, true);
            }
        }
    }
}
