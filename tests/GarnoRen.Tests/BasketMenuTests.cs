using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GarnoRen;
using Xunit;

namespace GarnoRen.Tests
{
    public class BasketMenuTests : GarnoRenTest
    {
        /// <summary>
        /// All tests share one database, so names carry a token to stay unique.
        /// </summary>
        private readonly string token = Guid.NewGuid().ToString("N").Substring(0, 10);

        private Lynk NewLynk(string p_name) => ManageLinks.AddLynkToDb(new Lynk { Address = "https://" + p_name + token + ".example.org/", Title = p_name + token });

        [Fact]
        public void Both_exports_hold_every_bookmark_and_the_tag_folders_hold_their_bookmarks()
        {
            Lynk a = NewLynk("a"), b = NewLynk("b");
            int tag = ManageLinks.AddTagToDb("folder" + token);
            ManageLinks.AddTagToLynk(a.LynkId, tag);
            var all = ManageLinks.ReadLynkzFromDatabaseToList("", "", "");

            string flat = Path.Combine(App.AppData, token + "flat.html");
            Assert.True(ManageLinks.GenerateHtmlBookmarksFile(all, flat));
            string text = File.ReadAllText(flat);
            Assert.All(all, l => Assert.Contains("HREF=\"" + l.Address + "\"", text));

            string folders = Path.Combine(App.AppData, token + "folders.html");
            Assert.True(ManageLinks.GenerateHtmlBookmarksFileWithFolders(ManageTags.ReadTagsFromDatabaseToList(), all, folders));
            string html = File.ReadAllText(folders);
            // Splitting gives one more part than there are markers, so equal lengths mean as many
            // <DL> as </DL>.
            Assert.Equal(html.Split(new[] { "<DL>" }, StringSplitOptions.None).Length, html.Split(new[] { "</DL>" }, StringSplitOptions.None).Length);
            string[] sections = html.Split(new[] { "<H3" }, StringSplitOptions.None);
            // Exactly one folder heading with this tag name; the spaces around the name are part
            // of the exported heading.
            string mine = sections.Single(s => s.Contains("> folder" + token + " </H3>"));
            Assert.Contains(a.Address, mine);
            Assert.DoesNotContain(b.Address, mine);
        }

        [Fact]
        public void A_browser_is_added_once_renamed_unless_the_name_is_empty_and_removed_and_its_bookmarks_fall_back_to_the_default()
        {
            Assert.True(ManageWebBrowsers.AddWebBrowser(new WebBrowser(0, "browser" + token, "/bin/true")));
            // Refused: the duplicate check ignores case.
            Assert.False(ManageWebBrowsers.AddWebBrowser(new WebBrowser(0, "BROWSER" + token, "/bin/false")));
            // The name is stored with its first letter capitalised.
            WebBrowser browser = ManageWebBrowsers.WebBrowserList.Single(w => w.FilePath == "/bin/true" && w.BrowserName == "Browser" + token);
            int id = browser.BrowserId;

            using (BasketForm basket = new BasketForm())
            {
                // Leading and trailing spaces are trimmed, as the read-back below shows.
                Assert.True(basket.RenameBrowser(browser, " Renamed" + token + " "));
                Assert.False(basket.RenameBrowser(browser, ""));
            }
            Assert.Equal("Renamed" + token, ManageWebBrowsers.ReadWebBrowsersListFromDb().Single(w => w.BrowserId == id).BrowserName);
            Assert.Contains(ManageWebBrowsers.WebBrowserList, w => w.BrowserId == id && w.BrowserName == "Renamed" + token);

            Lynk lynk = NewLynk("browser");
            lynk.BrowserId = id;
            ManageLinks.SaveLynk(lynk, false);
            Assert.True(ManageWebBrowsers.RemoveWebBrowser(id));
            Assert.DoesNotContain(ManageWebBrowsers.ReadWebBrowsersListFromDb(), w => w.BrowserId == id);
            // Removing the browser sets its bookmarks' browser id back to 0.
            Assert.Equal(0, ManageLinks.ReadLynkFromDb(lynk.LynkId).BrowserId);
        }

        [Fact]
        public void A_running_browser_is_found_and_added()
        {
            string dir = Path.Combine(App.AppData, "firefox");
            Directory.CreateDirectory(dir);
            // A copy of sleep named firefox runs for 30 s and looks like a running browser.
            File.Copy("/bin/sleep", Path.Combine(dir, "firefox"), true);
            Process.Start("chmod", "+x \"" + Path.Combine(dir, "firefox") + "\"").WaitForExit();
            using (Process browser = Process.Start(Path.Combine(dir, "firefox"), "30"))
            using (BasketForm basket = new BasketForm())
            {
                try
                {
                    Assert.Equal(1, basket.AddRunningBrowsers());
                    Assert.Contains(ManageWebBrowsers.WebBrowserList, w => w.FilePath == Path.Combine(dir, "firefox"));
                }
                finally
                {
                    // Killed in finally so the process doesn't outlive a failing assertion.
                    browser.Kill();
                }
            }
        }

        [Fact]
        public void Check_database_vacuums_it_and_shows_a_database_error()
        {
            Assert.StartsWith("Database is OK", DbManage.VacuumDb(false).message);
            DbManage.OpenMainConnection("test");
            // SQLite can't VACUUM inside a transaction, so this makes VacuumDb fail, show its
            // error dialog and close the connection.
            using (DbManage.cnMainConnection.BeginTransaction())
            {
                AnswerNextDialog("btn1");
                Assert.Equal("", DbManage.VacuumDb(false).message);
                Assert.Equal(System.Data.ConnectionState.Closed, DbManage.cnMainConnection.State);
            }
            // Releases the transaction's lock on the file.
            DbManage.CloseMainConnection(true, "test");
        }

        [Fact]
        public void Start_at_login_writes_the_shortcut_and_deletes_it()
        {
            string shortcut = Path.Combine(App.AppData, "Microsoft", "Windows", "Start Menu", "Programs", "Startup", "GarnoRen.lnk");
            using (BasketForm basket = new BasketForm())
            {
                Item(basket.BasketMenu.Items, "Start at login").PerformClick();
                Assert.True(File.Exists(shortcut));
                Assert.Contains("TargetPath=", File.ReadAllText(shortcut));
                Assert.True(Settings.StartAtLogin);
                Item(basket.BasketMenu.Items, "Start at login").PerformClick();
                Assert.False(File.Exists(shortcut));
                Assert.False(Settings.StartAtLogin);
            }
        }

        [Fact]
        public void A_toggled_setting_is_stored_at_once()
        {
            bool before = Settings.FavouritesFirst;
            using (BasketForm basket = new BasketForm())
            {
                Item(basket.BasketMenu.Items, "Favourites first").PerformClick();
                // Resets the value in memory, so the next assertion proves it came from the
                // database.
                Settings.FavouritesFirst = before;
                Assert.True(Settings.ReadSettingsFromDb());
                Assert.Equal(!before, Settings.FavouritesFirst);
                // The second click stores the old value again for the other tests.
                Item(basket.BasketMenu.Items, "Favourites first").PerformClick();
            }
            Assert.True(Settings.ReadSettingsFromDb());
            Assert.Equal(before, Settings.FavouritesFirst);
        }
    }
}
