/*
 * Extends Slider with five dependency properties: three brushes, a thumb size and a track height.
 * Each property's change callback copies the new value, or values derived from it, into the
 * instance's own Resources dictionary under a fixed key, so resource lookups inside the control
 * pick them up. ThumbSize also yields two margins and TrackHeight two corner radii. WPF does not
 * run change callbacks for metadata defaults, so this code writes nothing into Resources until a
 * property is first set.
 */
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Media.Converters;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>
    /// Flat style slider.
    /// </summary>
    public partial class PlayerSlider : Slider
    {
        /// <summary>
        /// The default is green. This code writes the ThumbBrush resource only after the property
        /// changes from that default.
        /// </summary>
        public static readonly DependencyProperty ThumbBrushProperty =
            DependencyProperty.Register(
                "ThumbBrush",
                typeof(Brush),
                typeof(PlayerSlider),
                new PropertyMetadata(Brushes.Green,
                    new PropertyChangedCallback(OnThumbBrushChanged)
                ));


        private static void OnThumbBrushChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared by all instances, so it casts the sender back to a
            // slider. Senders of any other type are ignored.
            var p = d as PlayerSlider;
            if (p != null)
            {
                // The value goes into this instance's Resources, so each slider can carry its own
                // brush.
                p.Resources["ThumbBrush"] = e.NewValue;
            }
        }

        /// <summary>
        /// Get or set the brush of thumb.
        /// </summary>
        [Description("Get or set the brush of thumb.")]
        public Brush ThumbBrush
        {
            get => (Brush)GetValue(ThumbBrushProperty);
            set => SetValue(ThumbBrushProperty, value);
        }

        /// <summary>
        /// The default is YellowGreen. The resource key written for it differs from the property
        /// name.
        /// </summary>
        public static readonly DependencyProperty LeftTrackBrushProperty =
            DependencyProperty.Register(
                "LeftTrackBrush",
                typeof(Brush),
                typeof(PlayerSlider),
                new PropertyMetadata(
                    Brushes.YellowGreen,
                    new PropertyChangedCallback(OnLeftTrackBrushChanged)
                ));

        private static void OnLeftTrackBrushChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var p = d as PlayerSlider;
            if (p != null)
            {
                // The resource key is LTrackBrush, not LeftTrackBrush, so any lookup must use this
                // exact key.
                p.Resources["LTrackBrush"] = e.NewValue;
            }
        }

        /// <summary>
        /// Get or set the brush of left track.
        /// </summary>
        [Description("Get or set the brush of left track.")]
        public Brush LeftTrackBrush
        {
            get => (Brush)GetValue(LeftTrackBrushProperty);
            set => SetValue(LeftTrackBrushProperty, value);
        }

        /// <summary>
        /// The default is Silver. Its resource key is RTrackBrush.
        /// </summary>
        public static readonly DependencyProperty RightTrackBrushProperty =
            DependencyProperty.Register(
                "RightTrackBrush",
                typeof(Brush),
                typeof(PlayerSlider),
                new PropertyMetadata(
                    Brushes.Silver,
                    new PropertyChangedCallback(OnRightTrackBrushChanged)
                ));

        private static void OnRightTrackBrushChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var p = d as PlayerSlider;
            if (p != null)
            {
                // The resource key is RTrackBrush, not RightTrackBrush.
                p.Resources["RTrackBrush"] = e.NewValue;
            }
        }

        /// <summary>
        /// Get or set the brush of right track.
        /// </summary>
        [Description("Get or set the brush of right track.")]
        public Brush RightTrackBrush
        {
            get => (Brush)GetValue(RightTrackBrushProperty);
            set => SetValue(RightTrackBrushProperty, value);
        }

        /// <summary>
        /// The default is 20. OnDoubleValidate rejects values below 0.1, and SetValue then throws
        /// instead of storing them.
        /// </summary>
        public static readonly DependencyProperty ThumbSizeProperty =
            DependencyProperty.Register(
                "ThumbSize",
                typeof(double),
                typeof(PlayerSlider),
                new PropertyMetadata(
                    20.0,
                    new PropertyChangedCallback(OnThumbSizeChanged)),
                    new ValidateValueCallback(OnDoubleValidate));

        private static void OnThumbSizeChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var p = d as PlayerSlider;
            if (p != null)
            {
                // The margin is minus half the thumb size, less 0.2. For the default 20 this gives
                // -10.2.
                var value = (double)e.NewValue / -2.0 - 0.2;
                p.Resources["ThumbSize"] = e.NewValue;
                // The left track gets the negative margin on its right side and the right track
                // gets it on its left side, so each extends by that amount toward the thumb.
                p.Resources["LMargin"] = new Thickness(0, 0, value, 0);
                p.Resources["RMargin"] = new Thickness(value, 0, 0, 0);
            }
        }

        /// <summary>
        /// Get or set the size of thumb.
        /// </summary>
        [Description("Get or set the size of thumb.")]
        public double ThumbSize
        {
            get => (double)GetValue(ThumbSizeProperty);
            set => SetValue(ThumbSizeProperty, value);
        }

        /// <summary>
        /// The default is 10, and the same validation as ThumbSize applies.
        /// </summary>
        public static readonly DependencyProperty TrackHeightProperty =
            DependencyProperty.Register(
                "TrackHeight",
                typeof(double),
                typeof(PlayerSlider),
                new PropertyMetadata(
                    10.0,
                    new PropertyChangedCallback(OnTrackHeightChanged)),
                    new ValidateValueCallback(OnDoubleValidate));

        private static void OnTrackHeightChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var p = d as PlayerSlider;
            if (p != null)
            {
                // The radius is half the height, which fully rounds the outer ends. For height 10
                // the radius is 5, applied to the left track's two left corners and the right
                // track's two right corners.
                var value = (double)e.NewValue / 2;
                p.Resources["TrackHeight"] = e.NewValue;
                p.Resources["LCorner"] = new CornerRadius(value, 0, 0, value);
                p.Resources["RCorner"] = new CornerRadius(0, value, value, 0);
            }
        }

        /// <summary>
        /// Get or set the height of track.
        /// </summary>
        [Description("Get or set the height of track.")]
        public double TrackHeight
        {
            get => (double)GetValue(TrackHeightProperty);
            set => SetValue(TrackHeightProperty, value);
        }

        /// <summary>
        /// Accepts only doubles of at least 0.1. Unboxing any other type, or null, throws, and the
        /// catch turns that into a rejection. NaN is also rejected because any comparison with NaN
        /// is false.
        /// </summary>
        private static bool OnDoubleValidate(object value)
        {
            try
            {
                return (double)value >= 0.1;
            }
            catch
            {
                return false;
            }
        }

        public PlayerSlider()
        {
            InitializeComponent();
        }
    }
}
