/*
 * Builds a demo window with each QuaneLio control and two buttons that open its message dialogs.
 * The constructor places every control at fixed coordinates. The checkboxes form a column, and the
 * running top offset that stacks them also places the button beneath them. Click lambdas make the
 * picture box and the icon toggle flip their own state. The two dialog buttons either chain
 * InfoBox into Note or show a MessageForm that closes itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneLio;

namespace QuaneLio.Example
{
    /// <summary>
    /// One window with each QuaneLio control, and buttons that show its dialogs.
    /// </summary>
    public class ExampleForm : Form
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new ExampleForm());
        }

        /// <summary>
        /// Draws a 32 x 32 swatch in p_color with p_text in white near its left edge; the two image
        /// controls use these swatches as their on and off images.
        /// </summary>
        private static Bitmap Picture(Color p_color, string p_text)
        {
            Bitmap bitmap = new Bitmap(32, 32);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(p_color);
                g.DrawString(p_text, SystemFonts.DefaultFont, Brushes.White, 2, 9);
            }
            return bitmap;
        }

        public ExampleForm()
        {
            Text = "QuaneLio example";
            ClientSize = new Size(460, 300);
            int top = 10;
            // Adds one checkbox per CheckboxStyles value, each 30 px below the last, starting at
            // top 10. With n values the RoButton lands at top 10 + 30n.
            foreach (CyvoLio.CheckboxStyles style in Enum.GetValues(typeof(CyvoLio.CheckboxStyles)))
            {
                Controls.Add(new CyvoLio { Text = style.ToString(), CheckboxStyle = style, Checked = true, Location = new Point(10, top), Size = new Size(120, 24) });
                top += 30;
            }
            Controls.Add(new RoButton { Text = "RoButton", Style = RoButton.Styles.RoundCaps, BackColor = Color.Azure, Location = new Point(10, top), Size = new Size(120, 28) });

            RoPanel panel = new RoPanel { Titlebar = true, TitlebarText = "Click to collapse", Collapsable = true, TitlebarBackgroundColor = Color.LightSteelBlue, BackColor = Color.Honeydew, Location = new Point(150, 10), Size = new Size(160, 120) };
            Controls.Add(panel);

            RoPictureBox pictureBox = new RoPictureBox { CheckedBackgroundImage = Picture(Color.SeaGreen, "on"), UnCheckedBackgroundImage = Picture(Color.IndianRed, "off"), Location = new Point(330, 10), Size = new Size(48, 48) };
            // Invalidate queues a repaint, so the image for the new Checked state gets drawn.
            pictureBox.Click += (s, e) => { pictureBox.Checked = !pictureBox.Checked; pictureBox.Invalidate(); };
            Controls.Add(pictureBox);

            RoIconToggle toggle = new RoIconToggle { BackImageActive = Picture(Color.RoyalBlue, "on"), BackImageInactive = Picture(Color.Gray, "off"), Location = new Point(330, 70), Size = new Size(48, 48) };
            toggle.Click += (s, e) => { toggle.Active = !toggle.Active; toggle.Invalidate(); };
            Controls.Add(toggle);

            RoButton ask = new RoButton { Name = "btnAsk", Text = "Ask Yes/No", Location = new Point(150, 200), Size = new Size(120, 28) };
            ask.Click += (s, e) =>
            {
                // The dialog returns the DialogResult paired with the clicked button, here Yes or
                // No.
                DialogResult answer = InfoBox.Display("Do you like it?", "Question", "Yes", DialogResult.Yes, "No", DialogResult.No);
                Note.Display("The answer was " + answer, 2000);
            };
            Controls.Add(ask);

            RoButton timed = new RoButton { Text = "Timed message", Location = new Point(290, 200), Size = new Size(120, 28) };
            // InfoBox's timed overload passes these same arguments, and it says the form closes
            // through its OK button after this many ms, here 3000.
            timed.Click += (s, e) => new MessageForm("This message closes itself in 3 seconds", "Timeout", 3000).ShowDialog();
            Controls.Add(timed);
        }
    }
}
