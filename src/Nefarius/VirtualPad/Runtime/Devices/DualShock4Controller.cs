/*
 * Wraps one native virtual DualShock 4 device whose handle is held in _deviceHandle. The
 * constructor creates the device and registers for feedback; Dispose or the finalizer undoes both.
 * Input goes through one managed report: the index setters map generic indexes through the static
 * lists, the typed setters patch _report, and with AutoSubmitReport each change is sent through
 * SubmitReport. The raw submit overloads all end in the pointer overload. Host output reaches
 * ControllerFeedback, is copied into a managed array and raised as FeedbackReceived.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualShock4;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.Interfaces;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.Interfaces.Generic;
using Nefarius.VirtualPad.Runtime.Exceptions;
using Nefarius.VirtualPad.Runtime.Internal;
using Nefarius.VirtualPad.Runtime.Internal.Telemetry;
using Nefarius.ViGEm.Runtime.Util;
using static Nefarius.VirtualPad.Runtime.Internal.DualShock4;

namespace Nefarius.VirtualPad.Runtime.Devices
{
    internal sealed partial class DualShock4Controller : EmulatedDeviceBase, IDualShock4Controller, IVirtualGamepad,
        IDisposable
    {
        /// <summary>
        /// Creates the native device, then registers the feedback callback against the new handle,
        /// and checks each step's result before going on.
        /// </summary>
        internal DualShock4Controller(DualShock4ControllerSubType subType)
        {
            using Activity? activity = DiagnosticsConfig.ActivitySource.StartActivity();

            // Finalization stays off until both native calls have been checked. A part-built
            // object would otherwise reach ReleaseUnmanagedResources with a zero handle and throw
            // ObjectDisposedException in the finalizer.
            GC.SuppressFinalize(this);

            NefariusVirtualPadRuntime.VPADAPI_ERROR error;

            unsafe
            {
                error = VPadRuntimeDualShock4DeviceCreate((uint)subType, out _deviceHandle);
            }

            error.HaltAndCatchFire();

            // The field keeps the delegate reachable while native code may still call it.
            _controllerFeedback += ControllerFeedback;

            unsafe
            {
                error = VPadRuntimeDualShock4DeviceFeedbackRegister(_deviceHandle, _controllerFeedback, nint.Zero);
            }

            error.HaltAndCatchFire();

            // Finalization is enabled only now that a live handle exists.
            GC.ReRegisterForFinalize(this);

            activity?.SetTag(nameof(NefariusVirtualPadRuntime.VPADAPI_ERROR), error);
        }
    }

    internal sealed partial class DualShock4Controller
    {
        #region Constants

        /// <summary>
        /// List position is the generic button index: 0 is ThumbRight, 12 is Ps and 13 is TouchPad.
        /// The special buttons go to a separate byte in SetButtonState.
        /// </summary>
        private static readonly List<DualShock4Button> ButtonMap = new()
        {
            DualShock4Button.ThumbRight,
            DualShock4Button.ThumbLeft,
            DualShock4Button.Options,
            DualShock4Button.Share,
            DualShock4Button.TriggerRight,
            DualShock4Button.TriggerLeft,
            DualShock4Button.ShoulderRight,
            DualShock4Button.ShoulderLeft,
            DualShock4Button.Triangle,
            DualShock4Button.Circle,
            DualShock4Button.Cross,
            DualShock4Button.Square,
            DualShock4SpecialButton.Ps,
            DualShock4SpecialButton.TouchPad
        };

        private static readonly List<DualShock4Axis> AxisMap = new()
        {
            DualShock4Axis.LeftThumbX,
            DualShock4Axis.LeftThumbY,
            DualShock4Axis.RightThumbX,
            DualShock4Axis.RightThumbY
        };

        private static readonly List<DualShock4Slider> SliderMap = new()
        {
            DualShock4Slider.LeftTrigger,
            DualShock4Slider.RightTrigger
        };

        #endregion

        #region Report Functions/Properties

        public int ButtonCount => ButtonMap.Count;
        public int AxisCount => AxisMap.Count;
        public int SliderCount => SliderMap.Count;

        public void SetButtonState(int index, bool pressed)
        {
            using Activity? activity = DiagnosticsConfig.ActivitySource.StartActivity();

            // An index outside 0 to ButtonCount - 1 throws ArgumentOutOfRangeException from the
            // list.
            SetButtonState(ButtonMap[index], pressed);
        }

        public void SetAxisValue(int index, short value)
        {
            using Activity? activity = DiagnosticsConfig.ActivitySource.StartActivity();

            // The short value is rescaled by ConvertRange onto 0-255, then narrowed to the byte
            // the report holds per axis.
            SetAxisValue(AxisMap[index], (byte)MathUtil.ConvertRange(short.MinValue, short.MaxValue, 0, 0xFF, value));
        }

        public void SetSliderValue(int index, byte value)
        {
            using Activity? activity = DiagnosticsConfig.ActivitySource.StartActivity();

            SetSliderValue(SliderMap[index], value);
        }

        /// <summary>
        /// Set this to false to batch several setter calls, then send them with one SubmitReport.
        /// </summary>
        public bool AutoSubmitReport { get; set; } = true;

        /// <summary>
        /// The current input report: report ID, centred sticks and no D-pad direction to begin with.
        /// </summary>
        private readonly byte[] _report = CreateReport();

        /// <summary>
        /// The setters only ever patch this array, so it holds the full current state of every
        /// input.
        /// </summary>
        private static byte[] CreateReport()
        {
            var report = new byte[VIRTUAL_DS4_INPUT_REPORT_SIZE];
            report[0] = 0x01;
            report.AsSpan(1, 4).Fill(0x80);
            report[5] = (byte)DS4_DPAD_DIRECTIONS.DS4ButtonDPadNone;
            return report;
        }

        /// <summary>
        /// PS and touchpad have byte 7 of their own; the others are the little-endian 16-bit field
        /// over bytes 5-6, whose low nibble holds the D-pad.
        /// </summary>
        public void SetButtonState(DualShock4Button button, bool pressed)
        {
            if (button is DualShock4SpecialButton)
            {
                // byte | and & produce int, and ~ on the mask gives a negative int, so the cast
                // brings the result back to one byte. For example, with byte 7 at 0x01 and a mask
                // of 0x02, pressing gives 0x03 and releasing gives 0x01.
                _report[7] = (byte)(pressed ? _report[7] | button.Value : _report[7] & ~button.Value);
            }
            else
            {
                // Reading and writing the 16-bit value keeps the other buttons and the D-pad
                // nibble. The ushort cast is needed because the bitwise operators yield a wider
                // type.
                var buttons = BinaryPrimitives.ReadUInt16LittleEndian(_report.AsSpan(5));
                BinaryPrimitives.WriteUInt16LittleEndian(_report.AsSpan(5),
                    (ushort)(pressed ? buttons | button.Value : buttons & ~button.Value));
            }

            if (AutoSubmitReport) SubmitReport();
        }

        public void SetAxisValue(DualShock4Axis axis, byte value)
        {
            // Offset is the byte index within _report, and the value is stored as given.
            _report[axis.Offset] = value;

            if (AutoSubmitReport) SubmitReport();
        }

        public void SetSliderValue(DualShock4Slider slider, byte value)
        {
            _report[slider.Offset] = value;

            if (AutoSubmitReport) SubmitReport();
        }

        public void SubmitReport()
        {
            // Uses the array overload, which discards isNotReady and keeps the default suppress
            // flag.
            SubmitRawReport(_report);
        }

        #endregion
    }

    internal sealed partial class DualShock4Controller
    {
        #region Lifecycle

        #region IDisposable

        /// <summary>
        /// A repeated call throws ObjectDisposedException before SuppressFinalize is reached.
        /// </summary>
        public void Dispose()
        {
            ReleaseUnmanagedResources();
            GC.SuppressFinalize(this);
        }

        #endregion

        public event DualShock4FeedbackReceivedEventHandler? FeedbackReceived;

        private nint _deviceHandle;
        private DualShock4ControllerFeedback? _controllerFeedback;

        /// <summary>
        /// A zero handle means already released, and zeroing it at the end makes any later call
        /// throw.
        /// </summary>
        private void ReleaseUnmanagedResources()
        {
            if (_deviceHandle == nint.Zero)
                throw new ObjectDisposedException("This controller object has already been disposed previously.");

            // Drops the callback from the field, unregisters feedback, destroys the device, then
            // clears the handle.
            _controllerFeedback -= ControllerFeedback;

            VPadRuntimeDualShock4DeviceFeedbackUnregister(_deviceHandle);

            VPadRuntimeDualShock4DeviceDestroy(_deviceHandle);

            _deviceHandle = nint.Zero;
        }

        /// <summary>
        /// Runs only when construction finished and Dispose has not suppressed finalization.
        /// </summary>
        ~DualShock4Controller()
        {
            ReleaseUnmanagedResources();
        }

        #endregion
    }

    internal sealed partial class DualShock4Controller
    {
        #region Callbacks

        /// <summary>
        /// Native code calls this with a raw buffer. It is copied so handlers can keep the bytes
        /// after the callback returns, and the event is raised whatever error and unsubscribed
        /// hold.
        /// </summary>
        private unsafe void ControllerFeedback(
            nint deviceHandle,
            NefariusVirtualPadRuntime.VPADAPI_ERROR error, Windows.Win32.Foundation.WIN32_ERROR errorCode,
            bool unsubscribed,
            nint buffer, uint bufferLength, nint context)
        {
            using Activity? activity = DiagnosticsConfig.ActivitySource.StartActivity();

            activity?.SetTag(nameof(NefariusVirtualPadRuntime.VPADAPI_ERROR), error)
                .SetTag(nameof(Windows.Win32.Foundation.WIN32_ERROR), errorCode)
                .SetTag(nameof(unsubscribed), unsubscribed)
                .SetTag(nameof(bufferLength), bufferLength);

            byte[] buf = new byte[bufferLength];

            // bufferLength becomes an int for Marshal.Copy. A length of zero gives an empty array.
            Marshal.Copy(buffer, buf, 0, (int)bufferLength);

            FeedbackReceived?.Invoke(this, new DualShock4FeedbackReceivedEventArgs(buf));
        }

        #endregion
    }

    internal sealed partial class DualShock4Controller // IDualShock4Controller
    {
        #region Raw Report Submit

        #region Copyable

        /// <summary>
        /// Passes through to the isNotReady overload and discards the flag.
        /// </summary>
        public void SubmitRawReport(byte[] buffer)
        {
            SubmitRawReport(buffer, out _);
        }

        public void SubmitRawReport(ReadOnlySpan<byte> buffer)
        {
            SubmitRawReport(buffer, out _);
        }

        public unsafe void SubmitRawReport(byte* buffer, int bufferLength)
        {
            SubmitRawReport(buffer, bufferLength, out _);
        }

        #endregion

        #region IsNotReady

        public void SubmitRawReport(byte[] buffer, out bool isNotReady,
            bool suppressThrowOnInvalidDeviceState = true)
        {
            unsafe
            {
                // Pins the array for the length of the native call. An empty array gives a null
                // pointer with length 0.
                fixed (byte* pBuffer = buffer)
                {
                    SubmitRawReport(pBuffer, buffer.Length, out isNotReady, suppressThrowOnInvalidDeviceState);
                }
            }
        }

        public void SubmitRawReport(ReadOnlySpan<byte> buffer, out bool isNotReady,
            bool suppressThrowOnInvalidDeviceState = true)
        {
            unsafe
            {
                // Pins the span the same way. An empty span also gives a null pointer.
                fixed (byte* pBuffer = &buffer.GetPinnableReference())
                {
                    SubmitRawReport(pBuffer, buffer.Length, out isNotReady, suppressThrowOnInvalidDeviceState);
                }
            }
        }

        public unsafe void SubmitRawReport(byte* buffer, int bufferLength, out bool isNotReady,
            bool suppressThrowOnInvalidDeviceState = true)
        {
            // All submit overloads end here. The native result and the suppress flag go to
            // PostSubmitActions, which assigns isNotReady.
            NefariusVirtualPadRuntime.VPADAPI_ERROR error =
                VPadRuntimeDualShock4DeviceReportSubmit(_deviceHandle, buffer, (uint)bufferLength);

            PostSubmitActions(out isNotReady, suppressThrowOnInvalidDeviceState, error);
        }

        #endregion

        #endregion
    }
}
