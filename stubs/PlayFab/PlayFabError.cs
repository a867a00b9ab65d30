// Stand-in for PlayFab's client SDK (PlayFab): the error a call answers with, its codes, and the title settings.
using System.Collections.Generic;
using System.Text;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    /// <summary>The codes that the game checks, and those that the stand-in answers with.</summary>
    public enum PlayFabErrorCode
    {
        Unknown,
        InvalidParams,
        AccountNotFound,
        AccountBanned,
        InvalidEmailOrPassword,
        NotAuthenticated,
        UsernameNotAvailable,
        EmailAddressNotAvailable,
        NameNotAvailable,
        LinkedAccountAlreadyClaimed,
        AccountAlreadyLinked,
        AccountNotLinked,
        ItemNotFound,
        WrongVirtualCurrency,
        WrongPrice,
        InsufficientFunds,
        NoRemainingUses,
        CouponCodeNotFound,
        CouponAlreadyRedeemed,
        InvalidReceipt,
        SharedGroupNotFound,
        CloudScriptNotFound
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
