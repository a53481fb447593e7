/*
 * Reports whether the machine's native architecture is ARM64 by querying the current process
 * through IsWow64Process2.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Nefarius.ViGEm.Shared.Util
{
    public static class ArchitectureInfo
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool IsWow64Process2(IntPtr process, out ushort processMachine, out ushort nativeMachine);

        public static bool IsArm64
        {
            get
            {
                using var process = Process.GetCurrentProcess();
                // nativeMachine describes the host hardware even when this process runs emulated,
                // so an x64 build on ARM64 still reports true.
                IsWow64Process2(process.Handle, out _, out var nativeMachine);
                return nativeMachine == /* IMAGE_FILE_MACHINE_ARM64 */ 0xAA64;
            }
        }
    }
}
