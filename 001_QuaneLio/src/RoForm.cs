/*
 * Gives a borderless window its own title bar, its own border, mouse dragging and a collapse to a
 * short height. A left press in the title bar starts a drag, mouse-move follows it in screen
 * coordinates, and any mouse-up ends it. A double-click there calls ToggleCollapse, which saves
 * the full height and minimum size before shrinking and restores them on the next call. OnPaint
 * draws the title strip and the border from the appearance properties, and ResizeRedraw keeps them
 * at the current edges.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QuaneLio
{
    /// <summary>
    /// Borderless form that paints its own title bar and border. It is moved by dragging the title
    /// bar, and a double-click on the title bar collapses it to CollapsedHeight and back, as RoPanel
    /// collapses on its title bar.
    /// </summary>
    public class RoForm : Form
    {
        /// <summary>
        /// Set by a left press in the title bar and cleared by any mouse-up; OnMouseMove moves the
        /// form only while it is set.
        /// </summary>
        private bool dragging;
        /// <summary>
        /// Screen position of the mouse at the previous drag step, so each move applies only that
        /// step's own delta.
        /// </summary>
        private Point lastMouseScreenLocation;
        /// <summary>
        /// Height and minimum size saved on collapse and put back on expand; they hold meaningful
        /// values only while Collapsed is true.
        /// </summary>
        private int expandedHeight;
        private Size expandedMinimumSize;

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), Category("Misc"), Description("Title bar text")]
        public string TitlebarText { get; set; } = "";

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), Category("Appearance"), Description("Title bar height")]
        public int TitlebarHeight { get; set; } = 24;

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), Category("Appearance"), Description("Title bar background color")]
        public Color TitlebarBackgroundColor { get; set; } = Color.Gainsboro;

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), Category("Misc"), Description("Use title bar")]
        public bool ShowTitlebar { get; set; } = true;

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), Category("Appearance"), Description("Border color")]
        public Color BorderColor { get; set; } = Color.DarkGray;

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), Category("Appearance"), Description("Border width")]
        public int BorderWidth { get; set; } = 1;

        /// <summary>
        /// The default equals the default TitlebarHeight, so a collapsed form shows just its title
        /// bar.
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), Category("Appearance"), Description("Height in collapsed state")]
        public int CollapsedHeight { get; set; } = 24;

        [Browsable(false)]
        public GraphicsPath GraphPath { get; set; } = new GraphicsPath();

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), Category("Appearance"), Description("Area below the title bar")]
        public Rectangle MainCanvasRectangle { get; set; }

        [Browsable(false)]
        public bool Collapsed { get; private set; }

        public RoForm()
        {
            // With no system frame the form has no caption of its own, which is why the title bar
            // and dragging are handled here. A Manual start position keeps whatever Location the
            // caller sets.
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Toggles between the full height and CollapsedHeight. The minimum size is lowered while
        /// collapsed, so a MinimumSize taller than CollapsedHeight does not block it.
        /// </summary>
        public void ToggleCollapse()
        {
            if (Collapsed)
            {
                MinimumSize = expandedMinimumSize;
                Height = expandedHeight;
            }
            else
            {
                expandedHeight = Height;
                expandedMinimumSize = MinimumSize;
                // The minimum height is lowered so the new height is not clamped. Example:
                // MinimumSize 200 x 150 with CollapsedHeight 24 becomes 200 x 24, so Height = 24
                // is not pushed back to 150. A minimum height of 0 stays 0.
                MinimumSize = new Size(MinimumSize.Width, Math.Min(MinimumSize.Height, CollapsedHeight));
                Height = CollapsedHeight;
            }
            Collapsed = !Collapsed;
            Invalidate();
        }

        private bool InTitlebar(Point p_location)
        {
            // Works in client coordinates: the strip from the top down to TitlebarHeight. With
            // ShowTitlebar off no point qualifies, so the mouse can neither drag nor collapse the
            // form.
            return ShowTitlebar && p_location.Y < TitlebarHeight;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && InTitlebar(e.Location))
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
                // Uses screen coordinates because the form moves under the mouse, which would
                // shift client coordinates at every step. Example: last (500, 300) and now (510,
                // 305) move the form 10 right and 5 down.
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

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // There is no button check, so a double-click with any mouse button in the title bar
            // toggles the collapse.
            if (InTitlebar(e.Location))
            {
                ToggleCollapse();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (ShowTitlebar && TitlebarHeight > 0)
            {
                Rectangle titleRectangle = new Rectangle(0, 0, ClientSize.Width, TitlebarHeight);
                using (SolidBrush titleBrush = new SolidBrush(TitlebarBackgroundColor))
                {
                    e.Graphics.FillRectangle(titleBrush, titleRectangle);
                }
                // Insets the text 4 px on each side and cuts it with an ellipsis when it is too
                // long.
                TextRenderer.DrawText(e.Graphics, TitlebarText, Font, new Rectangle(4, 0, ClientSize.Width - 8, TitlebarHeight), ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            if (BorderWidth > 0)
            {
                // Inset alignment on a rectangle one pixel smaller than the client area keeps the
                // full border width inside the form.
                using (Pen borderPen = new Pen(BorderColor, BorderWidth) { Alignment = PenAlignment.Inset })
                {
                    e.Graphics.DrawRectangle(borderPen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
                }
            }
        }
    }
}
