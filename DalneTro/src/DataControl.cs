using System;

namespace DalneTro
{
    public class DataControl
    {
        public static string GetNowDate()
        {
            // Local clock. Called separately from GetNowTime, the two reads can fall on either
            // side of midnight.
            return DateTime.Now.ToString("yyyy-MM-dd");
        }

        public static string GetNowTime()
        {
            // Zero-padded 24-hour time, so 9:05:03 shows as 09:05:03.
            return DateTime.Now.ToString("HH:mm:ss");
        }
    }
}
