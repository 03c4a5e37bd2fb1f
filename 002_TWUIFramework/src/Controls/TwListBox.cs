using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TWUIFramework.Controls
{
    /// <summary>
    /// A list of texts under a header line.
    /// </summary>
    public class TwListBox : UserControl
    {
        private Label header = new Label();
        private ListBox list = new ListBox();
        private bool headerVisible = true;

        public TwListBox()
        {
            header.Dock = DockStyle.Top;
            list.Dock = DockStyle.Fill;
            list.IntegralHeight = false;
            Controls.Add(list);
            Controls.Add(header);
        }

        public string HeaderName { get { return header.Text; } set { header.Text = value; } }

        public bool HeaderVisible { get { return headerVisible; } set { headerVisible = value; header.Visible = value; } }

        public bool CheckboxEnabled { get; set; }

        public Image DefaultItemIcon { get; set; }

        public string[] Items
        {
            get
            {
                return list.Items.Cast<string>().ToArray();
            }
            set
            {
                ClearAll();
                list.Items.AddRange(value);
            }
        }

        /// <summary>
        /// -1 when no row is selected.
        /// </summary>
        public int SelectedIndex { get { return list.SelectedIndex; } set { list.SelectedIndex = value; } }

        public void AddItem(string text)
        {
            list.Items.Add(text);
        }

        public void ClearAll()
        {
            list.Items.Clear();
        }

        /// <summary>
        /// -1 when no row holds the text.
        /// </summary>
        public int ItemIndexOf(string text)
        {
            return list.Items.IndexOf(text);
        }
    }
}
