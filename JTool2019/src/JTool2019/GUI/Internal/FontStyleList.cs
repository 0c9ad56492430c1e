/*
 * Builds a list of a font family's typefaces, keeping only those with standard OpenType weights,
 * and labels each with its face name in the current culture's language or else the first name
 * available. It can also pick the entry closest to a requested style, weight and stretch. The
 * constructor fills the backing list once. FindNearestStyle scores every entry against the request
 * and returns an index into that list, so the list should keep its order between the search and
 * the use of the result. The IList members pass straight through to the backing list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace JTool.Internal
{
    internal class FontStyleList : IList<FontStyleStruct>
    {
        /// <summary>
        /// Resolved once from the current culture when the type is first used, so later culture
        /// changes don't affect which face name is picked.
        /// </summary>
        private static readonly XmlLanguage LANG = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
        internal List<FontStyleStruct> _cache = new List<FontStyleStruct>();

        internal FontStyleList(FamilyTypefaceCollection typefaces)
        {
            foreach (var ft in typefaces)
            {
                if (IsWellknownWeight(ft.Weight))
                {
                    var names = ft.AdjustedFaceNames;
                    // Falls back to the first name in the dictionary when there is no name for
                    // LANG. names.Values.First() throws if a typeface has no names at all.
                    _cache.Add(new FontStyleStruct(names.ContainsKey(LANG) ? names[LANG] : names.Values.First(), ft.Style, ft.Weight, ft.Stretch));
                }
            }
        }
        /// <summary>
        /// Scores each entry as a style part plus a weight part plus a stretch part, and keeps the
        /// first highest score. The style part is 1000 for an exact match, 750 when both styles are
        /// non-normal (e.g. italic against oblique), else 0. The weight part is 700 minus the
        /// weight gap, and the stretch part is 200 minus twenty times the stretch gap. Example: a
        /// request for Normal, 700, stretch 5 scores a Normal 400 stretch-5 entry 1000+400+200=1600
        /// and an Italic 700 entry 0+700+200=900. With zero or one entry it returns 0 without
        /// scoring. best stays -1 if no entry scores above zero.
        /// </summary>
        internal int FindNearestStyle(FontStyle f, FontWeight w, FontStretch s)
        {
            if (_cache.Count <= 1)
            {
                return 0;
            }
            int best = -1, score = 0, n = 0;
            foreach (var item in _cache)
            {
                var tmp = 0;
                if (item.FontStyle == f)
                {
                    tmp += 1000;
                }
                else if (item.FontStyle != FontStyles.Normal && f != FontStyles.Normal)
                {
                    tmp += 750;
                }
                tmp += 700 - Math.Abs(item.Weight.ToOpenTypeWeight() - w.ToOpenTypeWeight());
                tmp += 200 - Math.Abs(item.Stretch.ToOpenTypeStretch() - s.ToOpenTypeStretch()) * 20;
                if (tmp > score)
                {
                    score = tmp;
                    best = n;
                }
                n++;
            }
            return best;
        }
        /// <summary>
        /// Accepts only multiples of 100 from 100 to 900, plus 950. For example, 400 and 950 pass
        /// but 350 and 1000 do not, so typefaces with other weights are left out of the list.
        /// </summary>
        private bool IsWellknownWeight(FontWeight w)
        {
            var n = w.ToOpenTypeWeight();
            return (n > 0 && n < 1000 && n % 100 == 0) || n == 950;
        }
        public FontStyleStruct this[int index]
        {
            get
            {
                return _cache[index];
            }

            set
            {
                _cache[index] = value;
            }
        }

        public int Count
        {
            get
            {
                return _cache.Count;
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(FontStyleStruct item)
        {
            _cache.Add(item);
        }

        public void Clear()
        {
            _cache.Clear();
        }

        public bool Contains(FontStyleStruct item)
        {
            return _cache.Contains(item);
        }

        public void CopyTo(FontStyleStruct[] array, int arrayIndex)
        {
            _cache.CopyTo(array, arrayIndex);
        }

        public IEnumerator<FontStyleStruct> GetEnumerator()
        {
            return _cache.GetEnumerator();
        }

        public int IndexOf(FontStyleStruct item)
        {
            return _cache.IndexOf(item);
        }

        public void Insert(int index, FontStyleStruct item)
        {
            _cache.Insert(index, item);
        }

        public bool Remove(FontStyleStruct item)
        {
            return _cache.Remove(item);
        }

        public void RemoveAt(int index)
        {
            _cache.RemoveAt(index);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _cache.GetEnumerator();
        }
    }
}
