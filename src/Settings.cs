/*
 * Holds display and scrolling preferences and stores them as a binary record. Write emits a
 * signature string, a format version and then ten fields in a fixed order. Read checks the
 * signature and the version and reads the same fields back in that order. Outside this class an
 * instance comes only from GetDefault, Clone or Read, because the parameterless constructor is
 * private. SongFontSizeInSpUnits turns the chosen size step into a numeric font size.
 */
using System;
using System.IO;

namespace Zaldevex
{
    class Settings
    {
        /// <summary>
        /// BinaryWriter.Write(string) stores this length-prefixed, which is why Read checks it with
        /// ReadString.
        /// </summary>
        const string Signature = "sdb"; // readable from hex editor
        /// <summary>
        /// Read rejects a version greater than this; equal or lower versions are read with the
        /// current field layout.
        /// </summary>
        const int Version = 1;

        public static int DefaultStepByStepScrollSpeed => 90;
        public static int DefaultContinuousScrollSpeed => 50;
        public static int DefaultContinuationLineIndent => 2;
        public static int DefaultExtraCharactersPerLine => 0;
        public static int DefaultContinuousScrollWaitSecPhone => 30;
        public static int DefaultContinuousScrollWaitSecTablet => 60;
        public static int DefaultStepScrollPercentPhone => 40;
        public static int DefaultStepScrollPercentTablet => 25;
        public static SongFontSize DefaultSongFontSize => SongFontSize.Medium;

        public bool ShowSongDurations { get; set; }
        public int ContinuationLineIndent { get; set; }
        public int ExtraCharactersPerLine { get; set; }
        public bool HideChords { get; set; }
        public SongFontSize SongFontSize { get; set; }
        /// <summary>
        /// Each size step adds 4: Small is 18, Medium 22, Large 26, Larger 30 and Largest 34.
        /// </summary>
        public float SongFontSizeInSpUnits
        {
            get
            {
                switch (SongFontSize)
                {
                    case SongFontSize.Small:
                        return 18;
                    case SongFontSize.Medium:
                        return 22;
                    case SongFontSize.Large:
                        return 26;
                    case SongFontSize.Larger:
                        return 30;
                    case SongFontSize.Largest:
                        return 34;
                    // Any other enum value, such as an out-of-range number cast in Read, throws
                    // here when the property is read.
                    default:
                        throw new ArgumentException("Unsupported font size encountered.");
                }
            }
        }
        public DeviceType DeviceType { get; set; }
        public int StepScrollPercentPhone { get; set; }
        public int StepScrollPercentTablet { get; set; }
        public int ContinuousScrollWaitSecPhone { get; set; }
        public int ContinuousScrollWaitSecTablet { get; set; }

        /// <summary>
        /// Every property is a value type or enum, so the copy shares nothing with the original.
        /// </summary>
        public Settings Clone()
        {
            return new Settings
            {
                ShowSongDurations = ShowSongDurations,
                HideChords = HideChords,
                SongFontSize = SongFontSize,
                ContinuationLineIndent = ContinuationLineIndent,
                ExtraCharactersPerLine = ExtraCharactersPerLine,
                DeviceType = DeviceType,
                StepScrollPercentPhone = StepScrollPercentPhone,
                StepScrollPercentTablet = StepScrollPercentTablet,
                ContinuousScrollWaitSecPhone = ContinuousScrollWaitSecPhone,
                ContinuousScrollWaitSecTablet = ContinuousScrollWaitSecTablet,
            };
        }

        /// <summary>
        /// Private so that callers must choose between the defaults, a copy or a stored record.
        /// </summary>
        Settings() { }

        /// <summary>
        /// DeviceType starts at AutoDetect, and the phone and tablet values both get their own
        /// defaults.
        /// </summary>
        public static Settings GetDefault()
        {
            return new Settings
            {
                ShowSongDurations = false,
                HideChords = false,
                SongFontSize = DefaultSongFontSize,
                ContinuationLineIndent = DefaultContinuationLineIndent,
                ExtraCharactersPerLine = DefaultExtraCharactersPerLine,
                DeviceType = DeviceType.AutoDetect,
                StepScrollPercentPhone = DefaultStepScrollPercentPhone,
                StepScrollPercentTablet = DefaultStepScrollPercentTablet,
                ContinuousScrollWaitSecPhone = DefaultContinuousScrollWaitSecPhone,
                ContinuousScrollWaitSecTablet = DefaultContinuousScrollWaitSecTablet,
            };
        }

        public static Settings Read(BinaryReader br)
        {
            // A stream whose first string is not the signature is rejected before any field is
            // read.
            if (!br.ReadString().Equals(Signature))
                throw new Exception("An invalid Zaldevex settings signature was detected.");

            if (br.ReadInt32() > Version)
                throw new Exception("An unsupported Zaldevex settings version was detected.");

            // Object initializer assignments run in the order written, so the reads consume fields
            // exactly as Write emits them. Reordering either side corrupts every later field. Enum
            // values are cast from int without a range check.
            return new Settings
            {
                ShowSongDurations = br.ReadBoolean(),
                HideChords = br.ReadBoolean(),
                SongFontSize = (SongFontSize)br.ReadInt32(),
                ContinuationLineIndent = br.ReadInt32(),
                ExtraCharactersPerLine = br.ReadInt32(),
                DeviceType = (DeviceType)br.ReadInt32(),
                StepScrollPercentPhone = br.ReadInt32(),
                StepScrollPercentTablet = br.ReadInt32(),
                ContinuousScrollWaitSecPhone = br.ReadInt32(),
                ContinuousScrollWaitSecTablet = br.ReadInt32(),
            };
        }

        public void Write(BinaryWriter bw)
        {
            // signature goes first...
            bw.Write(Signature);

            // version must follow immediately after signature...
            bw.Write(Version);

            // write the data...
            bw.Write(ShowSongDurations);
            // This order must match the initializer order in Read; a new field has to be appended
            // in both places, and a layout change needs the version raised.
            bw.Write(HideChords);
            bw.Write((int)SongFontSize);
            bw.Write(ContinuationLineIndent);
            bw.Write(ExtraCharactersPerLine);
            bw.Write((int)DeviceType);
            bw.Write(StepScrollPercentPhone);
            bw.Write(StepScrollPercentTablet);
            bw.Write(ContinuousScrollWaitSecPhone);
            bw.Write(ContinuousScrollWaitSecTablet);
        }
    }
}
