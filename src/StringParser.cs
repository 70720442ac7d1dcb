/*
 * Each search starts at the current position and, on success, moves past the marker, so the calls
 * must follow the order of the markers in the text.
 */
namespace Zaldevex
{
    // Reads a page from a moving position: skips past markers and extracts the text up to the next one.
    class StringParser
    {
        private readonly string _text;
        private int _position;

        public StringParser(string text)
        {
            // Null becomes empty so IndexOf and Substring never see null.
            _text = text ?? string.Empty;
        }

        public bool skipToEndOf(string marker)
        {
            int index = _text.IndexOf(marker, _position, StringComparison.Ordinal);
            if (index == -1)
                return false;

            _position = index + marker.Length;
            return true;
        }

        /// <summary>
        /// For example, on "a&lt;b&gt;c" at position 0, extractTo("&lt;") gives "a" and moves to 2.
        /// When the marker is missing, neither text nor position changes.
        /// </summary>
        public bool extractTo(string marker, ref string text)
        {
            int index = _text.IndexOf(marker, _position, StringComparison.Ordinal);
            if (index == -1)
                return false;

            text = _text.Substring(_position, index - _position);
            _position = index + marker.Length;
            return true;
        }

        public bool extractToEnd(ref string text)
        {
            text = _text.Substring(_position);
            _position = _text.Length;
            // When nothing remains, text is still set to empty, but the method returns false.
            return text.Length > 0;
        }

        public void resetPosition()
        {
            _position = 0;
        }
    }
}
