/*
 * Declares the calls into the NefariusVirtualPadRuntime native library that drive a virtual
 * DualSense pad, along with its report size, subtype, button and D-pad codes and the audio-out
 * header layout. VPadRuntimeDualSenseDeviceCreate hands back a handle through its out parameter,
 * and every other function here takes that handle as its first argument. Input goes out through
 * ReportSubmit, while feedback is either polled with FeedbackGet or pushed to a callback installed
 * with FeedbackRegister.
 */
using System;
using System.Runtime.InteropServices;
using Nefarius.VirtualPad.Runtime.Abstractions.USB;
using Windows.Win32.Foundation;
using static Nefarius.VirtualPad.Runtime.Internal.NefariusVirtualPadRuntime;

namespace Nefarius.VirtualPad.Runtime.Internal
{
    internal class DualSense
    {
        /// <summary>
        /// VIRTUAL_DS_DEVSUBTYPE_REV1 is the only subType defined here.
        /// </summary>
        [DllImport("NefariusVirtualPadRuntime", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern VPADAPI_ERROR VPadRuntimeDualSenseDeviceCreate([In] uint subType,
            out IntPtr deviceHandle);

        [DllImport("NefariusVirtualPadRuntime", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern VPADAPI_ERROR VPadRuntimeDualSenseDeviceDestroy([In] IntPtr deviceHandle);

        /// <summary>
        /// bufferLength isn't taken from the array, so keep it within buffer.Length; a full report
        /// is VIRTUAL_DS_INPUT_REPORT_SIZE, 64 bytes.
        /// </summary>
        [DllImport("NefariusVirtualPadRuntime", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern VPADAPI_ERROR VPadRuntimeDualSenseDeviceReportSubmit([In] IntPtr deviceHandle,
            [In] byte[] buffer, [In] uint bufferLength);

        /// <summary>
        /// Pointer overload for reports held in stack or already pinned memory, with the same
        /// length rule as the array form.
        /// </summary>
        [DllImport("NefariusVirtualPadRuntime", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern unsafe VPADAPI_ERROR VPadRuntimeDualSenseDeviceReportSubmit([In] IntPtr deviceHandle,
            [In] byte* buffer, [In] uint bufferLength);

        /// <summary>
        /// [In][Out] copies what native code wrote back into buffer, and bytesRead tells how much
        /// of it was filled.
        /// </summary>
        [DllImport("NefariusVirtualPadRuntime", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern VPADAPI_ERROR VPadRuntimeDualSenseDeviceFeedbackGet([In] IntPtr deviceHandle,
            [In] [Out] byte[] buffer, [In] uint bufferLength, out uint bytesRead);

        /// <summary>
        /// The marshaled function pointer does not keep the delegate alive, so hold a reference
        /// until unregistering; otherwise a collected delegate would crash later native callbacks.
        /// </summary>
        [DllImport("NefariusVirtualPadRuntime", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern VPADAPI_ERROR VPadRuntimeDualSenseDeviceFeedbackRegister([In] IntPtr deviceHandle,
            [In] DualSenseControllerFeedback feedback, [In] IntPtr context);

        [DllImport("NefariusVirtualPadRuntime", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern VPADAPI_ERROR VPadRuntimeDualSenseDeviceFeedbackUnregister([In] IntPtr deviceHandle);

        /// <summary>
        /// Keeps buffer as the device's answer to control requests matching setupPacket.
        /// </summary>
        [DllImport("NefariusVirtualPadRuntime", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern VPADAPI_ERROR VPadRuntimeDualSenseDeviceControlRequestResponseSet(
            [In] IntPtr deviceHandle, [In] ref USB_DEFAULT_PIPE_SETUP_PACKET setupPacket, [In] byte[] buffer,
            [In] uint bufferLength);

        /// <summary>
        /// Maps the device's audio-out region of regionSize bytes; header points at its
        /// VIRTUAL_PAD_DS_AUDIO_OUT_MEM_HDR, which the ring's bytes follow.
        /// </summary>
        [DllImport("NefariusVirtualPadRuntime", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern VPADAPI_ERROR VPadRuntimeDualSenseDeviceAudioOutMemoryMap([In] IntPtr deviceHandle,
            [In] uint regionSize, out IntPtr header);

        internal const uint VIRTUAL_DS_INPUT_REPORT_SIZE = 64;
        internal const uint VIRTUAL_DS_DEVSUBTYPE_REV1 = 1;

        /// <summary>
        /// Invoked from native code; each bool arrives as a four-byte Win32 BOOL, and buffer points
        /// at bufferLength bytes of unmanaged memory that can be read with Marshal.Copy.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, SetLastError = true)]
        internal delegate void DualSenseControllerFeedback([In] IntPtr deviceHandle, [In] VPADAPI_ERROR error,
            [In] WIN32_ERROR errorCode, [In] bool unsubscribed, [In] IntPtr buffer,
            [In] uint bufferLength, [In] IntPtr context);

        /// <summary>
        /// Single-bit values combined with OR, e.g. Cross | Circle = 0x60; Mute, TouchPad and PS
        /// sit above bit 15, so masks need more than 16 bits.
        /// </summary>
        internal enum DS_BUTTONS
        {
            DSButtonMute = 0x40000,
            DSButtonTouchPad = 0x20000,
            DSButtonPS = 0x10000,
            DSButtonThumbRight = 0x8000,
            DSButtonThumbLeft = 0x4000,
            DSButtonOptions = 0x2000,
            DSButtonShare = 0x1000,
            DSButtonTriggerRight = 0x800,
            DSButtonTriggerLeft = 0x400,
            DSButtonShoulderRight = 0x200,
            DSButtonShoulderLeft = 0x100,
            DSButtonTriangle = 0x80,
            DSButtonCircle = 0x40,
            DSButtonCross = 0x20,
            DSButtonSquare = 0x10
        }

        /// <summary>
        /// One value, not flags: 0 is North, each step turns 45 degrees clockwise up to 7, and 8
        /// means no direction.
        /// </summary>
        internal enum DS_DPAD_DIRECTIONS
        {
            DSButtonDPadNone = 8,
            DSButtonDPadNorthWest = 7,
            DSButtonDPadWest = 6,
            DSButtonDPadSouthWest = 5,
            DSButtonDPadSouth = 4,
            DSButtonDPadSouthEast = 3,
            DSButtonDPadEast = 2,
            DSButtonDPadNorthEast = 1,
            DSButtonDPadNorth = 0
        }

        /// <summary>
        /// Header of the audio-out region shared with the driver; the ring's bytes follow it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct VIRTUAL_PAD_DS_AUDIO_OUT_MEM_HDR
        {
            internal uint ChunkSize;
            internal uint WritePos;
            internal uint ReadPos;
            internal uint Capacity;
            internal uint DataCount;
            /// <summary>
            /// The five uints end at offset 20, so sequential layout adds four padding bytes to
            /// align this ulong at offset 24.
            /// </summary>
            internal ulong MinUrbCompletionDelayUs;
            internal ulong MaxUrbCompletionDelayUs;
            internal ulong MaxIsochPacketWriteWaitDelayUs;
        }
    }
}
