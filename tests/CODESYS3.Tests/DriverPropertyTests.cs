using System.IO;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using Xunit;

namespace BradeVel.Drivers.CODESYS3.Tests
{
    public class DriverPropertyTests
    {
        [Fact]
        public void NameAndMakerComeFromTheStringTable()
        {
            Host host = new Host();
            Assert.Equal("CODESYS V3 Ethernet", host.Driver.GetPropertyName(Host.DriverID));
            Assert.Equal("CODESYS", host.Driver.GetPropertyMakerName(Host.DriverID));
        }

        [Fact]
        public void PortPanelLoadsDisabledBoxesAndSavesOnlyValuesInRange()
        {
            Host host = new Host();
            host.Settings["[lan],timeout"] = "5";
            host.Settings["[lan],retry"] = "3";
            DriverControl panel = host.Open("guiportlan");
            NumericUpDown timeout = (NumericUpDown)panel.Controls.Find("udTimeout", true)[0];
            Assert.Equal(5M, timeout.Value);
            Assert.False(timeout.Enabled);
            Assert.False(panel.Controls.Find("rdUDP", true)[0].Enabled);
            Assert.False(panel.Controls.Find("bnDefault", true)[0].Enabled);

            timeout.Value = 200;
            Assert.Equal(0u, panel.DoDataExchange(true));
            Assert.Equal("5", host.Settings["[lan],timeout"]);
            Assert.Equal("3", host.Settings["[lan],retry"]);

            string summary = (string)host.Driver.GetPropertySummary(Host.DriverID, "[lan,summary]");
            Assert.Contains("Timeout (s): 5", summary);
            Assert.Contains("Retry: 3", summary);
        }

        [Fact]
        public void ModalHelperSeesTheMessageText()
        {
            var texts = Modal.Run(() => MessageBox.Show("hello there", "cap"));
            Assert.Contains("hello there", texts[0]);
        }
    }
}
