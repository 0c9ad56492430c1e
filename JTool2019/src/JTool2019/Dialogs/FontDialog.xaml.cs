/*
 * A font picker that lists every system font family, showing each in its own face under its name
 * for the current culture, and previews the choice in a sample element. Choosing a font runs
 * ChangeFont. ChangeFont caches the family's typefaces as a FontStyleList in a static dictionary
 * shared by all instances, rebuilds the style list from it and selects the style nearest to the
 * sample's current one, which ChangeStyle applies. Size comes from the size box or the size list
 * through ChangeSize, and the decoration checkboxes set FontEffects. Each source list and its
 * ListBox hold the same items in the same order, which ScrollToTypedItem relies on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace System.Windows
{
    /// <summary>
    /// Interaction logic for FontDialog.xaml
    /// </summary>
    public partial class FontDialog : Window
    {
        /// <summary>
        /// Picks each family's localized name; a family with no name for this language falls back
        /// to its Source.
        /// </summary>
        private static readonly Markup.XmlLanguage LANG = Markup.XmlLanguage.GetLanguage(
            System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
        /// <summary>
        /// Static, so a family's style list is built once and reused by later dialogs; keys are
        /// whatever names ChangeFont receives.
        /// </summary>
        private static readonly Dictionary<string, JTool.Internal.FontStyleList> CACHE =
            new Dictionary<string, JTool.Internal.FontStyleList>();
        /// <summary>
        /// Sorted by Source and added to fontList in this order, so an index here is the same
        /// entry's index in fontList.
        /// </summary>
        private readonly List<string> FONT_LIST = new List<string>(Fonts.SystemFontFamilies
            .OrderBy(f => f.Source)
            .Select(f => f.Source)
        );
        /// <summary>
        /// Bound as sizeList's ItemsSource, so indices match, and Size_LostFocus compares typed
        /// sizes against these strings.
        /// </summary>
        private readonly List<string> SIZE_LIST = new List<string>
        {
            "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24", "26", "28", "36", "48", "72"
        };

        /// <summary>
        /// Names of the current font's styles in CACHE order, matching styleList's items by index;
        /// ChangeFont rebuilds it.
        /// </summary>
        private List<string> _styleList;
        private string _font;
        private double _fontSize = 12;
        private bool _showEffects = true;

        //

        public string Font
        {
            get => _font;
            set => ChangeFont(value);
        }
        public double FontSize
        {
            get => _fontSize;
            set
            {
                // Non-positive sizes are ignored, so 0 leaves the previous size in place.
                if (value <= 0) return;
                ChangeSize(value);
            }
        }
        /// <summary>
        /// FontStyle, FontWeight and FontStretch are set only by ChangeStyle, and FontEffects only
        /// by DecorationChanged; callers read them after the dialog closes.
        /// </summary>
        public FontStyle FontStyle { get; private set; }
        public FontWeight FontWeight { get; private set; }
        public FontStretch FontStretch { get; private set; }
        public TextDecorationCollection FontEffects { get; private set; }
        public bool ShowEffects
        {
            set
            {
                _showEffects = value;
                // Hidden rather than Collapsed keeps the effects area's layout space.
                effect.Visibility = value ? Visibility.Visible : Visibility.Hidden;
            }
            get => _showEffects;
        }

        //

        public FontDialog()
        {
            InitializeComponent();

            // Runs after InitializeComponent because it fills the named controls.
            InitializeItems();
            InitializeSample();
        }

        //
        // Helper Methods
        //

        private void InitializeItems()
        {
            foreach (var f in FONT_LIST)
            {
                var ff = new FontFamily(f);
                var item = new ListBoxItem
                {
                    Content = ff.FamilyNames.ContainsKey(LANG) ? ff.FamilyNames[LANG] : f,
                    FontFamily = ff
                };
                fontList.Items.Add(item);
            }

            // FontFamily here is the window's own, since this class declares none, so the dialog
            // starts on its own font.
            _font = font.Text = FontFamily.Source;

            sizeList.ItemsSource = SIZE_LIST;
            // FontSize here is this class's property, so the box starts at "12".
            size.Text = FontSize.ToString();
        }
        private void InitializeSample()
        {
            sample.FontFamily = new FontFamily(_font);
        }

        //
        // GUI Events
        //

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null) return;

            // Selecting everything on focus makes typing replace the old value.
            tb.SelectAll();
            e.Handled = true;
        }

        private void Size_LostFocus(object sender, RoutedEventArgs e)
        {
            // Unparsable text is left unchanged. A parsed size with no matching list entry clears
            // the list selection, so "13" deselects, while "14.0" is rewritten as "14" and leaves
            // the selection alone.
            if (double.TryParse(size.Text, out var s))
            {
                ChangeSize(s);
                if (!sizeList.Items.Contains(s.ToString()))
                    sizeList.SelectedIndex = -1;
            }
            e.Handled = true;
        }

        private void FontList_SelectionChanged(object sender, Controls.SelectionChangedEventArgs e)
        {
            var item = fontList.SelectedItem as ListBoxItem;
            if (item == null) return;

            ChangeFont(item.Content.ToString());
            e.Handled = true;
        }
        private void StyleList_SelectionChanged(object sender, Controls.SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, as after ChangeFont clears the items.
            if (styleList.SelectedIndex < 0) return;
            ChangeStyle(styleList.SelectedIndex);
            e.Handled = true;
        }
        private void SizeList_SelectionChanged(object sender, Controls.SelectionChangedEventArgs e)
        {
            if (sizeList.SelectedItem == null) return;
            // Ignores an empty selection and any entry that does not parse as a number.
            if (!double.TryParse(sizeList.SelectedItem.ToString(), out var s)) return;

            ChangeSize(s);
            e.Handled = true;
        }

        private void Font_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Typing in a text box scrolls its list to the first matching entry.
            ScrollToTypedItem(FONT_LIST, fontList, font.Text);
        }
        private void Style_TextChanged(object sender, TextChangedEventArgs e)
        {
            ScrollToTypedItem(_styleList, styleList, style.Text);
        }
        private void Size_TextChanged(object sender, TextChangedEventArgs e)
        {
            ScrollToTypedItem(SIZE_LIST, sizeList, size.Text);
        }

        private void DecorationChanged(object sender, RoutedEventArgs e)
        {
            // Returns while sample is still null, as during initialization.
            if (sample == null) return;

            // Both boxes checked gives a collection with both decorations, one box gives that
            // single decoration, and neither gives null.
            if (strike.IsChecked == true)
            {
                if (underline.IsChecked == true)
                    FontEffects = new TextDecorationCollection
                    {
                        TextDecorations.Strikethrough,
                        TextDecorations.Underline
                    };
                else FontEffects = TextDecorations.Strikethrough;
            }
            else
            {
                if (underline.IsChecked == true)
                    FontEffects = TextDecorations.Underline;
                else FontEffects = null;
            }
            sample.TextDecorations = FontEffects;
        }

        //

        private void ChangeFont(string name)
        {
            _font = font.Text = name;
            if (sample != null) sample.FontFamily = new FontFamily(name);

            // The style list is built only the first time a name is seen by any dialog.
            if (!CACHE.ContainsKey(_font)) CACHE.Add(_font,
                new JTool.Internal.FontStyleList(sample.FontFamily.FamilyTypefaces));

            // _styleList and styleList are refilled together in CACHE order, so their indices
            // match CACHE[_font].
            _styleList = new List<string>();
            styleList.Items.Clear();
            foreach (var s in CACHE[_font])
            {
                _styleList.Add(s.Name);
                styleList.Items.Add(new ListBoxItem
                {
                    Content = s.Name,
                    FontStyle = s.FontStyle,
                    FontWeight = s.Weight,
                    FontStretch = s.Stretch
                });
            }
            // Picks the entry closest to the sample's current style, weight and stretch, so
            // switching fonts keeps the look where it can; the selection handler then applies it
            // through ChangeStyle.
            if (sample != null) styleList.SelectedIndex = 
                    CACHE[_font].FindNearestStyle(sample.FontStyle, sample.FontWeight, sample.FontStretch);
        }
        private void ChangeStyle(int index)
        {
            // The index comes from styleList, whose items were added in CACHE[_font] order.
            var fss = CACHE[_font][index];

            style.Text = fss.Name;
            FontStyle = fss.FontStyle;
            FontWeight = fss.Weight;
            FontStretch = fss.Stretch;

            if (sample != null)
            {
                sample.FontStyle = fss.FontStyle;
                sample.FontWeight = fss.Weight;
                sample.FontStretch = fss.Stretch;
            }
        }
        private void ChangeSize(double s)
        {
            size.Text = s.ToString();
            // Stores the size and shows it normalized, for example "14" for a typed 14.0.
            _fontSize = s;
            if (sample != null) sample.FontSize = s;
        }

        private void ScrollToTypedItem(List<string> src, ListBox list, string text)
        {
            // Case-insensitive prefix match: the first matching entry is scrolled into view and
            // selected only on an exact match. For example, in the size list "1" first matches
            // "10" at index 2 and only scrolls, while "12" matches index 4 exactly and selects it.
            text = text.ToLower();
            // IndexOf returns the first occurrence, so duplicate names map to the first one.
            var check = src.Where(s => s.ToLower().StartsWith(text)).Select(s => src.IndexOf(s));
            if (check.Count() > 0)
            {
                var i = check.First();
                if (src[i].ToLower() == text) list.SelectedIndex = i;
                list.ScrollIntoView(list.Items[i]);
            }
        }
    }
}
