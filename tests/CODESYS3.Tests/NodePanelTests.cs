/*
 * Exercises the CODESYS3 node panels MachineLANControl and MachineLANControlEnc through a Host.
 * Each save is a call to DoDataExchange(true), which either writes the node into host.Settings or
 * shows one message box and returns uint.MaxValue. The tests establish the order of the refusals:
 * no tag file first, then no node address, then missing user credentials. They also check the
 * saved keys, how a panel opened afterwards on the same host loads them back, and what the summary
 * shows. No save passes without a tag file in the host's tag store, which HostWithTagFile
 * provides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using BradeVel.Drivers.CODESYS3.TagData;
using Xunit;

namespace BradeVel.Drivers.CODESYS3.Tests
{
    public class NodePanelTests
    {
        /// <summary>
        /// Expected messages are read from the driver's own resource set, so the tests follow the
        /// resource text instead of repeating it.
        /// </summary>
        private static readonly ResourceManager Strings = new ResourceManager("BradeVel.Drivers.CODESYS3.String", typeof(DriverProperty).Assembly);

        /// <summary>A host whose tag store holds tag file "Tags" of model 1, selected by the node's model.</summary>
        private static Host HostWithTagFile()
        {
            Host host = new Host();
            CODESYS3_DriverTagData tagData = (CODESYS3_DriverTagData)host.Driver.NewDriverTagDataHelper();
            tagData.SetTagFile(new CODESYS3_TagFile(true) { Model = 1, Name = "Tags" });
            // The tag data is stored as the bytes from Save, the same form the panel reads back
            // from the tag manager.
            host.TagManager.SetTagData(Host.DriverID, tagData.Save());
            // The model is the only setting before any save, which is why the refused saves assert
            // a single settings value.
            host.Settings["[node],model"] = "257";
            return host;
        }

        private static T Get<T>(DriverControl panel, string name) where T : Control
        {
            // Find searches nested controls as well; indexing with [0] throws when no control has
            // the name.
            return (T)panel.Controls.Find(name, true)[0];
        }

        /// <summary>Saves, answering the message box; asserts it is refused with the message, titled as the panel's dialog.</summary>
        private static void AssertRefused(DriverControl panel, string message)
        {
            // result starts at 0, so the equality check proves that the save really returned
            // uint.MaxValue; Modal.Ok answers the message box.
            uint result = 0;
            List<string> texts = Modal.Run(() => result = panel.DoDataExchange(true), Modal.Ok);
            Assert.Equal(uint.MaxValue, result);
            Assert.Single(texts);
            // The text is expected to begin with the caption "Node" and a line break, followed by
            // the message.
            Assert.StartsWith("Node\n", texts[0]);
            Assert.Contains(message, texts[0]);
        }

        /// <summary>Fills the node as TCP 127.0.0.1:11740, gateway off, second word order.</summary>
        private static void FillTcpNode(DriverControl panel)
        {
            Get<CheckBox>(panel, "_chkUseTCP").Checked = true;
            Get<IPControl>(panel, "_ipNodeIPAddress").Text = "127.0.0.1";
            Get<NumericUpDown>(panel, "_udNodePortNo").Value = 11740;
            Get<CheckBox>(panel, "_chkUseGateway").Checked = false;
            // Index 1 is the second word order entry, which is saved as "1".
            Get<ComboBox>(panel, "_cbDWOrd").SelectedIndex = 1;
        }

        private static void AssertTcpNodeSaved(Host host)
        {
            Assert.Equal("1", host.Settings["[node],UseTcp"]);
            Assert.Equal("127.0.0.1", host.Settings["[node],NodeIpAddress"]);
            Assert.Equal("11740", host.Settings["[node],NodePortNo"]);
            Assert.Equal("0", host.Settings["[node],UseGateway"]);
            Assert.Equal("1", host.Settings["[node],DWOrd"]);
            // VarListOptimization and the model are written even though FillTcpNode does not touch
            // them. The model saved is 385, not the 257 that was loaded, so this value depends on
            // the fields filled above.
            Assert.Equal("0", host.Settings["[node],VarListOptimization"]);
            Assert.Equal("385", host.Settings["[node],model"]);
        }

        /// <summary>The summary line of a key: the title the panel registered, then the value.</summary>
        private static string Line(DriverControl panel, string key, string value)
        {
            // m_TitleTbl maps each settings key to the title that the panel registered, and each
            // summary line is expected to read "title: value".
            return Host.Field<Hashtable>(panel, "m_TitleTbl")["[node]," + key] + ": " + value;
        }

        private static void AssertTcpNodeLoaded(DriverControl panel)
        {
            Assert.True(Get<CheckBox>(panel, "_chkUseTCP").Checked);
            // With TCP on, the node address box is disabled and the IP address box is enabled.
            Assert.False(Get<TextBox>(panel, "_txtBoxNodeAddress").Enabled);
            Assert.True(Get<IPControl>(panel, "_ipNodeIPAddress").Enabled);
            Assert.Equal("127.0.0.1", Get<IPControl>(panel, "_ipNodeIPAddress").Text);
            Assert.Equal(11740M, Get<NumericUpDown>(panel, "_udNodePortNo").Value);
            Assert.False(Get<IPControl>(panel, "_ipGWIPAddress").Enabled);
            Assert.Equal(1, Get<ComboBox>(panel, "_cbDWOrd").SelectedIndex);
        }

        [Fact]
        public void MachineLANControlRefusesEachCheckThenSavesTheNodeAndLoadsItBack()
        {
            Host bare = new Host();
            DriverControl untagged = bare.Open("MachineLANControl");
            Get<TextBox>(untagged, "_txtBoxNodeAddress").Text = "PLC1";
            // A host with no tag data is refused even though an address is given, so the tag file
            // check comes before the address check.
            AssertRefused(untagged, CODESYS3Def.GetString("MSG_ERROR_TAGFILE_EMPTY"));

            Host host = HostWithTagFile();
            DriverControl panel = host.Open("MachineLANControl");
            AssertRefused(panel, Strings.GetString("ValidNodeNameAddressRequired"));
            // The single value is still the model written by HostWithTagFile, so a refused save
            // writes no settings.
            Assert.Single(host.Settings.Values);

            FillTcpNode(panel);
            Get<CheckBox>(panel, "_chkUseUserManagement").Checked = true;
            // Turning on user management with both the user and the password left empty makes the
            // save fail on credentials.
            AssertRefused(panel, Strings.GetString("ValidUserNamePasswordRequired"));
            Assert.Single(host.Settings.Values);

            // A password alone is accepted here. The user is then saved as a single space and
            // loads back as an empty text box.
            Get<TextBox>(panel, "_txtBoxPassword").Text = "secret";
            Assert.Equal(0u, panel.DoDataExchange(true));
            AssertTcpNodeSaved(host);
            Assert.Equal(" ", host.Settings["[node],User"]);
            Assert.Equal("secret", host.Settings["[node],Password"]);

            DriverControl loaded = host.Open("MachineLANControl");
            AssertTcpNodeLoaded(loaded);
            Assert.True(Get<CheckBox>(loaded, "_chkUseUserManagement").Checked);
            Assert.Equal("", Get<TextBox>(loaded, "_txtBoxUser").Text);
            Assert.Equal("secret", Get<TextBox>(loaded, "_txtBoxPassword").Text);
            string summary = (string)loaded.GetSummary();
            Assert.Contains(Line(loaded, "NodeIpAddress", "127.0.0.1"), summary);
            Assert.Contains(Line(loaded, "NodePortNo", "11740"), summary);
            // The summary lists the address and port but never the password.
            Assert.DoesNotContain("secret", summary);
        }

        [Fact]
        public void MachineLANControlEncRefusesEachCheckThenSavesTheNodeAndLoadsItBack()
        {
            Host bare = new Host();
            DriverControl untagged = bare.Open("MachineLANControlEnc");
            Get<TextBox>(untagged, "_txtBoxNodeAddress").Text = "PLC1";
            AssertRefused(untagged, CODESYS3Def.GetString("MSG_ERROR_TAGFILE_EMPTY"));

            Host host = HostWithTagFile();
            DriverControl panel = host.Open("MachineLANControlEnc");
            AssertRefused(panel, Strings.GetString("ValidNodeNameAddressRequired"));
            Assert.Single(host.Settings.Values);

            FillTcpNode(panel);
            CODESYS3_SelectPWControl login = Get<CODESYS3_SelectPWControl>(panel, "_SelectPWControl");
            // Setting bUsePW enables the name box; the save is refused again until both a name and
            // a password are given.
            login.bUsePW = true;
            Assert.True(login.textBoxName.Enabled);
            AssertRefused(panel, Strings.GetString("ValidUserNamePasswordRequired"));
            Assert.Single(host.Settings.Values);

            login.textBoxName.Text = "admin";
            // strRawPassWord is set directly, where the plain panel uses a text box.
            login.strRawPassWord = "secret";
            Assert.Equal(0u, panel.DoDataExchange(true));
            AssertTcpNodeSaved(host);
            Assert.Equal("admin", host.Settings["[node],User"]);
            string stored = (string)host.Settings["[node],Password"];
            // The stored password differs from the raw text. After reloading,
            // textBoxEncryptPassWord shows that stored form and strRawPassWord gives back the raw
            // text.
            Assert.DoesNotContain("secret", stored);

            DriverControl loaded = host.Open("MachineLANControlEnc");
            AssertTcpNodeLoaded(loaded);
            login = Get<CODESYS3_SelectPWControl>(loaded, "_SelectPWControl");
            Assert.True(login.bUsePW);
            Assert.Equal("admin", login.textBoxName.Text);
            Assert.Equal(stored, login.textBoxEncryptPassWord.Text);
            Assert.Equal("secret", login.strRawPassWord);
            string summary = (string)loaded.GetSummary();
            Assert.Contains(Line(loaded, "User", "admin"), summary);
            Assert.Contains(Line(loaded, "NodeIpAddress", "127.0.0.1"), summary);
            Assert.DoesNotContain(stored, summary);
        }

        [Theory]
        [InlineData("MachineLANControl")]
        [InlineData("MachineLANControlEnc")]
        public void DefaultButtonPutsTheHostDefaultsBackAndKeepsTheLoadedModel(string panelName)
        {
            Host host = HostWithTagFile();
            // The loaded model differs from the default "001", so the test can tell which of the
            // two the panel keeps after the reset.
            host.Settings["[node],model"] = "385";
            host.Settings["[node],NodeAddr"] = "PLC1";
            host.Settings.Defaults["[node],NodeAddr"] = "DefaultPLC";
            host.Settings.Defaults["[node],model"] = "001";
            DriverControl panel = host.Open(panelName);
            // No DWOrd key is stored, yet the word order shows index 1 after loading; the defaults
            // later set it back to 0.
            Assert.Equal(1, Get<ComboBox>(panel, "_cbDWOrd").SelectedIndex);

            // The panel's private click handler is invoked by name with a null sender.
            Host.Call(panel, "DefaultButtonClick", null, EventArgs.Empty);
            Assert.Equal("DefaultPLC", Get<TextBox>(panel, "_txtBoxNodeAddress").Text);
            Assert.Equal(0, Get<ComboBox>(panel, "_cbDWOrd").SelectedIndex);
            // The node address and word order take the defaults, but _InitModel keeps the loaded
            // 385.
            Assert.Equal((ushort)385, Host.Field<ushort>(panel, "_InitModel"));
        }
    }
}
