/*
 * Tests the DualSense audio path: BusStub.WriteAudio plays the game writing into the device's ring
 * buffer, and WaveProvider.Read drains it. Most tests shrink the ring to 64 bytes through the
 * options so that small writes wrap it. Each controller sits in a using, so it is unplugged after
 * its test, and BusStub always addresses the device plugged in last.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Nefarius.VirtualPad.Runtime.Abstractions.Devices;
using Nefarius.VirtualPad.Runtime.Devices.DS;
using Xunit;

namespace Nefarius.VirtualPad.Runtime.Tests;

public class AudioTests
{
    /// <summary>
    /// Consecutive byte values, e.g. Bytes(1, 48) gives 1 to 48, so a test can check order after a
    /// wrap.
    /// </summary>
    private static byte[] Bytes(int first, int count) => Enumerable.Range(first, count).Select(i => (byte)i).ToArray();

    [Fact]
    public void Read_DrainsRingInOrderAcrossItsEndThenZeros()
    {
        using var pad = VirtualPadRuntime.CreateDualSenseController(DualSenseControllerSubType.Rev1,
            options => options.AudioSamplesRegionSize = 64);
        var audio = pad.WaveProvider;
        Assert.Equal(64u, audio.BufferMetrics.Capacity);

        // The empty 64-byte ring takes all 48 bytes: write position 48, read position 0, 16 bytes
        // free.
        Assert.Equal(48, BusStub.WriteAudio(Bytes(1, 48)));
        var metrics = audio.BufferMetrics;
        Assert.Equal((48u, 48u, 0u, 16u), (metrics.BytesFilled, metrics.WritePosition, metrics.ReadPosition, metrics.FreeSpace));

        var buffer = new byte[64];
        Assert.Equal(40, audio.Read(buffer, 0, 40));
        Assert.Equal(Bytes(1, 40), buffer[..40]);

        // 8 bytes remained after reading 40, so 8 + 40 = 48 filled; the write position is (48 +
        // 40) mod 64 = 24, and 64 - 48 = 16 bytes are free.
        Assert.Equal(40, BusStub.WriteAudio(Bytes(49, 40))); // 16 bytes to the ring's end, 24 from its start
        metrics = audio.BufferMetrics;
        Assert.Equal((48u, 24u, 40u, 16u), (metrics.BytesFilled, metrics.WritePosition, metrics.ReadPosition, metrics.FreeSpace));

        // Prefilling with 0xEE shows that Read writes the zero tail itself and does not just leave
        // the buffer as it was.
        buffer.AsSpan().Fill(0xEE);
        // 64 bytes are asked for but only 48 are held, and Read still returns 64: bytes 41 to 88
        // cross the wrap, then 16 zeros, and the read position catches up with the write position
        // at 24.
        Assert.Equal(64, audio.Read(buffer, 0, 64));
        Assert.Equal(Bytes(41, 48), buffer[..48]);
        Assert.Equal(new byte[16], buffer[48..]);
        metrics = audio.BufferMetrics;
        Assert.Equal((0u, 24u, 24u, 64u), (metrics.BytesFilled, metrics.WritePosition, metrics.ReadPosition, metrics.FreeSpace));
        Assert.True(metrics.IsEmpty);
    }

    [Fact]
    public void Read_WhileGameWrites_LosesNoBytes()
    {
        using var pad = VirtualPadRuntime.CreateDualSenseController(DualSenseControllerSubType.Rev1,
            options => options.AudioSamplesRegionSize = 64);
        var audio = pad.WaveProvider;
        // 1 MiB through a 64-byte ring forces many wraps; every byte written is 1, so counting
        // ones counts bytes delivered, and zero padding adds nothing.
        const int total = 1 << 20;
        var stop = false;
        var game = Task.Run(() =>
        {
            var chunk = Enumerable.Repeat((byte)1, 16).ToArray();
            // WriteAudio may take fewer than 16 bytes while the ring is full, so only its return
            // value advances written.
            for (var written = 0; written < total && !Volatile.Read(ref stop);)
                written += BusStub.WriteAudio(chunk);
        });

        var buffer = new byte[16];
        var received = 0;
        var deadline = DateTime.UtcNow.AddSeconds(20);
        while ((!game.IsCompleted || !audio.BufferMetrics.IsEmpty) && DateTime.UtcNow < deadline)
        {
            audio.Read(buffer, 0, buffer.Length);
            received += buffer.AsSpan().Count((byte)1);
        }

        // Set before Wait so that a writer still looping after the 20-second deadline stops and
        // Wait returns.
        Volatile.Write(ref stop, true);
        game.Wait();
        Assert.Equal(total, received);
    }

    [Fact]
    public void ChunkSizeAndWriteWaitDelay_KeepValidValuesOnly()
    {
        using var pad = VirtualPadRuntime.CreateDualSenseController(DualSenseControllerSubType.Rev1);
        var audio = pad.WaveProvider;

        audio.ChunkSize = 3840;
        Assert.Equal(3840u, audio.ChunkSize);
        // 383 and 3848 are out of range, while 388 throws ArgumentException itself, because
        // Assert.Throws matches the exact type; after each failed set the value is still 3840.
        Assert.Throws<ArgumentOutOfRangeException>(() => audio.ChunkSize = 383);
        Assert.Throws<ArgumentOutOfRangeException>(() => audio.ChunkSize = 3848);
        Assert.Throws<ArgumentException>(() => audio.ChunkSize = 388);
        Assert.Equal(3840u, audio.ChunkSize);

        audio.MaxIsochPacketWriteWaitDelayUs = 5;
        Assert.Equal(5ul, audio.MaxIsochPacketWriteWaitDelayUs);
        // Values below 5 or above 2000 are rejected, and the value stays 5.
        Assert.Throws<ArgumentOutOfRangeException>(() => audio.MaxIsochPacketWriteWaitDelayUs = 4);
        Assert.Throws<ArgumentOutOfRangeException>(() => audio.MaxIsochPacketWriteWaitDelayUs = 2001);
        Assert.Equal(5ul, audio.MaxIsochPacketWriteWaitDelayUs);
    }

    [Fact]
    public void Downmix_OverWaveProvider_GivesFrontPair()
    {
        using var pad = VirtualPadRuntime.CreateDualSenseController(DualSenseControllerSubType.Rev1);
        // Eight shorts form two 4-channel frames, (1,2,3,4) and (5,6,7,8), so 16 bytes in all.
        short[] frames = [1, 2, 3, 4, 5, 6, 7, 8];
        BusStub.WriteAudio(MemoryMarshal.AsBytes(frames.AsSpan()).ToArray());

        var stereo = new byte[8];
        Assert.Equal(8, new Downmix4To2Provider(pad.WaveProvider).Read(stereo, 0, 8));

        // Each 4-channel frame gives its first two channels, so the 16 source bytes give 8 stereo
        // bytes: 1, 2, 5, 6.
        Assert.Equal([1, 2, 5, 6], MemoryMarshal.Cast<byte, short>(stereo).ToArray());
    }
}
