using System;
using System.Runtime.InteropServices;


namespace Nefarius.VirtualPad.Platform.Shared.Models
{
    /// <summary>
    /// Structure matching the data region the driver provisions for license parameters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct LicenseDetailsBlock
    {
        /// <summary>
        /// Length in UTF-16 characters of each fixed string field, including its terminator.
        /// </summary>
        public const int MaxCharacters = 64;
        public const int MaxNumberOfUsb20Ports = 15;

        public static LicenseDetailsBlock FromBytes(byte[] bytes)
        {
            var size = Marshal.SizeOf<LicenseDetailsBlock>();
            // Longer arrays are accepted; only the first size bytes are copied.
            if (bytes.Length < size) throw new Exception("Invalid parameter");

            // The bytes are staged in unmanaged memory because PtrToStructure reads from a
            // pointer.
            var ptr = Marshal.AllocHGlobal(size);

            try
            {
                Marshal.Copy(bytes, 0, ptr, size);
                return Marshal.PtrToStructure<LicenseDetailsBlock>(ptr);
            }
            finally
            {
                // Freed in finally so the buffer is released even if marshaling throws.
                Marshal.FreeHGlobal(ptr);
            }
        }

        /// <summary>
        /// License issuer name.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MaxCharacters)]
        public string LicenseIssuer;

        /// <summary>
        /// License holder.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MaxCharacters)]
        public string Licensee;

        /// <summary>
        /// UNIX timestamp when the license got issued.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public int CreationTimestamp;

        /// <summary>
        /// UNIX timestamp when the license expires.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public int ExpiryTimestamp;

        /// <summary>
        /// Number of USB 2.0 devices the driver is allowed to emulate.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public ushort NumberOfUsb20Ports;

        /// <summary>
        /// Number of USB 3.0 devices the driver is allowed to emulate.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public ushort NumberOfUsb30Ports;

        /// <summary>
        /// If true, unsigned code is allowed.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public bool AllowUnsigned;

        /// <summary>
        /// If true, API validation is skipped.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public bool SkipApiValidation;

        /// <summary>
        /// Feature flag field aggregating all available features into this single variable.
        /// </summary>
        [MarshalAs(UnmanagedType.U8)] public ulong FeatureFlags;

        /// <summary>
        /// Padding.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 234)]
        public byte[] Reserved;

        /// <summary>
        /// Base for the timestamp extension methods; timestamp 86400 maps to 1970-01-02 UTC.
        /// </summary>
        public static readonly DateTimeOffset UnixEpochOffset = new(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);
    }
}
