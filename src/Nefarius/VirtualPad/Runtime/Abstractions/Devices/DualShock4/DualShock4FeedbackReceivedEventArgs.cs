using System;

namespace Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualShock4
{
    public delegate void DualShock4FeedbackReceivedEventHandler(object sender, DualShock4FeedbackReceivedEventArgs e);

    /// <summary>
    ///     An output report (rumble, lightbar) the DualShock 4 received.
    /// </summary>
    public sealed class DualShock4FeedbackReceivedEventArgs : EventArgs
    {
        internal DualShock4FeedbackReceivedEventArgs(byte[] buffer)
        {
            Buffer = buffer;
        }

        /// <summary>
        ///     The bytes of the output report.
        /// </summary>
        public byte[] Buffer { get; }
    }
}
