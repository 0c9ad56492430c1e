/*
 * Keeps a Color dependency property in sync with an alpha box and three numeric boxes, which show
 * the color in RGB, HSV or HSL form. Setting Color runs SetColor, which paints the preview brushes
 * and rewrites the boxes through ChangeFactorByColor. Committing a box parses every box back
 * through ChangeColorByFactor. A box is committed by Enter, by losing focus, or by pressing the
 * picker while alpha has focus. The Color assignment in ChangeColorByFactor then triggers the same
 * rewrite. The context menu chooses the form through ChangeFactor, and _factorType is the shared
 * state that both conversions switch on.
 */
using JTool.Internal;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
    // 自定义颜色选择器
    public partial class ColorPicker : UserControl
    {
        //依赖属性
        public static DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color), typeof(ColorPicker), new PropertyMetadata(Colors.White, OnColorChanged));

        //是否已经初始化原始颜色
        private bool _isInitColor = false;
        //hex输入框的传统数据绑定
        private BindingExpression _hexBinding = null;

        //颜色参数类型
        private enum FactorType
        {
            RGB,
            HSV,
            HSL,
            CMYK,
        }
        /// <summary>
        /// Both ChangeColorByFactor and ChangeFactorByColor switch on this value, so it must change
        /// together with the box contents, as ChangeFactor does.
        /// </summary>
        private FactorType _factorType = FactorType.RGB;

        //改变颜色
        private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ColorPicker)?.SetColor();
        }

        /// <summary>
        /// Runs on every Color change and builds a fresh brush each time. initColor is painted only
        /// on the first call, so it keeps the first color set after construction, while
        /// currentColor follows every change.
        /// </summary>
        private void SetColor()
        {
            if(!_isInitColor)
            {
                this.initColor.Background = new SolidColorBrush(this.Color);
                _isInitColor = true;
            }
            this.currentColor.Background = new SolidColorBrush(this.Color);
            ChangeFactorByColor();
        }

        [System.ComponentModel.Description("Get or set the color.")]
        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public ColorPicker()
        {
            this.InitializeComponent();
            InitializeBinding();
            // WPF does not call OnColorChanged for the default White, so this call fills the boxes
            // for the starting color.
            ChangeFactorByColor();
        }

        //初始化绑定
        private void InitializeBinding()
        {
            // Kept so that Hex_KeyDown can push the hex text to its source on Enter. It stays null
            // when hex has no binding, which the ?. there allows.
            _hexBinding = BindingOperations.GetBindingExpression(hex, TextBox.TextProperty);
        }

        private void Picker_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //更新上一次的颜色
            this.lastColor.Background = this.currentColor.Background;
        }

        private void Picker_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //透明度输入框保持焦点时，先按参数更新颜色
            if (this.alpha.IsFocused)
            {
                // Commits the typed alpha at the press itself, rather than waiting for
                // Factor_LostFocus.
                ChangeColorByFactor();
            }
        }

        private void Hex_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                _hexBinding?.UpdateSource();
            }
        }

        private void Factor_KeyDown(object sender, KeyEventArgs e)
        {
            //输入回车更新颜色
            if (e.Key == Key.Return)
            {
                // Reparses all boxes, then reselects the text so that the next typing replaces it.
                // The sender must be a TextBox for this cast.
                ChangeColorByFactor();
                (sender as TextBox).SelectAll();
            }
        }

        private void Factor_GotFocus(object sender, RoutedEventArgs e)
        {
            //全选，便于用户准确控制数值
            (sender as TextBox).SelectAll();
        }

        private void Factor_LostFocus(object sender, RoutedEventArgs e)
        {
            ChangeColorByFactor();
        }

        /// <summary>
        /// Reads alpha and the three boxes in the current form and assigns Color, which fires
        /// OnColorChanged and rewrites the boxes in normalized form. Hue is parsed as a plain
        /// number, while S, V and L are percentages, so "50%" becomes 0.5. Alpha goes to FromHsv
        /// and FromHsl as that 0..1 fraction but is turned into a byte in the RGB case.
        /// </summary>
        private void ChangeColorByFactor()
        {
            switch (_factorType)
            {
                case FactorType.HSV:
                    this.Color = ColorExtension.FromHsv(PercentageStringToDouble(alpha.Text),
                        double.Parse(factor1.Text),
                        PercentageStringToDouble(factor2.Text),
                        PercentageStringToDouble(factor3.Text));
                    break;
                case FactorType.HSL:
                    this.Color = ColorExtension.FromHsl(
                        PercentageStringToDouble(alpha.Text),
                        double.Parse(factor1.Text), 
                        PercentageStringToDouble(factor2.Text),
                        PercentageStringToDouble(factor3.Text));
                    break;
                case FactorType.CMYK: break;
                default:
                    // For example, alpha "50%" with boxes 255, 0 and 0 gives ARGB 128, 255, 0, 0.
                    this.Color = Color.FromArgb(PercentageStringToByte(alpha.Text),
                        byte.Parse(factor1.Text),
                        byte.Parse(factor2.Text),
                        byte.Parse(factor3.Text));
                    break;
            }
        }

        //颜色修改后响应改变三个参数和透明度
        private void ChangeFactorByColor()
        {
            // Hue is shown rounded to two decimals, S, V and L as percentages, and RGB as plain
            // bytes. Alpha is written as a percentage after every branch.
            switch (_factorType)
            {
                case FactorType.HSV:
                    var hsv = ColorExtension.ToHsv(this.Color);
                    factor1.Text = Math.Round(hsv.h, 2).ToString();
                    factor2.Text = DoubleToPrecentageString(hsv.s);
                    factor3.Text = DoubleToPrecentageString(hsv.v);
                    break;
                case FactorType.HSL:
                    var hsl = ColorExtension.ToHsl(this.Color);
                    factor1.Text = Math.Round(hsl.h, 2).ToString();
                    factor2.Text = DoubleToPrecentageString(hsl.s);
                    factor3.Text = DoubleToPrecentageString(hsl.l);
                    break;
                case FactorType.CMYK: break;
                default:
                    factor1.Text = this.Color.R.ToString();
                    factor2.Text = this.Color.G.ToString();
                    factor3.Text = this.Color.B.ToString();
                    break;
            }
            alpha.Text = ByteToPercentageString(this.Color.A);
        }

        private string DoubleToPrecentageString(double d)
        {
            // Rounding to four decimals before the % format, which multiplies by 100, leaves at
            // most two percent decimals: 0.123456 becomes 0.1235 and prints as "12.35%".
            return Math.Round(d, 4, MidpointRounding.AwayFromZero).ToString("0.##%");
        }

        private string ByteToPercentageString(byte b)
        {
            // Alpha is rounded to whole percents: 128/255 ≈ 0.50196 rounds to 0.5 and shows "50%",
            // and 127 also shows "50%", so alpha round-trips only to percent precision.
            return Math.Round(b / 255.0, 2, MidpointRounding.AwayFromZero).ToString("0.##%");
        }

        private double PercentageStringToDouble(string s)
        {
            // Trailing percent signs are optional, so "12.35%" and "12.35" both give 0.1235. The
            // number is parsed with the current culture.
            return double.Parse(s.TrimEnd('%')) * 0.01;
        }

        private byte PercentageStringToByte(string s)
        {
            // "50%" gives 0.5 × 255 = 127.5, which rounds away from zero to 128.
            return (byte)Math.Round(PercentageStringToDouble(s) * 255, MidpointRounding.AwayFromZero);
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var menuItem = e.OriginalSource as MenuItem;
            // An item found checked after the click clears every other item in the FactorMenu
            // resource and switches the form. An item found unchecked is checked again, so the
            // active form stays marked.
            if(menuItem.IsChecked)
            {
                //保持单选
                foreach (MenuItem item in (this.Resources["FactorMenu"] as ContextMenu).Items)
                {
                    if (item != menuItem)
                        item.IsChecked = false;
                }
                // The header text must spell an enum name exactly, because the TryParse here is
                // case-sensitive. Any other header leaves the form and the boxes unchanged.
                ChangeFactor(menuItem.Header.ToString());
            } else
            {
                menuItem.IsChecked = true;
            }
        }

        //响应修改数值类型
        private void ChangeFactor(string type)
        {
            if (!Enum.TryParse(type, out FactorType t))
                return;
            _factorType = t;
            switch (t)
            {
                case FactorType.HSV:
                    factor1Label.Tag = "H";
                    factor2Label.Tag = "S";
                    factor3Label.Tag = "V";
                    // All three boxes get the same ValidateType. Only the second and third switch
                    // to percentage display.
                    factor1.ValidateType = (factor2.ValidateType = factor3.ValidateType = AutoValidateType.H);
                    factor2.UsePercentage = factor3.UsePercentage = true;
                    break;
                case FactorType.HSL:
                    factor1Label.Tag = "H";
                    factor2Label.Tag = "S";
                    factor3Label.Tag = "L";
                    factor1.ValidateType = (factor2.ValidateType = factor3.ValidateType = AutoValidateType.H);
                    factor2.UsePercentage = factor3.UsePercentage = true;
                    break;
                case FactorType.CMYK: break;
                default:
                    factor1Label.Tag = "R";
                    factor2Label.Tag = "G";
                    factor3Label.Tag = "B";
                    factor1.ValidateType = (factor2.ValidateType = factor3.ValidateType = AutoValidateType.Byte);
                    factor2.UsePercentage = factor3.UsePercentage = false;
                    break;
            }
            // Re-renders the current Color in the new form. Without this, the boxes would keep the
            // old form's numbers, and the next commit would parse them as the new form, for
            // example an RGB 255 read as a hue.
            ChangeFactorByColor();
        }

    }
}
