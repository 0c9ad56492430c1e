/*
 * A Canvas that fills its whole render size with BrushExtension.TransparentGrid in OnRender. It
 * then calls the base render, which draws any Background set on the panel over that fill.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JTool.Helpers;

namespace System.Windows.Controls
{
    /// <summary>
    /// Background with transparent grid pattern.
    /// </summary>
    public partial class TransparentGridCanvas : Canvas
    {
        public TransparentGridCanvas()
        {
            InitializeComponent();
        }

        protected override void OnRender(DrawingContext dc)
        {
            // Draw background with BrushExtension.TransparentGrid
            dc.DrawRectangle(BrushExtension.TransparentGrid, null, new Rect(new Point(), RenderSize));
            // This runs after the grid fill, so a non-transparent Background set on the canvas
            // hides the pattern.
            base.OnRender(dc);
        }
    }
}
