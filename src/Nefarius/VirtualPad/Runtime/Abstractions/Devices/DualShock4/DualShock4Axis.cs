namespace Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualShock4
{
    /// <summary>
    ///     A DualShock 4 thumb stick axis; 0x80 is centred.
    /// </summary>
    public sealed class DualShock4Axis
    {
        public static readonly DualShock4Axis LeftThumbX = new(1);
        public static readonly DualShock4Axis LeftThumbY = new(2);
        public static readonly DualShock4Axis RightThumbX = new(3);
        public static readonly DualShock4Axis RightThumbY = new(4);

        private DualShock4Axis(int offset)
        {
            Offset = offset;
        }

        /// <summary>
        ///     The axis' byte in the input report.
        /// </summary>
        internal int Offset { get; }
    }
}
