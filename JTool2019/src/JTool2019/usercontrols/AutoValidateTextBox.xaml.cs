/*
 * A TextBox that keeps its text a number of the chosen ValidateType. The text is trimmed, stripped
 * of trailing percent signs, parsed, clamped to the type's range and rounded to DecimalPlaces. It
 * is then written back, with a percent sign when UsePercentage is set. Validate runs on Enter, on
 * losing focus and whenever one of the three settings changes, and while typing only in the
 * designer. The last accepted text is kept in _last and restored when parsing fails, except after
 * a type change, which resets bad text to zero.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace System.Windows.Controls
{
    /// <summary>
    /// 能讓文字保持與指定類型相符的文字方塊。
    /// </summary>
    [Description("A TextBox which can keep the text always match to specified type.")]
    public partial class AutoValidateTextBox : TextBox
    {
        /// <summary>
        /// Inclusive clamp bounds per type, held as doubles; H limits a hue to 0..360. Decimal
        /// input is parsed and rounded on its own path in Validate rather than clamped from here.
        /// </summary>
        private static readonly Dictionary<AutoValidateType, (double Min, double Max)>
            RANGE = new Dictionary<AutoValidateType, (double Min, double Max)>
            {
                { AutoValidateType.Byte,    (byte   .MinValue, byte   .MaxValue) },
                { AutoValidateType.Int16,   (Int16  .MinValue, Int16  .MaxValue) },
                { AutoValidateType.Int32,   (Int32  .MinValue, Int32  .MaxValue) },
                { AutoValidateType.Int64,   (Int64  .MinValue, Int64  .MaxValue) },
                { AutoValidateType.Single,  (Single .MinValue, Single .MaxValue) },
                { AutoValidateType.Double,  (Double .MinValue, Double .MaxValue) },
                { AutoValidateType.Decimal, ((double)Decimal.MinValue, (double)Decimal.MaxValue) },
                { AutoValidateType.H,       (0, 360) },
            };

        public AutoValidateTextBox()
        {
            InitializeComponent();
        }

        #region DependencyProperty

        #region DecimalPlaces

        /// <summary>
        /// 小數點位數的相依屬性。
        /// </summary>
        public static DependencyProperty DecimalPlacesProperty = DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(AutoValidateTextBox), new PropertyMetadata(0, new PropertyChangedCallback(OnDecimalPlacesChanged)), new ValidateValueCallback(OnDecimalPlacesValidate));

        /// <summary>
        /// Values outside 0..10 are rejected by the property system; the limit keeps the digit
        /// count passed to Math.Round within what both its double and decimal overloads accept.
        /// </summary>
        private static bool OnDecimalPlacesValidate(object value)
        {
            try
            {
                int i = (int)value;
                return i >= 0 && i <= 10;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 當 DecimalPlaces 屬性的值變更時會發生。
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnDecimalPlacesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AutoValidateTextBox)?.Validate(true);
        }

        /// <summary>
        /// 取得或設定小數點位數，取值範圍 0 到 10，預設值 0。
        /// </summary>
        [Description("Get or set the decimal places, 0 to 10.")]
        [DefaultValue(0)]
        public int DecimalPlaces
        {
            get { return (int)GetValue(DecimalPlacesProperty); }
            set { SetValue(DecimalPlacesProperty, value); }
        }
        #endregion

        #region UsePercentage

        /// <summary>
        /// 使用百分比符號的相依屬性。
        /// </summary>
        public static DependencyProperty UsePercentageProperty = DependencyProperty.Register("UsePercentage", typeof(bool), typeof(AutoValidateTextBox), new PropertyMetadata(false, new PropertyChangedCallback(OnUsePercentageChanged)));
        
        /// <summary>
        /// 當 UsePercentage 屬性的值變更時會發生。
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnUsePercentageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AutoValidateTextBox)?.Validate(true);
        }

        /// <summary>
        /// 取得或設定是否使用百分比符號。
        /// </summary>
        [Description("Get or set that use percentage mark or not.")]
        [DefaultValue(false)]
        public bool UsePercentage
        {
            get { return (bool)GetValue(UsePercentageProperty); }
            set { SetValue(UsePercentageProperty, value); }
        }
        #endregion

        #region ValidateType

        /// <summary>
        /// 類型的相依屬性。
        /// </summary>
        public static DependencyProperty ValidateTypeProperty = DependencyProperty.Register("ValidateType", typeof(AutoValidateType), typeof(AutoValidateTextBox), new PropertyMetadata(AutoValidateType.Int32, new PropertyChangedCallback(OnValidateTypeChanged)));
        
        /// <summary>
        /// 當 ValidateType 屬性的值變更時會發生。
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnValidateTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AutoValidateTextBox)?.Validate(false);
        }

        /// <summary>
        /// 取得或設定驗證類型，預設值是 Int。
        /// </summary>
        [Description("Get or set the auto validate type of this text box.")]
        [DefaultValue(AutoValidateType.Int32)]
        public AutoValidateType ValidateType
        {
            get { return (AutoValidateType)GetValue(ValidateTypeProperty); }
            set { SetValue(ValidateTypeProperty, value); }
        }
        #endregion

        #endregion

        /// <summary>
        /// 當從鍵盤按下鍵時會發生。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter commits the typed text before the base TextBox handles the key.
                Validate(true);
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// 當控制項失去焦點時會發生。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // Leaving the box commits the text the same way.
            Validate(true);

            base.OnLostFocus(e);
        }

        /// <summary>
        /// 當 Text 屬性變更時會發生。已重寫 OnTextChanged(RoutedEventArgs)。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // At run time typed text is left alone until Enter or focus loss; only the designer
            // validates on every change.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                Validate(true);
            }

            base.OnTextChanged(e);
        }

        /// <summary>
        /// 驗證文字是不是會符合。
        /// </summary>
        /// <param name="useLastWhenFailed">沒有符合規則時以最後的值回填。</param>
        private void Validate(bool useLastWhenFailed)
        {
            // Whitespace and trailing percent signs are removed before parsing, so " 12.5% " is
            // read as 12.5.
            string text = Text.Trim().TrimEnd('%');

            // compare by number format
            if (ValidateType == AutoValidateType.Decimal)
            {
                // Decimal text is parsed as decimal to keep its full precision instead of going
                // through double, and no range clamp is applied.
                if (decimal.TryParse(text, out decimal v))
                {
                    // With DecimalPlaces 1, 2.25 becomes 2.3, since midpoints round away from
                    // zero.
                    v = Math.Round(v, DecimalPlaces, MidpointRounding.AwayFromZero);
                    text = v.ToString() + (UsePercentage ? "%" : "");
                }
                else
                {
                    // On failure the previously accepted text comes back when useLastWhenFailed is
                    // set; otherwise the text becomes 0, plus the percent sign if used. _last is
                    // left unchanged.
                    Text = useLastWhenFailed ? _last : "0" + (UsePercentage ? "%" : "");
                    return;
                }
            }
            else
            {
                // Parsing uses the current culture, and every non-decimal type is checked as a
                // double.
                if (double.TryParse(text, out double v))
                {
                    (double min, double max) = RANGE[ValidateType];

                    // Clamp to the type's bounds: with Byte, 300.6 becomes 255; with H, -5 becomes
                    // 0.
                    if (v < min)
                    {
                        v = min;
                    }
                    else if (v > max)
                    {
                        v = max;
                    }

                    // Rounding comes after clamping, so integer types keep fractions unless
                    // DecimalPlaces is 0; Int32 with 0 places turns 12.5 into 13.
                    v = Math.Round(v, DecimalPlaces, MidpointRounding.AwayFromZero);
                    text = v.ToString() + (UsePercentage ? "%" : "");
                }
                else
                {
                    // Same fallback as the decimal branch.
                    Text = useLastWhenFailed ? _last : "0" + (UsePercentage ? "%" : "");
                    return;
                }
            }

            // _last is updated before Text is set, so a Validate re-entered through the Text
            // change already sees the new value.
            _last = text;
            Text = text;
        }
        /// <summary>
        /// Starts as 0 without a percent sign, so a failure before any success restores plain 0
        /// even when UsePercentage is set.
        /// </summary>
        private string _last = "0";
    }
}
