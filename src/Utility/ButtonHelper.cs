using Android.Graphics;
using Android.Widget;

namespace Zaldevex.Utility
{
    static class ButtonHelper
    {
        /// <summary>
        /// Sets the text and background colors of a button
        /// </summary>
        public static void SetColors(Button button, Color textColor, Color backgroundColor)
        {
            button.SetTextColor(textColor);
            // Replaces the whole background, including any default shape, with a flat color.
            button.SetBackgroundColor(backgroundColor);
        }
    }
}
