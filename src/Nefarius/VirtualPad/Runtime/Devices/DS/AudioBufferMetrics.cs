using Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualSense;


namespace Nefarius.VirtualPad.Runtime.Devices.DS
{
    /// <summary>
    /// Provides read-only metrics for the DualSense audio buffer, backed by the shared-memory header.
    /// </summary>
    internal sealed class AudioBufferMetrics : IAudioBufferMetrics
    {
        /// <summary>
        /// Holds a copy of the header view, which wraps only a pointer, so every property below
        /// reads live shared memory rather than a snapshot.
        /// </summary>
        private readonly AudioOutHeader _header;

        /// <summary>
        /// The header must point at a mapped region that outlives this instance.
        /// </summary>
        internal AudioBufferMetrics(AudioOutHeader header)
        {
            _header = header;
        }

        /// <summary>
        /// The current write position within the audio buffer, in bytes.
        /// </summary>
        public uint WritePosition => _header.WritePos;

        /// <summary>
        /// The current read position within the audio buffer, in bytes.
        /// </summary>
        public uint ReadPosition => _header.ReadPos;

        /// <summary>
        /// Buffer capacity, in bytes.
        /// </summary>
        public uint Capacity => _header.Capacity;

        /// <summary>
        /// Bytes currently buffered.
        /// </summary>
        public uint BytesFilled => _header.DataCount;

        /// <summary>
        /// <see langword="true"/> when there's no data ready to consume.
        /// </summary>
        public bool IsEmpty => BytesFilled == 0;

        /// <summary>
        /// <see langword="true"/> when there's no remaining space to write.
        /// </summary>
        public bool IsFull => BytesFilled >= Capacity;

        /// <summary>
        /// Bytes available to write before the buffer is considered full.
        /// </summary>
        public uint FreeSpace => Capacity - BytesFilled;
    }
}
