/*
 * Reads the browsers table into WebBrowser objects, finds browser executables among running
 * processes, and adds, renames or removes stored browsers. Each database method uses the shared
 * main connection, opening it only when needed and closing it before returning, and reports the
 * outcome through its return value rather than by throwing. AddWebBrowser reloads WebBrowserList
 * from the database before checking for a name clash and again after the insert, then sorts it by
 * name. RemoveWebBrowser also sets browserId to 0 on lynkz rows that used the removed browser, and
 * GetWebBrowserPath returns the stored executable path for one id.
 */
using Microsoft.VisualBasic;
using QuaneLio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using static GarnoRen.DbManage;
using static System.Data.DataRowExtensions;

namespace GarnoRen
{
    internal static class ManageWebBrowsers
    {
        /// <summary>
        /// Has no initializer, so it stays null until assigned; AddWebBrowser refreshes it from the
        /// database.
        /// </summary>
        internal static List<WebBrowser> WebBrowserList { get; set; }
        /// <summary>
        /// Returns every browsers row in whatever order SQLite yields, as there is no ORDER BY, or
        /// an empty list if the query fails.
        /// </summary>
        internal static List<WebBrowser> ReadWebBrowsersListFromDb()
        {
            WebBrowser line;
            List<WebBrowser> WebBrowsers = new List<WebBrowser>();

            SQLiteCommand Cmd = new SQLiteCommand(cnMainConnection);
            Cmd.CommandText = "SELECT * FROM browsers;";

            try
            {
                if (cnMainConnection.State != ConnectionState.Open) { cnMainConnection.Open(); }
                // VxCmd is the same command object as Cmd, so this using disposes it; the reader
                // is disposed when the block ends, before the connection is closed.
                using (SQLiteCommand VxCmd = Cmd)
                {
                    using SQLiteDataReader VrdrX = Cmd.ExecuteReader();
                    while (VrdrX.Read())
                    {
                        line = new WebBrowser();
                        line.BrowserId = VrdrX.GetInt32("browserId");
                        // GetString throws on a NULL browserName or filePath, which stops reading
                        // and returns the browsers gathered so far.
                        line.BrowserName = VrdrX.GetString("browserName");
                        line.FilePath = VrdrX.GetString("filePath");
                        WebBrowsers.Add(line);
                    }
                }
                if (cnMainConnection.State != ConnectionState.Closed) cnMainConnection.Close();
            }
            catch (Exception ex)
            {
                InfoBox.Display(ex.ToString(), "lyn70");
            }
            finally
            {
                // The state check makes this a no-op when the close inside the try already ran.
                if (cnMainConnection.State != ConnectionState.Closed) cnMainConnection.Close();
            }
            return WebBrowsers;
        }
        /// <summary>
        /// Walks every running process and keeps those whose main module path names a known
        /// browser, returning one WebBrowser per process name with BrowserId 0 and the full
        /// executable path; processes whose main module cannot be read throw and are skipped by the
        /// empty catch.
        /// </summary>
        internal static List<WebBrowser> GetRunningBrowsers()
        {
            List<WebBrowser> list = new List<WebBrowser>();
            WebBrowser browser = null;

            List<String> browserNames = new List<string>();
            browserNames.Add("Edge");
            browserNames.Add("Chrome");
            browserNames.Add("Vivaldi");
            browserNames.Add("Brave");
            browserNames.Add("Opera");
            browserNames.Add("Firefox");
            browserNames.Add("Duckduckgo");

            String duplicate = "";
            Process[] prolist = Process.GetProcesses();
            string path = "";
            foreach (Process p in prolist)
            {
                try
                {
                    // Lower-casing the path, and each name below, makes the substring tests
                    // case-insensitive.
                    path = p.MainModule.FileName.ToLower();

                    if (p.MainModule.FileName == duplicate) { continue; }
                    foreach (string browserName in browserNames)
                    {
                        // A path such as ...\chrome\application\chrome.exe contains "chrome" and
                        // none of the excluded words, so it is added; a path containing
                        // "edgewebview" matches "edge" but also "webview", so it is left out.
                        if (path.Contains(browserName.ToLower()) && 
                            !path.Contains("update") && 
                            !path.Contains("vpn") && 
                            !path.Contains("launcher") && 
                            !path.Contains("reporter") && 
                            !path.Contains("webview"))
                        {
                            // ProcessName, without its extension, becomes the browser name; the id
                            // stays 0 because AddWebBrowser does not insert BrowserId and the
                            // table supplies one.
                            browser = new WebBrowser(0, p.ProcessName, p.MainModule.FileName);
                            list.Add(browser);
                            if (p.MainModule.FileName.EndsWith(".exe")) { duplicate = p.MainModule.FileName; }
                        }
                        else { duplicate = ""; }
                    }
                }
                catch { }
            }
            // DistinctBy keeps the first entry for each exact process name, so a browser running
            // many processes appears once.
            return list.DistinctBy(result => result.BrowserName).ToList();
        }
        /// <summary>
        /// Returns false when the argument is null, when a stored browser has the same name
        /// ignoring case, or when the insert fails; WebBrowserList is reloaded before any of these
        /// checks.
        /// </summary>
        internal static bool AddWebBrowser(WebBrowser p_browser)
        {
            WebBrowserList = ReadWebBrowsersListFromDb();

            bool success = false;
            if (p_browser == null) { return false; }
            string loweredEntry = "";
            bool browserInList = false;

            foreach (WebBrowser browser in ManageWebBrowsers.WebBrowserList)
            {
                string loweredName = browser.BrowserName.ToLower();
                loweredEntry = p_browser.BrowserName.ToLower();
                // Shows the pair of lowered names each time one stored browser is compared.
                Note.Display(loweredName + " " + loweredEntry, 3000);
                if (loweredName == loweredEntry)
                {
                    browserInList = true;
                    break;
                }
            }
            if (browserInList)
            {
                Note.Display("Browser already in list", 3000, new Point(300, 300));
                return false;
            }
            string exe = "INSERT INTO browsers (browserName, filePath) VALUES (@browserName, @filePath);";
            SQLiteCommand Cmd = new SQLiteCommand(cnMainConnection);
            Cmd.CommandText = exe;
            // The name is stored in the form General.InitialCap returns, and both values go in as
            // parameters, so quotes in a name or path do not alter the SQL.
            Cmd.Parameters.AddWithValue("@browserName", General.InitialCap(p_browser.BrowserName));
            Cmd.Parameters.AddWithValue("@filePath", p_browser.FilePath);

            try
            {
                if (cnMainConnection.State != ConnectionState.Open) { cnMainConnection.Open(); }
                Cmd.ExecuteNonQuery();
                success = true;
                
            }
            catch (Exception ex)
            {
                InfoBox.Display(ex.Message + "\n" + p_browser.FilePath, "Cannot add this browser");
                success = false;
            }
            finally
            {
                if (cnMainConnection.State != ConnectionState.Closed) cnMainConnection.Close();
            }
            // Runs after a failed insert too, so the list matches the stored rows in either case
            // and is sorted with string.CompareTo, which is culture-sensitive.
            WebBrowserList = ReadWebBrowsersListFromDb();
            WebBrowserList.Sort((a, b) => a.BrowserName.CompareTo(b.BrowserName));
            return success;
        }
        /// <summary>
        /// Deletes the browser row and then resets matching lynkz.browserId values to 0 on the same
        /// connection; both statements share one try with no transaction, so if the delete throws
        /// the update is skipped, and if the update throws the delete stays done, with false
        /// returned in both cases.
        /// </summary>
        internal static bool RemoveWebBrowser(int p_id)
        {
            bool success = false;
            string exe = "DELETE FROM browsers WHERE browserId = " + p_id.ToString() + ";";
            string exe2 = "UPDATE lynkz SET browserId = 0 WHERE browserId = " + p_id.ToString() + ";";
            SQLiteCommand Cmd = new SQLiteCommand(cnMainConnection);
            Cmd.CommandText = exe;

            try
            {
                if (cnMainConnection.State != ConnectionState.Open) { cnMainConnection.Open(); }
                Cmd.ExecuteNonQuery();
                Cmd.CommandText = exe2;
                Cmd.ExecuteNonQuery();
                success = true;
            }
            catch
            {

            }
            finally
            {
                if (cnMainConnection.State != ConnectionState.Closed) cnMainConnection.Close();
            }
            return success;
        }
        /// <summary>
        /// True means no exception occurred, not that a row matched; an unknown id still returns
        /// true, while a null name throws inside the try and returns false.
        /// </summary>
        internal static bool EditWebBrowserName(int p_id, string p_newName)
        {
            bool success = false;
            string exe = "UPDATE browsers SET browserName = @browserName WHERE browserId = " + p_id.ToString() + ";";
            SQLiteCommand Cmd = new SQLiteCommand(cnMainConnection);
            Cmd.CommandText = exe;

            try
            {
                Cmd.Parameters.AddWithValue("@browserName", p_newName.Trim());
                if (cnMainConnection.State != ConnectionState.Open) { cnMainConnection.Open(); }
                Cmd.ExecuteNonQuery();
                success = true;
            }
            catch
            {

            }
            finally
            {
                if (cnMainConnection.State != ConnectionState.Closed) cnMainConnection.Close();
            }
            return success;
        }
        /// <summary>
        /// Returns the stored path, null when no row has that id because ExecuteScalar then yields
        /// null, or an empty string when the query throws or the stored value is NULL and the cast
        /// fails.
        /// </summary>
        internal static string GetWebBrowserPath(int p_browserId)
        {
            string path = "";
            string exe = "SELECT filePath FROM browsers WHERE browserId = " + p_browserId.ToString() + ";";

            SQLiteCommand Cmd = new SQLiteCommand(cnMainConnection);
            Cmd.CommandText = exe;
            try
            {
                if (cnMainConnection.State != ConnectionState.Open) { cnMainConnection.Open(); }
                path = (string)Cmd.ExecuteScalar();
            }
            catch
            {
                if (cnMainConnection.State != ConnectionState.Closed) cnMainConnection.Close();
                path = "";
            }
            if (cnMainConnection.State != ConnectionState.Closed) cnMainConnection.Close();
            return path;
        }
        #region Variables
        /// <summary>
        /// Built from Program.DatabaseFile when the class is initialized, so a later change to
        /// DatabaseFile does not reach this string.
        /// </summary>
        public static string dbConnString = "Data Source=" + Program.DatabaseFile + ";Version=3;";
        #endregion
    }
}
