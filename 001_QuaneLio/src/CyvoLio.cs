using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace QuaneLio
{
    [DefaultEvent("MouseClick")]
    public class CyvoLio : CheckBox
    {
        #region Enum

        public enum CheckboxStyles
        {
            Square,
            Circle,
            Dot
        }

        public enum ControlStyles
        {
            System,
            Rectangle,
            RoundedCorners,
            RoundCaps,
            RoundLeftCap,
            RoundRightCap,
        }

        #endregion

        #region Properties

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Offset for Text")]
        [Category("Appearance")]
        public Point TextOffset { get; set; } = new(0, 0);


        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Offset for BackgroundImage")]
        [Category("Appearance")]
        public Point ImageOffset { get; set; } = new(0, 0);

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Style of the checkbox")]
        [Category("Appearance")]
        public CheckboxStyles CheckboxStyle { get; set; }

        /// <summary>
        /// Width der Kontroll-Umrandung
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Width of the control border")]
        [Category("Appearance")]
        public int BorderWidth { get; set; }

        /// <summary>
        /// Width der Kontroll-Umrandung
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Width of the control border")]
        [Category("Appearance")]
        public int BorderWidthChecked { get; set; }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Use a cross for the unchecked state")]
        [Category("Appearance")]
        public bool UseUncheckedCross { get; set; }

        /// <summary>
        /// Automatik Size
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Automatic resize control")]
        [Category("Appearance")]
        public override bool AutoSize { get; set; }


        /// <summary>
        /// Style der Kontroll-Umrandung
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Outline form of the button")]
        [Category("Appearance")]
        public ControlStyles ControlStyle { get; set; } = ControlStyles.Rectangle;




        /// <summary>
        /// Bogenradius der Knopf/Ecken/Rundungen
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Radius of the button corners")]
        [Category("Appearance")]
        public int CornerRadius { get; set; } = 7;

        /// <summary>
        /// Background Image rescale
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Scale of the background image in %")]
        [Category("Appearance")]
        public float BackImageScale { get; set; } = 100;

        #region Box/Fenster

        /// <summary>
        /// Fenster Höhe / Aussenkante 
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Height of the box (0=automatic)")]
        [Category("Appearance")]
        public int BoxHeight { get; set; } = 13;


        /// <summary>
        /// Distanz zur Umrandung
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Distance between checkbox image and text")]
        [Category("Appearance")]
        public int BoxLeftPadding { get; set; } = 2;


        /// <summary>
        /// This value is not read anywhere in the code shown.
        /// </summary>
        int InnerPadding = 2;

        /// <summary>
        /// Distanz zum Text
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Distance between checkbox image and text")]
        [Category("Appearance")]
        public int BoxToTextDistance { get; set; } = 4;

        /// <summary>
        /// Dicke des Randes
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Width of the checkbox border")]
        [Category("Appearance")]
        public int BoxBorderWidth { get; set; } = 1;

        /// <summary>
        /// Hintergrundfarbe des Fenster
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Color of the checkbox background")]
        [Category("Appearance")]
        public Color BoxBackColor { get; set; } = Color.White;

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Color of the checkbox background")]
        [Category("Appearance")]
        public Color BoxBackColorIndeterminate { get; set; } = Color.LightGray;

        /// <summary>
        /// Farbe der Umrandung
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Color of the checkbox border")]
        [Category("Appearance")]
        public Color BoxBorderColor { get; set; } = Color.Black;

        #endregion

        #region Umrandung

        /// <summary>
        /// Farbe der Ampel-Umrandung
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Color of the control border")]
        [Category("Appearance")]
        public Color BorderColor { get; set; } = Color.Black;

        /// <summary>
        /// Hintergrundfarbe
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Color of the control border")]
        [Category("Appearance")]
        public Color BackColorChecked { get; set; } = Control.DefaultBackColor;

        /// <summary>
        /// Farbe der Ampel-Umrandung
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Color of the control border")]
        [Category("Appearance")]
        public Color BorderColorChecked { get; set; } = Color.Red;

        /// <summary>
        /// Foreground Color
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("ForeColor of the text when hovered")]
        [Category("Appearance")]
        public Color ForeColorMouseOver { get; set; } = Color.Black;
        #endregion

        #region Farben

        /// <summary>
        /// Farbe der Ampel-Umrandung bei MouseOver
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Color of the control border when hovered")]
        [Category("Appearance")]
        public Color BorderColorMouseOver { get; set; } = Color.Blue;

        /// <summary>
        /// Farbe der Ampel-Umrandung bei MouseOver
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Color of the checkbox border when hovered")]
        [Category("Appearance")]
        public Color BoxBorderColorMouseOver { get; set; } = Color.Blue;

        /// <summary>
        /// Farbe des Marker-Strich
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Color of the check mark")]
        [Category("Appearance")]
        public Color CheckMarkColor { get; set; } = Color.LimeGreen;

        /// <summary>
        /// Farbe des Marker-Strich
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Color of the cross mark")]
        [Category("Appearance")]
        public Color CrossMarkColor { get; set; } = Color.Red;

        /// <summary>
        /// Dicke des Marker-Strichs
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Width of the check mark")]
        [Category("Appearance")]
        public int CheckMarkLineWidth { get; set; } = 2;

        /// <summary>
        /// Checkbox anzeigen
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Description("Show/Hide the control checkbox")]
        [Category("Appearance")]
        public bool CheckboxVisible { get; set; } = true;
        #endregion


        #endregion

        #region Fields

        // Control dimensions rectangle
        private Rectangle RegionRectangle;

        /// <summary>
        /// Checkbox-Rectangle
        /// </summary>
        private Rectangle CheckboxRectangle;

        /// <summary>
        /// Marker-Punkte
        /// </summary>
        private PointF markPoint1, markPoint2, markPoint3;
        private PointF crosskPointLb, crosskPointRt, crosskPointLt, crosskPointRb;


        private Rectangle TextRectangle;

        private StringFormat TextStringFormat;

        private Size TextSize;

        private Pen BorderPen, BorderPenChecked, BorderPenMouseOver, BoxBorderPen, BoxBorderPenDisabled, BoxBorderPenMouseOver, CheckMarkPen, CheckMarkPenDisabled, CrossMarkPen;

        /// <summary>
        /// This is true only while the constructor runs, so that OnPaint returns at once during
        /// setup.
        /// </summary>
        private bool Initializing = false;

        private Brush TextBrush, TextBrushDisabled, TextBrushMouseOver, BackColorBrush, CheckedBackColorBrush, BoxBackColorBrush, LampColorBrush, BoxBackColorBrushIndeterminate;

        bool IsMouseOver;
        private Pen CurrentBorderPen;
        private Pen CurrentBoxBorderPen;
        private Pen CurrentCheckMarkPen;
        private Pen CurrentCrossMarkPen;
        private Brush CurrentTextBrush;

        private GraphicsPath controlPath;
        private GraphicsPath borderPath;
        #endregion

        #region Constructor

        public CyvoLio()
        {
            Initializing = true;
            BackColor = SystemColors.Window;
            SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);

            // Event handlers for MouseEnter/MouseLeave (used to track border change when mouse is over)
            MouseEnter += ControlEnter;
            MouseLeave += ControlLeave;
            SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw, true);
            Initializing = false;


            // Refresh the control
            Invalidate();
        }

        private RectangleF ImageRectangle;
        /// <summary>
        /// This builds a font whose size is 96 divided by the horizontal DPI. The Graphics it
        /// creates is not disposed.
        /// </summary>
        private Font GetScaledFont()
        {
            Graphics g = this.CreateGraphics();


            return new Font(Font.FontFamily, 96 / g.DpiX, FontStyle.Regular);

        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Initializing)
            {
                return;
            }
            // The System style hands all drawing to the base CheckBox and skips every custom
            // property below, including the Region clipping.
            if (ControlStyle == ControlStyles.System)
            {
                base.OnPaint(e);
                return;
            }
            // AutoSize is forced off on every owner-drawn paint. Setting it to true only lasts
            // until the next paint that is not in the System style.
            AutoSize = false;

            //POSITIONS - no need to change it for each control
            if (BoxBorderWidth >= 3 || BorderWidth >= 3 || BorderWidthChecked >= 3)
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            }
            else
            {
                e.Graphics.SmoothingMode = SmoothingMode.None;
            }

            // The brushes, pens and string format of the last paint are released before new ones
            // are made.
            foreach (IDisposable old in new IDisposable[] { BackColorBrush, CheckedBackColorBrush, BoxBackColorBrush, LampColorBrush,
                BoxBackColorBrushIndeterminate, TextBrush, TextBrushDisabled, TextStringFormat, TextBrushMouseOver, BorderPen,
                BorderPenChecked, BoxBorderPen, BoxBorderPenDisabled, CheckMarkPen, CheckMarkPenDisabled, CrossMarkPen,
                BorderPenMouseOver, BoxBorderPenMouseOver, CurrentBorderPen, CurrentBoxBorderPen, CurrentCheckMarkPen,
                CurrentCrossMarkPen, CurrentTextBrush })
            {
                old?.Dispose();
            }
            BackColorBrush = new SolidBrush(BackColor);
            CheckedBackColorBrush = new SolidBrush(BackColorChecked);
            controlPath = GetControlPath();
            // The control's Region is rebuilt from the outline path on each paint, so the clicks
            // and the drawing are clipped to the chosen shape. Pixels outside a rounded or capped
            // outline belong to the parent.
            Region = new Region(controlPath);
            //paint the control background
            if (Checked)
            {
                e.Graphics.FillPath(CheckedBackColorBrush, controlPath);
            }
            else
            {
                e.Graphics.FillPath(BackColorBrush, controlPath);
            }

            BoxBackColorBrush = new SolidBrush(BoxBackColor);
            LampColorBrush = new SolidBrush(CheckMarkColor);
            BoxBackColorBrushIndeterminate = new SolidBrush(BoxBackColorIndeterminate);
            TextBrush = new SolidBrush(ForeColor);
            TextBrushDisabled = new SolidBrush(Color.Gray);
            TextStringFormat = GetStringFormat(base.TextAlign);
            TextBrushMouseOver = new SolidBrush(ForeColorMouseOver);
            BorderPen = new Pen(BorderColor, BorderWidth);
            BorderPenChecked = new Pen(BorderColorChecked, BorderWidthChecked);
            BoxBorderPen = new Pen(BoxBorderColor, BoxBorderWidth);
            BoxBorderPenDisabled = new Pen(Color.Gray, BoxBorderWidth);
            CheckMarkPen = new Pen(CheckMarkColor, CheckMarkLineWidth);
            CheckMarkPenDisabled = new Pen(Color.Gray, CheckMarkLineWidth);
            CheckMarkPen.StartCap = LineCap.Round;
            CheckMarkPen.EndCap = LineCap.Round;
            CrossMarkPen = new Pen(CrossMarkColor, CheckMarkLineWidth);
            CrossMarkPen.StartCap = LineCap.Round;
            CrossMarkPen.EndCap = LineCap.Round;
            BoxBorderPen.Alignment = PenAlignment.Inset;
            BorderPenMouseOver = new Pen(BorderColorMouseOver, BorderWidth);
            BoxBorderPenMouseOver = new Pen(BoxBorderColorMouseOver, BoxBorderWidth);
            BoxBorderPenMouseOver.Alignment = PenAlignment.Center;


            TextSize = System.Windows.Forms.TextRenderer.MeasureText(Text, Font);
            RegionRectangle = new Rectangle(0, 0, base.Width, base.Height);

            // With BoxHeight 0 or less, the box and the mark points keep their values from the
            // last paint. The box drawing below is also skipped in that case.
            if (BoxHeight > 0)
            {
                // The box sits to the right of the thicker of the two control borders plus
                // BoxLeftPadding, and is centred vertically. Example: with a height of 30,
                // BoxHeight 13 and both borders at 1, the box is 13x13 at (3, 8), because the
                // integer division (30-13)/2 gives 8.
                CheckboxRectangle = new Rectangle(RegionRectangle.X + Math.Max(BorderWidth, BorderWidthChecked) + BoxLeftPadding, Convert.ToInt32((RegionRectangle.Height - BoxHeight) / 2), BoxHeight, BoxHeight);
                //path of the tick
                markPoint1 = new PointF(CheckboxRectangle.X + BoxHeight / 4, CheckboxRectangle.Y + BoxHeight / 2.2f);
                // The mark points are fractions of BoxHeight measured from the box edges. Example:
                // with BoxHeight 13 at (3, 8), the tick runs from (6, 13.9) to (8.2, 17.3) to
                // (12.3, 11.7). Note that BoxHeight / 4 is integer division, so it gives 3, not
                // 3.25.
                markPoint2 = new PointF(CheckboxRectangle.X + BoxHeight / 2.5f, CheckboxRectangle.Bottom - BoxHeight / 3.5f);
                markPoint3 = new PointF(CheckboxRectangle.Right - BoxHeight / 3.5f, CheckboxRectangle.Top + BoxHeight / 3.5f);
                //path of the cross
                crosskPointLt = new PointF(CheckboxRectangle.X + BoxHeight / 4, CheckboxRectangle.Y + BoxHeight / 4);
                // The cross is inset by BoxHeight / 4 in whole pixels from each corner of the box.
                // A BoxHeight below 4 puts the cross on the box corners.
                crosskPointRb = new PointF(CheckboxRectangle.Right - BoxHeight / 4, CheckboxRectangle.Bottom - BoxHeight / 4);
                crosskPointLb = new PointF(CheckboxRectangle.X + BoxHeight / 4, CheckboxRectangle.Bottom - BoxHeight / 4);
                crosskPointRt = new PointF(CheckboxRectangle.Right - BoxHeight / 4, CheckboxRectangle.Top + BoxHeight / 4);
            }


            // add internal padding in order to better see the border
            int pad = Math.Max(BorderWidth, BorderWidthChecked) + 1;

            // text rectangle
            if (CheckboxVisible)
            {
                TextRectangle = new Rectangle(
                    TextOffset.X + pad + BoxLeftPadding + BoxHeight + BoxToTextDistance,
                    TextOffset.Y + RegionRectangle.Height / 2 - TextSize.Height / 2 - 6, TextSize.Width + 12, TextSize.Height + 8);

                ImageRectangle = new Rectangle(ImageOffset.X, ImageOffset.Y, Width, Height);
            }
            else
            {
                // Without a box, TextImageRelation splits the client area between the text and the
                // image. Any other value keeps the rectangles from the last paint.
                switch (TextImageRelation)
                {

                    case TextImageRelation.Overlay:
                        TextRectangle = new Rectangle(TextOffset.X + pad, TextOffset.Y + pad, Width - 2 * pad, Height - 2 * pad);
                        ImageRectangle = new Rectangle(ImageOffset.X, ImageOffset.Y, Width, Height);
                        break;
                    case TextImageRelation.ImageAboveText:
                        TextRectangle = new Rectangle(TextOffset.X + pad, TextOffset.Y + Height - TextSize.Height - pad, Width - 2 * pad, TextSize.Height);
                        // The image gets the height left after the text and both paddings.
                        ImageRectangle = new Rectangle(pad + ImageOffset.X, pad + ImageOffset.Y, Width - 2 * pad, Height - TextRectangle.Height - 2 * pad);
                        break;
                    case TextImageRelation.TextAboveImage:
                        TextRectangle = new Rectangle(TextOffset.X + pad, TextOffset.Y + pad, Width - 2 * pad, TextSize.Height);
                        ImageRectangle = new Rectangle(pad + ImageOffset.X, pad + ImageOffset.Y + TextRectangle.Height, Width - 2 * pad, Height - TextRectangle.Height - pad);
                        break;
                    case TextImageRelation.ImageBeforeText:
                        TextRectangle = new Rectangle(TextOffset.X + Width - TextSize.Width - pad, TextOffset.Y + pad, TextSize.Width, Height - 2 * pad);
                        ImageRectangle = new Rectangle(pad + ImageOffset.X, ImageOffset.Y + pad, Width - TextRectangle.Width - 2 * pad, Height - 2 * pad);
                        break;
                    case TextImageRelation.TextBeforeImage:
                        TextRectangle = new Rectangle(TextOffset.X + pad, TextOffset.Y + pad, TextSize.Width, Height - 2 * pad);
                        ImageRectangle = new Rectangle(ImageOffset.X + TextRectangle.Width + pad, pad + ImageOffset.Y, Width - TextRectangle.Width - 2 * pad, Height - 2 * pad);
                        break;
                    default:

                        break;
                }
            }

            // The Current* pens and brush are cloned from the pens just built, so the enabled or
            // disabled look is picked once per paint. A disabled control uses gray for the border,
            // the box, both marks and the text.
            if (Enabled)
            {
                CurrentBorderPen = (Pen)BorderPen.Clone();
                CurrentBoxBorderPen = (Pen)BoxBorderPen.Clone();
                CurrentCheckMarkPen = (Pen)CheckMarkPen.Clone();
                CurrentCrossMarkPen = (Pen)CrossMarkPen.Clone();
                CurrentTextBrush = (Brush)TextBrush.Clone();
            }
            else
            {
                // A disabled control's outer border takes the gray box pen, so its width is
                // BoxBorderWidth rather than BorderWidth.
                CurrentBorderPen = (Pen)BoxBorderPenDisabled.Clone();
                CurrentBoxBorderPen = (Pen)BoxBorderPenDisabled.Clone();
                CurrentCheckMarkPen = (Pen)CheckMarkPenDisabled.Clone();
                CurrentCrossMarkPen = (Pen)CheckMarkPenDisabled.Clone();
                CurrentTextBrush = (Brush)TextBrushDisabled.Clone();
            }
            // paint the control border
            PaintBorder(e);

            // display the image if there is one
            if (this.BackgroundImage != null)
            {
                //resizing bitmap according to image size
                float ratio = Math.Min((float)ImageRectangle.Width / BackgroundImage.Width, (float)ImageRectangle.Height / BackgroundImage.Height);
                // The scaled ratio is floored at 0.2, so even a BackImageScale of 0 or a negative
                // value still draws the image at one fifth of its fitted size. Example: a 200x100
                // image in a 100x100 ImageRectangle gives a fitted ratio of min(0.5, 1.0) = 0.5,
                // and at a scale of 50 this becomes 0.25, so the bitmap is 50x25.
                ratio = Math.Max(ratio * (BackImageScale / 100), 0.2f);

                // A new Bitmap is built on every paint from the scaled size, and (int) truncates
                // that size toward zero. It is disposed once drawn.
                Bitmap bitmap = new Bitmap(this.BackgroundImage, new Size((int)(BackgroundImage.Width * ratio), (int)(BackgroundImage.Height * ratio)));

                //draw coordinate set on center
                int x = (int)ImageRectangle.X + ((int)ImageRectangle.Width / 2) - bitmap.Width / 2;
                // The bitmap is centred inside ImageRectangle by integer halves. A bitmap larger
                // than the rectangle gets a negative offset and spills past its edges.
                int y = (int)ImageRectangle.Y + ((int)ImageRectangle.Height / 2) - bitmap.Height / 2;
                Point pt = new Point(x, y);

                e.Graphics.DrawImage(bitmap, pt);
                bitmap.Dispose();
            }

            // paint the text content
            if (IsMouseOver)
            {
                e.Graphics.DrawString(Text, Font, TextBrushMouseOver, TextRectangle, GetStringFormat(base.TextAlign));
            }
            else
            {
                e.Graphics.DrawString(Text, Font, CurrentTextBrush, TextRectangle, GetStringFormat(base.TextAlign));
            }

            if (CheckboxVisible && BoxHeight > 0)
            {
                switch (CheckboxStyle)
                {
                    case CheckboxStyles.Square:
                        // Only the Indeterminate state changes the box fill. Checked and Unchecked
                        // share BoxBackColor, and the mark shows the difference.
                        if (CheckState == CheckState.Indeterminate)
                        {
                            //Fill Square with indeterminate Color
                            e.Graphics.FillRectangle(BoxBackColorBrushIndeterminate, CheckboxRectangle);
                        }
                        else
                        {
                            //Fill Square with default Color
                            e.Graphics.FillRectangle(BoxBackColorBrush, CheckboxRectangle);
                        }
                        if (IsMouseOver)
                        {
                            //Square Border when Mouse is over with configured color and width
                            if (BoxBorderWidth > 0)
                            {
                                // The hover pen has Center alignment while the normal box pen has
                                // Inset, so a wide hover border also reaches outside the box.
                                e.Graphics.DrawRectangle(BoxBorderPenMouseOver, CheckboxRectangle);
                            }
                        }
                        else
                        {
                            //Draw Square Border with configured width
                            if (BoxBorderWidth > 0) e.Graphics.DrawRectangle(CurrentBoxBorderPen, CheckboxRectangle);
                        }
                        //Draw Checkmark when checked
                        if (CheckState == CheckState.Checked)
                        {
                            e.Graphics.DrawLine(CurrentCheckMarkPen, markPoint1, markPoint2);
                            e.Graphics.DrawLine(CurrentCheckMarkPen, markPoint2, markPoint3);
                        }
                        else if (CheckState == CheckState.Unchecked && UseUncheckedCross)
                        {
                            //cross = (X)
                            e.Graphics.DrawLine(CurrentCrossMarkPen, crosskPointLt, crosskPointRb);
                            e.Graphics.DrawLine(CurrentCrossMarkPen, crosskPointLb, crosskPointRt);
                        }
                        break;
                    case CheckboxStyles.Circle:
                        if (CheckState == CheckState.Indeterminate)
                        {
                            //Fill Circle with indeterminate Color
                            e.Graphics.FillEllipse(BoxBackColorBrushIndeterminate, CheckboxRectangle);
                        }
                        else
                        {
                            //Fill Circle with default Color
                            e.Graphics.FillEllipse(BoxBackColorBrush, CheckboxRectangle);
                        }
                        if (IsMouseOver)
                        {
                            //Circle Border when Mouse is over with configured color and width
                            if (BoxBorderWidth > 0)
                            {
                                e.Graphics.DrawEllipse(BoxBorderPenMouseOver, CheckboxRectangle);
                            }
                        }
                        else
                        {
                            //Draw Circle Border with configured width
                            if (BoxBorderWidth > 0) e.Graphics.DrawEllipse(CurrentBoxBorderPen, CheckboxRectangle);
                        }
                        //Draw Checkmark when checked
                        if (CheckState == CheckState.Checked)
                        {
                            e.Graphics.DrawLine(CurrentCheckMarkPen, markPoint1, markPoint2);
                            e.Graphics.DrawLine(CurrentCheckMarkPen, markPoint2, markPoint3);
                        }
                        else if (CheckState == CheckState.Unchecked && UseUncheckedCross)
                        {
                            //cross = (X)
                            e.Graphics.DrawLine(CurrentCrossMarkPen, crosskPointLt, crosskPointRb);
                            e.Graphics.DrawLine(CurrentCrossMarkPen, crosskPointLb, crosskPointRt);
                        }
                        break;
                    // The Dot style draws no mark. The state is shown by the fill colour alone,
                    // and Checked uses CheckMarkColor.
                    case CheckboxStyles.Dot:
                        switch (CheckState)
                        {
                            case CheckState.Unchecked:
                                //Fill Dot with default Color
                                e.Graphics.FillEllipse(BoxBackColorBrush, CheckboxRectangle);
                                break;
                            case CheckState.Checked:
                                //Fill Dot with check mark Color
                                e.Graphics.FillEllipse(LampColorBrush, CheckboxRectangle);
                                break;
                            case CheckState.Indeterminate:
                                //Fill Dot with indeterminate Color
                                e.Graphics.FillEllipse(BoxBackColorBrushIndeterminate, CheckboxRectangle);
                                break;
                            default:
                                break;
                        }
                        if (IsMouseOver)
                        {
                            //Dot Border when Mouse is over with configured color and width
                            if (BoxBorderWidth > 0)
                            {
                                e.Graphics.DrawEllipse(BoxBorderPenMouseOver, CheckboxRectangle);
                            }
                        }
                        else
                        {
                            //Draw Dot Border with configured width
                            if (BoxBorderWidth > 0) e.Graphics.DrawEllipse(CurrentBoxBorderPen, CheckboxRectangle);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        #region Move&Resize

        private GraphicsPath GetControlPath()
        {
            // This writes Height back to 20 when it is zero, which resizes the control from inside
            // the paint.
            if (Height == 0) Height = 20; //Height of checkbox is zero in auto width mode
            GraphicsPath gp = new();
            //adjust input rect for border wight ==0
            Rectangle inputRect = new Rectangle(
                DisplayRectangle.X,
                DisplayRectangle.Y + 1,
                DisplayRectangle.Width,
                DisplayRectangle.Height - 2);
            switch (ControlStyle)
            {
                case ControlStyles.Rectangle:
                    gp.AddRectangle(inputRect);
                    break;

                case ControlStyles.RoundedCorners:
                    if (CornerRadius > 0)
                    {
                        gp = GetRoundedCornersPath(inputRect, CornerRadius);
                    }
                    else
                        gp.AddRectangle(inputRect);
                    break;
                case ControlStyles.RoundCaps:
                    gp = GetRoundCapsPath(inputRect);
                    break;
                case ControlStyles.RoundLeftCap:
                    gp = GetRoundLeftCapPath(inputRect);
                    break;
                case ControlStyles.RoundRightCap:
                    gp = GetRoundRightCapPath(inputRect);
                    break;
            }

            return gp;
        }

        /// <summary>
        /// This draws the outline over the client rectangle, shrunk by one pixel in width and
        /// height so that a one-pixel pen stays inside the Region. The hover look takes priority
        /// over the checked look.
        /// </summary>
        private void PaintBorder(PaintEventArgs e)
        {
            int InnerBorder1;
            int InnerBorder2;
            // All three branches give the same insets.
            if (IsMouseOver)
            {
                InnerBorder1 = 0;
                InnerBorder2 = 1;
            }
            else if (Checked)
            {
                InnerBorder1 = 0;
                InnerBorder2 = 1;
            }
            else
            {
                InnerBorder1 = 0;
                InnerBorder2 = 1;
            }

            Rectangle clientRectangle = new Rectangle(
                base.ClientRectangle.X + InnerBorder1,
                base.ClientRectangle.Y + InnerBorder1,
                base.ClientRectangle.Width - InnerBorder2,
                base.ClientRectangle.Height - InnerBorder2);
            GraphicsPath Border = new GraphicsPath();
            switch (ControlStyle)
            {
                case ControlStyles.Rectangle:
                    Border.AddRectangle(clientRectangle);
                    break;

                case ControlStyles.RoundedCorners:
                    if (CornerRadius > 0)
                    {
                        Border = GetRoundedCornersPath(clientRectangle, CornerRadius);
                    }
                    else
                        Border.AddRectangle(clientRectangle);
                    break;
                case ControlStyles.RoundCaps:
                    Border = GetRoundCapsPath(clientRectangle);
                    break;
                case ControlStyles.RoundLeftCap:
                    Border = GetRoundLeftCapPath(clientRectangle);
                    break;
                case ControlStyles.RoundRightCap:
                    Border = GetRoundRightCapPath(clientRectangle);
                    break;
            }
            // draw the border
            if (IsMouseOver)
            {
                // On hover, BorderWidth decides whether an outline is drawn, even when the control
                // is checked.
                if (BorderWidth > 0) { e.Graphics.DrawPath(BorderPenMouseOver, Border); }
            }
            else
            {
                if (Checked)
                {
                    if (BorderWidthChecked > 0)
                    {
                        // A disabled control's border is gray, as CurrentBorderPen is then.
                        e.Graphics.DrawPath(Enabled ? BorderPenChecked : CurrentBorderPen, Border);
                    }
                }
                else
                {
                    if (BorderWidth > 0)
                    {
                        e.Graphics.DrawPath(CurrentBorderPen, Border);
                    }
                }
            }
        }

        /// <summary>
        /// This builds a closed rounded rectangle clockwise from the top-left arc. Example: with
        /// radius 7, each corner arc uses a 14x14 box. A radius above half the width or the height
        /// makes the arcs overlap.
        /// </summary>
        private GraphicsPath GetRoundedCornersPath(Rectangle Rect, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddArc(Rect.X, Rect.Y, 2 * radius, 2 * radius, 180, 90);
            // The end x of this top edge is Rect.Width - radius with no Rect.X added, so a
            // non-zero X leaves this line short. The following arc then joins the figure up.
            path.AddLine(Rect.X + radius, Rect.Y, Rect.Width - radius, Rect.Y);
            path.AddArc(Rect.X + Rect.Width - 2 * radius, Rect.Y, 2 * radius, 2 * radius, 270, 90);
            path.AddLine(Rect.X + Rect.Width, Rect.Y + radius, Rect.X + Rect.Width, Rect.Y + Rect.Height - radius);
            path.AddArc(Rect.X + Rect.Width - 2 * radius, Rect.Y + Rect.Height - 2 * radius,
                        2 * radius, 2 * radius, 0, 90);
            path.AddLine(Rect.X + Rect.Width - radius, Rect.Y + Rect.Height, Rect.X + radius, Rect.Y + Rect.Height);
            path.AddArc(Rect.X, Rect.Y + Rect.Height - 2 * radius, 2 * radius, 2 * radius, 90, 90);
            path.AddLine(Rect.X, Rect.Y + Rect.Height - radius, Rect.X, Rect.Y + radius);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// The caps are half circles as wide as the rectangle is tall. Example: a 100x20 rectangle
        /// gives arcs in 20x20 boxes at x 0 and 80, joined by straight lines from x 10 to x 90. A
        /// width below the height makes the caps cross each other.
        /// </summary>
        private GraphicsPath GetRoundCapsPath(RectangleF p_rect)
        {
            float DiameterRadius = p_rect.Height / 2;
            GraphicsPath path = new GraphicsPath();
            RectangleF rectLeftArc = new RectangleF(p_rect.X, p_rect.Y, p_rect.Height, p_rect.Height);//height used
            RectangleF rectRightArc = new RectangleF(p_rect.X + p_rect.Width - (DiameterRadius * 2), p_rect.Y, p_rect.Height, p_rect.Height);//height used
            path.AddArc(rectLeftArc, 90, 180);
            path.AddLine(p_rect.X + DiameterRadius, p_rect.Y, (p_rect.X + p_rect.Width) - DiameterRadius, p_rect.Y);
            path.AddArc(rectRightArc, 270, 180);
            path.AddLine((p_rect.X + p_rect.Width) - DiameterRadius, (p_rect.Y + p_rect.Height), p_rect.X + DiameterRadius, p_rect.Y + p_rect.Height);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// This has a round left cap with a square right end. The straight top and bottom run from
        /// the cap centre, which is at X plus Height/2.
        /// </summary>
        private GraphicsPath GetRoundLeftCapPath(RectangleF p_rect)
        {
            float DiameterRadius = p_rect.Height / 2;
            GraphicsPath path = new GraphicsPath();
            RectangleF rectLeftArc = new RectangleF(p_rect.X, p_rect.Y, p_rect.Height, p_rect.Height);
            path.AddArc(rectLeftArc, 90, 180);
            path.AddLine(p_rect.X + DiameterRadius, p_rect.Y, p_rect.X + p_rect.Width, p_rect.Y);
            path.AddLine(p_rect.X + p_rect.Width, p_rect.Y, p_rect.X + p_rect.Width, p_rect.Y + p_rect.Height);
            path.AddLine(p_rect.X + p_rect.Width, (p_rect.Y + p_rect.Height), p_rect.X + DiameterRadius, p_rect.Y + p_rect.Height);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// This has a square left end and a round right cap whose centre sits Height/2 in from the
        /// right edge.
        /// </summary>
        private GraphicsPath GetRoundRightCapPath(RectangleF p_rect)
        {
            float DiameterRadius = p_rect.Height / 2;
            GraphicsPath path = new GraphicsPath();
            RectangleF rectRightArc = new RectangleF(p_rect.X + p_rect.Width - (2 * DiameterRadius), p_rect.Y, p_rect.Height, p_rect.Height);
            path.AddLine(p_rect.X, p_rect.Y + p_rect.Height, p_rect.X, p_rect.Y);
            path.AddLine(p_rect.X, p_rect.Y, p_rect.X + p_rect.Width - DiameterRadius, p_rect.Y);
            path.AddArc(rectRightArc, 270, 180);
            // The bottom line starts at the right edge rather than where the arc ends, so the
            // figure adds a short joining segment there.
            path.AddLine(p_rect.X + p_rect.Width, p_rect.Y + p_rect.Height, p_rect.X, p_rect.Y + p_rect.Height);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// The mouse flags only change state. The hover look appears on the next repaint.
        /// </summary>
        void ControlEnter(object sender, EventArgs e)
        {
            IsMouseOver = true;
        }

        void ControlLeave(object sender, EventArgs e)
        {
            IsMouseOver = false;
        }
        #endregion

        /// <summary>
        /// Enumeration ContentAlignment => StringFormat
        /// </summary>
        /// <param name="p_contentAlignment"></param>
        /// <returns></returns>
        private StringFormat GetStringFormat(ContentAlignment p_contentAlignment)
        {
            StringFormat stringFormat = new StringFormat();
            switch (p_contentAlignment)
            {
                case ContentAlignment.TopRight:
                    stringFormat.Alignment = StringAlignment.Far;
                    stringFormat.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.TopLeft:
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.TopCenter:
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.MiddleRight:
                    stringFormat.Alignment = StringAlignment.Far;
                    stringFormat.LineAlignment = StringAlignment.Center;
                    break;
                case ContentAlignment.MiddleLeft:
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Center;
                    break;
                case ContentAlignment.MiddleCenter:
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Center;
                    break;
                case ContentAlignment.BottomRight:
                    stringFormat.Alignment = StringAlignment.Far;
                    stringFormat.LineAlignment = StringAlignment.Far;
                    break;
                case ContentAlignment.BottomLeft:
                    stringFormat.Alignment = StringAlignment.Near;
                    stringFormat.LineAlignment = StringAlignment.Far;
                    break;
                case ContentAlignment.BottomCenter:
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Far;
                    break;
            }
            return stringFormat;
        }

        private void InitializeComponent()
        {
        }

        /// <summary>
        /// This handler is not attached in the constructor shown, so nothing wires it to MouseEnter
        /// here.
        /// </summary>
        private void CyvoLio_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }
    }
}
