namespace Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualSense
{
    /// <summary>
    ///     Live metrics of the DualSense audio-out ring buffer.
    /// </summary>
    public interface IAudioBufferMetrics
    {
        uint WritePosition { get; }
        uint ReadPosition { get; }
        uint Capacity { get; }
        uint BytesFilled { get; }
        bool IsEmpty { get; }
        bool IsFull { get; }
        uint FreeSpace { get; }
    }
}
