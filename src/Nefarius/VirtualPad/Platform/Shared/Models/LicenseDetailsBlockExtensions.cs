/*
 * Converts a LicenseDetailsBlock's UNIX-second timestamps into UTC DateTimeOffset values and
 * compares them with the current UTC time.
 */
using System;


namespace Nefarius.VirtualPad.Platform.Shared.Models
{
    public static class LicenseDetailsBlockExtensions
    {
        public static DateTimeOffset CreatedAt(this LicenseDetailsBlock block) =>
            LicenseDetailsBlock.UnixEpochOffset.AddSeconds(block.CreationTimestamp);

        public static DateTimeOffset ExpiresAt(this LicenseDetailsBlock block) =>
            LicenseDetailsBlock.UnixEpochOffset.AddSeconds(block.ExpiryTimestamp);

        /// <summary>
        /// True from three days before expiry onward, so it stays true after HasExpired also turns
        /// true.
        /// </summary>
        public static bool ExpiresSoon(this LicenseDetailsBlock block) =>
            block.ExpiresAt().AddDays(-3) <= DateTimeOffset.UtcNow;

        public static bool HasExpired(this LicenseDetailsBlock block) =>
            block.ExpiresAt() <= DateTimeOffset.UtcNow;
    }
}
