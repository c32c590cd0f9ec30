/*
 * Checks the custom controls by drawing them with Ui.Draw and reading pixels at known spots,
 * usually after painting the face in a color that appears nowhere else. The Hover subclasses
 * expose the protected OnMouseEnter, so hover can be raised without moving the pointer. Tests that
 * need a window handle, focus or screen coordinates put the control on a shown Form; the others
 * draw it unparented.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneLio;
using Xunit;

namespace QuaneLio.Tests
{
    public class ControlsTests
    {
        /// <summary>
        /// Exists only to reach the protected OnMouseEnter of the base control.
        /// </summary>
        private class HoverButton : RoButton
        {
            internal void Enter() => OnMouseEnter(EventArgs.Empty);
        }

        private class HoverToggle : RoIconToggle
        {
            internal void Enter() => OnMouseEnter(EventArgs.Empty);
        }

        private class HoverPictureBox : RoPictureBox
        {
            internal void Enter() => OnMouseEnter(EventArgs.Empty);
        }

        /// <summary>
        /// The rows that hold a dark (text) pixel.
        /// </summary>
        private static int[] InkRows(Bitmap p_bitmap) => Enumerable.Range(0, p_bitmap.Height)
            .Where(y => Enumerable.Range(0, p_bitmap.Width).Any(x => p_bitmap.GetPixel(x, y).GetBrightness() < 0.5f)).ToArray();

        [Theory]
        [InlineData(CyvoLio.CheckboxStyles.Square)]
        [InlineData(CyvoLio.CheckboxStyles.Circle)]
        [InlineData(CyvoLio.CheckboxStyles.Dot)]
        public void CyvoLio_draws_its_check_mark_only_when_checked(CyvoLio.CheckboxStyles p_style)
        {
            // Magenta is used only for the check mark, so any magenta pixel belongs to it.
            // Unchecked there must be none, and checked there must be more than three.
            CyvoLio box = new CyvoLio { CheckboxStyle = p_style, CheckMarkColor = Color.Magenta, Size = new Size(120, 24), Text = "Tick" };
            Assert.Equal(0, Ui.CountPixels(Ui.Draw(box), Color.Magenta));
            box.Checked = true;
            Assert.True(Ui.CountPixels(Ui.Draw(box), Color.Magenta) > 3);
        }

        [Fact]
        public void RoButton_paints_normal_hover_and_disabled_faces()
        {
            // With BorderWidth 0, pixel (40, 3) near the top edge shows the face rather than a
            // border. A disabled button is expected to paint Silver whatever its colors.
            HoverButton button = new HoverButton { BackColor = Color.Azure, MouseOverBackColor = Color.Gold, Size = new Size(80, 30), BorderWidth = 0 };
            Assert.Equal(Color.Azure.ToArgb(), Ui.Draw(button).GetPixel(40, 3).ToArgb());
            button.Enter();
            Assert.Equal(Color.Gold.ToArgb(), Ui.Draw(button).GetPixel(40, 3).ToArgb());
            button.Enabled = false;
            Assert.Equal(Color.Silver.ToArgb(), Ui.Draw(button).GetPixel(40, 3).ToArgb());
        }

        [Fact]
        public void RoButton_text_without_an_image_keeps_a_readable_size_and_its_vertical_offset()
        {
            // With no image, the auto-sized text must cover more than five rows. A TextOffset of
            // (0, 10) must move its top ink row down by exactly 10.
            RoButton button = new RoButton { BackColor = Color.White, ForeColor = Color.Black, Size = new Size(120, 40), BorderWidth = 0, Text = "Caption", AutoSizeFont = true };
            int[] rows = InkRows(Ui.Draw(button));
            Assert.True(rows.Length > 5);
            button.TextOffset = new Point(0, 10);
            Assert.Equal(rows[0] + 10, InkRows(Ui.Draw(button))[0]);
        }

        [Fact]
        public void RoButton_takes_its_look_from_the_template_button()
        {
            RoButton template = new RoButton { BackColor = Color.Coral, BorderWidth = 0 };
            // The template's Coral overrides the button's own White, both when painting and when
            // BackColor is read back.
            RoButton button = new RoButton { TemplateButton = template, BackColor = Color.White, Size = new Size(80, 30) };
            Assert.Equal(Color.Coral.ToArgb(), Ui.Draw(button).GetPixel(40, 3).ToArgb());
            Assert.Equal(Color.Coral, button.BackColor);
        }

        [Fact]
        public void RoPanel_collapses_to_its_title_bar_on_a_title_bar_click()
        {
            using (Form host = new Form())
            {
                // Expanded, pixel (50, 10) lies inside the 20 px Navy title bar and row 99 is the
                // Red bottom border.
                RoPanel panel = new RoPanel { Size = new Size(100, 100), BackColor = Color.LightGreen, Titlebar = true, Collapsable = true, TitlebarHeight = 20, TitlebarBackgroundColor = Color.Navy, BorderColor = Color.Red };
                host.Controls.Add(panel);
                host.Show();
                Bitmap expanded = Ui.Draw(panel);
                Assert.Equal(Color.Navy.ToArgb(), expanded.GetPixel(50, 10).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), expanded.GetPixel(50, 99).ToArgb());

                // A click below the title bar changes nothing.
                panel.Panelclick(panel, new MouseEventArgs(MouseButtons.Left, 1, 50, 60, 0));
                Assert.Equal(Color.Red.ToArgb(), Ui.Draw(panel).GetPixel(50, 99).ToArgb());

                // A click at y 5 is inside the title bar and collapses the panel. The red border
                // then shows at row 21, just under the bar, and row 99 is no longer red.
                panel.Panelclick(panel, new MouseEventArgs(MouseButtons.Left, 1, 50, 5, 0));
                Bitmap collapsed = Ui.Draw(panel);
                Assert.Equal(Color.Red.ToArgb(), collapsed.GetPixel(50, 21).ToArgb());
                Assert.NotEqual(Color.Red.ToArgb(), collapsed.GetPixel(50, 99).ToArgb());
            }
        }

        [Fact]
        public void An_auto_collapsing_RoPanel_stays_open_while_the_pointer_is_on_a_child()
        {
            // A fixed manual position keeps the screen points predictable when the pointer is
            // moved.
            using (Form host = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(100, 100) })
            {
                RoPanel panel = new RoPanel { Size = new Size(100, 100), Titlebar = true, Collapsable = true, AutoCollapse = true, TitlebarHeight = 20, BorderColor = Color.Red };
                panel.Controls.Add(new Button { Location = new Point(20, 40), Size = new Size(60, 30) });
                host.Controls.Add(panel);
                host.Show();
                // Point (50, 55) lies on the child button, which spans (20, 40) to (80, 70).
                // LeavePanel is called directly and must leave the panel open. Point (150, 150) is
                // outside the 100 x 100 panel, so the next call collapses it.
                Cursor.Position = panel.PointToScreen(new Point(50, 55));
                panel.LeavePanel(panel, EventArgs.Empty);
                Assert.Equal(Color.Red.ToArgb(), Ui.Draw(panel).GetPixel(50, 99).ToArgb());
                Cursor.Position = panel.PointToScreen(new Point(150, 150));
                panel.LeavePanel(panel, EventArgs.Empty);
                Assert.NotEqual(Color.Red.ToArgb(), Ui.Draw(panel).GetPixel(50, 99).ToArgb());
            }
        }

        [Fact]
        public void RoPictureBox_shows_the_image_of_its_checked_state()
        {
            // The checked and unchecked images are plain fills, so the center pixel shows which
            // one was drawn.
            RoPictureBox box = new RoPictureBox { Size = new Size(32, 32), CheckedBackgroundImage = Ui.Filled(Color.Red), UnCheckedBackgroundImage = Ui.Filled(Color.Blue) };
            Assert.Equal(Color.Blue.ToArgb(), Ui.Draw(box).GetPixel(16, 16).ToArgb());
            box.Checked = true;
            Assert.Equal(Color.Red.ToArgb(), Ui.Draw(box).GetPixel(16, 16).ToArgb());
        }

        [Fact]
        public void RoPictureBox_outline_follows_size_and_style_and_the_image_keeps_its_ratio()
        {
            RoPictureBox box = new RoPictureBox { BackColor = Color.White, BorderWidth = 2, BorderColor = Color.Red };
            box.Size = new Size(100, 100);
            // With a 2 px border, row 98 lies inside the bottom edge. The corner (0, 0) is painted
            // in Rectangle style but falls outside the outline in Ellipse style.
            Assert.Equal(Color.Red.ToArgb(), Ui.Draw(box).GetPixel(50, 98).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), Ui.Draw(box).GetPixel(0, 0).ToArgb());
            box.Style = RoPictureBox.Styles.Ellipse;
            Assert.NotEqual(Color.Red.ToArgb(), Ui.Draw(box).GetPixel(0, 0).ToArgb());

            // A 2:1 image at 50 % of a 100 x 100 box is 50 x 25.
            RoPictureBox scaled = new RoPictureBox { Size = new Size(100, 100), BackColor = Color.White, BackImageScale = 50, UnCheckedBackgroundImage = Ui.Filled(Color.Blue, 40, 20) };
            // 50 x 25 is 1250 pixels; the range leaves room for edge smoothing.
            Assert.InRange(Ui.CountPixels(Ui.Draw(scaled), Color.Blue), 1000, 1300);
        }

        [Fact]
        public void RoPictureBox_repaints_when_checked_or_hovered()
        {
            using (Form host = new Form())
            {
                HoverPictureBox box = new HoverPictureBox { Size = new Size(32, 32) };
                host.Controls.Add(box);
                host.Show();
                // Counts Invalidated events: checking and hovering must each cause exactly one
                // repaint.
                int invalidated = 0;
                box.Invalidated += (s, e) => invalidated++;
                box.Checked = true;
                Assert.Equal(1, invalidated);
                box.Enter();
                Assert.Equal(2, invalidated);
            }
        }

        [Fact]
        public void RoIconToggle_shows_the_image_of_its_active_state()
        {
            RoIconToggle toggle = new RoIconToggle { Size = new Size(32, 32), BackImageActive = Ui.Filled(Color.Red), BackImageInactive = Ui.Filled(Color.Blue) };
            Assert.Equal(Color.Blue.ToArgb(), Ui.Draw(toggle).GetPixel(16, 16).ToArgb());
            toggle.Active = true;
            Assert.Equal(Color.Red.ToArgb(), Ui.Draw(toggle).GetPixel(16, 16).ToArgb());
        }

        [Fact]
        public void RoIconToggle_keeps_its_image_when_focused_or_hovered_and_stays_visible_in_System_style()
        {
            using (Form host = new Form())
            {
                HoverToggle toggle = new HoverToggle { Size = new Size(32, 32), BackImageActive = Ui.Filled(Color.Red), BackImageInactive = Ui.Filled(Color.Blue) };
                host.Controls.Add(toggle);
                host.Show();
                // The toggle must really hold focus before its image is checked.
                toggle.Focus();
                Assert.True(toggle.Focused);
                Assert.Equal(Color.Blue.ToArgb(), Ui.Draw(toggle).GetPixel(16, 16).ToArgb());
                toggle.Active = true;
                toggle.Enter();
                Assert.Equal(Color.Red.ToArgb(), Ui.Draw(toggle).GetPixel(16, 16).ToArgb());

                // After switching to System style and resizing, the control's Region must be
                // absent or non-empty, or the control would be clipped away entirely.
                // Region.IsEmpty needs a Graphics, hence CreateGraphics.
                toggle.Style = RoIconToggle.Styles.System;
                toggle.Size = new Size(40, 40);
                using (Graphics g = toggle.CreateGraphics())
                    Assert.True(toggle.Region == null || !toggle.Region.IsEmpty(g));
            }
        }
    }
}
