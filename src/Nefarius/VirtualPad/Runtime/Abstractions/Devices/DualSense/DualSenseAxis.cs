namespace Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualSense
{
    /// <summary>
    ///     A DualSense thumb stick axis; 0x80 is centred.
    /// </summary>
    public sealed class DualSenseAxis
    {
        public static readonly DualSenseAxis LeftThumbX = new(1);
        public static readonly DualSenseAxis LeftThumbY = new(2);
        public static readonly DualSenseAxis RightThumbX = new(3);
        public static readonly DualSenseAxis RightThumbY = new(4);

        private DualSenseAxis(int offset)
        {
            Offset = offset;
        }

        /// <summary>
        ///     The axis' byte in the input report.
        /// </summary>
        internal int Offset { get; }
    }
}
