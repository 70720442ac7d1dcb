/*
 * Per-song user choices, such as the favorite flag, transposition and scroll settings. Clone gives
 * an independent copy because every property is a value type.
 */
namespace Zaldevex
{
    class SongAttributes
    {
        public SongAttributes Clone()
        {
            return (SongAttributes)MemberwiseClone();
        }

        public bool IsFavorite { get; set; }
        public int Transposition { get; set; }
        public int CustomCapoPosition { get; set; }
        public bool UseSteppedScrolling { get; set; }
        public int StepByStepSpeed { get; set; }
        public int ContinuousSpeed { get; set; }
    }
}
