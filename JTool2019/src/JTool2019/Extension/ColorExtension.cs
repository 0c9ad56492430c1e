/*
 * Extension methods for WPF Color that build colors from strings, packed 32-bit ARGB, HSV, HSL and
 * ScRGB values, and turn colors back into packed, HSV, HSL and formatted text. They also provide
 * per-channel arithmetic. The string, HSV and HSL ref overloads compute through their
 * value-returning twins and copy the result into the caller's variable with Assign. ToHsv, ToHsl
 * and Complementary get the max and min channels from GetBrightestTricolor and GetDarkestTricolor,
 * and HslDifference goes through ToHsl. Add, Subtract, Multiply and Mix choose the result alpha
 * from an AlphaCalculation value and clamp channels into 0..255 through private per-channel
 * helpers.
 */
namespace System.Windows.Media
{
    /// <summary>
    /// System.Windows.Media.Color 的擴充類別。
    /// </summary>
    public static class ColorExtension
    {
        /// <summary>
        /// 不透明的顏色最大值。
        /// </summary>
        private const byte OPAQUE = 0xFF;

        /// <summary>
        /// 顏色頻道最大值（浮點數）。
        /// </summary>
        private const double D2B = 255d;

        /// <summary>
        /// 浮點數比較的容許誤差。
        /// </summary>
        private const double DIFF_GAPE = 0.00001d;

        #region Convert Color

        #region Assign

        /// <summary>
        /// 顏色設定為指定值。
        /// </summary>
        /// <param name="c">參考顏色結構。</param>
        /// <param name="color">要設定的顏色值。</param>
        public static void Assign(this ref Color c, Color color)
        {
            // Copies all four bytes into the caller's variable through the ref receiver; the From*
            // ref overloads below use this to write a freshly computed color in place.
            c.A = color.A;
            c.R = color.R;
            c.G = color.G;
            c.B = color.B;
        }

        #endregion

        #region FromString

        /// <summary>
        /// 使用顏色名稱、十六進位字串或 ScRGB 字串，取得指定的顏色結構。
        /// </summary>
        /// <param name="color">要作為顏色結構的顏色字串。</param>
        /// <returns></returns>
        public static Color FromString(string color)
        {
            // ColorConverter accepts names, #hex and sc# strings; any result that is not a Color
            // falls back to new Color(), whose four channels are all zero.
            var c = ColorConverter.ConvertFromString(color);
            return c is Color value ? value : new Color();
        }

        /// <summary>
        /// 使用顏色名稱、十六進位字串或 ScRGB 字串，設定指定的顏色結構。
        /// </summary>
        /// <param name="c">參考顏色結構。</param>
        /// <param name="color">要作為顏色結構的顏色字串。</param>
        public static void FromString(this ref Color c, string color)
        {
            // Parses first, then overwrites every channel of c, alpha included.
            Assign(ref c, FromString(color));
        }

        #endregion

        #region FromArgb

        /// <summary>
        /// 取得指定的透明度與基本顏色結構。
        /// </summary>
        /// <param name="alpha">指定的透明度。</param>
        /// <param name="color">指定的基本顏色。</param>
        /// <returns></returns>
        public static Color FromArgb(byte alpha, Color color)
        {
            // color is a by-value struct parameter, so setting A here changes only the local copy
            // that is returned, not the caller's color.
            color.A = alpha;
            return color;
        }

        /// <summary>
        /// 設定指定的透明度與基本顏色結構。
        /// </summary>
        /// <param name="c">參考顏色結構。</param>
        /// <param name="alpha">指定的透明度。</param>
        /// <param name="color">指定的基本顏色。</param>
        public static void FromArgb(this ref Color c, byte alpha, Color color)
        {
            c.A = alpha;
            c.R = color.R;
            c.G = color.G;
            c.B = color.B;
        }

        /// <summary>
        /// 從 32 位元有正負號的整數值取得色彩結構。
        /// </summary>
        /// <param name="color">32 位元有正負號整數值。</param>
        /// <returns></returns>
        public static Color FromArgb(Int32 color)
        {
            // BitConverter.GetBytes follows the machine's byte order; on a little-endian machine
            // c[3] is the top byte, so 0xFF336699 becomes A=FF, R=33, G=66, B=99. ToInt32 packs in
            // the same order, so the two round-trip.
            byte[] c = BitConverter.GetBytes(color);
            return Color.FromArgb(c[3], c[2], c[1], c[0]);
        }

        /// <summary>
        /// 通過 32 位元有正負號的整數值設定顏色結構。
        /// </summary>
        /// <param name="c">參考顏色結構。</param>
        /// <param name="color">32 位元有正負號整數值。</param>
        public static void FromArgb(this ref Color c, Int32 color)
        {
            // Same byte layout as the value-returning FromArgb(Int32), written straight into c.
            byte[] s = BitConverter.GetBytes(color);
            c.A = s[3];
            c.R = s[2];
            c.G = s[1];
            c.B = s[0];
        }

        #endregion

        #region FromHsv

        /// <summary>
        /// 通過色相、飽和度、亮度值取得色彩結構。
        /// </summary>
        /// <param name="h">色相（0 到 360）。</param>
        /// <param name="s">飽和度（0 到 1）。</param>
        /// <param name="v">值（0 到 1）。</param>
        /// <returns></returns>
        public static Color FromHsv(double h, double s, double v)
        {
            // cover out of range
            #region Out Of Range

            if (h < 0)
            {
                // Inputs are clamped rather than rejected: hue to 0..360, s and v to 0..1, so
                // out-of-range values give the nearest edge color.
                h = 0;
            }
            else if (h > 360)
            {
                h = 360;
            }

            if (s < 0)
            {
                s = 0;
            }
            else if (s > 1)
            {
                s = 1;
            }

            if (v < 0)
            {
                v = 0;
            }
            else if (v > 1)
            {
                v = 1;
            }

            #endregion

            // from HSV to ScRGB
            #region HSV to ScRGB

            // initial value
            double r = 0, g = 0, b = 0;

            // if v is 0, RGB is 0, 0, 0
            // if s is 0, RGB is v, v, v
            if (v <= 0)
            {
                // Black whenever value is 0, whatever the hue or saturation.
                r = b = g = 0;
            }
            else if (s <= 0)
            {
                // Zero saturation gives a gray whose three channels all equal v.
                r = b = g = v;
            }
            else
            {
                // color wheel
                h = h % 360 / 60;
                // After the modulo, 360 maps to 0 and h lies in [0, 6), so i is the 60-degree
                // sector 0..5 and f the fraction through it; every switch case is reachable and no
                // default is needed.
                int i = (int)h;
                double f = h - i;

                // find XM or bast value
                double x = v * (1 - s);
                // x is the lowest channel, m falls and t rises across the sector as f goes from 0
                // to 1; for h=120, s=1, v=1 we get i=2, f=0, x=0, t=0, so case 2 yields r=0, g=1,
                // b=0, pure green.
                double m = v * (1 - s * f);
                double t = v * (1 - s * (1 - f));

                // RGB assign
                switch (i)
                {
                    case 0:
                        r = v;
                        g = t;
                        b = x;
                        break;
                    case 1:
                        r = m;
                        g = v;
                        b = x;
                        break;
                    case 2:
                        r = x;
                        g = v;
                        b = t;
                        break;
                    case 3:
                        r = x;
                        g = m;
                        b = v;
                        break;
                    case 4:
                        r = t;
                        g = x;
                        b = v;
                        break;
                    case 5:
                        r = v;
                        g = x;
                        b = m;
                        break;
                }
            }

            #endregion

            // The byte cast truncates rather than rounds: v=0.5 gives 127.5, stored as 127.
            return Color.FromRgb((byte)(r * D2B), (byte)(g * D2B), (byte)(b * D2B));
        }

        /// <summary>
        /// 通過色相、飽和度、亮度值對顏色結構賦值。
        /// </summary>
        /// <param name="c">參考顏色結構。</param>
        /// <param name="h">色相（0 到 360）。</param>
        /// <param name="s">飽和度（0 到 1）。</param>
        /// <param name="v">值（0 到 1）。</param>
        public static void FromHsv(this ref Color c, double h, double s, double v)
        {
            Assign(ref c, FromHsv(h, s, v));
        }

        /// <summary>
        /// 通過指定的 alpha 值與色相、飽和度、亮度值取得色彩結構。
        /// </summary>
        /// <param name="a">alpha 值（0 到 1）。</param>
        /// <param name="h">色相（0 到 360）。</param>
        /// <param name="s">飽和度（0 到 1）。</param>
        /// <param name="v">值（0 到 1）。</param>
        public static Color FromHsv(double a, double h, double s, double v)
        {
            // a is not clamped like h, s and v, so callers keep it within 0..1; 0.5 becomes 127
            // after truncation.
            return FromArgb((byte)(a * D2B), FromHsv(h, s, v));
        }

        /// <summary>
        /// 通過指定的 alpha 值與色相、飽和度、亮度值對顏色結構賦值。
        /// </summary>
        /// <param name="c">參考顏色結構。</param>
        /// <param name="a">alpha 值（0 到 1）。</param>
        /// <param name="h">色相（0 到 360）。</param>
        /// <param name="s">飽和度（0 到 1）。</param>
        /// <param name="v">值（0 到 1）。</param>
        public static void FromHsv(this ref Color c, double a, double h, double s, double v)
        {
            Assign(ref c, FromHsv(a, h, s, v));
        }

        #endregion

        #region FromHsl

        /// <summary>
        /// 通過色相、飽和度、亮度值取得色彩結構。
        /// </summary>
        /// <param name="h">色相（0 到 360）。</param>
        /// <param name="s">飽和度（0 到 1）。</param>
        /// <param name="l">亮度（0 到 1）。</param>
        /// <returns></returns>
        public static Color FromHsl(double h, double s, double l)
        {
            // cover out of range
            #region Out Of Range

            if (h < 0)
            {
                // Same clamping as FromHsv: hue to 0..360, s and l to 0..1.
                h = 0;
            }
            else if (h > 360)
            {
                h = 360;
            }

            if (s < 0)
            {
                s = 0;
            }
            else if (s > 1)
            {
                s = 1;
            }

            if (l < 0)
            {
                l = 0;
            }
            else if (l > 1)
            {
                l = 1;
            }

            #endregion

            // from HSL to ScRGB
            #region HSL to ScRGB

            // initial value
            double r = l, g = l, b = l;

            // if saturation is 0, no change
            double v = l <= 0.5 ? l * (1 + s) : l + s - l * s;
            // v is the largest channel of the HSL color and is 0 only when l is 0, leaving r, g
            // and b at their initial l, i.e. black. With s=0, v equals l, so m equals l and every
            // case reassigns l to all three.
            if (v > 0)
            {
                // m = 2l - v is the smallest channel and sv = (v - m) / v, so v * sv * f below
                // works out to (v - m) * f, the distance travelled along the sector.
                double m = l + l - v;
                double sv = (v - m) / v;

                // color wheel
                h = h % 360 / 60;
                int i = (int)h;
                // Same sector split as FromHsv: i in 0..5, f in [0, 1).
                double f = h - i;

                // find XM or bast value
                double vsf = v * sv * f;
                // xm1 rises from m to v and xm2 falls from v to m across the sector. For h=0, s=1,
                // l=0.5: v=1, m=0, i=0, f=0, so case 0 gives r=1, g=0, b=0, which becomes (255, 0,
                // 0).
                double xm1 = m + vsf;
                double xm2 = v - vsf;

                // RGB assign
                switch (i)
                {
                    case 0:
                        r = v;
                        g = xm1;
                        b = m;
                        break;
                    case 1:
                        r = xm2;
                        g = v;
                        b = m;
                        break;
                    case 2:
                        r = m;
                        g = v;
                        b = xm1;
                        break;
                    case 3:
                        r = m;
                        g = xm2;
                        b = v;
                        break;
                    case 4:
                        r = xm1;
                        g = m;
                        b = v;
                        break;
                    case 5:
                        r = v;
                        g = m;
                        b = xm2;
                        break;
                }
            }

            #endregion

            // Truncating byte cast, as in FromHsv.
            return Color.FromRgb((byte)(r * D2B), (byte)(g * D2B), (byte)(b * D2B));
        }

        /// <summary>
        /// 通過色相、飽和度、亮度值對顏色結構賦值。
        /// </summary>
        /// <param name="c">參考顏色結構。</param>
        /// <param name="h">色相（0 到 360）。</param>
        /// <param name="s">飽和度（0 到 1）。</param>
        /// <param name="l">亮度（0 到 1）。</param>
        public static void FromHsl(this ref Color c, double h, double s, double l)
        {
            Assign(ref c, FromHsl(h, s, l));
        }

        /// <summary>
        /// 通過指定的 alpha 值與色相、飽和度、亮度值取得色彩結構。
        /// </summary>
        /// <param name="a">alpha 值（0 到 1）。</param>
        /// <param name="h">色相（0 到 360）。</param>
        /// <param name="s">飽和度（0 到 1）。</param>
        /// <param name="l">亮度（0 到 1）。</param>
        public static Color FromHsl(double a, double h, double s, double l)
        {
            // Alpha is scaled and truncated as in FromHsv and is not clamped.
            return FromArgb((byte)(a * D2B), FromHsl(h, s, l));
        }

        /// <summary>
        /// 通過指定的 alpha 值與色相、飽和度、亮度值對顏色結構賦值。
        /// </summary>
        /// <param name="c">參考顏色結構。</param>
        /// <param name="a">alpha 值（0 到 1）。</param>
        /// <param name="h">色相（0 到 360）。</param>
        /// <param name="s">飽和度（0 到 1）。</param>
        /// <param name="l">亮度（0 到 1）。</param>
        public static void FromHsl(this ref Color c, double a, double h, double s, double l)
        {
            Assign(ref c, FromHsl(a, h, s, l));
        }

        #endregion

        #region FromScRgb

        /// <summary>
        /// 通過 alpha 值及色彩值對顏色結構賦值。
        /// </summary>
        /// <param name="c">參考顏色結構。</param>
        /// <param name="a">alpha 值（0 到 1）。</param>
        /// <param name="r">色彩值（0 到 1）。</param>
        /// <param name="g">色彩值（0 到 1）。</param>
        /// <param name="b">色彩值（0 到 1）。</param>
        public static void FromScRgb(this ref Color c, float a, float r, float g, float b)
        {
            // Assigns through Color's float ScRGB properties, which work in 0..1 linear units
            // rather than the 0..255 sRGB bytes.
            c.ScA = a;
            c.ScR = r;
            c.ScG = g;
            c.ScB = b;
        }

        #endregion

        #region ToInt32

        /// <summary>
        /// 將顏色轉換成 32 位元有正負號的整數值。
        /// </summary>
        /// <returns></returns>
        public static int ToInt32(this Color c)
        {
            // Bytes go low to high as B, G, R, A, the reverse of FromArgb(Int32)'s unpacking, so
            // the two invert each other on the same machine.
            return BitConverter.ToInt32(new[] { c.B, c.G, c.R, c.A }, 0);
        }

        #endregion

        #region ToHsv

        /// <summary>
        /// 取得顏色結構的 HSV (Hue,Saturation,Value) 與 alpha 值。
        /// </summary>
        /// <returns></returns>
        public static (double a, double h, double s, double v) ToHsv(this Color c)
        {
            // base value
            var (flag, i) = c.GetBrightestTricolor();
            // The brightest channel's flag picks the hue formula and its value i is V; the darkest
            // value gives the spread.
            byte min = c.GetDarkestTricolor().value;

            // result
            double a = c.A / D2B;
            double difference = i - min;
            // Saturation is the spread over the max; black (i=0) gets s=0 so nothing divides by
            // zero.
            double s = i == 0 ? 0 : difference / i;
            double h;

            // Any gray has s=0 and gets hue 0, which also skips dividing by a zero difference.
            if (s == 0)
            {
                h = 0;
            }
            else if (flag.HasFlag(TricolorFlag.R))
            {
                // Red brightest. The division is floating point because difference is a double.
                // For (255, 128, 0): difference 255, h = 128/255 ≈ 0.502, times 60 ≈ 30.1 degrees,
                // with s=1 and v=1.
                h = (c.G - c.B) / difference;
            }
            else if (flag.HasFlag(TricolorFlag.G))
            {
                // When channels tie for brightest, the first of the R and G checks that the
                // returned flag satisfies decides the formula; otherwise blue's is used.
                h = 2 + (c.B - c.R) / difference;
            }
            else
            {
                h = 4 + (c.R - c.G) / difference;
            }

            h *= 60;
            // Red-dominant colors with B above G give a negative h, wrapped here: (255, 0, 128)
            // gives about -30.1, stored as about 329.9.
            if (h < 0)
            {
                h += 360;
            }

            // Alpha and V are returned in 0..1 by dividing by 255.
            return (a, h, s, i / D2B);
        }

        #endregion

        #region ToHsl

        /// <summary>
        /// 取得顏色結構的 HSL (Hue,Saturation,Lightness) 與 alpha 值。
        /// </summary>
        /// <returns></returns>
        public static (double a, double h, double s, double l) ToHsl(this Color c)
        {
            // base value
            var (flag, i) = c.GetBrightestTricolor();
            byte min = c.GetDarkestTricolor().value;

            // result
            double a = c.A / D2B;
            // Max and min channels scaled to 0..1; lightness is their midpoint.
            double rm = i / D2B;
            double rn = min / D2B;
            double difference = rm - rn;
            double l = (rm + rn) / 2;

            // gray
            if (Math.Abs(difference) < DIFF_GAPE)
            {
                // Max and min differ by less than DIFF_GAPE, i.e. equal channels: a gray with hue
                // 0, saturation 0 and only lightness left.
                return (a, 0, 0, l);
            }

            // Saturation divides the spread by max+min in the dark half and by 2-max-min in the
            // light half; for (255, 0, 0): spread 1, l=0.5, s = 1/(1+0) = 1.
            double s = difference / (l <= 0.5 ? rm + rn : 2 - rm - rn);
            // hr, hg and hb are each channel's distance below the max in units of the spread. hb -
            // hg therefore equals (G - B) / spread, the same hue offset ToHsv computes. For (255,
            // 0, 0) hr=0 and hg=hb=1, so h=0.
            double hr = (rm - c.R / D2B) / difference;
            double hg = (rm - c.G / D2B) / difference;
            double hb = (rm - c.B / D2B) / difference;
            double h;

            if (flag.HasFlag(TricolorFlag.R))
            {
                h = hb - hg;
            }
            else if (flag.HasFlag(TricolorFlag.G))
            {
                h = 2 + hr - hb;
            }
            else
            {
                h = 4 + hg - hr;
            }

            h *= 60;
            // Wraps negative hues into 0..360 as in ToHsv.
            if (h < 0)
            {
                h += 360;
            }

            return (a, h, s, l);
        }

        #endregion

        #region ToString

        /// <summary>
        /// 將顏色轉成指定里格式的文字。
        /// </summary>
        /// <param name="format">格式字串。R 為色彩的紅色分量、G 綠色分量、B 藍色分量、A 透明度。若是為 null 或是空字串，會依照 Visual Studio 中使用的格式，內容為 "(A, R, G, B)"。</param>
        /// <param name="hex">指定是否為 16 進位（不包含位置符號）。</param>
        /// <returns></returns>
        public static string ToString(this Color c, string format, bool hex = false)
        {
            // A null or empty format falls back to "(A, R, G, B)", so ToString(null) on opaque red
            // gives "(255, 255, 0, 0)".
            if (format == null || format == string.Empty)
            {
                format = "(A, R, G, B)";
            }

            if (hex)
            {
                // Each single R, G, B or A letter becomes that channel in uppercase hex without
                // zero padding, so "#ARGB" for A=255, R=0, G=128, B=255 gives "#FF080FF".
                // Lowercase and other letters stay as text.
                return System.Text.RegularExpressions.Regex.Replace(format, "[RGBA]", m => (m.Value == "R" ? c.R : m.Value == "G" ? c.G : m.Value == "B" ? c.B : c.A).ToString("X"));
            }
            else
            {
                // Decimal values. Inserted digits contain no letters, so the order of the four
                // Replace calls never changes the result. Every uppercase R, G, B or A in the
                // format is replaced, including ones inside words.
                return format.Replace("R", c.R.ToString()).Replace("G", c.G.ToString()).Replace("B", c.B.ToString()).Replace("A", c.A.ToString());
            }
        }

        #endregion

        #region GetBrightestTricolor & GetDarkestTricolor

        /// <summary>
        /// 取得最亮的顏色。
        /// </summary>
        /// <returns></returns>
        public static (TricolorFlag flag, byte value) GetBrightestTricolor(this Color c)
        {
            // Returns the largest channel and a flag naming it. Ties are reported with the
            // combined flags RB, GB, RG or RGB and the shared value. For (200, 200, 50) both
            // R-versus-G tests fail and R>B holds, giving (RG, 200).
            if (c.R > c.G)
            {
                if (c.R > c.B)
                {
                    return (TricolorFlag.R, c.R);
                }
                else if (c.R < c.B)
                {
                    return (TricolorFlag.B, c.B);
                }
                else
                {
                    return (TricolorFlag.RB, c.R);
                }
            }
            else if (c.R < c.G)
            {
                if (c.G > c.B)
                {
                    return (TricolorFlag.G, c.G);
                }
                else if (c.G < c.B)
                {
                    return (TricolorFlag.B, c.B);
                }
                else
                {
                    return (TricolorFlag.GB, c.G);
                }
            }
            else if (c.R > c.B)
            {
                return (TricolorFlag.RG, c.R);
            }
            else if (c.R < c.B)
            {
                return (TricolorFlag.B, c.B);
            }
            else
            {
                return (TricolorFlag.RGB, c.R);
            }
        }

        /// <summary>
        /// 取得最暗的顏色。
        /// </summary>
        /// <returns></returns>
        public static (TricolorFlag flag, byte value) GetDarkestTricolor(this Color c)
        {
            // Mirror of GetBrightestTricolor with the comparisons reversed; (50, 50, 200) returns
            // (RG, 50), and a gray returns (RGB, value).
            if (c.R < c.G)
            {
                if (c.R < c.B)
                {
                    return (TricolorFlag.R, c.R);
                }
                else if (c.R > c.B)
                {
                    return (TricolorFlag.B, c.B);
                }
                else
                {
                    return (TricolorFlag.RB, c.R);
                }
            }
            else if (c.R > c.G)
            {
                if (c.G < c.B)
                {
                    return (TricolorFlag.G, c.G);
                }
                else if (c.G > c.B)
                {
                    return (TricolorFlag.B, c.B);
                }
                else
                {
                    return (TricolorFlag.GB, c.G);
                }
            }
            else if (c.R < c.B)
            {
                return (TricolorFlag.RG, c.R);
            }
            else if (c.R > c.B)
            {
                return (TricolorFlag.B, c.B);
            }
            else
            {
                return (TricolorFlag.RGB, c.R);
            }
        }
        #endregion

        #region Invert

        /// <summary>
        /// 將此顏色反轉（透過隔碼互補運算產生）。
        /// </summary>
        /// <param name="alpha">alpha 值的計算。</param>
        /// <returns></returns>
        public static Color Invert(this Color c, AlphaCalculation alpha = AlphaCalculation.Calculated)
        {
            // Maps the mode onto Subtract, where this color is the subtracted target. UseSource
            // and Averaged become UseTarget so the result keeps c.A, and Opaqueness stays opaque.
            // UseTarget and Calculated pass through unchanged.
            switch (alpha)
            {
                case AlphaCalculation.UseSource:
                case AlphaCalculation.Averaged:
                    alpha = AlphaCalculation.UseTarget;
                    break;
                case AlphaCalculation.Opaqueness:
                    alpha = AlphaCalculation.Opaqueness;
                    break;
            }

            // Each channel becomes 255 minus its value, which can never go below 0. With the
            // default Calculated, alpha is 255 - c.A too, so (255, 10, 200, 30) inverts to (0,
            // 245, 55, 225).
            return Colors.White.Subtract(c, alpha);
        }

        #endregion

        #region Complementary

        /// <summary>
        /// 取得此顏色的互補色（透過色相偏移 180 度產生）。
        /// </summary>
        /// <param name="alpha">alpha 值的計算。</param>
        /// <returns></returns>
        public static Color Complementary(this Color c, AlphaCalculation alpha = AlphaCalculation.UseSource)
        {
            var brightest = c.GetBrightestTricolor().value;
            var darkest = c.GetDarkestTricolor().value;

            // Reflecting each channel around the midpoint of max and min keeps every result inside
            // [min, max], so the byte casts cannot wrap. For (200, 50, 100): offset 250, result
            // (50, 200, 150).
            int offset = brightest + darkest;

            // 計算 alpha 值
            return Color.FromArgb(alpha == AlphaCalculation.Opaqueness ? OPAQUE : c.A, (byte)(offset - c.R), (byte)(offset - c.G), (byte)(offset - c.B));
        }

        #endregion

        #region Desaturate

        /// <summary>
        /// 取得此顏色的去飽和色。
        /// </summary>
        /// <param name="alpha">alpha 值的計算。</param>
        /// <returns></returns>
        public static Color Desaturate(this Color c, AlphaCalculation alpha = AlphaCalculation.UseSource)
        {
            // Integer average of the three channels, truncated: (200, 50, 100) gives 350 / 3 =
            // 116.
            byte b = (byte)((c.R + c.G + c.B) / 3);

            // 計算 alpha 值
            return Color.FromArgb(alpha == AlphaCalculation.Opaqueness ? OPAQUE : c.A, b, b, b);
        }
        #endregion

        #region Grayscale

        /// <summary>
        /// 取得此顏色的灰度色。
        /// </summary>
        /// <param name="alpha">alpha 值的計算。</param>
        /// <returns></returns>
        public static Color Grayscale(this Color c, AlphaCalculation alpha = AlphaCalculation.UseSource)
        {
            // Weights 38, 75 and 15 sum to 128, so the shift by 7 divides by 128 and white stays
            // 255; pure red gives 9690 >> 7 = 75, pure green 149 and pure blue 29.
            byte b = (byte)((c.R * 38 + c.G * 75 + c.B * 15) >> 7);

            // 計算 alpha 值
            return Color.FromArgb(alpha == AlphaCalculation.Opaqueness ? OPAQUE : c.A, b, b, b);
        }
        #endregion

        #region Difference

        /// <summary>
        /// 取得此顏色和目標顏色的差值（計算 ARGB 全值）。
        /// </summary>
        /// <param name="c">此顏色。</param>
        /// <param name="target">目標顏色。</param>
        /// <returns></returns>
        public static double ArgbDifference(this Color c, Color target) => Math.Sqrt(
            Math.Pow(c.A - target.A, 2) +
            Math.Pow(c.R - target.R, 2) +
            Math.Pow(c.G - target.G, 2) +
            Math.Pow(c.B - target.B, 2)
            ) / Math.Sqrt(4) / D2B;

        /// <summary>
        /// 取得此顏色和目標顏色的差值（計算 RGB）。
        /// </summary>
        /// <param name="c">此顏色。</param>
        /// <param name="target">目標顏色。</param>
        /// <returns></returns>
        public static double RgbDifference(this Color c, Color target) => Math.Sqrt(
            Math.Pow(c.R - target.R, 2) +
            Math.Pow(c.G - target.G, 2) +
            Math.Pow(c.B - target.B, 2)
            ) / Math.Sqrt(3) / D2B;

        /// <summary>
        /// 取得此顏色和目標顏色的差值（用 HSL 模型轉成 XYZ 坐標系推算顏色的相似度）。
        /// </summary>
        /// <param name="c">此顏色。</param>
        /// <param name="target">目標顏色。</param>
        /// <returns></returns>
        public static double HslDifference(this Color c, Color target)
        {
            // GetXYZ places both colors in the same HSL cone, and the result is the straight-line
            // distance between the points; black and white are 1 apart, as are red and cyan at
            // l=0.5.
            var (cx, cy, cz) = GetXYZ(c);
            var (tx, ty, tz) = GetXYZ(target);

            return Math.Sqrt(
                Math.Pow(cx - tx, 2) +
                Math.Pow(cy - ty, 2) +
                Math.Pow(cz - tz, 2)
            );
        }

        /// <summary>
        /// 以 HSL 模型取得顏色的 XYZ 坐標。
        /// </summary>
        /// <param name="c">顏色。</param>
        /// <returns></returns>
        private static (double x, double y, double z) GetXYZ(Color c)
        {
            var (_, h, s, l) = c.ToHsl();

            // Factor is 1 at l=0.5 and shrinks linearly to 0 at l=0 and l=1, so black and white
            // collapse to single points on the axis.
            double maxColorSpace = (0.5 - Math.Abs(l - 0.5)) * 2;
            h = MathExtension.DegreeToRadian(h);

            // Hue becomes an angle with radius s/2 times that factor, so the widest circle has
            // radius 0.5 while z runs from 0 to 1. The hue goes through
            // MathExtension.DegreeToRadian before Cos and Sin.
            double x = maxColorSpace * s / 2 * Math.Cos(h);
            double y = maxColorSpace * s / 2 * Math.Sin(h);

            return (x, y, l);
        }

        #endregion

        #region Add

        /// <summary>
        /// 色彩相加。
        /// </summary>
        /// <param name="c">運算用的色彩。</param>
        /// <param name="offset">偏移量。</param>
        /// <param name="alpha">alpha 值的計算。</param>
        /// <returns>運算後的色彩結構。</returns>
        public static Color Add(this Color c, byte offset, AlphaCalculation alpha = AlphaCalculation.UseSource)
        {
            // Same result as the out overload with the flags discarded.
            return c.Add(offset, out _, alpha);
        }

        /// <summary>
        /// 色彩相加。
        /// </summary>
        /// <param name="c">運算用的色彩。</param>
        /// <param name="offset">偏移量。</param>
        /// <param name="overflow">會產生計算超過 FF 的頻道。</param>
        /// <param name="alpha">alpha 值的計算。</param>
        /// <returns>運算後的色彩結構。</returns>
        public static Color Add(this Color c, byte offset, out TricolorFlag overflow, AlphaCalculation alpha = AlphaCalculation.UseSource)
        {
            // Starts empty; each clamped channel ORs its flag in, so several flags can be set at
            // once.
            overflow = TricolorFlag.None;

            byte a = c.A;

            // With only a byte offset there is no target alpha. UseSource, UseTarget and Averaged
            // all keep c.A. Opaqueness forces 255, and Calculated adds the offset to alpha too.
            switch (alpha)
            {
                case AlphaCalculation.Opaqueness:
                    a = OPAQUE;
                    break;
                case AlphaCalculation.Calculated:
                    a = ChannelAdd(a, offset, ref overflow, TricolorFlag.A);
                    break;
            }

            // For R=250, G=100, B=0 plus 10 the result is (255, 110, 10) with overflow holding R.
            return Color.FromArgb(a,
                ChannelAdd(c.R, offset, ref overflow, TricolorFlag.R),
                ChannelAdd(c.G, offset, ref overflow, TricolorFlag.G),
                ChannelAdd(c.B, offset, ref overflow, TricolorFlag.B));
        }

        /// <summary>
        /// 色彩相加。
        /// </summary>
        /// <param name="c">運算用的色彩。</param>
        /// <param name="target">相加的色彩。</param>
        /// <param name="alpha">alpha 值的計算。</param>
        /// <returns>運算後的色彩結構。</returns>
        public static Color Add(this Color c, Color target, AlphaCalculation alpha = AlphaCalculation.Averaged)
        {
            return c.Add(target, out _, alpha);
        }

        /// <summary>
        /// 色彩相加。
        /// </summary>
        /// <param name="c">運算用的色彩。</param>
        /// <param name="target">相加的色彩。</param>
        /// <param name="overflow">會產生計算超過 FF 的頻道。</param>
        /// <param name="alpha">alpha 值的計算。</param>
        /// <returns>運算後的色彩結構。</returns>
        public static Color Add(this Color c, Color target, out TricolorFlag overflow, AlphaCalculation alpha = AlphaCalculation.Averaged)
        {
            overflow = TricolorFlag.None;

            byte a;
            // Two-color alpha. Averaged, the default, mixes both alphas half and half and
            // truncates, so 255 and 0 give 127. Opaqueness and any unlisted value give 255.
            switch (alpha)
            {
                case AlphaCalculation.UseSource:
                    a = c.A;
                    break;
                case AlphaCalculation.UseTarget:
                    a = target.A;
                    break;
                case AlphaCalculation.Calculated:
                    a = ChannelAdd(c.A, target.A, ref overflow, TricolorFlag.A);
                    break;
                case AlphaCalculation.Averaged:
                    a = ByteMix(c.A, target.A, 0.5d);
                    break;
                default:
                    a = OPAQUE;
                    break;
            }

            return Color.FromArgb(a,
                ChannelAdd(c.R, target.R, ref overflow, TricolorFlag.R),
                ChannelAdd(c.G, target.G, ref overflow, TricolorFlag.G),
                ChannelAdd(c.B, target.B, ref overflow, TricolorFlag.B));
        }

        /// <summary>
        /// 取得兩個頻道相加的結果。
        /// </summary>
        /// <param name="a">待加數。</param>
        /// <param name="b">偏移量。</param>
        /// <param name="flag">溢位。</param>
        /// <param name="channel">溢位的頻道。</param>
        /// <returns></returns>
        private static byte ChannelAdd(byte a, byte b, ref TricolorFlag flag, TricolorFlag channel)
        {
            int result = a + b;

            // Sums above 255 clamp to 255 and record the channel in flag; int arithmetic keeps the
            // sum from wrapping first.
            if (result > OPAQUE)
            {
                result = OPAQUE;
                flag |= channel;
            }

            return (byte)result;
        }
        #endregion

        #region Subtract

        /// <summary>
        /// 色彩相減。
        /// </summary>
        /// <param name="c">運算用的色彩。</param>
        /// <param name="offset">偏移量。</param>
        /// <param name="alpha">alpha 值的計算。</param>
        /// <returns>運算後的色彩結構。</returns>
        public static Color Subtract(this Color c, byte offset, AlphaCalculation alpha = AlphaCalculation.UseSource)
        {
            return c.Subtract(offset, out _, alpha);
        }

        /// <summary>
        /// 色彩相減。
        /// </summary>
        /// <param name="c">運算用的色彩。</param>
        /// <param name="offset">偏移量。</param>
        /// <param name="underflow">會產生計算低於 00 的頻道。</param>
        /// <param name="alpha">alpha 值的計算。</param>
        /// <returns>運算後的色彩結構。</returns>
        public static Color Subtract(this Color c, byte offset, out TricolorFlag underflow, AlphaCalculation alpha = AlphaCalculation.UseSource)
        {
            underflow = TricolorFlag.None;

            byte a = c.A;

            // Same alpha rules as Add(byte): only Opaqueness and Calculated change c.A.
            switch (alpha)
            {
                case AlphaCalculation.Opaqueness:
                    a = OPAQUE;
                    break;
                case AlphaCalculation.Calculated:
                    a = ChannelSubtract(a, offset, ref underflow, TricolorFlag.A);
                    break;
            }

            // For (5, 100, 200) minus 10 the result is (0, 90, 190) with underflow holding R.
            return Color.FromArgb(a,
                ChannelSubtract(c.R, offset, ref underflow, TricolorFlag.R),
                ChannelSubtract(c.G, offset, ref underflow, TricolorFlag.G),
                ChannelSubtract(c.B, offset, ref underflow, TricolorFlag.B));
        }

        /// <summary>
        /// 色彩相減。
        /// </summary>
        /// <param name="c">運算用的色彩。</param>
        /// <param name="target">減去的色彩。</param>
        /// <param name="alpha">alpha 值的計算。</param>
        /// <returns>運算後的色彩結構。</returns>
        public static Color Subtract(this Color c, Color target, AlphaCalculation alpha = AlphaCalculation.Averaged)
        {
            return c.Subtract(target, out _, alpha);
        }

        /// <summary>
        /// 色彩相減。
        /// </summary>
        /// <param name="c">運算用的色彩。</param>
        /// <param name="target">減去的色彩。</param>
        /// <param name="underflow">會產生計算低於 00 的頻道。</param>
        /// <param name="alpha">alpha 值的計算。</param>
        /// <returns>運算後的色彩結構。</returns>
        public static Color Subtract(this Color c, Color target, out TricolorFlag underflow, AlphaCalculation alpha = AlphaCalculation.Averaged)
        {
            underflow = TricolorFlag.None;

            byte a;
            // Same alpha choices as Add(Color); Invert reaches this switch with UseTarget,
            // Calculated or Opaqueness.
            switch (alpha)
            {
                case AlphaCalculation.UseSource:
                    a = c.A;
                    break;
                case AlphaCalculation.UseTarget:
                    a = target.A;
                    break;
                case AlphaCalculation.Calculated:
                    a = ChannelSubtract(c.A, target.A, ref underflow, TricolorFlag.A);
                    break;
                case AlphaCalculation.Averaged:
                    a = ByteMix(c.A, target.A, 0.5d);
                    break;
                default:
                    a = OPAQUE;
                    break;
            }

            return Color.FromArgb(a,
                ChannelSubtract(c.R, target.R, ref underflow, TricolorFlag.R),
                ChannelSubtract(c.G, target.G, ref underflow, TricolorFlag.G),
                ChannelSubtract(c.B, target.B, ref underflow, TricolorFlag.B));
        }

        /// <summary>
        /// 取得兩個頻道相減的結果。
        /// </summary>
        /// <param name="a">被減數。</param>
        /// <param name="b">減數。</param>
        /// <param name="flag">溢位。</param>
        /// <param name="channel">溢位的頻道。</param>
        /// <returns></returns>
        private static byte ChannelSubtract(byte a, byte b, ref TricolorFlag flag, TricolorFlag channel)
        {
            int result = a - b;

            // Negative differences clamp to 0 and record the channel in flag.
            if (result < 0)
            {
                result = 0;
                flag |= channel;
            }

            return (byte)result;
        }
        #endregion

        #region Multiply

        /// <summary>
        /// 色彩縮放。
        /// </summary>
        /// <param name="c">運算用的色彩。</param>
        /// <param name="ratio">縮放比例。</param>
        /// <param name="alpha">alpha 值的計算。</param>
        /// <returns>運算後的色彩結構。</returns>
        public static Color Multiply(this Color c, double ratio, AlphaCalculation alpha = AlphaCalculation.UseSource)
        {
            return c.Multiply(ratio, out _, alpha);
        }

        /// <summary>
        /// 色彩縮放。
        /// </summary>
        /// <param name="c">運算用的色彩。</param>
        /// <param name="ratio">縮放比例。</param>
        /// <param name="overflow">會產生計算超過 FF 的頻道。</param>
        /// <param name="alpha">alpha 值的計算。</param>
        /// <returns>運算後的色彩結構。</returns>
        public static Color Multiply(this Color c, double ratio, out TricolorFlag overflow, AlphaCalculation alpha = AlphaCalculation.UseSource)
        {
            // Negative, NaN and infinite ratios throw ArgumentOutOfRangeException before any
            // channel is touched; ratios above 1 are allowed and clamp.
            if (ratio < 0 || double.IsNaN(ratio) || double.IsInfinity(ratio))
            {
                throw new ArgumentOutOfRangeException(nameof(ratio));
            }

            overflow = TricolorFlag.None;

            byte a = c.A;
            // Only Opaqueness and Calculated change the alpha; Calculated scales it by the same
            // ratio.
            switch (alpha)
            {
                case AlphaCalculation.Opaqueness:
                    a = OPAQUE;
                    break;
                case AlphaCalculation.Calculated:
                    a = ChannelMultiply(a, ratio, ref overflow, TricolorFlag.A);
                    break;
            }

            return Color.FromArgb(a,
                ChannelMultiply(c.R, ratio, ref overflow, TricolorFlag.R),
                ChannelMultiply(c.G, ratio, ref overflow, TricolorFlag.G),
                ChannelMultiply(c.B, ratio, ref overflow, TricolorFlag.B));
        }

        /// <summary>
        /// 取得頻道縮放的結果。
        /// </summary>
        /// <param name="b">被乘數。</param>
        /// <param name="r">比例。</param>
        /// <param name="flag">溢位。</param>
        /// <param name="channel">溢位的頻道。</param>
        /// <returns></returns>
        private static byte ChannelMultiply(byte b, double r, ref TricolorFlag flag, TricolorFlag channel)
        {
            double result = b * r;

            // Products over 255 clamp and set the channel's flag before rounding.
            if (result > D2B)
            {
                result = D2B;
                flag |= channel;
            }

            // Midpoints round away from zero: 101 × 0.5 = 50.5 becomes 51.
            return (byte)Math.Round(result, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 色彩混合相乘。
        /// </summary>
        /// <param name="c">運算用的色彩。</param>
        /// <param name="target">相乘的色彩。</param>
        /// <param name="alpha">alpha 值的計算。</param>
        /// <returns>運算後的色彩結構。</returns>
        public static Color Multiply(this Color c, Color target, AlphaCalculation alpha = AlphaCalculation.Averaged)
        {
            byte a;
            // Alpha choices match Add(Color), except that Calculated multiplies the two alphas
            // like the color channels.
            switch (alpha)
            {
                case AlphaCalculation.UseSource:
                    a = c.A;
                    break;
                case AlphaCalculation.UseTarget:
                    a = target.A;
                    break;
                case AlphaCalculation.Calculated:
                    a = ByteMultiply(c.A, target.A);
                    break;
                case AlphaCalculation.Averaged:
                    a = ByteMix(c.A, target.A, 0.5d);
                    break;
                default:
                    a = OPAQUE;
                    break;
            }

            // No clamp is needed: each product divided by 255 stays within 0..255.
            return Color.FromArgb(a, ByteMultiply(c.R, target.R), ByteMultiply(c.G, target.G), ByteMultiply(c.B, target.B));
        }

        /// <summary>
        /// 將兩個色彩頻道相乘。
        /// </summary>
        /// <param name="a">頻道 1。</param>
        /// <param name="b">頻道 2。</param>
        /// <returns></returns>
        public static byte ByteMultiply(byte a, byte b)
        {
            // Integer product scaled back by 255 and truncated, so 255 is the identity and 0 gives
            // 0; 128 × 128 / 255 = 64.25 becomes 64.
            return (byte)(a * b / OPAQUE);
        }
        #endregion

        #region Mix

        /// <summary>
        /// 將兩個色彩混合。
        /// </summary>
        /// <param name="c">顏色值 1。</param>
        /// <param name="target">顏色值 2。</param>
        /// <param name="alpha">alpha 值的計算。</param>
        /// <returns></returns>
        public static Color Average(this Color c, Color target, AlphaCalculation alpha = AlphaCalculation.Calculated)
        {
            // Equal-weight mix; the default Calculated alpha averages the two alphas as well.
            return c.Mix(target, 0.5d, alpha);
        }

        /// <summary>
        /// 將兩個色彩依據比例混合。
        /// </summary>
        /// <param name="c">顏色值 1。</param>
        /// <param name="target">顏色值 2。</param>
        /// <param name="ratio">顏色比例。</param>
        /// <param name="alpha">alpha 值的計算。</param>
        /// <returns></returns>
        public static Color Mix(this Color c, Color target, double ratio, AlphaCalculation alpha = AlphaCalculation.Calculated)
        {
            // ratio is the weight of c and 1 - ratio the weight of target; values outside 0..1
            // throw.
            if (ratio < 0 || ratio > 1)
            {
                throw new ArgumentOutOfRangeException(nameof(ratio));
            }
            // At either end the input is returned whole with its own alpha, so the alpha mode has
            // no effect for ratio 1 or 0.
            if (ratio == 1)
            {
                return c;
            }
            if (ratio == 0)
            {
                return target;
            }

            byte a;
            switch (alpha)
            {
                case AlphaCalculation.UseSource:
                    a = c.A;
                    break;
                case AlphaCalculation.UseTarget:
                    a = target.A;
                    break;
                case AlphaCalculation.Calculated:
                    // Calculated blends alpha with the same ratio as the color channels.
                    a = ByteMix(c.A, target.A, ratio);
                    break;
                case AlphaCalculation.Averaged:
                    a = ByteMix(c.A, target.A, 0.5d);
                    break;
                default:
                    a = OPAQUE;
                    break;
            }

            return Color.FromArgb(a, ByteMix(c.R, target.R, ratio), ByteMix(c.G, target.G, ratio), ByteMix(c.B, target.B, ratio));
        }

        /// <summary>
        /// 展色混合。
        /// </summary>
        /// <param name="a">色彩頻道 1。</param>
        /// <param name="b">色彩頻道 2。</param>
        /// <param name="ratio">比例。</param>
        /// <returns></returns>
        private static byte ByteMix(byte a, byte b, double ratio)
        {
            // Checked here as well because Add, Subtract and Multiply call ByteMix directly with
            // 0.5.
            if (ratio < 0 || ratio > 1)
            {
                throw new ArgumentOutOfRangeException(nameof(ratio));
            }

            // a gets weight ratio and b the rest; the sum is truncated, so 255 and 0 at 0.5 give
            // 127.
            return (byte)((a * ratio) + (b * (1d - ratio)));
        }
        #endregion

        #endregion
    }
}
