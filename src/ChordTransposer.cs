using System;
using System.Collections.Generic;
using System.Linq;

namespace Zaldevex
{
    class ChordTransposer
    {
        public static string Transpose(string chord, int notes)
        {
            string chordName;
            string chordType;
            GetChordNameAndType(chord, out chordName, out chordType);

            List<string> noteNames1 = new List<string> { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B" };
            List<string> noteNames2 = new List<string> { "C", "Db", "D", "Eb", "E", "F", "Gb", "G", "Ab", "A", "Bb", "B" };

            int index = -1;
            if (noteNames1.Contains(chordName))
            {
                index = noteNames1.IndexOf(chordName) + notes;
                if (index < 0)
                {
                    index = -index;
                    index = noteNames1.Count - index;
                }
                else if (index >= noteNames1.Count)
                {
                    index -= noteNames1.Count;
                }

                return noteNames1[index] + chordType;
            }
            else if (noteNames2.Contains(chordName))
            {
                index = noteNames2.IndexOf(chordName) + notes;
                if (index < 0)
                {
                    index = -index;
                    index = noteNames2.Count - index;
                }
                else if (index >= noteNames2.Count)
                {
                    index -= noteNames2.Count;
                }

                return noteNames2[index] + chordType;
            }

            return chord;
        }

        private static void GetChordNameAndType(string chord, out string chordName, out string chordType)
        {
            chordName = string.Empty;
            chordType = string.Empty;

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
