/*
 * Wraps UnityEngine.Debug with static helpers that tag each message with a category prefix and a
 * HH:mm:ss time, and adds an optional plain-text log file. InitializeFileWriting hooks Unity's
 * logMessageReceived, so every message Unity logs, including those from these helpers, goes to
 * WriteInFile. WriteInFile creates a file under ServersLogs on first use, appends UTF-8 lines, and
 * collapses consecutive duplicates into a count. RenameFile moves that file to a name carrying a
 * lobby id, and Close shuts the stream and turns file output off for good. All file work first
 * asks WriteLogFile, which reads Client.Settings.WriteLogFile unless Close has run.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Core
{
    public static class Debug
    {
        /// <summary>
        /// The helpers wrap a prefix as "[" + prefix + " " + time + "] ", so Log("hi") at 14:05:09
        /// prints "[[Common]  14:05:09] hi", with doubled brackets and two spaces, because each
        /// prefix already has brackets and a trailing space.
        /// </summary>
        private const string PREFIX_COMMON = "[Common] ";
        private const string PREFIX_SERVER = "[Server] ";
        private const string PREFIX_CONNECTION = "[Connection] ";
        private const string PREFIX_NETWORK_MESSAGES = "[Msg] ";
        private const string PREFIX_GAME_STATES = "[GameStates] ";
        private const string PREFIX_USERS = "[Users] ";
        private const string PREFIX_MATCH_MAKING = "[MatchMaking] ";
        private const string PREFIX_SKILLS = "[Skills] ";
        private const string PREFIX_PLAYFAB = "[PlayFab] ";
        private const string PREFIX_UI = "[UI] ";
        private const string PREFIX_COLLISIONS = "[Collisions] ";
        private const string PREFIX_VISUAL = "[Visual] ";
        private const string PREFIX_ANALYTICS = "[Analytics] ";
        private const string PREFIX_LOADING = "[Loading] ";
        private const string PREFIX_GROUP = "[Group] ";
        private const string PREFIX_TUTORIAL = "[Tutorial] ";
        private const string PREFIX_MAGICALLY = "[MAGIC] ";
        
        /// <summary>
        /// Relative path of the current log file. It stays null until the first WriteInFile call
        /// and is replaced by RenameFile.
        /// </summary>
        private static string fileName;
        /// <summary>
        /// Opened lazily by WriteInFile. RenameFile closes and nulls it so the next write reopens
        /// at the new fileName.
        /// </summary>
        private static FileStream writeStream;
        /// <summary>
        /// "Log" plus the creation time. RenameFile reuses it so a renamed file keeps the time of
        /// its first write.
        /// </summary>
        private static string dateName;

        /// <summary>
        /// Hold the last text written and how many identical calls followed it. The pending count
        /// is written only when a different line arrives.
        /// </summary>
        private static string lastWritedText;
        private static int repeatTextCount;

        /// <summary>
        /// Set only by Close and never cleared, so after Close no file operation runs again.
        /// </summary>
        private static bool debugIsClosed;

        /// <summary>
        /// Local wall-clock time in 24-hour form, evaluated on every call.
        /// </summary>
        private static string LogTime
        {
            get { return DateTime.Now.ToString("HH:mm:ss"); }
        }

        public static void RenameFile(string lobbyId)
        {
            if (!WriteLogFile())
                return;

            // Both names are set only by WriteInFile, so a rename before the first write does
            // nothing.
            if (string.IsNullOrEmpty(dateName) || string.IsNullOrEmpty(fileName))
                return;
            
            try
            {
                string fullFileName = Path.GetFullPath(fileName);
                
                string newFileName = fullFileName;

                // The cut keeps the "...Log<time>__" head: "Id." matches a fresh file and "Lobby_"
                // matches one already renamed. For example "ServersLogs/LogX__Id.abc123.txt" with
                // lobby 42 becomes "ServersLogs/LogX__Lobby_42.txt".
                if(fullFileName.IndexOf("Id.") >= 0)
                    newFileName = fullFileName.Remove(fullFileName.IndexOf("Id."));
                else if (fullFileName.IndexOf("Lobby_") >= 0)
                    newFileName = fullFileName.Remove(fullFileName.IndexOf("Lobby_"));

                newFileName = newFileName + "Lobby_" + lobbyId + ".txt";

                // Same name as a relative path with spaces removed and ':' and '/' turned into
                // dots, kept as fileName for later writes.
                string updatedFileName = Path.Combine("ServersLogs", string.Format("{0}__Lobby_{1}.txt", dateName, lobbyId).Replace(" ", "").Replace(":", ".").Replace("/", "."));

                // The stream holds the file open, so it is closed before File.Move moves the file.
                if (writeStream != null)
                {
                    writeStream.Close();
                    writeStream = null;
                }

                // File.Move throws if the target already exists or the source is gone. The catch
                // below then leaves fileName unchanged.
                File.Move(fullFileName, newFileName);

                fileName = updatedFileName;
            }
            catch (Exception)
            {
                // Goes through Unity, so when the handler is hooked this line also reaches
                // WriteInFile, which reopens the old file name.
                LogError("EXEPTION WHEN rename log file!!!!");
                return;
            }

        }

        public static void InitializeFileWriting()
        {
            // Checked only once here. Each call adds another subscription, and a setting enabled
            // later is not picked up.
            if(WriteLogFile())
                Application.logMessageReceived += ApplicationOnLogMessageReceived;
        }

        private static void ApplicationOnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            // Condition and stack trace are joined on one line, so a multi-line stack trace still
            // produces several lines in the file.
            WriteInFile(condition + ": " + stackTrace);
        }

        public static void WriteInFile(string text)
        {
            if (!WriteLogFile())
                return;
            
            // The name is built on first use, in the ServersLogs folder. Spaces are removed and
            // colons and slashes become dots so the culture-formatted date and time are valid in a
            // file name. The suffix is 6 hex characters of a new Guid.
            if (string.IsNullOrEmpty(fileName))
            {
                dateName = string.Format("Log{0}", DateTime.Now);
                fileName = Path.Combine("ServersLogs",
                    string.Format("{0}__Id.{1}.txt", dateName, Guid.NewGuid().ToString().Substring(0,6)).Replace(" ", "").Replace(":", ".").Replace("/", "."));
            }

            // A null stream means first use or a rename. FileMode.Append adds to an existing file
            // rather than truncating it.
            if (writeStream == null)
            {
                if (!string.IsNullOrEmpty(Path.GetDirectoryName(fileName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                }

                writeStream = new FileStream(fileName, FileMode.Append, FileAccess.Write);
            }

            // Only an exact match with the previous text counts as a repeat. For A, A, A, B the
            // file gets "A", the REPEATED 2 marker, then "B". A count still pending at Close is
            // never written.
            if (lastWritedText == text)
            {
                repeatTextCount++;
                return;
            }
            if (repeatTextCount > 0)
            {
                // GetBytes does not emit a byte order mark even with true, so the file holds only
                // the text bytes.
                byte[] buf1 = new System.Text.UTF8Encoding(true).GetBytes(string.Format("-=< previous line REPEATED {0} more times >=-\n", repeatTextCount));
                writeStream.Write(buf1, 0, buf1.Length);
                writeStream.Flush();
            }
            lastWritedText = text;
            repeatTextCount = 0;

            var buf2 = new UTF8Encoding(true).GetBytes(text + "\n");
            writeStream.Write(buf2, 0, buf2.Length);
            // Each write is flushed so lines reach disk even if the process ends without Close.
            writeStream.Flush();
        }

        public static void Close()
        {
            if (!WriteLogFile())
                return;
            
            // The stream is closed but not nulled. WriteInFile never reaches it again because
            // debugIsClosed makes WriteLogFile return false.
            if (writeStream != null)
                writeStream.Close();
            debugIsClosed = true;
        }

        /// <summary>
        /// Gate for every file operation. It returns false after Close regardless of the setting.
        /// </summary>
        public static bool WriteLogFile()
        {
            if (debugIsClosed)
                return false;

            return Client.Settings.WriteLogFile;
        }
        
        /// <summary>
        /// Each Log/LogError pair below follows this pattern and differs only in prefix and Unity
        /// severity. With the handler hooked, the formatted text is also written to the file.
        /// </summary>
        public static void Log(object message)
        {
            UnityEngine.Debug.Log("[" + PREFIX_COMMON + " " + LogTime + "] " + message);
        }

        public static void LogWarning(object message)
        {
            UnityEngine.Debug.LogWarning("[" + PREFIX_COMMON + " " + LogTime + "] " + message);
        }

        public static void LogError(object message)
        {
            UnityEngine.Debug.LogError("[" + PREFIX_COMMON + " " + LogTime + "] " + message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            // Only the format string gets the prefix. Braces inside the prefix or time would be
            // parsed as format items, and neither contains any.
            UnityEngine.Debug.LogFormat("[" + PREFIX_COMMON + " " + LogTime + "] " + format, args);
        }


        public static void LogSkills(object message)
        {
            UnityEngine.Debug.Log("[" + PREFIX_SKILLS + " " + LogTime + "] " + message);
        }

        public static void LogErrorSkills(object message)
        {
            UnityEngine.Debug.LogError("[" + PREFIX_SKILLS + " " + LogTime + "] " + message);
        }

        public static void LogServer(object message)
        {
            UnityEngine.Debug.Log("[" + PREFIX_SERVER + " " + LogTime + "] " + message);
        }

        public static void LogErrorServer(object message)
        {
            UnityEngine.Debug.LogError("[" + PREFIX_SERVER + " " + LogTime + "] " + message);
        }

        public static void LogGameStates(object message)
        {
            UnityEngine.Debug.Log("[" + PREFIX_GAME_STATES + " " + LogTime + "] " + message);
        }

        public static void LogErrorGameStates(object message)
        {
            UnityEngine.Debug.LogError("[" + PREFIX_GAME_STATES + " " + LogTime + "] " + message);
        }
        
        public static void LogAnalytics(object message)
        {
            UnityEngine.Debug.Log("[" + PREFIX_ANALYTICS + " " + LogTime + "] " + message);
        }

        public static void LogErrorAnalytics(object message)
        {
            UnityEngine.Debug.LogError("[" + PREFIX_ANALYTICS + " " + LogTime + "] " + message);
        }

        public static void LogNetworkMessage(object message)
        {
            UnityEngine.Debug.Log("[" + PREFIX_NETWORK_MESSAGES + " " + LogTime + "] " + message);
        }

        public static void LogErrorNetworkMessage(object message)
        {
            UnityEngine.Debug.LogError("[" + PREFIX_NETWORK_MESSAGES + " " + LogTime + "] " + message);
        }

        public static void LogConnection(object message)
        {
            UnityEngine.Debug.Log("[" + PREFIX_CONNECTION + " " + LogTime + "] " + message);
        }

        public static void LogErrorConnection(object message)
        {
            UnityEngine.Debug.LogError("[" + PREFIX_CONNECTION + " " + LogTime + "] " + message);
        }


        public static void LogUsers(object message)
        {
            UnityEngine.Debug.Log("[" + PREFIX_USERS + " " + LogTime + "] " + message);
        }

        public static void LogErrorUsers(object message)
        {
            UnityEngine.Debug.LogError("[" + PREFIX_USERS + " " + LogTime + "] " + message);
        }

        public static void LogMatchMaking(object message)
        {
            UnityEngine.Debug.Log("[" + PREFIX_MATCH_MAKING + " " + LogTime + "] " + message);
        }

        public static void LogErrorMatchMaking(object message)
        {
            UnityEngine.Debug.LogError("[" + PREFIX_MATCH_MAKING + " " + LogTime + "] " + message);
        }


        public static void LogPlayFab(object message)
        {
            UnityEngine.Debug.Log("[" + PREFIX_PLAYFAB + " " + LogTime + "] " + message);
        }

        public static void LogErrorPlayFab(object message)
        {
            UnityEngine.Debug.LogError("[" + PREFIX_PLAYFAB + " " + LogTime + "] " + message);
        }

        public static void LogGroup(object message)
        {
            UnityEngine.Debug.Log("[" + PREFIX_GROUP + " " + LogTime + "] " + message);
        }

        public static void LogErrorGroup(object message)
        {
            UnityEngine.Debug.LogError("[" + PREFIX_GROUP + " " + LogTime + "] " + message);
        }
        
        public static void LogTutorial(object message)
        {
            UnityEngine.Debug.Log("[" + PREFIX_TUTORIAL + " " + LogTime + "] " + message);
        }

        public static void LogErrorTutorial(object message)
        {
            UnityEngine.Debug.LogError("[" + PREFIX_TUTORIAL + " " + LogTime + "] " + message);
        }
        
        

        public static void LogUI(object message)
        {
            UnityEngine.Debug.Log("[" + PREFIX_UI + " " + LogTime + "] " + message);
        }

        public static void LogErrorUI(object message)
        {
            UnityEngine.Debug.LogError("[" + PREFIX_UI + " " + LogTime + "] " + message);
        }

        /// <summary>
        /// The body is empty, so ordinary collision messages produce no output. Only
        /// LogErrorCollisions emits the Collisions prefix.
        /// </summary>
        public static void LogCollisions(object message)
        {
        }

        public static void LogErrorCollisions(object message)
        {
            UnityEngine.Debug.LogError("[" + PREFIX_COLLISIONS + " " + LogTime + "] " + message);
        }

        public static void LogVisuals(object message)
        {
            UnityEngine.Debug.Log("[" + PREFIX_VISUAL + " " + LogTime + "] " + message);
        }

        public static void LogErrorVisuals(object message)
        {
            UnityEngine.Debug.LogError("[" + PREFIX_VISUAL + " " + LogTime + "] " + message);
        }

        /// <summary>
        /// Loading has only an info-level helper, with no error counterpart.
        /// </summary>
        public static void LogLoading(object message)
        {
            UnityEngine.Debug.Log("[" + PREFIX_LOADING + " " + LogTime + "] " + message);
        }
        
        public static void LogSomeMagic(object message)
        {
            UnityEngine.Debug.Log("[" + PREFIX_MAGICALLY + " " + LogTime + "] " + message);
        }

        public static void LogErrorSomeMagic(object message)
        {
            UnityEngine.Debug.LogError("[" + PREFIX_MAGICALLY + " " + LogTime + "] " + message);
        }



        /// <summary>
        /// A call with exactly three arguments binds to this overload. C# prefers a candidate whose
        /// optional parameters are not filled in by default.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
            UnityEngine.Debug.DrawLine(start, end, color);
        }

        /// <summary>
        /// duration 0 keeps the line for a single frame, as UnityEngine.Debug.DrawLine does.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0.0f)
        {
            UnityEngine.Debug.DrawLine(start, end, color, duration);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0.0f)
        {
            UnityEngine.Debug.DrawRay(start, dir, color, duration);
        }

        /// <summary>
        /// Pauses the editor, passing straight through to Unity.
        /// </summary>
        public static void Break()
        {
            UnityEngine.Debug.Break();
        }

        public static void DrawAttentionPosition(Vector3 position, Color color = default(Color), float time = 5f, float size = 10f)
        {
            // default(Color) is transparent black (0,0,0,0), so passing that color explicitly also
            // turns yellow.
            if (Equals(color, default(Color)))
            {
                color = Color.yellow;
            }
            
            // Draws a vertical ray of length size, then two diagonals from the same point. With
            // size 10 the rays are (0,10,0), (5,5,0) and (-5,5,0), forming a marker that lasts
            // time seconds.
            UnityEngine.Debug.DrawRay(position, Vector3.up * size, color, time);
            
            UnityEngine.Debug.DrawRay(position, Vector3.up * size/2 + Vector3.right * size/2, color, time);
            UnityEngine.Debug.DrawRay(position, Vector3.up * size/2 - Vector3.right * size/2, color, time);
        }
    }
}
