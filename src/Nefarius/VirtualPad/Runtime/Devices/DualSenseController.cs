/*
 * Wraps one native virtual DualSense device whose handle is held in _deviceHandle. The constructor
 * creates the device and registers for feedback; Dispose or the finalizer unregisters and destroys
 * it. Input is kept in one managed report: the index setters map generic indexes to buttons, axes
 * and sliders, the typed setters patch _report, and with AutoSubmitReport each change is sent
 * through SubmitReport. Every SubmitRawReport overload ends in the pointer overload. Host output
 * arrives on a native callback, is copied and raised as FeedbackReceived. The options constructor
 * also maps an audio-out region that WaveProvider reads.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using NAudio.Wave;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualSense;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.Interfaces;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.Interfaces.Generic;
using Nefarius.VirtualPad.Runtime.Abstractions.USB;
using Nefarius.VirtualPad.Runtime.Devices.DS;
using Nefarius.VirtualPad.Runtime.Exceptions;
using Nefarius.VirtualPad.Runtime.Internal;
using Nefarius.VirtualPad.Runtime.Internal.Telemetry;
using Nefarius.ViGEm.Runtime.Util;
using static Nefarius.VirtualPad.Runtime.Internal.DualSense;

namespace Nefarius.VirtualPad.Runtime.Devices
{
    internal sealed partial class DualSenseController : EmulatedDeviceBase, IDualSenseController, IVirtualGamepad,
        IDisposable
    {
        /// <summary>
        /// Creates the native device, then registers the feedback callback against the new handle,
        /// and checks the result of each step before going on.
        /// </summary>
        internal DualSenseController(DualSenseControllerSubType subType)
        {
            using Activity? activity = DiagnosticsConfig.ActivitySource.StartActivity();

            // Finalization stays off until both native calls have been checked, so an object left
            // part-built is not finalized. The finalizer's ReleaseUnmanagedResources throws
            // ObjectDisposedException while the handle is still zero.
            GC.SuppressFinalize(this);

            NefariusVirtualPadRuntime.VPADAPI_ERROR error;

            unsafe
            {
                // The subType number selects the emulated variant. The handle written here is used
                // by every later native call.
                error = VPadRuntimeDualSenseDeviceCreate((uint)subType, out _deviceHandle);
            }

            error.HaltAndCatchFire();

            // Holding the delegate in a field keeps it reachable for as long as native code may
            // call it, because the runtime does not keep a delegate alive just because it was
            // passed to native code.
            _controllerFeedback += ControllerFeedback;

            unsafe
            {
                error = VPadRuntimeDualSenseDeviceFeedbackRegister(_deviceHandle, _controllerFeedback, nint.Zero);
            }

            error.HaltAndCatchFire();

            // Turns finalization back on now that there is a live handle to release.
            GC.ReRegisterForFinalize(this);

            activity?.SetTag(nameof(NefariusVirtualPadRuntime.VPADAPI_ERROR), error);
        }

        /// <summary>
        /// Creates the device as above, then maps its audio-out region of
        /// <see cref="DualSenseControllerOptions.AudioSamplesRegionSize" /> bytes for
        /// <see cref="WaveProvider" />.
        /// </summary>
        internal DualSenseController(DualSenseControllerSubType subType, DualSenseControllerOptions options)
            : this(subType)
        {
            // Maps a shared region of AudioSamplesRegionSize bytes for the new handle. header
            // points at its start and is read through AudioOutHeader below.
            NefariusVirtualPadRuntime.VPADAPI_ERROR error =
                VPadRuntimeDualSenseDeviceAudioOutMemoryMap(_deviceHandle, options.AudioSamplesRegionSize,
                    out var header);

            error.HaltAndCatchFire();

            unsafe
            {
                // 16-bit PCM in 4 channels at the DualSense's 48 kHz, as Downmix4To2Provider takes it.
                WaveProvider = new SharedBufferWaveProvider(new AudioOutHeader((void*)header),
                    new WaveFormat(48000, 16, 4));
            }
        }

        /// <summary>
        /// Only the options constructor assigns this. With the one-argument constructor it stays
        /// null.
        /// </summary>
        public IDualSenseWaveProvider WaveProvider { get; }
    }


    internal sealed partial class DualSenseController
    {
        #region Constants

        /// <summary>
        /// A button's position in this list is the index that SetButtonState(int, bool) takes, so
        /// index 0 is ThumbRight and index 12 is Ps. The two special buttons share the list and the
        /// same 32-bit field.
        /// </summary>
        private static readonly List<DualSenseButton> ButtonMap = new()
        {
            DualSenseButton.ThumbRight,
            DualSenseButton.ThumbLeft,
            DualSenseButton.Options,
            DualSenseButton.Share,
            DualSenseButton.TriggerRight,
            DualSenseButton.TriggerLeft,
            DualSenseButton.ShoulderRight,
            DualSenseButton.ShoulderLeft,
            DualSenseButton.Triangle,
            DualSenseButton.Circle,
            DualSenseButton.Cross,
            DualSenseButton.Square,
            DualSenseSpecialButton.Ps,
            DualSenseSpecialButton.TouchPad
        };

        private static readonly List<DualSenseAxis> AxisMap = new()
        {
            DualSenseAxis.LeftThumbX,
            DualSenseAxis.LeftThumbY,
            DualSenseAxis.RightThumbX,
            DualSenseAxis.RightThumbY
        };

        private static readonly List<DualSenseSlider> SliderMap = new()
        {
            DualSenseSlider.LeftTrigger,
            DualSenseSlider.RightTrigger
        };

        #endregion

        #region Report Functions/Properties

        /// <summary>
        /// These counts follow the map lists, so adding an entry to a list also widens the valid
        /// index range.
        /// </summary>
        public int ButtonCount => ButtonMap.Count;
        public int AxisCount => AxisMap.Count;
        public int SliderCount => SliderMap.Count;

        public void SetButtonState(int index, bool pressed)
        {
            using Activity? activity = DiagnosticsConfig.ActivitySource.StartActivity();

            // An index outside 0 to ButtonCount - 1 throws ArgumentOutOfRangeException from the
            // list indexer.
            SetButtonState(ButtonMap[index], pressed);
        }

        public void SetAxisValue(int index, short value)
        {
            using Activity? activity = DiagnosticsConfig.ActivitySource.StartActivity();

            // ConvertRange rescales the signed stick value from the full short range onto 0-255,
            // and the result is narrowed to the one byte the report holds per axis.
            SetAxisValue(AxisMap[index], (byte)MathUtil.ConvertRange(short.MinValue, short.MaxValue, 0, 0xFF, value));
        }

        public void SetSliderValue(int index, byte value)
        {
            using Activity? activity = DiagnosticsConfig.ActivitySource.StartActivity();

            SetSliderValue(SliderMap[index], value);
        }

        /// <summary>
        /// When this is true, each setter sends the whole report at once. Set it to false to change
        /// several inputs and then send them together with one SubmitReport call.
        /// </summary>
        public bool AutoSubmitReport { get; set; } = true;

        /// <summary>
        /// The current input report: report ID, centred sticks and no D-pad direction to begin with.
        /// </summary>
        private readonly byte[] _report = CreateReport();

        /// <summary>
        /// Every setter changes this array in place, so it always holds the last state of all
        /// inputs, not only the latest change.
        /// </summary>
        private static byte[] CreateReport()
        {
            var report = new byte[VIRTUAL_DS_INPUT_REPORT_SIZE];
            report[0] = 0x01;
            report.AsSpan(1, 4).Fill(0x80);
            report[8] = (byte)DS_DPAD_DIRECTIONS.DSButtonDPadNone;
            return report;
        }

        /// <summary>
        /// All buttons, the special ones included, are the little-endian 32-bit field over bytes
        /// 8-11, whose low nibble holds the D-pad.
        /// </summary>
        public void SetButtonState(DualSenseButton button, bool pressed)
        {
            // The read-modify-write keeps the other buttons and the D-pad nibble. For example,
            // with a field of 0x00000020 and a mask of 0x10, pressing gives 0x00000030 and
            // releasing gives 0x00000020 again.
            var buttons = BinaryPrimitives.ReadUInt32LittleEndian(_report.AsSpan(8));
            BinaryPrimitives.WriteUInt32LittleEndian(_report.AsSpan(8),
                pressed ? buttons | button.Value : buttons & ~button.Value);

            if (AutoSubmitReport) SubmitReport();
        }

        public void SetAxisValue(DualSenseAxis axis, byte value)
        {
            // Offset is the axis's byte index within _report. The value is written unchanged.
            _report[axis.Offset] = value;

            if (AutoSubmitReport) SubmitReport();
        }

        public void SetSliderValue(DualSenseSlider slider, byte value)
        {
            _report[slider.Offset] = value;

            if (AutoSubmitReport) SubmitReport();
        }

        public void SubmitReport()
        {
            // Uses the array overload, which discards isNotReady and keeps
            // suppressThrowOnInvalidDeviceState at its default of true.
            SubmitRawReport(_report);
        }

        #endregion
    }

    internal sealed partial class DualSenseController
    {
        #region Lifecycle

        #region IDisposable

        /// <summary>
        /// A second call throws ObjectDisposedException from ReleaseUnmanagedResources before
        /// finalization is suppressed.
        /// </summary>
        public void Dispose()
        {
            ReleaseUnmanagedResources();
            GC.SuppressFinalize(this);
        }

        #endregion

        public event DualSenseFeedbackReceivedEventHandler? FeedbackReceived;

        private nint _deviceHandle;
        private DualSenseControllerFeedback? _controllerFeedback;

        /// <summary>
        /// Zeroing the handle at the end is what marks the object disposed, so the check at the top
        /// throws for any later release.
        /// </summary>
        private void ReleaseUnmanagedResources()
        {
            if (_deviceHandle == nint.Zero)
                throw new ObjectDisposedException("This controller object has already been disposed previously.");

            // Steps run in this order: drop the callback from the field, unregister feedback on
            // the handle, destroy the device, then forget the handle.
            _controllerFeedback -= ControllerFeedback;

            VPadRuntimeDualSenseDeviceFeedbackUnregister(_deviceHandle);

            VPadRuntimeDualSenseDeviceDestroy(_deviceHandle);

            _deviceHandle = nint.Zero;
        }

        /// <summary>
        /// Runs only if construction re-registered finalization and Dispose has not suppressed it.
        /// </summary>
        ~DualSenseController()
        {
            ReleaseUnmanagedResources();
        }

        #endregion
    }

    internal sealed partial class DualSenseController
    {
        #region Callbacks

        /// <summary>
        /// Native code calls this with a raw buffer. The bytes are copied so that event handlers
        /// can keep them after the callback returns. Handlers get the copy whatever error and
        /// unsubscribed hold; those values are only recorded as tags.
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

            // bufferLength is cast to int for Marshal.Copy. A length of zero gives an empty array.
            Marshal.Copy(buffer, buf, 0, (int)bufferLength);

            FeedbackReceived?.Invoke(this, new DualSenseFeedbackReceivedEventArgs(buf));
        }

        #endregion
    }

    internal sealed partial class DualSenseController // IDualSenseController
    {
        #region Raw Report Submit

        #region Copyable

        /// <summary>
        /// The shorter overloads pass through to the isNotReady overloads and discard that flag.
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
                // Pins the array so the garbage collector cannot move it during the native call.
                // An empty array gives a null pointer with length 0.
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
            // Every overload ends here. The native submit takes the handle, the pointer and the
            // length as uint. PostSubmitActions receives its result and the suppress flag and
            // assigns isNotReady.
            NefariusVirtualPadRuntime.VPADAPI_ERROR error =
                VPadRuntimeDualSenseDeviceReportSubmit(_deviceHandle, buffer, (uint)bufferLength);

            PostSubmitActions(out isNotReady, suppressThrowOnInvalidDeviceState, error);
        }

        #endregion

        #endregion

        #region Control Requests

        public void SetControlRequestResponse(USB_DEFAULT_PIPE_SETUP_PACKET setupPacket, byte[] response)
        {
            using Activity? activity = DiagnosticsConfig.ActivitySource.StartActivity();

            // The setup packet is passed by ref, and the response's length is taken from the
            // array.
            NefariusVirtualPadRuntime.VPADAPI_ERROR error =
                VPadRuntimeDualSenseDeviceControlRequestResponseSet(_deviceHandle, ref setupPacket, response,
                    (uint)response.Length);

            // The error is tagged before HaltAndCatchFire runs on it, so the tag is always
            // recorded.
            activity?.SetTag(nameof(NefariusVirtualPadRuntime.VPADAPI_ERROR), error);

            error.HaltAndCatchFire();
        }

        #endregion
    }
}
