/*
 * Exposes one boolean test for each emulated device type over a ProductLicense's FeatureFlags, so
 * callers can check whether the license allows, for example, Xbox 360 or DualSense emulation.
 */
using Nefarius.VirtualPad.Platform.Shared;
using Nefarius.VirtualPad.Platform.Shared.Models;


namespace Nefarius.VirtualPad.Runtime
{
    public static class ProductLicenseExtensions
    {
        /// <summary>
        /// Enum.HasFlag is true only when every bit of the given flag is set, so a flag made of
        /// several bits reports false if only some of them are present.
        /// </summary>
        public static bool HasFeatureXbox360(this ProductLicense license) =>
            license.FeatureFlags.HasFlag(VPadFeatureFlag.Xbox360);

        public static bool HasFeatureDualShock4Rev1(this ProductLicense license) =>
            license.FeatureFlags.HasFlag(VPadFeatureFlag.DualShock4Rev1);

        public static bool HasFeatureDualShock4Rev2(this ProductLicense license) =>
            license.FeatureFlags.HasFlag(VPadFeatureFlag.DualShock4Rev2);

        public static bool HasFeatureDualSenseRev1NoAudio(this ProductLicense license) =>
            license.FeatureFlags.HasFlag(VPadFeatureFlag.DualSenseRev1NoAudio);

        /// <summary>
        /// This is checked separately from the no-audio variant above, so a caller that accepts
        /// either variant must test both methods.
        /// </summary>
        public static bool HasFeatureDualSenseRev1Audio(this ProductLicense license) =>
            license.FeatureFlags.HasFlag(VPadFeatureFlag.DualSenseRev1Audio);

        public static bool HasFeatureProX(this ProductLicense license) =>
            license.FeatureFlags.HasFlag(VPadFeatureFlag.ProX);

        public static bool HasFeatureJoystick(this ProductLicense license) =>
            license.FeatureFlags.HasFlag(VPadFeatureFlag.Joystick);

        public static bool HasFeatureXboxOneEliteSeries1(this ProductLicense license) =>
            license.FeatureFlags.HasFlag(VPadFeatureFlag.XboxOneEliteSeries1);

        public static bool HasFeatureXboxOneEliteSeries2(this ProductLicense license) =>
            license.FeatureFlags.HasFlag(VPadFeatureFlag.XboxOneEliteSeries2);
    }
}
