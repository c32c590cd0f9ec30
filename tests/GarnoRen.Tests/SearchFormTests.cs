/*
 * Drives the bookmarks list form against the test database. Each test makes its own bookmarks,
 * whose titles and addresses hold a per-test token, and opens the form with the text filter set to
 * that token, so only that test's rows show. The tests then set filter text, tick tags, select
 * rows or click menu items, and check both the shown rows and the stored data. Tag ticks are
 * stored in the database, so tests that tick tags clear them again at the end. A dialog a call
 * will raise is answered before that call is made.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GarnoRen;
using Xunit;

namespace GarnoRen.Tests
{
    public class SearchFormTests : GarnoRenTest
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own 10-character
        /// hex token, and its filter only matches rows that test created.
        /// </summary>
        private readonly string token = Guid.NewGuid().ToString("N").Substring(0, 10);

        private Lynk NewLynk(string p_name, string p_description = "")
        {
            Lynk lynk = ManageLinks.AddLynkToDb(new Lynk { Address = "https://" + p_name + token + ".example.org/", Title = p_name + " " + token });
            lynk.Description = p_description;
            ManageLinks.SaveLynk(lynk, false);
            return lynk;
        }

        /// <summary>
        /// Stored tag ticks are cleared first so that no tag left ticked narrows the list. The
        /// filter is set after Show, so it applies to the open form.
        /// </summary>
        private SearchForm OpenList()
        {
            ManageTags.ClearSelectedStateInDb();
            SearchForm form = new SearchForm();
            form.Show();
            form.txbFilter.Text = token;
            return form;
        }

        /// <summary>
        /// Keeps the shown order, so assertions on this list check order as well as content.
        /// </summary>
        private static List<int> Ids(SearchForm p_form) => p_form.ShownLynkz.Select(l => l.LynkId).ToList();

        /// <summary>
        /// Rows are matched through the bookmark in each row's Tag by id, so every row not named
        /// ends up unselected.
        /// </summary>
        private static void Select(SearchForm p_form, params Lynk[] p_lynkz)
        {
            p_form.dgvBookmarks.ClearSelection();
            foreach (DataGridViewRow row in p_form.dgvBookmarks.Rows)
                row.Selected = p_lynkz.Any(l => l.LynkId == ((Lynk)row.Tag).LynkId);
        }

        /// <summary>
        /// Reads the stored count straight from the lynkz table, not the form's copy, to show the
        /// change reached the database.
        /// </summary>
        private static long OpenCount(Lynk p_lynk) => Convert.ToInt64(Scalar("SELECT openCount FROM lynkz WHERE lynkId = " + p_lynk.LynkId));

        [Fact]
        public void The_text_filter_finds_title_description_and_address_ignoring_case()
        {
            // Only this bookmark's description holds "zebra" plus the token. Both titles hold the
            // token, so both rows show at first.
            Lynk described = NewLynk("first", "Has the WORD zebra" + token);
            NewLynk("second");
            using (SearchForm form = OpenList())
            {
                Assert.Equal(2, form.ShownLynkz.Count);
                form.txbFilter.Text = "zEbRa" + token;
                Assert.Equal(new[] { described.LynkId }, Ids(form));
                // "FIRST<token>.EXAMPLE" fits only the address, in another case. The title "first
                // <token>" has a space where the address has none, so the match comes from the
                // address alone.
                form.txbFilter.Text = "FIRST" + token + ".EXAMPLE";
                Assert.Equal(new[] { described.LynkId }, Ids(form));
            }
        }

        [Fact]
        public void Ticked_tags_show_bookmarks_with_any_or_all_of_them_and_untagged_ones_apart()
        {
            Lynk one = NewLynk("one"), both = NewLynk("both"), none = NewLynk("none");
            // twin has the same title as none but its own address. Both stay untagged.
            Lynk twin = ManageLinks.AddLynkToDb(new Lynk { Address = "https://twin" + token + ".example.org/", Title = none.Title });
            int tag1 = ManageLinks.AddTagToDb("t1" + token), tag2 = ManageLinks.AddTagToDb("t2" + token);
            ManageLinks.AddTagToLynk(one.LynkId, tag1);
            ManageLinks.AddTagToLynk(both.LynkId, tag1);
            ManageLinks.AddTagToLynk(both.LynkId, tag2);
            using (SearchForm form = OpenList())
            {
                form.chkAnyTag.Checked = true;
                form.clbTags.SetItemChecked(ManageTags.TagsList.FindIndex(t => t.TagId == tag1), true);
                form.clbTags.SetItemChecked(ManageTags.TagsList.FindIndex(t => t.TagId == tag2), true);
                // With any-tag matching, a bookmark with either ticked tag shows. The test expects
                // "both" before "one".
                Assert.Equal(new[] { both.LynkId, one.LynkId }, Ids(form));
                // A tick is written to the stored tag as well, not just to the list box.
                Assert.True(ManageTags.ReadTagsFromDatabaseToList().Single(t => t.TagId == tag2).Selected);

                // Turning off any-tag matching is saved to Settings.SearchTagsAny. Only a bookmark
                // carrying every ticked tag then shows, which is "both".
                form.chkAnyTag.Checked = false;
                Assert.False(Settings.SearchTagsAny);
                Assert.Equal(new[] { both.LynkId }, Ids(form));

                form.chkUntagged.Checked = true;
                // Ids are sorted here because only the set of untagged rows is checked, not their
                // order.
                Assert.Equal(new[] { none.LynkId, twin.LynkId }, Ids(form).OrderBy(i => i));
                form.Close();
            }
            // Runs after the form is closed, so ticks written during the test do not carry into
            // later tests.
            ManageTags.ClearSelectedStateInDb();
        }

        [Fact]
        public void Opening_a_bookmark_raises_its_open_count()
        {
            Lynk viaDefault = NewLynk("default"), viaBrowser = NewLynk("browser");
            // A browser entry whose program is /bin/true gives the second bookmark its own
            // browser; on Unix that program exits without doing anything.
            ManageWebBrowsers.AddWebBrowser(new WebBrowser(0, "Standin" + token, "/bin/true"));
            viaBrowser.BrowserId = ManageWebBrowsers.WebBrowserList.Single(b => b.BrowserName == "Standin" + token).BrowserId;
            ManageLinks.SaveLynk(viaBrowser, false);
            Settings.CheckInternetState = false;
            // Keeps the form open across the first two opens. The third open, after this is turned
            // off, must close or hide it.
            Settings.KeepSearchOpen = true;
            using (SearchForm form = OpenList())
            {
                Select(form, viaDefault);
                form.OpenSelected();
                Select(form, viaBrowser);
                form.OpenSelected();
                Assert.Equal(1, OpenCount(viaDefault));
                Assert.Equal(1, OpenCount(viaBrowser));
                // The shown row's own copy is raised too, not only the stored value.
                Assert.Equal(1, form.ShownLynkz.Single(l => l.LynkId == viaBrowser.LynkId).OpenCount);

                Settings.KeepSearchOpen = false;
                form.OpenSelected();
                Assert.True(form.IsDisposed || !form.Visible);
            }
        }

        [Fact]
        public void Deleting_removes_the_selected_rows_after_a_yes()
        {
            Lynk a = NewLynk("a"), b = NewLynk("b"), c = NewLynk("c");
            using (SearchForm form = OpenList())
            {
                Select(form, a, c);
                // The first delete is answered with btn2 and must leave all three rows. The rows
                // are selected again before the second delete, which is answered with btn1 and
                // removes a and c.
                AnswerNextDialog("btn2");
                form.DeleteSelected();
                Assert.Equal(3, form.ShownLynkz.Count);
                Select(form, a, c);
                AnswerNextDialog("btn1");
                form.DeleteSelected();
                Assert.Equal(new[] { b.LynkId }, Ids(form));
            }
        }

        [Fact]
        public void Selected_bookmarks_are_tagged_and_their_use_data_reset()
        {
            Lynk a = NewLynk("a"), b = NewLynk("b");
            int tag = ManageLinks.AddTagToDb("sel" + token);
            // Each bookmark's use is registered once, giving an open count of 1 that the reset can
            // be checked against.
            ManageLinks.RegisterLastUse(a);
            ManageLinks.RegisterLastUse(b);
            using (SearchForm form = OpenList())
            {
                Select(form, a, b);
                form.TagSelected(tag);
                Assert.Equal(new[] { a.LynkId, b.LynkId }, ManageLinks.ReadLynkIdsWithTag(tag).OrderBy(i => i));
                Select(form, a);
                // Only a is selected, so a falls to 0 and b keeps 1. The counts are read after the
                // form is disposed.
                form.ResetSelected();
            }
            Assert.Equal(0, OpenCount(a));
            Assert.Equal(1, OpenCount(b));
        }

        [Fact]
        public void Tags_are_made_renamed_taken_off_all_bookmarks_and_deleted()
        {
            Lynk lynk = NewLynk("tagged");
            using (SearchForm form = OpenList())
            {
                form.NewTag("new" + token);
                Tag tag = ManageTags.TagsList.Single(t => t.TagName == "new" + token);
                form.RenameTag(tag, "renamed" + token);
                Assert.Contains(ManageTags.TagsList, t => t.TagId == tag.TagId && t.TagName == "renamed" + token);
                // "RENAMED" plus the token differs from the existing name only in case. The update
                // is expected to fail and to raise a dialog, which is answered first.
                AnswerNextDialog("btn1");
                Assert.False(ManageLinks.UpdateTagInDb(ManageLinks.AddTagToDb("other" + token), "RENAMED" + token));
                ManageLinks.AddTagToLynk(lynk.LynkId, tag.TagId);

                // These menu items act on the list's selected tag, so the tag is selected before
                // each click.
                ToolStripItemCollection menu = form.clbTags.ContextMenuStrip.Items;
                form.clbTags.SelectedIndex = ManageTags.TagsList.FindIndex(t => t.TagId == tag.TagId);
                Item(menu, "Remove from all bookmarks").PerformClick();
                Assert.Empty(ManageLinks.ReadLynkIdsWithTag(tag.TagId));

                form.clbTags.SelectedIndex = ManageTags.TagsList.FindIndex(t => t.TagId == tag.TagId);
                Item(menu, "Delete").PerformClick();
                Assert.DoesNotContain(ManageTags.TagsList, t => t.TagId == tag.TagId);
                // The list box must keep one item per tag after a delete.
                Assert.Equal(form.clbTags.Items.Count, ManageTags.TagsList.Count);
            }
        }

        [Fact]
        public void The_tag_menu_acts_on_the_right_clicked_tag_and_on_none_below_the_list()
        {
            int ticked = ManageLinks.AddTagToDb("ticked" + token), clicked = ManageLinks.AddTagToDb("clicked" + token);
            using (SearchForm form = OpenList())
            {
                int index = ManageTags.TagsList.FindIndex(t => t.TagId == ticked);
                // The ticked tag is also the selected one, so the test can show the menu ignores
                // selection and uses the right-clicked tag.
                form.clbTags.SelectedIndex = index;
                form.clbTags.SetItemChecked(index, true);
                RightClick(form.clbTags, ManageTags.TagsList.FindIndex(t => t.TagId == clicked));
                Item(form.clbTags.ContextMenuStrip.Items, "Delete").PerformClick();
                Assert.DoesNotContain(ManageTags.TagsList, t => t.TagId == clicked);
                Assert.True(ManageTags.TagsList.Single(t => t.TagId == ticked).Selected);

                int count = ManageTags.TagsList.Count;
                // A press below the last tag must clear the selection, so the following Delete
                // finds no tag and the count stays the same.
                RightClick(form.clbTags, -1);
                Assert.Equal(-1, form.clbTags.SelectedIndex);
                Item(form.clbTags.ContextMenuStrip.Items, "Delete").PerformClick();
                Assert.Equal(count, ManageTags.TagsList.Count);
            }
            ManageTags.ClearSelectedStateInDb();
        }

        /// <summary>
        /// Raises a right mouse button press on a tag, or below the last tag when p_index is -1.
        /// </summary>
        private static void RightClick(CheckedListBox p_list, int p_index)
        {
            // For -1 the last item is used as the anchor. Setting TopIndex scrolls it into view,
            // so its rectangle is on screen. The press lands 30 px in from the left, either at the
            // item's middle height or 5 px below the last item. OnMouseDown is protected on
            // Control, so reflection calls it and raises the list's MouseDown handlers without a
            // real click.
            int shown = p_index >= 0 ? p_index : p_list.Items.Count - 1;
            p_list.TopIndex = shown;
            Rectangle item = p_list.GetItemRectangle(shown);
            int y = p_index >= 0 ? item.Y + item.Height / 2 : item.Bottom + 5;
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(p_list, new object[] { new MouseEventArgs(MouseButtons.Right, 1, item.X + 30, y, 0) });
        }

        [Fact]
        public void The_basket_opens_one_bookmarks_list_and_brings_it_back()
        {
            using (BasketForm basket = new BasketForm())
            {
                // A second ShowSearchForm must reuse the open list, and Program.SearchFormPtr must
                // hold its handle until the list closes.
                basket.ShowSearchForm();
                SearchForm list = Application.OpenForms.OfType<SearchForm>().Single();
                Assert.Equal((IntPtr)Program.SearchFormPtr, list.Handle);
                basket.ShowSearchForm();
                Assert.Single(Application.OpenForms.OfType<SearchForm>());
                list.Close();
                Assert.Null(Program.SearchFormPtr);
            }
        }
    }
}
