namespace Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualShock4
{
    /// <summary>
    ///     A DualShock 4 analog trigger.
    /// </summary>
    public sealed class DualShock4Slider
    {
        public static readonly DualShock4Slider LeftTrigger = new(8);
        public static readonly DualShock4Slider RightTrigger = new(9);

        private DualShock4Slider(int offset)
        {
            Offset = offset;
        }

        /// <summary>
        ///     The trigger's byte in the input report.
        /// </summary>
        internal int Offset { get; }
    }
}
