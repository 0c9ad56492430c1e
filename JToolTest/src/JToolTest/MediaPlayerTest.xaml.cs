/*
 * Drives a JTool Player from a test window. A WindowsMediaPlayer is created on demand and opens a
 * chosen file, and sliders push speed, volume, balance and position into it. A 100 ms
 * DispatcherTimer runs only while the player reports Playing, and copies the player's position
 * back into the playback slider. Each handler does nothing until a player exists.
 */
using JTool.Media;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace JToolTest
{
    /// <summary>
    /// MediaPlayerTest.xaml 的交互逻辑
    /// </summary>
    public partial class MediaPlayerTest : Window
    {
        Player _player;
        DispatcherTimer _timer;
        /// <summary>
        /// True only while the timer writes the slider, so Playback_ValueChanged can tell a
        /// progress update from a user seek.
        /// </summary>
        bool _ticking;

        public MediaPlayerTest()
        {
            InitializeComponent();
            _timer = new DispatcherTimer(DispatcherPriority.Normal) { Interval = TimeSpan.FromMilliseconds(100) };
            _timer.Tick += (t, e) => { _ticking = true; if (_player is not null) playback.Value = _player.Position; _ticking = false; };
        }

        private void Wmp_Click(object sender, RoutedEventArgs e)
        {
            // The previous player is disposed, so each click replaces the player rather than
            // adding another one, and the new handlers attach only to the new instance.
            _player?.Dispose();
            _player = new WindowsMediaPlayer();
            _player.StateChanged += _player_StateChanged;
            _player.Error += (t, ex) => { state.Content = ex.Message; };
            _player.PlaybackCompleted += (t, ex) => { if (loop.IsChecked.Value) _player.Play(); };
        }

        private void _player_StateChanged(object sender, StateChangedEventArgs e)
        {
            state.Content = e.State.ToString();
            // The timer runs only in the Playing state, so pausing or stopping freezes the slider
            // where it was.
            if (e.State == PlayerState.Playing) _timer.Start();
            else _timer.Stop();
        }

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            var open = new OpenFileDialog { Filter = "Media|*.mp3;*.wav;*.mid" };
            if (open.ShowDialog(this).Value) path.Text = open.FileName;
        }

        private void Open_Click(object sender, RoutedEventArgs e)
        {
            if (path.Text.Length > 0 && _player is not null && _player.Open(path.Text)) playback.Maximum = _player.Length;
        }

        private void Play_Click(object sender, RoutedEventArgs e) => _player?.Play();
        private void Pause_Click(object sender, RoutedEventArgs e) => _player?.Pause();
        private void Stop_Click(object sender, RoutedEventArgs e) => _player?.Stop();
        private void Close_Click(object sender, RoutedEventArgs e) => _player?.Close();

        private void Speed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_player is not null) _player.Speed = (float)speed.Value;
        }

        private void Volume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_player is not null) _player.Volume = (float)volume.Value;
        }

        private void Balance_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_player is not null) _player.Balance = (float)balance.Value;
        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            // Setting these sliders raises their ValueChanged handlers, which forward 1, 1 and 0
            // to the player.
            if (_player is not null)
            {
                speed.Value = 1;
                volume.Value = 1;
                balance.Value = 0;
            }
        }

        private void Playback_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // This is skipped during timer updates, so the player is not seeked back to the
            // position it just reported. The double is truncated, so 1234.7 becomes 1234.
            if (!_ticking && _player is not null) _player.Position = (int)playback.Value;
        }
    }
}
