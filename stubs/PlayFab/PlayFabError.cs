// Stand-in for PlayFab's client SDK (PlayFab): the error a call answers with, its codes, and the title settings.
using System.Collections.Generic;
using System.Text;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    /// <summary>The codes that the game checks, and those that the stand-in answers with, numbered as the SDK numbers them.</summary>
    public enum PlayFabErrorCode
    {
        Unknown = 1,
        InvalidParams = 1000,
        AccountNotFound = 1001,
        AccountBanned = 1002,
        EmailAddressNotAvailable = 1006,
        UsernameNotAvailable = 1009,
        AccountAlreadyLinked = 1011,
        LinkedAccountAlreadyClaimed = 1012,
        AccountNotLinked = 1014,
        CouponCodeNotFound = 1016,
        InvalidReceipt = 1021,
        ItemNotFound = 1047,
        WrongVirtualCurrency = 1052,
        WrongPrice = 1053,
        NameNotAvailable = 1058,
        InsufficientFunds = 1059,
        NoRemainingUses = 1062,
        NotAuthenticated = 1074,
        InvalidSharedGroupId = 1088,
        CloudScriptNotFound = 1136,
        InvalidEmailOrPassword = 1142,
        CouponAlreadyRedeemed = 1226
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;

        public string GenerateErrorReport()
        {
            var report = new StringBuilder().Append(Error).Append(": ").Append(ErrorMessage);
            if (ErrorDetails != null)
            {
                foreach (KeyValuePair<string, List<string>> detail in ErrorDetails)
                {
                    report.Append('\n').Append(detail.Key).Append(": ").Append(string.Join(", ", detail.Value));
                }
            }
            return report.ToString();
        }
    }
}
