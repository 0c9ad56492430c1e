/*
 * Derives a coordinated palette from two input colors. For the primary color, the secondary color
 * and their average, it computes a glossy overlay, a near-white background, bright, middle and
 * dark bands at fixed lightness levels, and a text color chosen by gray level. Every derived color
 * is stored and recomputed eagerly when an input changes, so reads do no work. Changing either
 * input also rebuilds the mixed set, because the average depends on both inputs.
 */
using System;
using System.Windows.Media;
using static System.Windows.Media.Colors;
using static System.Windows.Media.ColorExtension;

namespace JTool.Media
{
    /// <summary>
    /// 此类是一个用于管理颜色主题的类，目的是通过一个颜色从而获得本体，灰色背景，灰色前景的统一色调颜色。
    /// </summary>
    public class Coloration
    {
        /// <summary>
        /// 色彩梯度为暗色的值。
        /// </summary>
        private const double DARK = 0.2;

        /// <summary>
        /// 色彩梯度为中间的值。
        /// </summary>
        private const double MIDDLE = 0.5;

        /// <summary>
        /// 色彩梯度为亮色的值。
        /// </summary>
        private const double BRIGHT = 0.8;

        /// <summary>
        /// 光泽color的透明度，取值0-255
        /// </summary>
        private const int GLOSS_ALPHA = 64;

        /// <summary>
        /// 判断背景色是亮或者暗的灰度界限
        /// </summary>
        private const int BG_GRAY = 192;

        /// <summary>
        /// 判断前景色是亮或者暗的灰度界限
        /// </summary>
        private const int FG_GRAY = 128;

        /// <summary>
        /// 背景色饱和度大于这个值时会强制饱和度为最大值（1）
        /// </summary>
        private const double BG_GATE = 0.97;


        /// <summary>
        /// Both constructors replace these defaults before any derived color is computed.
        /// </summary>
        private Color _primaryColor = Gray;
        private Color _secondaryColor = Black;

        /// <summary>
        /// Default theme, with gray as the primary color and black as the secondary color.
        /// </summary>
        public Coloration() : this(Gray, Black){ }

        /// <summary>
        /// 创建一个色彩主题对象
        /// </summary>
        /// <param name="primary">主色调</param>
        /// <param name="secondary">辅助色调，采用蓝色天空合适的的颜色为宜</param>
        public Coloration(Color primary, Color secondary)
        {
            _primaryColor = primary;
            _secondaryColor = secondary;
            // The mixed set is computed last, once both fields hold their final values, because
            // the average reads both fields.
            ChangePrimaryColor();
            ChangeSecondaryColor();
            ChangeMixedColor();
        }

        #region Primary Tone Color

        /// <summary>
        /// 主色调，非灰色强烈的颜色。
        /// </summary>
        public Color PrimaryColor
        {
            get => _primaryColor;
            set
            {
                // Assigning an equal color skips all work. Otherwise only the primary set and the
                // mixed set are rebuilt, and the secondary set is left as it was.
                if (_primaryColor.Equals(value)) return;
                _primaryColor = value;
                ChangePrimaryColor();
                ChangeMixedColor();
            }
        }

        /// <summary>
        /// 获取用于绘制的一种特定颜色，它是主色的25%透明度的光泽颜色。
        /// </summary>
        public Color PrimaryGlossyColor { get; private set; }

        /// <summary>
        /// 获取用于绘制的一种特定颜色，它是主色的灰色背景颜色。如果是五彩的颜色，则会变换饱和度为灰度背景色。
        /// </summary>
        public Color PrimaryBackgroundColor { get; private set; }

        /// <summary>
        /// 获取用于绘制的一种特定颜色，它是主色的亮色带。
        /// </summary>
        public Color PrimaryBrightColor { get; private set; }

        /// <summary>
        /// 获取用于绘制的一种特定颜色，它是主色原色。
        /// </summary>
        public Color PrimaryMiddleColor { get; private set; }

        /// <summary>
        /// 获取用于绘制的一种特定颜色，它是主色的暗色带。
        /// </summary>
        public Color PrimaryDarkColor { get; private set; }

        /// <summary>
        /// 这是一个推荐的颜色，可以用来做为文字的颜色。
        /// </summary>
        public Color PrimaryTextColor { get; private set; }
        #endregion

        #region Secondary Tone Color
        /// <summary>
        /// 辅助色调，非灰色强烈的颜色，应与主色调显著区分，可以用来在给用户看到操作失败时的画面。
        /// </summary>
        public Color SecondaryColor
        {
            get => _secondaryColor;
            set
            {
                // Same rule as PrimaryColor: an unchanged value does nothing, and a new value
                // rebuilds the secondary set and the mixed set.
                if (_secondaryColor.Equals(value)) return;
                _secondaryColor = value;
                ChangeSecondaryColor();
                ChangeMixedColor();
            }
        }

        /// <summary>
        /// 获取用于绘制的一种特定颜色，它是辅助色的25%透明度的光泽颜色。
        /// </summary>
        public Color SecondaryGlossyColor { get; private set; }


        /// <summary>
        /// 获取用于绘制的一种特定颜色，它是辅助色的灰色背景颜色。如果是五彩的颜色，则会变换饱和度为灰度背景色。
        /// </summary>
        public Color SecondaryBackgroundColor { get; private set; }

        /// <summary>
        /// 获取用于绘制的一种特定颜色，它是辅助色的亮色带。
        /// </summary>
        public Color SecondaryBrightColor { get; private set; }

        /// <summary>
        /// 获取用于绘制的一种特定颜色，它是辅助色原色。
        /// </summary>
        public Color SecondaryMiddleColor { get; private set; }

        /// <summary>
        /// 获取用于绘制的一种特定颜色，它是辅助色的暗色带。
        /// </summary>
        public Color SecondaryDarkColor { get; private set; }

        /// <summary>
        /// 这是一个推荐的颜色，可以用来做为文字的颜色。
        /// </summary>
        public Color SecondaryTextColor { get; private set; }
        #endregion

        #region Mixed Tone Color
        /// <summary>
        /// 获取用于绘制的一种特定颜色，它是主色和辅助色的融合色。
        /// </summary>
        public Color MixedColor { get; private set; }

        /// <summary>
        /// 获取用于绘制的一种特定颜色，它是融合色的25%透明度的光泽颜色。
        /// </summary>
        public Color MixedGlossyColor { get; private set; }

        /// <summary>
        /// 获取用于绘制的一种特定颜色，它是融合色的灰色背景颜色。如果是五彩的颜色，则会变换饱和度为灰度背景色。
        /// </summary>
        public Color MixedBackgroundColor { get; private set; }

        /// <summary>
        /// 获取用于绘制的一种特定颜色，它是融合色的亮色带。
        /// </summary>
        public Color MixedBrightColor { get; private set; }

        /// <summary>
        /// 获取用于绘制的一种特定颜色，它是融合色原色。
        /// </summary>
        public Color MixedMiddleColor { get; private set; }

        /// <summary>
        /// 获取用于绘制的一种特定颜色，它是融合色的暗色带。
        /// </summary>
        public Color MixedDarkColor { get; private set; }

        /// <summary>
        /// 这是一个推荐的颜色，可以用来做为文字的颜色。
        /// </summary>
        public Color MixedTextColor { get; private set; }
        #endregion

        /// <summary>
        /// 获取一种用于绘制的颜色，亮光泽颜色。
        /// </summary>
        public Color BrightGlossyColor { get; } = FromArgb(GLOSS_ALPHA, White);

        /// <summary>
        /// 获取一种用于绘制的颜色，暗光泽颜色。
        /// </summary>
        public Color DarkGlossyColor { get; } = FromArgb(GLOSS_ALPHA, Black);

        /// <summary>
        /// Builds every primary-derived color from the gray level and the HSL components of the
        /// primary color. ChangeSecondaryColor and ChangeMixedColor apply identical rules, so a
        /// change here needs the same change there to keep the three sets consistent.
        /// </summary>
        private void ChangePrimaryColor()
        {
            // Only the R channel of the grayscale conversion is read, used as a 0-255 gray level;
            // it drives both the gloss choice and the text choice below.
            byte g = ColorExtension.Grayscale(_primaryColor, AlphaCalculation.UseSource).R;
            (double a, double h, double s, double l) = ColorExtension.ToHsl(_primaryColor);

            // Colors whose gray level is above 192 get the dark overlay, and all others get the
            // bright one. Both overlays come from property initializers, which run before the
            // constructor body, so they already exist on the first call. Example: gray 200 picks
            // DarkGlossyColor, while gray 192 picks BrightGlossyColor.
            PrimaryGlossyColor = g > BG_GRAY ? DarkGlossyColor : BrightGlossyColor;
            // Alpha, hue and saturation are kept and only the l component is replaced: a source
            // with l of 0.97 or more gets 1, and any other source gets 0.97. For example, l = 0.5
            // gives a background at 0.97.
            PrimaryBackgroundColor = FromHsl(a, h, s, l >= BG_GATE ? 1d : BG_GATE);
            // The bands ignore the lightness of the source, so two colors that differ only in
            // lightness yield identical bands.
            PrimaryBrightColor = FromHsl(a, h, s, BRIGHT);
            PrimaryMiddleColor = FromHsl(a, h, s, MIDDLE);
            PrimaryDarkColor = FromHsl(a, h, s, DARK);
            // The text color contrasts with the source. A gray level above 128 picks the dark band
            // and any other level picks the bright band; for example, gray 150 gives
            // PrimaryDarkColor and gray 128 gives PrimaryBrightColor.
            PrimaryTextColor = g > FG_GRAY ? PrimaryDarkColor : PrimaryBrightColor;
        }
        /// <summary>
        /// Same derivation as ChangePrimaryColor, applied to the secondary color and written to the
        /// Secondary properties.
        /// </summary>
        private void ChangeSecondaryColor()
        {
            byte g = ColorExtension.Grayscale(_secondaryColor, AlphaCalculation.UseSource).R;
            (double a, double h, double s, double l) = ColorExtension.ToHsl(_secondaryColor);

            SecondaryGlossyColor = g > BG_GRAY ? DarkGlossyColor : BrightGlossyColor;
            SecondaryBackgroundColor = FromHsl(a, h, s, l >= BG_GATE ? 1d : BG_GATE);
            SecondaryBrightColor = FromHsl(a, h, s, BRIGHT);
            SecondaryMiddleColor = FromHsl(a, h, s, MIDDLE);
            SecondaryDarkColor = FromHsl(a, h, s, DARK);
            SecondaryTextColor = g > FG_GRAY ? SecondaryDarkColor : SecondaryBrightColor;
        }

        private void ChangeMixedColor()
        {
            // MixedColor is recomputed from both inputs before its derived colors, which then
            // follow the same thresholds as the primary set.
            MixedColor = ColorExtension.Average(_primaryColor, _secondaryColor, AlphaCalculation.Calculated);
            byte g = ColorExtension.Grayscale(MixedColor, AlphaCalculation.UseSource).R;
            (double a, double h, double s, double l) = ColorExtension.ToHsl(MixedColor);

            MixedGlossyColor = g > BG_GRAY ? DarkGlossyColor : BrightGlossyColor;
            MixedBackgroundColor = FromHsl(a, h, s, l >= BG_GATE ? 1d : BG_GATE);
            MixedBrightColor = FromHsl(a, h, s, BRIGHT);
            MixedMiddleColor = FromHsl(a, h, s, MIDDLE);
            MixedDarkColor = FromHsl(a, h, s, DARK);
            MixedTextColor = g > FG_GRAY ? MixedDarkColor : MixedBrightColor;
        }
    }
}
