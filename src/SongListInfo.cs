/*
 * Summary of one song list. Clone's shallow copy is independent, because the only reference member
 * is an immutable string.
 */
using System;

namespace Zaldevex
{
    class SongListInfo
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int SongCount { get; set; }
        public int Duration { get; set; }

        public SongListInfo Clone()
        {
            return (SongListInfo)MemberwiseClone();
        }
    }
}
