/*
 * Checks LicenseDetailsBlock parsing and its expiry helpers, and that VirtualPadRuntime.License
 * reflects whatever block BusStub provisions: missing when there is none, and otherwise the
 * issuer, licensee, timestamps, expiry and feature flags taken from the marshaled bytes.
 */
using System;
using System.Runtime.InteropServices;
using Nefarius.VirtualPad.Platform.Shared.Models;
using Nefarius.VirtualPad.Runtime.Exceptions;
using Xunit;

namespace Nefarius.VirtualPad.Runtime.Tests;

public class LicenseTests
{
    [Fact]
    public void FromBytes_RejectsShortArray()
    {
        // Assert.Throws matches the exact type, so a 16-byte array must fail with System.Exception
        // itself and not a subclass.
        Assert.Throws<Exception>(() => LicenseDetailsBlock.FromBytes(new byte[16]));
    }

    [Theory]
    [InlineData(10, false, false)]
    [InlineData(2, true, false)]
    [InlineData(-1, true, true)]
    public void ExpiresSoonAndHasExpired_FollowExpiry(int daysLeft, bool expiresSoon, bool hasExpired)
    {
        var block = new LicenseDetailsBlock
        {
            ExpiryTimestamp = (int)DateTimeOffset.UtcNow.AddDays(daysLeft).ToUnixTimeSeconds()
        };

        // Ten days out is neither soon nor expired, two days is soon, and one day past counts as
        // both, so ExpiresSoon stays true after expiry.
        Assert.Equal(expiresSoon, block.ExpiresSoon());
        Assert.Equal(hasExpired, block.HasExpired());
    }

    /// <summary>
    /// Marshals the block into unmanaged memory sized by Marshal.SizeOf and copies it back out as
    /// bytes; the buffer is freed in finally even if marshaling throws.
    /// </summary>
    private static byte[] ToBytes(LicenseDetailsBlock block)
    {
        var bytes = new byte[Marshal.SizeOf<LicenseDetailsBlock>()];
        var ptr = Marshal.AllocHGlobal(bytes.Length);
        try
        {
            Marshal.StructureToPtr(block, ptr, false);
            Marshal.Copy(ptr, bytes, 0, bytes.Length);
            return bytes;
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }
    }

    [Fact]
    public void License_WithoutBlock_IsMissing()
    {
        // BusStub state is static and shared across tests, so clearing it here makes the getter
        // see no block.
        BusStub.ProvisionLicense(null);

        Assert.Throws<VirtualPadApiDriverLicenseMissingException>(() => VirtualPadRuntime.License);
    }

    [Fact]
    public void License_CarriesProvisionedBlock()
    {
        const VPadFeatureFlag flags = VPadFeatureFlag.DualShock4Rev2 | VPadFeatureFlag.DualSenseRev1Audio;
        var created = DateTimeOffset.UtcNow.AddDays(-30);
        var block = new LicenseDetailsBlock
        {
            LicenseIssuer = "Test Issuer",
            Licensee = "Jane Doe",
            CreationTimestamp = (int)created.ToUnixTimeSeconds(),
            ExpiryTimestamp = (int)created.AddDays(60).ToUnixTimeSeconds(),
            FeatureFlags = (ulong)flags,
            Reserved = new byte[234]
        };
        try
        {
            BusStub.ProvisionLicense(ToBytes(block));
            var license = VirtualPadRuntime.License;

            Assert.Equal(("Test Issuer", "Jane Doe"), (license.Issuer, license.Licensee));
            // Timestamps are stored as Unix seconds and come out as local DateTime values.
            Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(block.CreationTimestamp).LocalDateTime, license.CreatedAt);
            Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(block.ExpiryTimestamp).LocalDateTime, license.ExpiresAt);
            Assert.False(license.HasExpired);

            (Func<ProductLicense, bool> check, VPadFeatureFlag flag)[] features =
            [
                (ProductLicenseExtensions.HasFeatureXbox360, VPadFeatureFlag.Xbox360),
                (ProductLicenseExtensions.HasFeatureDualShock4Rev1, VPadFeatureFlag.DualShock4Rev1),
                (ProductLicenseExtensions.HasFeatureDualShock4Rev2, VPadFeatureFlag.DualShock4Rev2),
                (ProductLicenseExtensions.HasFeatureDualSenseRev1NoAudio, VPadFeatureFlag.DualSenseRev1NoAudio),
                (ProductLicenseExtensions.HasFeatureDualSenseRev1Audio, VPadFeatureFlag.DualSenseRev1Audio),
                (ProductLicenseExtensions.HasFeatureProX, VPadFeatureFlag.ProX),
                (ProductLicenseExtensions.HasFeatureJoystick, VPadFeatureFlag.Joystick),
                (ProductLicenseExtensions.HasFeatureXboxOneEliteSeries1, VPadFeatureFlag.XboxOneEliteSeries1),
                (ProductLicenseExtensions.HasFeatureXboxOneEliteSeries2, VPadFeatureFlag.XboxOneEliteSeries2)
            ];
            // Each feature check must match flag membership, so only the DualShock4Rev2 and
            // DualSenseRev1Audio checks are true, and the rest guard against false positives.
            foreach (var (check, flag) in features)
                Assert.Equal(flags.HasFlag(flag), check(license));

            // Provisioning again with an expiry one minute ago must flip HasExpired, so License
            // has to reflect the new block and not an earlier read.
            block.ExpiryTimestamp = (int)DateTimeOffset.UtcNow.AddMinutes(-1).ToUnixTimeSeconds();
            BusStub.ProvisionLicense(ToBytes(block));
            Assert.True(VirtualPadRuntime.License.HasExpired);
        }
        finally
        {
            // Clears the provisioned block even if an assertion fails, so no other test inherits
            // it.
            BusStub.ProvisionLicense(null);
        }
    }
}
