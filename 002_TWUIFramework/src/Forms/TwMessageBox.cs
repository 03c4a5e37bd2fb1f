using System.Windows.Forms;

namespace TWUIFramework.Forms
{
    public static class TwMessageBox
    {
        /// <summary>
        /// Shows a modal message box and returns the button pressed.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
