/*
 * Transposes a chord symbol by a number of semitones. GetChordNameAndType splits the input into a
 * root note and a suffix, Transpose shifts the root through a twelve-entry note table, and the
 * suffix is reattached unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldevex
{
    class ChordTransposer
    {
        /// <summary>
        /// Roots are looked up in the sharp table first, so naturals, which appear in both tables,
        /// come out sharp (C up 1 gives C#), while a flat root keeps flat spelling (Eb up 2 gives
        /// F). An unknown root returns the input string as given. The index wraps by one octave
        /// only, so the result is in range when the root's index plus notes lies between -12 and
        /// 23.
        /// </summary>
        public static string Transpose(string chord, int notes)
        {
            string chordName;
            string chordType;
            GetChordNameAndType(chord, out chordName, out chordType);

            List<string> sharpNoteNames = new List<string> { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B" };
            List<string> flatNoteNames = new List<string> { "C", "Db", "D", "Eb", "E", "F", "Gb", "G", "Ab", "A", "Bb", "B" };

            int index = -1;
            if (sharpNoteNames.Contains(chordName))
            {
                index = sharpNoteNames.IndexOf(chordName) + notes;
                if (index < 0)
                {
                    // Example: C down 1 gives index -1, which is negated to 1, then 12 - 1 = 11,
                    // which is B.
                    index = -index;
                    index = sharpNoteNames.Count - index;
                }
                else if (index >= sharpNoteNames.Count)
                {
                    index -= sharpNoteNames.Count;
                }

                return sharpNoteNames[index] + chordType;
            }
            else if (flatNoteNames.Contains(chordName))
            {
                index = flatNoteNames.IndexOf(chordName) + notes;
                if (index < 0)
                {
                    index = -index;
                    index = flatNoteNames.Count - index;
                }
                else if (index >= flatNoteNames.Count)
                {
                    index -= flatNoteNames.Count;
                }

                return flatNoteNames[index] + chordType;
            }

            return chord;
        }

        /// <summary>
        /// Normalises case first: the first character is upper-cased and the rest lower-cased, so
        /// 'am7' becomes 'Am7'. It then takes the first suffix in the list that the result ends
        /// with. With no match, the whole string becomes the name and the type stays empty. An
        /// empty or all-space chord fails at chord[0].
        /// </summary>
        private static void GetChordNameAndType(string chord, out string chordName, out string chordType)
        {
            chordName = string.Empty;
            chordType = string.Empty;

            // Longer suffixes come before the shorter ones they end with, such as 'madd11' before
            // 'add11' and 'm7' before '7', so the first EndsWith match is the most specific one:
            // 'Am7' yields 'A' and 'm7'.
            List<string> chordTypeList = new List<string> { "madd11", "add11", "madd9", "add9", "dim9", "dim7", "dim", "6sus2", "7sus2", "9sus2", "11sus2", "sus2", "6sus4", "7sus4", "9sus4", "11sus4", "sus4", "6aug", "7aug", "9aug", "11aug", "aug", "min7", "min", "maj7", "maj", "m7", "m", "6", "7", "9", "11" };

            string potentialChordName = string.Empty;

            chord = chord.Trim();
            potentialChordName = string.Format("{0}", char.ToUpper(chord[0]));
            if (chord.Length > 1)
            {
                potentialChordName += chord.Substring(1).ToLower();
            }

            foreach (string currentType in chordTypeList)
            {
                if (potentialChordName.EndsWith(currentType))
                {
                    chordName = potentialChordName.Replace(currentType, string.Empty).Trim();
                    chordType = currentType;
                    return;
                }
            }

            chordName = potentialChordName;
        }
    }
}
