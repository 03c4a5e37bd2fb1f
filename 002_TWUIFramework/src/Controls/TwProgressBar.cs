using System.Windows.Forms;

namespace TWUIFramework.Controls
{
    public class TwProgressBar : ProgressBar
    {
    }
}
