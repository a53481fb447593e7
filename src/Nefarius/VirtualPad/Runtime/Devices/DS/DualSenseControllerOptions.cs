namespace Nefarius.VirtualPad.Runtime.Devices.DS
{
    /// <summary>
    /// Configuration options for a DualSense controller instance.
    /// </summary>
    public sealed class DualSenseControllerOptions
    {
        /// <summary>
        /// Size in bytes of the audio sample area requested for a controller.
        /// </summary>
        public uint AudioSamplesRegionSize { get; set; } = 15360;

        /// <summary>
        /// Internal so that only this library can create instances.
        /// </summary>
        internal DualSenseControllerOptions()
        {
        }
    }
}
