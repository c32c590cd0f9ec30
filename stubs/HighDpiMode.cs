// Stand-in for Windows' DPI awareness modes (System.Windows.Forms.HighDpiMode and
// Application.SetHighDpiMode of newer .NET). Mono has no DPI mode, so the call changes nothing
// and returns false.
namespace System.Windows.Forms
{
    public enum HighDpiMode { SystemAware, PerMonitorV2 }

    public static class ApplicationHighDpiExtensions
    {
        extension(Application)
        {
            public static bool SetHighDpiMode(HighDpiMode p_highDpiMode) => false;
        }
    }
}
