namespace Nefarius.VirtualPad.Runtime.Abstractions.Devices.Interfaces.Generic
{
    /// <summary>
    ///     A virtual gamepad driven by button, axis and slider indexes.
    /// </summary>
    public interface IVirtualGamepad
    {
        int ButtonCount { get; }
        int AxisCount { get; }
        int SliderCount { get; }

        /// <summary>
        ///     When true, every change is submitted to the device at once; otherwise call <see cref="SubmitReport" />.
        /// </summary>
        bool AutoSubmitReport { get; set; }

        void SetButtonState(int index, bool pressed);
        void SetAxisValue(int index, short value);
        void SetSliderValue(int index, byte value);

        /// <summary>
        ///     Submits the current input report to the device.
        /// </summary>
        void SubmitReport();
    }
}
