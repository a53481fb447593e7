using System;
using System.IO;

using Nefarius.VirtualPad.Platform.Shared.Util;


namespace Nefarius.VirtualPad.Platform.Shared
{
    /// <summary>
    /// Names, registry paths and download locations shared by the runtime, setup and service
    /// components.
    /// </summary>
    public static class VirtualPadConstants
    {
        /// <summary>
        /// Full hardware ID of the Virtual PAD driver instance.
        /// </summary>
        public const string HardwareId = "Nefarius\\VirtualPad";

        /// <summary>
        /// Name of the Virtual PAD core device driver Windows service.
        /// </summary>
        public const string DriverServiceName = "nssvpd";

        /// <summary>
        /// The name of the runtime binary assembly without file extension.
        /// </summary>
        public const string RuntimeLibraryName = "NefariusVirtualPadRuntime";

        /// <summary>
        /// The name of the runtime binary assembly WITH file extension.
        /// </summary>
        public const string RuntimeLibraryFileName = $"{RuntimeLibraryName}.dll";

        /// <summary>
        /// Publisher of the runtime.
        /// </summary>
        public const string PublisherName = "Nefarius Software Solutions e.U.";

        /// <summary>
        /// Where the Setup app stores informational data.
        /// </summary>
        public const string SetupRegistryPath =
            $@"SOFTWARE\{PublisherName}\Nefarius VirtualPad Driver Runtime";

        /// <summary>
        /// Where you'll find the uninstallation information in the Windows Registry.
        /// </summary>
        public const string UninstallRegistryPath =
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        /// <summary>
        /// Uninstallation information of this product.
        /// </summary>
        public const string AppUninstallRegistryPath =
            UninstallRegistryPath + @"\Nefarius VirtualPad Driver Runtime";

        /// <summary>
        /// Registry value name of the setup version.
        /// </summary>
        public const string RegValueSetupVersion = @"SetupVersion";

        /// <summary>
        /// Registry value name of the runtime InstanceId.
        /// </summary>
        public const string RegValueInstanceId = "InstanceId";

        /// <summary>
        /// Name of the product.
        /// </summary>
        public const string ProductName = "Nefarius VirtualPad Driver Runtime";

        /// <summary>
        /// Short name of the product for UI purposes.
        /// </summary>
        public const string ProductShortName = "VirtualPad";

        /// <summary>
        /// Folder to where the components will be installed.
        /// </summary>
        public const string ProgramFilesManufacturerName = "Nefarius Software Solutions";

        /// <summary>
        /// Name of the tray application.
        /// </summary>
        public const string TrayAppName = "NefariusVirtualPadDriverNotifications";

        /// <summary>
        /// Name of the tray application's executable.
        /// </summary>
        public const string TrayAppExeName = "NefariusVirtualPadDriverNotifications.exe";

        /// <summary>
        /// File path on the host to download the tray application from.
        /// </summary>
        public const string TrayAppUrl = "publish/{0}/NefariusVirtualPadDriverNotifications.exe";

        /// <summary>
        /// Name of the updater application.
        /// </summary>
        /// <remarks>Deprecated in favor of <see cref="WatchdogName"/>.</remarks>
        [Obsolete]
        public const string UpdaterName = "NefariusVirtualPadDriverServiceUpdater";

        /// <summary>
        /// Name of the updater application's executable.
        /// </summary>
        /// <remarks>Deprecated in favor of <see cref="WatchdogExeName"/>.</remarks>
        [Obsolete]
        public const string UpdaterExeName = "NefariusVirtualPadDriverServiceUpdater.exe";

        #region Watchdog service

        /// <summary>
        /// Name of the watchdog application.
        /// </summary>
        public const string WatchdogName = "NefariusVirtualPadDriverService";

        /// <summary>
        /// DEPRECATED, use <see cref="WatchdogName" />.
        /// </summary>
        [Obsolete]
        public const string WatchdogUpdaterName = "Nefarius VirtualPad Driver Service Self-Updater";

        /// <summary>
        /// Name of the watchdog application's executable.
        /// </summary>
        public const string WatchdogExeName = "NefariusVirtualPadDriverService.exe";

        /// <summary>
        /// Name of the background service the watchdog app will install to get started without a user logged in.
        /// </summary>
        public const string WatchdogServiceName = "NefariusVirtualPadDriverService";

        /// <summary>
        /// Description text for the watchdog Windows service.
        /// </summary>
        public const string WatchdogServiceDescription =
            "Keeps the Nefarius VirtualPad Driver license and framework components up to date.\r\n\r\n" +
            "You can read more about this solution here: https://docs.vendor.example/projects/VirtualPad/";

        /// <summary>
        /// Where the watchdog app is located on the host.
        /// </summary>
        public const string WatchdogRelativeUrl = "publish/{0}/NefariusVirtualPadDriverService.exe";

        #endregion

        #region Scheduled task

        /// <summary>
        /// Name of the scheduled task for the updater app.
        /// </summary>
        /// <remarks>Deprecated in favor of <see cref="WatchdogName"/>.</remarks>
        [Obsolete]
        public const string UpdaterScheduledTaskName = "NefariusVirtualPadDriverServiceUpdater";

        #endregion

        #region Setup App

        /// <summary>
        /// Name of the setup application's executable.
        /// </summary>
        public const string SetupExeName = "NefariusVirtualPadDriverInstaller.exe";

        /// <summary>
        /// Name of the setup application.
        /// </summary>
        public const string SetupName = "Nefarius VirtualPad Driver Runtime Installer";

        /// <summary>
        /// File path on the host to download the setup application from.
        /// </summary>
        public const string SetupUrl = "publish/NefariusVirtualPadDriverInstaller.exe";

        #endregion

        #region Service

        /// <summary>
        /// Name of the service that serves the license and Framework updates.
        /// </summary>
        public const string WatchdogServiceDisplayName = "Nefarius VirtualPad Driver Service";

        #endregion

        #region Licensing

        /// <summary>
        /// The name of the environment variable that will be read from <see cref="Environment.GetEnvironmentVariable(string)"/>.
        /// </summary>
        public const string LicenseIdEnvironmentVariableName = "VPAD_RUNTIME_SETUP_LICENSE_ID";

        /// <summary>
        /// Default license ID to request when not set via environment variable.
        /// </summary>
        public static string DefaultLicenseId =>
            !string.IsNullOrEmpty(Environment.GetEnvironmentVariable(LicenseIdEnvironmentVariableName))
                ? Environment.GetEnvironmentVariable(LicenseIdEnvironmentVariableName)
                : "dsx";

        /// <summary>
        /// Reads the currently installed license ID from the registry.
        /// </summary>
        public static string? CurrentLicenseId
        {
            // Opens the driver service Parameters key read-only and without creating it, so a
            // missing key yields null.
            get
            {
                using var key = RegistryHelper.GetLocalMachineValueNativeHiveSubKey(
                    $@"SYSTEM\CurrentControlSet\Services\{DriverServiceName}\Parameters",
                    false,
                    false);

                // Returns null when the key or value is absent or the value is not a string.
                return key?.GetValue("LicenseId") as string;
            }
        }

        #endregion

        /// <summary>
        /// Download location of the setup application.
        /// </summary>
        public static readonly Uri SetupDownloadLocation =
            new($"{ApiServiceHostUrl}{SetupUrl}");

        /// <summary>
        /// URI to the ARM64 build of the Microsoft VC++ Runtime redistributable.
        /// </summary>
        /// <remarks>Provided by Microsoft.</remarks>
        public static Uri VcRedistArm64Uri => new("https://aka.ms/vs/17/release/vc_redist.arm64.exe");

        /// <summary>
        /// Base URL of the API service host.
        /// </summary>
        public const string ApiServiceHostUrl = "https://vpad.api.vendor.example/";

        /// <summary>
        /// Alternate API host kept beside the primary one.
        /// </summary>
        public const string ApiServicePolishFallbackHostUrl = "https://pl.vpad.api.vendor.example/";

        /// <summary>
        /// Full per-architecture download locations built from the primary host at compile time.
        /// </summary>
        public const string WatchdogUrlX64 = ApiServiceHostUrl + "publish/x64/NefariusVirtualPadDriverService.exe";

        public const string WatchdogUrlARM64 = ApiServiceHostUrl + "publish/arm64/NefariusVirtualPadDriverService.exe";

        public const string WatchdogUrlX86 = ApiServiceHostUrl + "publish/x86/NefariusVirtualPadDriverService.exe";

        /// <summary>
        /// Name of the uninstall script.
        /// </summary>
        public const string UninstallScriptName = "cleanup.cmd";

        /// <summary>
        /// Name of the ETW trace provider registration manifest.
        /// </summary>
        public const string RuntimeManifestFileName = "VPadRuntimeETW.man";
    }
}
