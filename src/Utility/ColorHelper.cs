using Android.Graphics;

using static Zaldevex.ZaldevexActivity;

namespace Zaldevex.Utility
{
    static class ColorHelper
    {
        /// <summary>
        /// Gets the text color of a status message
        /// </summary>
        public static Color GetStatusMessageForegroundColor(StatusMessageType msgType)
        {
            // Black text for warnings, white for every other type.
            return msgType == StatusMessageType.Warning ? Color.Black : Color.White;
        }

        /// <summary>
        /// Gets the background color of a status message
        /// </summary>
        public static Color GetStatusMessageBackgroundColor(StatusMessageType msgType)
        {
            switch (msgType)
            {
                case StatusMessageType.Warning:
                    return Color.ParseColor("#FFC107");
                case StatusMessageType.Success:
                    return Color.ParseColor("#2E7D32");
                case StatusMessageType.Failure:
                    return Color.ParseColor("#C62828");
                default:
                    // Any type not listed above uses StandardBlue.
                    return StandardBlue;
            }
        }
    }
}
