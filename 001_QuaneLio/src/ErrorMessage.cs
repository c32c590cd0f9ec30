using System.Windows.Forms;

namespace QuaneLio
{
    /// <summary>
    /// Shows an error modally: the title and the code position in the title bar, the message, and
    /// the details under it when given.
    /// </summary>
    public static class ErrorMessage
    {
        public static DialogResult Show(string p_title, string p_message, string p_codePosition)
        {
            return Show(p_title, p_message, p_codePosition, "");
        }

        public static DialogResult Show(string p_title, string p_message, string p_codePosition, string p_details)
        {
            string text = string.IsNullOrEmpty(p_details) ? p_message : p_message + "\n\n" + p_details;
            using (MessageForm form = new MessageForm(text, p_title + " (" + p_codePosition + ")"))
            {
                return form.ShowDialog();
            }
        }
    }
}
