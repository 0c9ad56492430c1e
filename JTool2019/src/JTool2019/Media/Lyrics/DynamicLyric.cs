using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace JTool.Media.Lyrics
{
    /// <summary>
    /// Dynamic Lyrics Container.
    /// </summary>
    public class DynamicLyric
    {
        private const string EDITOR = "JTool2019, http://maker.example";
        private static readonly string VERSION = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        /// <summary>
        /// Gets the album which the song belong.
        /// </summary>
        public string Album { get; set; }

        /// <summary>
        /// Gets the Artist of the song.
        /// </summary>
        public string Artist { get; set; }

        /// <summary>
        /// Gets the Author of the lyric.
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// Gets the Creator of the lyric.
        /// </summary>
        public string Creator { get; set; }

        /// <summary>
        /// Gets the Editor of the lyric.(If is not loaded from file, this value will be JTool2019.)
        /// </summary>
        public string Editor { get; private set; }

        /// <summary>
        /// Gets the length of the song.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// Gets the offset of the lyric.
        /// </summary>
        public int Offset { get; set; }

        /// <summary>
        /// Gets the title of the song.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets the version of the lyric.
        /// </summary>
        public string Version { get; private set; }

        private readonly List<int> _keys = new List<int>();
        private SortedDictionary<int, DynamicLyricItem> _lyrics = new SortedDictionary<int, DynamicLyricItem>();
        private static readonly char[] SPLITTER = new[] { ':', '.' };

        /// <summary>
        /// Gets the lyrics by enumerator.
        /// </summary>
        public IEnumerable<DynamicLyricItem> Lyrics
        {
            get
            {
                foreach (var item in _lyrics.Values)
                    yield return item;
            }
        }

        /// <summary>
        /// Gets the lyric at specified time.
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public string this[TimeSpan time] => this[(int)time.TotalCentiseconds()];

        /// <summary>
        /// Gets the lyric at specified time.
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public string this[int time] => GetLyric(time);

        /// <summary>
        /// [Obsolete] Find the lyric at specified time.
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        [Obsolete("Use \"GetLyricItem\" or \"TryGetLyricItem\" instead.")]
        public DynamicLyricItem FindLyric(int time) => GetLyricItem(time);

        /// <summary>
        /// Gets the lyric item at specified time.
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public DynamicLyricItem GetLyricItem(int time)
        {
            time += Offset / 10;

            if (_lyrics.ContainsKey(time))
                return _lyrics[time];

            var index = _keys.BinarySearch(time);

            if (index == -1)
                return null;

            return _lyrics[_keys[Math.Abs(index) - 2]];
        }

        /// <summary>
        /// Try to get the lytic item at specified time.
        /// </summary>
        /// <param name="time"></param>
        /// <param name="lyric"></param>
        /// <returns></returns>
        public bool TryGetLyricItem(int time, out DynamicLyricItem lyric)
        {
            lyric = GetLyricItem(time);
            return lyric != null;
        }

        /// <summary>
        /// Get the lyric at specified time.
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public string GetLyric(int time)
        {
            if (!TryGetLyricItem(time, out var item)) return null;
            return item.Lyric;
        }

        /// <summary>
        /// Get the lyrics between 2 different time.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public string[] GetLyrics(TimeSpan start, TimeSpan end) => GetLyrics((int)start.TotalCentiseconds(), (int)end.TotalCentiseconds());

        /// <summary>
        /// Get the lyrics between 2 different time.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public string[] GetLyrics(int start, int end)
        {
            if (end < start)
            {
                var t = end;
                end = start;
                start = t;
            }

            if (TryGetLyricItem(end, out var endLyric))
            {
                var endIndex = _keys.IndexOf(endLyric.Timestamp);
                var startIndex = 0;

                if (TryGetLyricItem(start, out var startLyric))
                    startIndex = _keys.IndexOf(startLyric.Timestamp);

                return _keys.Skip(startIndex).Take(endIndex - startIndex + 1).Select(i => _lyrics[i].Lyric).ToArray();
            }

            return Array.Empty<string>();
        }

        /// <summary>
        /// Get the lyrics of specified count from a start time.
        /// </summary>
        /// <param name="time"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public string[] GetLyrics(TimeSpan time, uint count) => GetLyrics((int)time.TotalCentiseconds(), count);

        /// <summary>
        /// Get the lyrics of specified count from a start time.
        /// </summary>
        /// <param name="time"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public string[] GetLyrics(int time, uint count)
        {
            if (count < 2) throw new ArgumentOutOfRangeException(nameof(count), "Count must >= 2");

            var lyrics = new List<string>();

            if (TryGetLyricItem(time, out var lyric))
            {
                var startIndex = _keys.IndexOf(lyric.Timestamp);
                foreach (var i in _keys.Skip(startIndex).Take((int)count))
                    lyrics.Add(_lyrics[i].Lyric);
            }
            else
            {
                lyrics.Add(string.Empty);
                foreach (var i in _keys.Take((int)count - 1))
                    lyrics.Add(_lyrics[i].Lyric);
            }

            while (lyrics.Count < count) lyrics.Add(string.Empty);

            return lyrics.ToArray();
        }

        /// <summary>
        /// Add a lyric at specified time.
        /// </summary>
        /// <param name="time"></param>
        /// <param name="lyric"></param>
        /// <returns></returns>
        public bool Add(TimeSpan time, string lyric) => Add((int)time.TotalCentiseconds(), lyric);

        /// <summary>
        /// Add a lyric at specified time.
        /// </summary>
        /// <param name="time"></param>
        /// <param name="lyric"></param>
        /// <returns></returns>
        public bool Add(int time, string lyric)
        {
            if (_lyrics.ContainsKey(time))
                return false;

            _lyrics.Add(time, new DynamicLyricItem(time, lyric));
            RebuildKey();
            return true;
        }

        /// <summary>
        /// Remove a lyric at specified time.
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public bool Remove(TimeSpan time) => Remove((int)time.TotalCentiseconds());

        /// <summary>
        /// Remove a lyric at specufoed time.
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public bool Remove(int time)
        {
            if (!_lyrics.ContainsKey(time))
                return false;

            _lyrics.Remove(time);
            RebuildKey();
            return true;
        }

        /// <summary>
        /// Adjust the time of a lyric.
        /// </summary>
        /// <param name="time"></param>
        /// <param name="offset"></param>
        /// <param name="solution"></param>
        /// <returns></returns>
        public bool AdjustTime(int time, int offset, TimeConflictSolution solution = TimeConflictSolution.AutoAdjust)
        {
            var lyric = GetLyricItem(time);

            if (lyric == null)
                return false;

            var newTime = lyric.Timestamp + offset;

            if (_lyrics.ContainsKey(newTime))
            {
                newTime = SolveConfliction(lyric.Timestamp, newTime, solution);

                if (newTime < 0)
                    return false;
            }

            _lyrics.Remove(lyric.Timestamp);
            lyric.Timestamp = newTime;
            _lyrics.Add(lyric.Timestamp, lyric);
            RebuildKey();

            return true;
        }

        /// <summary>
        /// Solve the conflict of the lyric time.
        /// </summary>
        /// <param name="oldTime"></param>
        /// <param name="newTime"></param>
        /// <param name="solution"></param>
        /// <returns></returns>
        private int SolveConfliction(int oldTime, int newTime, TimeConflictSolution solution)
        {
            var step = -1;

            switch (solution)
            {
                case TimeConflictSolution.Overwrite:
                    _lyrics.Remove(newTime);
                    return newTime;

                case TimeConflictSolution.AutoAdjust:
                    if (oldTime > newTime)
                        step = 1;

                    break;

                case TimeConflictSolution.AdjustToLater:
                    step = 1;
                    break;
            }

            for (var i = newTime; i >= 0; i += step)
                if (!_lyrics.ContainsKey(i))
                    return i;

            return -1;
        }

        /// <summary>
        /// Calibrate the timestamp to make the offset value 0.
        /// </summary>
        public void CalibrateTimestamp()
        {
            if (Offset == 0) return;
            var offset = Offset / 10;
            var lyrics = new SortedDictionary<int, DynamicLyricItem>();

            foreach (var item in _lyrics)
            {
                var time = (item.Key - offset).FromCentiseconds();
                item.Value.Timestamp -= offset;
                lyrics.Add((int)time.TotalCentiseconds(), item.Value);
            }

            _lyrics = lyrics;
            RebuildKey();
            Offset = 0;
        }

        private void RebuildKey()
        {
            _keys.Clear();
            _keys.AddRange(_lyrics.Keys);
        }

        /// <summary>
        /// Save the lyric to file.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="compress"></param>
        /// <param name="overwrite"></param>
        /// <returns></returns>
        public bool SaveToLrc(string filename, bool compress = true, bool overwrite = false)
        {
            if (string.IsNullOrWhiteSpace(filename))
                return false;

            if (File.Exists(filename) && !overwrite)
                return false;

            Editor = EDITOR;
            Version = VERSION;

            File.WriteAllText(filename, GenerateLrc(compress));
            return true;
        }

        private string GenerateLrc(bool compress)
        {
            var builder = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(Album)) builder.AppendFormat("[al:{0}]{1}", Album, Environment.NewLine);
            if (!string.IsNullOrWhiteSpace(Artist)) builder.AppendFormat("[ar:{0}]{1}", Artist, Environment.NewLine);
            if (!string.IsNullOrWhiteSpace(Author)) builder.AppendFormat("[au:{0}]{1}", Author, Environment.NewLine);
            if (!string.IsNullOrWhiteSpace(Creator)) builder.AppendFormat("[by:{0}]{1}", Creator, Environment.NewLine);
            if (Length > 0) builder.AppendFormat("[length:{0}]{1}", new DynamicLyricItem(Length, string.Empty).TimestampString, Environment.NewLine);
            if (Offset != 0) builder.AppendFormat("[offset:{0}{1}]{2}", Offset > 0 ? "+" : "-", Math.Abs(Offset), Environment.NewLine);

            builder.AppendFormat("[re:{0}]{1}", Editor, Environment.NewLine);

            if (!string.IsNullOrWhiteSpace(Title)) builder.AppendFormat("[ti:{0}]{1}", Title, Environment.NewLine);

            builder.AppendFormat("[ve:{0}]{1}", Version, Environment.NewLine);

            if (compress)
            {
                var sorted = CompressLyric();

                foreach (var pair in sorted)
                {
                    builder.Append(pair.Value);
                    builder.AppendLine(pair.Key);
                }
            }
            else
            {
                foreach (var lyric in _lyrics.Values)
                {
                    builder.Append(lyric.TimestampTag);
                    builder.AppendLine(lyric.Lyric);
                }
            }

            return builder.ToString();
        }

        private Dictionary<string, string> CompressLyric()
        {
            var sorted = new Dictionary<string, string>();

            foreach (var lyric in _lyrics.Values)
            {
                if (sorted.ContainsKey(lyric.Lyric))
                    sorted[lyric.Lyric] += lyric.TimestampTag;
                else
                    sorted.Add(lyric.Lyric, lyric.TimestampTag);
            }

            return sorted;
        }

        /// <summary>
        /// Load the lyric from a file.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool LoadFromLrc(string filename)
        {
            if (string.IsNullOrWhiteSpace(filename))
                return false;

            if (!File.Exists(filename))
                return false;

            Title = Version = Editor = Creator = Author = Artist = Album = string.Empty;
            Length = Offset = 0;
            ParseLrc(File.ReadAllLines(filename));
            RebuildKey();
            return true;
        }

        private void ParseLrc(string[] lines)
        {
            _lyrics.Clear();
            var times = new List<int>();

            foreach (var line in lines)
            {
                times.Clear();
                var current = line;

                while (true)
                {
                    var text = CutFirstSquareBrackets(ref current);

                    if (text == null) break;
                    if (ParseAndApplySpecialTag(text)) continue;

                    var time = ParseTimestamp(text);

                    if (time >= 0)
                        times.Add(time);
                }

                foreach (var t in times)
                {
                    var lyric = current.Trim();

                    if (_lyrics.ContainsKey(t))
                        _lyrics[t].Lyric += " " + lyric;
                    else
                        _lyrics.Add(t, new DynamicLyricItem(t, lyric));
                }
            }
        }

        private string CutFirstSquareBrackets(ref string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;

            var pos1 = text.IndexOf('[');

            if (pos1 < 0) return null;

            var pos2 = text.IndexOf(']', pos1);

            if (pos2 < 0) return null;

            var result = text.Substring(pos1 + 1, pos2 - pos1 - 1);
            text = text.Substring(pos2 + 1);
            return result;
        }

        private bool ParseAndApplySpecialTag(string text)
        {
            if (string.IsNullOrWhiteSpace(text) || text.Length < 2)
                return false;

            var parts = text.Split(new[] { ':' }, 2);

            if (parts.Length < 2) return false;

            var right = parts[1].Trim();

            switch (text.Left(2).ToLower())
            {
                case "al":
                    Album = right;
                    return true;

                case "ar":
                    Artist = right;
                    return true;

                case "au":
                    Author = right;
                    return true;

                case "by":
                    Creator = right;
                    return true;

                case "le":
                    if (text.ToLower().Left(6) == "length")
                    {
                        Length = ParseTimestamp(text.Substring(7).Trim());
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                case "of":
                    if (text.ToLower().Left(6) == "offset")
                    {
                        Offset = ParseOffset(right);
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                case "re":
                    Editor = right;
                    return true;

                case "ti":
                    Title = right;
                    return true;

                case "ve":
                    Version = right;
                    return true;
            }

            return false;
        }

        private int ParseTimestamp(string text)
        {
            var parts = text.Split(SPLITTER);

            int
                minute = 0,
                second = 0,
                centisecond = 0,
                millisecond = 0;

            if (parts.Length < 2 || parts.Length > 3)
                return -1;

            if (!int.TryParse(parts[0], out minute))
                return -1;

            if (!int.TryParse(parts[1], out second))
                return -1;

            if (parts.Length == 3)
            {
                if (parts[2].Length > 2)
                {
                    if (!int.TryParse(parts[2], out millisecond))
                        return -1;
                }
                else
                {
                    if (!int.TryParse(parts[2], out centisecond))
                        return -1;
                    if (parts[2].Length == 1)
                        centisecond *= 10;
                }
            }

            return minute * 6000 + second * 100 + centisecond + millisecond / 10;
        }

        private int ParseOffset(string text)
        {
            if (text.StartsWith("+"))
            {
                if (int.TryParse(text.Substring(1).Trim(), out var offset))
                    return offset;
            }
            else if (text.StartsWith("-"))
            {
                if (int.TryParse(text.Substring(1).Trim(), out var offset))
                    return -offset;
            }
            else
            {
                if (int.TryParse(text, out var offset))
                    return offset;
            }

            return 0;
        }
    }

    /// <summary>
    /// Dynamic Lyric Item.
    /// </summary>
    public class DynamicLyricItem
    {
        /// <summary>
        /// Gets the time of the lyric item.
        /// </summary>
        public int Timestamp { get; set; }

        /// <summary>
        /// Gets the string of the timestamp.
        /// </summary>
        public string TimestampString
        {
            get
            {
                if (Timestamp < 0)
                    return "Error";

                return $"{Timestamp / 6000:00}:{(Timestamp / 100) % 60:00}.{Timestamp % 100:00}";
            }
        }

        /// <summary>
        /// Gets the timestamp tag of the lyric.
        /// </summary>
        public string TimestampTag
        {
            get
            {
                if (Timestamp < 0)
                    return "Error";

                return $"[{Timestamp / 6000:00}:{(Timestamp / 100) % 60:00}.{Timestamp % 100:00}]";
            }
        }

        /// <summary>
        /// Gets the lyric of the lyric item.
        /// </summary>
        public string Lyric { get; set; }

        /// <summary>
        /// Initialize a instance of the lyric item class.
        /// </summary>
        /// <param name="time"></param>
        /// <param name="lyric"></param>
        public DynamicLyricItem(int time, string lyric)
        {
            Timestamp = time;
            Lyric = lyric;
        }

        /// <summary>
        /// Get a string representing the lyric item.
        /// </summary>
        /// <returns></returns>
        public override string ToString() => $"[{TimestampString}] {Lyric}";
    }
}
