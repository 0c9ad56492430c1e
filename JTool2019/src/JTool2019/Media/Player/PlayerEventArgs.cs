namespace JTool.Media
{
    /// <summary>
    /// 当 Player 发生错误时收到的事件参数。
    /// </summary>
    public class ErrorEventArgs : System.EventArgs
    {
        /// <summary>
        /// 发生错误的错误代码。
        /// </summary>
        public int ID { get; protected set; }
        /// <summary>
        /// 发生错误的错误消息。
        /// </summary>
        public string Message { get; protected set; }

        /// <summary>
        /// 使用已经定义好的错误码和错误信息构造函数。
        /// </summary>
        public ErrorEventArgs(int ID, string message)
        {
            // The parameter shares its name with the property, so the this. qualifier is what
            // makes the assignment reach the property instead of the parameter.
            this.ID = ID;
            this.Message = message;
        }
    }

    /// <summary>
    /// 当 Player 的播放状态改变时收到的事件参数。
    /// </summary>
    public class StateChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// 播放器的上一个状态。
        /// </summary>
        public PlayerState LastState { get; protected set; }
        /// <summary>
        /// 播放器的当前状态。
        /// </summary>
        public PlayerState State { get; protected set; }

        /// <summary>
        /// 使用已经定义好的上一个状态和当前状态值构造函数。
        /// </summary>
        public StateChangedEventArgs(PlayerState last, PlayerState state)
        {
            // Both states are fixed when the event is raised. Only subclasses can reach the
            // protected setters, so handlers see the transition exactly as it was reported.
            this.LastState = last;
            this.State = state;
        }
    }
}

namespace JTool.Media
{
    /// <summary>
    /// 处理 Player 的 Error 事件的方法。
    /// </summary>
    public delegate void PlayerErrorHandler(object sender, ErrorEventArgs e);

    /// <summary>
    /// 处理 Player 的 StateChanged 事件的方法。
    /// </summary>
    public delegate void PlayerStateChangedHandler(object sender, StateChangedEventArgs e);
}
