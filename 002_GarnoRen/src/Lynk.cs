/*
 * Holds one saved link as a WinForms UserControl with a tooltip: its title, address, icon, browser
 * id, open count, timestamps and favourite flag. The constructors either copy another instance or
 * take every field. The icon accessors make resized bitmaps on demand.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace GarnoRen;

public class Lynk : UserControl {

    #region Properties
    public bool Selected { get; set; }
    public bool Reachable { get; set; }
    public int LynkId { get; set; }
    public int TagId { get; set; }
    public string Title { get; set; }
    public string Address { get; set; }
    public Bitmap LynkIcon { get; set; }
    /// <summary>
    /// Each access builds a new Bitmap that the caller owns. With no icon, it returns a blank
    /// bitmap of that size, so LynkIcon24 gives an empty 24×24 image.
    /// </summary>
    public Bitmap LynkIcon16 => (LynkIcon == null) ? new Bitmap(16, 16) : new Bitmap(LynkIcon, 16, 16);
    public Bitmap LynkIcon24 => (LynkIcon == null) ? new Bitmap(24, 24) : new Bitmap(LynkIcon, 24, 24);
    public Bitmap LynkIcon32 => (LynkIcon == null) ? new Bitmap(32, 32) : new Bitmap(LynkIcon, 32, 32);
    public string Description { get; set; }
    public string TextIconProps { get; set; }
    public int BrowserId { get; set; }
    public int OpenCount { get; set; }
    public string LastOpened { get; set; }
    public string AddDateTime { get; set; }
    public bool Favourite { get; set; }

    public ToolTip toolTipLynk;

    private System.ComponentModel.IContainer components;

    #endregion

    public Lynk() {
        toolTipLynk = new ToolTip();
    }

    /// <summary>
    /// A null source returns at once and leaves every property at its default and toolTipLynk null.
    /// Otherwise the fields are copied one by one: LynkIcon shares the same Bitmap reference, and
    /// Selected and Reachable are not copied.
    /// </summary>
    public Lynk(Lynk p_lynk) {
        if (p_lynk == null)
            return;
        toolTipLynk = new ToolTip();
        this.LynkId = p_lynk.LynkId;
        this.TagId = p_lynk.TagId;
        this.Title = p_lynk.Title;
        this.Address= p_lynk.Address;
        this.LynkIcon = p_lynk.LynkIcon;
        this.Description = p_lynk.Description;
        this.BrowserId = p_lynk.BrowserId;
        this.OpenCount = p_lynk.OpenCount;
        this.LastOpened = p_lynk.LastOpened;
        this.AddDateTime = p_lynk.AddDateTime;
        this.TextIconProps = p_lynk.TextIconProps;
        this.Favourite = p_lynk.Favourite;
    }

    /// <summary>
    /// TagId is always set to 0 here, and this constructor creates no tooltip.
    /// </summary>
    public Lynk(int p_lynkId, string p_title, string p_description, string p_address, Bitmap p_icon, int p_browserId
        , int p_ocenCount, string p_lastOpened, string p_addDateTime, string p_textIconProps, bool p_favourite) {
        this.LynkId = p_lynkId;
        this.TagId = 0;
        this.Title = p_title;
        this.Address = p_address;
        this.LynkIcon = p_icon;
        this.Description = p_description;
        this.BrowserId = p_browserId;
        this.OpenCount = p_ocenCount;
        this.LastOpened = p_lastOpened;
        this.AddDateTime = p_addDateTime;
        this.TextIconProps = p_textIconProps;
        this.Favourite = p_favourite;
    }

    private void InitializeComponent() {
        components = new System.ComponentModel.Container();
        toolTipLynk = new ToolTip(components);
        SuspendLayout();
        toolTipLynk.AutomaticDelay = 300;
        BorderStyle = BorderStyle.FixedSingle;
        Name = "Lynk";
        Size = new Size(148, 148);
        ResumeLayout(false);
    }
}
