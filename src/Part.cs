/*
 * Splits marked song text into named sections of display lines. A "p:" line opens a section, and a
 * "c:" line holds chord text that waits for the next "w:" words line so the two are paired. Chord
 * text that no words line claims becomes a chords-only line when the next section starts or the
 * input ends. Once every section is built, each line longer than the wrap width is replaced by its
 * wrapped pieces.
 */
using System.Collections.Generic;

namespace Zaldevex
{
    class Part
    {
        public Part(string name, IEnumerable<Line> lines)
        {
            // Section names are stored upper-cased, so "p: chorus" and "p: Chorus" yield the same
            // Name.
            Name = name.ToUpper();
            // The lines are copied because CreateParts clears and reuses its buffer for the next
            // section after passing it here.
            Lines = new List<Line>(lines);
        }

        public string Name { get; private set; }

        /// <summary>
        /// CreateParts replaces this with the wrapped list when wrapping is on.
        /// </summary>
        public IEnumerable<Line> Lines { get; private set; }

        /// <summary>
        /// Lines with none of the three prefixes, such as blank or "#" lines, are ignored. Repeated
        /// section names are not merged, since each "p:" line yields its own Part. A lineWrap of 0
        /// or less turns wrapping off.
        /// </summary>
        public static IEnumerable<Part> CreateParts(IEnumerable<string> lines, bool hideChords, int lineWrap, int indent)
        {
            var result = new List<Part>();

            var linesInPart = new List<Line>();
            // Stays null until a "p:", "c:" or "w:" line is seen, so input with none of these
            // returns an empty list.
            string partName = null;
            string chordsText = null;

            foreach (var line in lines)
            {
                // Prefix tests are case-sensitive and need no space after the colon; the name
                // itself is trimmed.
                if (line.StartsWith("p:"))
                {
                    // a new Part is starting...

                    // first finish up the previous part, if any...
                    if (partName != null)
                    {
                        // Chords still waiting for words belong to the section being closed, so
                        // they are flushed before it is saved.
                        if (chordsText != null)
                            linesInPart.Add(Line.CreateChordsLine(chordsText));

                        result.Add(new Part(partName, linesInPart));
                    }

                    // start gathering the next part...
                    partName = line.Substring(2).Trim();
                    chordsText = null;
                    linesInPart.Clear();
                }
                else if (line.StartsWith("c:")) // chords
                {
                    // With hideChords set, chord lines are dropped, so every words line is added
                    // on its own.
                    if (!hideChords)
                    {
                        // Content before any "p:" line goes into a section whose name is the empty
                        // string.
                        if (partName == null)
                        {
                            partName = string.Empty;
                            linesInPart.Clear();
                        }

                        // this line carries chords, so start a Chords Line...
                        if (chordsText != null)
                            linesInPart.Add(Line.CreateChordsLine(chordsText));

                        // Only "c: " or "c:" is stripped; further leading spaces stay, so chords
                        // keep their columns.
                        chordsText = line.Substring(line.StartsWith("c: ") ? 3 : 2);
                    }
                }
                else if (line.StartsWith("w:")) // words
                {
                    if (partName == null)
                    {
                        partName = string.Empty;
                        linesInPart.Clear();
                    }

                    var wordsText = line.Substring(line.StartsWith("w: ") ? 3 : 2);

                    if (chordsText != null)
                    {
                        // this Words Line goes with the Chords Line...
                        linesInPart.Add(Line.CreateChordsWordsLine(chordsText, wordsText));
                        chordsText = null;
                    }
                    else
                    {
                        // this Words Line does NOT go with the Chords Line...
                        linesInPart.Add(Line.CreateWordsLine(wordsText));
                    }
                }
            }

            // Flushes chords left pending at the end of the input, before the last section is
            // saved.
            if (chordsText != null)
                linesInPart.Add(Line.CreateChordsLine(chordsText));

            if (partName != null)
                result.Add(new Part(partName, linesInPart));

            // wrap all lines...
            if (lineWrap > 0)
            {
                foreach (var p in result)
                {
                    var wrappedLines = new List<Line>();
                    foreach (var l in p.Lines)
                    {
                        // For example, with lineWrap 40 a 55-character line is replaced by
                        // whatever Wrap(40, indent) returns, while a 40-character line is kept as
                        // it is.
                        if (l.Length > lineWrap)
                            wrappedLines.AddRange(l.Wrap(lineWrap, indent));
                        else
                            wrappedLines.Add(l);
                    }

                    // The private setter lets this static method swap in the wrapped list.
                    p.Lines = wrappedLines;
                }
            }

            return result;
        }
    }
}
