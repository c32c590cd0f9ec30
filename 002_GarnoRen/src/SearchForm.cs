/*
 * Shows the bookmarks in a grid, filtered by free text and by ticked tags, and offers actions on
 * the selected bookmarks and on tags. The constructor builds the controls and handlers. OnLoad
 * records the handle and calls ReadTags, which reloads the tags from the database and then calls
 * FillList. FillList reads the bookmarks again, filters and sorts them, and rebuilds the grid
 * rows. Every action writes to the database and then calls FillList, or ReadTags when tags
 * changed. ManageTags.TagsList and the tag list items share their order, so an item index is also
 * a TagsList index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using QuaneLio;

namespace GarnoRen
{
    /// <summary>
    /// The bookmarks list: filtered by text and tags, opened, edited, deleted and tagged.
    /// Program.SearchFormPtr holds its handle while it is open.
    /// </summary>
    public class SearchForm : Form
    {
        internal TextBox txbFilter = new TextBox { Dock = DockStyle.Top };
        internal CheckedListBox clbTags = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
        internal CyvoLio chkAnyTag = new CyvoLio { Text = "Any tag", Dock = DockStyle.Bottom, Height = 24 };
        internal CyvoLio chkUntagged = new CyvoLio { Text = "Untagged", Dock = DockStyle.Bottom, Height = 24 };
        internal DataGridView dgvBookmarks = new DataGridView
        {
            Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, ReadOnly = true, RowHeadersVisible = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoGenerateColumns = false
        };
        /// <summary>
        /// The bookmarks as last filled, in the same order as the grid rows.
        /// </summary>
        internal List<Lynk> ShownLynkz { get; private set; } = new List<Lynk>();
        /// <summary>
        /// True while ReadTags rebuilds the tag items, so the ItemCheck handler does not write
        /// those ticks back to the database.
        /// </summary>
        private bool filling;

        public SearchForm()
        {
            Name = "SearchForm";
            Text = "Bookmarks";
            Size = new Size(900, 500);
            StartPosition = FormStartPosition.CenterScreen;
            // The form's KeyDown handler below then sees Enter before the grid does and can mark
            // it handled.
            KeyPreview = true;

            Panel left = new Panel { Dock = DockStyle.Left, Width = 200 };
            // Docking runs in reverse order of this collection. The Fill list comes first so it is
            // docked last and takes the space the filter box and the two boxes leave; the grid and
            // the panel below follow the same rule.
            left.Controls.AddRange(new Control[] { clbTags, chkAnyTag, chkUntagged, txbFilter });
            Controls.Add(dgvBookmarks);
            Controls.Add(left);

            // The image column comes first, so the values passed to Rows.Add in FillList line up:
            // the icon, then the six text columns in this order.
            dgvBookmarks.Columns.Add(new DataGridViewImageColumn { Name = "icon", HeaderText = "", Width = 24 });
            // The widths come from Settings and are written back under the same column names when
            // the form closes.
            AddColumn("title", "Title", Settings.DgvWidthTitle);
            AddColumn("description", "Description", Settings.DgvWidthDescription);
            AddColumn("address", "Address", Settings.DgvWidthUrl);
            AddColumn("openCount", "Opened", Settings.DgvWidthOpenCount);
            AddColumn("lastOpened", "Last opened", Settings.DgvWidthLastOpened);
            AddColumn("addDateTime", "Added", Settings.DgvWidthAddDateTime);

            ContextMenuStrip bookmarksMenu = new ContextMenuStrip();
            bookmarksMenu.Items.Add("Open", null, (s, e) => OpenSelected());
            bookmarksMenu.Items.Add("Edit...", null, (s, e) => EditSelected());
            bookmarksMenu.Items.Add("Delete", null, (s, e) => DeleteSelected());
            ToolStripMenuItem addTag = new ToolStripMenuItem("Add tag");
            // A placeholder makes the item open as a submenu; on each opening it is cleared and
            // replaced by the current tags.
            addTag.DropDownItems.Add("-");
            addTag.DropDownOpening += (s, e) =>
            {
                addTag.DropDownItems.Clear();
                // Rebuilt at every opening, so tags added or renamed since the last opening are
                // listed; each item's handler captures its own tag.
                foreach (Tag tag in ManageTags.TagsList)
                {
                    addTag.DropDownItems.Add(tag.TagName, null, (s2, e2) => TagSelected(tag.TagId));
                }
            };
            bookmarksMenu.Items.Add(addTag);
            bookmarksMenu.Items.Add("Reset use data", null, (s, e) => ResetSelected());
            dgvBookmarks.ContextMenuStrip = bookmarksMenu;

            ContextMenuStrip tagsMenu = new ContextMenuStrip();
            // Interaction.InputBox returns an empty string on Cancel, and NewTag then only reloads
            // the tags.
            tagsMenu.Items.Add("New tag...", null, (s, e) => NewTag(Interaction.InputBox("Name of the new tag", "New tag")));
            // The tag's current name is offered as the default text.
            tagsMenu.Items.Add("Rename...", null, (s, e) => { if (CurrentTag != null) RenameTag(CurrentTag, Interaction.InputBox("New name of the tag", "Rename tag", CurrentTag.TagName)); });
            tagsMenu.Items.Add("Remove from all bookmarks", null, (s, e) => TagOperation(tag => ManageLinks.RemoveTagFromAllBookmarksInDb(tag.TagId)));
            tagsMenu.Items.Add("Delete", null, (s, e) => TagOperation(tag => ManageLinks.DeleteTagInDb(tag.TagId)));
            tagsMenu.Items.Add("Clear ticks", null, (s, e) => { ManageTags.ClearSelectedStateInDb(); ReadTags(); });
            clbTags.ContextMenuStrip = tagsMenu;

            txbFilter.TextChanged += (s, e) => FillList();
            clbTags.ItemCheck += clbTags_ItemCheck;
            // A right click selects the item under the pointer, so the tag menu acts on it through
            // CurrentTag. Off any item IndexFromPoint gives -1, which clears the selection and
            // makes CurrentTag null.
            clbTags.MouseDown += (s, e) => { if (e.Button == MouseButtons.Right) clbTags.SelectedIndex = clbTags.IndexFromPoint(e.Location); };
            // The setting is stored first because FillList reads Settings.SearchTagsAny, not the
            // box.
            chkAnyTag.CheckedChanged += (s, e) => { Settings.SearchTagsAny = chkAnyTag.Checked; FillList(); };
            chkUntagged.CheckedChanged += (s, e) => FillList();
            // RowIndex is -1 for the header row.
            dgvBookmarks.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) OpenSelected(); };
            KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter && dgvBookmarks.Focused) { e.Handled = true; OpenSelected(); } };
        }

        private void AddColumn(string p_name, string p_header, int p_width)
        {
            dgvBookmarks.Columns.Add(new DataGridViewTextBoxColumn { Name = p_name, HeaderText = p_header, Width = p_width });
        }

        protected override void OnLoad(EventArgs e)
        {
            // Reading Handle creates the window handle if needed; it is cleared again in
            // OnFormClosed.
            Program.SearchFormPtr = Handle;
            // This raises CheckedChanged only when the value differs, and that handler then stores
            // it and fills the list.
            chkAnyTag.Checked = Settings.SearchTagsAny;
            ReadTags();
            base.OnLoad(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Each width is read by the column name given in the constructor before the settings
            // are saved.
            Settings.DgvWidthTitle = dgvBookmarks.Columns["title"].Width;
            Settings.DgvWidthDescription = dgvBookmarks.Columns["description"].Width;
            Settings.DgvWidthUrl = dgvBookmarks.Columns["address"].Width;
            Settings.DgvWidthOpenCount = dgvBookmarks.Columns["openCount"].Width;
            Settings.DgvWidthLastOpened = dgvBookmarks.Columns["lastOpened"].Width;
            Settings.DgvWidthAddDateTime = dgvBookmarks.Columns["addDateTime"].Width;
            Settings.UpdateSettings();
            Program.SearchFormPtr = null;
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Reads the tags into ManageTags.TagsList and the tag list, then fills the bookmarks.
        /// </summary>
        internal void ReadTags()
        {
            filling = true;
            // Items are added in TagsList order, which keeps an item index equal to its TagsList
            // index.
            ManageTags.TagsList = ManageTags.ReadTagsFromDatabaseToList();
            clbTags.Items.Clear();
            foreach (Tag tag in ManageTags.TagsList)
            {
                // Ticked by SetItemChecked: under Mono an item added as checked after Clear is drawn unticked.
                clbTags.SetItemChecked(clbTags.Items.Add(tag.TagName), tag.Selected);
            }
            filling = false;
            FillList();
        }

        /// <summary>
        /// ItemCheck fires before the tick changes, so the new state is taken from e.NewValue. It
        /// is stored on the tag and in the database, then the list is filtered again.
        /// </summary>
        private void clbTags_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (filling) return;
            Tag tag = ManageTags.TagsList[e.Index];
            tag.Selected = e.NewValue == CheckState.Checked;
            ManageTags.UpdateTagSelectedState(tag.TagId, tag.Selected);
            FillList();
        }

        /// <summary>
        /// The bookmarks that pass the text filter and the ticked tags, sorted by title, favourites
        /// first when Settings.FavouritesFirst.
        /// </summary>
        internal void FillList()
        {
            // In untagged mode only bookmarks without tags are read, and the tag ticks are ignored
            // below.
            IEnumerable<Lynk> lynkz = chkUntagged.Checked
                ? ManageLinks.ReadLynkzWithoutTagsFromDbToList("1 = 1", "")
                : ManageLinks.ReadLynkzFromDatabaseToList("", "", "");
            string text = txbFilter.Text.Trim();
            if (text != "")
            {
                lynkz = lynkz.Where(l => new[] { l.Title, l.Description, l.Address }.Any(field => (field ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0));
            }
            if (!chkUntagged.Checked && ManageTags.IsTagFilterActive())
            {
                // One list of bookmark ids is read now for each ticked tag. With "Any tag" a
                // bookmark needs to be in one list, otherwise in all of them: for ticked tags with
                // ids {1,2} and {2,3}, Any shows 1, 2 and 3, and All shows 2.
                List<List<int>> idsPerTag = ManageTags.TagsList.Where(tag => tag.Selected).Select(tag => ManageLinks.ReadLynkIdsWithTag(tag.TagId)).ToList();
                lynkz = lynkz.Where(l => Settings.SearchTagsAny ? idsPerTag.Any(ids => ids.Contains(l.LynkId)) : idsPerTag.All(ids => ids.Contains(l.LynkId)));
            }
            // Favourites get key 0 only when Settings.FavouritesFirst is set; otherwise every key
            // is 1 and only the title orders. ToList runs all the deferred filters above.
            ShownLynkz = lynkz.OrderBy(l => Settings.FavouritesFirst && l.Favourite ? 0 : 1).ThenBy(l => l.Title, StringComparer.OrdinalIgnoreCase).ToList();

            dgvBookmarks.Rows.Clear();
            int other = 0;
            foreach (Lynk lynk in ShownLynkz)
            {
                int row = dgvBookmarks.Rows.Add(lynk.LynkIcon16, lynk.Title, lynk.Description, lynk.Address, lynk.OpenCount, lynk.LastOpened, lynk.AddDateTime);
                // The row keeps its Lynk, which SelectedLynkz reads back.
                dgvBookmarks.Rows[row].Tag = lynk;
                // Favourites have their own colour. The counter advances only for other rows, so
                // the stripes continue across favourites: for fav, a, b, fav, c the rows a and c
                // get BookmarksBackColor and b gets the alternating colour.
                dgvBookmarks.Rows[row].DefaultCellStyle.BackColor = lynk.Favourite ? Settings.FavoritesBackColor
                    : (other++ % 2 == 0 ? Settings.BookmarksBackColor : Settings.AlternatingBookmarksBackColor);
            }
        }

        /// <summary>
        /// Follows the grid's SelectedRows order; single-bookmark actions take the first entry.
        /// </summary>
        internal List<Lynk> SelectedLynkz => dgvBookmarks.SelectedRows.Cast<DataGridViewRow>().Select(row => (Lynk)row.Tag).ToList();

        /// <summary>
        /// Indexes TagsList by the item index, which is valid because ReadTags keeps both in the
        /// same order.
        /// </summary>
        private Tag CurrentTag => clbTags.SelectedIndex >= 0 ? ManageTags.TagsList[clbTags.SelectedIndex] : null;

        internal void OpenSelected()
        {
            // Only the first selected bookmark is opened. Depending on Settings.KeepSearchOpen the
            // form then refills the list or closes.
            Lynk lynk = SelectedLynkz.FirstOrDefault();
            if (lynk == null) return;
            ManageLinks.OpenLynk(lynk, true);
            if (Settings.KeepSearchOpen) { FillList(); }
            else { Close(); }
        }

        private void EditSelected()
        {
            Lynk lynk = SelectedLynkz.FirstOrDefault();
            if (lynk == null) return;
            // The dialog is modal, and the list is refilled after it closes whatever the dialog
            // did.
            using (EditLynk edit = new EditLynk(lynk)) { edit.ShowDialog(this); }
            FillList();
        }

        internal void DeleteSelected()
        {
            List<int> ids = SelectedLynkz.Select(l => l.LynkId).ToList();
            // With nothing selected there is no prompt; any answer but Yes leaves the bookmarks as
            // they are.
            if (ids.Count == 0) return;
            if (InfoBox.Display("Delete " + ids.Count + " bookmark(s)?", "Delete bookmarks", "Yes", DialogResult.Yes, "No", DialogResult.No) != DialogResult.Yes) return;
            ManageLinks.RemoveBookmarksById(ids);
            FillList();
        }

        internal void TagSelected(int p_tagId)
        {
            // All selected ids go to the database in one call.
            ManageLinks.AssignTagsToLynkzInDb(p_tagId, SelectedLynkz.Select(l => l.LynkId).ToList());
            FillList();
        }

        internal void ResetSelected()
        {
            foreach (Lynk lynk in SelectedLynkz) { ManageLinks.ResetUseData(lynk); }
            FillList();
        }

        internal void NewTag(string p_name)
        {
            // The name is trimmed, and a blank name adds nothing; the tags are reloaded either
            // way.
            if (p_name.Trim() != "") { ManageLinks.AddTagToDb(p_name.Trim()); }
            ReadTags();
        }

        internal void RenameTag(Tag p_tag, string p_name)
        {
            if (p_name.Trim() != "") { ManageLinks.UpdateTagInDb(p_tag.TagId, p_name.Trim()); }
            ReadTags();
        }

        private void TagOperation(Action<Tag> p_operation)
        {
            // With no tag selected nothing is changed, but ReadTags still runs so the list matches
            // the database.
            if (CurrentTag != null) { p_operation(CurrentTag); }
            ReadTags();
        }
    }
}
