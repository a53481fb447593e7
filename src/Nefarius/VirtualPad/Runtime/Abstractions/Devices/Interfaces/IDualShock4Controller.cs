using System;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualShock4;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.Interfaces.Generic;

namespace Nefarius.VirtualPad.Runtime.Abstractions.Devices.Interfaces
{
    /// <summary>
    ///     A virtual DualShock 4 plugged into the bus; dispose it to unplug.
    /// </summary>
    public unsafe interface IDualShock4Controller : IVirtualGamepad, IDisposable
    {
        void SetButtonState(DualShock4Button button, bool pressed);
        void SetAxisValue(DualShock4Axis axis, byte value);
        void SetSliderValue(DualShock4Slider slider, byte value);

        void SubmitRawReport(byte[] buffer);
        void SubmitRawReport(ReadOnlySpan<byte> buffer);
        void SubmitRawReport(byte* buffer, int bufferLength);
        void SubmitRawReport(byte[] buffer, out bool isNotReady, bool suppressThrowOnInvalidDeviceState = true);
        void SubmitRawReport(ReadOnlySpan<byte> buffer, out bool isNotReady, bool suppressThrowOnInvalidDeviceState = true);
        void SubmitRawReport(byte* buffer, int bufferLength, out bool isNotReady, bool suppressThrowOnInvalidDeviceState = true);

        /// <summary>
        ///     Raised with each output report the device receives.
        /// </summary>
        event DualShock4FeedbackReceivedEventHandler? FeedbackReceived;

        /// <summary>
        ///     Raised when the driver rejects a submitted report as corrupt.
        /// </summary>
        event Action PacketIntegrityErrorOccurred;
    }
}
