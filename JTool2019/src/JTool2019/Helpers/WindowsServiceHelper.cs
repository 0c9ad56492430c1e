/*
 * Wraps the Windows service control manager API in advapi32 to install, delete, start, stop and
 * query services by name. Install opens the manager with create rights and registers a service
 * that runs in its own process. The other operations go through WithService, which opens the
 * manager with connect rights only and opens the named service with just the access that operation
 * needs. It then runs a delegate on the service handle and closes both handles in finally blocks.
 * Failures come back as false, or for GetState as Undefined or NotExisted.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Principal;

namespace JTool.Helpers
{
    #region Enum WindowsServiceHelper
    #region Enum WindowsServiceStartType
    /// <summary>
    /// These values are passed straight to CreateService as the start type, so each must keep its
    /// Win32 number.
    /// </summary>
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
    /// <summary>
    /// Values 1 to 7 are the Win32 service states, read directly out of the status structure.
    /// Undefined and NotExisted lie outside that range and are produced only by GetState itself.
    /// </summary>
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
    /// <summary>
    /// Chooses the account that Install hands to CreateService. Other keeps the caller's account
    /// and password as given.
    /// </summary>
    public enum WindowsServiceOwner
    {
        Other,
        LocalService,
        LocalSystem,
        NetworkService,
    }
    #endregion Enum WindowsServiceOwner
    #endregion Enum WindowsServiceHelper

    /// <summary>
    /// Installs, uninstalls, starts and stops Windows services through the service control manager.
    /// </summary>
    public static class WindowsServiceHelper
    {
        #region Native
        /// <summary>
        /// Access rights and control codes from the Win32 service API. Each operation requests only
        /// the right it actually uses.
        /// </summary>
        private const uint SC_MANAGER_CONNECT = 0x0001;
        private const uint SC_MANAGER_CREATE_SERVICE = 0x0002;
        private const uint SERVICE_QUERY_STATUS = 0x0004;
        private const uint SERVICE_START = 0x0010;
        private const uint SERVICE_STOP = 0x0020;
        private const uint DELETE = 0x00010000;
        /// <summary>
        /// Service type for an executable that runs as the only service in its process.
        /// </summary>
        private const uint SERVICE_WIN32_OWN_PROCESS = 0x00000010;
        private const uint SERVICE_ERROR_NORMAL = 0x00000001;
        private const uint SERVICE_CONTROL_STOP = 0x00000001;
        /// <summary>
        /// The one last-error code that GetState turns into NotExisted instead of Undefined.
        /// </summary>
        private const int ERROR_SERVICE_DOES_NOT_EXIST = 1060;

        /// <summary>
        /// Mirrors the native service status layout field for field. CurrentState is typed as
        /// WindowsServiceState, so the native state number reads straight into the enum.
        /// </summary>
        private struct ServiceStatus
        {
            public uint ServiceType;
            public WindowsServiceState CurrentState;
            public uint ControlsAccepted;
            public uint Win32ExitCode;
            public uint ServiceSpecificExitCode;
            public uint CheckPoint;
            public uint WaitHint;
        }

        /// <summary>
        /// A null machine name and a null database name mean the local machine's default service
        /// database. Zero is returned on failure.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr OpenSCManager(string machineName, string databaseName, uint access);

        /// <summary>
        /// Returns the new service's handle, or zero on failure with the reason in the thread's
        /// last error.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateService(IntPtr manager, string serviceName, string displayName, uint access, uint serviceType,
            WindowsServiceStartType startType, uint errorControl, string binaryPath, string loadOrderGroup, IntPtr tagId,
            string dependencies, string account, string password);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr OpenService(IntPtr manager, string serviceName, uint access);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteService(IntPtr service);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool StartService(IntPtr service, int argumentCount, string[] arguments);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool ControlService(IntPtr service, uint control, ref ServiceStatus status);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool QueryServiceStatus(IntPtr service, ref ServiceStatus status);

        /// <summary>
        /// Every handle opened in this class is released through this call inside a finally block,
        /// so early returns still close it.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool CloseServiceHandle(IntPtr handle);
        #endregion Native

        /// <summary>
        /// Install a service which runs the executable in its own process.
        /// </summary>
        /// <param name="account">The account which runs the service, when the owner is <see cref="WindowsServiceOwner.Other"/>.</param>
        /// <param name="password">The password of the account, when the owner is <see cref="WindowsServiceOwner.Other"/>.</param>
        public static bool Install(string name, string displayName, string path, WindowsServiceStartType startType,
            WindowsServiceOwner owner, string account = null, string password = null)
        {
            // The built-in service accounts take no password, so any supplied password is dropped.
            // For LocalSystem both values are null, and CreateService then runs the service as
            // LocalSystem. Other leaves the caller's values untouched.
            switch (owner)
            {
                case WindowsServiceOwner.LocalService:
                    account = @"NT AUTHORITY\LocalService";
                    password = null;
                    break;
                case WindowsServiceOwner.NetworkService:
                    account = @"NT AUTHORITY\NetworkService";
                    password = null;
                    break;
                case WindowsServiceOwner.LocalSystem:
                    account = password = null;
                    break;
            }

            // Creating a service needs create rights on the manager. WithService needs only
            // connect rights.
            var manager = OpenSCManager(null, null, SC_MANAGER_CREATE_SERVICE);
            if (manager == IntPtr.Zero) return false;
            try
            {
                // The handle is opened with query rights only because it is closed straight away.
                // Install reports only whether the service was created, not its state.
                var service = CreateService(manager, name, displayName, SERVICE_QUERY_STATUS, SERVICE_WIN32_OWN_PROCESS,
                    startType, SERVICE_ERROR_NORMAL, path, null, IntPtr.Zero, null, account, password);
                // Zero means creation failed, for example because the name is already in use. The
                // finally block still closes the manager.
                if (service == IntPtr.Zero) return false;
                CloseServiceHandle(service);
                return true;
            }
            finally
            {
                CloseServiceHandle(manager);
            }
        }

        /// <summary>
        /// Uninstall a service.
        /// </summary>
        public static bool Uninstall(string name) => WithService(name, DELETE, DeleteService, out _);

        /// <summary>
        /// Start a service.
        /// </summary>
        public static bool Start(string name) => WithService(name, SERVICE_START, s => StartService(s, 0, null), out _);

        /// <summary>
        /// Stop a service.
        /// </summary>
        public static bool Stop(string name)
        {
            // Stop captures this local in the lambda, so ControlService can fill it. Its contents
            // are then discarded, and Stop reports only whether the stop control was accepted.
            var status = new ServiceStatus();
            return WithService(name, SERVICE_STOP, s => ControlService(s, SERVICE_CONTROL_STOP, ref status), out _);
        }

        /// <summary>
        /// Get the state of a service.
        /// </summary>
        public static WindowsServiceState GetState(string name)
        {
            // The lambda captures this local, so QueryServiceStatus writes into it, and
            // CurrentState can be read after WithService returns.
            var status = new ServiceStatus();

            if (WithService(name, SERVICE_QUERY_STATUS, s => QueryServiceStatus(s, ref status), out var error))
                return status.CurrentState;

            // Only a failed OpenService sets error. If the manager fails to open or
            // QueryServiceStatus fails, error stays 0 and the result is Undefined.
            return error == ERROR_SERVICE_DOES_NOT_EXIST ? WindowsServiceState.NotExisted : WindowsServiceState.Undefined;
        }

        // Open the service with the access it needs, run the action on it and close it again.
        private static bool WithService(string name, uint access, Func<IntPtr, bool> action, out int error)
        {
            // Set to 0 first, so callers see 0 for every failure except OpenService.
            error = 0;
            var manager = OpenSCManager(null, null, SC_MANAGER_CONNECT);
            if (manager == IntPtr.Zero) return false;
            try
            {
                // OpenService fails both when the service does not exist and when the caller lacks
                // the requested access. The last error tells the two apart.
                var service = OpenService(manager, name, access);
                if (service == IntPtr.Zero)
                {
                    // The error is read at once, before CloseServiceHandle or any other native
                    // call can overwrite the thread's last error. SetLastError on the import makes
                    // the value available here.
                    error = Marshal.GetLastWin32Error();
                    return false;
                }
                try
                {
                    // The delegate's result becomes WithService's result. The inner finally closes
                    // the service handle before the outer one closes the manager.
                    return action(service);
                }
                finally
                {
                    CloseServiceHandle(service);
                }
            }
            finally
            {
                CloseServiceHandle(manager);
            }
        }
    }
}
