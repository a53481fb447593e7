using System;
using Nefarius.VirtualPad.Platform.Shared.Models;

namespace Nefarius.VirtualPad.Runtime
{
    /// <summary>
    ///     Info over the active runtime license, if existing.
    /// </summary>
    public sealed class ProductLicense
    {
        /// <summary>
        ///     The date and time the certificate was created.
        /// </summary>
        public DateTime CreatedAt { get; internal set; }

        /// <summary>
        ///     The date and time the certificate will expire.
        /// </summary>
        public DateTime ExpiresAt { get; internal set; }

        /// <summary>
        ///     Gets whether the certificate has expired or not.
        /// </summary>
        public bool HasExpired => ExpiresAt <= DateTime.Now;

        /// <summary>
        ///     The issuer of the license.
        /// </summary>
        public string Issuer { get; internal set; }

        /// <summary>
        ///     The licensee this license is issued for.
        /// </summary>
        public string Licensee { get; internal set; }

        /// <summary>
        ///     The features this license enables.
        /// </summary>
        public VPadFeatureFlag FeatureFlags { get; internal set; }
    }
}
