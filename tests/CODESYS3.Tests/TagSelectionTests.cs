/*
 * Tests for the CODESYS3 driver's tag selection and the node model it saves. NewTagFile builds a
 * tag file through the tag file API and registers it in a DriverTagData, and Store saves such
 * files into a Host's tag store. The tests open the "MachineLANControlEnc" panel on that host,
 * drive its tag selection control and dialogs through Modal.Run, and check the three-digit
 * "[node],model" setting written by DoDataExchange(true). A further test saves tag data and loads
 * it back through the driver.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.Drivers.CODESYS3.TagData;
using Xunit;

namespace BradeVel.Drivers.CODESYS3.Tests
{
    public class TagSelectionTests
    {
        /// <summary>A tag file made through the tag file API: scopes, an INT_PAIR structure and "scope.name:TYPE" tags.</summary>
        internal static TagFile NewTagFile(DriverTagData tagData, ushort model, string name, string[] scopes, params string[] tags)
        {
            TagFile file = tagData.NewTagFileHelper();
            file.Model = model;
            file.Name = name;
            // Each AddScopeInfo call must return 0, so duplicate or rejected scope names fail the
            // test here rather than later.
            foreach (string scope in scopes) Assert.Equal(0u, file.AddScopeInfo(new ScopeInfo(true) { Name = scope }, false));
            foreach (string member in new[] { "INT", "REAL" })
            {
                TagDataType pair = file.NewTagDataTypeHelper();
                pair.Name = member + "_PAIR";
                pair.Type = (uint)TagDataType.TypeID.STRUCTURE;
                pair.SubInfo = pair.CreateSubInfo(TagDataType.TypeID.STRUCTURE);
                pair.MemberList.Add(new TagInfo(true) { Name = "a", TypeName = member });
                Assert.Equal(0u, file.AddTagDataType(pair, null, false));
            }
            foreach (string tag in tags)
            {
                // "PLC_PRG.Count:INT" splits into three parts and is scoped to PLC_PRG, while
                // "Pairs:INT_PAIR" gives two parts and gets an empty scope with index 0. The name
                // is always the second-to-last part and the type the last.
                string[] parts = tag.Split('.', ':');
                bool scoped = parts.Length == 3;
                file.AddTagInfo(new TagInfo(true) { ScopeName = scoped ? parts[0] : "", ScopeIndex = (ushort)(scoped ? file.GetScopeIndex(parts[0]) : 0), Name = parts[parts.Length - 2], TypeName = parts[parts.Length - 1] });
            }
            Assert.True(tagData.SetTagFile(file));
            return file;
        }

        /// <summary>Puts the tag data in the host's tag store as the driver saves it.</summary>
        internal static void Store(Host host, params TagFile[] files)
        {
            DriverTagData tagData = host.Driver.NewDriverTagDataHelper();
            foreach (TagFile file in files) tagData.SetTagFile(file);
            // The bytes from Save are stored under Host.DriverID, the same key the panel uses when
            // it reads tag data.
            host.TagManager.SetTagData(Host.DriverID, tagData.Save());
        }

        /// <summary>
        /// AcceptButton must be a Button, or the cast throws.
        /// </summary>
        private static void ClickOk(Form dialog)
        {
            ((Button)dialog.AcceptButton).PerformClick();
        }

        [Theory]
        [InlineData(0, 1)]
        [InlineData(1, 0x81)]
        public void NewOnTheNodePanelAddsTheFirstFreeModelAndOkSavesIt(int wordOrder, int model)
        {
            Host host = new Host();
            host.Settings["[node],NodeAddr"] = "PLC1";
            DriverControl panel = host.Open("MachineLANControlEnc");
            Host.Field<ComboBox>(panel, "_cbDWOrd").SelectedIndex = wordOrder;
            SelectTagControl select = Host.Field<SelectTagControl>(panel, "_SelectTagControl");
            ListBox list = Host.Field<ListBox>(select, "_SelectedTagDataList");
            Action newClick = () => Host.Call(select, "NewClick", select, EventArgs.Empty);

            // Exactly one dialog must appear, and confirming it must mark the control as changed.
            Assert.Single(Modal.Run(newClick, ClickOk));
            Assert.NotEqual(0, select.GetChangeStatus());
            Modal.Run(newClick, ClickOk);
            // The third dialog is closed without OK, so only two tag files exist and the second
            // stays selected.
            Modal.Run(newClick, f => f.Close());
            Assert.Equal(new object[] { "TagData1", "TagData2" }, list.Items.Cast<object>());
            Assert.Equal("TagData2", select.SelectTagName);
            // The expected model is one past the first model the case expects: 2 for word order 0
            // and 0x82 for word order 1.
            Assert.Equal(model + 1, select.GetSelectedTagModel());

            panel.NotifyUsingAddressName("PLC1", new[] { new AddressInformation { AddressName = "x", Model = (ushort)(model | 0x100) } });
            Assert.Equal(0u, panel.DoDataExchange(true));
            // For word order 1 this is 0x82 | 0x100 = 386, written as "386"; for word order 0 it
            // is "258".
            Assert.Equal(string.Format("{0:000}", (model + 1) | 0x100), host.Settings["[node],model"]);

            // A fresh panel must show the same list and selection, which proves the choice was
            // saved, and it must report no change.
            SelectTagControl again = Host.Field<SelectTagControl>(host.Open("MachineLANControlEnc"), "_SelectTagControl");
            Assert.Equal(new object[] { "TagData1", "TagData2" }, Host.Field<ListBox>(again, "_SelectedTagDataList").Items.Cast<object>());
            Assert.Equal("TagData2", again.SelectTagName);
            Assert.Equal(0, again.GetChangeStatus());
        }

        [Fact]
        public void DriverTagDataLoadsWhatWasSavedWithModelMask127()
        {
            DriverTagData saved = new DriverTagData(Host.DriverID, true, (IDriverProperty)null);
            NewTagFile(saved, 0x81, "Line", new[] { "PLC_PRG" }, "PLC_PRG.Count:INT", "Pairs:INT_PAIR");
            byte[] data = saved.Save();
            // The unmasked object stores the file under 0x81, so a lookup by 0x101 returns null.
            Assert.Null(saved.GetTagFile(0x101));

            DriverTagData loaded = new Host().Driver.NewDriverTagDataHelper();
            Assert.Equal(0u, loaded.Load(ref data, 0, (uint)data.Length));
            // With mask 127, 0x101 and 0x81 both reduce to 1, so the loaded object finds the file.
            Assert.Equal(127, Host.Field<int>(loaded, "_ModelMasking"));
            TagFile file = Assert.IsType<CODESYS3_TagFile>(loaded.GetTagFile(0x101));
            Assert.Equal(new object[] { (ushort)0x81, "Line", "PLC_PRG" }, new object[] { file.Model, file.Name, ((ScopeInfo)file.ScopeInfos[0]).Name });
            Assert.Equal(new[] { "Count", "Pairs" }, file.Tags.Cast<TagInfo>().Select(t => t.Name));
            // The tags are also sorted by type: INT goes to the 16-bit list and the INT_PAIR
            // structure to the user-defined list.
            Assert.Equal("Count", ((TagInfo)file.Tag16BitType[0]).Name);
            Assert.Equal("Pairs", ((TagInfo)file.TagUdefType[0]).Name);
            // The data type key is lower case even though the type was added as "INT_PAIR".
            Assert.Equal("INT", ((TagInfo)((TagDataType)file.DataTypes["int_pair"]).MemberList[0]).TypeName);
        }

        /// <summary>
        /// Word order 1 adds 0x80 to the expected model. 0x100 appears with no tags, DINT or
        /// REAL_PAIR, and is absent for INT, WORD or INT_PAIR, e.g. 0x80 | 1 = 129 for WORD.
        /// </summary>
        [Theory]
        [InlineData(0, null, "257")]
        [InlineData(1, null, "385")]
        [InlineData(0, "INT", "001")]
        [InlineData(1, "WORD", "129")]
        [InlineData(0, "DINT", "257")]
        [InlineData(0, "INT_PAIR", "001")]
        [InlineData(1, "REAL_PAIR", "385")]
        public void SavedModelCarriesWordOrderAndNoSystemDeviceBits(int wordOrder, string tagType, string model)
        {
            Host host = new Host();
            // The stored file has model 1 and at most one unscoped tag "t" of the given type.
            Store(host, NewTagFile(host.Driver.NewDriverTagDataHelper(), 1, "Line", new string[0], tagType == null ? new string[0] : new[] { "t:" + tagType }));
            host.Settings["[node],NodeAddr"] = "PLC1";
            host.Settings["[node],model"] = "1";
            DriverControl panel = host.Open("MachineLANControlEnc");
            Host.Field<ComboBox>(panel, "_cbDWOrd").SelectedIndex = wordOrder;
            Assert.Equal(0u, panel.DoDataExchange(true));
            Assert.Equal(model, host.Settings["[node],model"]);
        }
    }
}
