// Stand-in for the YouTubeSearch NuGet package (VideoSearch, VideoInformation), which no registry here
// serves: the members the app calls, searching for real by reading YouTube's results page over HTTP.
using System.Net.Http;
using System.Text.RegularExpressions;

namespace YouTubeSearch
{
    /// <summary>
    /// One video found by a search
    /// </summary>
    public class VideoInformation
    {
        public string Title { get; set; }
        public string Url { get; set; }
    }

    /// <summary>
    /// Searches YouTube
    /// </summary>
    public class VideoSearch
    {
        static readonly Regex VideoId = new Regex("\"videoId\":\"([A-Za-z0-9_-]{11})\"", RegexOptions.Compiled);

        /// <summary>
        /// The videos on result pages 1..pages for querystring, in order, each once; n > 0 keeps the first n
        /// </summary>
        public List<VideoInformation> SearchQuery(string querystring, int pages, int n = 0)
        {
            var result = new List<VideoInformation>();
            var seen = new HashSet<string>();

            using (var hc = new HttpClient())
            {
                hc.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 (Linux; Android 10) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Mobile Safari/537.36");
                hc.DefaultRequestHeaders.AcceptLanguage.ParseAdd("en-US,en;q=0.8");

                for (int page = 1; page <= pages; page++)
                {
                    var url = $"https://www.youtube.com/results?search_query={Uri.EscapeDataString(querystring ?? string.Empty)}&page={page}";
                    var html = hc.GetStringAsync(url).GetAwaiter().GetResult();

                    foreach (Match m in VideoId.Matches(html))
                    {
                        var id = m.Groups[1].Value;
                        if (!seen.Add(id))
                            continue;

                        result.Add(new VideoInformation { Title = TitleAfter(html, m.Index), Url = "http://www.youtube.com/watch?v=" + id });
                        if (n > 0 && result.Count >= n)
                            return result;
                    }
                }
            }

            return result;
        }

        // The video's title, where the page gives it after the id and before the next id: "title":{"runs":[{"text":"..."}
        static string TitleAfter(string html, int index)
        {
            int next = html.IndexOf("\"videoId\":\"", index + 1, StringComparison.Ordinal);
            int end = Math.Min(next < 0 ? html.Length : next, index + 3000);
            var m = Regex.Match(html.Substring(index, end - index), "\"title\":\\{\"runs\":\\[\\{\"text\":\"((?:[^\"\\\\]|\\\\.)*)\"");
            if (!m.Success)
                return null;

            try
            {
                return Regex.Unescape(m.Groups[1].Value);
            }
            catch (ArgumentException)
            {
                return m.Groups[1].Value;
            }
        }
    }
}
