/*
 * Implements Player on top of the WPF MediaPlayer, forwarding each internal operation to it and
 * turning any exception into a false or -1 result. Opening behaves synchronously: InternalOpen
 * sets _waitOpen, starts the open and pumps events until the MediaOpened or MediaFailed handler
 * clears the flag. MediaFailed moves the player to Error and raises Error. MediaEnded rewinds the
 * media and reports completion, which sets the state to Stopped.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace JTool.Media
{
    public class WindowsMediaPlayer : Player
    {
        /// <summary>
        /// Windows Media Player。
        /// </summary>
        protected MediaPlayer _wmp;

        /// <summary>
        /// True only while InternalOpen waits for MediaOpened or MediaFailed.
        /// </summary>
        protected bool _waitOpen;

        public WindowsMediaPlayer()
        {
            InitializeMediaPlayer();
        }

        private void InitializeMediaPlayer()
        {
            _wmp = new MediaPlayer();
            _wmp.MediaOpened += (t, e) =>
            {
                _waitOpen = false;
            };
            _wmp.MediaFailed += (t, e) =>
            {
                if (_waitOpen) _waitOpen = false;
                ChangeState(PlayerState.Error);
                OnError(new ErrorEventArgs(-1, e.ErrorException.Message));
            };
            // At the end of the media the player is stopped and rewound, so a later Play starts
            // from the beginning.
            _wmp.MediaEnded += (t, e) =>
            {
                _wmp.Stop();
                SetPosition(0);
                OnPlaybackCompleted(new EventArgs());
            };
        }

        /// <summary>
        /// The null check makes a second call do nothing once _wmp has been cleared.
        /// </summary>
        public override void Dispose()
        {
            if (_wmp != null)
            {
                InternalClose();
                _wmp = null;
            }
        }

        protected override int GetLength()
        {
            try
            {
                // NaturalDuration has no TimeSpan until the media's duration is known, so this
                // throws early on and -1 is returned, which Player does not cache.
                return (int)_wmp.NaturalDuration.TimeSpan.TotalMilliseconds;
            }
            catch
            {
                return -1;
            }
        }

        protected override int GetPosition()
        {
            try
            {
                return (int)_wmp.Position.TotalMilliseconds;
            }
            catch
            {
                return -1;
            }
        }

        protected override bool InternalClose()
        {
            try
            {
                _wmp.Close();
            }
            catch
            {
                return false;
            }
            // Close counts as successful only if the source is gone afterwards.
            return _wmp.Source == null;
        }

        protected override bool InternalOpen(string path)
        {
            try
            {
                _waitOpen = true;
                // The state is Loading before the open starts. If opening then fails without
                // MediaFailed being raised, the state stays Loading.
                ChangeState(PlayerState.Loading);
                // A relative or malformed path makes new Uri throw, and the catch turns that into
                // false.
                _wmp.Open(new Uri(path));

                while (_waitOpen) ApplicationExtension.DoEvents();

                // The wait loop above ends only when a handler clears the flag, so those handlers
                // have to run during the DoEvents calls. Success also requires that MediaFailed
                // did not set the Error state.
                return _wmp.Source != null && State != PlayerState.Error;
            }
            catch
            {
                return false;
            }
            finally { _waitOpen = false; }
        }

        protected override bool InternalPause()
        {
            // Media that cannot pause returns false without Pause being called.
            if (!_wmp.CanPause) return false;
            try
            {
                _wmp.Pause();
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected override bool InternalPlay()
        {
            try
            {
                _wmp.Play();
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected override bool InternalStop()
        {
            try
            {
                _wmp.Stop();
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected override bool SetBalance(float balance)
        {
            try
            {
                _wmp.Balance = balance;
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected override bool SetPosition(int pos)
        {
            try
            {
                _wmp.Position = TimeSpan.FromMilliseconds(pos);
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected override bool SetSpeed(float speed)
        {
            try
            {
                _wmp.SpeedRatio = speed;
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected override bool SetVolume(float vol)
        {
            try
            {
                _wmp.Volume = vol;
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}
