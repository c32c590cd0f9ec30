/*
 * Holds the program's user settings as static fields with built-in defaults, loads them from and
 * saves them to the SQLite "settings" table, and adds or removes a shortcut in the user's Startup
 * folder. ReadSettingsFromDb first updates the table's columns through DbStructure, then copies
 * the row with userId 0 into the fields. When no such row exists, it inserts a default row through
 * MakeSettingsRecordIfNotExists and reads again. UpdateSettings writes the same persisted fields
 * back in one UPDATE. All three database methods share DbManage.cnMainConnection and close it
 * before returning, so callers cannot expect it to stay open afterwards.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using QuaneLio;

namespace GarnoRen
{
    class Settings
    {
        //items are not using RoWinPreferences because the first start of the program would create an error because the data base does not exist
        #region Variables
        internal const int LynkIconSize = 64;
        internal static int LynkListSortColumnIndex = 2;
        internal static bool LynkListSortDirection = false;
        internal static bool ShowTips = true;
        /// <summary>
        /// Starts equal to LynkIconSize, so 64 until the stored basketSize is read.
        /// </summary>
        internal static int BasketSize = LynkIconSize;
        internal static int RingLineWidth = 2;
        /// <summary>
        /// The second argument is a fallback color handed to General.makeColorFromHTML. The
        /// fallbacks used when reading from the database differ from these (BlueViolet instead of
        /// Blue, for example).
        /// </summary>
        internal static Color BasketBackColor { get; set; } = General.makeColorFromHTML("#FF2997FF", Color.Blue);
        internal static Color BasketRingsColor { get; set; } = General.makeColorFromHTML("#FF1600FF", Color.Green);
        internal static Color BasketRingsMouseOverColor { get; set; } = General.makeColorFromHTML("#FFF5F100", Color.Orange);
        internal static bool EditAddedLink = true;
        internal static string LastIconDir = "";
        internal static string LastImportDir = "";
        internal static bool StartAtLogin = false;
        internal static bool BasketTopmost = false;
        internal static bool CheckInternetState = true;
        internal static bool ShowInternetState = false;
        internal static bool FirstStart = false;
        /// <summary>
        /// Keeps this default whenever the currentBuild column holds something other than text,
        /// such as NULL.
        /// </summary>
        internal static string CurrentBuild = "2000-01-01 00:00:00";
        /// <summary>
        /// Widths of the grid columns, persisted as the dgvWidth* columns and read back as
        /// integers.
        /// </summary>
        internal static int DgvWidthTitle = 200, DgvWidthDescription = 200, DgvWidthUrl = 200, DgvWidthOpenCount = 50, DgvWidthLastOpened = 120, DgvWidthAddDateTime = 120;
        internal static bool SoundEffects = true;
        internal static bool KeepSearchOpen = false;
        internal static bool FavouritesFirst = false;
        internal static int KeepSearchFilter = 0;
        internal static bool SearchTagsAny = true;
        internal static bool RingsAnimation = false;
        internal static bool SimpleSearch = false;
        internal static string SearchFilter = "";
        internal static int SearchPageId = 0;
        internal static string BackupDir = "";
        internal static int BackupWarning = 0;
        internal static string LastBackup = "";
        internal static bool TagRequired = false;
        internal static bool AutoClearTextFilter = true;

        /// <summary>
        /// Static initializers run once, when the type is first used, so these copy Program's
        /// values at that moment and do not follow later changes.
        /// </summary>
        public static string exeDir = Program.StartupFolder;
        public static string dbFile = Program.DatabaseFile;
        /// <summary>
        /// Standard System.Data.SQLite connection string that selects SQLite format 3 for the
        /// database file.
        /// </summary>
        public static string dbConnString = "Data Source=" + Program.DatabaseFile + ";Version=3;";

        /// <summary>
        /// Overwritten on every call to SetAutoStartForUser with the shortcut path it computed.
        /// </summary>
        internal static string ShortcutPath = "";
        #endregion Variables

        /// <summary>
        /// Neither ReadSettingsFromDb nor UpdateSettings touches the fields below, so they hold
        /// their values only for the current run.
        /// </summary>
        internal static int SearchOpenedCount = 0;
        internal static Color BookmarksBackColor = Color.White;
        internal static Color AlternatingBookmarksBackColor = Color.FromArgb(255, 255, 220);
        internal static Color FavoritesBackColor = Color.FromArgb(152, 252, 152);
        internal static bool DgvTagsIsDirty = false;

        #region SettingsFunctions

        /// <summary>
        /// Returns true when the settings row was found, or created and then read. On any exception
        /// it shows the error and returns false, and the fields keep whatever values had been
        /// assigned before the failing column.
        /// </summary>
        public static bool ReadSettingsFromDb()
        {
            bool success = false;
            // Runs before the query so the columns read by name below match the current schema; a
            // column missing by name makes the reader throw, and control lands in the catch.
            DbStructure.UpdateTableColumns("settings", DbStructure.GetRequiredSettingsColumnsDefinitions("settings"), true);

            try
            {
                using SQLiteCommand cm = new SQLiteCommand(DbManage.cnMainConnection);

                // Opening an already open connection throws, so Open is called only when it is not
                // open yet.
                if (DbManage.cnMainConnection.State != ConnectionState.Open)
                {
                    DbManage.cnMainConnection.Open();
                }

                cm.CommandText = "SELECT * FROM settings WHERE userId = 0;";

                using SQLiteDataReader reader = cm.ExecuteReader();
                if (reader.HasRows)
                {
                    // If several rows have userId 0, each one overwrites the fields and the last
                    // row read wins.
                    while (reader.Read())
                    {
                        BasketTopmost = reader.GetBoolean("topmost");
                        CheckInternetState = reader.GetBoolean("checkInternetState");
                        ShowInternetState = reader.GetBoolean("showInternetState");
                        StartAtLogin = reader.GetBoolean("startAtLogin");
                        FirstStart = reader.GetBoolean("firstStart");
                        // A NULL column comes back as DBNull, and GetString on it would throw; the
                        // type check leaves the default in place instead.
                        if (reader.GetValue("currentBuild").GetType() == typeof(string))
                        {
                            CurrentBuild = reader.GetString("currentBuild"); //e.g. "2020-01-01 00:00:00";
                        }
                        LynkListSortColumnIndex = reader.GetInt32("lynkListOrder");
                        LynkListSortDirection = reader.GetBoolean("lynkListSortDirection");
                        ShowTips = reader.GetBoolean("showTips");
                        BasketSize = reader.GetInt32("basketSize");
                        RingLineWidth = reader.GetInt32("ringsWidth");
                        EditAddedLink = reader.GetBoolean("editAddedLink");
                        if (reader.GetValue("lastIconDir").GetType() == typeof(string))
                        {
                            LastIconDir = reader.GetString("lastIconDir");
                        }
                        if (reader.GetValue("lastImportDir").GetType() == typeof(string))
                        {
                            LastImportDir = reader.GetString("lastImportDir");
                        }
                        // Colors are stored as HTML-style text and turned back into Color values,
                        // using the given fallback color.
                        BasketBackColor = General.makeColorFromHTML(reader.GetString("basketBackColor"), Color.BlueViolet);
                        BasketRingsColor = General.makeColorFromHTML(reader.GetString("ringsColor"), Color.DarkRed);
                        BasketRingsMouseOverColor = General.makeColorFromHTML(reader.GetString("ringsMouseOverColor"), Color.Gold);
                        DgvWidthTitle = reader.GetInt32("dgvWidthTitle");
                        DgvWidthDescription = reader.GetInt32("dgvWidthDescription");
                        DgvWidthUrl = reader.GetInt32("dgvWidthUrl");
                        DgvWidthOpenCount = reader.GetInt32("dgvWidthOpenCount");
                        DgvWidthLastOpened = reader.GetInt32("dgvWidthLastOpened");
                        DgvWidthAddDateTime = reader.GetInt32("dgvWidthAddDateTime");
                        SoundEffects = reader.GetBoolean("sounds");
                        TagRequired = reader.GetBoolean("tagRequired");
                        KeepSearchOpen = reader.GetBoolean("keepSearchOpen");
                        FavouritesFirst = reader.GetBoolean("favouritesFirst");
                        RingsAnimation = reader.GetBoolean("ringsAnimation");
                        SimpleSearch = reader.GetBoolean("simpleSearchList");
                        SearchFilter = reader.GetString("searchFilter");
                        KeepSearchFilter = reader.GetInt32("keepSearchFilter");
                        SearchTagsAny = reader.GetBoolean("searchTagsAny");
                        SearchPageId = reader.GetInt32("searchPageId");
                        BackupDir = reader.GetString("backupDir");
                        BackupWarning = reader.GetInt32("backupWarning");
                        LastBackup = reader.GetString("lastBackup");
                    }
                    // Set only after the loop, so an exception on any column leaves success false.
                    success = true;
                }
                else //if we have no Settings we create a standard Settings
                {
                    // With no row found, a default row is inserted and the method calls itself
                    // once to load it. The inner call runs the column update again and closes the
                    // connection in its own finally, so the outer finally then finds it closed and
                    // skips Close.
                    if (MakeSettingsRecordIfNotExists())
                    {
                        success = ReadSettingsFromDb();
                    }
                    else
                    {
                        success = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes to both the message and the details argument, and
                // "set128" identifies where it came from.
                InfoBox.Display("Cannot read program settings\n" + ex.ToString(), "set128", ex.ToString());
                success = false;
            }
            finally
            {
                // Runs on success and on failure, so the shared connection never stays open after
                // a read.
                if (DbManage.cnMainConnection.State != ConnectionState.Closed) { DbManage.cnMainConnection.Close(); }
            }
            return success;
        }

        /// <summary>
        /// Writes every persisted field back in one statement and returns true only if it ran
        /// without an exception.
        /// </summary>
        public static bool UpdateSettings()
        {
            bool success;
            try
            {
                // Parameters are matched to the SQL by name, so the order of the AddWithValue
                // calls below does not matter.
                SQLiteCommand cm = new SQLiteCommand(DbManage.cnMainConnection);

                // The back color is converted with the second argument true and the two ring
                // colors with false; the results are bound to the three color columns.
                string a = General.makeHtmlFromColor(Settings.BasketBackColor, true);
                string b = General.makeHtmlFromColor(Settings.BasketRingsColor, false);
                string c = General.makeHtmlFromColor(Settings.BasketRingsMouseOverColor, false);

                cm.Parameters.AddWithValue("@lynkListOrder", LynkListSortColumnIndex);
                cm.Parameters.AddWithValue("@lynkListSortDirection", LynkListSortDirection);
                cm.Parameters.AddWithValue("@dgvWidthTitle", DgvWidthTitle);
                cm.Parameters.AddWithValue("@dgvWidthDescription", DgvWidthDescription);
                cm.Parameters.AddWithValue("@dgvWidthUrl", DgvWidthUrl);
                cm.Parameters.AddWithValue("@dgvWidthOpenCount", DgvWidthOpenCount);
                cm.Parameters.AddWithValue("@dgvWidthLastOpened", DgvWidthLastOpened);
                cm.Parameters.AddWithValue("@dgvWidthAddDateTime", DgvWidthAddDateTime);
                cm.Parameters.AddWithValue("@topmost", BasketTopmost);
                cm.Parameters.AddWithValue("@checkInternetState", Settings.CheckInternetState);
                cm.Parameters.AddWithValue("@showInternetState", Settings.ShowInternetState);
                cm.Parameters.AddWithValue("@showTips", Settings.ShowTips);
                cm.Parameters.AddWithValue("@basketSize", Settings.BasketSize);
                cm.Parameters.AddWithValue("@ringsWidth", Settings.RingLineWidth);
                cm.Parameters.AddWithValue("@editAddedLink", Settings.EditAddedLink);
                cm.Parameters.AddWithValue("@lastIconDir", Settings.LastIconDir);
                cm.Parameters.AddWithValue("@lastImportDir", Settings.LastImportDir);
                cm.Parameters.AddWithValue("@basketBackColor", a);
                cm.Parameters.AddWithValue("@basketRingsColor", b);
                cm.Parameters.AddWithValue("@basketRingsMouseOverColor", c);
                cm.Parameters.AddWithValue("@startAtLogin", Settings.StartAtLogin);
                cm.Parameters.AddWithValue("@firstStart", Settings.FirstStart);
                cm.Parameters.AddWithValue("@currentBuild", Settings.CurrentBuild);
                cm.Parameters.AddWithValue("@sounds", Settings.SoundEffects);
                cm.Parameters.AddWithValue("@tagRequired", Settings.TagRequired);
                cm.Parameters.AddWithValue("@ringsAnimation", Settings.RingsAnimation);
                cm.Parameters.AddWithValue("@simpleSearchList", Settings.SimpleSearch);
                cm.Parameters.AddWithValue("@keepSearchOpen", Settings.KeepSearchOpen);
                cm.Parameters.AddWithValue("@favouritesFirst", Settings.FavouritesFirst);
                cm.Parameters.AddWithValue("@keepSearchFilter", Settings.KeepSearchFilter);
                cm.Parameters.AddWithValue("@searchFilter", Settings.SearchFilter);
                cm.Parameters.AddWithValue("@searchTagsAny", Settings.SearchTagsAny);
                cm.Parameters.AddWithValue("@searchPageId", Settings.SearchPageId);
                cm.Parameters.AddWithValue("@backupDir", Settings.BackupDir);
                cm.Parameters.AddWithValue("@backupWarning", Settings.BackupWarning);
                cm.Parameters.AddWithValue("@lastBackup", Settings.LastBackup);

                // The connection is opened only after every parameter is bound, so it stays closed
                // while the values are gathered.
                if (DbManage.cnMainConnection.State != ConnectionState.Open) { DbManage.cnMainConnection.Open(); }

                // The statement has no WHERE clause, so it sets these values on every row of the
                // table. The two ring color columns are fed from parameters with different names:
                // ringsColor from @basketRingsColor, and ringsMouseOverColor from
                // @basketRingsMouseOverColor.
                cm.CommandText = "UPDATE settings SET " +
                    "topmost = @topmost, checkInternetState = @checkInternetState, showInternetState = @showInternetState, " +
                    "startAtLogin = @startAtLogin, firstStart = @firstStart, currentBuild = @currentBuild, " +
                    "lynkListOrder = @lynkListOrder, lynkListSortDirection = @lynkListSortDirection, showTips = @showTips, " +
                    "basketSize = @basketSize, ringsWidth = @ringsWidth, editAddedLink = @editAddedLink, lastIconDir = @lastIconDir, " +
                    "lastImportDir = @lastImportDir, basketBackColor = @basketBackColor, ringsMouseOverColor = @basketRingsMouseOverColor, " +
                    "ringsColor = @basketRingsColor, dgvWidthTitle = @dgvWidthTitle, dgvWidthDescription = @dgvWidthDescription, " +
                    "dgvWidthUrl = @dgvWidthUrl, dgvWidthOpenCount = @dgvWidthOpenCount, dgvWidthLastOpened = @dgvWidthLastOpened, dgvWidthAddDateTime = @dgvWidthAddDateTime, " +
                    "sounds = @sounds, tagRequired = @tagRequired, " +
                    "ringsAnimation = @ringsAnimation, simpleSearchList = @simpleSearchList, keepSearchOpen = @keepSearchOpen, favouritesFirst = @favouritesFirst, " +
                    "keepSearchFilter = @keepSearchFilter, searchTagsAny = @searchTagsAny, searchFilter = @searchFilter, searchPageId = @searchPageId, " +
                    "backupDir = @backupDir, backupWarning = @backupWarning, lastBackup = @lastBackup " +
                    ";";
                cm.ExecuteNonQuery();
                success = true;
            }
            catch (SQLiteException dbError)
            {
                // SQLiteException must be caught before the general Exception handler, or this
                // more specific branch would never run; the codes "set203" and "set208" tell the
                // two apart.
                ErrorMessage.Show("Cannot update the program settings", dbError.Message, "set203", dbError.ToString());
                success = false;
            }
            catch (Exception ex)
            {
                ErrorMessage.Show("Cannot update the program settings", ex.Message, "set208", ex.ToString());
                success = false;
            }
            finally
            {
                // The connection is closed whether the update succeeded or not.
                if (DbManage.cnMainConnection.State != ConnectionState.Closed) { DbManage.cnMainConnection.Close(); }
            }
            return success;
        }

        /// <summary>
        /// Inserts one row filled entirely with the table's column defaults and returns true unless
        /// one of the two caught exception types occurs. ReadSettingsFromDb calls it only after
        /// finding no row with userId 0.
        /// </summary>
        public static bool MakeSettingsRecordIfNotExists()
        {
            // Starts true and is cleared only by the catch blocks.
            bool success = true;

            try
            {
                DbCommand cm = new SQLiteCommand(DbManage.cnMainConnection);
                // The command is built before the connection is opened; it still runs on the
                // opened connection because it holds a reference to that same object.
                DbManage.OpenMainConnection("set246");
                cm.CommandText = "INSERT INTO settings DEFAULT VALUES";
                cm.ExecuteNonQuery();
            }
            catch (ArgumentOutOfRangeException ex)
            {
                InfoBox.Display("Id not found", ex.Source + ": set158");
                success = false;
            }
            catch (SQLiteException dbError)
            {
                // The error is shown as a red Note with the value 3000, tagged "set190".
                Note.Display(dbError.Message + "  set190", 3000, Note.ColorRed);
                success = false;
            }
            finally
            {
                // Closes the shared connection whether the insert succeeded or failed.
                DbManage.CloseMainConnection(true, "set261");
            }
            return success;
        }

        #endregion SettingsFunctions

        #region Windows Autostart

        /// <summary>
        /// Creates or deletes the shortcut of the program in the autostart folder of the current user.
        /// </summary>
        /// <param name="p_mustStart"></param>
        /// <param name="p_productName"></param>
        /// <param name="p_description"></param>
        /// <returns>True if the shortcut is in the wanted state else false.</returns>
        internal static bool SetAutoStartForUser(string p_productName, string p_description, bool p_mustStart)
        {
            // Only an empty string is replaced with the application's product name; a null
            // argument is left as it is.
            if (p_productName == string.Empty) { p_productName = Application.ProductName; }
            if (p_description == string.Empty) { p_description = Application.ProductName; }
            // APPDATA is the user's roaming profile folder, under which Windows keeps the per-user
            // Startup folder used below.
            string ApplicationData = Environment.GetEnvironmentVariable("APPDATA");
            // The lowercase comparison makes the check case-insensitive. For example, a startup
            // folder of "C:\Apps\Tool\" contains "c:\apps\" and gets a shortcut named
            // "<product>_own_use.lnk"; any other folder gets "<product>.lnk".
            if (Program.StartupFolder.ToLower().Contains(@"c:\apps\"))
            {
                ShortcutPath = ApplicationData + @"\Microsoft\Windows\Start Menu\Programs\Startup\" + p_productName + "_own_use.lnk";
            }
            else
            {
                ShortcutPath = ApplicationData + @"\Microsoft\Windows\Start Menu\Programs\Startup\" + p_productName + ".lnk";
            }

            if (p_mustStart)
            {
                #region Create Autostart shortcut
                try
                {
                    // An existing file with the expected name counts as success. Its target and
                    // description are not checked or rewritten.
                    if (File.Exists(ShortcutPath))
                    {
                        return true;
                    }
                    else
                    {
                        // Creates the shortcut through the Windows Script Host COM object; the
                        // .lnk file appears on disk only when Save is called.
                        IWshRuntimeLibrary.WshShell wshell3 = new IWshRuntimeLibrary.WshShellClass();
                        IWshRuntimeLibrary.IWshShortcut shortCut;
                        shortCut = (IWshRuntimeLibrary.IWshShortcut)wshell3.CreateShortcut(ShortcutPath);
                        shortCut.Description = p_description;
                        // The shortcut points at the executable that is running now, so moving the
                        // program later leaves the shortcut pointing at the old location.
                        shortCut.TargetPath = Application.ExecutablePath;
                        shortCut.Save();
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while creating the shortcut is shown with the code "set235" and
                    // reported as false.
                    InfoBox.Display(ex.Message, "set235");
                    return false;
                }
                #endregion Create Autostart shortcut
            }
            else
            {
                #region Delete Autostart shortcut
                // Deletion is attempted only when the file exists. A failed delete is shown with
                // the code "set251" and returns false.
                if (File.Exists(ShortcutPath))
                {
                    try
                    { File.Delete(ShortcutPath); return true; }
                    catch (Exception ex)
                    { InfoBox.Display(ex.Message, "set251"); return false; }
                }
                else
                {
                    // A missing shortcut is already the wanted state when autostart is being
                    // turned off, so this returns true.
                    return true;
                }
                #endregion Delete Autostart shortcut
            }
        }
        #endregion Windows Autostart
    }
}
