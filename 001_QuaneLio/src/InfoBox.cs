using System.Windows.Forms;

namespace QuaneLio
{
    /// <summary>
    /// Shows a MessageForm modally and returns the DialogResult of the button that closed it.
    /// </summary>
    public static class InfoBox
    {
        public static DialogResult Display(string p_message)
        {
            return ShowModal(new MessageForm(p_message));
        }

        public static DialogResult Display(string p_message, string p_title)
        {
            return ShowModal(new MessageForm(p_message, p_title));
        }

        /// <summary>
        /// The form closes itself after p_timeout ms through its OK button.
        /// </summary>
        public static DialogResult Display(string p_message, string p_title, int p_timeout)
        {
            return ShowModal(new MessageForm(p_message, p_title, p_timeout));
        }

        public static DialogResult Display(string p_message, string p_title, string p_buttonText)
        {
            return ShowModal(new MessageForm(p_message, p_title, p_buttonText));
        }

        public static DialogResult Display(string p_message, string p_title, string p_button1Text, DialogResult p_button1Result, string p_button2Text, DialogResult p_button2Result)
        {
            return ShowModal(new MessageForm(p_message, p_title, p_button1Text, p_button1Result, p_button2Text, p_button2Result, 1));
        }

        private static DialogResult ShowModal(MessageForm p_form)
        {
            using (p_form)
            {
                return p_form.ShowDialog();
            }
        }
    }
}
