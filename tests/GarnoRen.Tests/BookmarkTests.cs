/*
 * Runs the real program through the GarnoRenTest base, which uses a temporary data folder and a
 * local favicon service shared by every test. The tests add bookmarks through drops, EditLynk and
 * ManageLinks. They then check the database with plain SQL through Scalar, or check what the
 * program's own methods return. Tests that change a shared setting, trigger or favicon client put
 * it back in a finally block, so later tests see the usual state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using GarnoRen;
using Xunit;

namespace GarnoRen.Tests
{
    public class BookmarkTests : GarnoRenTest
    {
        /// <summary>
        /// Counts the rows whose address is exactly this text.
        /// </summary>
        private static long Count(string p_address) => (long)Scalar("SELECT COUNT(*) FROM lynkz WHERE address = '" + p_address + "';");

        /// <summary>
        /// Uses a new basket for each drop and disposes it. The asserts right after rely on
        /// HandleDrop having stored the bookmarks before it returns.
        /// </summary>
        private static void Drop(IDataObject p_data)
        {
            using (BasketForm basket = new BasketForm())
            {
                basket.HandleDrop(p_data);
            }
        }

        private static Lynk NewLynk(string p_address)
        {
            // A LynkId above zero shows the insert succeeded; a refused insert gives -1.
            Lynk lynk = ManageLinks.AddLynkToDb(new Lynk { Address = p_address, Title = "Title of " + p_address, Description = "" });
            Assert.True(lynk.LynkId > 0);
            return lynk;
        }

        /// <summary>
        /// A unique suffix keeps the tag names apart, since every test shares one database.
        /// </summary>
        private static int Tag(string p_name) => ManageLinks.AddTagToDb(p_name + Guid.NewGuid().ToString("N"));

        [Fact]
        public void A_dropped_url_file_becomes_a_bookmark_once()
        {
            // The expected title is this file name without its .url extension.
            string file = Path.Combine(App.AppData, "Example's page.url");
            File.WriteAllText(file, "[InternetShortcut]\r\nURL=https://drop.example.org/page\r\n");
            Drop(new DataObject(DataFormats.FileDrop, new[] { file }));
            Assert.Equal(1, Count("https://drop.example.org/page"));
            Assert.Equal("Example's page", (string)Scalar("SELECT title FROM lynkz WHERE address = 'https://drop.example.org/page';"));

            // The same page again is refused as a duplicate.
            Drop(new DataObject(DataFormats.FileDrop, new[] { file }));
            Assert.Equal(1, Count("https://drop.example.org/page"));
        }

        [Fact]
        public void A_bookmark_the_database_refuses_is_not_taken_as_added()
        {
            // Makes every insert into lynkz fail. It is dropped in finally so the following tests
            // can insert again.
            Scalar("CREATE TRIGGER refuse BEFORE INSERT ON lynkz BEGIN SELECT RAISE(ABORT, 'refused'); END;");
            try
            {
                // The refusal shows a MessageForm. It is answered in advance so the watchdog does
                // not record it and fail the test in Dispose.
                AnswerNextDialog("btn1");
                Assert.Equal(-1, ManageLinks.AddLynkToDb(new Lynk { Address = "https://refused.example.org/", Title = "Refused" }).LynkId);
                Assert.Equal(System.Data.ConnectionState.Closed, DbManage.cnMainConnection.State);
            }
            finally
            {
                Scalar("DROP TRIGGER refuse;");
            }
        }

        [Fact]
        public void A_page_whose_server_fails_is_not_accessible()
        {
            // This listener answers a single request, with status 500.
            System.Net.HttpListener server = new System.Net.HttpListener();
            int port = App.FreePort();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            server.BeginGetContext(r =>
            {
                System.Net.HttpListenerContext context = server.EndGetContext(r);
                context.Response.StatusCode = 500;
                context.Response.Close();
            }, null);
            string url = "http://127.0.0.1:" + port + "/page";
            try
            {
                Assert.Equal(CheckResult.Url_not_accessible, InternetConnection.IsUrlAccessible(ref url, 6000, false).Item1);
            }
            finally
            {
                server.Close();
            }
        }

        [Fact]
        public void Each_link_in_dropped_text_becomes_a_bookmark()
        {
            // One link has a scheme and one starts with www; both are stored exactly as written.
            Drop(new DataObject(DataFormats.Text, "See https://text.example.org/a and www.text-example.net for more"));
            Assert.Equal(1, Count("https://text.example.org/a"));
            Assert.Equal(1, Count("www.text-example.net"));
            Assert.Contains(ManageLinks.LynkList, l => l.Address == "https://text.example.org/a");
        }

        [Fact]
        public void EditLynk_saves_fields_and_added_and_removed_tags()
        {
            Lynk lynk = NewLynk("https://edit.example.org/");
            int kept = Tag("kept"), removed = Tag("removed"), added = Tag("added");
            ManageLinks.AddTagToLynk(lynk.LynkId, kept);
            ManageLinks.AddTagToLynk(lynk.LynkId, removed);
            // EditLynk builds its tag list from TagsList, so the list is read again after the new
            // tags were created.
            ManageTags.TagsList = ManageTags.ReadTagsFromDatabaseToList();

            using (EditLynk edit = new EditLynk(lynk))
            {
                CheckedListBox tags = (CheckedListBox)edit.Controls["clbTags"];
                edit.Controls["txbTitle"].Text = "Edited title";
                edit.Controls["txbDescription"].Text = "Edited description";
                // Item indices come from LynkTags, because the dialog's items follow that list's
                // order.
                tags.SetItemChecked(edit.LynkTags.FindIndex(t => t.TagId == removed), false);
                tags.SetItemChecked(edit.LynkTags.FindIndex(t => t.TagId == added), true);
                Assert.True(edit.SaveChanges());
            }
            Lynk saved = ManageLinks.ReadLynkFromDb(lynk.LynkId);
            Assert.Equal("Edited title", saved.Title);
            Assert.Equal("Edited description", saved.Description);
            // Both sides are sorted, so the order of storage does not matter: kept stays, removed
            // is gone and added is new.
            Assert.Equal(new[] { kept, added }.OrderBy(i => i), ManageTags.ReadTagIdsOfLynk(lynk.LynkId).OrderBy(i => i));
            Assert.True(Settings.DgvTagsIsDirty);
        }

        [Fact]
        public void EditLynk_refuses_to_save_without_a_tag_when_one_is_required()
        {
            Lynk lynk = NewLynk("https://required.example.org/");
            ManageTags.TagsList = ManageTags.ReadTagsFromDatabaseToList();
            // Reset in finally because the settings are shared with later tests.
            Settings.TagRequired = true;
            try
            {
                using (EditLynk edit = new EditLynk(lynk))
                {
                    edit.Controls["txbTitle"].Text = "Not saved";
                    Assert.False(edit.SaveChanges());
                }
            }
            finally
            {
                Settings.TagRequired = false;
            }
            Assert.Equal("Title of https://required.example.org/", ManageLinks.ReadLynkFromDb(lynk.LynkId).Title);
        }

        [Fact]
        public void Favicons_come_from_the_first_service_that_answers_with_an_image()
        {
            // Nothing listens on a new free port, so the first service fails and the icon must
            // come from the second.
            ManageLinks.FaviconServiceClient1 = App.Client(App.FreePort());
            try
            {
                Bitmap icon = BitmapTools.Get3Favicons("https://www.example.com/some/page", true, 64);
                Assert.Equal(new Size(64, 64), icon.Size);
                // The stand-in fills its icon with the first three bytes of the host's SHA-1.
                byte[] sha = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes("www.example.com"));
                Assert.Equal(Color.FromArgb(sha[0], sha[1], sha[2]).ToArgb(), icon.GetPixel(32, 32).ToArgb());

                // With all three clients pointing at the silent port, no service answers and the
                // result is null.
                ManageLinks.FaviconServiceClient2 = ManageLinks.FaviconServiceClient3 = ManageLinks.FaviconServiceClient1;
                Assert.Null(BitmapTools.Get3Favicons("www.example.com", true, 64));
            }
            finally
            {
                // Restores the three working clients for the following tests.
                App.UseFaviconStandIn();
            }
        }

        [Fact]
        public void Colours_are_read_from_and_written_to_html_strings()
        {
            // Eight digits are read as alpha, red, green, blue, so "#802997FF" gives A=0x80,
            // R=0x29, G=0x97, B=0xFF. Six digits get full alpha, and five digits or non-hex text
            // give the fallback colour.
            Assert.Equal(Color.FromArgb(0x80, 0x29, 0x97, 0xFF), General.makeColorFromHTML("#802997FF", Color.Red));
            Assert.Equal(Color.FromArgb(255, 0x16, 0x00, 0xFF), General.makeColorFromHTML("#1600FF", Color.Red));
            Assert.Equal(Color.Red, General.makeColorFromHTML("#12345", Color.Red));
            Assert.Equal(Color.Red, General.makeColorFromHTML("#GG0000FF", Color.Red));
            // With true the alpha is written first; with false it is left out.
            Assert.Equal("#802997FF", General.makeHtmlFromColor(Color.FromArgb(0x80, 0x29, 0x97, 0xFF), true));
            Assert.Equal("#2997FF", General.makeHtmlFromColor(Color.FromArgb(0x80, 0x29, 0x97, 0xFF), false));
        }

        [Fact]
        public void PathPart_gives_the_file_name_or_the_extension()
        {
            // File gives the name without its extension, and Ext gives the extension with its dot.
            Assert.Equal("My page", General.PathPart("/home/user/My page.url", FilePathInfoType.File));
            Assert.Equal(".url", General.PathPart("/home/user/My page.url", FilePathInfoType.Ext));
        }
    }
}
