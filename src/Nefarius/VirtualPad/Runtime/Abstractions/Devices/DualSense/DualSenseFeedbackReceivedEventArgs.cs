using System;

namespace Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualSense
{
    public delegate void DualSenseFeedbackReceivedEventHandler(object sender, DualSenseFeedbackReceivedEventArgs e);

    /// <summary>
    ///     An output report (rumble, lights, trigger effects) the DualSense received.
    /// </summary>
    public sealed class DualSenseFeedbackReceivedEventArgs : EventArgs
    {
        internal DualSenseFeedbackReceivedEventArgs(byte[] buffer)
        {
            Buffer = buffer;
        }

        /// <summary>
        ///     The bytes of the output report.
        /// </summary>
        public byte[] Buffer { get; }
    }
}
