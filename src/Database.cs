/*
 * Keeps all persistent user state in memory and mirrors it to one gzip-compressed binary file:
 * settings, catalog version, three sort specs, per-song attributes, and song lists with their
 * members. Open builds an instance and runs Read, and Create writes a file holding only the field
 * defaults. Nearly every setter changes memory and then calls Write, which rewrites the whole
 * file. Read must consume fields in exactly the order Write emits them. Song lists live in two
 * dictionaries that share Guid keys, and the list operations add and remove entries in both
 * together.
 */
using Zaldevex.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Zaldevex
{
    class Database
    {
        /// <summary>
        /// Written at the start of the decompressed stream. Read rejects any other signature and
        /// any version above this one, so files of version 1 or lower are accepted.
        /// </summary>
        private const string Signature = "cdb";
        private const int Version = 1;

        // Settings
        private Settings _settings = Settings.GetDefault();

        // Latest catalog version
        private CatalogVersion _catalogVersion = new CatalogVersion(0, DateTime.MinValue);

        // Song lists (name, songs)
        private Dictionary<Guid, string> _songLists = new Dictionary<Guid, string>();
        /// <summary>
        /// Uses the same ids as _songLists. GetSongLists indexes both dictionaries with every id,
        /// so the two must stay in step. Each member's SongListMemberId tells apart repeated copies
        /// of the same song in one list.
        /// </summary>
        private Dictionary<Guid, List<SongInfo>> _songListMembership = new Dictionary<Guid, List<SongInfo>>();

        // Song Attributes
        private Dictionary<string, SongAttributes> _songAttributes = new Dictionary<string, SongAttributes>();

        // Sort specifications
        private SongSortSpec _songSortSpec = new SongSortSpec();
        /// <summary>
        /// These instances are kept for the object's lifetime; the setters and Read copy field
        /// values into them instead of replacing them.
        /// </summary>
        private ArtistSortSpec _artistSortSpec = new ArtistSortSpec();
        private SongListSortSpec _songListSortSpec = new SongListSortSpec();

        // Filename
        private string _filename;

        // Create a new database file
        public static void Create(string filename)
        {
            // The new instance is not returned; FileMode.Create in Write replaces any existing
            // file at that path.
            Database db = new Database { _filename = filename };
            db.Write();
        }

        // Read an existing database file
        public static Database Open(string filename)
        {
            Database db = new Database();
            db._filename = filename;
            try
            {
                db.Read();
                return db;
            }
            catch (Exception e)
            {
                // Any failure is rethrown as a new Exception that carries only the message text
                // and not the original exception: a missing file, a bad signature or version, a
                // truncated stream or a duplicate attribute key.
                throw new Exception(string.Format("An error occured while opening the Zaldevex database.\n{0}", e.GetFullMessage()));
            }
        }

        // Settings
        public Settings GetSettings()
        {
            // Hands out a clone, so a caller's edits reach the database only through SetSettings,
            // which also persists them.
            return _settings.Clone();
        }

        public void SetSettings(Settings settings)
        {
            // The clone is stored so that later changes to the caller's object do not alter the
            // stored copy.
            _settings = settings.Clone();
            Write();
        }

        // Catalog Version
        public CatalogVersion GetCatalogVersion()
        {
            return _catalogVersion.Clone();
        }

        public void SetCatalogVersion(CatalogVersion catalogVersion)
        {
            _catalogVersion = catalogVersion.Clone();
            Write();
        }

        // Song Attributes
        public SongAttributes GetSongAttributes(Song song)
        {
            // Even a read creates a default entry for an unseen song and writes the file. The
            // stored instance itself is returned, so a caller's edits to it change memory and are
            // saved only by a later Write.
            string key = song.Info.ToKey();
            if (_songAttributes.Keys.Contains(key) == false)
            {
                _songAttributes.Add(key, GetDefaultSongAttributes());
                Write();
            }

            return _songAttributes[key];
        }

        /// <summary>
        /// The same get-or-create pattern as GetSongAttributes is used by every per-song setter,
        /// followed by one Write.
        /// </summary>
        public void SetSongCustomCapoPosition(Song song, int capoPosition)
        {
            string key = song.Info.ToKey();
            if (_songAttributes.Keys.Contains(key) == false)
            {
                _songAttributes.Add(key, GetDefaultSongAttributes());
            }

            _songAttributes[key].CustomCapoPosition = capoPosition;
            Write();
        }

        public void SetSongTransposition(Song song, int transposition)
        {
            string key = song.Info.ToKey();
            if (_songAttributes.Keys.Contains(key) == false)
            {
                _songAttributes.Add(key, GetDefaultSongAttributes());
            }

            _songAttributes[key].Transposition = transposition;
            Write();
        }

        public void SetSongScrollMode(Song song, bool isStepByStep)
        {
            string key = song.Info.ToKey();
            if (_songAttributes.Keys.Contains(key) == false)
            {
                _songAttributes.Add(key, GetDefaultSongAttributes());
            }

            _songAttributes[key].UseSteppedScrolling = isStepByStep;
            Write();
        }

        /// <summary>
        /// Only the speed for the chosen mode is updated; the other mode's speed is left untouched.
        /// </summary>
        public void SetSongSpeed(Song song, bool isStepByStep, int speed)
        {
            string key = song.Info.ToKey();
            if (_songAttributes.Keys.Contains(key) == false)
            {
                _songAttributes.Add(key, GetDefaultSongAttributes());
            }

            SongAttributes songAttr = _songAttributes[key];
            if (isStepByStep)
            {
                songAttr.StepByStepSpeed = speed;
            }
            else
            {
                songAttr.ContinuousSpeed = speed;
            }
            Write();
        }

        // Favorites
        public bool IsFavorite(Song song)
        {
            // Querying a song not seen before also adds and persists a default entry, which is not
            // a favorite.
            string key = song.Info.ToKey();
            if (_songAttributes.Keys.Contains(key) == false)
            {
                _songAttributes.Add(key, GetDefaultSongAttributes());
                Write();
            }

            return _songAttributes[key].IsFavorite;
        }

        public void SetFavorite(Song song, bool isFavorite)
        {
            string key = song.Info.ToKey();
            if (_songAttributes.Keys.Contains(key) == false)
            {
                _songAttributes.Add(key, GetDefaultSongAttributes());
            }

            _songAttributes[key].IsFavorite = isFavorite;
            Write();
        }

        /// <summary>
        /// Songs are rebuilt from the stored keys through SongInfo.FromKey. Guid.Empty is passed as
        /// the member id because favorites are not song-list members, and the order follows
        /// dictionary enumeration.
        /// </summary>
        public IEnumerable<Song> GetFavorites()
        {
            List<Song> songs = new List<Song>();
            foreach (string key in _songAttributes.Keys)
            {
                var songAttributes = _songAttributes[key];
                if (songAttributes.IsFavorite == true)
                {
                    var songInfo = SongInfo.FromKey(key);
                    songs.Add(new Song(songInfo.Title, songInfo.Artist, songInfo.Duration, Guid.Empty));
                }
            }

            return songs;
        }

        /// <summary>
        /// Marks the whole batch first and writes the file once at the end.
        /// </summary>
        public void AddFavorites(IEnumerable<Song> songs)
        {
            foreach (Song song in songs)
            {
                string key = song.Info.ToKey();
                if (_songAttributes.Keys.Contains(key) == false)
                {
                    _songAttributes.Add(key, GetDefaultSongAttributes());
                }

                _songAttributes[key].IsFavorite = true;
            }

            Write();
        }

        /// <summary>
        /// Unknown songs are skipped without creating an entry. Known entries are kept with
        /// IsFavorite cleared, so their other attributes survive. The file is written even if
        /// nothing changed.
        /// </summary>
        public void RemoveFavorites(IEnumerable<Song> songs)
        {
            foreach (Song song in songs)
            {
                string key = song.Info.ToKey();
                if (_songAttributes.Keys.Contains(key) == true)
                {
                    _songAttributes[key].IsFavorite = false;
                }
            }

            Write();
        }

        // Sort Specs
        public SongSortSpec GetSongSortSpec()
        {
            // Returns a copy made by the copy constructor, as the other sort-spec getters do.
            return new SongSortSpec(_songSortSpec);
        }

        public void SetSongSortSpec(SongSortSpec sortSpec)
        {
            // Copies the values into the stored spec instead of keeping the caller's reference.
            _songSortSpec.SortMode = sortSpec.SortMode;
            _songSortSpec.Ascending = sortSpec.Ascending;
            Write();
        }

        public ArtistSortSpec GetArtistSortSpec()
        {
            return new ArtistSortSpec(_artistSortSpec);
        }

        public void SetArtistSortSpec(ArtistSortSpec sortSpec)
        {
            _artistSortSpec.SortMode = sortSpec.SortMode;
            _artistSortSpec.Ascending = sortSpec.Ascending;
            Write();
        }

        public SongListSortSpec GetSongListSortSpec()
        {
            return new SongListSortSpec(_songListSortSpec);
        }

        public void SetSongListSortSpec(SongListSortSpec sortSpec)
        {
            _songListSortSpec.SortMode = sortSpec.SortMode;
            _songListSortSpec.Ascending = sortSpec.Ascending;
            Write();
        }

        // Song Lists
        public IEnumerable<SongListInfo> GetSongLists()
        {
            List<SongListInfo> songListInfos = new List<SongListInfo>();

            var ids = _songLists.Keys;
            foreach (Guid id in ids)
            {
                // SongCount and Duration are recomputed on every call; Duration is the sum of the
                // members' Duration values.
                SongListInfo sli = new SongListInfo { Id = id, Name = _songLists[id], SongCount = _songListMembership[id].Count, Duration = _songListMembership[id].Select(p => p.Duration).Sum() };
                songListInfos.Add(sli);
            }

            return songListInfos;
        }

        public SongListInfo CreateSongList(string name)
        {
            // Trims the name and rejects an empty result with null.
            name = name.Trim();
            if (name.Length == 0)
            {
                return null;
            }

            // Names are compared with spaces removed and case ignored, so 'My List' clashes with
            // an existing 'mylist'. The stored name keeps its inner spaces.
            string cleanName = name.Replace(" ", string.Empty).ToLowerInvariant();
            foreach (string songListName in _songLists.Values)
            {
                if (string.Compare(cleanName, songListName.Replace(" ", string.Empty).ToLowerInvariant(), true) == 0)
                {
                    return null;
                }
            }

            Guid id = Guid.NewGuid();
            _songLists.Add(id, name);
            _songListMembership.Add(id, new List<SongInfo>());
            Write();

            // The returned info leaves SongCount and Duration at their defaults, because the new
            // list is empty.
            return new SongListInfo { Id = id, Name = name };
        }

        public void DeleteSongLists(IEnumerable<Guid> songListIds)
        {
            // Ids that are not present are ignored, and the file is written only when at least one
            // list was removed.
            bool recordsDeleted = false;

            foreach (Guid id in songListIds)
            {
                if (_songLists.ContainsKey(id) == true)
                {
                    _songLists.Remove(id);
                    _songListMembership.Remove(id);
                    recordsDeleted = true;
                }
            }

            if (recordsDeleted == true)
            {
                Write();
            }
        }

        public SongListInfo RenameSongList(Guid id, string newName)
        {
            if (_songLists.ContainsKey(id) == false)
            {
                return null;
            }

            newName = newName.Trim();
            if (newName.Length == 0)
            {
                return null;
            }

            string cleanName = newName.Replace(" ", string.Empty).ToLowerInvariant();
            foreach (Guid currentId in _songLists.Keys)
            {
                // The list being renamed is excluded from the clash check, so a change of case or
                // spacing alone is accepted.
                if (string.Compare(cleanName, _songLists[currentId].Replace(" ", string.Empty).ToLowerInvariant(), true) == 0
                    && currentId != id)
                {
                    return null;
                }
            }

            _songLists[id] = newName;
            Write();

            // Duration is not filled in on the returned info.
            return new SongListInfo { Id = id, Name = newName, SongCount = _songListMembership[id].Count };
        }

        public SongListInfo DuplicateSongList(Guid id, string duplicateName)
        {
            if (_songLists.ContainsKey(id) == false)
            {
                return null;
            }

            duplicateName = duplicateName.Trim();
            if (duplicateName.Length == 0)
            {
                return null;
            }

            string cleanName = duplicateName.Replace(" ", string.Empty).ToLowerInvariant();
            foreach (Guid currentId in _songLists.Keys)
            {
                // The source list is not excluded here, so the copy's name must differ from every
                // existing name, including the source's.
                if (string.Compare(cleanName, _songLists[currentId].Replace(" ", string.Empty).ToLowerInvariant(), true) == 0)
                {
                    return null;
                }
            }

            Guid duplicateId = Guid.NewGuid();
            _songLists.Add(duplicateId, duplicateName);
            _songListMembership.Add(duplicateId, new List<SongInfo>());

            foreach (SongInfo songInfo in _songListMembership[id])
            {
                // Each copied member gets a fresh SongListMemberId, so removals and swaps by id in
                // the copy never touch the original.
                _songListMembership[duplicateId].Add(new SongInfo(songInfo.Title, songInfo.Artist, songInfo.Duration, Guid.NewGuid()));
            }

            Write();

            return new SongListInfo { Id = duplicateId, Name = duplicateName, SongCount = _songListMembership[duplicateId].Count };
        }

        // Songs in Song Lists
        public IEnumerable<Song> GetSongsInSongList(Guid songListId)
        {
            var songs = new List<Song>();
            if (_songListMembership.ContainsKey(songListId) == true)
            {
                foreach (SongInfo songInfo in _songListMembership[songListId])
                {
                    // The member id is carried into Song so that callers can pass it back to
                    // RemoveSongsFromSongList and SwapSongPositions.
                    songs.Add(new Song(songInfo.Title, songInfo.Artist, songInfo.Duration, songInfo.SongListMemberId));
                }
            }

            return songs;
        }

        public bool AddSongsToSongList(Guid songListId, IEnumerable<SongInfo> songs)
        {
            if (_songLists.ContainsKey(songListId) == false)
            {
                return false;
            }

            // Songs are appended in the given order. Adding the same song again creates another
            // member with its own id.
            List<SongInfo> songList = _songListMembership[songListId];

            foreach (SongInfo songToAdd in songs)
            {
                songList.Add(new SongInfo(songToAdd.Title, songToAdd.Artist, songToAdd.Duration, Guid.NewGuid()));
            }

            Write();

            return true;
        }

        public IEnumerable<SongInfo> RemoveSongsFromSongList(Guid songListId, IEnumerable<Guid> ids)
        {
            List<SongInfo> songsToDelete = new List<SongInfo>();
            if (_songLists.ContainsKey(songListId) == true)
            {
                // ToList builds the matches before any removal, so the list is not changed while
                // Where is still enumerating it. The removed entries are returned, and an unknown
                // list yields an empty result without a write.
                songsToDelete = _songListMembership[songListId].Where(p => ids.Contains(p.SongListMemberId)).ToList();
                foreach (SongInfo songToDelete in songsToDelete)
                {
                    _songListMembership[songListId].Remove(songToDelete);
                }

                Write();
            }

            return songsToDelete;
        }

        public bool SwapSongPositions(Guid songListId, Guid id1, Guid id2)
        {
            if (_songLists.ContainsKey(songListId) == true)
            {
                List<SongInfo> songList = _songListMembership[songListId];
                // If either id is missing, no swap happens, yet the file is still written and true
                // is returned. The result reports only whether the list exists.
                int positionId1 = songList.FindIndex(p => p.SongListMemberId == id1);
                int positionId2 = songList.FindIndex(p => p.SongListMemberId == id2);

                if (positionId1 != -1 && positionId2 != -1)
                {
                    var sidTemp = songList[positionId1];
                    songList[positionId1] = songList[positionId2];
                    songList[positionId2] = sidTemp;
                }

                Write();

                return true;
            }

            return false;
        }

        // Utility
        private static SongAttributes GetDefaultSongAttributes()
        {
            // New entries start with stepped scrolling and the default speeds from Settings. The
            // other fields keep the values SongAttributes itself gives them.
            return new SongAttributes
            {
                UseSteppedScrolling = true,
                StepByStepSpeed = Settings.DefaultStepByStepScrollSpeed,
                ContinuousSpeed = Settings.DefaultContinuousScrollSpeed
            };
        }

        // Read/write
        private void Read()
        {
            // Reads the stream as: signature, version, settings, catalog version, three sort specs
            // (an int mode plus a bool each), attributes, list names, then memberships. Strings
            // use BinaryReader's length-prefixed format.
            using (FileStream fileStream = new FileStream(_filename, FileMode.Open))
            {
                using (GZipStream gzipStream = new GZipStream(fileStream, CompressionMode.Decompress))
                {
                    using (BinaryReader reader = new BinaryReader(gzipStream))
                    {
                        if (reader.ReadString().Equals(Signature) == false)
                        {
                            throw new Exception("An invalid Zaldevex database signature was detected.");
                        }
                        // Versions up to the current one are read with this single layout, with no
                        // per-version branches.
                        if (reader.ReadInt32() > Version)
                        {
                            throw new Exception("An unsupported Zaldevex database version was detected.");
                        }

                        // Settings.Read and CatalogVersion.Read each consume their own section.
                        // The CatalogVersion section checks its own signature and version.
                        _settings = Settings.Read(reader);
                        _catalogVersion = CatalogVersion.Read(reader);

                        // The stored ints are cast straight to the enum types without a range
                        // check.
                        _songSortSpec.SortMode = (SongSortMode)reader.ReadInt32();
                        _songSortSpec.Ascending = reader.ReadBoolean();

                        _artistSortSpec.SortMode = (ArtistSortMode)reader.ReadInt32();
                        _artistSortSpec.Ascending = reader.ReadBoolean();

                        _songListSortSpec.SortMode = (SongListSortMode)reader.ReadInt32();
                        _songListSortSpec.Ascending = reader.ReadBoolean();

                        // Attributes are cleared before loading. Song lists are assigned through
                        // the indexer, so a repeated id keeps the last value read.
                        _songAttributes.Clear();
                        int songAttributeCount = reader.ReadInt32();
                        for (int i = 0; i < songAttributeCount; i++)
                        {
                            SongAttributes songAttributes = new SongAttributes();
                            // Each record is the key followed by six fields in Write's order.
                            // Dictionary.Add throws on a repeated key, and Open then reports that
                            // failure.
                            _songAttributes.Add(reader.ReadString(), songAttributes);
                            songAttributes.IsFavorite = reader.ReadBoolean();
                            songAttributes.Transposition = reader.ReadInt32();
                            songAttributes.CustomCapoPosition = reader.ReadInt32();
                            songAttributes.UseSteppedScrolling = reader.ReadBoolean();
                            songAttributes.StepByStepSpeed = reader.ReadInt32();
                            songAttributes.ContinuousSpeed = reader.ReadInt32();
                        }

                        int songListCount = reader.ReadInt32();
                        for (int i = 0; i < songListCount; i++)
                        {
                            // Ids are stored as lower-case Guid strings; Guid.Parse and new
                            // Guid(string) both accept that form.
                            Guid id = Guid.Parse(reader.ReadString());
                            string name = reader.ReadString();
                            _songLists[id] = name;
                        }

                        // Membership has its own count, separate from the name count, although the
                        // list operations keep the two sets of ids equal.
                        int usedSongListCount = reader.ReadInt32();
                        for (int i = 0; i < usedSongListCount; i++)
                        {
                            Guid id = Guid.Parse(reader.ReadString());
                            _songListMembership[id] = new List<SongInfo>();
                            int songCount = reader.ReadInt32();
                            for (int j = 0; j < songCount; j++)
                            {
                                Guid sid = new Guid(reader.ReadString());
                                string title = reader.ReadString();
                                string artist = reader.ReadString();
                                int duration = reader.ReadInt32();
                                SongInfo songInfo = new SongInfo(title, artist, duration, sid);
                                _songListMembership[id].Add(songInfo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Public, and called by almost every mutator. It truncates and rewrites the whole file
        /// each time, and FileShare.ReadWrite lets other handles read or write the file while it is
        /// open. A failure during the rewrite leaves the file partly written.
        /// </summary>
        public void Write()
        {
            try
            {
                using (FileStream fileStream = new FileStream(_filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (GZipStream gzipStream = new GZipStream(fileStream, CompressionMode.Compress))
                    {
                        using (BinaryWriter writer = new BinaryWriter(gzipStream))
                        {
                            writer.Write(Signature);
                            writer.Write(Version);

                            _settings.Write(writer);
                            _catalogVersion.Write(writer);

                            // Sort specs
                            writer.Write((int)_songSortSpec.SortMode);
                            writer.Write(_songSortSpec.Ascending);

                            writer.Write((int)_artistSortSpec.SortMode);
                            writer.Write(_artistSortSpec.Ascending);

                            writer.Write((int)_songListSortSpec.SortMode);
                            writer.Write(_songListSortSpec.Ascending);

                            // Song attributes
                            writer.Write(_songAttributes.Count);
                            // Each pass uses ElementAt to fetch the i-th pair in dictionary
                            // enumeration order, then writes the key and six fields in the order
                            // Read expects.
                            for (int i = 0; i < _songAttributes.Count; i++)
                            {
                                string key = _songAttributes.ElementAt(i).Key;
                                writer.Write(key);

                                SongAttributes songAttributes = _songAttributes[key];
                                writer.Write(songAttributes.IsFavorite);
                                writer.Write(songAttributes.Transposition);
                                writer.Write(songAttributes.CustomCapoPosition);
                                writer.Write(songAttributes.UseSteppedScrolling);
                                writer.Write(songAttributes.StepByStepSpeed);
                                writer.Write(songAttributes.ContinuousSpeed);
                            }

                            // Song lists
                            writer.Write(_songLists.Count);
                            foreach (Guid id in _songLists.Keys)
                            {
                                // Guids are written in lower case, matching the format Read
                                // parses.
                                writer.Write(id.ToString().ToLower());
                                writer.Write(_songLists[id]);
                            }

                            // Song list membership (songs in each list)
                            writer.Write(_songListMembership.Count);
                            foreach (Guid id in _songListMembership.Keys)
                            {
                                writer.Write(id.ToString().ToLower());
                                writer.Write(_songListMembership[id].Count);
                                foreach (SongInfo songInfo in _songListMembership[id])
                                {
                                    writer.Write(songInfo.SongListMemberId.ToString().ToLower());
                                    writer.Write(songInfo.Title);
                                    writer.Write(songInfo.Artist);
                                    writer.Write(songInfo.Duration);
                                }
                            }

                            // Closing the writer also closes the GZipStream and the file beneath
                            // it, which flushes the compressed trailer. The outer using blocks
                            // then dispose objects that are already closed.
                            writer.Close();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Unlike Open, this keeps the original exception as InnerException.
                throw new Exception("An error occured writing the Zaldevex database.", e);
            }
        }
    }
}
