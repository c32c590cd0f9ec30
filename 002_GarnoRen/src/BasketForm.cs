using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace GarnoRen
{
    /// <summary>
    /// The small round basket on the desktop: links and .url files dropped on it become bookmarks.
    /// It is moved by dragging it and placed where it was left; its context menu holds the
    /// program's commands.
    /// </summary>
    public class BasketForm : Form
    {
        private bool mouseOver;
        private bool dragging;
        private Point lastMouseScreenLocation;
        internal ContextMenuStrip BasketMenu;

        public BasketForm()
        {
            Name = "BasketForm";
            Text = Program.ProductName;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            DoubleBuffered = true;
            AllowDrop = true;
            BasketMenu = new ContextMenuStrip();
            BasketMenu.Items.Add("Exit", null, (s, e) => Close());
            ContextMenuStrip = BasketMenu;
        }

        protected override void OnLoad(EventArgs e)
        {
            Settings.ReadSettingsFromDb();
            ManageLinks.InitFaviconServices();
            ManageTags.TagsList = ManageTags.ReadTagsFromDatabaseToList();
            ManageWebBrowsers.WebBrowserList = ManageWebBrowsers.ReadWebBrowsersListFromDb();
            ManageLinks.LynkList = ManageLinks.ReadLynkzFromDatabaseToList("", "", "");

            ClientSize = new Size(Settings.BasketSize, Settings.BasketSize);
            GraphicsPath outline = new GraphicsPath();
            outline.AddEllipse(0, 0, Settings.BasketSize, Settings.BasketSize);
            Region = new Region(outline);
            TopMost = Settings.BasketTopmost;
            if (Program.AppMetrics != null && Program.AppMetrics.TryGetValue(Name, out ItemMetrics metrics))
            {
                Location = new Point(metrics.Left, metrics.Top);
            }
            Program.Initializing = false;
            base.OnLoad(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            ItemMetrics metrics = new ItemMetrics { Name = Name, Left = Left, Top = Top, Width = Width, Height = Height, Topmost = TopMost };
            UiMetrics.WriteItemMetrics(metrics);
            if (Program.AppMetrics != null) { Program.AppMetrics[Name] = metrics; }
            Settings.UpdateSettings();
            base.OnFormClosing(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            int size = Settings.BasketSize;
            int lineWidth = Math.Max(1, Settings.RingLineWidth);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush backBrush = new SolidBrush(Settings.BasketBackColor))
            using (Pen ringPen = new Pen(mouseOver ? Settings.BasketRingsMouseOverColor : Settings.BasketRingsColor, lineWidth))
            {
                e.Graphics.FillEllipse(backBrush, 0, 0, size, size);
                // Three rings, from the rim inwards.
                for (int ring = 0; ring < 3; ring++)
                {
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
        protected override void OnDragLeave(EventArgs e) { SetMouseOver(false); base.OnDragLeave(e); }

        protected override void OnDragEnter(DragEventArgs e)
        {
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
                    if (InternetConnection.IsNetworkAvailable())
                    {
                        lynk.LynkIcon = BitmapTools.Get3Favicons(address, true, Settings.LynkIconSize);
                    }
                    ManageLinks.AddLynkAndReport(lynk, this);
                }
            }
            ManageLinks.LynkList = ManageLinks.ReadLynkzFromDatabaseToList("", "", "");
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                dragging = true;
                lastMouseScreenLocation = PointToScreen(e.Location);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragging)
            {
                Point screenLocation = PointToScreen(e.Location);
                Location = new Point(Left + screenLocation.X - lastMouseScreenLocation.X, Top + screenLocation.Y - lastMouseScreenLocation.Y);
                lastMouseScreenLocation = screenLocation;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            dragging = false;
        }
    }
}
