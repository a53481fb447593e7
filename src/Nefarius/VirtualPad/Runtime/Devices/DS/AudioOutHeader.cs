using System;
using System.Runtime.CompilerServices;
using System.Threading;


namespace Nefarius.VirtualPad.Runtime.Devices.DS
{
    /// <summary>
    /// Managed view over the shared-memory audio-OUT header. All
    /// field reads and writes use Volatile semantics.
    /// </summary>
    internal readonly unsafe struct AudioOutHeader
    {
        /// <summary>
        /// Points into memory shared with the driver; this struct neither owns nor frees it.
        /// </summary>
        private readonly Internal.DualSense.VIRTUAL_PAD_DS_AUDIO_OUT_MEM_HDR* _ptr;

        public AudioOutHeader(void* ptr)
        {
            _ptr = (Internal.DualSense.VIRTUAL_PAD_DS_AUDIO_OUT_MEM_HDR*)ptr;
        }

        #region Volatile accessors

        /// <summary>
        /// Chunk size in bytes.
        /// </summary>
        public uint ChunkSize
        {
            get => Volatile.Read(ref _ptr->ChunkSize);
            set => Volatile.Write(ref _ptr->ChunkSize, value);
        }

        /// <summary>
        /// Positions are byte offsets into the data area, in the range 0 to Capacity minus 1 while
        /// the driver keeps them consistent.
        /// </summary>
        public uint WritePos => Volatile.Read(ref _ptr->WritePos);
        public uint ReadPos => Volatile.Read(ref _ptr->ReadPos);
        public uint Capacity => Volatile.Read(ref _ptr->Capacity);
        public uint DataCount => Volatile.Read(ref _ptr->DataCount);

        /// <summary>
        /// Min URB completion delay, in microseconds.
        /// </summary>
        [Obsolete("Currently unused.")]
        public ulong MinUrbCompletionDelayUs
        {
            get => Volatile.Read(ref _ptr->MinUrbCompletionDelayUs);
            set => Volatile.Write(ref _ptr->MinUrbCompletionDelayUs, value);
        }

        /// <summary>
        /// Max URB completion delay, in microseconds.
        /// </summary>
        [Obsolete("Currently unused.")]
        public ulong MaxUrbCompletionDelayUs
        {
            get => Volatile.Read(ref _ptr->MaxUrbCompletionDelayUs);
            set => Volatile.Write(ref _ptr->MaxUrbCompletionDelayUs, value);
        }

        /// <summary>
        /// Max isochronous packet write wait delay, in microseconds.
        /// </summary>
        public ulong MaxIsochPacketWriteWaitDelayUs
        {
            get => Volatile.Read(ref _ptr->MaxIsochPacketWriteWaitDelayUs);
            set => Volatile.Write(ref _ptr->MaxIsochPacketWriteWaitDelayUs, value);
        }

        #endregion

        public bool IsEmpty => DataCount == 0;
        public bool IsFull => DataCount >= Capacity;

        /// <summary>
        /// Free space in bytes. Returns 0 when full.
        /// </summary>
        public uint FreeSpace => Capacity - DataCount;

        /// <summary>
        /// Span view over the data area. The data area starts immediately after this
        /// header in shared memory and extends to <see cref="Capacity"/> bytes.
        /// </summary>
        private ReadOnlySpan<byte> DataRegion
        {
            get
            {
                // The data area begins right after the native header, so its size fixes the offset
                // of byte 0 of the ring.
                var hdrSize = sizeof(Internal.DualSense.VIRTUAL_PAD_DS_AUDIO_OUT_MEM_HDR);
                var bytePtr = (byte*)_ptr + hdrSize;
                // The checked cast throws OverflowException if Capacity exceeds int.MaxValue
                // instead of producing a negative length.
                return new ReadOnlySpan<byte>(bytePtr, checked((int)Capacity));
            }
        }

        /// <summary>
        /// Get a contiguous slice of unconsumed data starting at <see cref="ReadPos"/>,
        /// without modifying any state. The slice may be shorter than <see cref="DataCount"/>
        /// because of the wrap point; call again after <see cref="Consume"/> to drain the rest.
        /// Returns false when there's nothing to read.
        /// </summary>
        public bool TryGetReadableSpan(int maxCount, out ReadOnlySpan<byte> span)
        {
            // DataCount is read once and reused so both checks see the same value despite
            // concurrent writes.
            var count = (int)DataCount;
            if (count == 0)
            {
                span = default;
                return false;
            }

            // Bytes from ReadPos to the end of the ring; with Capacity 1000 and ReadPos 900 at
            // most 100 bytes are returned.
            var contiguous = (int)(Capacity - ReadPos);
            var n = Math.Min(count, maxCount);
            n = Math.Min(n, contiguous);

            span = DataRegion.Slice((int)ReadPos, n);
            return true;
        }

        /// <summary>
        /// Two disjoint slices covering all unconsumed bytes. The second slice may be
        /// empty when nothing has wrapped around the ring boundary.
        /// </summary>
        public bool TryGetReadableSpans(int maxCount, out ReadOnlySpan<byte> first,
            out ReadOnlySpan<byte> second)
        {
            var total = (int)DataCount;
            if (total == 0)
            {
                first = default;
                second = default;
                return false;
            }

            // maxCount caps the total across both slices, not each slice separately.
            var n = Math.Min(total, maxCount);
            var tailFromRead = (int)ReadPos;
            var untilCap = (int)Capacity - tailFromRead;

            // When the request fits before the end of the ring only one slice is needed.
            if (n <= untilCap)
            {
                first = DataRegion.Slice(tailFromRead, n);
                second = default;
            }
            else
            {
                first = DataRegion.Slice(tailFromRead, untilCap);
                // With Capacity 1000, ReadPos 900 and n 250, first covers 100 bytes and second
                // covers bytes 0 to 149.
                var rest = n - untilCap;
                second = DataRegion.Slice(0, rest);
            }

            return true;
        }

        /// <summary>
        /// Advance reader and decrement DataCount: ReadPos is written first, then DataCount.
        /// </summary>
        /// <param name="count">Number of bytes consumed.</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Consume(uint count)
        {
            // Capacity is read once so the modulo and any later use agree; a zero Capacity would
            // throw DivideByZeroException.
            var cap = Capacity;
            // Wraps past the end; ReadPos 900 plus 250 with Capacity 1000 gives 150.
            var newRead = (ReadPos + count) % cap;

            // ReadPos is published before DataCount so the writer never sees freed space whose
            // read position has not yet moved. DataCount is decremented atomically, as the driver
            // increments it concurrently.
            Volatile.Write(ref _ptr->ReadPos, newRead);
            Interlocked.Add(ref _ptr->DataCount, 0u - count);
        }

        public override string ToString() =>
            $"Capacity: {Capacity}, IsEmpty: {IsEmpty}, IsFull: {IsFull}, FreeSpace: {FreeSpace}";
    }
}
