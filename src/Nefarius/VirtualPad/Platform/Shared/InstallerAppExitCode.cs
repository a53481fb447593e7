/*
 * Lists the numeric exit codes an installer process returns; zero is plain success, while six also
 * signals success but asks for a reboot.
 */
namespace Nefarius.VirtualPad.Platform.Shared
{
    public enum InstallerAppExitCode
    {
        Success                         = 0,
        UnexpectedError                 = 1,
        DuplicateInstance               = 2,
        NoInternetConnectivity          = 3,
        BelowWindows10                  = 4,
        LicenseRequestFailed            = 5,
        SuccessRebootRequired           = 6,
        EventViewerKillUnsuccessful     = 7,
        FilterDriverInstallFailed       = 8
    }
}
