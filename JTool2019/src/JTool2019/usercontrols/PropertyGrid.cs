using System.ComponentModel;
using System.Windows.Forms.Integration;

namespace System.Windows.Controls
{
    /// <summary>
    /// Shows and edits the properties of an object, through the Windows Forms property grid.
    /// </summary>
    [Description("Shows and edits the properties of an object.")]
    public class PropertyGrid : WindowsFormsHost
    {
        /// <summary>
        /// Reads and writes pass straight to this hosted grid. SelectedObject is a plain property,
        /// not a dependency property, so it cannot be a binding target.
        /// </summary>
        private readonly Forms.PropertyGrid _grid = new Forms.PropertyGrid();

        public PropertyGrid()
        {
            Child = _grid;
        }

        /// <summary>
        /// Get or set the object whose properties are shown.
        /// </summary>
        [Description("Get or set the object whose properties are shown.")]
        public object SelectedObject
        {
            get => _grid.SelectedObject;
            set => _grid.SelectedObject = value;
        }
    }
}
