/*
 * Keeps one template WPF Path per icon kind, each drawn in a 10 by 10 coordinate box, and hands
 * out copies of them by IconFactoryType. All templates share a single stroke brush and a single
 * fill brush. Changing StrokeColor or FillColor edits those shared brushes, and Size sets a common
 * scale transform on every template, so both take effect on the templates before GetIcon clones
 * one. Several drive kinds share the hard-disk shape.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Shapes;

namespace JTool.Internal
{
    internal class IconFactory
    {
        /// <summary>
        /// Path markup without an F1 prefix uses the even-odd fill rule. When two of these strings
        /// are joined, the inner figure is cut out as a hole, e.g. the dot in the disc and the bar
        /// or cross in the folder diamonds.
        /// </summary>
        private const string CIRCLE = "M 0.5,5 A 4.5,4.5 180 1 1 9.5,5 4.5,4.5 180 1 1 0.5,5";
        private const string RHOMBUS = "M 0.5,5 L 5,0.5 9.5,5 5,9.5 Z";
        private const string CROSS = "M 4.5,4.5 V 3 H 5.5 V 4.5 H 7 V 5.5 H 5.5 V 7 H 4.5 V 5.5 H 3 V 4.5 Z";
        private const string FLAT = "M 7,4.5 V 5.5 H 3 V 4.5 Z";
        private const string QUESTION = "M 2.5,3.5 A 2.5,2.5 270 1 1 5.5,6 V 7.5 H 4.5 V 6 A 1,1 90 0 1 5.5,5 A 1.5,1.5 -270 1 0 3.5,3.5 Z M 4.5,8.5 A 0.5,0.5 180 1 1 5.5,8.5 0.5,0.5 180 1 1 4.5,8.5";
        private const string FLOPPY = "F1 M 7,1 V 4.5 H 3 V 1 H 7.5 L 9,2.5 V 9 H 1 V 1 Z";
        private const string HDD = "M 1,7 H 9 V 9 H 1 V 7 L 2.5,1 H 7.5 L 9,7";
        private const string INNER_DISC = "M 4.25,5 A 0.75,0.75 180 1 1 5.75,5 0.75,0.75 180 1 1 4.25,5";

        /// <summary>
        /// Holds every template so Size can rescale them in one pass. InitializePaths fills it in a
        /// fixed order.
        /// </summary>
        private readonly List<Path> _pathes = new List<Path>();
        private readonly Path _unknown = new Path() { Data = Geometry.Parse(QUESTION) };
        private readonly Path _hdd = new Path() { Data = Geometry.Parse(HDD) };
        private readonly Path _floppy = new Path() { Data = Geometry.Parse(FLOPPY) };
        private readonly Path _disc = new Path() { Data = Geometry.Parse(CIRCLE + INNER_DISC) };
        /// <summary>
        /// The F1 prefix gives this combined figure the nonzero fill rule instead of the even-odd
        /// rule the other joined shapes use.
        /// </summary>
        private readonly Path _noRoot = new Path() { Data = Geometry.Parse("F1 " + HDD + QUESTION) };
        private readonly Path _folderOpen = new Path() { Data = Geometry.Parse(RHOMBUS + FLAT) };
        private readonly Path _folderClose = new Path() { Data = Geometry.Parse(RHOMBUS + CROSS) };

        private int _size = 10;
        private readonly SolidColorBrush _strokeBrush = new SolidColorBrush(Colors.Black);
        private readonly SolidColorBrush _fillBrush = new SolidColorBrush(Colors.White);

        public int Size
        {
            get
            {
                return _size;
            }
            set
            {
                // Values of zero or below become 1. The scale is the size over the 10-unit design
                // box, e.g. Size 24 gives a scale of 2.4. Until Size is first set no transform is
                // applied, which matches the default of 10 at scale 1.
                _size = value <= 0 ? 1 : value;

                var t = new ScaleTransform(0.1 * _size, 0.1 * _size);

                foreach (var item in _pathes)
                {
                    item.LayoutTransform = t;
                }
            }
        }
        public Color StrokeColor
        {
            get
            {
                return _strokeBrush.Color;
            }
            set
            {
                _strokeBrush.Color = value;
            }
        }
        public Color FillColor
        {
            get
            {
                return _fillBrush.Color;
            }
            set
            {
                _fillBrush.Color = value;
            }
        }

        internal IconFactory()
        {
            InitializePaths();
        }

        /// <summary>
        /// Every template gets a thin stroke and uniform stretch. The two folder shapes are then
        /// given no outline and the stroke brush as their fill, so they render as solid shapes in
        /// the stroke colour with see-through holes.
        /// </summary>
        private void InitializePaths()
        {
            _pathes.Add(_unknown);
            _pathes.Add(_hdd);
            _pathes.Add(_floppy);
            _pathes.Add(_disc);
            _pathes.Add(_noRoot);
            _pathes.Add(_folderOpen);
            _pathes.Add(_folderClose);

            foreach (var item in _pathes)
            {
                item.StrokeThickness = 0.25;
                item.Stretch = Stretch.Uniform;
                item.Stroke = _strokeBrush;
                item.Fill = _fillBrush;
            }

            _folderClose.StrokeThickness = _folderOpen.StrokeThickness = 0;
            _folderClose.Fill = _folderOpen.Fill = _strokeBrush;
        }

        /// <summary>
        /// RAMDisk and NetworkStorage reuse the hard-disk template. Any value without a case
        /// returns null, so callers must handle a missing icon.
        /// </summary>
        internal Shape GetIcon(IconFactoryType type)
        {
            switch (type)
            {
                case IconFactoryType.UnknownDrive:
                    return _unknown.Clone();
                case IconFactoryType.HardDisk:
                    return _hdd.Clone();
                case IconFactoryType.RemovableDisk:
                    return _floppy.Clone();
                case IconFactoryType.DiscDrive:
                    return _disc.Clone();
                case IconFactoryType.RAMDisk:
                    return _hdd.Clone();
                case IconFactoryType.NetworkStorage:
                    return _hdd.Clone();
                case IconFactoryType.NoRootDrive:
                    return _noRoot.Clone();
                case IconFactoryType.FolderOpen:
                    return _folderOpen.Clone();
                case IconFactoryType.FolderClose:
                    return _folderClose.Clone();
                default:
                    return null;
            }
        }
    }
}
