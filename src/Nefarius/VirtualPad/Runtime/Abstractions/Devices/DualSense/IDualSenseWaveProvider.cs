using NAudio.Wave;

namespace Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualSense
{
    /// <summary>
    ///     The audio a game plays into the DualSense, read from the shared ring buffer.
    /// </summary>
    public interface IDualSenseWaveProvider : IWaveProvider
    {
        uint ChunkSize { get; set; }
        ulong MaxIsochPacketWriteWaitDelayUs { get; set; }
        IAudioBufferMetrics BufferMetrics { get; }
    }
}
