using System.IO;
using App.IniFiles;
using Xunit;

namespace Tests
{
    public class IniFileTests
    {
        [Fact]
        public void WrittenValueReadsBack()
        {
            var ini = new IniFile(Path.Combine(Isolated.NewDirectory(), "app.ini"));

            ini.WriteValue("Scan", "Resolution", "300");

            Assert.Equal("300", ini.ReadValue("Scan", "Resolution"));
        }

        [Fact]
        public void MissingKeyOrEmptyValueGivesTheDefault()
        {
            var ini = new IniFile(Path.Combine(Isolated.NewDirectory(), "app.ini"));
            ini.WriteValue("Scan", "Empty", "");

            Assert.Equal("none", ini.ReadValue("Scan", "Empty", "none"));
            Assert.Equal("none", ini.ReadValue("Scan", "Missing", "none"));
        }
    }
}
