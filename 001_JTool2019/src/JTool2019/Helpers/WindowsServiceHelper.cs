using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Principal;

namespace JTool.Helpers
{
    #region Enum WindowsServiceHelper
    #region Enum WindowsServiceStartType
    public enum WindowsServiceStartType : UInt32
    {
        Boot = 0x00000000,
        System = 0x00000001,
        Auto = 0x00000002,
        Demand = 0x00000003,
        Disabled = 0x00000004,
    }
    #endregion Enum WindowsServiceStartType

    #region Enum WindowsServiceState
    public enum WindowsServiceState : UInt32
    {
        /// <summary>
        /// Failed to get the state of service.
        /// </summary>
        Undefined = 0x00000000,

        /// <summary>
        /// SERVICE_STOPPED
        /// The service is not running.
        /// </summary>
        Stopped = 0x00000001,

        /// <summary>
        /// SERVICE_START_PENDING
        /// The service is starting.
        /// </summary>
        Starting = 0x00000002,

        /// <summary>
        /// SERVICE_STOP_PENDING
        /// The service is stopping.
        /// </summary>
        Stopping = 0x00000003,

        /// <summary>
        /// SERVICE_RUNNING
        /// The service is running.
        /// </summary>
        Running = 0x00000004,

        /// <summary>
        /// SERVICE_CONTINUE_PENDING
        /// The service continue is pending.
        /// </summary>
        Continuing = 0x00000005,

        /// <summary>
        /// SERVICE_PAUSE_PENDING
        /// The service pause is pending.
        /// </summary>
        Pausing = 0x00000006,

        /// <summary>
        /// SERVICE_PAUSED
        /// The service is paused.
        /// </summary>
        Paused = 0x00000007,

        /// <summary>
        /// Application defined, target service not found.
        /// </summary>
        NotExisted = 0x00001000
    }
    #endregion Enum WindowsServiceState

    #region Enum WindowsServiceOwner
    public enum WindowsServiceOwner
    {
        Other,
        LocalService,
        LocalSystem,
        NetworkService,
    }
    #endregion Enum WindowsServiceOwner
    #endregion Enum WindowsServiceHelper
}
