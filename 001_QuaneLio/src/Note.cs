/*
 * Shows a small, borderless, topmost note with text for a set number of milliseconds, after which
 * it closes and disposes itself. Each constructor turns "\n" into the platform newline, measures
 * the text with the chosen font, places the form at the given point or at the cursor offset by
 * (-50, -50), and sets a provisional capsule-shaped Region. When the form is shown, it repaints at
 * once and starts its timer. OnPaint then sizes the form to the text, rebuilds the
 * rounded-rectangle outline and Region, and draws the fill, the border and the text. The static
 * Display overloads return the window handle that CloseNote(nint) accepts for closing a note
 * early.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QuaneLio
{
    public class Note : RoForm
    {
        //===============================================================================
        // Fields and properties
        //===============================================================================

        private Point ShowPoint;
        /// <summary>
        /// Set from this.Handle in every constructor, which forces the window handle to be created
        /// there, so it is valid before Show.
        /// </summary>
        public nint NoteHandle = IntPtr.Zero;
        /// <summary>
        /// Holds the text after "\n" has been replaced with Environment.NewLine, so it is both
        /// measured and drawn with the platform line breaks.
        /// </summary>
        private String Txt = "";
        /// <summary>
        /// Every constructor overwrites this with its timeout, which Note_Shown later assigns to
        /// the timer interval.
        /// </summary>
        private int ShowTime = 2000;

        /// <summary>
        /// Measured once in the constructor and used by OnPaint for the form size and the text
        /// position; assigning TextFont after construction does not measure it again.
        /// </summary>
        private Size TxtSize;
        /// <summary>
        /// Default font for the overloads that take no font; the others replace it before the text
        /// is measured.
        /// </summary>
        public Font TextFont = new System.Drawing.Font(FontFamily.GenericSansSerif, 10f, FontStyle.Regular);

        /// <summary>
        /// Shared palette for callers to pass as a fill color; these are static and writable, so
        /// changing one affects later callers.
        /// </summary>
        public static Color ColorGreen = Color.GreenYellow;
        public static Color ColorYellow = Color.Yellow;
        public static Color ColorOrange = Color.Orange;
        public static Color ColorRed = Color.OrangeRed;
        /// <summary>
        /// Read each time a Note is built, because FillColor's initializer uses it as the default
        /// fill.
        /// </summary>
        public static Color ColorInfo = Color.PaleTurquoise;


        /// <summary>
        /// Used by OnPaint as the brush color for the rounded body.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Description("Fill color")]
        [System.ComponentModel.Category("Appearance")]
        public Color FillColor { get; set; } = ColorInfo;

        /// <summary>
        /// Not read by the shown constructors, which take the location from an argument or from the
        /// cursor.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Description("Fill color")]
        [System.ComponentModel.Category("Appearance")]
        public System.Drawing.Point ShowLocation { get; set; } = new System.Drawing.Point(400, 300);

        //===============================================================================
        // The new property
        //===============================================================================

        private System.Drawing.Drawing2D.GraphicsPath controlPath, borderhPath;

        //================================================================================
        // New constructors
        //================================================================================

        // Display at cursor
        public Note(String p_text, int p_timeout)
        {
            // Must run first, because it creates the timer and hooks the Shown and Tick handlers
            // that the rest of the note's lifetime depends on.
            InitializeComponent();

            NoteHandle = this.Handle;

            // Default to dark gray border
            BorderColor = Color.DarkGray;
            // Only this constructor sets the border color and width here; the other overloads keep
            // whatever the base form provides.
            BorderWidth = 1;

            // A null p_text throws NullReferenceException here, before any layout happens.
            Txt = p_text.Replace("\n", System.Environment.NewLine);
            TxtSize = TextRenderer.MeasureText(Txt, TextFont);

            ShowTime = p_timeout;
            ShowPoint = Cursor.Position;
            // Moves the note 50 px up and left of the cursor; for example, a cursor at (600, 400)
            // places the form's corner at (550, 350).
            ShowPoint.Offset(-50, -50);
            this.Location = ShowPoint;

            // These capsule paths use the pre-paint DisplayRectangle and only give the window an
            // initial shape, since OnPaint disposes them and replaces them with rounded-rectangle
            // paths.
            controlPath = GetRoundCapsPath(DisplayRectangle);
            borderhPath = GetRoundCapsPath(DisplayRectangle);
            // Clipping the window to the path hides everything outside the capsule until the first
            // paint.
            Region = new Region(controlPath);
        }

        /// <summary>
        /// Same steps as the cursor overload, except that the font is assigned before measuring so
        /// TxtSize matches the font that gets drawn.
        /// </summary>
        public Note(String p_text, int p_timeout, Font p_font)
        {
            InitializeComponent();

            NoteHandle = this.Handle;

            Txt = p_text.Replace("\n", System.Environment.NewLine);
            TextFont = p_font;
            TxtSize = TextRenderer.MeasureText(Txt, TextFont);

            ShowTime = p_timeout;
            ShowPoint = Cursor.Position;
            ShowPoint.Offset(-50, -50);
            this.Location = ShowPoint;

            controlPath = GetRoundCapsPath(DisplayRectangle);
            borderhPath = GetRoundCapsPath(DisplayRectangle);
            Region = new Region(controlPath);
        }

        /// <summary>
        /// Font and fill color are both supplied; FillColor is only read at paint time, so it may
        /// be set in any order relative to the paths.
        /// </summary>
        public Note(String p_text, int p_timeout, Font p_font, Color p_fillColor)
        {
            InitializeComponent();

            NoteHandle = this.Handle;

            Txt = p_text.Replace("\n", System.Environment.NewLine);
            TextFont = p_font;
            TxtSize = TextRenderer.MeasureText(Txt, TextFont);
            FillColor = p_fillColor;

            ShowTime = p_timeout;
            ShowPoint = Cursor.Position;
            ShowPoint.Offset(-50, -50);
            this.Location = ShowPoint;

            controlPath = GetRoundCapsPath(DisplayRectangle);
            borderhPath = GetRoundCapsPath(DisplayRectangle);
            Region = new Region(controlPath);
        }

        /// <summary>
        /// Same as the cursor overload, but with a caller-chosen fill color instead of ColorInfo.
        /// </summary>
        public Note(String p_text, int p_timeout, Color p_fillColor)
        {
            InitializeComponent();

            NoteHandle = this.Handle;

            Txt = p_text.Replace("\n", System.Environment.NewLine);
            TxtSize = TextRenderer.MeasureText(Txt, TextFont);

            ShowTime = p_timeout;
            ShowPoint = Cursor.Position;
            ShowPoint.Offset(-50, -50);
            this.Location = ShowPoint;

            controlPath = GetRoundCapsPath(DisplayRectangle);
            borderhPath = GetRoundCapsPath(DisplayRectangle);
            FillColor = p_fillColor;
            Region = new Region(controlPath);
        }

        // Display at specified point
        public Note(String p_text, int p_timeout, Point p_location)
        {
            InitializeComponent();

            NoteHandle = this.Handle;

            Txt = p_text.Replace("\n", System.Environment.NewLine);
            TxtSize = TextRenderer.MeasureText(Txt, TextFont);
            ShowTime = p_timeout;
            this.Location = p_location;

            controlPath = GetRoundCapsPath(DisplayRectangle);
            borderhPath = GetRoundCapsPath(DisplayRectangle);
            Region = new Region(controlPath);
        }

        /// <summary>
        /// Fixed location plus fill color; the paths depend only on DisplayRectangle, so setting
        /// FillColor first changes nothing about them.
        /// </summary>
        public Note(String p_text, int p_timeout, Point p_location, Color p_fillColor)
        {
            InitializeComponent();

            NoteHandle = this.Handle;

            Txt = p_text.Replace("\n", System.Environment.NewLine);
            TxtSize = TextRenderer.MeasureText(Txt, TextFont);

            ShowTime = p_timeout;
            this.Location = p_location;

            FillColor = p_fillColor;
            controlPath = GetRoundCapsPath(DisplayRectangle);
            borderhPath = GetRoundCapsPath(DisplayRectangle);
            Region = new Region(controlPath);
        }

        /// <summary>
        /// Fixed location with a caller font, which is assigned before measuring for the same
        /// reason as in the cursor overloads.
        /// </summary>
        public Note(String p_text, int p_timeout, Point p_location, Font p_font)
        {
            InitializeComponent();

            NoteHandle = this.Handle;

            Txt = p_text.Replace("\n", System.Environment.NewLine);
            TextFont = p_font;
            TxtSize = TextRenderer.MeasureText(Txt, TextFont);
            ShowTime = p_timeout;
            this.Location = p_location;

            controlPath = GetRoundCapsPath(DisplayRectangle);
            borderhPath = GetRoundCapsPath(DisplayRectangle);
            Region = new Region(controlPath);
        }

        /// <summary>
        /// Takes every option at once: text, timeout, location, font and fill color.
        /// </summary>
        public Note(String p_text, int p_timeout, Point p_location, Font p_font, Color p_fillColor)
        {
            InitializeComponent();

            NoteHandle = this.Handle;

            Txt = p_text.Replace("\n", System.Environment.NewLine);
            TextFont = p_font;
            TxtSize = TextRenderer.MeasureText(Txt, TextFont);

            ShowTime = p_timeout;
            this.Location = p_location;

            FillColor = p_fillColor;
            controlPath = GetRoundCapsPath(DisplayRectangle);
            borderhPath = GetRoundCapsPath(DisplayRectangle);
            Region = new Region(controlPath);
        }

        /// <summary>
        /// Runs once, when the form is first displayed.
        /// </summary>
        private void Note_Shown(object sender, System.EventArgs e)
        { 
            // Forces an immediate paint, so the size and Region from OnPaint are applied before
            // the countdown starts.
            Refresh();

            // A WinForms Timer rejects an interval below 1 with ArgumentOutOfRangeException, so a
            // timeout of zero or less fails here.
            tmrShowTime.Interval = ShowTime;
            tmrShowTime.Start();
        }

        //================================================================================
        // Virtual method overrides
        //================================================================================

        protected override void OnPaint(PaintEventArgs e)
        {
            // Pads the measured text by 8 px horizontally and 10 px vertically; for a text of 176
            // x 17 the form becomes 184 x 27.
            Size = new Size(TxtSize.Width + 8, TxtSize.Height + 10);

            // A radius of 7 means 14 px corner arcs, so both sides of the form must be at least 14
            // px.
            // The paths and Region of the last paint are released before new ones are made.
            controlPath.Dispose();
            // The old paths were created in the constructor or on an earlier paint; disposing them
            // before reassignment releases their GDI+ resources.
            borderhPath.Dispose();
            Region?.Dispose();
            // The outer path covers the whole form, so the Region clips the window to rounded
            // corners of radius 7.
            controlPath = GetRoundedCornersPath(new Rectangle(0, 0, Size.Width, Size.Height), 7);
            Region = new Region(controlPath);
            // The border is inset by 1 px on each side so that the pen stroke falls inside the
            // clipped Region instead of being cut off at its edge.
            var borderRectangle = new Rectangle(1, 1, DisplayRectangle.Width - 2, DisplayRectangle.Height - 2);
            borderhPath = GetRoundedCornersPath(borderRectangle, 7);

            // Thin borders are antialiased; widths of 2 or more are drawn with HighSpeed
            // smoothing.
            if (BorderWidth < 2)
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            }
            else
            {
                e.Graphics.SmoothingMode = SmoothingMode.HighSpeed;
            }

            // The brush and the pen are each disposed right after their single use.
            using (Brush fillBrush = new SolidBrush(FillColor)) e.Graphics.FillPath(fillBrush, controlPath);
            using (Pen borderPen = new Pen(BorderColor, BorderWidth)) e.Graphics.DrawPath(borderPen, borderhPath);
            // Integer division centres the text vertically. With a height of 27 and text 17 high,
            // it starts at y = 5. TextRenderer draws as it measured TxtSize, so no text is cut off.
            TextRenderer.DrawText(e.Graphics, Txt, TextFont, new Point(5, (Height - TxtSize.Height) / 2), Color.Black);
        }

        //================================================================================
        // Public Methods
        //================================================================================

        public static nint Display(String p_txt, int p_time)
        {
            Note v_form = new QuaneLio.Note(p_txt, p_time);
            // The handle is read before Show, so the caller can pass it to CloseNote(nint) even if
            // the note is closed before this method returns.
            IntPtr v_handle = v_form.Handle;
            v_form.Show();
            return v_handle;
        }

        /// <summary>
        /// Displays at the cursor with a caller font.
        /// </summary>
        public static nint Display(String p_txt, int p_time, Font p_font)
        {
            Note v_form = new QuaneLio.Note(p_txt, p_time, p_font);
            IntPtr v_handle = v_form.Handle;
            v_form.Show();
            return v_handle;
        }

        /// <summary>
        /// Displays at the cursor with a caller font and fill color.
        /// </summary>
        public static nint Display(String p_txt, int p_time, Font p_font, Color p_fillColor)
        {
            Note v_form = new QuaneLio.Note(p_txt, p_time, p_font, p_fillColor);
            IntPtr v_handle = v_form.Handle;
            v_form.Show();
            return v_handle;
        }

        /// <summary>
        /// Displays at the cursor with a caller fill color.
        /// </summary>
        public static nint Display(String p_txt, int p_time, Color p_fillColor)
        {
            Note v_form = new QuaneLio.Note(p_txt, p_time, p_fillColor);
            IntPtr v_handle = v_form.Handle;
            v_form.Show();
            return v_handle;
        }

        /// <summary>
        /// Displays at a fixed point with a caller fill color.
        /// </summary>
        public static nint Display(String p_txt, int p_time, System.Drawing.Point p_location, System.Drawing.Color p_fillColor)
        {
            Note v_form = new QuaneLio.Note(p_txt, p_time, p_location, p_fillColor);
            IntPtr v_handle = v_form.Handle;
            v_form.Show();
            return v_handle;
        }

        /// <summary>
        /// Displays at a fixed point with the default font and fill.
        /// </summary>
        public static nint Display(String p_txt, int p_time, Point p_location)
        {
            Note v_form = new QuaneLio.Note(p_txt, p_time, p_location);
            IntPtr v_handle = v_form.Handle;
            v_form.Show();
            return v_handle;
        }

        /// <summary>
        /// Displays at a fixed point with a caller font.
        /// </summary>
        public static nint Display(String p_txt, int p_time, Point p_location, Font p_font)
        {
            Note v_form = new QuaneLio.Note(p_txt, p_time, p_location, p_font);
            IntPtr v_handle = v_form.Handle;
            v_form.Show();
            return v_handle;
        }

        /// <summary>
        /// Displays at a fixed point with a caller font and fill color.
        /// </summary>
        public static nint Display(String p_txt, int p_time, Point p_location, Font p_font, Color p_fillColor)
        {
            Note v_form = new QuaneLio.Note(p_txt, p_time, p_location, p_font, p_fillColor);
            IntPtr v_handle = v_form.Handle;
            v_form.Show();
            return v_handle;
        }

        //---------------------------------------------------------------------------------------

        private void tmrShowTime_Tick(object sender, EventArgs e)
        {
           // Close hides the form, and Dispose then releases it together with components, which
           // owns this timer, so the timer stops ticking too.
           this.Close();
           this.Dispose();
        }

        //------------------------------------------------------------------------------------

        public static void CloseNote()
        {
            // Every note has the Name "Note", so this finds only the first open note; the lookup
            // returns null when none is open.
            Form v_note = (Form)Application.OpenForms["Note"];

            // The IsDisposed check prevents a second Close or Dispose on a note whose timer has
            // already closed it.
            if (!(v_note == null) && v_note.IsDisposed == false)
            {
                v_note.Close();
                v_note.Dispose();
            }
        }

        public static void CloseNote(nint p_handle)
        {
            // FromHandle returns null for a handle that has no live control, such as a note that
            // has already closed itself; a non-Form control would throw InvalidCastException at
            // the cast.
            Form v_note = (Form)Control.FromHandle(p_handle);

            if (!(v_note == null) && v_note.IsDisposed == false)
            {
                v_note.Close();
                v_note.Dispose();
            }
        }

        //--------------------------------------------------------------------------------------

        public static GraphicsPath GetRoundedCornersPath(Rectangle p_rect, int p_radius)
        {
            GraphicsPath v_path = new GraphicsPath();

            // Checked arithmetic makes an int overflow, or a float-to-int cast out of range, throw
            // OverflowException instead of wrapping.
            checked
            {
                v_path.AddArc(p_rect.X, p_rect.Y, (int) (2f * (float) p_radius), (int) (2f * (float) p_radius), 180f, 90f);
            }

            checked
            {
                v_path.AddLine(p_rect.X + p_radius, p_rect.Y, p_rect.X + p_rect.Width - p_radius, p_rect.Y);
            }

            checked
            {
                v_path.AddArc(p_rect.X + p_rect.Width - (int) (2f * (float) p_radius), p_rect.Y, (int) (2f * (float) p_radius), (int) (2f * (float) p_radius), 270f, 90f);
            }

            checked
            {
                // The right edge runs downward between the two right-hand arcs, leaving a gap of
                // one radius at each end.
                v_path.AddLine(p_rect.X + p_rect.Width, p_rect.Y + p_radius, p_rect.X + p_rect.Width, p_rect.Y + p_rect.Height - p_radius);
            }

            checked
            {
                v_path.AddArc(p_rect.X + p_rect.Width - (int) (2f * (float) p_radius), p_rect.Y + p_rect.Height - (int) (2f * (float) p_radius), (int) (2f * (float) p_radius), (int) (2f * (float) p_radius), 0f, 90f);
            }

            checked
            {
                v_path.AddLine(p_rect.X + p_rect.Width - p_radius, p_rect.Y + p_rect.Height, p_rect.X + p_radius, p_rect.Y + p_rect.Height);
            }
            
            checked
            {
                v_path.AddArc(p_rect.X, p_rect.Y + p_rect.Height - (int) (2f * (float) p_radius), (int) (2f * (float) p_radius), (int) (2f * (float) p_radius), 90f, 90f);
            }
            
            checked
            {
                v_path.AddLine(p_rect.X, p_rect.Y + p_rect.Height - p_radius, p_rect.X, p_rect.Y + p_radius);
            }
            
            // CloseFigure joins the last line back to the first arc, so the path can be filled and
            // used as a Region.
            v_path.CloseFigure();

            return v_path;
        }

        /// <summary>
        /// Builds a capsule whose end caps are semicircles with a diameter equal to the height. For
        /// (0,0,184,28) the radius is 14, the right cap's square starts at x 156, and the top line
        /// runs from x 14 to x 170; if the width is less than the height, the caps overlap.
        /// </summary>
        public static GraphicsPath GetRoundCapsPath(RectangleF p_rect)
        {
            float v_radius = p_rect.Height / 2f;
            GraphicsPath v_path = new GraphicsPath();

            RectangleF v_rect1 = new RectangleF(p_rect.X, p_rect.Y, p_rect.Height, p_rect.Height);
            RectangleF v_rect2 = new RectangleF(p_rect.X + p_rect.Width - v_radius * 2f, p_rect.Y, p_rect.Height, p_rect.Height);

            // Starting at 90° and sweeping 180° traces the left cap from the bottom through the
            // leftmost point to the top.
            v_path.AddArc(v_rect1, 90, 180);                                                         //== left semicircle
            v_path.AddLine(new PointF(p_rect.X + v_radius, p_rect.Y), new PointF(p_rect.X + p_rect.Width - v_radius, p_rect.Y));    //== from left to right  - top
            v_path.AddArc(v_rect2, 270, 180);                                                        //== right semicircle
            v_path.AddLine(new PointF(p_rect.X + p_rect.Width - v_radius, p_rect.Y + p_rect.Height), new PointF(p_rect.X + v_radius, p_rect.Y + p_rect.Height));  //== from right to left - bottom
            v_path.CloseFigure();

            return v_path;
        }

        /// <summary>
        /// Disposes components, which includes the timer, before the base form releases the window.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //================================================================================
        // Component designer generated code
        //================================================================================
        //= Required designer variable.
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Created by InitializeComponent inside components; its Tick closes the note once the
        /// interval has elapsed.
        /// </summary>
        private System.Windows.Forms.Timer tmrShowTime;

        //= Component initializer
        private void InitializeComponent()
        {
            GraphicsPath v_graphicsPath = new GraphicsPath();
            this.components = new System.ComponentModel.Container();
            this.tmrShowTime = new System.Windows.Forms.Timer(components);
            this.SuspendLayout();
            // 
            // tmrShowTime
            // 
            this.tmrShowTime.Tick += new EventHandler(this.tmrShowTime_Tick);
            // 
            // Note
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Yellow;
            this.ClientSize = new System.Drawing.Size(184, 28);
            this.CollapsedHeight = 22;
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            v_graphicsPath.FillMode = FillMode.Alternate;
            this.GraphPath = v_graphicsPath;
            this.Name = "Note";
            this.ShowInTaskbar = false;
            this.ShowTitlebar = false;
            this.TopMost = true;
            this.Shown += new System.EventHandler(this.Note_Shown);
            this.ResumeLayout(false);
        }
    }
}
