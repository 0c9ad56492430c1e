/*
 * Base class for media players. It holds the playback state machine, the cached length and the
 * clamped balance, speed and volume, and leaves device work to the abstract Internal and Get/Set
 * members. Open, Play, Pause, Stop and Close check State, call the matching internal operation and
 * change state only when that operation reports success. Every state change goes through
 * ChangeState, which raises StateChanged. The usual path is NoMedia to Stopped through Open,
 * Stopped or Paused to Playing through Play, back to Stopped through Stop or the end of playback,
 * and NoMedia again through Close.
 */
using System;

namespace JTool.Media
{
    /// <summary>
    /// 播放器类，定义了基本的播放方法。
    /// </summary>
    public abstract class Player : IDisposable
    {
        /// <summary>
        /// 歌曲时间的默认显示格式。
        /// </summary>
        private const string DEF_TIME_FMT = @"{0:0}:{1:00}:{2:00}.{3:000}";

        /// <summary>
        /// -1 marks the length as not yet fetched; Length fills it lazily and Close resets it.
        /// </summary>
        private int _length = -1;
        private float _balance;
        private float _speed = 1;
        private float _volume = 1;

        #region Abstract Method
        //打开操作。
        protected abstract bool InternalOpen(string path);
        //关闭操作。
        protected abstract bool InternalClose();
        //播放操作。
        protected abstract bool InternalPlay();
        //停止操作。
        protected abstract bool InternalStop();
        //暂停操作。
        protected abstract bool InternalPause();

        //释放资源。
        public abstract void Dispose();
        //获取长度。
        protected abstract int GetLength();
        //获取播放位置。
        protected abstract int GetPosition();
        //设置播放平衡度。
        protected abstract bool SetBalance(float balance);
        //设置播放位置。
        protected abstract bool SetPosition(int pos);
        //设置播放速度。
        protected abstract bool SetSpeed(float speed);
        //设置播放音量。
        protected abstract bool SetVolume(float vol);
        #endregion

        #region Event
        /// <summary>
        /// 当播放器发生错误时发生。
        /// </summary>
        public event PlayerErrorHandler Error;

        /// <summary>
        /// 当播放器发生错误时发生。
        /// </summary>
        /// <param name="e">事件参数。</param>
        protected void OnError(ErrorEventArgs e)
        {
            Error?.Invoke(this, e);
        }

        /// <summary>
        /// 当播放器结束播放时候发生。
        /// </summary>
        public event EventHandler PlaybackCompleted;

        /// <summary>
        /// 当播放器结束播放时候发生。
        /// </summary>
        /// <param name="e">事件参数。</param>
        protected virtual void OnPlaybackCompleted(EventArgs e)
        {
            // The state becomes Stopped before handlers run, so handlers see a stopped player.
            ChangeState(PlayerState.Stopped);
            PlaybackCompleted?.Invoke(this, e);
        }

        /// <summary>
        /// 当播放器播放状态发生改变时发生。
        /// </summary>
        public event PlayerStateChangedHandler StateChanged;

        /// <summary>
        /// 当播放器播放状态发生改变时发生。
        /// </summary>
        /// <param name="e">事件参数。</param>
        protected virtual void OnStateChanged(StateChangedEventArgs e)
        {
            StateChanged?.Invoke(this, e);
        }
        #endregion

        /// <summary>
        /// 指示播放器上一个锁定状态的值。
        /// </summary>
        public PlayerState PreviousState { get; private set; } = PlayerState.NoMedia;

        /// <summary>
        /// 播放器当前状态。
        /// </summary>
        public PlayerState State { get; private set; } = PlayerState.NoMedia;

        /// <summary>
        /// 平衡度，用于指定左右声道的声音差，-1 ~ +1。
        /// </summary>
        public float Balance
        {
            get => _balance;
            set
            {
                // Values outside -1..1 are clamped. The field changes only when the subclass
                // accepts the value, so it keeps the last accepted balance.
                if (value > 1)
                    value = 1;
                else if (value < -1)
                    value = -1;

                if (SetBalance(value))
                    _balance = value;
            }
        }

        /// <summary>
        /// 表示音乐长度，单位为ms。
        /// </summary>
        public int Length
        {
            get
            {
                // A negative result is not cached, so an unknown length is queried again on every
                // read.
                if (_length < 0)
                    _length = GetLength();
                return _length;
            }
        }

        /// <summary>
        /// 表示格式化后的音乐长度。
        /// </summary>
        public string LengthString => TimeToString(Length);        

        /// <summary>
        /// 当前播放的文件路径。
        /// </summary>
        public string Path { get; protected set; }

        /// <summary>
        /// 获取或设置播放起始位置，单位为ms。
        /// </summary>
        public int Position
        {
            get => GetPosition();
            set
            {
                // The target is clamped to 0..Length, so while Length is still -1 every
                // non-negative value becomes -1. After a successful seek during playback,
                // InternalPlay is called again to continue.
                if (value < 0)
                    value = 0;
                else if (value > Length)
                    value = Length;

                if (SetPosition(value) && State == PlayerState.Playing)
                    InternalPlay();
            }
        }

        /// <summary>
        /// 表示格式化后的当前播放的位置。
        /// </summary>
        public string PositionString => TimeToString(GetPosition());

        /// <summary>
        /// 获取或设置播放速度，(0.1 ~ 2 均可)。
        /// </summary>
        public float Speed
        {
            get => _speed;
            set
            {
                // The value is clamped to 0.1..2 and stored only after SetSpeed accepts it; for
                // example, 3 becomes 2 and 0 becomes 0.1.
                if (value > 2)
                    value = 2;
                else if (value < 0.1f)
                    value = 0.1f;

                if (SetSpeed(value))
                    _speed = value;
            }
        }

        /// <summary>
        /// 获取或设置时间的格式。
        /// </summary>
        private string _timeFormat = DEF_TIME_FMT;
        public string TimeFormat
        {
            get => _timeFormat;
            set
            {
                // Null restores the default. Any format must take four arguments: hours, minutes,
                // seconds and milliseconds, in that order.
                if (value == null)
                    value = DEF_TIME_FMT;
                _timeFormat = value;
            }
        }

        /// <summary>
        /// 获取或设置播放音量，(0 ~ 1 均可)。
        /// </summary>
        public float Volume
        {
            get => _volume;
            set
            {
                // The value is clamped to 0..1 and stored only after SetVolume accepts it.
                if (value > 1)
                    value = 1;
                else if (value < 0)
                    value = 0;

                if (SetVolume(value))
                    _volume = value;
            }
        }

        //打开文件。
        public bool Open(string file)
        {
            // Only a player with no media can open a file, so a second file needs Close first. A
            // null or empty path fails without calling InternalOpen.
            if (State != PlayerState.NoMedia || file == null || file.Length == 0)
                return false;

            if (InternalOpen(file))
            {
                Path = file;
                ChangeState(PlayerState.Stopped);
                return true;
            }
            return false;
        }

        //关闭文件。
        public bool Close()
        {
            // Playing or paused media is stopped first; if that stop fails, the state check below
            // makes Close return false.
            if (State == PlayerState.Playing || State == PlayerState.Paused)
                Stop();

            // Closing is allowed from Stopped or from Error, so a failed player can still return
            // to NoMedia.
            if (State != PlayerState.Stopped && State != PlayerState.Error)
                return false;

            if (InternalClose())
            {
                _length = -1;
                ChangeState(PlayerState.NoMedia);
                return true;
            }
            return false;
        }

        //播放文件。
        public bool Play()
        {
            if (State != PlayerState.Stopped && State != PlayerState.Paused)
                return false;

            // The last accepted balance, speed and volume are pushed again before each play; their
            // results are not checked.
            SetBalance(_balance);
            SetSpeed(_speed);
            SetVolume(_volume);

            if (InternalPlay())
            {
                ChangeState(PlayerState.Playing);
                return true;
            }
            return false;
        }

        //停止播放。
        public bool Stop()
        {
            if (State != PlayerState.Playing && State != PlayerState.Paused)
                return false;

            if (InternalStop())
            {
                // After a successful stop the position is rewound to 0, so the next Play starts
                // from the beginning.
                SetPosition(0);
                ChangeState(PlayerState.Stopped);
                return true;
            }
            return false;
        }

        //暂停播放。
        public bool Pause()
        {
            if (State != PlayerState.Playing)
                return false;

            if (InternalPause())
            {
                ChangeState(PlayerState.Paused);
                return true;
            }
            return false;
        }

        //检查播放器的状态是否发生变化，并触发相关事件。
        protected void ChangeState(PlayerState state)
        {
            // Setting the current state again raises no event and leaves PreviousState untouched.
            if (state == State)
                return;

            PreviousState = State;
            State = state;
            OnStateChanged(new StateChangedEventArgs(PreviousState, State));
        }

        //将毫秒形式的时长值转化为字符串值。
        private string TimeToString(int ms)
        {
            // Integer division splits the milliseconds into hours, minutes, seconds and
            // milliseconds. For example, 3723456 gives 1, 2, 3 and 456, shown as 1:02:03.456 with
            // the default format, while -1 gives 0, 0, 0 and -1, shown as 0:00:00.-001.
            return string.Format(_timeFormat, ms /
                1000 / 60 / 60, ms / 1000 / 60 % 60, ms /
                1000 % 60, ms % 1000);
        }
    }
}
