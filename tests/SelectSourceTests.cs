using System.Reflection;
using TSScan3UI;
using TWUIFramework.Controls;
using Xunit;

namespace Tests
{
    public class SelectSourceTests
    {
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private static TSScan3SelectSource Show(string defaultSource)
        {
            var dialog = new TSScan3SelectSource { SourceList = new[] { "Scanner A", "Scanner B", "Scanner C" }, DefaultSource = defaultSource };
            dialog.Show();
            return dialog;
        }

        [Fact]
        public void ListsSourcesWithTheDefaultSelectedAndOkGivesTheSelectedRow()
        {
            TSScan3SelectSource dialog = Show("Scanner B");
            var list = Field<TwListBox>(dialog, "scannerListBox");

            Assert.Equal(new[] { "Scanner A", "Scanner B", "Scanner C" }, list.Items);
            Assert.Equal(1, list.SelectedIndex);
            list.SelectedIndex = 2;
            Field<TwButton>(dialog, "okButton").PerformClick();

            Assert.Equal(2, dialog.SelectedSourceIndex);
            Assert.False(dialog.Visible);
        }

        [Fact]
        public void CancelLeavesNoChoice()
        {
            TSScan3SelectSource dialog = Show("Scanner B");

            Field<TwButton>(dialog, "cancelButton").PerformClick();

            Assert.Equal(-1, dialog.SelectedSourceIndex);
            Assert.False(dialog.Visible);
        }

        [Fact]
        public void DefaultSourceNotInTheListSelectsNothing()
        {
            TSScan3SelectSource dialog = Show("Scanner Z");

            Assert.Equal(-1, Field<TwListBox>(dialog, "scannerListBox").SelectedIndex);
            dialog.Close();
        }
    }
}
