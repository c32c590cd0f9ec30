/*
 * Drives the dialog classes. InfoBox.Display and ErrorMessage.Show block until closed, so the
 * button click or read-out is queued first with Ui.WhenShown, which acts on the next MessageForm
 * shown. MessageForm is also built and shown directly to check layout, the copy button and title
 * bar paint. Notes are checked through their window handles, which no longer map to a control once
 * the note has closed. TestForm passes synthetic mouse events to RoForm's protected handlers.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneLio;
using Xunit;

namespace QuaneLio.Tests
{
    public class DialogsTests
    {
        private class TestForm : RoForm
        {
            /// <summary>
            /// Sends a left-button event to the handler that p_what names; any other name does
            /// nothing.
            /// </summary>
            internal void Mouse(string p_what, int p_x, int p_y)
            {
                MouseEventArgs args = new MouseEventArgs(MouseButtons.Left, 1, p_x, p_y, 0);
                if (p_what == "down") OnMouseDown(args);
                if (p_what == "move") OnMouseMove(args);
                if (p_what == "up") OnMouseUp(args);
                if (p_what == "double") OnMouseDoubleClick(args);
            }
        }

        /// <summary>
        /// Dialog buttons are found by control name, for example "btn1".
        /// </summary>
        private static RoButton Button(Form p_form, string p_name) => (RoButton)p_form.Controls[p_name];

        [Fact]
        public void InfoBox_returns_the_result_of_the_clicked_button()
        {
            // btn2 carries the second result, No, and btn1 the first, Yes.
            Ui.WhenShown<MessageForm>(f => Button(f, "btn2").PerformClick());
            Assert.Equal(DialogResult.No, InfoBox.Display("Go on?", "Question", "Yes", DialogResult.Yes, "No", DialogResult.No));
            Ui.WhenShown<MessageForm>(f => Button(f, "btn1").PerformClick());
            Assert.Equal(DialogResult.Yes, InfoBox.Display("Go on?", "Question", "Yes", DialogResult.Yes, "No", DialogResult.No));
        }

        [Theory]
        [InlineData("Yes", DialogResult.Yes)]
        [InlineData("cancel", DialogResult.Cancel)]
        [InlineData("Whatever", DialogResult.OK)]
        public void A_single_button_gives_the_result_its_text_names(string p_text, DialogResult p_expected)
        {
            // A lone button's result comes from its text, ignoring case. "cancel" gives Cancel,
            // and text no result is named after gives OK.
            Ui.WhenShown<MessageForm>(f => Button(f, "btn1").PerformClick());
            Assert.Equal(p_expected, InfoBox.Display("Message", "Title", p_text));
        }

        [Fact]
        public void A_timeout_closes_the_dialog_with_its_default_button()
        {
            DateTime start = DateTime.Now;
            // A 300 ms timeout must close the dialog with OK after at least about 250 ms. Pumping
            // afterwards lets the closing messages run before the next test.
            Assert.Equal(DialogResult.OK, InfoBox.Display("Closing soon", "Timeout", 300));
            Assert.InRange((DateTime.Now - start).TotalMilliseconds, 250, 5000);
            Ui.Pump(500);
        }

        [Fact]
        public void Two_and_three_buttons_are_shown_side_by_side()
        {
            // The last argument picks the accept button: 1 makes btn1 the accept button and 3
            // makes btn3. The buttons must sit 10 px apart, and the pair must be centered within 2
            // px.
            using (MessageForm two = new MessageForm("Message", "Title", "Yes", DialogResult.Yes, "No", DialogResult.No, 1))
            {
                two.Show();
                RoButton b1 = Button(two, "btn1"), b2 = Button(two, "btn2");
                Assert.True(b2.Visible);
                Assert.False(Button(two, "btn3").Visible);
                Assert.Equal(10, b2.Left - b1.Right);
                Assert.InRange((b1.Left + b2.Right) / 2, two.Width / 2 - 2, two.Width / 2 + 2);
                Assert.Same(b1, two.AcceptButton);
            }
            using (MessageForm three = new MessageForm("Message", "Title", "Yes", "No", "Cancel", 3))
            {
                three.Show();
                RoButton b1 = Button(three, "btn1"), b2 = Button(three, "btn2"), b3 = Button(three, "btn3");
                Assert.True(b3.Visible);
                Assert.InRange(b2.Left - b1.Right, 9, 11);
                Assert.InRange(b3.Left - b2.Right, 9, 11);
                // This constructor takes three texts and no results; the third button must still
                // carry Cancel.
                Assert.Equal(DialogResult.Cancel, b3.DialogResult);
                Assert.Same(b3, three.AcceptButton);
            }
        }

        [Fact]
        public void The_copy_button_puts_the_message_on_the_clipboard()
        {
            using (MessageForm form = new MessageForm("Copy me", "Title"))
            {
                form.Show();
                ((Button)form.Controls["btnCopy"]).PerformClick();
                Assert.Equal("Copy me", Clipboard.GetText());
            }
        }

        [Fact]
        public void ErrorMessage_shows_title_code_position_and_details()
        {
            // Title and text are read inside the callback, while the modal dialog is still open.
            string title = null, text = null;
            Ui.WhenShown<MessageForm>(f =>
            {
                title = f.TitlebarText;
                text = f.Controls["txbMessage"].Text;
                Button(f, "btn1").PerformClick();
            });
            ErrorMessage.Show("Cannot save", "Disk full", "abc12", "Stack trace");
            // The title is the caption followed by the code in parentheses.
            Assert.Equal("Cannot save (abc12)", title);
            Assert.Contains("Disk full", text);
            Assert.Contains("Stack trace", text);
        }

        [Fact]
        public void A_MessageForm_paints_its_title_bar()
        {
            using (MessageForm form = new MessageForm("Message", "Title"))
            {
                form.Show();
                Bitmap shot = Ui.Draw(form);
                // Pixel (Width - 10, 10), near the top right corner, must show the title bar
                // color.
                Assert.Equal(Color.FromArgb(200, 225, 230).ToArgb(), shot.GetPixel(form.Width - 10, 10).ToArgb());
            }
        }

        [Fact]
        public void A_Note_closes_itself_when_its_time_is_up()
        {
            IntPtr handle = Note.Display("Short note", 300);
            Assert.IsType<Note>(Control.FromHandle(handle));
            // Pumping messages for 1000 ms gives the 300 ms note time to close itself.
            Ui.Pump(1000);
            Assert.Null(Control.FromHandle(handle));
        }

        [Fact]
        public void CloseNote_closes_the_note_behind_a_handle()
        {
            IntPtr first = Note.Display("First", 20000);
            IntPtr second = Note.Display("Second", 20000);
            // Closing by handle must close only that note. The call without a handle then closed
            // the first one.
            Note.CloseNote(second);
            Assert.Null(Control.FromHandle(second));
            Assert.NotNull(Control.FromHandle(first));
            Note.CloseNote();
            Assert.Null(Control.FromHandle(first));
        }

        [Fact]
        public void RoForm_collapses_on_a_title_bar_double_click_and_is_dragged_by_it()
        {
            using (TestForm form = new TestForm { TitlebarHeight = 20, CollapsedHeight = 20, Size = new Size(200, 120), MinimumSize = new Size(200, 100), Location = new Point(100, 100) })
            {
                form.Show();
                // A double click at y 60 is below the 20 px title bar and must change nothing.
                // Each double click at y 5 switches between CollapsedHeight 20 and the full 120.
                form.Mouse("double", 10, 60);
                Assert.Equal(120, form.Height);
                form.Mouse("double", 10, 5);
                Assert.Equal(20, form.Height);
                form.Mouse("double", 10, 5);
                Assert.Equal(120, form.Height);

                // Pressing at (10, 5) and moving to (40, 25) drags by (30, 20), taking the form
                // from (100, 100) to (130, 120). A press at y 60 is below the bar and must not
                // drag.
                form.Mouse("down", 10, 5);
                form.Mouse("move", 40, 25);
                form.Mouse("up", 40, 25);
                Assert.Equal(new Point(130, 120), form.Location);
                form.Mouse("down", 10, 60);
                form.Mouse("move", 40, 90);
                Assert.Equal(new Point(130, 120), form.Location);
            }
        }
    }
}
