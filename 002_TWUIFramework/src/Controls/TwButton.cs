using System.Windows.Forms;

namespace TWUIFramework.Controls
{
    public class TwButton : Button
    {
        /// <summary>
        /// True for the button that confirms the dialog.
        /// </summary>
        public bool ConfirmButtonStyle { get; set; }
    }
}
