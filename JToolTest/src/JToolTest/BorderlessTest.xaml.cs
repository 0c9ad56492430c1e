/*
 * Builds a test window whose title, caption buttons, edges and corners are assorted controls
 * handed to a BorderlessWindowHelper created for this window.
 */
using System.Windows;
using JTool.Helpers;

namespace JToolTest
{
	public partial class BorderlessTest : Window
	{
		private BorderlessWindowHelper _helper;

		public BorderlessTest() {
			InitializeComponent();
			// This must follow InitializeComponent, because the named controls assigned in
			// InitializeHelper are created by the generated component code.
			InitializeHelper();
		}

		private void InitializeHelper() {
			this._helper = new BorderlessWindowHelper(this) {
				Title = titleLabel,
				Minimize = minimizeFrame,
				Maximize = maximizeRectangle,
				Close = closeExpander,
				TopBorder = topTextBlock,
				BottomBorder = bottomProgressBar,
				LeftBorder = leftBorder,
				RightBorder = rightButton,
				TopLeftCorner = topLeftEllipse,
				BottomLeftCorner = bottomLeftSlider,
				TopRightCorner = topRightRadioButton,
				BottomRightCorner = bottomRightCheckBox
			};
		}
	}
}
