using System;

namespace Zaldevex.Utility
{
    static class DataAddress
    {
        /// <summary>
        /// The environment variable that, when set, stands for the catalog server's data address (e.g. http://127.0.0.1:5123/zaldevex/data/)
        /// </summary>
        public const string Variable = "ZALDEVEX_DATA_URL";

        static readonly string[] ServerAddresses =
        {
            "https://songs.example/zaldevex/data/",
            "https://www.songbook-data.example/zaldevex/data/",
        };

        /// <summary>
        /// Returns the url as it is, or, when ZALDEVEX_DATA_URL is set, with the catalog server's data address replaced by it
        /// </summary>
        public static string For(string url)
        {
            // The variable is read on every call, so changing it takes effect without a restart.
            var dataUrl = Environment.GetEnvironmentVariable(Variable);
            if (string.IsNullOrWhiteSpace(dataUrl))
                return url;

            dataUrl = dataUrl.Trim();
            if (!dataUrl.EndsWith("/"))
                dataUrl += "/";

            foreach (var address in ServerAddresses)
            {
                // Only urls starting with a listed address, ignoring case, are rewritten; other
                // urls are returned as they are.
                if (url.StartsWith(address, StringComparison.OrdinalIgnoreCase))
                    return dataUrl + url.Substring(address.Length);
            }

            return url;
        }
    }
}
