namespace System
{
    public static class TimeSpanExtension
    {
        /// <summary>
        /// One centisecond is 100,000 ticks.
        /// </summary>
        private const long TICKS_PER_CENTISECOND = TimeSpan.TicksPerMillisecond * 10;

        public static double TotalCentiseconds(this TimeSpan t)
        {
            return (double)t.Ticks / TICKS_PER_CENTISECOND;
        }

        public static TimeSpan FromCentiseconds(this int centiseconds)
        {
            // The product is a long, so 150 gives 1.5 seconds.
            return TimeSpan.FromTicks(centiseconds * TICKS_PER_CENTISECOND);
        }
    }
}
