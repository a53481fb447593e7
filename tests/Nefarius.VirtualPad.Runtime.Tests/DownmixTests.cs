/*
 * Checks that Downmix4To2Provider turns 16-bit four-channel PCM into stereo by keeping either the
 * front or the back channel pair, and that it refuses any other input format.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using NAudio.Wave;
using Nefarius.VirtualPad.Runtime.Devices.DS;
using Xunit;

namespace Nefarius.VirtualPad.Runtime.Tests;

public class DownmixTests
{
    private static short[] Downmix(short[] frames, bool useBackChannels)
    {
        var source = new RawSourceWaveStream(new MemoryStream(MemoryMarshal.AsBytes(frames.AsSpan()).ToArray()),
            new WaveFormat(48000, 16, 4));
        var provider = new Downmix4To2Provider(source, useBackChannels);
        // Sized at frames.Length bytes, which is half the input's byte count: 8 shorts are 16
        // bytes of four-channel audio, and their two stereo frames are 8 bytes.
        var output = new byte[frames.Length];
        var read = provider.Read(output, 0, output.Length);
        return MemoryMarshal.Cast<byte, short>(output.AsSpan(0, read)).ToArray();
    }

    [Fact]
    public void Downmix_SelectsFrontOrBackPair()
    {
        short[] frames = [1, 2, 3, 4, -5, 6, -7, 8];

        // Frame one is 1,2,3,4 and frame two is -5,6,-7,8, so the front pair keeps the first two
        // samples of each, with signs kept.
        Assert.Equal([1, 2, -5, 6], Downmix(frames, false));
        Assert.Equal([3, 4, -7, 8], Downmix(frames, true));
    }

    [Fact]
    public void Downmix_RejectsSourceNot16Bit4ChannelPcm()
    {
        var stereo = new RawSourceWaveStream(new MemoryStream(new byte[8]), new WaveFormat(48000, 16, 2));

        Assert.Throws<ArgumentException>(() => new Downmix4To2Provider(stereo));
    }
}
