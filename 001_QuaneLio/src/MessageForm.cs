using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.Versioning;
using System.Windows.Forms;

namespace QuaneLio
{
    /// <summary>
    /// A special <see cref="Form"/> that can be used to show user messages.
    /// </summary>
    /// 
    [SupportedOSPlatform("windows7.0")]

    public partial class MessageForm : RoForm
    {
        #region declarations

        private bool mouseDown;
        private Point lastMouseLocation;
        private int buttonRowWidth = 1;

        #endregion declarations

        #region Constructors

        /// <summary>
        /// constructs a Message with no content (default width/height))
        /// </summary>
        public MessageForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// constructs a Message
        /// </summary>
        /// <param name="p_message">the message to show inside the Message for</param>
        public MessageForm(string p_message)
        {
            InitializeComponent();
            // setButtons must run before prepareText, because prepareText sizes the form from
            // buttonRowWidth, which setButtonPositions sets. Otherwise it is still 1.
            setButtons("OK", DialogResult.OK);
            prepareText(p_message);
        }

        /// <summary>
        /// constructs a Message
        /// </summary>
        /// <param name="p_message">the message to show inside the MessageForm</param>
        /// <param name="p_title">The title of the MessageForm</param>
        public MessageForm(string p_message, string p_title)
        {
            InitializeComponent();
            TitlebarText = p_title;
            setButtons("OK", DialogResult.OK);
            prepareText(p_message);
        }

        /// <summary>
        /// constructs a Message
        /// </summary>
        /// <param name="p_message">the message to show inside the MessageForm</param>
        /// <param name="p_title">The title of the MessageForm</param>
        /// <param name="p_location">The position to place the MessageForm on screen</param>
        public MessageForm(string p_message, string p_title, Point p_location)
        {
            InitializeComponent();
            // Manual is required for Location to be used instead of the designer's CenterParent.
            StartPosition = FormStartPosition.Manual;
            Location = p_location;

            TitlebarText = p_title;
            setButtons("OK", DialogResult.OK);
            prepareText(p_message);
        }

        /// <summary>
        /// constructs a Message
        /// </summary>
        /// <param name="p_message">the message to show inside the MessageForm</param>
        /// <param name="p_title">The title of the MessageForm</param>
        /// <param name="p_timeout">The time in ms the MessageForm should stay. 0 to Stay permanent</param>
        public MessageForm(string p_message, string p_title, int p_timeout)
        {
            InitializeComponent();
            TitlebarText = p_title;
            setButtons("OK", DialogResult.OK);
            prepareText(p_message);
            // A timeout of 0 or less leaves the timer stopped, so the form stays until a button is
            // clicked.
            if (p_timeout > 0)
            {
                tmrTimeout.Interval = p_timeout;
                tmrTimeout.Start();
            }
        }

        /// <summary>
        /// constructs a Message
        /// </summary>
        /// <param name="p_message">the message to show inside the MessageForm</param>
        /// <param name="p_title">The title of the MessageForm</param>
        /// <param name="p_location">The position to place the MessageForm on screen</param>
        /// <param name="p_timeout">The time in ms the MessageForm should stay. 0 to Stay permanent</param>
        public MessageForm(string p_message, string p_title, Point p_location, int p_timeout)
        {
            InitializeComponent();

            StartPosition = FormStartPosition.Manual;
            Location = p_location;

            TitlebarText = p_title;
            setButtons("OK", DialogResult.OK);
            prepareText(p_message);
            if (p_timeout > 0)
            {
                tmrTimeout.Interval = p_timeout;
                tmrTimeout.Start();
            }
        }


        /// <summary>
        /// constructs a Message using a template form
        /// </summary>
        /// <param name="p_message">the message to show inside the MessageForm</param>
        /// <param name="p_title">The title of the MessageForm</param>
        /// <param name="p_buttonText">The text of the button</param>
        public MessageForm(string p_message, string p_title, string p_buttonText)
        {
            InitializeComponent();
            TitlebarText = p_title;
            setButtons(p_buttonText, guessDialogresult(p_buttonText));
            prepareText(p_message);
        }

        /// <summary>
        /// constructs a Message using a template form
        /// </summary>
        /// <param name="p_message">the message to show inside the MessageForm</param>
        /// <param name="p_title">The title of the MessageForm</param>
        /// <param name="p_buttonText">The text of the button</param>
        /// <param name="p_dialogResult">the returnvalue sent when the button is clicked</param>
        public MessageForm(string p_message, string p_title, string p_buttonText, DialogResult p_dialogResult)
        {
            InitializeComponent();
            TitlebarText = p_title;
            setButtons(p_buttonText, p_dialogResult);
            prepareText(p_message);
        }

        /// <summary>
        /// constructs a Message using a template form
        /// </summary>
        /// <param name="p_message">the message to show inside the MessageForm</param>
        /// <param name="p_title">The title of the MessageForm</param>
        /// <param name="p_button1Text">the text of the 1st button</param>
        /// <param name="p_button2Text">the text of the 2nd button</param>
        /// <param name="p_defaultButton">the default button</param>
        public MessageForm(string p_message, string p_title, string p_button1Text, string p_button2Text, int p_defaultButton)

        {
            InitializeComponent();
            TitlebarText = p_title;
            setButtons(p_button1Text, guessDialogresult(p_button1Text), p_button2Text, guessDialogresult(p_button2Text), p_defaultButton);
            prepareText(p_message);

        }

        /// <summary>
        /// constructs a Message using a template form
        /// </summary>
        /// <param name="p_message">the message to show inside the MessageForm</param>
        /// <param name="p_title">The title of the MessageForm</param>
        /// <param name="p_button1Text">the text of the 1st button</param>
        /// <param name="p_button2Text">the text of the 2nd button</param>
        /// <param name="p_defaultButton">the default button</param>
        public MessageForm(string p_message, string p_title, string p_button1Text, string p_button2Text, int p_defaultButton, int p_timeout)
        {
            InitializeComponent();
            TitlebarText = p_title;
            setButtons(p_button1Text, guessDialogresult(p_button1Text), p_button2Text, guessDialogresult(p_button2Text), p_defaultButton);
            prepareText(p_message);
            if (p_timeout > 0)
            {
                tmrTimeout.Interval = p_timeout;
                tmrTimeout.Start();
            }
        }


        /// <summary>
        /// constructs a Message using a template form
        /// </summary>
        /// <param name="p_message">the message to show inside the MessageForm</param>
        /// <param name="p_title">The title of the MessageForm</param>
        /// <param name="p_button1Text">the text of the 1st button</param>
        /// <param name="p_button1Result">the DialogResult for the 1st button</param>
        /// <param name="p_button2Text">the text of the 2nd button</param>
        /// <param name="p_button2Result">the DialogResult for the 2nd button</param>
        /// <param name="p_defaultButton">the default button</param>
        public MessageForm(string p_message, string p_title, string p_button1Text, DialogResult p_button1Result, string p_button2Text, DialogResult p_button2Result, int p_defaultButton)

        {
            InitializeComponent();
            TitlebarText = p_title;
            setButtons(p_button1Text, p_button1Result, p_button2Text, p_button2Result, p_defaultButton);
            prepareText(p_message);
        }

        /// <summary>
        /// constructs a Message using a template form
        /// </summary>
        /// <param name="p_message">the message to show inside the MessageForm</param>
        /// <param name="p_title">The title of the MessageForm</param>
        /// <param name="p_button1Text">the text of the 1st button</param>
        /// <param name="p_button1Result">the DialogResult for the 1st button</param>
        /// <param name="p_button2Text">the text of the 2nd button</param>
        /// <param name="p_button2Result">the DialogResult for the 2nd button</param>
        /// <param name="p_defaultButton">the default button</param>
        public MessageForm(string p_message, string p_title, string p_button1Text, DialogResult p_button1Result, string p_button2Text, DialogResult p_button2Result, int p_defaultButton, Point p_location)

        {
            InitializeComponent();

            StartPosition = FormStartPosition.Manual;
            Location = p_location;

            TitlebarText = p_title;
            setButtons(p_button1Text, p_button1Result, p_button2Text, p_button2Result, p_defaultButton);
            prepareText(p_message);
        }

        /// <summary>
        /// constructs a Message using a template form
        /// </summary>
        /// <param name="p_message">the message to show inside the MessageForm</param>
        /// <param name="p_title">The title of the MessageForm</param>
        /// <param name="p_button1Text">the text of the 1st button</param>
        /// <param name="p_button2Text">the text of the 2nd button</param>
        /// <param name="p_button3Text">the text of the 3rd button</param>
        /// <param name="p_defaultButton">the default button</param>
        public MessageForm(string p_message, string p_title, string p_button1Text, string p_button2Text, string p_button3Text, int p_defaultButton)

        {
            InitializeComponent();
            TitlebarText = p_title;
            setButtons(p_button1Text, guessDialogresult(p_button1Text), p_button2Text, guessDialogresult(p_button2Text), p_button3Text, guessDialogresult(p_button3Text), p_defaultButton);
            prepareText(p_message);
        }


        /// <summary>
        /// constructs a Message using a template form
        /// </summary>
        /// <param name="p_message">the message to show inside the MessageForm</param>
        /// <param name="p_title">The title of the MessageForm</param>
        /// <param name="p_button1Text">the text of the 1st button</param>
        /// <param name="p_button1Result">the DialogResult for the 1st button</param>
        /// <param name="p_button2Text">the text of the 2nd button</param>
        /// <param name="p_button2Result">the DialogResult for the 2nd button</param>
        /// <param name="p_button3Text">the text of the 3rd button</param>
        /// <param name="p_button3Result">the DialogResult for the 3nd button</param>
        /// <param name="p_defaultButton">the default button</param>
        public MessageForm(string p_message, string p_title, string p_button1Text, DialogResult p_button1Result, string p_button2Text, DialogResult p_button2Result, string p_button3Text, DialogResult p_button3Result, int p_defaultButton)

        {
            InitializeComponent();
            TitlebarText = p_title;
            TitlebarText = p_title;
            setButtons(p_button1Text, p_button1Result, p_button2Text, p_button2Result, p_button3Text, p_button3Result, p_defaultButton);
            prepareText(p_message);

        }

        #endregion constructors

        #region Methods

        private void setButtons(string p_button1Text, DialogResult p_button1Result)
        {
            btn1.Text = p_button1Text;
            btn1.DialogResult = p_button1Result;
            setButtonPositions(1);
            setDefaultButton(1);

        }

        private void setButtons(string p_button1Text, DialogResult p_button1Result, string p_button2Text, DialogResult p_button2Result, int p_defaultButton)

        {
            btn1.Text = p_button1Text;
            btn1.DialogResult = p_button1Result;
            btn2.Text = p_button2Text;
            btn2.DialogResult = p_button2Result;
            setButtonPositions(2);
            setDefaultButton(p_defaultButton);
        }

        private void setButtons(string p_button1Text, DialogResult p_button1Result, string p_button2Text, DialogResult p_button2Result, string p_button3Text, DialogResult p_button3Result, int p_defaultButton)

        {
            btn1.Text = p_button1Text;
            btn1.DialogResult = p_button1Result;
            btn2.Text = p_button2Text;
            btn2.DialogResult = p_button2Result;
            btn3.Text = p_button3Text;
            btn3.DialogResult = p_button3Result;
            setButtonPositions(3);
            setDefaultButton(p_defaultButton);
        }

        /// <summary>
        /// Positions are computed from the Width before prepareText resizes the form. The buttons
        /// are anchored only to the bottom, so WinForms moves them by half of each later width
        /// change and the row stays centered.
        /// </summary>
        private void setButtonPositions(int p_numerOfButtons)
        {
            int delta = 10;

            switch (p_numerOfButtons)
            {
                // Counts other than 1 to 3 change neither positions nor buttonRowWidth.
                default:
                    break;
                case 1:

                    buttonRowWidth = btn1.Width;
                    // With Width 200 and a 60-pixel button, Left = 100 - 30 = 70.
                    btn1.Left = Width / 2 - btn1.Width / 2;
                    // With a single button, Escape triggers that same button.
                    CancelButton = btn1;
                    break;
                case 2:
                    buttonRowWidth = btn1.Width + delta + btn2.Width;
                    // A gap of delta is split evenly around the center. With Width 200 and
                    // 60-pixel buttons, btn1.Left = 100 - 60 - 5 = 35 and btn2.Left = 105.
                    btn1.Left = Width / 2 - btn1.Width - (delta / 2);
                    btn2.Left = Width / 2 + (delta / 2);
                    // btn2 and btn3 are hidden in the designer, so each count must make its own
                    // extra buttons visible.
                    btn2.Visible = true;
                    break;
                case 3:
                    // The row holds two gaps. With Width 200 and 60-pixel buttons: btn1.Left = 100
                    // - 60 - 10 - 30 + 20 = 20, btn2.Left = 100 - 30 + 20 = 90, and btn3.Left =
                    // 100 + 30 + 10 + 20 = 160.
                    buttonRowWidth = btn1.Width + (2 * delta) + (btn2.Width) + btn3.Width;
                    btn1.Left = Width / 2 - btn1.Width - delta - (btn2.Width / 2)+20;
                    btn2.Left = Width / 2 - (btn2.Width / 2)+20;
                    btn3.Left = Width / 2 + (btn2.Width / 2) + delta+20;
                    btn2.Visible = true;
                    btn3.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// AcceptButton makes Enter press this button. Values outside 1 to 3 leave no AcceptButton,
        /// so Enter does nothing and the timeout tick closes nothing.
        /// </summary>
        private void setDefaultButton(int p_defaultButton)
        {
            switch (p_defaultButton)
            {
                default:
                    break;
                case 1:
                    AcceptButton = btn1;
                    btn1.Focus();
                    btn1.Select();
                    btn1.Refresh();
                    break;
                case 2:
                    AcceptButton = btn2;
                    btn2.Focus();
                    btn2.Select();
                    btn2.Refresh();
                    break;
                case 3:
                    AcceptButton = btn3;
                    btn3.Focus();
                    btn3.Select();
                    btn3.Refresh();
                    break;
            }
        }

        /// <summary>
        /// Matching ignores case through ToUpper. Any unlisted text, including an empty string,
        /// maps to OK. A null text throws on ToUpper.
        /// </summary>
        private DialogResult guessDialogresult(string p_buttonText)
        {
            string sButtonText = p_buttonText.ToUpper();
            DialogResult result = DialogResult.None;
            switch (sButtonText)
            {
                case "OK":
                    result = DialogResult.OK;
                    break;
                case "YES":
                    result = DialogResult.Yes;
                    break;
                case "NO":
                    result = DialogResult.No;
                    break;
                case "CANCEL":
                    result = DialogResult.Cancel;
                    break;
                case "IGNORE":
                    result = DialogResult.Ignore;
                    break;
                case "ABORT":
                    result = DialogResult.Abort;
                    break;
                case "RETRY":
                    result = DialogResult.Retry;
                    break;
                default:
                    result = DialogResult.OK;
                    break;
            }
            return result;
        }

        private void prepareText(string p_text)
        {
            // With null text the form keeps its designer size and an empty text box. The buttons
            // are already placed by then.
            if (p_text == null)
            {
                return;
            }
            // escape linebreaks if they are not fitting the Environment
            p_text = p_text.ReplaceLineEndings();

            txbMessage.Text = p_text;
            int fontHeight = TextRenderer.MeasureText(txbMessage.Text, Font).Height;
            // Splitting on Environment.NewLine finds every break only because ReplaceLineEndings
            // has already turned all break styles into it.
            string[] lines = p_text.Split(Environment.NewLine);
            int numberOfLines = lines.Length;
            if (numberOfLines > 1)
            {
                // The form grows by one font height per line once there is more than one line. For
                // example, 3 lines at a font height of 15 add 45 pixels to the current height. The
                // form's MaximumSize of 900x600 still caps the result.
                Height = Height + (numberOfLines * txbMessage.Font.Height);
            }
            // Beyond 400 characters a vertical scroll bar is shown, since the height cannot grow
            // past the maximum size.
            if (p_text.Length > 400)
            {
                txbMessage.ScrollBars = RichTextBoxScrollBars.Vertical;
            }

            // The widest line starts at the title width, so the form is never narrowed below what
            // the title text needs (up to the 560 cap).
            int maxWidth = TextRenderer.MeasureText(TitlebarText, txbMessage.Font).Width;
            int lineWidth = 0;
            foreach (string s in lines)
            {
                lineWidth = TextRenderer.MeasureText(s, txbMessage.Font).Width;
                if (lineWidth > maxWidth)
                {
                    maxWidth = lineWidth;
                }
            }

            int formWidth = 0;
            // For example, two 60-pixel buttons give a row of 60 + 10 + 60 = 130. If the widest
            // line is 100, the form becomes 205 wide. If it is 250, the form becomes 275 wide.
            if (buttonRowWidth > maxWidth)
            {
                formWidth = buttonRowWidth + 75;
            }
            else
            {
                formWidth = maxWidth + 25;
            }
            // Width never exceeds 560 here. The form's MinimumSize raises anything below 200 back
            // to 200.
            Width = Math.Min(560, formWidth);
            // Left alignment is used only for text wider than 300 that is also wider than the
            // button row. Anything else is centered.
            if (maxWidth > 300 && maxWidth > buttonRowWidth)
            {
                txbMessage.SelectionAlignment = HorizontalAlignment.Left;
            }
            else
            {
                // SelectionAlignment only affects the selected paragraphs, so all text is selected
                // first. Deselecting afterwards leaves no highlight.
                txbMessage.SelectAll();
                txbMessage.SelectionAlignment = HorizontalAlignment.Center;
                txbMessage.DeselectAll();

            }

        }
        #endregion Methods

        #region Events

        /// <summary>
        /// Close is needed when the form is shown with Show; the button's DialogResult alone closes
        /// only a modal dialog.
        /// </summary>
        private void Btn1Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Btn2Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Btn3Click(object sender, EventArgs e)
        {
            Close();
        }


        private void TxbTitleMouseDown(object sender, MouseEventArgs e)
        {
            mouseDown = true;
            lastMouseLocation = e.Location;
        }

        private void PxbResizeMouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }

        /// <summary>
        /// centers the form only when it was created without a location parameter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void JmMessageLoad(object sender, EventArgs e)
        {
            // Load runs after the constructor. Any form whose Left is 0 at that point is centered,
            // including one given a location with an X of 0.
            if (Left == 0)
            {

                CenterToScreen();
            }
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            // This copies the text box content after line endings were normalized, not the string
            // originally passed in.
            Clipboard.SetText(txbMessage.Text);
        }

        private void MessageForm_Shown(object sender, EventArgs e)
        {
            // Select nothing in this form
            txbMessage.HideSelection = true;
        }

        /// <summary>
        /// The timeout closes through the default button, so a modal caller gets that button's
        /// DialogResult. Only btn1 or btn2 as AcceptButton are acted on here.
        /// </summary>
        private void tmrTimeout_Tick(object sender, EventArgs e)
        {
            if (AcceptButton == btn1)
            {
                btn1.PerformClick();
            }

            if (AcceptButton == btn2)
            {
                btn2.PerformClick();
            }

        }

        /// <summary>
        /// UseShellExecute must be true so the shell opens the link text with its associated
        /// handler. With the default false, Process.Start tries to run it as an executable.
        /// </summary>
        private void txbMessage_LinkClicked(object sender, LinkClickedEventArgs e) =>  Process.Start(new ProcessStartInfo(e.LinkText) { UseShellExecute = true });


        private void MessageForm_MouseEnter(object sender, EventArgs e)
        {
            Cursor = Cursors.Hand;
        }

        private void MessageForm_MouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
        }
        #endregion events
    }
}
