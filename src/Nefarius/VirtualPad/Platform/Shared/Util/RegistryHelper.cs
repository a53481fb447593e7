/*
 * Opens HKLM subkeys in the 64-bit registry view on 64-bit or ARM64 Windows, so a 32-bit process
 * is not redirected to its WOW64 view, and reads typed values from them.
 */
using System;

using Microsoft.Win32;


namespace Nefarius.VirtualPad.Platform.Shared.Util
{
    public static class RegistryHelper
    {
        public static RegistryKey GetLocalMachineValueNativeHiveSubKey(string keyPath, bool writable = false, bool createIfNotFound = true)
        {
            var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine,
                Environment.Is64BitOperatingSystem || ArchitectureInfo.IsArm64
                    ? RegistryView.Registry64
                    : RegistryView.Default);
            var target = hklm.OpenSubKey(keyPath, writable);

            if (target is null)
            {
                // When creation is off, a missing key returns null, which the generic reader turns
                // into defaultValue.
                if (!createIfNotFound) return null;
                target = hklm.CreateSubKey(keyPath);
            }

            return target;
        }
    }


    public static class RegistryHelper<T>
    {
        public static T GetLocalMachineValueNativeHiveValue(string keyPath, string valueName, T defaultValue = default)
        {
            using var target = RegistryHelper.GetLocalMachineValueNativeHiveSubKey(keyPath, createIfNotFound: false);
            // The cast throws when the stored value is not a T.
            return target is null ? defaultValue : (T)target.GetValue(valueName, defaultValue);
        }
    }
}
