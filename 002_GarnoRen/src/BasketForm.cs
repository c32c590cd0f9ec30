using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using QuaneLio;

namespace GarnoRen
{
    /// <summary>
    /// The small round basket on the desktop: links and .url files dropped on it become bookmarks.
    /// It is moved by dragging it, as a RoForm whose title bar is the whole basket, and placed where
    /// it was left; its context menu holds the program's commands.
    /// </summary>
    public class BasketForm : RoForm
    {
        /// <summary>
        /// Chooses the ring color while the mouse or a drag is over the basket.
        /// </summary>
        private bool mouseOver;
        internal ContextMenuStrip BasketMenu;

        public BasketForm()
        {
            Name = "BasketForm";
            Text = Program.ProductName;
            // The basket has no taskbar button; it is reached through its context menu and by
            // double-click.
            ShowInTaskbar = false;
            // Avoids flicker on the repaint each time the mouse enters or leaves.
            DoubleBuffered = true;
            // Without AllowDrop, DragEnter and DragDrop are never raised.
            AllowDrop = true;
            BasketMenu = new ContextMenuStrip();
            BasketMenu.Items.Add("Bookmarks...", null, (s, e) => ShowSearchForm());
            BasketMenu.Items.Add("Search the web", null, (s, e) => ManageLinks.OpenSearchLynk());
            ToolStripMenuItem browsers = new ToolStripMenuItem("Web browsers");
            // The placeholder makes the item open as a submenu; FillBrowsersMenu replaces it on
            // each opening.
            browsers.DropDownItems.Add("-");
            browsers.DropDownOpening += (s, e) => FillBrowsersMenu(browsers);
            BasketMenu.Items.Add(browsers);
            BasketMenu.Items.Add("Export bookmarks...", null, (s, e) => Export(false));
            BasketMenu.Items.Add("Export bookmarks in tag folders...", null, (s, e) => Export(true));
            ToolStripMenuItem settings = new ToolStripMenuItem("Settings");
            // TopMost is applied at once as well as stored.
            AddSetting(settings, "Always on top", () => Settings.BasketTopmost, v => { Settings.BasketTopmost = v; TopMost = v; });
            AddSetting(settings, "Sounds", () => Settings.SoundEffects, v => Settings.SoundEffects = v);
            AddSetting(settings, "Edit new bookmarks", () => Settings.EditAddedLink, v => Settings.EditAddedLink = v);
            AddSetting(settings, "Check Internet connection", () => Settings.CheckInternetState, v => Settings.CheckInternetState = v);
            AddSetting(settings, "Favourites first", () => Settings.FavouritesFirst, v => Settings.FavouritesFirst = v);
            AddSetting(settings, "Tag required", () => Settings.TagRequired, v => Settings.TagRequired = v);
            AddSetting(settings, "Keep bookmarks list open", () => Settings.KeepSearchOpen, v => Settings.KeepSearchOpen = v);
            // The setting is stored only when the autostart entry could be written or removed.
            AddSetting(settings, "Start at login", () => Settings.StartAtLogin,
                v => { if (Settings.SetAutoStartForUser(Program.ProductName, "", v)) Settings.StartAtLogin = v; });
            BasketMenu.Items.Add(settings);
            BasketMenu.Items.Add("Check database", null, (s, e) => DbManage.VacuumDb(true));
            // The shell of Mono reads a backslash in an argument as an escape, so the folder is handed on
            // with this system's separator.
            BasketMenu.Items.Add("Open data folder", null, (s, e) => ManageLinks.OpenWithDefaultProgram(Program.DataFolder.Replace('\\', Path.DirectorySeparatorChar)));
            BasketMenu.Items.Add(new ToolStripSeparator());
            BasketMenu.Items.Add("Exit", null, (s, e) => Close());
            ContextMenuStrip = BasketMenu;
        }

        /// <summary>
        /// A check item that shows a setting and stores it at once when clicked.
        /// </summary>
        private static void AddSetting(ToolStripMenuItem p_menu, string p_text, Func<bool> p_get, Action<bool> p_set)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(p_text);
            // Flips the value and saves all settings on every click.
            item.Click += (s, e) => { p_set(!p_get()); Settings.UpdateSettings(); };
            // The check mark is read on each opening, so changes made elsewhere show up.
            p_menu.DropDownOpening += (s, e) => item.Checked = p_get();
            p_menu.DropDownItems.Add(item);
        }

        /// <summary>
        /// Brings the open bookmarks list to the front, or opens it.
        /// </summary>
        internal void ShowSearchForm()
        {
            // Control.FromHandle returns null once that window is gone, and a new list is then
            // opened.
            if (Program.SearchFormPtr != null && Control.FromHandle((IntPtr)Program.SearchFormPtr) is Form open)
            {
                open.Activate();
                open.BringToFront();
                return;
            }
            new SearchForm().Show();
        }

        /// <summary>
        /// Opens the bookmarks list instead of RoForm's collapse.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            ShowSearchForm();
        }

        private void FillBrowsersMenu(ToolStripMenuItem p_menu)
        {
            // Rebuilt from WebBrowserList on each opening, and Clear also removes the placeholder.
            p_menu.DropDownItems.Clear();
            foreach (WebBrowser browser in ManageWebBrowsers.WebBrowserList)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(browser.BrowserName);
                // InputBox returns an empty string on Cancel, and RenameBrowser refuses blank
                // names, so Cancel keeps the old name.
                item.DropDownItems.Add("Rename...", null, (s, e) => RenameBrowser(browser, Interaction.InputBox("New name of the browser", "Rename browser", browser.BrowserName)));
                item.DropDownItems.Add("Remove", null, (s, e) => BrowsersChanged(ManageWebBrowsers.RemoveWebBrowser(browser.BrowserId)));
                p_menu.DropDownItems.Add(item);
            }
            p_menu.DropDownItems.Add(new ToolStripSeparator());
            p_menu.DropDownItems.Add("Add running browsers", null, (s, e) => AddRunningBrowsers());
            p_menu.DropDownItems.Add("Add browser...", null, (s, e) =>
            {
                using (OpenFileDialog dialog = new OpenFileDialog { Title = "Web browser program" })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        // The name comes from the file name without its extension, so
                        // "browser.exe" becomes "browser".
                        BrowsersChanged(ManageWebBrowsers.AddWebBrowser(new WebBrowser(0, Path.GetFileNameWithoutExtension(dialog.FileName), dialog.FileName)));
                    }
                }
            });
        }

        /// <summary>
        /// The list is reloaded after every attempt, whatever its outcome, and the flag is passed
        /// back unchanged.
        /// </summary>
        private static bool BrowsersChanged(bool p_changed)
        {
            ManageWebBrowsers.WebBrowserList = ManageWebBrowsers.ReadWebBrowsersListFromDb();
            return p_changed;
        }

        internal bool RenameBrowser(WebBrowser p_browser, string p_name)
        {
            // Blank or whitespace-only names are refused before the database is touched.
            return p_name.Trim() != "" && BrowsersChanged(ManageWebBrowsers.EditWebBrowserName(p_browser.BrowserId, p_name));
        }

        internal int AddRunningBrowsers()
        {
            // Count calls AddWebBrowser for each running browser and counts the calls that return
            // true.
            int added = ManageWebBrowsers.GetRunningBrowsers().Count(ManageWebBrowsers.AddWebBrowser);
            BrowsersChanged(added > 0);
            Note.Display(added + " web browser(s) added", 3000);
            return added;
        }

        private void Export(bool p_inTagFolders)
        {
            // With OverwritePrompt off, the dialog does not ask about an existing file.
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "HTML files (*.html)|*.html", DefaultExt = "html", FileName = "bookmarks.html", OverwritePrompt = false })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                List<Lynk> all = ManageLinks.ReadLynkzFromDatabaseToList("", "", "");
                bool done = p_inTagFolders
                    ? ManageLinks.GenerateHtmlBookmarksFileWithFolders(ManageTags.ReadTagsFromDatabaseToList(), all, dialog.FileName)
                    : ManageLinks.GenerateHtmlBookmarksFile(all, dialog.FileName);
                // The note appears only when the export reports success.
                if (done) Note.Display("Bookmarks exported to " + dialog.FileName, 3000);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Settings are read first because the size, colors and position below come from them.
            Settings.ReadSettingsFromDb();
            ManageLinks.InitFaviconServices();
            ManageTags.TagsList = ManageTags.ReadTagsFromDatabaseToList();
            ManageWebBrowsers.WebBrowserList = ManageWebBrowsers.ReadWebBrowsersListFromDb();
            ManageLinks.LynkList = ManageLinks.ReadLynkzFromDatabaseToList("", "", "");

            ClientSize = new Size(Settings.BasketSize, Settings.BasketSize);
            // The title bar covers the whole basket, so RoForm's dragging works from anywhere on
            // it.
            TitlebarHeight = Settings.BasketSize;
            GraphicsPath outline = new GraphicsPath();
            outline.AddEllipse(0, 0, Settings.BasketSize, Settings.BasketSize);
            // The window is clipped to the circle, so the corners outside it take no clicks.
            Region = new Region(outline);
            TopMost = Settings.BasketTopmost;
            // The saved position is used only when metrics exist under this Name; otherwise the
            // default Location stays.
            if (Program.AppMetrics != null && Program.AppMetrics.TryGetValue(Name, out ItemMetrics metrics))
            {
                Location = new Point(metrics.Left, metrics.Top);
            }
            Program.Initializing = false;
            base.OnLoad(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Stored under Name, the key that OnLoad looks up.
            ItemMetrics metrics = new ItemMetrics { Name = Name, Left = Left, Top = Top, Width = Width, Height = Height, Topmost = TopMost };
            UiMetrics.WriteItemMetrics(metrics);
            if (Program.AppMetrics != null) { Program.AppMetrics[Name] = metrics; }
            Settings.UpdateSettings();
            base.OnFormClosing(e);
        }

        /// <summary>
        /// The base is not called, so RoForm's title bar and border are never drawn; the basket is
        /// only its fill and rings.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            int size = Settings.BasketSize;
            // At least 1 px, even when the setting is 0 or negative.
            int lineWidth = Math.Max(1, Settings.RingLineWidth);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush backBrush = new SolidBrush(Settings.BasketBackColor))
            using (Pen ringPen = new Pen(mouseOver ? Settings.BasketRingsMouseOverColor : Settings.BasketRingsColor, lineWidth))
            {
                e.Graphics.FillEllipse(backBrush, 0, 0, size, size);
                // Three rings, from the rim inwards.
                for (int ring = 0; ring < 3; ring++)
                {
                    // Example: size 64 and line width 2 give insets 2, 10 and 18, with ring
                    // diameters 59, 43 and 27.
                    int inset = lineWidth / 2 + 1 + ring * size / 8;
                    e.Graphics.DrawEllipse(ringPen, inset, inset, size - 2 * inset - 1, size - 2 * inset - 1);
                }
            }
        }

        private void SetMouseOver(bool p_mouseOver)
        {
            mouseOver = p_mouseOver;
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e) { SetMouseOver(true); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { SetMouseOver(false); base.OnMouseLeave(e); }
        /// <summary>
        /// During a drag, the highlight is set and cleared by the drag events.
        /// </summary>
        protected override void OnDragLeave(EventArgs e) { SetMouseOver(false); base.OnDragLeave(e); }

        protected override void OnDragEnter(DragEventArgs e)
        {
            // Only file lists and text are accepted, as copies; anything else shows the no-drop
            // cursor.
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) || e.Data.GetDataPresent(DataFormats.Text) ? DragDropEffects.Copy : DragDropEffects.None;
            SetMouseOver(true);
            base.OnDragEnter(e);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            SetMouseOver(false);
            HandleDrop(e.Data);
            base.OnDragDrop(e);
        }

        /// <summary>
        /// Each dropped .url file and each link in dropped text becomes a bookmark.
        /// </summary>
        internal void HandleDrop(IDataObject p_data)
        {
            // Files take precedence: text is read only when no files came, and files other than
            // .url are skipped.
            if (p_data.GetDataPresent(DataFormats.FileDrop))
            {
                foreach (string file in (string[])p_data.GetData(DataFormats.FileDrop))
                {
                    if (Path.GetExtension(file).Equals(".url", StringComparison.OrdinalIgnoreCase))
                    {
                        ManageLinks.AddLynkFromUrlFile(file, this);
                    }
                }
            }
            else if (p_data.GetDataPresent(DataFormats.Text))
            {
                foreach (string address in ManageLinks.GetLinksInText((string)p_data.GetData(DataFormats.Text)))
                {
                    Lynk lynk = new Lynk { Address = address, Description = "" };
                    // Favicons are fetched only while a network is available; otherwise the
                    // bookmark is added without an icon.
                    if (InternetConnection.IsNetworkAvailable())
                    {
                        lynk.LynkIcon = BitmapTools.Get3Favicons(address, true, Settings.LynkIconSize);
                    }
                    ManageLinks.AddLynkAndReport(lynk, this);
                }
            }
            // The list is reloaded once after the whole drop, even when nothing was added.
            ManageLinks.LynkList = ManageLinks.ReadLynkzFromDatabaseToList("", "", "");
        }
    }
}
