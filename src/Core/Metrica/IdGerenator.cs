namespace Core.Metrica
{
    /// <summary>
    /// The digits of the short player codes: a PlayFab id rewritten in base 36 with these symbols,
    /// most significant first. Codes are compared upper-case, so only upper-case letters appear.
    /// </summary>
    public static class IdGerenator
    {
        public const string symbols = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    }
}
