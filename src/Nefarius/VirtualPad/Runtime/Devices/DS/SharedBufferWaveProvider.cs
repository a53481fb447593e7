using System;
using System.Threading;
using NAudio.Wave;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices.DualSense;

namespace Nefarius.VirtualPad.Runtime.Devices.DS
{
    /// <summary>
    ///     A low-latency buffering <see cref="IWaveProvider" /> implementation to provide
    ///     <see cref="IAudioBufferMetrics" />.
    /// </summary>
    public sealed class SharedBufferWaveProvider : IDualSenseWaveProvider
    {
        private readonly AudioOutHeader _header;

        internal SharedBufferWaveProvider(AudioOutHeader header, WaveFormat waveFormat)
        {
            _header = header;
            WaveFormat = waveFormat ?? throw new ArgumentNullException(nameof(waveFormat));
        }

        public WaveFormat WaveFormat { get; }

        /// <summary>
        /// Always returns count, with any part the shared buffer cannot supply filled with zeros.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            int bytesRead = 0;
            while (bytesRead < count)
            {
                int bytesToRead = count - bytesRead;
                if (_header.TryGetReadableSpan(bytesToRead, out ReadOnlySpan<byte> span) && !span.IsEmpty)
                {
                    Span<byte> dest = buffer.AsSpan(offset + bytesRead, span.Length);
                    span.CopyTo(dest);
                    // Orders the copy out of the shared buffer before Consume hands that space
                    // back to the writer, so new data cannot overwrite bytes still being copied.
                    Thread.MemoryBarrier();
                    _header.Consume((uint)span.Length);
                    bytesRead += span.Length;
                }
                else
                {
                    // With no data waiting, the rest of the request is zeroed as silence, so Read
                    // returns count and playback never stalls.
                    Array.Clear(buffer, offset + bytesRead, bytesToRead);
                    bytesRead += bytesToRead;
                }
            }

            return bytesRead;
        }

        #region Public properties

        /// <summary>
        ///     Reads the size of a single USB packet. This is necessary for the playback loop to slice data into w/e it thinks the
        ///     target device wants to receive.
        /// </summary>
        public uint ChunkSize
        {
            get => _header.ChunkSize;
            set
            {
                // Packet size is limited to 384 through 3840 bytes inclusive; 384 passes, 383 and
                // 3841 throw.
                if (value is < 384 or > 3840)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                // value must be a multiple of 8
                if (value % 8 != 0)
                {
                    throw new ArgumentException("Value must be a multiple of 8", nameof(value));
                }

                _header.ChunkSize = value;
            }
        }

        /// <summary>
        ///     Time delta between DPC and DualSense that allows for triggering buffer underrun notifications. A game has
        ///     MaxIsochPacketWriteWaitDelayUs microseconds to send new audio data or a buffer underrun is triggered.
        /// </summary>
        public ulong MaxIsochPacketWriteWaitDelayUs
        {
            get => _header.MaxIsochPacketWriteWaitDelayUs;
            set
            {
                // Accepts 5 through 2000 microseconds inclusive.
                if (value is < 5 or > 2000)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                _header.MaxIsochPacketWriteWaitDelayUs = value;
            }
        }

        /// <summary>
        /// Contains functionality to query some buffer metrics of this instance.
        /// </summary>
        public IAudioBufferMetrics BufferMetrics => new AudioBufferMetrics(_header);
        #endregion
    }
}
