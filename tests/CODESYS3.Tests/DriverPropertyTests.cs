using System.Linq;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using Xunit;

namespace BradeVel.Drivers.CODESYS3.Tests
{
    /// <summary>
    /// Each test builds its own Host, so settings written by one test never reach another.
    /// </summary>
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

            // The port boxes are loaded disabled, and 200 lies outside what this panel saves. The
            // exchange still reports 0, but both stored values must stay as loaded.
            timeout.Value = 200;
            Assert.Equal(0u, panel.DoDataExchange(true));
            Assert.Equal("5", host.Settings["[lan],timeout"]);
            Assert.Equal("3", host.Settings["[lan],retry"]);

            // The summary is built from the stored settings, so it shows 5 and 3, not the 200 left
            // in the box.
            string summary = (string)host.Driver.GetPropertySummary(Host.DriverID, "[lan,summary]");
            Assert.Contains("Timeout (s): 5", summary);
            Assert.Contains("Retry: 3", summary);
        }

        [Theory]
        [InlineData("MachineLANControl")]
        [InlineData("MachineLANControlEnc")]
        public void NodePanelsAreLaidOutFromTheirResources(string panelClass)
        {
            DriverControl panel = new Host().Open(panelClass);
            // Both node panel classes use the same field names, so one theory checks the layout of
            // each.
            ComboBox order = Host.Field<ComboBox>(panel, "_cbDWOrd");
            Assert.Equal(new object[] { "High word first", "Low word first" }, order.Items.Cast<object>());
            Assert.Equal("Node name/address", Host.Field<Label>(panel, "_lblNodeAddress").Text);
        }
    }
}
