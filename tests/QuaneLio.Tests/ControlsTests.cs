using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneLio;
using Xunit;

namespace QuaneLio.Tests
{
    public class ControlsTests
    {
        private class HoverButton : RoButton
        {
            internal void Enter() => OnMouseEnter(EventArgs.Empty);
        }

        [Theory]
        [InlineData(CyvoLio.CheckboxStyles.Square)]
        [InlineData(CyvoLio.CheckboxStyles.Circle)]
        [InlineData(CyvoLio.CheckboxStyles.Dot)]
        public void CyvoLio_draws_its_check_mark_only_when_checked(CyvoLio.CheckboxStyles p_style)
        {
            CyvoLio box = new CyvoLio { CheckboxStyle = p_style, CheckMarkColor = Color.Magenta, Size = new Size(120, 24), Text = "Tick" };
            Assert.Equal(0, Ui.CountPixels(Ui.Draw(box), Color.Magenta));
            box.Checked = true;
            Assert.True(Ui.CountPixels(Ui.Draw(box), Color.Magenta) > 3);
        }

        [Fact]
        public void RoButton_paints_normal_hover_and_disabled_faces()
        {
            HoverButton button = new HoverButton { BackColor = Color.Azure, MouseOverBackColor = Color.Gold, Size = new Size(80, 30), BorderWidth = 0 };
            Assert.Equal(Color.Azure.ToArgb(), Ui.Draw(button).GetPixel(40, 3).ToArgb());
            button.Enter();
            Assert.Equal(Color.Gold.ToArgb(), Ui.Draw(button).GetPixel(40, 3).ToArgb());
            button.Enabled = false;
            Assert.Equal(Color.Silver.ToArgb(), Ui.Draw(button).GetPixel(40, 3).ToArgb());
        }

        [Fact]
        public void RoButton_takes_its_look_from_the_template_button()
        {
            RoButton template = new RoButton { BackColor = Color.Coral, BorderWidth = 0 };
            RoButton button = new RoButton { TemplateButton = template, BackColor = Color.White, Size = new Size(80, 30) };
            Assert.Equal(Color.Coral.ToArgb(), Ui.Draw(button).GetPixel(40, 3).ToArgb());
            Assert.Equal(Color.Coral, button.BackColor);
        }

        [Fact]
        public void RoPanel_collapses_to_its_title_bar_on_a_title_bar_click()
        {
            using (Form host = new Form())
            {
                RoPanel panel = new RoPanel { Size = new Size(100, 100), BackColor = Color.LightGreen, Titlebar = true, Collapsable = true, TitlebarHeight = 20, TitlebarBackgroundColor = Color.Navy, BorderColor = Color.Red };
                host.Controls.Add(panel);
                host.Show();
                Bitmap expanded = Ui.Draw(panel);
                Assert.Equal(Color.Navy.ToArgb(), expanded.GetPixel(50, 10).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), expanded.GetPixel(50, 99).ToArgb());

                // A click below the title bar changes nothing.
                panel.Panelclick(panel, new MouseEventArgs(MouseButtons.Left, 1, 50, 60, 0));
                Assert.Equal(Color.Red.ToArgb(), Ui.Draw(panel).GetPixel(50, 99).ToArgb());

                panel.Panelclick(panel, new MouseEventArgs(MouseButtons.Left, 1, 50, 5, 0));
                Bitmap collapsed = Ui.Draw(panel);
                Assert.Equal(Color.Red.ToArgb(), collapsed.GetPixel(50, 21).ToArgb());
                Assert.NotEqual(Color.Red.ToArgb(), collapsed.GetPixel(50, 99).ToArgb());
            }
        }

        [Fact]
        public void RoPictureBox_shows_the_image_of_its_checked_state()
        {
            RoPictureBox box = new RoPictureBox { Size = new Size(32, 32), CheckedBackgroundImage = Ui.Filled(Color.Red), UnCheckedBackgroundImage = Ui.Filled(Color.Blue) };
            Assert.Equal(Color.Blue.ToArgb(), Ui.Draw(box).GetPixel(16, 16).ToArgb());
            box.Checked = true;
            Assert.Equal(Color.Red.ToArgb(), Ui.Draw(box).GetPixel(16, 16).ToArgb());
        }

        [Fact]
        public void RoIconToggle_shows_the_image_of_its_active_state()
        {
            RoIconToggle toggle = new RoIconToggle { Size = new Size(32, 32), BackImageActive = Ui.Filled(Color.Red), BackImageInactive = Ui.Filled(Color.Blue) };
            Assert.Equal(Color.Blue.ToArgb(), Ui.Draw(toggle).GetPixel(16, 16).ToArgb());
            toggle.Active = true;
            Assert.Equal(Color.Red.ToArgb(), Ui.Draw(toggle).GetPixel(16, 16).ToArgb());
        }
    }
}
