namespace System
{
    public static class MathExtension
    {
        /// <summary>
        /// Example: 180 degrees gives Math.PI, and 90 gives about 1.5708.
        /// </summary>
        public static double DegreeToRadian(this double degree)
        {
            return degree * Math.PI / 180;
        }
    }
}
