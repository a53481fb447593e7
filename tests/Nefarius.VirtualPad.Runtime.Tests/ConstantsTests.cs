/*
 * Checks that DefaultLicenseId is read from the environment variable on each access: when the
 * variable is set, VirtualPadConstants and ViGemBusGen2 both return its value, and when it is
 * removed, each falls back to its own default, and the two defaults differ.
 */
using System;
using Nefarius.ViGEm.Shared;
using Nefarius.VirtualPad.Platform.Shared;
using Xunit;

namespace Nefarius.VirtualPad.Runtime.Tests;

public class ConstantsTests
{
    [Fact]
    public void DefaultLicenseId_ComesFromEnvironmentOrFallsBack()
    {
        const string name = VirtualPadConstants.LicenseIdEnvironmentVariableName;
        var saved = Environment.GetEnvironmentVariable(name);
        try
        {
            Environment.SetEnvironmentVariable(name, "site-licence-42");
            Assert.Equal("site-licence-42", VirtualPadConstants.DefaultLicenseId);
            Assert.Equal("site-licence-42", ViGemBusGen2.DefaultLicenseId);

            Environment.SetEnvironmentVariable(name, null);
            Assert.Equal("dsx", VirtualPadConstants.DefaultLicenseId);
            Assert.Equal("community-edition", ViGemBusGen2.DefaultLicenseId);
        }
        finally
        {
            // Environment variables belong to the whole process, so the saved value is restored
            // even when an assertion fails; restoring null deletes the variable.
            Environment.SetEnvironmentVariable(name, saved);
        }
    }
}
