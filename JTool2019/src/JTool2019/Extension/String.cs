namespace System
{
    public static class StringExtension
    {
        /// <summary>
        /// Returns s itself when it is no longer than count; a negative count throws.
        /// </summary>
        public static string Left(this string s, int count)
        {
            return s.Length <= count ? s : s.Substring(0, count);
        }
    }
}
