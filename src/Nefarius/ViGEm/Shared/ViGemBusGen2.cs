using System;
using Microsoft.Win32;
using Nefarius.ViGEm.Shared.Util;
using Nefarius.VirtualPad.Platform.Shared.Util;

namespace Nefarius.ViGEm.Shared
{
    /// <summary>
    ///     ViGem Bus Gen2 globals (should have been in the driver, lol)
    /// </summary>
    public static class ViGemBusGen2
    {
        /// <summary>
        ///     Driver hardware ID string.
        /// </summary>
        public const string HardwareId = "Nefarius\\VirtualPad";

        /// <summary>
        ///     Name of the driver service to control.
        /// </summary>
        public const string DriverServiceName = "nssvpd";

        /// <summary>
        ///     Vigem bus library name on the OS.
        /// </summary>
        public const string RuntimeLibraryName = "NefariusVirtualPadRuntime";

        /// <summary>
        ///     Vigem bus library filename on the OS.
        /// </summary>
        public const string RuntimeLibraryFileName = "NefariusVirtualPadRuntime.dll";

        /// <summary>
        ///     The name of the publisher component.
        /// </summary>
        public const string PublisherName = "Nefarius Software Solutions e.U.";

        /// <summary>
        /// The location in the registry of the setup information 
        /// </summary>
        public const string SetupRegistryPath = "SOFTWARE\\" + PublisherName + "\\" + ProductName;

        /// <summary>
        /// The uninstall registry location of all installed apps
        /// </summary>
        public const string UninstallRegistryPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";

        /// <summary>
        /// The location in the registry of the "Apps and Features" uninstall entry
        /// </summary>
        public const string AppUninstallRegistryPath = UninstallRegistryPath + "\\" + ProductName;

        /// <summary>
        /// The registry value containing the setup version
        /// </summary>
        public const string RegValueSetupVersion = "SetupVersion";

        /// <summary>
        /// The registry value containing the device instance ID of the bus
        /// </summary>
        public const string RegValueInstanceId = "InstanceId";

        /// <summary>
        ///     The technology name of this product.
        /// </summary>
        public const string ProductName = "Nefarius VirtualPad Driver Runtime";

        /// <summary>
        ///     The short product name of this product.
        /// </summary>
        public const string ProductShortName = "VirtualPad";

        /// <summary>
        ///     Program Files manufacturer folder.
        /// </summary>
        public const string ProgramFilesManufacturerName = "Nefarius Software Solutions";

        /// <summary>
        ///     The tray app display name.
        /// </summary>
        public const string TrayAppName = "NefariusVirtualPadDriverNotifications";

        /// <summary>
        ///     The tray app executable name.
        /// </summary>
        public const string TrayAppExeName = TrayAppName + ".exe";

        /// <summary>
        ///     The relative download location of the notification tray app.
        /// </summary>
        public const string TrayAppUrl = "publish/{0}/" + TrayAppName + ".exe";

        /// <summary>
        ///     Updater service name.
        /// </summary>
        public const string UpdaterName = "NefariusVirtualPadDriverServiceUpdater";

        /// <summary>
        ///     The updater executable name.
        /// </summary>
        public const string UpdaterExeName = UpdaterName + ".exe";

        /// <summary>
        ///     The watchdog background service display name.
        /// </summary>
        public const string WatchdogName = "NefariusVirtualPadDriverService";

        /// <summary>
        ///     The updater (scheduled task) background service display name.
        /// </summary>
        public const string WatchdogUpdaterName = "Nefarius VirtualPad Driver Service Self-Updater";

        /// <summary>
        ///     The watchdog background service executable name. Can be used to check if the service is up and running.
        /// </summary>
        public const string WatchdogExeName = WatchdogName + ".exe";

        /// <summary>
        ///     The watchdog background service name. Can be used to invoke an update check.
        /// </summary>
        public const string WatchdogServiceName = WatchdogName;

        /// <summary>
        ///     The relative download location of the background service.
        /// </summary>
        public const string WatchdogRelativeUrl = "publish/{0}/" + WatchdogExeName;

        /// <summary>
        ///     The background service updater scheduled task.
        /// </summary>
        public const string UpdaterScheduledTaskName = UpdaterName;

        /// <summary>
        ///     The full bootstrapper installer executable name.
        /// </summary>
        public const string SetupExeName = "NefariusVirtualPadDriverInstaller.exe";

        /// <summary>
        ///     The full bootstrapper installer name.
        /// </summary>
        public const string SetupName = "Nefarius VirtualPad Driver Runtime Installer";

        /// <summary>
        ///     The relative download location of the full installer executable.
        /// </summary>
        public const string SetupUrl = "publish/" + SetupExeName;

        /// <summary>
        ///     The background service display name
        /// </summary>
        public const string WatchdogServiceDisplayName = "Nefarius VirtualPad Driver Service";

        /// <summary>
        ///     Defines the name of the environment variable used to set the license ID to use with the setup. If the environment
        ///     variable is not set a default evaluation license is used.
        /// </summary>
        public const string LicenseIdEnvironmentVariableName = "VPAD_RUNTIME_SETUP_LICENSE_ID";

        /// <summary>
        ///     Gets the URL for the vcRedist package (ARM64)
        /// </summary>
        public static Uri VcRedistArm64Uri { get => new Uri("https://aka.ms/vs/17/release/vc_redist.arm64.exe"); }

        /// <summary>
        /// Absolute form of WatchdogRelativeUrl with "x64" filled in for {0}; keep the file name in
        /// step with WatchdogExeName.
        /// </summary>
        public const string WatchdogUrlX64 =
            "https://updates.example/publish/x64/NefariusVirtualPadDriverService.exe";

        /// <summary>
        /// Same as the x64 location with "x86" filled in for {0}; both must change together if the
        /// publish layout changes.
        /// </summary>
        public const string WatchdogUrlX86 =
            "https://updates.example/publish/x86/NefariusVirtualPadDriverService.exe";

        /// <summary>
        /// Plain file name with no path; callers decide where it is placed and run from.
        /// </summary>
        public const string UninstallScriptName = "cleanup.cmd";

        /// <summary>
        /// Plain file name with no path; the ".man" extension marks it as an event manifest for the
        /// runtime.
        /// </summary>
        public const string RuntimeManifestFileName = "VPadRuntimeETW.man";

        /// <summary>
        ///     Gets the default license ID to use with the installer. If the environment variable is set, just return it's
        ///     content. Otherwise default to the community edition license.
        /// </summary>
        public static string DefaultLicenseId
        {
            // Evaluated on each access, so changing the environment variable in-process takes
            // effect on the next read.
            get
            {
                // Non-empty value of the environment variable wins; an unset or empty variable
                // falls back to "community-edition". The variable is read twice, so a change
                // between the check and the read can return a different value, including null.
                return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable(LicenseIdEnvironmentVariableName))
                    ? Environment.GetEnvironmentVariable(LicenseIdEnvironmentVariableName)
                    : "community-edition";
            }
        }

        /// <summary>
        ///     Gets the installed driver's current device license.
        /// </summary>
        public static string CurrentLicenseId
        {
            // Reads the registry on every access; nothing is cached, so callers see a license
            // changed by the driver or installer without restarting.
            get
            {
                // Opens the driver service's Parameters key under HKLM read-only (false), in the
                // native hive, so a 32-bit process still reads the 64-bit view rather than the
                // redirected one.
                using (var regDevParams = RegistryHelper.GetLocalMachineValueNativeHiveSubKey(
                    $"SYSTEM\\CurrentControlSet\\Services\\{DriverServiceName}\\Parameters", false))
                {
                    // Returns null when the value is missing or is not a string. If the key itself
                    // cannot be opened, regDevParams would be null and this dereference throws
                    // instead of returning null.
                    return regDevParams.GetValue("LicenseId") as string;
                }
            }
        }

        /// <summary>
        /// Absolute form of SetupUrl; the file name here must stay equal to SetupExeName. Built
        /// once when the type is first used.
        /// </summary>
        public static readonly Uri SetupDownloadLocation =
            new Uri("https://updates.example/publish/NefariusVirtualPadDriverInstaller.exe");

        /// <summary>
        /// The username for the license API.
        /// </summary>
        public const string LicenseApiUsername = "system";

        /// <summary>
        /// The password for the license API.
        /// </summary>
        public const string LicenseApiPassword = "<LICENSE_API_PASSWORD>";
    }
}
