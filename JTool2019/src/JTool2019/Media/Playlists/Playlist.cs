/*
 * Ordered, mutable list of playlist entry paths that wraps a List<string> and implements
 * IList<string>. Static Load and Save hand the file work to an IFormatter, so reading and writing
 * formats stay outside this class. Indexer access throws on a bad index, Swap reports one with
 * false, and the range-based methods leave validation to List<string>.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JTool.Media.Playlists.Formatters;

namespace JTool.Media.Playlists
{
    public class Playlist : IList<string>
    {
        private readonly List<string> _list;

        public static Playlist Load(string path, IFormatter formatter = null)
        {
            if (path == null || path.Length <= 0)
                throw new ArgumentNullException(nameof(path));

            // Without a formatter, AutoFormatter detects the format from the file's first
            // non-empty line.
            if (formatter == null)
                formatter = new AutoFormatter();

            return new Playlist(formatter.Import(path));
        }

        public static bool Save(string path, Playlist playlist, IFormatter formatter, bool overwrite = false)
        {
            if (path == null || path.Length <= 0)
                throw new ArgumentNullException(nameof(path));

            if (formatter == null)
                throw new ArgumentNullException(nameof(formatter));

            if (playlist == null)
                throw new ArgumentNullException(nameof(playlist));

            // The playlist itself is passed as the path sequence, so export enumerates its entries
            // in order.
            return formatter.Export(path, playlist, overwrite);
        }

        public int Count => _list.Count;

        public bool IsEmpty => Count <= 0;

        public bool IsReadOnly => false;

        /// <summary>
        /// Both accessors reject indexes outside 0..Count-1 with IndexOutOfRangeException before
        /// touching the list, e.g. index 3 on a three-entry playlist.
        /// </summary>
        public string this[int index]
        {
            get
            {
                CheckIndexOutOfRange(index, true);
                return _list[index];
            }
            set
            {
                CheckIndexOutOfRange(index, true);
                _list[index] = value;
            }
        }

        public void Add(string path)
        {
            // Unlike the sequence overload, this adds null or empty paths unfiltered.
            _list.Add(path);
        }

        public void Add(IEnumerable<string> paths)
        {
            // Null and empty paths are dropped; a null sequence itself throws from Where.
            _list.AddRange(paths.Where(x => !string.IsNullOrEmpty(x)));
        }

        public void Clear()
        {
            _list.Clear();
        }

        public void Insert(int index, string path)
        {
            _list.Insert(index, path);
        }

        public void Insert(int index, IEnumerable<string> paths)
        {
            _list.InsertRange(index, paths.Where(x => !string.IsNullOrEmpty(x)));
        }

        public bool Remove(string path)
        {
            if (path == null || path.Length <= 0)
                return false;

            return _list.Remove(path);
        }

        public void RemoveAt(int index)
        {
            _list.RemoveAt(index);
        }

        public void RemoveAt(int index, int count)
        {
            _list.RemoveRange(index, count);
        }

        public bool Contains(string path)
        {
            return _list.Contains(path);
        }

        public int IndexOf(string path)
        {
            return _list.IndexOf(path);
        }

        public bool Swap(int a, int b)
        {
            // Uses the non-throwing check, so an invalid index returns false and leaves the list
            // unchanged.
            if (CheckIndexOutOfRange(a) || CheckIndexOutOfRange(b))
                return false;

            var bak = this[a];
            this[a] = this[b];
            this[b] = bak;

            return true;
        }

        public void CopyTo(string[] target, int index)
        {
            _list.CopyTo(target, index);
        }

        public string[] ToArray()
        {
            return _list.ToArray();
        }

        public IEnumerator<string> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public Playlist(IEnumerable<string> list = null)
        {
            // A given sequence is copied, so later changes to it don't affect this playlist.
            if (list == null)
                _list = new List<string>();
            else
                _list = new List<string>(list);
        }

        private bool CheckIndexOutOfRange(int index, bool exception = false)
        {
            // Valid indexes satisfy 0 <= index < Count, and IsEmpty makes every index invalid on
            // an empty list; e.g. Count 3 accepts 0 to 2.
            var outOfRange = IsEmpty || index >= Count || index < 0;

            if (outOfRange && exception) throw new IndexOutOfRangeException("Specified index does not exist.");

            return outOfRange;
        }
    }
}
