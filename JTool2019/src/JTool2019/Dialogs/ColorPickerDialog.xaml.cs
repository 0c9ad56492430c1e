/*
 * A modal dialog whose picked color lives in a Color dependency property that defaults to white,
 * so elements can bind to it and the caller reads it after ShowDialog. OK and Cancel only set
 * DialogResult and close, and the dialog is usable through IColorDialog like ColorDialog.
 */
using System.ComponentModel;

using W = System.Windows;
using M = System.Windows.Media;

namespace System.Windows
{
    /// <summary>
    /// Interaction logic for ColorPickerDialog.xaml
    /// </summary>
    public partial class ColorPickerDialog : Window, IColorDialog
    {
        /// <summary>
        /// Get or set the picked color.
        /// </summary>
        [Description("Get or set the picked color.")]
        public M.Color Color
        {
            // The wrapper goes through GetValue and SetValue, so bindings, the default and change
            // notification all act on one stored value.
            get { return (M.Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
        /// <summary>
        /// Registered on ColorPickerDialog with white as the default until something sets it.
        /// </summary>
        public static DependencyProperty ColorProperty =
            DependencyProperty.Register(
                nameof(Color),
                typeof(M.Color),
                typeof(ColorPickerDialog),
                new PropertyMetadata(M.Colors.White)
            );


        public ColorPickerDialog()
        {
            InitializeComponent();
        }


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

        //
        // INTERFACE : IColorDialog
        //
        bool? IColorDialog.ShowDialog() => ShowDialog();
    }
}
