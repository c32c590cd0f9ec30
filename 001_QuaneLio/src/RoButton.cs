using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QuaneLio
{
    [DefaultEvent("MouseClick")]
    public class RoButton : Button
    {
        public enum Styles
        {
            System,    // normal Windows Xp decorated style
            Rectangle, // standard rectangel shape
            Ellipse,
            RoundedCorners,
            RoundCaps,
            RoundLeftCap,
            RoundRightCap
        }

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

        private System.Drawing.Size TextSize;

        #region "Propeties for Models and Hashtag"
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Use the properties in QuaneLioProperties")]
        [Category("Misc")]
        public bool UseGlobalProperties { get; set; }

        /// Model button as Template for another RoButton
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Outline form of the button")]
        [Category("Misc")]
        public RoButton TemplateButton { get; set; }

        /// Auto sizing of  the font to make the text fit in the button bounds
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Scale font if Text is too long")]
        [Category("Appearance")]
        public bool AutoSizeFont { get; set; }

        /// Horizontal alignment of the text
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Horizontal text alignment")]
        [Category("Misc")]
        public AlignmentH TextAlignHorizontal { get; set; } = AlignmentH.Center;

        /// Vertical alignment of the text
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Vertical text alignment")]
        [Category("Misc")]
        public AlignmentV TextAlignVertical { get; set; } = AlignmentV.Center;
        #endregion

        #region "Public properties"
        /// Back color when the mouse is over the button
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Background color when the mouse is over it")]
        [Category("Appearance")]
        public Color MouseOverBackColor { get; set; } = Color.YellowGreen;

        /// Fore color  when the mouse is over the button
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Fore color when the mouse is over it")]
        [Category("Appearance")]
        public Color MouseOverForeColor { get; set; } = Color.DarkGreen;

        /// Border width when the mouse is over the button
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Border width when the mouse is over it")]
        [Category("Appearance")]
        public int MouseOverBorderWidth { get; set; } = 1;

        /// Border color when the mouse is over the button
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Border color when the mouse is over it")]
        [Category("Appearance")]
        public Color MouseOverBorderColor { get; set; } = Color.DarkGreen;

        /// Border width
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Border width")]
        [Category("Appearance")]
        public int BorderWidth { get; set; } = 1;

        /// Border color
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Border color")]
        [Category("Appearance")]
        public Color BorderColor { get; set; } = Color.Black;

        /// Background color when the button has the focus
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Background color when the button has focus")]
        [Category("Appearance")]
        public Color FocussedBackColor { get; set; } = Color.LightGray;

        /// Border width when the button has the focus
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Border width when the button has focus")]
        [Category("Appearance")]
        public int FocussedBorderWidth { get; set; } = 2;

        /// Border color when the button has the focus
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Border color when the button has focus")]
        [Category("Appearance")]
        public Color FocussedBorderColor { get; set; } = Color.Black;

        /// RoButton Style
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Outline form of the button")]
        [Category("Appearance")]
        public Styles Style { get; set; } = Styles.Rectangle;

        /// Radius of the rounded corners
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Radius of the button corners")]
        [Category("Appearance")]
        public int CornerRadius { get; set; } = 7;

        /// Transparency of the button
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Transparency of the button background color")]
        [Category("Appearance")]
        public int Transparency { get; set; } = 255;

        ///Resizing the background image
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Scale of the background image in %")]
        [Category("Appearance")]
        [DefaultValue(100)]
        public float BackImageScale { get; set; } = 100f;

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Offset for Text")]
        [Category("Appearance")]
        [DefaultValue(typeof(Point), "")]
        public Point TextOffset { get; set; } = new Point(0, 0);

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Offset for BackgroundImage")]
        [Category("Appearance")]
        [DefaultValue(typeof(Point), "")]
        public Point ImageOffset { get; set; } = new Point(0, 0);
        #endregion

        #region "Private member"
        private Brush backColorBrush = new SolidBrush(Color.GhostWhite);
        public Pen borderPen = new Pen(Color.Silver);
        public Pen borderPrePen = new Pen(Color.Red, 1);
        internal GraphicsPath borderPath;

        private GraphicsPath controlPath;
        private StringFormat textStringFormat;
        private string paintMode;
        private Rectangle ImageRectangle;
        private Rectangle TextRectangle;
        private StringFormat TextStringFormat;
        private Font drawFont;

        private bool initializing = true;
        #endregion

        public RoButton() : base()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            DoubleBuffered = true;
            // With AllPaintingInWmPaint the background erase step is skipped, so all drawing
            // happens in OnPaint.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);  // Only paint once
            SetStyle(ControlStyles.ResizeRedraw, true);
            // UserPaint means the base Button does not draw its own face, and OnPaint does all the
            // drawing.
            SetStyle(ControlStyles.UserPaint, true);             // Set styles so OnPaint is taken over entirely
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();
            
            // set event handlers for the control
            this.MouseEnter += mEnter;
            this.MouseLeave += mLeave;
            // A BackColor change also resets the mode to normal and repaints at once.
            this.BackColorChanged += mLeave;
            this.Resize += resize;
            // initializing thhe paintrectangle
            ImageRectangle = new Rectangle(0, 0, this.Width, this.Height);
            // initialize control
            controlPath = GetGraphPath(0, 0, 0, 0);
            // The border path is inset by one pixel on every side so the stroke lies inside the
            // Region built from the uninset control path.
            borderPath = GetGraphPath(1, 1, 1, 1);
            // Setting Region clips the window to the outline shape, so pixels outside the shape
            // are neither drawn nor hit-tested for the mouse.
            this.Region = new Region(controlPath);
            this.BackgroundImageLayout = ImageLayout.Zoom;
            // set paint mode for OnPaint method to normal
            paintMode = "normal";
            // configure pen alignment
            this.borderPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
            this.drawFont = (Font)Font.Clone();
            TextSize = TextRenderer.MeasureText(Text, drawFont);
        }

        /// <summary>
        /// Overrided OnPaint method creates a new graphical representation of the control
        /// </summary>
        /// <param name="e">Event args for paint.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            this.SuspendLayout();
            // Template settings are copied once, on the first paint after TemplateButton is set;
            // setTemplateProperties clears initializing, so later changes to the template are not
            // picked up.
            if (this.TemplateButton != null && this.initializing == true)
            {
                this.setTemplateProperties(this.TemplateButton);
            }
            // base class paint
            base.OnPaint(e);

            // draw new button
            if (this.Style == Styles.System)
            {
                this.ResumeLayout();
                return;
            }
            else
            {
                // Thin borders are antialiased; borders of two pixels or more use the faster mode.
                if (this.BorderWidth < 2)
                {
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                }
                else
                {
                    e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                }
                // refering graphic paths for border line and control
                this.controlPath = GetGraphPath(0, 0, 0, 0);
                // Both paths are rebuilt on every paint so changes to Style, CornerRadius or size
                // take effect without a separate notification.
                this.borderPath = GetGraphPath(1, 1, 1, 1);
                this.Region = new Region(controlPath);
                this.TextStringFormat?.Dispose();
                this.TextStringFormat = this.GetStringFormat(this.TextAlign);

                if (this.Text != string.Empty)
                {
                    // An empty Text gets a fixed 2 by 2 size so the layout arithmetic below still
                    // has small positive values.
                    TextSize = TextRenderer.MeasureText(Text, Font);
                }
                else
                {
                    TextSize = new Size(2, 2);
                }
                #region "BackgroundImageLayout"
                // Images four pixels wide or narrower are treated as absent, both here and in
                // every paint method.
                if (this.BackgroundImage != null && this.BackgroundImage.Width > 4)
                {
                    switch (this.TextImageRelation)
                    {
                        case TextImageRelation.Overlay: // Text over Image
                            TextRectangle = new Rectangle(TextOffset.X + BorderWidth,
                                TextOffset.Y + BorderWidth, Width - 2 * BorderWidth, Height - 2 * BorderWidth);
                            ImageRectangle = new Rectangle(BorderWidth + ImageOffset.X, BorderWidth + ImageOffset.Y,
                                Width - ImageOffset.X - 2 * BorderWidth, Height - ImageOffset.Y - 2 * BorderWidth);
                            break;
                        case TextImageRelation.ImageAboveText:
                            TextRectangle = new Rectangle(TextOffset.X + BorderWidth,
                                TextOffset.Y + this.Height - TextSize.Height - BorderWidth, Width - 2 * BorderWidth, TextSize.Height);
                            ImageRectangle = new Rectangle(ImageOffset.X + BorderWidth, ImageOffset.Y + BorderWidth, Width - ImageOffset.X - 2 * BorderWidth,
                                Height - ImageOffset.Y - this.TextRectangle.Height - 2 * BorderWidth);
                            break;
                        case TextImageRelation.TextAboveImage:
                            TextRectangle = new Rectangle(TextOffset.X + BorderWidth,
                                TextOffset.Y + BorderWidth, Width - 2 * BorderWidth, TextSize.Height);
                            ImageRectangle = new Rectangle(ImageOffset.X + BorderWidth, ImageOffset.Y + BorderWidth + TextRectangle.Height,
                                Width - ImageOffset.X - 2 * BorderWidth, Height - ImageOffset.Y - this.TextRectangle.Height - BorderWidth);
                            break;
                        case TextImageRelation.ImageBeforeText:
                            // The text is pushed to the right edge with its measured width, and
                            // the image gets whatever width remains to its left.
                            TextRectangle = new Rectangle(TextOffset.X + Width - TextSize.Width - BorderWidth,
                                TextOffset.Y + BorderWidth,
                                TextSize.Width, Height - 2 * BorderWidth);
                            ImageRectangle = new Rectangle(ImageOffset.X + BorderWidth, ImageOffset.Y + BorderWidth,
                                Width - ImageOffset.X - TextRectangle.Width - 2 * BorderWidth, Height - ImageOffset.Y - 2 * BorderWidth);
                            break;
                        case TextImageRelation.TextBeforeImage:
                            TextRectangle = new Rectangle(TextOffset.X + BorderWidth,
                                TextOffset.Y + BorderWidth,
                                TextSize.Width, Height - 2 * BorderWidth);
                            // The image starts right after the text's measured width; its Y
                            // ignores ImageOffset.Y, unlike the other layouts.
                            ImageRectangle = new Rectangle(TextRectangle.Width + ImageOffset.X + BorderWidth, BorderWidth,
                                Width - ImageOffset.X - TextRectangle.Width - 2 * BorderWidth, Height - ImageOffset.Y - 2 * BorderWidth);
                            break;
                    }
                }
                else
                {
                    // defining the rectangle that surounds the text
                    TextRectangle = new Rectangle(TextOffset.X + BorderWidth, TextOffset.Y + BorderWidth, Width - 2 * BorderWidth, Height - 2 * BorderWidth);
                    ImageRectangle = new Rectangle(0, 0, 2, 2);
                }
                #endregion
                #region "Adjust FontSize"
                // if no BackgroundImage is set control can not calculate ImageRectangle, it will be {0,0,2,2} see above,
                // so the text is fitted to TextRectangle then. The font of the last paint is released first.
                this.drawFont.Dispose();
                if (AutoSizeFont == true)
                {
                    Size ImgRectSize = this.BackgroundImage != null && this.BackgroundImage.Width > 4 ? ImageRectangle.Size : TextRectangle.Size;
                    this.TextSize = TextRenderer.MeasureText(Text, Font, ImgRectSize);
                    if (TextSize.Width > ImgRectSize.Width && Text.Length > 4)
                    {
                        // Scales the font by the ratio of available width to measured width.
                        // Example: a 12pt font whose text measures 200px in a 100px rectangle
                        // becomes 12 * 100 / 200 = 6pt. Texts of four characters or fewer are
                        // never shrunk.
                        this.drawFont = new Font(Font.FontFamily, Font.Size * ImgRectSize.Width / TextSize.Width);
                    }
                    else
                    {
                        this.drawFont = (Font)this.Font.Clone();
                    }
                }
                else
                {
                    this.drawFont = (Font)this.Font.Clone();
                }
                #endregion
                this.ResumeLayout(true);
                // determine paint for diffenet modes
                if (this.paintMode == "mouseOver" && this.Enabled)
                {
                    // This branch returns before the final ResumeLayout, so it relies on the
                    // ResumeLayout(true) call just above to balance the SuspendLayout at the start
                    // of OnPaint. The mode stays until the pointer leaves; a disabled
                    // button shows its disabled face.
                    this.paintMouseOver(controlPath, this.textStringFormat, e);
                    return;
                }
                else
                {
                    if (this.Enabled == true)
                    {
                        if (this.Focused == true)
                        {
                            this.paintFocussed(controlPath, this.textStringFormat, e);
                        }
                        else
                        {
                            this.paintNormal(borderPath, this.textStringFormat, e);
                        }
                    }
                    else
                    {
                        this.paintDisabled(controlPath, this.textStringFormat, e);
                    }
                }
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Paints the button if paintmode is 'normal'
        /// <para>param p_path: GraphicsPath reference; GraphicsPath of the current button style.</para>
        /// <para>param p_strFormat: text string format.</para>
        /// <para>param ne: PaintEventArgs.</para>
        /// </summary>
        private void paintNormal(GraphicsPath p_path, StringFormat p_strFormat, PaintEventArgs ne)
        {
            this.backColorBrush.Dispose();
            this.backColorBrush = new SolidBrush(Color.FromArgb(this.Transparency, this.BackColor));
            // Clearing with BackColor first means areas the Transparency alpha lets through show
            // the opaque BackColor, not the parent.
            ne.Graphics.Clear(this.BackColor);
            ne.Graphics.FillPath(backColorBrush, controlPath);
            // paint button background image
            if (this.BackgroundImage != null && this.BackgroundImage.Width > 4)
            {
                this.paintBackGroundImage(ne);
            }
            if (this.BorderWidth > 0)
            {
                this.borderPen.Dispose();
                this.borderPen = new Pen(this.BorderColor, this.BorderWidth);
                // Inset keeps a wide border inside the path, so it is not cut off by the Region.
                this.borderPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                if (BorderWidth < 2)
                {
                    ne.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                }
                else
                {
                    ne.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                }
                ne.Graphics.DrawPath(this.borderPen, borderPath);
            }
            using (Brush textBrush = new SolidBrush(this.ForeColor)) ne.Graphics.DrawString(Text, this.drawFont, textBrush, TextRectangle, this.TextStringFormat);
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Paints the button if paintmode is 'mouseOver'
        /// <para>param p_path: GraphicsPath reference; GraphicsPath of the current button style.</para>
        /// <para>param p_strFormat: text string format.</para>
        /// <para>param ne: PaintEventArgs.</para>
        /// </summary>
        private void paintMouseOver(GraphicsPath p_path, StringFormat p_strFormat, PaintEventArgs ne)
        {
            this.backColorBrush.Dispose();
            this.backColorBrush = new SolidBrush(Color.FromArgb(255, this.MouseOverBackColor));
            ne.Graphics.FillPath(backColorBrush, controlPath);
            // paint button background image
            if (this.BackgroundImage != null && this.BackgroundImage.Width > 4)
            {
                this.paintBackGroundImage(ne);
            }
            if (this.MouseOverBorderWidth > 0)
            {
                this.borderPen.Dispose();
                this.borderPen = new Pen(this.MouseOverBorderColor, this.MouseOverBorderWidth);
                // Center alignment lets half of a wide mouse-over border fall outside the path,
                // where the Region clips it.
                this.borderPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
                // The smoothing choice follows BorderWidth, not MouseOverBorderWidth.
                if (BorderWidth < 2)
                {
                    ne.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                }
                else
                {
                    ne.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                }
                ne.Graphics.DrawPath(this.borderPen, borderPath);
            }
            using (Brush textBrush = new SolidBrush(this.MouseOverForeColor)) ne.Graphics.DrawString(this.Text, this.drawFont, textBrush, this.TextRectangle, this.TextStringFormat);
        }

        /// <summary>
        /// Paints the button if the button got the focus
        /// <para>param p_path: GraphicsPath reference; GraphicsPath of the current button style.</para>
        /// <para>param p_strFormat: text string format.</para>
        /// <para>param fe: PaintEventArgs.</para>
        /// </summary>
        private void paintFocussed(GraphicsPath p_path, StringFormat p_strFormat, PaintEventArgs fe)
        {
            using Brush bgBrush = new SolidBrush(FocussedBackColor);
            fe.Graphics.FillPath(bgBrush, controlPath);
            // paint button background image
            if (this.BackgroundImage != null && this.BackgroundImage.Width > 4)
            {
                this.paintBackGroundImage(fe);
            }
            if (FocussedBorderWidth > 0)
            {
                // The focus border is drawn at half opacity (alpha 128) over the focused
                // background.
                this.borderPen.Dispose();
                this.borderPen = new System.Drawing.Pen(Color.FromArgb(128, this.FocussedBorderColor), FocussedBorderWidth);
                this.borderPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                // The smoothing choice follows BorderWidth, not FocussedBorderWidth.
                if (BorderWidth < 2)
                {
                    fe.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                }
                else
                {
                    fe.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                }

                fe.Graphics.DrawPath(this.borderPen, borderPath);
            }
            using (Brush textBrush = new SolidBrush(ForeColor)) fe.Graphics.DrawString(Text, this.drawFont, textBrush, this.TextRectangle, this.TextStringFormat);
        }

        /// <summary>
        /// Paints the button if the button is disabled (Enabled = false).
        /// <para>param p_path: GraphicsPath reference; GraphicsPath of the current button style.</para>
        /// <para>param p_strFormat: text string format.</para>
        /// <para>param ne: PaintEventArgs.</para>
        /// </summary>
        private void paintDisabled(GraphicsPath p_path, StringFormat p_strFormat, PaintEventArgs ne)
        {
            // The disabled look ignores all colour properties and always uses Silver with Gray
            // text and no border.
            ne.Graphics.Clear(Color.Silver);
            this.backColorBrush.Dispose();
            this.backColorBrush = new SolidBrush(Color.Silver);
            ne.Graphics.FillPath(this.backColorBrush, controlPath);
            // paint button background image
            if (this.BackgroundImage != null && this.BackgroundImage.Width > 4)
            {
                this.paintBackGroundImage(ne);
            }
            using (Brush textBrush = new SolidBrush(Color.Gray)) ne.Graphics.DrawString(Text, this.drawFont, textBrush, this.TextRectangle, this.TextStringFormat);
        }

        /// <summary>
        /// Paints the button backgroundimage.
        /// <para>param be: PaintEventArgs.</para>
        /// </summary>
        private void paintBackGroundImage(PaintEventArgs be)
        {
            switch (this.BackgroundImageLayout)
            {
                case ImageLayout.None:
                    be.Graphics.DrawImageUnscaled(this.BackgroundImage, new Point(ImageRectangle.X, ImageRectangle.Y));
                    break;
                case ImageLayout.Center:
                    // Centres the image at its original size; it may extend past ImageRectangle
                    // and be clipped.
                    int imgX = ImageRectangle.X + ImageRectangle.Width / 2 - this.BackgroundImage.Width / 2;
                    int imgY = ImageRectangle.Y + ImageRectangle.Height / 2 - this.BackgroundImage.Height / 2;
                    be.Graphics.DrawImage(this.BackgroundImage, new Point(imgX, imgY));
                    break;
                case ImageLayout.Zoom:
                    // A new bitmap is made each paint at BackImageScale percent of the image size;
                    // at 50 a 64x32 image becomes 32x16. It is then centred in ImageRectangle, not
                    // fitted to it, and disposed once drawn.
                    Bitmap bm1 = new Bitmap(this.BackgroundImage, new Size((int)(this.BackgroundImage.Width * (BackImageScale / 100)), (int)(this.BackgroundImage.Height * (BackImageScale / 100))));
                    imgX = ImageRectangle.X + ImageRectangle.Width / 2 - bm1.Width / 2;
                    imgY = ImageRectangle.Y + ImageRectangle.Height / 2 - bm1.Height / 2;
                    Point pnt = new Point(imgX, imgY);
                    be.Graphics.DrawImage(bm1, pnt);
                    bm1.Dispose();
                    break;
                case ImageLayout.Stretch:
                    be.Graphics.DrawImage(this.BackgroundImage, ImageRectangle);
                    break;

                // Tile and any other layout draw no image.
                default: //ImageLayout.Tile:
                    break;
            }
        }

        private void resize(object sender, EventArgs e)
        {
            // On resize the image area falls back to the whole control until the next paint
            // recomputes it.
            ImageRectangle = new Rectangle(0, 0, this.Width, this.Height);
            controlPath = GetGraphPath(0, 0, 0, 0);
            this.Region = new Region(controlPath);
        }

        // sets the paint mode to 'mouseOver'
        private void mEnter(object sender, EventArgs e)
        {
            this.paintMode = "mouseOver";
            // Refresh repaints synchronously, so the hover look appears without waiting for the
            // next invalidation.
            Refresh();
        }

        // resets the paint mode to 'normal'
        private void mLeave(object sender, EventArgs e)
        {
            this.paintMode = "normal";
            Refresh();
        }

        /// <summary>
        /// Builds a rectangle with quarter-circle arcs of the given radius at each corner; with a
        /// radius larger than half the width or height the arcs overlap.
        /// </summary>
        private GraphicsPath GetRoundedCornersPath(Rectangle Rect, int radius)
        {
            GraphicsPath GraphPath = new GraphicsPath();
            //Top Left Corner
            checked { GraphPath.AddArc(Rect.X, Rect.Y, 2 * radius, 2 * radius, 180, 90); }
            // The end X uses Rect.Width rather than Rect.X + Rect.Width; the following arc
            // reconnects the path to the right corner.
            checked { GraphPath.AddLine(Rect.X + radius, Rect.Y, Rect.Width - radius, Rect.Y); }
            //Top Right Corner
            checked { GraphPath.AddArc(Rect.X + Rect.Width - 2 * radius, Rect.Y, 2 * radius, 2 * radius, 270, 90); }
            checked { GraphPath.AddLine((Rect.X + Rect.Width), Rect.Y + radius, Rect.X + Rect.Width, Rect.Y + Rect.Height - radius); }
            //Bottom Right Corner
            checked { GraphPath.AddArc(Rect.X + Rect.Width - 2 * radius, Rect.Y + Rect.Height - 2 * radius, 2 * radius, 2 * radius, 0, 90); }
            checked { GraphPath.AddLine(Rect.X + Rect.Width - radius, Rect.Y + Rect.Height, Rect.X + radius, Rect.Y + Rect.Height); }
            //Bottom Left Corner
            checked { GraphPath.AddArc(Rect.X, Rect.Y + Rect.Height - 2 * radius, 2 * radius, 2 * radius, 90, 90); }
            checked { GraphPath.AddLine(Rect.X, Rect.Y + Rect.Height - radius, Rect.X, Rect.Y + radius); }
            GraphPath.CloseFigure();
            return GraphPath;
        }

        /// <summary>
        /// Both ends are half circles whose diameter equals the height. Example: a 100x30 rectangle
        /// gets radius 15 and a straight run of 70 between the caps.
        /// </summary>
        private GraphicsPath GetRoundCapsPath(RectangleF p_rect)
        {
            float iRadius = p_rect.Height / 2f;
            GraphicsPath GraphPath = new GraphicsPath();
            RectangleF l_rectLeft = new RectangleF(p_rect.X, p_rect.Y, p_rect.Height, p_rect.Height);
            RectangleF l_rectRight = new RectangleF(p_rect.X + p_rect.Width - iRadius * 2, p_rect.Y, p_rect.Height, p_rect.Height);
            GraphPath.AddArc(l_rectLeft, 90, 180);//Left Cap
            GraphPath.AddLine(p_rect.X + iRadius, p_rect.Y, p_rect.X + p_rect.Width - iRadius, p_rect.Y);//Top Line
            GraphPath.AddArc(l_rectRight, 270, 180);//Right Cap
            GraphPath.AddLine(p_rect.X + p_rect.Width - iRadius, p_rect.Y + p_rect.Height, p_rect.X + iRadius, p_rect.Y + p_rect.Height);//Bottom Line
            GraphPath.CloseFigure();
            return (GraphPath);
        }

        /// <summary>
        /// Only the left end is a half circle; the right side is a straight vertical edge.
        /// </summary>
        private GraphicsPath GetRoundLeftCapPath(RectangleF p_rect)
        {
            float iRadius = p_rect.Height / 2f;
            GraphicsPath GraphPath = new GraphicsPath();
            RectangleF l_rectLeft = new RectangleF(p_rect.X, p_rect.Y, p_rect.Height, p_rect.Height);
            GraphPath.AddArc(l_rectLeft, 90, 180);//Left Cap
            GraphPath.AddLine(p_rect.X + iRadius, p_rect.Y, p_rect.X + p_rect.Width, p_rect.Y);//Top Line
            GraphPath.AddLine(p_rect.X + p_rect.Width, p_rect.Y, p_rect.X + p_rect.Width, p_rect.Y + p_rect.Height);
            GraphPath.AddLine(p_rect.X + p_rect.Width, p_rect.Y + p_rect.Height, p_rect.X + iRadius, p_rect.Y + p_rect.Height);//Bottom Line
            GraphPath.CloseFigure();
            return (GraphPath);
        }

        /// <summary>
        /// Only the right end is a half circle; the path starts at the bottom left and runs up the
        /// straight left edge.
        /// </summary>
        private GraphicsPath GetRoundRightCapPath(RectangleF p_rect)
        {
            float iRadius = p_rect.Height / 2f;
            GraphicsPath GraphPath = new GraphicsPath();
            RectangleF l_rectRight = new RectangleF(p_rect.X + p_rect.Width - iRadius * 2, p_rect.Y, p_rect.Height, p_rect.Height);

            GraphPath.AddLine(p_rect.X, p_rect.Y + p_rect.Height, p_rect.X, p_rect.Y);
            GraphPath.AddLine(p_rect.X, p_rect.Y, p_rect.X + p_rect.Width - iRadius, p_rect.Y);//Top Line
            GraphPath.AddArc(l_rectRight, 270, 180);//Right Cap
            GraphPath.AddLine(p_rect.X + p_rect.Width, p_rect.Y + p_rect.Height, p_rect.X, p_rect.Y + p_rect.Height);//Bottom Line
            GraphPath.CloseFigure();
            return (GraphPath);
        }

        /// <summary>
        /// Builds the outline for the current Style inside the client rectangle, shrunk by the
        /// given insets. The checked block makes integer overflow in the size arithmetic throw
        /// rather than wrap.
        /// </summary>
        private GraphicsPath GetGraphPath(int p_insetLeft, int p_insetTop, int p_insetRight, int p_insetBottom)
        {
            checked
            {
                GraphicsPath GraphPath = new GraphicsPath();
                Rectangle gRect = new Rectangle(this.ClientRectangle.X + p_insetLeft,
                                                this.ClientRectangle.Y + p_insetTop,
                                                this.ClientRectangle.Width - p_insetLeft - p_insetRight,
                                                this.ClientRectangle.Height - p_insetTop - p_insetBottom);
                // A zero height is forced to 20. gRect has already been computed from the zero
                // height, so only the next call sees the new size.
                if (this.Height == 0)
                {
                    this.Height = 20;
                }
                switch (this.Style)
                {
                    // The System style returns an empty path, and a Region built from it contains
                    // nothing.
                    case Styles.System:
                        break;
                    case Styles.Rectangle:
                        GraphPath.AddRectangle(gRect);
                        break;
                    case Styles.RoundedCorners:
                        // A radius of zero or less falls back to a plain rectangle.
                        if (this.CornerRadius > 0)
                        {
                            GraphPath = this.GetRoundedCornersPath(gRect, this.CornerRadius);
                        }
                        else
                        {
                            GraphPath.AddRectangle(gRect);
                        }
                        break;
                    case Styles.RoundCaps:
                        GraphPath = this.GetRoundCapsPath(gRect);
                        break;
                    case Styles.Ellipse:
                        // The ellipse always fills the full client size and ignores the insets, so
                        // the border path equals the control path for this style.
                        GraphPath.AddEllipse(0, 0, ClientSize.Width, ClientSize.Height);
                        break;
                    case Styles.RoundLeftCap:
                        GraphPath = this.GetRoundLeftCapPath(gRect);
                        break;
                    case Styles.RoundRightCap:
                        GraphPath = this.GetRoundRightCapPath(gRect);
                        break;
                }
                return GraphPath;
            }
        }

        /// <summary>
        /// Sets the values of a button as Template
        /// </summary>
        /// <param name="p_template">The model/prototype RoButton</param>
        private void setTemplateProperties(RoButton p_template)
        {
            this.MouseOverBackColor = p_template.MouseOverBackColor;
            this.MouseOverForeColor = p_template.MouseOverForeColor;
            this.MouseOverBorderWidth = p_template.MouseOverBorderWidth;
            this.MouseOverBorderColor = p_template.MouseOverBorderColor;
            this.BorderWidth = p_template.BorderWidth;
            this.BorderColor = p_template.BorderColor;
            this.FocussedBackColor = p_template.FocussedBackColor;
            this.FocussedBorderWidth = p_template.FocussedBorderWidth;
            this.FocussedBorderColor = p_template.FocussedBorderColor;
            this.Style = p_template.Style;
            this.CornerRadius = p_template.CornerRadius;
            this.Transparency = p_template.Transparency;
            this.BackColor = p_template.BackColor;
            this.ForeColor = p_template.ForeColor;
            // The Font object is shared with the template rather than copied, so both buttons
            // refer to the same instance.
            this.Font = p_template.Font;
            this.TextAlign = p_template.TextAlign;
            // Clearing this flag stops OnPaint from copying the template again on every paint.
            this.initializing = false;
        }

        /// <summary>
        /// returns a text alignment derived from the values of the button's ContentAlignment.
        /// <para>param p_contentAlignment: button ContentAlignment.</para>
        /// </summary>
        private StringFormat GetStringFormat(ContentAlignment p_contentAlignment)
        {
            StringFormat returnStringAlignment = new StringFormat();
            switch (p_contentAlignment)
            {
                case ContentAlignment.TopRight:
                    returnStringAlignment.Alignment = StringAlignment.Far;
                    returnStringAlignment.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.TopLeft:
                    returnStringAlignment.Alignment = StringAlignment.Near;
                    returnStringAlignment.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.TopCenter:
                    returnStringAlignment.Alignment = StringAlignment.Center;
                    returnStringAlignment.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.MiddleRight:
                    returnStringAlignment.Alignment = StringAlignment.Far;
                    returnStringAlignment.LineAlignment = StringAlignment.Center;
                    break;
                case ContentAlignment.MiddleLeft:
                    returnStringAlignment.Alignment = StringAlignment.Near;
                    returnStringAlignment.LineAlignment = StringAlignment.Center;
                    break;
                case ContentAlignment.MiddleCenter:
                    returnStringAlignment.Alignment = StringAlignment.Center;
                    returnStringAlignment.LineAlignment = StringAlignment.Center;
                    break;
                case ContentAlignment.BottomRight:
                    returnStringAlignment.Alignment = StringAlignment.Far;
                    returnStringAlignment.LineAlignment = StringAlignment.Far;
                    break;
                case ContentAlignment.BottomLeft:
                    returnStringAlignment.Alignment = StringAlignment.Near;
                    returnStringAlignment.LineAlignment = StringAlignment.Far;
                    break;
                case ContentAlignment.BottomCenter:
                    returnStringAlignment.Alignment = StringAlignment.Center;
                    returnStringAlignment.LineAlignment = StringAlignment.Far;
                    break;
            }
            return returnStringAlignment;
        }
    }
}
