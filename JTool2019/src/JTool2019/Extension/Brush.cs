/*
 * Provides a shared tiled checkerboard brush, built once in the static constructor. Each 24-unit
 * tile has light-gray squares in its top-left and bottom-right cells and transparent cells between
 * them, so whatever lies beneath shows through.
 */
using System.Windows;
using System.Windows.Media;

namespace System.Windows.Media
{
    public static class BrushExtension
    {
        public static Brush TransparentGrid { get; private set; }

        private const double GRID_SIZE = 12;
        private static readonly Color GRID_COLOR = Color.FromRgb(0xD3, 0xD3, 0xD3);
        private static readonly DrawingImage IMG_SRC;

        static BrushExtension()
        {
            var gg = new GeometryGroup
            {
                Children = new GeometryCollection
                {
                    new RectangleGeometry(new Rect(0, 0, GRID_SIZE, GRID_SIZE)),
                    new RectangleGeometry(new Rect(GRID_SIZE, GRID_SIZE, GRID_SIZE, GRID_SIZE))
                }
            };
            // Freezing makes the drawing unmodifiable, which lets WPF share it and use it across
            // threads.
            IMG_SRC = new DrawingImage(new GeometryDrawing { Geometry = gg, Brush = new SolidColorBrush(GRID_COLOR) });
            IMG_SRC.Freeze();            

            // An absolute viewport of twice GRID_SIZE fixes each tile at 24 units whatever the
            // painted area, and Stretch None keeps the squares at GRID_SIZE.
            TransparentGrid = new ImageBrush(IMG_SRC)
            {
                TileMode = TileMode.Tile,
                Stretch = Stretch.None,
                ViewportUnits = BrushMappingMode.Absolute,
                Viewport = new Rect(0, 0, GRID_SIZE * 2, GRID_SIZE * 2)
            };
        }
    }
}
