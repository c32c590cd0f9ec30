// Stand-in for the Windows Script Host COM library (IWshRuntimeLibrary), which exists only on
// Windows. It holds the members Settings.SetAutoStartForUser calls; Save() writes a small text
// shortcut file (target and description) at the shortcut's path.
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface WshShell
    {
        object CreateShortcut(string PathLink);
    }

    public class WshShellClass : WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }

    public interface IWshShortcut
    {
        string Description { get; set; }
        string TargetPath { get; set; }
        void Save();
    }

    internal class WshShortcut : IWshShortcut
    {
        private readonly string fullName;

        public WshShortcut(string p_fullName)
        {
            fullName = p_fullName.Replace('\\', Path.DirectorySeparatorChar);
        }

        public string Description { get; set; } = "";
        public string TargetPath { get; set; } = "";

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fullName));
            File.WriteAllText(fullName, "[Shortcut]\nTargetPath=" + TargetPath + "\nDescription=" + Description + "\n");
        }
    }
}
