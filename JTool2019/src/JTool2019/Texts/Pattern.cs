/*
 * Matches text against a simple wildcard pattern by converting the pattern into an anchored
 * regular expression. In the pattern, '*' matches any run of characters, '?' matches one
 * character, and regex metacharacters are escaped so they match literally. The Regex is rebuilt
 * whenever the text, the case sensitivity or the JIT option changes, so Match only runs the cached
 * expression.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;

namespace JTool.Texts
{
    /// <summary>
    /// 这个类用于表示一个查找文本所用的模式。
    /// </summary>
    public sealed class Pattern
    {
        /// <summary>
        /// 保存了从简易模式匹配转换为正则表达式匹配时的替换文字表。
        /// </summary>
        private static readonly Dictionary<char, string> _table = new()
        {
            // {匹配模式中的字符, 等效正则表达式文本}
            {'\\', @"\\"  },{'/', @"\/"  },{'|', @"\|" },{'*', @".*"},{'?', @"."},{'.', @"\." },
            {'{', @"\{" },{'}', @"\}" },{'[', @"\[" },{']', @"\]" },{'(', @"\(" },{')', @"\)" },
            {'+', @"\+" },{'^', @"\^" },{'$', @"\$" },
        };

        /// <summary>
        /// 替换输入的字符串单词，将元字符转为正则表达式的等效式
        /// </summary>
        /// <param name="input">需要替换的输入字符串</param>
        /// <returns>已经替换了匹配模式所用的有效正则表达式等效式的字符串</returns>
        /// <exception cref="ArgumentNullException">
        /// <para>input参数值为null或者空字符串时</para>
        /// </exception>
        private static string ReplaceReservedWords(string input)
        {
            // Empty input is rejected here, which is why Text and the constructor replace null or
            // empty with "*" first.
            if (input == null || input == string.Empty) throw new ArgumentNullException(nameof(input));
            var builder = new StringBuilder(input.Length * 2);
            // The anchors force the whole string to match. For example, "a*.txt" becomes
            // ^a.*\.txt$, which matches abc.txt but not abc.txt.bak.
            builder.Append('^');
            foreach (var i in input)
            {
                // Characters not in the table are copied unchanged.
                if (_table.TryGetValue(i, out var result))
                    builder.Append(result);
                else
                    builder.Append(i);
            }
            builder.Append('$');
            return builder.ToString();
        }

        private const string DEF_PATTERN = "*";

        /// <summary>
        /// The field initializers build a default regex, which the constructor replaces with one
        /// built from its own arguments.
        /// </summary>
        private Regex _reg = CreateRegex(DEF_PATTERN);
        private string _text = DEF_PATTERN;
        private bool _caseSensitive = false;
        private bool _JIT = true;

        /// <summary>
        /// 已经被替换为正则表达式等效语句的匹配模式文本。
        /// </summary>
        public static string ConvertToRegularExpression(string pattern)
        {
            return ReplaceReservedWords(pattern);
        }

        /// <summary>
        /// 创建一个相应的正则表达式对象，用于查找匹配的文本。
        /// </summary>
        /// <param name="pattern">传递的表达式模式。</param>
        /// <param name="caseSensitive">大小写敏感。</param>
        /// <param name="JIT">是否使用即时编译，勾选可以使IsMatch的执行速度提升，但需要预先编译，编译时间会变长。</param>
        public static Regex CreateRegex(string pattern, bool caseSensitive = false, bool JIT = true)
        {
            // RegexOptions.Compiled gives slower construction and faster matching; without it the
            // expression is interpreted.
            RegexOptions option = (caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase) | (JIT ? RegexOptions.Compiled : RegexOptions.None);
            return new Regex(ReplaceReservedWords(pattern), option);
        }

        /// <summary>
        /// 获取或设置这个匹配模式中的匹配文本。
        /// </summary>
        [DefaultValue(DEF_PATTERN)]
        public string Text
        {
            get => _text;
            set
            {
                // The equality check runs before null is mapped to "*", so assigning null or empty
                // while the text is already "*" still rebuilds the regex.
                if (_text == value) return;
                if (value == null || value.Length == 0)
                    value = DEF_PATTERN;
                _text = value;
                _reg = CreateRegex(_text, _caseSensitive, _JIT);
            }
        }

        /// <summary>
        /// 获取或设置当匹配文本时，是否区分文本的大小写。
        /// </summary>
        [DefaultValue(false)]
        public bool CaseSensitive
        {
            get => _caseSensitive;
            set
            {
                // An unchanged value returns early; any other value rebuilds the regex with the
                // current text, as the JIT setter also does.
                if (_caseSensitive == value) return;
                _caseSensitive = value;
                _reg = CreateRegex(_text, _caseSensitive, JIT);
            }
        }

        /// <summary>
        /// 是否使用即时编译，勾选可以使IsMatch的执行速度提升，但需要预先编译，编译时间会变长。
        /// </summary>
        [DefaultValue(true)]
        public bool JIT
        {
            get => _JIT;
            set
            {
                if (_JIT == value) return;
                _JIT = value;
                _reg = CreateRegex(_text, _caseSensitive, JIT);
            }
        }

        public Pattern(string text = DEF_PATTERN, bool caseSensitive = false, bool JIT = true)
        {
            _text = string.IsNullOrEmpty(text) ? DEF_PATTERN : text;
            _caseSensitive = caseSensitive;
            _JIT = JIT;
            _reg = CreateRegex(_text, _caseSensitive, _JIT);
        }

        /// <summary>
        /// 匹配目标文本是否符合匹配模式。
        /// </summary>
        public bool Match(string input, int start = 0)
        {
            // Only the part of input from start onward is tested, and it must match completely. A
            // start past the end of input throws ArgumentOutOfRangeException.
            return _reg.IsMatch(input.Substring(start));
        }
    }
}
