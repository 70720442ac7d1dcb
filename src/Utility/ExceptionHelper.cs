using System;

namespace Zaldevex.Utility
{
    static class ExceptionHelper
    {
        /// <summary>
        /// Gets the message of an exception followed by the messages of its inner exceptions
        /// </summary>
        public static string GetFullMessage(this Exception ex)
        {
            string message = ex.Message;
            // Walks the whole inner chain, outermost message first, one message per line.
            for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
            {
                message += "\n" + inner.Message;
            }

            return message;
        }
    }
}
