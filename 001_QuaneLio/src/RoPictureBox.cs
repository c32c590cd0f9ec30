/*
 * A PictureBox that clips itself to a rectangle, ellipse or rounded-corner outline, fills it with
 * a translucent BackColor, and draws a centred, scaled copy of one of two images chosen by
 * Checked. Its border colour changes while the pointer is over it. The constructor, and MakePaths
 * on every Style, CornerRadius or size change, build the fill and border paths and the window
 * Region. Pointer enter and leave set paintMode and invalidate, and OnPaint reads it to pick
 * paintNormal or paintMouseOver. Each paint remakes the scaled bitmap in MakePaintBitmap from the
 * control's aspect ratio and BackImageScale.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;

namespace QuaneLio
{
    [
     Description("Picturebox"), Category("Misc"),
     Browsable(true), EditorBrowsable(EditorBrowsableState.Always),
     DefaultEvent("MouseClick"),
    ]
    public class RoPictureBox : PictureBox
    {
        /// <summary>
        /// The area the image is centred in; OnPaint resets it to the whole control each time.
        /// </summary>
        private Rectangle ImageRectangle;
        /// <summary>
        /// Full control bounds, used for the plain rectangular border OnPaint draws before the mode
        /// painting.
        /// </summary>
        private Rectangle controlRectangle;
        private System.Drawing.Drawing2D.GraphicsPath controlPath;
        /// <summary>
        /// Paths are built in the constructor from the default Style and size, and built again
        /// by MakePaths when Style, CornerRadius or the size change.
        /// </summary>
        internal System.Drawing.Drawing2D.GraphicsPath borderPath;
        private float newImageWidth;
        private float newImageHeight;
        /// <summary>
        /// An owned scaled copy, disposed and replaced on every paint.
        /// </summary>
        private Bitmap PaintBitmap;
        /// <summary>
        /// Refers to the chosen source image itself, not a copy, so it is never disposed here.
        /// </summary>
        private Bitmap workBitmap;
        protected Graphics gfx;

        public enum Styles { System, Rectangle, Ellipse, RoundedCorners}

        [
         Description("Radius of the corners"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
        public int CornerRadius { get => cornerRadius; set { cornerRadius = value; MakePaths(); } }
        private int cornerRadius = 7;
        [
         Description("Border width"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
        public int BorderWidth { get; set; } = 0;
        [
         Description("Outline form of the control"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
        public Styles Style { get => style; set { style = value; MakePaths(); } }
        private Styles style = Styles.Rectangle;
        [
         Description("Border color"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
        public Color BorderColor { get; set; } = Color.Black;
        [
         Description("Border color when the mouse is over it"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
        public Color BorderColorMouseOver { get; set; } = Color.Blue;
        [
         Description("BackgroundImage when not checked"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
        public Image UnCheckedBackgroundImage { get; set; }
        [
         Description("BackgroundImage when checked"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
        public Image CheckedBackgroundImage { get; set; }
        [
         Description("Checked"), Category("Misc"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
        public bool   Checked { get => isChecked; set { isChecked = value; Invalidate(); } }
        private bool isChecked;
        [
         Description("Scale of the background image in %"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always),
         DefaultValue(100)
        ]
        public float BackImageScale { get; set; } = 100;
        [
         Description("Text"), Category("Misc"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        ]
        public override string     Text
        { get{ return base.Text; } set{ base.Text = value; } }
        [
         Description("Transparency of the button background color"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
        public int               Transparency { get; set; } = 255;
        /// <summary>
        /// Only the exact string "mouseOver" selects hover painting; any other value paints
        /// normally.
        /// </summary>
        private string paintMode = "normal";
        private Brush backColorBrush = new SolidBrush(Color.GhostWhite);
        /// <summary>
        /// Public but owned here: the paint methods dispose it and make a new one each time.
        /// </summary>
        public Pen borderPen = new Pen(Color.Silver);
        private float photoRatio = 1;
        private float controlRatio = 1;
        private float zoomFactor = 1;

        public RoPictureBox() : base()
        {
            DoubleBuffered = true;
            this.DoubleBuffered=true;
            // AllPaintingInWmPaint and UserPaint hand all drawing to OnPaint, and ResizeRedraw
            // repaints the whole control after any resize.
            this.SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            MouseEnter           += new EventHandler(mEnter);
            MouseLeave           += new EventHandler(mLeave);
            controlRectangle = new Rectangle(0, 0, Width, Height);
            BackgroundImageLayout = ImageLayout.Zoom;
            paintMode = "normal";
            if (Checked)
            {
                if (CheckedBackgroundImage != null) { BackgroundImage = CheckedBackgroundImage; }
            }
            else
            {
                if (UnCheckedBackgroundImage != null) { BackgroundImage = UnCheckedBackgroundImage; }
            }
            controlPath = GetGraphPath(0, 0, 0, 0);
            // Insetting the right and bottom by one keeps the border on the last pixel column and
            // row (Width - 1, Height - 1) rather than just outside them.
            borderPath = GetGraphPath(0, 0, 1, 1);
            // Region clips the control to controlPath; MakePaths builds both again on a change.
            Region = new System.Drawing.Region(controlPath);
        }

        protected override void OnResize(EventArgs e)
        {
            // Base runs first so the new Width and Height are in place before the paths are
            // rebuilt.
            base.OnResize(e);
            MakePaths();
        }

        /// <summary>
        /// Builds the paths and the Region again for the current Style, CornerRadius and size.
        /// System style keeps the plain rectangular window.
        /// </summary>
        private void MakePaths()
        {
            controlPath?.Dispose();
            borderPath?.Dispose();
            controlRectangle = new Rectangle(0, 0, Width, Height);
            controlPath = GetGraphPath(0, 0, 0, 0);
            borderPath = GetGraphPath(0, 0, 1, 1);
            Region = Style == Styles.System ? null : new System.Drawing.Region(controlPath);
            Invalidate();
        }
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // The stock PictureBox painting runs first; in System style it is all that is drawn.
            base.OnPaint(e);
            if (Style == Styles.System)
            {
                this.ResumeLayout();
                return;
            }
            this.SuspendLayout();

            ImageRectangle = new Rectangle(0, 0, Width, Height);

            // Thin borders get antialiasing; widths of 2 or more draw without it.
            if (BorderWidth < 2) { e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality; }
            else{e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;}
            borderPen.Dispose();
            borderPen = new Pen(BorderColor, BorderWidth);
            borderPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
            // In normal mode the Clear in paintNormal paints over this rectangle; it stays visible
            // only in mouse-over mode.
            if (BorderWidth > 0) { e.Graphics.DrawRectangle(borderPen, controlRectangle); }
            if (paintMode == "mouseOver")
            {
                paintMouseOver(controlPath, e);
            }
            else
            {
                paintNormal(controlPath, e);
            }
            this.ResumeLayout();
        }

        private void paintNormal(System.Drawing.Drawing2D.GraphicsPath p_path, PaintEventArgs ne)
        {
            this.SuspendLayout();
            backColorBrush.Dispose();
            backColorBrush = new SolidBrush(Color.FromArgb(Transparency, this.BackColor));
            // Clear fills the whole visible surface with opaque BackColor, covering what
            // base.OnPaint drew before the path fill and the image.
            ne.Graphics.Clear(this.BackColor);
            ne.Graphics.FillPath(backColorBrush, controlPath);
            paintBackGroundImage(ne);
            if (BorderWidth > 0)
            {
                borderPen.Dispose();
                borderPen = new Pen(BorderColor, BorderWidth);
                borderPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
                if (BorderWidth < 2) { ne.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality; }
                else { ne.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed; }
                // The border is drawn after the image along the inset path, so it lies over the
                // image's edges.
                ne.Graphics.DrawPath(borderPen, borderPath);
            }
            this.ResumeLayout();
        }

        /// <summary>
        /// Draws no clear and no fill, so the background from base.OnPaint and the rectangle from
        /// OnPaint stay under the image and the BorderColorMouseOver border.
        /// </summary>
        private void paintMouseOver(System.Drawing.Drawing2D.GraphicsPath p_path, PaintEventArgs ne)
        {
            paintBackGroundImage(ne);
            if (BorderWidth > 0)
            {
                borderPen.Dispose();
                borderPen = new Pen(BorderColorMouseOver, BorderWidth);
                borderPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
                if (BorderWidth < 2) { ne.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality; }
                else { ne.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed; }
                ne.Graphics.DrawPath(borderPen, borderPath);
            }
        }

        /// <summary>
        /// Nothing is drawn when no image is set for the current Checked state. Example: a 100 by
        /// 100 control and a 50 by 25 bitmap give x = 50 - 25 = 25 and y = 50 - 12 = 38, since
        /// integer division rounds 25/2 down.
        /// </summary>
        private void paintBackGroundImage(PaintEventArgs be)
        {
            PaintBitmap?.Dispose();
            PaintBitmap = MakePaintBitmap();
            if (PaintBitmap == null) { return; }
            int x = ImageRectangle.X + ImageRectangle.Width/2 - PaintBitmap.Width/2;
            int y = ImageRectangle.Y + ImageRectangle.Height/2 - PaintBitmap.Height/2;
            System.Drawing.Point myPoint = new System.Drawing.Point(x,y);
            be.Graphics.DrawImage(PaintBitmap,myPoint);
        }

        /// <summary>
        /// Picks CheckedBackgroundImage or UnCheckedBackgroundImage by Checked and returns null if
        /// that one is missing; the cast needs the image to be a Bitmap, and any other Image type
        /// throws InvalidCastException.
        /// </summary>
        private Bitmap MakePaintBitmap()
        {
            if (Checked)
            {
                if (CheckedBackgroundImage != null)
                { workBitmap = (Bitmap)CheckedBackgroundImage; }
                else { return null; }
            }
            else
            {
                if (UnCheckedBackgroundImage != null)
                { workBitmap = (Bitmap)UnCheckedBackgroundImage; }
                else { return null; }
            }
            // zoomFactor is applied once, keeping the image's ratio. Example: control 100x100,
            // image 200x100 (ratio 2), scale 50% gives width 50 and height 50/2 = 25.
            zoomFactor  = BackImageScale / 100;
            // Both ratios are width over height; the side of the image that is relatively longer
            // than the control's is the one fitted.
            photoRatio = (float)workBitmap.Width / workBitmap.Height;
            controlRatio = (float)this.Width / this.Height;

            if (photoRatio > controlRatio)
            {
                newImageWidth = this.Width * zoomFactor;
                newImageHeight = newImageWidth / photoRatio;
            }
            else
            {
                // Example: a 200 by 100 control (ratio 2) and a 100 by 100 image (ratio 1) at 100%
                // give height 100 and width 100, leaving 50 pixels on each side once centred.
                newImageHeight = this.Height * zoomFactor;
                newImageWidth = newImageHeight * photoRatio;
            }
            // At least one pixel a side, as a side of 0 can't make a Bitmap.
            PaintBitmap = new Bitmap(workBitmap, new Size(Math.Max(1, (int)newImageWidth), Math.Max(1, (int)newImageHeight)));
            // The result is also stored in PaintBitmap, which paintBackGroundImage assigns again
            // from this return value.
            return PaintBitmap;
        }

        /// <summary>
        /// The mode flag changes and the control repaints, so the border colour follows the pointer.
        /// </summary>
        private void mEnter(Object sender, EventArgs e)
        {
            paintMode = "mouseOver";
            Invalidate();
        }
        private void mLeave(Object sender, EventArgs e)
        {
            paintMode = "normal";
            Invalidate();
        }

        /// <summary>
        /// Returns the client rectangle shrunk by the insets and shaped by Style; System gives an
        /// empty path, and Ellipse ignores the insets and uses the full Width and Height.
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath GetGraphPath(int p_insetLeft, int p_insetTop, int p_insetRight, int p_insetBottom)
        {
            System.Drawing.Drawing2D.GraphicsPath result = new System.Drawing.Drawing2D.GraphicsPath();
            Rectangle r = new Rectangle(base.ClientRectangle.X + p_insetLeft, base.ClientRectangle.Y + p_insetTop, base.ClientRectangle.Width - p_insetLeft - p_insetRight, base.ClientRectangle.Height - p_insetTop - p_insetBottom);
            // A zero height is raised to 20 only after r was computed, so r still reflects the old
            // height.
            if (this.Height == 0) this.Height = 20;

            switch (Style)
            {
                case Styles.System:
                    break;
                case Styles.Rectangle:
                    result.AddRectangle(r);
                    break;
                case Styles.RoundedCorners:
                    if (CornerRadius > 0)
                    {
                        result = GetRoundedCornersPath(r, CornerRadius);
                    }
                    else
                    {
                        result.AddRectangle(r);
                    }
                    break;
                case Styles.Ellipse:
                    result.AddEllipse(0, 0, base.Width, base.Height);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Quarter arcs of diameter 2 × radius at each corner, joined by straight edges, run
        /// clockwise from the top-left. Example: the border rectangle of a 100 by 50 control is
        /// 0,0,99,49, and with radius 7 its bottom-right arc sits in the 14 by 14 box at (85,35).
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath GetRoundedCornersPath(Rectangle Rect, int radius)
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            path.AddArc(Rect.X, Rect.Y, 2 * radius, 2 * radius, 180, 90);
            path.AddLine(Rect.X + radius, Rect.Y, Rect.Width - radius, Rect.Y);
            path.AddArc(Rect.X + Rect.Width - 2 * radius, Rect.Y, 2 * radius, 2 * radius, 270, 90);
            path.AddLine(Rect.X + Rect.Width, Rect.Y + radius, Rect.X + Rect.Width, Rect.Y + Rect.Height - radius);
            path.AddArc(Rect.X + Rect.Width - 2 * radius, Rect.Y + Rect.Height - 2 * radius, 2 * radius, 2 * radius, 0, 90);
            path.AddLine(Rect.X + Rect.Width - radius, Rect.Y + Rect.Height, Rect.X + radius, Rect.Y + Rect.Height);
            path.AddArc(Rect.X, Rect.Y + Rect.Height - 2 * radius, 2 * radius, 2 * radius, 90, 90);
            path.AddLine(Rect.X, Rect.Y + Rect.Height - radius, Rect.X, Rect.Y + radius);
            path.CloseFigure();
            return path;
        }
    }
}
