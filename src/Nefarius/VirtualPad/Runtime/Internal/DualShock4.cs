/*
 * Declares the native calls that drive a virtual DualShock 4 pad through
 * NefariusVirtualPadRuntime, along with its report size, two subtypes, button, special-button and
 * D-pad codes and a lightbar color layout. Create returns a handle that every other function takes
 * as its first argument. Input goes out via ReportSubmit, and feedback is either polled with
 * FeedbackGet or pushed to a callback registered with FeedbackRegister.
 */
using System;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using static Nefarius.VirtualPad.Runtime.Internal.NefariusVirtualPadRuntime;

namespace Nefarius.VirtualPad.Runtime.Internal
{
    internal class DualShock4
    {
        /// <summary>
        /// subType picks VIRTUAL_DS4_DEVSUBTYPE_REV1 or REV2, the two revisions defined below.
        /// </summary>
        [DllImport("NefariusVirtualPadRuntime", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern VPADAPI_ERROR VPadRuntimeDualShock4DeviceCreate([In] uint subType,
            out IntPtr deviceHandle);

        [DllImport("NefariusVirtualPadRuntime", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern VPADAPI_ERROR VPadRuntimeDualShock4DeviceDestroy([In] IntPtr deviceHandle);

        /// <summary>
        /// bufferLength isn't read from the array, so keep it within buffer.Length; a full report
        /// is VIRTUAL_DS4_INPUT_REPORT_SIZE, 64 bytes.
        /// </summary>
        [DllImport("NefariusVirtualPadRuntime", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern VPADAPI_ERROR VPadRuntimeDualShock4DeviceReportSubmit([In] IntPtr deviceHandle,
            [In] byte[] buffer, [In] uint bufferLength);

        [DllImport("NefariusVirtualPadRuntime", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern unsafe VPADAPI_ERROR VPadRuntimeDualShock4DeviceReportSubmit([In] IntPtr deviceHandle,
            [In] byte* buffer, [In] uint bufferLength);

        [DllImport("NefariusVirtualPadRuntime", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern VPADAPI_ERROR VPadRuntimeDualShock4DeviceFeedbackGet([In] IntPtr deviceHandle,
            [In] [Out] byte[] buffer, [In] uint bufferLength, out uint bytesRead);

        /// <summary>
        /// Keep a reference to the feedback delegate until unregistering; the marshaled function
        /// pointer does not root it, so a collected delegate would crash native callbacks.
        /// </summary>
        [DllImport("NefariusVirtualPadRuntime", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern VPADAPI_ERROR VPadRuntimeDualShock4DeviceFeedbackRegister([In] IntPtr deviceHandle,
            [In] DualShock4ControllerFeedback feedback, [In] IntPtr context);

        [DllImport("NefariusVirtualPadRuntime", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern VPADAPI_ERROR VPadRuntimeDualShock4DeviceFeedbackUnregister([In] IntPtr deviceHandle);

        internal const uint VIRTUAL_DS4_INPUT_REPORT_SIZE = 64;
        internal const uint VIRTUAL_DS4_DEVSUBTYPE_REV1 = 1;
        internal const uint VIRTUAL_DS4_DEVSUBTYPE_REV2 = 2;

        [UnmanagedFunctionPointer(CallingConvention.StdCall, SetLastError = true)]
        internal delegate void DualShock4ControllerFeedback([In] IntPtr deviceHandle, [In] VPADAPI_ERROR error,
            [In] WIN32_ERROR errorCode, [In] bool unsubscribed, [In] IntPtr buffer,
            [In] uint bufferLength, [In] IntPtr context);

        /// <summary>
        /// Single-bit values fitting in 16 bits, ORed together, e.g. Triangle | Square = 0x90; PS
        /// and TouchPad live separately in DS4_SPECIAL_BUTTONS.
        /// </summary>
        internal enum DS4_BUTTONS
        {
            DS4ButtonThumbRight = 0x8000,
            DS4ButtonThumbLeft = 0x4000,
            DS4ButtonOptions = 0x2000,
            DS4ButtonShare = 0x1000,
            DS4ButtonTriggerRight = 0x800,
            DS4ButtonTriggerLeft = 0x400,
            DS4ButtonShoulderRight = 0x200,
            DS4ButtonShoulderLeft = 0x100,
            DS4ButtonTriangle = 0x80,
            DS4ButtonCircle = 0x40,
            DS4ButtonCross = 0x20,
            DS4ButtonSquare = 0x10
        }

        /// <summary>
        /// One value, not flags: 0 is North, each step turns 45 degrees clockwise, and 8 means
        /// released.
        /// </summary>
        internal enum DS4_DPAD_DIRECTIONS
        {
            DS4ButtonDPadNone = 8,
            DS4ButtonDPadNorthWest = 7,
            DS4ButtonDPadWest = 6,
            DS4ButtonDPadSouthWest = 5,
            DS4ButtonDPadSouth = 4,
            DS4ButtonDPadSouthEast = 3,
            DS4ButtonDPadEast = 2,
            DS4ButtonDPadNorthEast = 1,
            DS4ButtonDPadNorth = 0
        }

        /// <summary>
        /// A separate bit set from DS4_BUTTONS; pressing both buttons gives 0x03.
        /// </summary>
        internal enum DS4_SPECIAL_BUTTONS
        {
            DS4SpecialButtonPS = 0x01,
            DS4SpecialButtonTouchPad = 0x02
        }

        /// <summary>
        /// Three one-byte channels in red, green, blue order; default sequential layout makes the
        /// struct three bytes.
        /// </summary>
        internal struct DS4_LIGHTBAR_COLOR
        {
            private byte Red, Green, Blue;
        }
    }
}
