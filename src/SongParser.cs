/*
 * Turns a downloaded song page into the app's marked line format and transforms those lines.
 * ExtractSongInfo pulls the title, artist, capo, tuning and tab text from the page and writes "#"
 * metadata lines. It then prefixes each line through AddLineMarkers and inserts blank and
 * separator lines between sections. Transpose rewrites chord lines through ChordTransposer while
 * keeping chords near their original columns. RemoveLineMarkers strips the prefixes, and
 * CombineChordsAndWords replaces a chords line followed by a words line with one combined line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldevex
{
    class SongParser
    {
        /// <summary>
        /// Inserted before each section heading, together with a blank line.
        /// </summary>
        const string PartSeparator = "########################################";

        /// <summary>
        /// title and artist stay null when their markers are missing, and the artist is looked for
        /// only after a title was found. linesInSong is cleared and refilled.
        /// </summary>
        public static void ExtractSongInfo(string songUrl, string songPage, out string artist, out string title, List<string> linesInSong)
        {
            artist = null;
            title = null;

            var parser = new StringParser(songPage);

            if (parser.skipToEndOf("tag.setTargeting('song', \"") && parser.extractTo("\"", ref title))
            {
                if (parser.skipToEndOf("tag.setTargeting('artist', \""))
                    parser.extractTo("\"", ref artist);
            }

            string capo = string.Empty;

            // "}},"capo":0,"content":
            parser.resetPosition();
            // The capo is read up to the next comma with any "}" removed; a found value of 0 still
            // yields a "# Capo: 0" line, because only an empty capo is skipped.
            if (parser.skipToEndOf("\"capo\":") && parser.extractTo(",", ref capo))
                capo = capo.Replace("}", string.Empty);

            var tuning = string.Empty;
            var tuningNote = string.Empty;

            // "url":"summertime-sadness-tabs-ver-2","tuning":{"name":"E Standard","value":"E A - e g d v b . . i"}
            parser.resetPosition();
            // The tuning name runs up to the ","value":" separator, and the value after it runs to
            // the next quote and is appended after a comma.
            if (parser.skipToEndOf("\"tuning\":") && parser.skipToEndOf("\"name\":\"") && parser.extractTo("\",\"value\":\"", ref tuning))
                parser.extractTo("\"", ref tuningNote);

            var linesInWiki = new List<string>();

            string s = null;

            // "wiki_tab":{"content":"<h3><strong>About Song Here</strong></h3>\r\n\r\nChords here"
            string wiki = null;
            parser.resetPosition();
            // If the first chunk up to a quote-comma holds no "[ch]", later chunks are appended
            // until the text contains "[ch]" or extraction fails.
            if (parser.skipToEndOf("\"wiki_tab\":{\"content\":\"") && parser.extractTo("\",", ref wiki))
            {
                var wikiData = wiki;

                while (!wikiData.Contains("[ch]"))
                {
                    if (!parser.extractTo("\",", ref wiki))
                        break;

                    wikiData += wiki;
                }

                wiki = wikiData;

                // Undoes the page's escapes. The doubled "\n" collapse is a single pass, so three
                // in a row become two, and the empty lines this leaves are skipped below.
                wiki = wiki.Replace("\\r", string.Empty);
                wiki = wiki.Replace("\\n\\n", "\\n");
                wiki = wiki.Replace("\\/", "/");
                wiki = wiki.Replace("\\\"", "\"");

                linesInWiki.Clear();

                var wikiParser = new StringParser(wiki);
                // Splits on the two-character escape sequence, not on a real newline character.
                while (wikiParser.extractTo("\\n", ref s))
                {
                    if (!string.IsNullOrWhiteSpace(s)) // skip empty lines entirely...
                    {
                        var trimmedS = s.TrimStart();
                        // Leading spaces are removed from headings such as "[Chorus]" but kept on
                        // other lines, where they position the chords.
                        if (trimmedS.StartsWith("[") && !trimmedS.StartsWith("[ch]"))
                            s = trimmedS;

                        linesInWiki.Add(s.TrimEnd());
                    }
                }

                // Text after the last escape is kept as well, but without the TrimEnd applied
                // above.
                wikiParser.extractToEnd(ref s);
                if (!string.IsNullOrWhiteSpace(s))
                    linesInWiki.Add(s);
            }

            linesInSong.Clear();

            linesInSong.Add($"# Url: {songUrl}");
            if (capo != string.Empty)
                linesInSong.Add($"# Capo: {capo}");
            if (tuning != string.Empty)
            {
                var tuningInfo = $"# Tuning: {tuning}";
                if (tuningNote != string.Empty)
                    tuningInfo += $", {tuningNote}";

                linesInSong.Add(tuningInfo);
            }

            AddLineMarkers(linesInWiki);

            foreach (var line in linesInWiki)
            {
                if (line.StartsWith("p: "))
                {
                    // linesInSong always holds at least the Url line here, so every heading, the
                    // first included, gets a blank line and a separator before it.
                    if (linesInSong.Any()) // need separator...
                    {
                        linesInSong.Add(string.Empty);
                        linesInSong.Add(PartSeparator);
                    }
                }
                else if (line.StartsWith("c: "))
                {
                    // A blank line before each chord line sets each chord-and-words pair apart.
                    linesInSong.Add(string.Empty);
                }

                linesInSong.Add(line);
            }
        }

        /// <summary>
        /// Each "c: " line is split at spaces and slashes into chord tokens, each recorded with its
        /// starting column and whether a slash followed. The tokens are transposed and the line is
        /// rebuilt by padding each one to its old column. Other lines pass through, already marked
        /// by AddLineMarkers.
        /// </summary>
        public static void Transpose(List<string> lines, int notes)
        {
            var processedLines = new List<string>(lines);
            var linesForSong = new List<string>();

            AddLineMarkers(processedLines);

            bool transposed = false;

            foreach (var line in processedLines)
            {
                if (line.StartsWith("c: "))
                {
                    transposed = true;

                    // break into chords...
                    var chords = line.Substring(3);

                    var transarray = new List<Tuple<string, int, bool>>();

                    // -1 means no token is in progress; it is set to the token's first column.
                    int offset = -1;
                    var currentChord = string.Empty;

                    for (int i = 0; i < chords.Length; i++)
                    {
                        var c = chords[i];
                        if (c == ' ' || c == '/')
                        {
                            if (currentChord != string.Empty)
                            {
                                // For example, "G/B" gives ("G", 0, true) and ("B", 2, false).
                                bool hitslash = c == '/';
                                transarray.Add(new Tuple<string, int, bool>(currentChord, offset, hitslash));
                                offset = -1;
                                currentChord = string.Empty;
                            }
                        }
                        else
                        {
                            if (offset == -1)
                                offset = i;

                            currentChord = currentChord + c;
                        }
                    }

                    if (offset != -1)
                    {
                        transarray.Add(new Tuple<string, int, bool>(currentChord, offset, false));
                        offset = -1;
                        currentChord = string.Empty;
                    }

                    var newTransarray = new List<Tuple<string, int, bool>>();
                    foreach (var tuple in transarray)
                    {
                        var newChord = ChordTransposer.Transpose(tuple.Item1, notes);
                        newTransarray.Add(new Tuple<string, int, bool>(newChord, tuple.Item2, tuple.Item3));
                    }

                    var newLine = string.Empty;
                    foreach (var tuple in newTransarray)
                    {
                        if (!newLine.EndsWith("/"))
                        {
                            // Pads to the original column, but at least one space once the line is
                            // non-empty, so a longer chord cannot join the next one. If C at
                            // column 0 becomes a two-character chord, a G at column 4 gets 4 - 2 =
                            // 2 spaces. After a slash no padding is added, so a bass note stays
                            // attached.
                            int n = tuple.Item2 - newLine.Length;
                            if (newLine != string.Empty && n < 1) n = 1;
                            newLine += new string(' ', n);
                        }

                        newLine += tuple.Item1;

                        if (tuple.Item3) newLine += "/";
                    }

                    linesForSong.Add("c: " + newLine);
                }
                else
                {
                    linesForSong.Add(line);
                }
            }

            // Thrown after the loop, so the caller's list is left unchanged.
            if (!transposed)
                throw new Exception("No chord lines detected.  Nothing to transpose.");

            // replace source list with transposed version...
            lines.Clear();
            lines.AddRange(linesForSong);
        }

        /// <summary>
        /// Blank and "#" lines stay unchanged. A line starting with "[" and holding no "[ch]"
        /// becomes a "p: " heading. Lines already marked are kept, lines holding "[ch]" become
        /// chord lines, and all others become words. Because marked lines are kept, running this
        /// twice gives the same result.
        /// </summary>
        public static void AddLineMarkers(List<string> lines)
        {
            var markedLines = new List<string>();
            foreach (var line in lines)
            {
                var s = line;

                if (string.IsNullOrWhiteSpace(s) || s.StartsWith("#"))
                {
                    markedLines.Add(s);

                    continue;
                }

                if (s.StartsWith("[") && !s.Contains("[ch]"))
                    s = "p: " + s;
                else if (!(s.StartsWith("p: ") || s.StartsWith("c: ") || s.StartsWith("w: ")))
                {
                    if (s.Contains("[ch]"))
                        s = "c: " + s.Replace("[ch]", string.Empty).Replace("[/ch]", string.Empty).Replace("|", string.Empty);
                    else
                        s = "w: " + s;
                }

                markedLines.Add(s);
            }

            lines.Clear();
            lines.AddRange(markedLines);
        }

        public static void RemoveLineMarkers(List<string> lines)
        {
            var unmarkedLines = new List<string>();
            foreach (var line in lines)
            {
                var s = line;

                // Unmarked lines, including "#" lines and "cw: " lines, are copied unchanged;
                // marked ones lose their three-character prefix.
                if (!(s.StartsWith("p: ") || s.StartsWith("c: ") || s.StartsWith("w: ")))
                {
                    unmarkedLines.Add(s);
                }
                else
                {
                    s = s.Substring(3, s.Length - 3);

                    unmarkedLines.Add(s);
                }
            }

            lines.Clear();
            lines.AddRange(unmarkedLines);
        }

        /// <summary>
        /// Blank, "#" and "p: " lines first flush any pending chord line, so chords never pair
        /// across a section break. A chord line followed by another chord line is emitted on its
        /// own. Lines matching none of the handled cases are not copied.
        /// </summary>
        public static List<string> CombineChordsAndWords(List<string> lines)
        {
            var combinedLines = new List<string>();
            string chordsLine = null;

            for(int i = 0; i < lines.Count; ++i)
            {
                var line = lines[i];
                if (string.IsNullOrWhiteSpace(line) || line.StartsWith("#") || line.StartsWith("p: "))
                {
                    if(chordsLine != null)
                    {
                        combinedLines.Add(chordsLine);
                        chordsLine = null;
                    }

                    combinedLines.Add(line);
                    continue;
                }

                if(line.StartsWith("c: "))
                {
                    if(chordsLine != null)
                        combinedLines.Add(chordsLine);

                    chordsLine = line;
                    continue;
                }

                if(line.StartsWith("w: "))
                {
                    if (chordsLine != null)
                    {
                        string combinedLine = CombineChordAndWordsLine(chordsLine, line);

                        combinedLines.Add(combinedLine);

                        chordsLine = null;
                    }
                    else
                    {
                        combinedLines.Add(line);
                    }

                    continue;
                }
            }

            if(chordsLine != null)
                combinedLines.Add(chordsLine);

            return combinedLines;
        }

        private static string CombineChordAndWordsLine(string chords, string words)
        {
            chords = chords.Substring(3);
            words = words.Substring(3);

            return "cw: ChordsFor " + words;
        }

        private static string RemoveBassNotesFromChordsLine(string chords)
        {
            var newChords = string.Empty;

            bool foundSlash = false;
            for (int i = 0; i < chords.Length; ++i)
            {
                var c = chords[i];

                switch (c)
                {
                    case ' ':
                        newChords += " ";
                        continue;
                    case '/':
                        foundSlash = true;
                        newChords += " ";
                        continue;
                }

                if (foundSlash)
                {
                    newChords += " ";
                    foundSlash = false;
                }
                else
                {
                    newChords += c;
                }
            }

            return newChords;
        }
    }
}
