/*
 * Formats an array for logs: a null or empty array gives "label clear"; ["a","b"] with "guns"
 * gives "guns: a b ".
 */
namespace UI.UGUI
{
    public static class StringArrayExtensions
    {
        public static string GetDebugString(this string[] array, string items)
        {
            if (array == null || array.Length == 0)
            {
                return items + " clear";
            }

            var res = items + ": ";
            foreach (var id in array)
            {
                res += id + " ";
            }
            return res;
        }
    }
}
