/*
 * Window that draws each IconFactoryType from one shared IconFactory into its own panel. A button
 * recolours all the icons at random, and clicking an icon copies it into the display panel.
 * showPath rebuilds every panel from the factory's current settings, so it runs at startup and
 * after each colour change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using JTool.Internal;

namespace JToolTest
{
    public partial class IconFactoryTest : Window
    {
        /// <summary>
        /// Size is set once here; only the stroke and fill colours change later.
        /// </summary>
        private readonly IconFactory _icon = new IconFactory
        {
            Size = 50
        };

        public IconFactoryTest()
        {
            InitializeComponent();
            showPath();
        }

        /// <summary>
        /// Each panel is cleared before its new icon is added, so repeated calls replace the icon
        /// instead of stacking copies.
        /// </summary>
        private void showPath()
        {
            unknown.Children.Clear();
            unknown.Children.Add(_icon.GetIcon(IconFactoryType.UnknownDrive));

            hdd.Children.Clear();
            hdd.Children.Add(_icon.GetIcon(IconFactoryType.HardDisk));

            floopy.Children.Clear();
            floopy.Children.Add(_icon.GetIcon(IconFactoryType.RemovableDisk));

            disc.Children.Clear();
            disc.Children.Add(_icon.GetIcon(IconFactoryType.DiscDrive));

            ram.Children.Clear();
            ram.Children.Add(_icon.GetIcon(IconFactoryType.RAMDisk));

            nas.Children.Clear();
            nas.Children.Add(_icon.GetIcon(IconFactoryType.NetworkStorage));

            noroot.Children.Clear();
            noroot.Children.Add(_icon.GetIcon(IconFactoryType.NoRootDrive));

            open.Children.Clear();
            open.Children.Add(_icon.GetIcon(IconFactoryType.FolderOpen));

            close.Children.Clear();
            close.Children.Add(_icon.GetIcon(IconFactoryType.FolderClose));
        }

        private void Random_Click(object sender, RoutedEventArgs e)
        {
            // Next() never returns a negative value, so the highest bit of each integer passed to
            // FromArgb is always zero.
            var r = new Random();

            _icon.StrokeColor = ColorExtension.FromArgb(r.Next());
            _icon.FillColor = ColorExtension.FromArgb(r.Next());

            showPath();
        }

        private void Icon_MouseUp(object sender, MouseButtonEventArgs e)
        {
            display.Children.Clear();

            // Adds the result of Clone rather than sender itself, because a WPF element can have
            // only one visual parent and sender already sits in its panel. RenderTransformOrigin
            // is reset to (0,0) on the added element.
            var ele = (sender as UIElement).Clone();
            ele.RenderTransformOrigin = default;

            display.Children.Add(ele);
        }
    }
}
