/*
 * Loads one Lynk into the dialog's controls, keeps a tag list in step with the checked list box,
 * and writes the edits back on Save. LynkTags is filled in the same order as clbTags, so a
 * list-box index addresses its Tag, and each Tag carries both its stored tick and its current
 * tick. SaveChanges copies the fields to the Lynk and saves it. It then adds or removes only the
 * tags whose tick changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuaneLio;

namespace GarnoRen
{
    /// <summary>
    /// Edits one bookmark: its fields, web browser, favourite flag and tags, and sets it as the
    /// search page or checks that its page answers.
    /// </summary>
    public partial class EditLynk : Form
    {
        private readonly Lynk lynk;
        internal List<Tag> LynkTags { get; } = new List<Tag>();

        public EditLynk(Lynk p_lynk)
        {
            InitializeComponent();
            lynk = p_lynk;
            pbxIcon.Image = lynk.LynkIcon32;
            txbTitle.Text = lynk.Title;
            txbAddress.Text = lynk.Address;
            txbDescription.Text = lynk.Description;
            chkFavourite.Checked = lynk.Favourite;

            // Entry 0, with id 0, is the default browser; it stays selected unless a listed
            // browser has the lynk's BrowserId.
            cbxBrowser.Items.Add(new ComboItem(0, "Default browser"));
            cbxBrowser.SelectedIndex = 0;
            // The browser list is read from the database only when the cached list is null.
            foreach (WebBrowser browser in ManageWebBrowsers.WebBrowserList ?? ManageWebBrowsers.ReadWebBrowsersListFromDb())
            {
                int index = cbxBrowser.Items.Add(new ComboItem(browser.BrowserId, browser.BrowserName));
                if (browser.BrowserId == lynk.BrowserId) { cbxBrowser.SelectedIndex = index; }
            }

            List<int> tagIds = ManageTags.ReadTagIdsOfLynk(lynk.LynkId);
            foreach (Tag tag in ManageTags.TagsList)
            {
                bool ticked = tagIds.Contains(tag.TagId);
                // The stored and current ticks start equal, so at save time only the tags the user
                // changed differ.
                LynkTags.Add(new Tag(tag.TagId, tag.TagName, ticked, ticked));
                clbTags.Items.Add(tag.TagName, ticked);
            }
            // The handler is attached only after the list is filled, so the initial ticks never
            // reach it or mark the tag grid dirty.
            clbTags.ItemCheck += clbTags_ItemCheck;
            ShowSearchPageState();
        }

        private void ShowSearchPageState()
        {
            btnSearchPage.Text = lynk.LynkId == Settings.SearchPageId ? "Clear search provider" : "Set as search provider";
        }

        private void clbTags_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck fires before the box changes, so e.NewValue is the state being set, not
            // the current one.
            LynkTags[e.Index].NewValue = e.NewValue == CheckState.Checked;
            Settings.DgvTagsIsDirty = true;
        }

        /// <summary>
        /// Stores the fields and the changed tags. With Settings.TagRequired and no tag ticked it
        /// asks for a tag, stores nothing and returns false.
        /// </summary>
        internal bool SaveChanges()
        {
            // This check runs before any field is copied to the Lynk, so a refused save leaves the
            // Lynk as it was.
            if (Settings.TagRequired && !LynkTags.Any(tag => tag.NewValue))
            {
                Note.Display("Please tick a tag for this bookmark", 3000, Note.ColorYellow);
                return false;
            }
            lynk.Title = txbTitle.Text;
            lynk.Address = txbAddress.Text;
            lynk.Description = txbDescription.Text;
            lynk.Favourite = chkFavourite.Checked;
            lynk.BrowserId = ((ComboItem)cbxBrowser.SelectedItem).ItemId;
            // When the save fails, the tag links in the database stay untouched and btnSave_Click
            // keeps the dialog open.
            if (!ManageLinks.SaveLynk(lynk, false)) { return false; }

            foreach (Tag tag in LynkTags.Where(tag => tag.NewValue != tag.OldValue))
            {
                if (tag.NewValue) { ManageLinks.AddTagToLynk(lynk.LynkId, tag.TagId); }
                else { ManageLinks.RemoveTagFromLynk(lynk.LynkId, tag.TagId); }
                // Marking the tag as stored means a second save does not add or remove it again.
                tag.OldValue = tag.NewValue;
            }
            return true;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (SaveChanges())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnSearchPage_Click(object sender, EventArgs e)
        {
            if (lynk.LynkId == Settings.SearchPageId) { ManageLinks.ClearSearchPage(); }
            else { ManageLinks.SetAsSearchPage(lynk.LynkId); }
            ShowSearchPageState();
        }

        private void btnCheckPage_Click(object sender, EventArgs e)
        {
            // Checks the address as typed, not the stored one; the report appears 10 px right of
            // and below the cursor.
            InternetConnection.ReportPageAvailability(txbAddress.Text, General.CursorPos(10), Settings.CheckInternetState);
        }
    }
}
