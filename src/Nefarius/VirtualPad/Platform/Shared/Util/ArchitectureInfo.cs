/*
 * Reports whether the native machine is ARM64 by asking Windows for the native architecture rather
 * than the process's own, so an emulated x64 or x86 process on ARM64 still reports true.
 */
using System;
using System.Runtime.InteropServices;


namespace Nefarius.VirtualPad.Platform.Shared.Util
{
    public static class ArchitectureInfo
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool IsWow64Process2(IntPtr process,
            out ushort processMachine, out ushort nativeMachine);

        public static bool IsArm64
        {
            get
            {
                using var process = System.Diagnostics.Process.GetCurrentProcess();
                IsWow64Process2(process.Handle, out _, out var arch);

                return arch == /* IMAGE_FILE_MACHINE_ARM64 */ 0xAA64;
            }
        }
    }
}
