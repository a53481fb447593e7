namespace Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualSense
{
    /// <summary>
    ///     A DualSense analog trigger.
    /// </summary>
    public sealed class DualSenseSlider
    {
        public static readonly DualSenseSlider LeftTrigger = new(5);
        public static readonly DualSenseSlider RightTrigger = new(6);

        private DualSenseSlider(int offset)
        {
            Offset = offset;
        }

        /// <summary>
        ///     The trigger's byte in the input report.
        /// </summary>
        internal int Offset { get; }
    }
}
