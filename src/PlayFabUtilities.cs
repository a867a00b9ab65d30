using System;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI.UGUI;

/// <summary>
/// Helpers for the values that the back end sends: Java epoch milliseconds, JSON objects, and
/// player names.
/// </summary>
public static class PlayFabUtilities
{
    private static readonly DateTime JavaEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Milliseconds since 1970-01-01 UTC, as the back end stores times, to a UTC DateTime.
    /// </summary>
    public static DateTime ToDateTimeFromJavaMilliseconds(this long milliseconds)
    {
        return JavaEpoch.AddMilliseconds(milliseconds);
    }

    /// <summary>
    /// The value under key when json is a JSON object that holds it; otherwise null.
    /// </summary>
    public static object FindJsonObject(object json, string key)
    {
        var jsonObject = json as JsonObject;
        if (jsonObject == null || key == null || !jsonObject.ContainsKey(key))
            return null;
        return jsonObject[key];
    }

    /// <summary>The cloud script function answered with "status": "OK".</summary>
    public static bool IsStatusOk(this ExecuteCloudScriptResult result)
    {
        var json = result?.FunctionResult as JsonObject;
        return json != null && json.ContainsKey("status") && json["status"] as string == "OK";
    }

    /// <summary>
    /// The whole days of span with the localized "days" word and a space, e.g. "2 d ", or an empty
    /// string under a day, so that a "hh:mm:ss" text can follow.
    /// </summary>
    public static string GetDaysFromTimeSpan(this TimeSpan span)
    {
        return span.Days > 0 ? $"{span.Days} {Localization.Get("common_days_short")} " : "";
    }

    /// <summary>
    /// A player name keeps letters, digits and '_' only, so "  Bob the-1st " gives "Bobthe1st".
    /// </summary>
    public static string ClearOutName(string name)
    {
        if (string.IsNullOrEmpty(name))
            return "";

        var cleared = new System.Text.StringBuilder(name.Length);
        foreach (var symbol in name)
        {
            if (char.IsLetterOrDigit(symbol) || symbol == '_')
                cleared.Append(symbol);
        }
        return cleared.ToString();
    }
}
