using System;
using Nefarius.VirtualPad.Platform.Shared.Models;
using Xunit;

namespace Nefarius.VirtualPad.Runtime.Tests;

public class LicenseBlockTests
{
    [Fact]
    public void FromBytes_RejectsShortArray()
    {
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

        Assert.Equal(expiresSoon, block.ExpiresSoon());
        Assert.Equal(hasExpired, block.HasExpired());
    }
}
