using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace QuaneLio
{
    /// <summary>
    /// Double-clicking the control in the designer creates a MouseClick handler.
    /// </summary>
    [DefaultEvent("MouseClick")]
    public class RoIconToggle : System.Windows.Forms.Button
    {
        public enum AlignmentH
        {
            Left,
            Center,
            Right
        }

        public enum AlignmentV
        {
            Top,
            Center,
            Bottom
        }

        public enum Styles
        {
            System,
            Rectangle,
            Ellipse,
            RoundedCorners
        }

        private GraphicsPath controlGraphPath;
        private GraphicsPath borderGraphPath;
        /// <summary>
        /// Only "normal" and "mouseOver" are used; mEnter and mLeave set them.
        /// </summary>
        private string paintMode;
        private RectangleF controlRectangle;
        private RectangleF borderRectangle;
        private RectangleF textRectangle;
        /// <summary>
        /// The brush and the pen are replaced on each paint, and the previous one is disposed
        /// first.
        /// </summary>
        private Brush backColorBrush = new SolidBrush(Color.GhostWhite);
        public Pen borderPen = new Pen(Color.Silver);

        private Font drawFont;
        private bool initializing = true;

        #region --- Style Properties ---

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Inactive state background image")]
        [Category("Appearance")]
        public Bitmap BackImageInactive { get; set; }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Active state background image")]
        [Category("Appearance")]
        public Bitmap BackImageActive { get; set; }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Toggle state")]
        [Category("Appearance")]
        public bool Active { get => active; set { active = value; Invalidate(); } }
        private bool active;

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Background color when the mouse is over it")]
        [Category("Appearance")]
        public Color MouseOverBackColor { get; set; } = Color.YellowGreen;

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Border width when the mouse is over it")]
        [Category("Appearance")]
        public int MouseOverBorderWidth { get; set; } = 2;

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Border color when the mouse is over it")]
        [Category("Appearance")]
        public Color MouseOverBorderColor { get; set; } = Color.Orange;

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Border width")]
        [Category("Appearance")]
        public int BorderWidth { get; set; } = 1;

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Border color")]
        [Category("Appearance")]
        public Color BorderColor { get; set; } = Color.Black;

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Border color when the button has focus")]
        [Category("Appearance")]
        public Color FocussedBorderColor { get; set; } = Color.Black;

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Outline form of the button")]
        [Category("Appearance")]
        public Styles Style { get; set; } = Styles.Rectangle;

        [Browsable(true), 
        EditorBrowsable(EditorBrowsableState.Always), 
        Description("Radius of the button corners"), 
        Category("Appearance")]
        public int CornerRadius { get; set; } = 9;

        [Browsable(true), 
        EditorBrowsable(EditorBrowsableState.Always), 
        Description("Transparency of the button background color"), 
        Category("Appearance")]
        public int Transparency { get; set; } = 255;

        [Browsable(true), 
        EditorBrowsable(EditorBrowsableState.Always), 
        Description("Scale of the inactive background image in %"), 
        Category("Appearance")]
        public float InactiveBackImageScale { get; set; } = 100;

        [Browsable(true), 
        EditorBrowsable(EditorBrowsableState.Always), 
        Description("Scale of the active background image in %"), 
        Category("Appearance")]
        public float ActiveBackImageScale { get; set; } = 100;

        #endregion

        public RoIconToggle()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            MouseEnter += new System.EventHandler(mEnter);
            MouseLeave += new System.EventHandler(mLeave);
            // A new BackColor resets the paint mode to normal and repaints at once.
            BackColorChanged += new System.EventHandler(mLeave);
            Resize += new System.EventHandler(resize);
            controlRectangle = new RectangleF(0, 0, Width, Height);
            borderRectangle = new RectangleF(1, 1, Width - 2, Height - 2);
            (controlGraphPath, borderGraphPath) = getOutline();
            // The Region clips the window to the outline, so clicks outside it do not reach the
            // control.
            Region = new Region(controlGraphPath);
            // Zoom selects the fitting branch of paintImage.
            BackgroundImageLayout = ImageLayout.Zoom;
            paintMode = "normal";
            // Inset keeps the border inside the outline, where the Region would otherwise cut its
            // outer half.
            borderPen.Alignment = PenAlignment.Inset;
            drawFont = Font;
        }

        private void resize(object sender, EventArgs e)
        {
            controlRectangle = new RectangleF(0, 0, Width, Height);
            (controlGraphPath, borderGraphPath) = getOutline();
            // System style keeps the plain rectangular window, as its outline is empty.
            Region = Style == Styles.System ? null : new Region(controlGraphPath);
        }

        private void mEnter(object sender, EventArgs e)
        {
            paintMode = "mouseOver";
            // Refresh paints at once instead of waiting for the next paint message.
            Refresh();
        }

        private void mLeave(object sender, EventArgs e)
        {
            paintMode = "normal";
            Refresh();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base Button paints the System style, and resize leaves the Region null for it.
            if (Style == Styles.System)
            {
                base.OnPaint(e);
                return;
            }

            // The paths and Region of the last paint are released before new ones are made.
            controlGraphPath.Dispose();
            borderGraphPath.Dispose();
            Region?.Dispose();
            (controlGraphPath, borderGraphPath) = getOutline();
            Region = new Region(controlGraphPath);

            // Mouse-over takes precedence over focus; a disabled control ignores both.
            if (paintMode == "mouseOver" && Enabled)
            {
                paintMouseOver(controlGraphPath, null, e);
            }
            else if (Enabled)
            {
                if (Focused)
                {
                    paintFocussed(controlGraphPath, null, e);
                }
                else
                {
                    paintNormal(controlGraphPath, null, e);
                }
            }
            else
            {
                paintDisabled(controlGraphPath, null, e);
            }
        }


        private void paintNormal(GraphicsPath p_path, StringFormat p_strFormat, PaintEventArgs ne)
        {
            backColorBrush.Dispose();
            // Example: Transparency 128 gives a half-transparent fill of BackColor.
            backColorBrush = new SolidBrush(Color.FromArgb(Transparency, BackColor));
            ne.Graphics.FillPath(backColorBrush, p_path);

            if (Active)
            {
                paintImage(BackImageActive, ActiveBackImageScale, controlRectangle, ne);
            }
            else
            {
                paintImage(BackImageInactive, InactiveBackImageScale, controlRectangle, ne);
            }

            borderPen.Dispose();
            // The pen is rebuilt on each paint but drawn only when BorderWidth is above 0.
            borderPen = new Pen(BorderColor, BorderWidth);
            borderPen.Alignment = PenAlignment.Inset;
            if (BorderWidth > 0)
            {
                ne.Graphics.DrawPath(borderPen, borderGraphPath);
            }
        }

        /// <summary>
        /// The normal look, with the border in FocussedBorderColor.
        /// </summary>
        private void paintFocussed(GraphicsPath p_path, StringFormat p_strFormat, PaintEventArgs fe)
        {
            // The normal look comes first; the focus border is drawn over its border.
            paintNormal(p_path, p_strFormat, fe);
            if (BorderWidth > 0)
            {
                using Pen focusPen = new Pen(FocussedBorderColor, BorderWidth) { Alignment = PenAlignment.Inset };
                fe.Graphics.DrawPath(focusPen, borderGraphPath);
            }
            using (Brush textBrush = new SolidBrush(ForeColor)) fe.Graphics.DrawString(Text, drawFont, textBrush, textRectangle, p_strFormat);
        }

        private void paintMouseOver(GraphicsPath p_path, StringFormat p_strFormat, PaintEventArgs ne)
        {
            backColorBrush.Dispose();
            // The mouse-over fill is always opaque; Transparency does not apply.
            backColorBrush = new SolidBrush(Color.FromArgb(255, MouseOverBackColor));
            ne.Graphics.FillPath(backColorBrush, p_path);
            if (Active)
            {
                paintImage(BackImageActive, ActiveBackImageScale, controlRectangle, ne);
            }
            else
            {
                paintImage(BackImageInactive, InactiveBackImageScale, controlRectangle, ne);
            }

            // A MouseOverBorderWidth of 0 draws no border at all, not the normal one.
            if (MouseOverBorderWidth > 0)
            {
                borderPen.Dispose();
                borderPen = new Pen(MouseOverBorderColor, MouseOverBorderWidth);
                borderPen.Alignment = PenAlignment.Inset;
                ne.Graphics.DrawPath(borderPen, borderGraphPath);
            }
        }

        /// <summary>
        /// The disabled look is a plain Silver fill with no image and no border.
        /// </summary>
        private void paintDisabled(GraphicsPath p_path, StringFormat p_strFormat, PaintEventArgs ne)
        {
            backColorBrush.Dispose();
            backColorBrush = new SolidBrush(Color.Silver);
            ne.Graphics.FillPath(backColorBrush, p_path);
        }

        /// <summary>
        /// Also resets controlRectangle and borderRectangle to the current size, the border
        /// rectangle 1 px in from each edge. The System style matches no case, so both paths are
        /// empty.
        /// </summary>
        private (GraphicsPath controlGraphPath, GraphicsPath borderGraphPath) getOutline()
        {
            GraphicsPath p = new GraphicsPath();
            GraphicsPath o = new GraphicsPath();
            controlRectangle = new RectangleF(0, 0, Width, Height);
            borderRectangle = new RectangleF(1, 1, Width - 2, Height - 2);

            switch (Style)
            {
                case Styles.Rectangle:
                    p.AddRectangle(controlRectangle);
                    o.AddRectangle(borderRectangle);
                    break;

                case Styles.RoundedCorners:
                    if (CornerRadius > 0)
                    {
                        p = GetRoundedPath(controlRectangle, CornerRadius);
                        o = GetRoundedPath(borderRectangle, CornerRadius);
                    }
                    else
                    {
                        p.AddRectangle(controlRectangle);
                        o.AddRectangle(borderRectangle);
                    }

                    break;

                case Styles.Ellipse:
                    // Ellipse takes ClientSize, while the other styles take Width and Height.
                    p.AddEllipse(0, 0, ClientSize.Width, ClientSize.Height);
                    o.AddEllipse(1, 1, ClientSize.Width - 2, ClientSize.Height - 2);
                    break;
            }

            return (p, o);
        }

        private void paintImage(Bitmap p_bitmap, float p_scale, RectangleF p_rectangle, PaintEventArgs be)
        {
            Bitmap bmp = p_bitmap;

            // A null bitmap, or one 4 px wide or less, draws nothing.
            if ((bmp != null) && (bmp.Width > 4))
            {
                switch (BackgroundImageLayout)
                {
                    case ImageLayout.None:
                        be.Graphics.DrawImageUnscaled(bmp, new Point((int)p_rectangle.X, (int)p_rectangle.Y));
                        break;

                    case ImageLayout.Tile:
                        break;

                    case ImageLayout.Center:
                        // Centre draws the image unscaled; whatever reaches past the edges is
                        // clipped by the Region.
                        int ptX1 = (int)p_rectangle.X + ((int)p_rectangle.Width / 2) - bmp.Width / 2;
                        int ptY1 = (int)p_rectangle.Y + ((int)p_rectangle.Height / 2) - bmp.Height / 2;
                        be.Graphics.DrawImage(bmp, new Point(ptX1, ptY1));
                        break;

                    case ImageLayout.Zoom:
                        // Example: a 48 x 48 control and a 32 x 32 image give a ratio of 1.5;
                        // scale 100 draws 48 x 48 at (0, 0), and scale 50 draws 24 x 24 at (12,
                        // 12).
                        float ratio = Math.Min(p_rectangle.Width / bmp.Width, (p_rectangle.Height / bmp.Height));
                        ratio = ratio * p_scale / 100;

                        // The scaled copy is made on each paint and disposed once drawn.
                        Bitmap bm = new Bitmap(bmp, new Size((int)(bmp.Width * ratio), (int)(bmp.Height * ratio)));

                        int ptX2 = (int)p_rectangle.X + (int)p_rectangle.Width / 2 - bm.Width / 2;
                        int ptY2 = (int)(p_rectangle.Y) + (int)((float)p_rectangle.Height / 2.0) - bm.Height / 2;

                        Point pt2 = new Point(ptX2, ptY2);
                        be.Graphics.DrawImage(bm, pt2);
                        bm.Dispose();
                        break;

                    default:
                        // Stretch lands here and fills the whole rectangle.
                        be.Graphics.DrawImage(bmp, p_rectangle);
                        break;
                }
            }
        }

        /// <summary>
        /// Four quarter arcs, each in a square of twice the radius, joined by straight edges and
        /// running clockwise from the top-left corner.
        /// </summary>
        private GraphicsPath GetRoundedPath(RectangleF Rect, int radius)
        {
            GraphicsPath RoundRect = new GraphicsPath();
            RoundRect.AddArc(Rect.X, Rect.Y, 2 * radius, 2 * radius, 180, 90);
            RoundRect.AddLine(Rect.X + radius, Rect.Y, Rect.Width - radius, Rect.Y);
            RoundRect.AddArc(Rect.X + Rect.Width - (2 * radius), Rect.Y, 2 * radius, 2 * radius, 270, 90);
            RoundRect.AddLine(Rect.X + Rect.Width, Rect.Y + radius, Rect.X + Rect.Width, Rect.Y + Rect.Height - radius);
            RoundRect.AddArc(Rect.X + Rect.Width - (2 * radius), Rect.Y + Rect.Height - (2 * radius), 2 * radius, 2 * radius, 0, 90);
            RoundRect.AddLine(Rect.X + Rect.Width - radius, Rect.Y + Rect.Height, Rect.X + radius, Rect.Y + Rect.Height);
            RoundRect.AddArc(Rect.X, Rect.Y + Rect.Height - (2 * radius), 2 * radius, 2 * radius, 90, 90);
            RoundRect.AddLine(Rect.X, Rect.Y + Rect.Height - radius, Rect.X, Rect.Y + radius);
            RoundRect.CloseFigure();
            return RoundRect;
        }

        /// <summary>
        /// Both ends are half circles with the full height as diameter; diameter here holds half
        /// the height. Example: height 20 and width 80 put the arcs in 20 x 20 squares at x 0 and
        /// 60, and the straight edges run from x 10 to 70.
        /// </summary>
        private GraphicsPath GetRoundCapPath(RectangleF p_rect)
        {
            float diameter = p_rect.Height / 2;
            GraphicsPath arrPath = new GraphicsPath();
            RectangleF r1 = new RectangleF(p_rect.X, p_rect.Y, p_rect.Height, p_rect.Height);
            RectangleF r2 = new RectangleF(p_rect.X + p_rect.Width - diameter * 2, p_rect.Y, p_rect.Height, p_rect.Height);
            arrPath.AddArc(r1, 90, 180);
            arrPath.AddLine(p_rect.X + diameter, p_rect.Y, p_rect.X + p_rect.Width - diameter, p_rect.Y);
            arrPath.AddArc(r2, 270, 180);
            arrPath.AddLine(p_rect.X + p_rect.Width - diameter, p_rect.Y + p_rect.Height, p_rect.X + diameter, p_rect.Y + p_rect.Height);
            arrPath.CloseFigure();
            return arrPath;
        }

        private GraphicsPath GetRoundLeftCapPath(RectangleF p_rect)
        {
            float diameter = p_rect.Height / 2;
            GraphicsPath arrPath = new GraphicsPath();
            RectangleF r1 = new RectangleF(p_rect.X, p_rect.Y, p_rect.Height, p_rect.Height);
            arrPath.AddArc(r1, 90, 180);
            arrPath.AddLine(p_rect.X + diameter, p_rect.Y, p_rect.X + p_rect.Width, p_rect.Y);
            arrPath.AddLine(p_rect.X + p_rect.Width, p_rect.Y, p_rect.X + p_rect.Width, p_rect.Y + p_rect.Height);
            arrPath.AddLine(p_rect.X + p_rect.Width, p_rect.Y + p_rect.Height, p_rect.X + diameter, p_rect.Y + p_rect.Height);
            arrPath.CloseFigure();
            return arrPath;
        }

        private GraphicsPath GetRoundRightCapPath(RectangleF p_rect)
        {
            float diameter = p_rect.Height / 2;
            GraphicsPath arrPath = new GraphicsPath();
            RectangleF r1 = new RectangleF(p_rect.X + p_rect.Width - 2 * diameter, p_rect.Y, p_rect.Height, p_rect.Height);
            arrPath.AddLine(p_rect.X, p_rect.Y + p_rect.Height, p_rect.X, p_rect.Y);
            arrPath.AddLine(p_rect.X, p_rect.Y, p_rect.X + p_rect.Width - diameter, p_rect.Y);
            arrPath.AddArc(r1, 270, 180);
            arrPath.AddLine(p_rect.X + p_rect.Width, p_rect.Y + p_rect.Height, p_rect.X, p_rect.Y + p_rect.Height);
            arrPath.CloseFigure();
            return arrPath;
        }
    }
}
