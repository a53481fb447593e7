using System;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualSense;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.Interfaces.Generic;
using Nefarius.VirtualPad.Runtime.Abstractions.USB;

namespace Nefarius.VirtualPad.Runtime.Abstractions.Devices.Interfaces
{
    /// <summary>
    ///     A virtual DualSense plugged into the bus; dispose it to unplug.
    /// </summary>
    public unsafe interface IDualSenseController : IVirtualGamepad, IDisposable
    {
        void SetButtonState(DualSenseButton button, bool pressed);
        void SetAxisValue(DualSenseAxis axis, byte value);
        void SetSliderValue(DualSenseSlider slider, byte value);

        void SubmitRawReport(byte[] buffer);
        void SubmitRawReport(ReadOnlySpan<byte> buffer);
        void SubmitRawReport(byte* buffer, int bufferLength);
        void SubmitRawReport(byte[] buffer, out bool isNotReady, bool suppressThrowOnInvalidDeviceState = true);
        void SubmitRawReport(ReadOnlySpan<byte> buffer, out bool isNotReady, bool suppressThrowOnInvalidDeviceState = true);
        void SubmitRawReport(byte* buffer, int bufferLength, out bool isNotReady, bool suppressThrowOnInvalidDeviceState = true);

        /// <summary>
        ///     Makes the device answer control requests matching <paramref name="setupPacket" /> with <paramref name="response" />.
        /// </summary>
        void SetControlRequestResponse(USB_DEFAULT_PIPE_SETUP_PACKET setupPacket, byte[] response);

        /// <summary>
        ///     The audio a game plays into the device: 16-bit PCM, 4 channels, 48 kHz.
        /// </summary>
        IDualSenseWaveProvider WaveProvider { get; }

        /// <summary>
        ///     Raised with each output report the device receives.
        /// </summary>
        event DualSenseFeedbackReceivedEventHandler? FeedbackReceived;

        /// <summary>
        ///     Raised when the driver rejects a submitted report as corrupt.
        /// </summary>
        event Action PacketIntegrityErrorOccurred;
    }
}
