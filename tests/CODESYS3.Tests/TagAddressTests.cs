/*
 * Checks the CODESYS3 tag address panel that each device group opens. The panel lists the tags of
 * the tag file named by the node's saved model, filters them by scope and stores the picked tag as
 * the device address. Tag files are built and stored with the TagSelectionTests helpers before the
 * panel is opened. The panel's form is shown before visibility is checked.
 */
using System.Linq;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using BradeVel.Drivers.CODESYS3.TagData.Controls.VirtualMode;
using Xunit;

namespace BradeVel.Drivers.CODESYS3.Tests
{
    public class TagAddressTests
    {
        /// <summary>A host whose node saved model 257, naming tag file 1 with these scopes and tags.</summary>
        private static Host HostWithNodeTagFile(string[] scopes, params string[] tags)
        {
            Host host = new Host();
            // Tags are passed as strings such as "PLC_PRG.Count:INT", and the file is created as
            // model 1 under the name "Line".
            TagSelectionTests.Store(host, TagSelectionTests.NewTagFile(host.Driver.NewDriverTagDataHelper(), 1, "Line", scopes, tags));
            host.Settings["[node],model"] = "257";
            return host;
        }

        private static string[] Listed(DriverControl panel)
        {
            return Host.Field<ListView>(panel, "TreeListViewObj").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        [Theory]
        [InlineData("guibitdevice")]
        [InlineData("guiworddevice")]
        [InlineData("guidsystemdevice")]
        [InlineData("guistructuredevice")]
        public void DeviceGroupListsTheNodeTagFileFilteredByScopeAndStoresThePickedTag(string group)
        {
            Host host = HostWithNodeTagFile(new[] { "PLC_PRG", "GVL" }, "PLC_PRG.Count:INT", "PLC_PRG.Flag:BOOL", "GVL.Speed:REAL");
            DriverControl panel = Assert.IsType<CODESYS3_TagAddressControl>(host.Open(group));
            using (Form dialog = panel.FindForm())
            {
                // Control.Visible reports false while the parent form is hidden, so the form must
                // be shown before the scope label and box can be checked.
                dialog.Show();
                ComboBox scope = Host.Field<ComboBox>(panel, "cmbScope");
                Assert.True(scope.Visible && Host.Field<Control>(panel, "lblScope").Visible);
                // The first item is the panel's FilterAll entry, read from the field so the test
                // does not fix its text; the scopes follow in file order.
                Assert.Equal(new object[] { Host.Field<string>(panel, "FilterAll"), "PLC_PRG", "GVL" }, scope.Items.Cast<object>());
                Assert.Equal(new[] { "PLC_PRG.Count", "PLC_PRG.Flag", "GVL.Speed" }, Listed(panel));
                ListView view = Host.Field<ListView>(panel, "TreeListViewObj");
                Assert.Equal(2, view.Columns.Count);
                // The first column is set 30 pixels wider than the second.
                Assert.Equal(view.Columns[1].Width + 30, view.Columns[0].Width);

                scope.SelectedItem = "GVL";
                // Choosing a scope refills the list with that scope's tags only.
                Assert.Equal(new[] { "GVL.Speed" }, Listed(panel));
                view.Items[0].Selected = true;
                Assert.Equal(0u, panel.DoDataExchange(true));
                // The saved address is the listed name including its scope prefix.
                Assert.Equal("GVL.Speed", host.Settings["dev,address"]);
            }
        }

        [Fact]
        public void TagFileWithoutScopesHidesTheScopeFilter()
        {
            DriverControl panel = HostWithNodeTagFile(new string[0], "Count:INT").Open("guiworddevice");
            using (Form dialog = panel.FindForm())
            {
                dialog.Show();
                Assert.False(Host.Field<Control>(panel, "lblScope").Visible);
                Assert.False(Host.Field<ComboBox>(panel, "cmbScope").Visible);
                Assert.Equal(new[] { "Count" }, Listed(panel));
            }
        }

        [Fact]
        public void ModelNamingNoTagFileGivesNoPanel()
        {
            Host host = HostWithNodeTagFile(new string[0], "Count:INT");
            host.Settings["[node],model"] = "258";
            // Changing the model to one that names no tag file makes Open return null instead of a
            // panel.
            Assert.Null(host.Open("guiworddevice"));
        }
    }
}
