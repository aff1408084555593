/*
 * Keeps TAPI line state in three handles that Init fills and Close clears. Init initializes TAPI,
 * opens line device 0, adopts the call when exactly one is found and takes owner privilege on it.
 * SendDigit and Status then act on that call handle. Each instance method returns 0 without native
 * calls when the OS is not Windows CE. GetImsi is static, uses its own SIM handle and shares no
 * state with the line code.
 */
using System;
using System.Runtime.InteropServices;

namespace Velrevik.MobileAssistant
{
    /// <summary>
    ///  Provides access to TAPI-Line
    /// </summary>
    public class Tapi
    {
        private const string TapiDll = "CoreDll.dll";
        private const string SimDll = "CellCore.dll";


        /// <summary>
        /// Placed in the init parameters so that lineInitializeEx reports through an event rather
        /// than a callback window.
        /// </summary>
        private const uint LINEINITIALIZEEXOPTION_USEEVENT = 0x00000002;
        /// <summary>
        /// Low and high are equal, so only a single API version is requested; APIVersion starts at
        /// this value and is passed by reference to lineInitializeEx.
        /// </summary>
        private const uint TAPI_API_LOW_VERSION = 0x00020000;
        private const uint TAPI_API_HIGH_VERSION = 0x00020000;
        private const uint EXT_API_LOW_VERSION = 0x00010000;
        private const uint EXT_API_HIGH_VERSION = 0x00010000;
        private const uint LINECALLPRIVILEGE_OWNER = 0x00000004;
        private const uint LINEMEDIAMODE_INTERACTIVEVOICE = 0x00000004;
        private const uint LINEDIGITMODE_DTMF = 0x00000002;
        private const uint LINECALLSELECT_LINE = 0x00000001;

        /// <summary>
        /// Zero until Init succeeds, and reset to zero by Close. hCall stays zero if Init found no
        /// single call.
        /// </summary>
        private IntPtr hLineApp = IntPtr.Zero;
        private IntPtr hLine = IntPtr.Zero;
        private IntPtr hCall = IntPtr.Zero;

        [DllImport(TapiDll)]
        static extern uint lineInitializeEx(out IntPtr hLineApp, IntPtr hAppHandle, IntPtr lpCallBack, string FriendlyAppName, out uint NumDevices, ref uint APIVersion, ref LineInitializeExParams lineExInitParams);
        [DllImport(TapiDll)]
        static extern uint lineOpen(IntPtr hLineApp, uint dwDeviceID, out IntPtr hLine, uint dwAPIVersion, uint dwExtVersion, IntPtr dwCallbackInstance, uint dwPrivileges, uint dwMediaModes, IntPtr lpCallParams);
        [DllImport(TapiDll)]
        static extern uint lineNegotiateExtVersion(IntPtr hLineApp, uint dwDeviceID, uint dwAPIVersion, uint dwExtLowVersion, uint dwExtHighVersion, out uint dwExtVersion);
        [DllImport(TapiDll)]
        static extern int lineMakeCall(IntPtr hLine, out IntPtr hCall, string DestAddress, uint CountryCode, IntPtr lpCallParams);
        [DllImport(TapiDll)]
        static extern int lineGenerateDigits(IntPtr hCall, uint dwDigitMode, string Digits, uint dwDuration);
        [DllImport(TapiDll)]
        static extern uint lineDrop(IntPtr hCall, string UserInfo, uint dwSize);
        [DllImport(TapiDll)]
        static extern uint lineClose(IntPtr hLine);
        [DllImport(TapiDll)]
        static extern uint lineShutdown(IntPtr hLineApp);
        [DllImport(TapiDll)]
        static extern int lineGetCallStatus(IntPtr hCall, ref LineCallStatus CallStatus);
        [DllImport(TapiDll)]
        static extern int lineGetNewCalls(IntPtr hLineApp, uint dwDeviceID, uint dwSelect, ref LineCallList1 callList1);
        [DllImport(TapiDll)]
        static extern int lineSetCallPrivilege(IntPtr hCall, uint dwCallPrivilege);

        [DllImport(SimDll)]
        static extern uint SimInitialize(uint dwFlags, IntPtr fnCallBack, uint dwParam, out IntPtr hSim);
        [DllImport(SimDll)]
        static extern uint SimReadRecord(IntPtr hSim, uint dwAddress, uint dwRecordType, uint dwIndex, byte[] data, uint cbData, out uint dwBytesRead);
        [DllImport(SimDll)]
        static extern uint SimDeinitialize(IntPtr hSim);


        // Constants pulled from tapi.h for clarity
        [Flags]
        public enum LINECALLSTATE : uint
        {
            /// <summary>
            /// Each state is a separate bit, so Status casts dwCallState directly into this flags
            /// type.
            /// </summary>
            IDLE = 0x00000001,
            OFFERING = 0x00000002,
            ACCEPTED = 0x00000004,
            DIALTONE = 0x00000008,
            DIALING = 0x00000010,
            RINGBACK = 0x00000020,
            BUSY = 0x00000040,
            SPECIALINFO = 0x00000080,
            CONNECTED = 0x00000100,
            PROCEEDING = 0x00000200,
            ONHOLD = 0x00000400,
            CONFERENCED = 0x00000800,
            ONHOLDPENDCONF = 0x00001000,
            ONHOLDPENDTRANSFER = 0x00002000,
            DISCONNECTED = 0x00004000,
            UNKNOWN = 0x00008000
        }

        // Structures redefined for .NET interoperability
        struct LineCallStatus
        {
            /// <summary>
            /// Field order and sizes must match the native structure, since it is filled in place
            /// by lineGetCallStatus.
            /// </summary>
            public uint dwTotalSize;
            public uint dwNeededSize;
            public uint dwUsedSize;
            public uint dwCallState;
            public uint dwCallStateMode;
            public uint dwCallPrivilege;
            public uint dwCallFeatures;
            public uint dwDevSpecificSize;
            public uint dwDevSpecificOffset;
            public uint dwCallFeatures2;
            /// <summary>
            /// Included so that Marshal.SizeOf, and so dwTotalSize, covers the whole native
            /// structure.
            /// </summary>
            SYSTEMTIME tStateEntryTime;
        }
        struct SYSTEMTIME
        {
            // Only pieces we care about
            public Int16 wYear;
            public Int16 wMonth;
            public Int16 wDayOfWeek;
            public Int16 wDay;
            public Int16 wHour;
            public Int16 wMinute;
            public Int16 wSecond;
            public Int16 wMilliseconds;
        }
        struct LineCallList1
        {
            public uint dwTotalSize;
            public uint dwNeededSize;
            public uint dwUsedSize;
            public uint dwCallsNumEntries;
            public uint dwCallsSize;
            public uint dwCallsOffset;
            /// <summary>
            /// A single handle slot after the fixed header, which gives the API room for exactly
            /// one call; Init only uses it when one entry is reported.
            /// </summary>
            public IntPtr hCall1;
        }
        struct LineInitializeExParams
        {
            public uint dwTotalSize;
            public uint dwNeededSize;
            public uint dwUsedSize;
            public uint dwOptions;
            public IntPtr hEvent;
            public uint dwCompletionKey;
        }


        /// <summary>
        /// No native resources are acquired here; Init must be called before SendDigit, Status or
        /// Close.
        /// </summary>
        public Tapi()
        {
        }

        public uint Init()
        {
            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                return 0;

            LineInitializeExParams lineExInitParams = new LineInitializeExParams();
            // TAPI reads dwTotalSize to learn how much of the structure it may fill.
            lineExInitParams.dwTotalSize = (uint)Marshal.SizeOf(lineExInitParams);
            lineExInitParams.dwOptions = LINEINITIALIZEEXOPTION_USEEVENT;
            LineCallList1 lineCallList = new LineCallList1();
            uint NumDevs;
            uint APIVersion = TAPI_API_LOW_VERSION;

            // Calling lineInitialize in overlapped mode only; you can use Events (make it a WaitHandle), which would be the most efficient
            // If you were to use callbacks, then use LINEINITIALIZEEXOPTION_USECALLBACK which is preferable in this context
            uint ClientReturn = lineInitializeEx(out hLineApp, IntPtr.Zero, IntPtr.Zero, null, out NumDevs, ref APIVersion, ref lineExInitParams);

            // Any nonzero TAPI error code is returned unchanged; 0 means success.
            if (ClientReturn != 0)
                return ClientReturn;

            // Opens device 0 with owner privilege for interactive voice, using the version
            // returned by lineInitializeEx.
            ClientReturn = lineOpen(hLineApp, 0, out hLine, APIVersion, 0, IntPtr.Zero, LINECALLPRIVILEGE_OWNER, LINEMEDIAMODE_INTERACTIVEVOICE, IntPtr.Zero);
            if (ClientReturn != 0)
                return ClientReturn;

            lineCallList.dwTotalSize = (uint)Marshal.SizeOf(lineCallList);
            ClientReturn = (uint)lineGetNewCalls(hLine, 0, LINECALLSELECT_LINE, ref lineCallList);
            // When the call succeeds but reports zero calls or more than one, the else branch
            // returns 0, so Init reports success while hCall stays zero.
            if (ClientReturn == 0 && lineCallList.dwCallsNumEntries == 1)
            {
                hCall = lineCallList.hCall1;

                ClientReturn = (uint)lineSetCallPrivilege(hCall, LINECALLPRIVILEGE_OWNER);
            }
            else
                return ClientReturn;

            // Negotiate extended version for extended error information code
            return lineNegotiateExtVersion(hLineApp, 0, APIVersion, EXT_API_LOW_VERSION, EXT_API_HIGH_VERSION, out APIVersion);

        }

        public int SendDigit(string digit)
        {
            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                return 0;

            // The whole string is sent as DTMF tones on the call adopted by Init, with a duration
            // of 0.
            return lineGenerateDigits(hCall, LINEDIGITMODE_DTMF, digit, 0);
        }

        public uint Close()
        {
            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                return 0;

            // The call is dropped before the line is closed and TAPI is shut down. The value
            // returned is the lineClose result.
            uint ret = lineDrop(hCall, null, 0);

            hCall = IntPtr.Zero;
            ret = lineClose(hLine);
            hLine = IntPtr.Zero;
            lineShutdown(hLineApp);
            hLineApp = IntPtr.Zero;

            return ret;
        }

        public LINECALLSTATE Status()
        {
            // 0 carries no state bit, so callers off Windows CE see no flags set.
            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                return 0;

            // Get Status of Call
            LineCallStatus callStatus = new LineCallStatus();
            callStatus.dwTotalSize = (uint)Marshal.SizeOf(callStatus);

            // If the status query fails, for example on a zero hCall, IDLE is reported.
            if (lineGetCallStatus(hCall, ref callStatus) == 0)
                return (LINECALLSTATE)callStatus.dwCallState;
            else
                return LINECALLSTATE.IDLE;
        }

        public static byte[] GetImsi()
        {
            // The 9-byte buffer is returned even if the SIM cannot be opened, in which case every
            // byte is zero.
            byte[] data = new byte[9];
            IntPtr hSim;
            if (SimInitialize(0, IntPtr.Zero, 0, out hSim) == 0)
            {
                uint bytesRead;
                // Bytes the read does not write stay zero, and the handle is released directly
                // afterwards.
                SimReadRecord(hSim, 0x6F07, 1, 0, data, (uint)data.Length, out bytesRead);
                SimDeinitialize(hSim);
            }

            return data;
        }
    }
}
