/*
 * Declares the native interface for a virtual Xbox 360 style gamepad: subtype constants, create
 * (optionally with a serial), destroy and report submit. Rumble and LED feedback arrive two ways:
 * polled through FeedbackGet, or pushed to a callback registered with FeedbackRegister. The nested
 * structs and enums mirror native layouts, so their field order, sizes, packing and member order
 * must not change. The handle from a create call is the first argument to every other call.
 */
using System;
using System.Runtime.InteropServices;
using Nefarius.VirtualPad.Runtime.Exceptions;
using Windows.Win32.Foundation;

namespace Nefarius.VirtualPad.Runtime.Internal
{
    /// <summary>
    ///     Implements a virtual XInput/DInput gamepad bus device.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    internal class Xbox360
    {
        #region Externals

        // ReSharper disable InconsistentNaming

        internal const uint XINPUT_DEVSUBTYPE_GAMEPAD = 0x01;
        internal const uint XINPUT_DEVSUBTYPE_WHEEL = 0x02;
        internal const uint XINPUT_DEVSUBTYPE_ARCADE_STICK = 0x03;
        internal const uint XINPUT_DEVSUBTYPE_FLIGHT_STICK = 0x04;
        internal const uint XINPUT_DEVSUBTYPE_DANCE_PAD = 0x05;
        internal const uint XINPUT_DEVSUBTYPE_GUITAR = 0x06;
        internal const uint XINPUT_DEVSUBTYPE_GUITAR_ALTERNATE = 0x07;
        internal const uint XINPUT_DEVSUBTYPE_DRUM_KIT = 0x08;
        internal const uint XINPUT_DEVSUBTYPE_GUITAR_BASS = 0x0B;
        internal const uint XINPUT_DEVSUBTYPE_ARCADE_PAD = 0x13;

        /// <summary>
        /// subType takes one of the XINPUT_DEVSUBTYPE constants above, and deviceHandle receives
        /// the handle that later calls need.
        /// </summary>
        [DllImport(nameof(NefariusVirtualPadRuntime), SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern NefariusVirtualPadRuntime.VPADAPI_ERROR VPadRuntimeXbox360DeviceCreate(
            [In] uint subType,
            out IntPtr deviceHandle);

        /// <summary>
        /// Same as the plain create, but it also passes a caller-chosen serial.
        /// </summary>
        [DllImport(nameof(NefariusVirtualPadRuntime), SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern NefariusVirtualPadRuntime.VPADAPI_ERROR VPadRuntimeXbox360DeviceCreateWithSerial(
            [In] uint subType,
            [In] uint serial,
            out IntPtr deviceHandle);


        [DllImport(nameof(NefariusVirtualPadRuntime), SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern NefariusVirtualPadRuntime.VPADAPI_ERROR VPadRuntimeXbox360DeviceDestroy(
            [In] IntPtr deviceHandle);

        /// <summary>
        /// Polling counterpart of the callback: feedbackType uses the same enum that the callback
        /// receives, alongside the LED and two motor values.
        /// </summary>
        [DllImport(nameof(NefariusVirtualPadRuntime), SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern NefariusVirtualPadRuntime.VPADAPI_ERROR VPadRuntimeXbox360DeviceFeedbackGet(
            [In] IntPtr deviceHandle,
            out VPadApi_X360_DEVICE_FEEDBACK_TYPE feedbackType,
            out XUSB_LED_STATE ledValue,
            out byte largeMotor,
            out byte smallMotor);

        /// <summary>
        /// The struct goes by reference. Its Pack=1 layout is 12 bytes: 2 for wButtons, 1 per
        /// trigger, and 2 for each of the four stick axes.
        /// </summary>
        [DllImport(nameof(NefariusVirtualPadRuntime), SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern NefariusVirtualPadRuntime.VPADAPI_ERROR VPadRuntimeXbox360DeviceReportSubmit(
            [In] IntPtr deviceHandle,
            [In] ref XINPUT_GAMEPAD gamepad);

        /// <summary>
        /// Native code calls feedback through a function pointer, which stays valid only while the
        /// delegate object is reachable. The registrant must keep a reference to it until
        /// FeedbackUnregister.
        /// </summary>
        [DllImport(nameof(NefariusVirtualPadRuntime), SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern NefariusVirtualPadRuntime.VPADAPI_ERROR VPadRuntimeXbox360DeviceFeedbackRegister(
            [In] IntPtr deviceHandle,
            [In] Xbox360ControllerFeedback feedback,
            [In] IntPtr context);

        [DllImport(nameof(NefariusVirtualPadRuntime), SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        internal static extern NefariusVirtualPadRuntime.VPADAPI_ERROR VPadRuntimeXbox360DeviceFeedbackUnregister(
            [In] IntPtr deviceHandle);

        // ReSharper restore InconsistentNaming

        #region Definitions

        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
        internal struct XINPUT_GAMEPAD
        {
            public ushort wButtons;
            public byte bLeftTrigger;
            public byte bRightTrigger;
            /// <summary>
            /// Stick axes are signed 16-bit values, so each one ranges from -32768 to 32767.
            /// </summary>
            public short sThumbLX;
            public short sThumbLY;
            public short sThumbRX;
            public short sThumbRY;
        }

        internal enum XUSB_COMMAND_TYPE
        {
            XusbCmdInReport = 0,
            XusbCmdOutRumble = 0,
            XusbCmdOutLed = 1
        }

        /// <summary>
        /// The values are implicit, 0 to 2, so inserting a member would shift every member after
        /// it.
        /// </summary>
        internal enum VPadApi_X360_DEVICE_FEEDBACK_TYPE
        {
            VPadApiXbox360ControllerFeedbackTypeUnknown,
            VPadApiXbox360ControllerFeedbackTypeLED,
            VPadApiXbox360ControllerFeedbackTypeRumble
        }

        /// <summary>
        ///     For internal purposes only!
        /// </summary>
        internal enum XUSB_LED_STATE
        {
            /// <summary>
            /// The implicit values run from 0 for XusbLedOff to 13 for XusbLedAlternating, and the
            /// number is what crosses the native boundary.
            /// </summary>
            XusbLedOff,
            XusbLedBlinkingAll,
            XusbLedFlashOn1,
            XusbLedFlashOn2,
            XusbLedFlashOn3,
            XusbLedFlashOn4,
            XusbLedOn1,
            XusbLedOn2,
            XusbLedOn3,
            XusbLedOn4,
            XusbLedRotating,
            XusbLedBlinking,
            XusbLedBlinkingSlow,
            XusbLedAlternating
        }

        /// <summary>
        /// Two packed bytes that start each XUSB packet struct below.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct XUSB_PACKET_HEADER
        {
            private byte Command;
            private byte Size;
        }

        /// <summary>
        /// Packed size is 20 bytes: 2 header, 12 report and 6 reserved. ByValArray embeds the
        /// reserved bytes in the struct rather than storing a pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct XUSB_INTERRUPT_IN_PACKET
        {
            private readonly XUSB_PACKET_HEADER Header;
            private readonly XINPUT_GAMEPAD Report;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            private readonly byte[] Reserved0;
        }

        /// <summary>
        /// Packed size is 8 bytes: 2 header, one reserved byte, one byte each for the big and
        /// little motor, then 3 reserved bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct XUSB_INTERRUPT_OUT_RUMBLE
        {
            private XUSB_PACKET_HEADER Header;

            private byte Reserved0;
            private byte Big;
            private byte Little;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            private byte[] Reserved1;
        }

        /// <summary>
        /// Packed size is 3 bytes: the header plus one pattern byte.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct XUSB_INTERRUPT_OUT_LED
        {
            private XUSB_PACKET_HEADER Header;
            private byte Pattern;
        }

        /// <summary>
        /// StdCall must match how native code invokes the callback. The parameters mirror the
        /// outputs of FeedbackGet, plus the device handle and the registered context.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        internal delegate void Xbox360ControllerFeedback(
            [In] IntPtr deviceHandle,
            [In] VPadApi_X360_DEVICE_FEEDBACK_TYPE feedbackType,
            [In] XUSB_LED_STATE ledValue,
            [In] byte largeMotor,
            [In] byte smallMotor,
            [In] IntPtr context);

        #endregion

        #endregion
    }
}
