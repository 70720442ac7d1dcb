using System;
using Android.Content;

namespace Zaldevex.Utility
{
    static class DeviceHelper
    {
        /// <summary>
        /// Returns True if the device's smallest screen width is that of a phone (under 600 dp)
        /// </summary>
        public static bool IsPhone(Context context)
        {
            var metrics = context.Resources.DisplayMetrics;
            // Using the smaller side makes the result independent of orientation. Pixels divided
            // by density give dp, e.g. 1080 / 3 = 360, a phone.
            return Math.Min(metrics.WidthPixels, metrics.HeightPixels) / metrics.Density < 600;
        }
    }
}
