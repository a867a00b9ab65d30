/*
 * Formats the log lines returned by a cloud script call into one string for debugging.
 */
using System;
using PlayFab.ClientModels;

namespace SolleTia.BackEnd
{
    public static class PlayFabCloudScriptsCtrl
    {
        public const int LastCloudRevision = 847;

        public static string ParceResultLogs(ExecuteCloudScriptResult result)
        {
            if (result == null || result.Logs == null || result.Logs.Count <= 0)
                return "";

            var str = "LOG:\n";
            foreach (var log in result.Logs)
            {
                if (log == null)
                    continue;

                // Entries are concatenated with no separator; one log with Level Info, Message x
                // and null Data gives "<Info> x || ".
                str += "<" + log.Level + "> " + log.Message + " || " + log.Data;
            }

            return str;
        }
    }
}
