using System.Windows.Controls.RubyAnnotations.Converters;

namespace System.Windows.Controls
{
    /// <summary>
    /// 提供转换器。
    /// </summary>
    public static class RubyConverters
    {
        /// <summary>
        /// 通用歌词格式的转换器。
        /// </summary>
        public static GeneralLyricConverter GeneralLyricConverter { get; }
            = new GeneralLyricConverter();

        /// <summary>
        /// 根据 <see href="http://x0213.org/codelists/kumimoji-e.txt">JIS X 4051/4052 標準</see>
        /// 将带特殊标记的文本转换为索引列表。
        /// 其中，母文使用内容开始标记 <c>＿＾</c> 和结束标记 <c>＾＿</c>。
        /// 另外，ruby 文字的内容开始标记为 <c>（</c>，结束标记为 <c>）</c>。
        /// </summary>
        public static TokenConverter JisX4052StandardConverter { get; }
            = new TokenConverter("＿＾", "＾＿", "（", "）");

        /// <summary>
        /// <para>根据青空文库正在使用的注释列表
        /// 将带特殊标记的文本转换为索引列表。</para>
        /// <para>其中，母文的开始标记为 <c>｜</c>，没有结束标记，
        /// ruby 文字的开始标记和结束标记为 <c>《》</c>。</para>
        /// </summary>
        public static TokenConverter AozoraBunkoStyleConverter { get; }
            = new TokenConverter("｜", "", "《", "》");

        /// <summary>
        /// <para>根据新潮文库高中教科书样式将带有特殊标记的文本转换为索引列表。</para>
        /// <para>其中，母文开始标记为<c>#</c>，没有结束标记，
        /// ruby 文本的开始标记和结束标记为<c>{}</c>。</para>
        /// </summary>
        public static TokenConverter ShinChoShaStyleConverter { get; }
            = new TokenConverter("#", "", "{", "}");

        /// <summary>
        /// <para>根据Unicode的行间注释字符将带特殊标记的文本转换为索引列表。</para>
        /// <para>在这种情况下，内容开始标记为<c>[INTERLINEAR ANNOTATION ANCHOR]</c>，没有结束标记，
        /// ruby开始标记为<c>[INTERLINEAR ANNOTATION SEPARATOR]</c>，ruby结束标记为<c>[INTERLINEAR ANNOTATION TERMINATOR]</c>。</para>
        /// </summary>
        public static TokenConverter UnicodeConverter { get; }
            = new TokenConverter("\uFFF9", "", "\uFFFA", "\uFFFB");
    }
}
