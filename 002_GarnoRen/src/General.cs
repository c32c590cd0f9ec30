using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using QuaneLio;

namespace GarnoRen
{
    /// <summary>
    /// Which part of a file path PathPart returns.
    /// </summary>
    public enum FilePathInfoType { File, Ext }

    /// <summary>
    /// Helpers for files, folders, dates, colours and SQLite values used across the program.
    /// </summary>
    internal static class General
    {
        /// <summary>
        /// True when the folder exists, or was created because p_create was set.
        /// </summary>
        internal static bool FolderExists(string p_path, bool p_create, bool p_silent)
        {
            if (Directory.Exists(p_path)) { return true; }
            if (!p_create) { return false; }
            try
            {
                Directory.CreateDirectory(p_path);
                return Directory.Exists(p_path);
            }
            catch (Exception ex)
            {
                if (!p_silent) { InfoBox.Display(ex.Message, "Cannot create folder " + p_path); }
                return false;
            }
        }

        /// <summary>
        /// Copies or moves one file between folders. Returns 0 when done, 1 when the source is
        /// missing or the target exists and may not be overwritten, 2 on an error.
        /// </summary>
        internal static int CopyFile(string p_fileName, string p_fromFolder, string p_toFolder, bool p_overwrite, bool p_silent, bool p_move)
        {
            string source = Path.Combine(p_fromFolder, p_fileName);
            string target = Path.Combine(p_toFolder, p_fileName);
            if (!File.Exists(source) || (File.Exists(target) && !p_overwrite)) { return 1; }
            try
            {
                File.Copy(source, target, p_overwrite);
                if (p_move) { File.Delete(source); }
                return 0;
            }
            catch (Exception ex)
            {
                if (!p_silent) { InfoBox.Display(ex.Message, "Cannot copy " + p_fileName); }
                return 2;
            }
        }

        internal static long fileSize(string p_path)
        {
            return File.Exists(p_path) ? new FileInfo(p_path).Length : 0;
        }

        internal static Point CursorPos(int p_offset)
        {
            Point position = Cursor.Position;
            position.Offset(p_offset, p_offset);
            return position;
        }

        /// <summary>
        /// "yyyy-MM-dd HH:mm:ss"; with p_dateOnly set, "yyyy-MM-dd".
        /// </summary>
        internal static string MakeDateStringYMDHHMMSS(DateTime p_date, bool p_dateOnly)
        {
            return p_date.ToString(p_dateOnly ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        internal static string PathPart(string p_path, FilePathInfoType p_part)
        {
            return p_part == FilePathInfoType.Ext ? Path.GetExtension(p_path) : Path.GetFileNameWithoutExtension(p_path);
        }

        internal static string InitialCap(string p_text)
        {
            if (string.IsNullOrEmpty(p_text)) { return p_text; }
            return p_text.Substring(0, 1).ToUpper() + p_text.Substring(1);
        }

        internal static int BoolToSqliteBoolean(bool p_value)
        {
            return p_value ? 1 : 0;
        }

        /// <summary>
        /// Reads "#AARRGGBB" or "#RRGGBB"; anything else gives p_fallback.
        /// </summary>
        internal static Color makeColorFromHTML(string p_html, Color p_fallback)
        {
            string hex = (p_html ?? "").Trim().TrimStart('#');
            if ((hex.Length != 8 && hex.Length != 6) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
            {
                return p_fallback;
            }
            return Color.FromArgb(hex.Length == 6 ? (int)(value | 0xFF000000) : (int)value);
        }

        /// <summary>
        /// "#AARRGGBB" with the alpha, else "#RRGGBB".
        /// </summary>
        internal static string makeHtmlFromColor(Color p_color, bool p_withAlpha)
        {
            string rgb = p_color.R.ToString("X2") + p_color.G.ToString("X2") + p_color.B.ToString("X2");
            return "#" + (p_withAlpha ? p_color.A.ToString("X2") : "") + rgb;
        }
    }
}
