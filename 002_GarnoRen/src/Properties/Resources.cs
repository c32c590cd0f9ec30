/*
 * Exposes two embedded wav sounds as streams. Each property access calls GetManifestResourceStream
 * again, so callers get a new stream named "GarnoRen.Resources.<name>.wav" every time.
 */
using System.IO;

namespace GarnoRen.Properties
{
    /// <summary>
    /// The program's embedded sounds (Resources folder).
    /// </summary>
    internal static class Resources
    {
        internal static UnmanagedMemoryStream slurp1 => Wav("slurp1");
        internal static UnmanagedMemoryStream crumble1 => Wav("crumble1");

        private static UnmanagedMemoryStream Wav(string p_name)
        {
            return (UnmanagedMemoryStream)typeof(Resources).Assembly.GetManifestResourceStream("GarnoRen.Resources." + p_name + ".wav");
        }
    }
}
