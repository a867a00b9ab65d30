// Stand-in for PlayFab's client SDK (PlayFab.ClientModels): the cloud script call and its result.
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
    public class ExecuteCloudScriptRequest : PlayFabRequestCommon
    {
        public string FunctionName;
        public object FunctionParameter;
        public int? SpecificRevision;
    }

    public class ExecuteCloudScriptResult : PlayFabResultCommon
    {
        /// <summary>What the function returned, parsed: a JsonObject, JsonArray, string, number or bool.</summary>
        public object FunctionResult;
        public ScriptExecutionError Error;
        public List<LogStatement> Logs;
    }

    public class ScriptExecutionError
    {
        public string Error;
        public string Message;
        public string StackTrace;
    }

    public class LogStatement
    {
        public string Level;
        public string Message;
        public object Data;
    }
}
