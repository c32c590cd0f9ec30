/*
 * A Panel that paints its own outline (rectangle, ellipse, rounded corners, or the stock Panel
 * look) with a background whose alpha comes from Transparency, a border, an optional title bar and
 * aligned text, and that can fold down to its title bar. LoadPanel runs when the window handle is
 * created: it records the full size and works out the collapsed size. Clicks on the title bar and
 * pointer enter and leave flip the private collapsed flag and invalidate. OnPaint then reads that
 * flag to pick the painted size, recreates its brushes, pens and paths, and draws according to
 * Style.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;

namespace QuaneLio
{
    [
     Browsable(true), EditorBrowsable(EditorBrowsableState.Advanced),
     DefaultEvent("MouseUp"),
    ]
    public class RoPanel : System.Windows.Forms.Panel
    {
        /// <summary>
        /// OnPaint reads this flag to choose between CollapsedSize and FullSize; the control's own
        /// Size is never changed by it.
        /// </summary>
        private bool collapsed = false;
        /// <summary>
        /// These four drawing objects are public but owned by the control: OnPaint disposes
        /// whatever they hold and replaces them on every paint, so an object assigned from outside
        /// lasts only until the next paint.
        /// </summary>
        public Brush   backgroundBrush;
        public Pen     borderPen;
        public Brush   titlebarBrush;
        public Pen     titlebarLinePen;
        /// <summary>
        /// Area filled as the title bar; when collapsed it is the whole collapsed area, otherwise
        /// the full width by TitlebarHeight.
        /// </summary>
        private Rectangle titleRectangle;
        /// <summary>
        /// Set in LoadPanel; Resizer refreshes FullSize only in design mode, so at run time it
        /// keeps the size the panel had when its handle was created. AppliedSize is whichever of
        /// the two OnPaint chose.
        /// </summary>
        private Size CollapsedSize;
        private Size FullSize;
        private Size AppliedSize;

        public enum Styles { System, Rectangle, Ellipse, RoundedCorners, RoundedTop }

        [
         Description("opacity of the background color"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
       public int               Transparency { get; set; } = 255;
        [
         Description("Outline of the panel"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
       public Styles            Style { get; set; } = Styles.Rectangle;
        [
         Description("Radius of the panel corners"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
       public int               CornerRadius { get; set; } = 7;
        [
         Description("Border width"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
       public int               BorderWidth { get; set; } = 2;
        [
         Description("Border width"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
       public System.Drawing.Drawing2D.DashStyle    BorderPenStyle { get; set; }
        [
         Description("Border color"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
       public Color             BorderColor { get; set; } = Color.Gray;
        [
         Description("Title bar line width"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
       public int               TitlebarLineWidth { get; set; } = 1;
        [
         Description("Title bar line style"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
       public System.Drawing.Drawing2D.DashStyle    TitlebarLineStyle { get; set; }
        [
         Description("Title bar line color"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
       public Color             TitlebarLineColor { get; set; } = Color.Gray;
        [
         Description("Title bar background color"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
       public Color             TitlebarBackgroundColor { get; set; }
        [
         Description("Title bar height"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
       public int               TitlebarHeight { get; set; } = 24;
        [
         Description("Title bar text"), Category("Misc"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
       public  string           TitlebarText { get; set; } = "";
        [
         Description("Use title bar"), Category("Misc"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
       public bool              Titlebar { get; set; }
        [
         Description("panel can collapse"), Category("Misc"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
       public bool              Collapsable { get; set; }
        [
         Description("Panel collapses when not active (if Collapsable is True)"), Category("Misc"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
       public bool              AutoCollapse { get; set; }
        [
         Description("Panel starts collapsed if Collapsable is True"), Category("Misc"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
       public bool              StartCollapsed { get; set; }
        [
         Description("Width in collapsed state"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
       public int               CollapsedWidth { get; set; } = 0;
        [
         Description("Text"), Category("Misc"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        ]
        public override string     Text
        { get{ return base.Text; } set{ base.Text = value; } }
        [
         Description("Text alignment horizontal"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
       public System.Drawing.StringAlignment       TextAlignmentHorizontal { get; set; } = System.Drawing.StringAlignment.Center;
        [
         Description("Text alignment horizontal"), Category("Appearance"),
         Browsable(true), EditorBrowsable(EditorBrowsableState.Always)
        ]
        public System.Drawing.StringAlignment       TextAlignmentVertical { get; set; } = System.Drawing.StringAlignment.Center;
        /// <summary>
        /// Outline of the whole client area, rebuilt on each paint by GetGraphPath; for
        /// RoundedCorners it also becomes the Region.
        /// </summary>
        public System.Drawing.Drawing2D.GraphicsPath ControlPath { get; set; }
        /// <summary>
        /// The same outline inset by one pixel on each side; the rounded border is drawn along it.
        /// </summary>
        public System.Drawing.Drawing2D.GraphicsPath BorderPath { get; set; }
        private IContainer components = null;
        /// <summary>
        /// The title bar brush and pen made here use the property defaults; OnPaint disposes and
        /// recreates them, so later property values show from the next paint. The handlers wired
        /// below carry the collapse logic and the sizes it depends on.
        /// </summary>
        public RoPanel() : base()
        {
           titlebarBrush = new SolidBrush(TitlebarBackgroundColor);
           titlebarLinePen = new Pen(TitlebarLineColor,TitlebarLineWidth);
           titlebarLinePen.DashStyle = TitlebarLineStyle;
           MouseClick              += new MouseEventHandler(Panelclick);
           MouseEnter              += new EventHandler(EnterPanel);
           MouseLeave              += new EventHandler(LeavePanel);
           HandleCreated           += new EventHandler(LoadPanel);
           Resize                  +=new EventHandler(Resizer);
        }
        void LoadPanel(Object o, EventArgs e)
        {
           // Each time the handle is created, the collapsed state restarts from StartCollapsed.
           collapsed = StartCollapsed;
           if (CollapsedWidth == 0 || CollapsedWidth>Size.Width ) { CollapsedWidth = Size.Width; }
           FullSize = Size;
           // Example: a 200 by 150 panel with CollapsedWidth 0, TitlebarHeight 24 and
           // TitlebarLineWidth 1 gets CollapsedSize 200 by 25, leaving room for the title line
           // below the bar.
           CollapsedSize = new Size(CollapsedWidth, TitlebarHeight + TitlebarLineWidth);
        }
        void Resizer(Object sender, EventArgs e)
        {
         // In the designer, resizing updates FullSize so the painted area follows the new size.
         if (DesignMode) { FullSize = Size; }
        }
        public void Panelclick(object o, MouseEventArgs e)
        {
            // Only a click whose Y lies in the title bar strip toggles; with TitlebarHeight 24 a
            // click at Y 23 toggles and one at Y 24 does not. A height of 0 or 1 turns clicking
            // off.
            if (Collapsable && Titlebar 
                && TitlebarHeight >1 && e.Y < TitlebarHeight )
                 {
                   collapsed = !collapsed;
                   Invalidate();
                 }
        }
        public void EnterPanel(object sender, EventArgs e)
        {
            if (Collapsable && Titlebar && AutoCollapse )
             {
              collapsed = false;
              Invalidate();
             }
        }
        public void LeavePanel(object sender, EventArgs e)
        {
           // Moving onto a child control also leaves the panel; it collapses only when the pointer
           // is outside it.
           if (Collapsable && Titlebar  && AutoCollapse && !ClientRectangle.Contains(PointToClient(Cursor.Position)))
            {
             collapsed = true;
             Invalidate();
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // In the designer, or when collapsing is off, the full size is always painted.
            if (Collapsable && !DesignMode)
            {
                if (collapsed)
                {
                 AppliedSize = CollapsedSize;
                 // The collapsed area is all title bar, so its fill also covers the row of the
                 // title line.
                 titleRectangle = new Rectangle(new System.Drawing.Point(0, 0), AppliedSize);
                }
                else
                {
                 AppliedSize = FullSize;
                 titleRectangle = new Rectangle(0, 0, AppliedSize.Width,TitlebarHeight);
                }
            }
            else
            {
             AppliedSize = FullSize;
             titleRectangle = new Rectangle(0, 0, AppliedSize.Width,TitlebarHeight);
            }
            // The brushes, pens and paths of the last paint are released before new ones are made.
            foreach (IDisposable old in new IDisposable[] { backgroundBrush, borderPen, titlebarBrush, titlebarLinePen, ControlPath, BorderPath })
            {
                old?.Dispose();
            }
            // Transparency becomes the alpha over BackColor's red, green and blue; Color.FromArgb
            // throws ArgumentException for a value outside 0 to 255.
            backgroundBrush = new SolidBrush(Color.FromArgb(Transparency, BackColor));
            borderPen       = new Pen(BorderColor,BorderWidth);
            borderPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
            borderPen.DashStyle = BorderPenStyle;
            titlebarBrush = new SolidBrush(TitlebarBackgroundColor);
            titlebarLinePen = new Pen(TitlebarLineColor,TitlebarLineWidth);
            titlebarLinePen.DashStyle = TitlebarLineStyle;

            // The painted area always starts at the top-left corner; only its size follows the
            // collapsed state.
            Rectangle between = new Rectangle(new System.Drawing.Point(0, 0), AppliedSize);
            // Both paths come from ClientRectangle, not AppliedSize, so for RoundedCorners the
            // outline and border keep the full size while collapsed.
            ControlPath = GetGraphPath(0, 0, 0, 0);
            BorderPath = GetGraphPath(1, 1, 1, 1);
            using System.Drawing.StringFormat sf = new System.Drawing.StringFormat();
            using SolidBrush textBrush = new SolidBrush(ForeColor);
            sf.Alignment = TextAlignmentHorizontal;
            sf.LineAlignment = TextAlignmentVertical;
            switch (Style)
            {
                // Defers to the stock Panel painting and returns before the text step after the
                // switch.
                case Styles.System: base.OnPaint(e); return;
                case Styles.Rectangle:
                    e.Graphics.FillRectangle(backgroundBrush, between);
                    if (Titlebar)
                    {
                     e.Graphics.FillRectangle(titlebarBrush, titleRectangle );
                     if ( TitlebarLineWidth > 0  )
                     {
                       // The title line runs across the title bar width at y = TitlebarHeight,
                       // just below the bar.
                       e.Graphics.DrawLine(titlebarLinePen,0,TitlebarHeight,titleRectangle.Width,TitlebarHeight);    
                     }
                     if (TitlebarText != string.Empty)
                     {
                      e.Graphics.DrawString(TitlebarText, this.Font, textBrush, titleRectangle, sf);
                     }
                    }
                    if (BorderWidth > 0) { e.Graphics.DrawRectangle(borderPen, between); }
                    // The image is stretched over the whole painted area and covers the fill,
                    // title bar and border drawn before it.
                    if (BackgroundImage != null) { e.Graphics.DrawImage(BackgroundImage, between); }
                    if (Text != string.Empty)
                    {
                        // Laid out in DisplayRectangle rather than in between, so the text does
                        // not move with the collapsed size.
                        e.Graphics.DrawString(Text, this.Font, textBrush, this.DisplayRectangle, sf);
                    }
                    break;
                case Styles.RoundedCorners:
                    // With CornerRadius 0 or less this style paints nothing but the text after the
                    // switch.
                    if (CornerRadius > 0)
                    {
                        // Region clips the window itself to the rounded outline, so the corners
                        // outside the path are no longer part of the panel.
                        this.Region = new System.Drawing.Region(ControlPath);
                        e.Graphics.FillPath(backgroundBrush, ControlPath);
                        if (Titlebar)
                        {
                         e.Graphics.FillRectangle(titlebarBrush, titleRectangle );
                         if ( TitlebarLineWidth > 0  )
                         {
                           e.Graphics.DrawLine(titlebarLinePen,0,TitlebarHeight,titleRectangle.Width,TitlebarHeight);    
                         }
                         if (TitlebarText != string.Empty)
                         {
                          e.Graphics.DrawString(TitlebarText, this.Font, textBrush, titleRectangle, sf);
                         }
                        }
                        if (BorderWidth > 0) { e.Graphics.DrawPath(borderPen, BorderPath); }
                    }
                    break;
                case Styles.Ellipse:
                    // The ellipse is rebuilt from between, so unlike the rounded outline it
                    // shrinks with the collapsed size, and the Region follows it.
                    ControlPath.Dispose();
                    ControlPath = new System.Drawing.Drawing2D.GraphicsPath();
                    ControlPath.AddEllipse(between);
                    this.Region = new System.Drawing.Region(ControlPath);
                    e.Graphics.FillPath(backgroundBrush, ControlPath);
                    if (Titlebar)
                    {
                     e.Graphics.FillRectangle(titlebarBrush, titleRectangle );
                     if ( TitlebarLineWidth > 0  )
                     {
                       e.Graphics.DrawLine(titlebarLinePen,0,TitlebarHeight,titleRectangle.Width,TitlebarHeight);    
                     }
                     if (TitlebarText != string.Empty)
                     {
                      e.Graphics.DrawString(TitlebarText, this.Font, textBrush, titleRectangle, sf);
                     }
                    }
                    if (BorderWidth > 0) { e.Graphics.DrawPath(borderPen, ControlPath); }
                    break;
            }
            // Rectangle drew Text in DisplayRectangle above; the other styles draw it here.
            if (Style != Styles.Rectangle) e.Graphics.DrawString(this.Text, this.Font, textBrush, between, sf);
        }
        /// <summary>
        /// Builds a closed outline with a quarter arc of diameter 2 × radius at each corner, joined
        /// by straight edges, going clockwise from the top-left. Example: Rect 0,0,100,50 and
        /// radius 7 give arcs in the 14 by 14 boxes at (0,0), (86,0), (86,36) and (0,36), with the
        /// top edge running from x 7 to 93. A radius above half the shorter side makes the arcs
        /// overlap.
        /// </summary>
        public System.Drawing.Drawing2D.GraphicsPath GetRoundedCornersPath(RectangleF Rect, int radius)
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
        /// <summary>
        /// Returns the client rectangle shrunk by the four insets, shaped by Style; System gets an
        /// empty path.
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath GetGraphPath(int p_insetLeft, int p_insetTop, int p_insetRight, int p_insetBottom)
        {
            System.Drawing.Drawing2D.GraphicsPath result = new System.Drawing.Drawing2D.GraphicsPath();
            Rectangle r = new Rectangle(base.ClientRectangle.X + p_insetLeft, base.ClientRectangle.Y + p_insetTop, base.ClientRectangle.Width - p_insetLeft - p_insetRight, base.ClientRectangle.Height - p_insetTop - p_insetBottom);
            // A zero height is raised to 20 only after r was computed, so r still reflects the old
            // height; setting Height also raises Resize.
            if (this.Height == 0) this.Height = 20;
            switch (Style)
            {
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
                    // The ellipse ignores the insets, so ControlPath and BorderPath are the same
                    // ellipse.
                    result.AddEllipse(0, 0, base.ClientSize.Width, base.ClientSize.Height);
                    break;
            }
            return result;
        }
    /// <summary>
    /// Releases the component container when InitializeComponent created one, then lets Panel
    /// release the rest.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
    if (disposing && (components != null))
     {
      components.Dispose();
     }
    base.Dispose(disposing);
    }
    private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
