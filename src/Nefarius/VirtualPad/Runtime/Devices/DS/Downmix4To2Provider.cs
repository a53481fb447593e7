using System;

using NAudio.Wave;


namespace Nefarius.VirtualPad.Runtime.Devices.DS
{
    /// <summary>
    /// Downmixes 4-channel 16-bit PCM to 2-channel 16-bit PCM by selecting
    /// either the front pair (Left, Right) or back pair (BackLeft, BackRight).
    /// </summary>
    public class Downmix4To2Provider : IWaveProvider
    {
        private readonly int _leftChannelIndex;
        private readonly int _rightChannelIndex;
        private readonly IWaveProvider _source;

        /// <summary>
        /// Creates a new Downmix4To2Provider.
        /// </summary>
        /// <param name="source">Source provider. Must be 16-bit PCM, 4 channels.</param>
        /// <param name="useBackChannels">
        /// If true, output uses channels 2 and 3 (BackLeft, BackRight).
        /// If false (default), output uses channels 0 and 1 (Left, Right).
        /// </param>
        public Downmix4To2Provider(IWaveProvider source, bool useBackChannels = false)
        {
            // Frames are assumed to be exactly 8 bytes, so any other format is rejected up front.
            if (source.WaveFormat.Encoding != WaveFormatEncoding.Pcm ||
                source.WaveFormat.BitsPerSample != 16 ||
                source.WaveFormat.Channels != 4)
                throw new ArgumentException("Source must be 16-bit PCM with 4 channels.", nameof(source));

            _source = source;

            if (useBackChannels)
            {
                _leftChannelIndex = 2;
                _rightChannelIndex = 3;
            }
            else
            {
                _leftChannelIndex = 0;
                _rightChannelIndex = 1;
            }

            // Output keeps the source sample rate and only reduces the channel count.
            WaveFormat = new WaveFormat(source.WaveFormat.SampleRate, 16, 2);
        }

        public WaveFormat WaveFormat { get; }

        public int Read(byte[] buffer, int offset, int count)
        {
            // Request enough bytes from source to produce `count` bytes of output
            // Source is 4ch*2bytes = 8 bytes per frame, we output 2ch*2bytes = 4 bytes per frame
            var sourceBytes = count / 4 * 8;
            // A new buffer is allocated on every call; count is rounded down to whole output
            // frames, so 10 requested bytes yield 16 source bytes.
            var tempBuffer = new byte[sourceBytes];
            var bytesRead = _source.Read(tempBuffer, 0, tempBuffer.Length);

            // Process each frame
            var outputPos = offset;
            // Assumes the source returns whole 8-byte frames; a partial trailing frame would read
            // past the bytes actually filled.
            for (var srcPos = 0; srcPos < bytesRead; srcPos += 8) // 8 bytes = 4 channels * 2 bytes
            {
                // Read left and right samples from source
                var leftSample = BitConverter.ToInt16(tempBuffer, srcPos + _leftChannelIndex * 2);
                var rightSample = BitConverter.ToInt16(tempBuffer, srcPos + _rightChannelIndex * 2);

                // Write to 2-channel output (4 bytes per frame)
                buffer[outputPos++] = (byte)(leftSample & 0xFF);
                buffer[outputPos++] = (byte)((leftSample >> 8) & 0xFF);
                buffer[outputPos++] = (byte)(rightSample & 0xFF);
                buffer[outputPos++] = (byte)((rightSample >> 8) & 0xFF);
            }

            // Return bytes of 2-channel audio produced
            // bytesRead / 8 * 4 = bytesRead / 2
            return bytesRead / 2;
        }
    }
}
