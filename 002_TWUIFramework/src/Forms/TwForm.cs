using System.Windows.Forms;
using TWUIFramework.Controls;

namespace TWUIFramework.Forms
{
    /// <summary>
    /// Base of the framework's dialogs; a form's content goes into ContainterForm.
    /// </summary>
    public class TwForm : Form
    {
        public TwForm()
        {
            ContainterForm = new Panel();
            ContainterForm.Dock = DockStyle.Fill;
            Controls.Add(ContainterForm);
        }

        public Panel ContainterForm { get; private set; }

        public TwLanguageComponent LanguageComponent { get; set; }
    }
}
