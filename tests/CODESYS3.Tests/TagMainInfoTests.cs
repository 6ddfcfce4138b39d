/*
 * Tests the CODESYS3 tag main info dialog and the driver's checks on names and types. NewTagFile
 * builds a small tag file that is opened in a shown CODESYS3_TagMainInfoForm. The private handlers
 * DeleteTagInfo and EditDataType are then invoked by name, and the tag, data type and scope pages
 * are read back together with the file itself. The theories call the validation methods directly:
 * IEC name rules, the UTF-8 name length limit, structure member checks, scope and tag checks, and
 * the ranges of unsigned subrange base types. Each test builds its own file, so changes made in
 * one test never reach another.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.TagData.Control;
using BradeVel.Drivers.CODESYS3.TagData;
using BradeVel.Drivers.CODESYS3.TagData.Form;
using Xunit;
using DefTypeID = BradeVel.BaseClasses.EditDriver.Def.TypeID;
using NameType = BradeVel.Drivers.CODESYS3.TagData.CODESYS3Def.TagNameTypes;
using TypeID = BradeVel.BaseClasses.EditDriver.TagData.TagDataType.TypeID;

namespace BradeVel.Drivers.CODESYS3.Tests
{
    public class TagMainInfoTests
    {
        /// <summary>
        /// Scopes App and Other; structure ST_A (tag a in App), structure ST_B (tags b1, b2 in Other),
        /// array ARR of INT [0..9] (no tag).
        /// </summary>
        private static CODESYS3_TagFile NewTagFile()
        {
            // ScopeIndex on the tags below is the scope's position in the order added: App is 0
            // and Other is 1.
            CODESYS3_TagFile file = new CODESYS3_TagFile(false) { Name = "Tags", Model = 1 };
            file.AddScopeInfo(new ScopeInfo(false) { Name = "App" }, false);
            file.AddScopeInfo(new ScopeInfo(false) { Name = "Other" }, false);
            foreach (string name in new[] { "ST_A", "ST_B" })
            {
                TagDataType structure = NewType(file, name, TypeID.STRUCTURE);
                ((StructureInfo)structure.SubInfo).MemberList.Add(new TagInfo(false) { Name = "x", TypeName = "INT" });
                // A return value of 0 from AddTagDataType means the type was added; a nonzero code
                // would fail the setup here.
                Assert.Equal(0u, file.AddTagDataType(structure, null, false));
            }
            TagDataType array = NewType(file, "ARR", TypeID.ARRAY);
            array.SubInfo.BaseTypeName = "INT";
            ((ArrayInfo)array.SubInfo).DimensionList.Add(new ArrayInfo.DimensionInfo { LowerBound = 0, UpperBound = 9 });
            Assert.Equal(0u, file.AddTagDataType(array, null, false));
            file.AddTagInfo(new TagInfo(false) { Name = "a", TypeName = "ST_A", ScopeName = "App", ScopeIndex = 0 });
            file.AddTagInfo(new TagInfo(false) { Name = "b1", TypeName = "ST_B", ScopeName = "Other", ScopeIndex = 1 });
            file.AddTagInfo(new TagInfo(false) { Name = "b2", TypeName = "ST_B", ScopeName = "Other", ScopeIndex = 1 });
            return file;
        }

        private static TagDataType NewType(TagFile file, string name, TypeID id)
        {
            TagDataType type = file.NewTagDataTypeHelper();
            type.Name = name;
            type.Type = (uint)id;
            type.SubInfo = type.CreateSubInfo(id);
            return type;
        }

        /// <summary>The driver's tag main info dialog on the file, as the driver's tag selector opens it.</summary>
        private static TagMainInfoControl Open(TagFile file)
        {
            Host host = new Host();
            CODESYS3_TagMainInfoForm form = new CODESYS3_TagMainInfoForm();
            // The dialog gets fresh, empty driver tag data and works directly on the file that is
            // passed in.
            form.Initialize(host.Driver, host.Driver.NewDriverTagDataHelper(), file);
            form.Show();
            return form.MainInfoControl;
        }

        /// <summary>The first column of each row of a page.</summary>
        private static string[] Rows(TagMainInfoControl control, TAGLISTVIEW_PAGE_INFO.KIND page)
        {
            return control.TagListView.GetTreeListView(page).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        private static TagInfo Tag(TagFile file, string name)
        {
            return file.Tags.Cast<TagInfo>().Single(t => t.Name == name);
        }

        [Fact]
        public void DeletingTheOnlyTagOfATypeRemovesItsTypeAndScope()
        {
            CODESYS3_TagFile file = NewTagFile();
            TagMainInfoControl control = Open(file);

            // Tag a is the only user of ST_A and the only tag in App, so both are removed. ARR
            // stays even though no tag uses it. Other moves to position 0, so b1's ScopeIndex
            // changes from 1 to 0.
            Assert.True((bool)Host.Call(control, "DeleteTagInfo", Tag(file, "a")));

            Assert.Equal(new[] { "b1", "b2" }, Rows(control, TAGLISTVIEW_PAGE_INFO.KIND.TAG_PAGE));
            Assert.Equal(new[] { "ARR", "ST_B" }, Rows(control, TAGLISTVIEW_PAGE_INFO.KIND.DATATYPE_PAGE));
            Assert.Equal(new[] { "Other" }, Rows(control, TAGLISTVIEW_PAGE_INFO.KIND.SCOPE_PAGE));
            Assert.False(file.ContainsDataType("ST_A"));
            Assert.Equal(0, Tag(file, "b1").ScopeIndex);
        }

        [Fact]
        public void DeletingATagWhoseTypeAndScopeAreStillUsedKeepsThem()
        {
            CODESYS3_TagFile file = NewTagFile();
            TagMainInfoControl control = Open(file);

            // b2 still uses ST_B and scope Other, so removing b1 removes only the tag.
            Assert.True((bool)Host.Call(control, "DeleteTagInfo", Tag(file, "b1")));

            Assert.Equal(new[] { "a", "b2" }, Rows(control, TAGLISTVIEW_PAGE_INFO.KIND.TAG_PAGE));
            Assert.Equal(new[] { "ARR", "ST_A", "ST_B" }, Rows(control, TAGLISTVIEW_PAGE_INFO.KIND.DATATYPE_PAGE));
            Assert.Equal(new[] { "App", "Other" }, Rows(control, TAGLISTVIEW_PAGE_INFO.KIND.SCOPE_PAGE));
        }

        /// <summary>Selects ARR, opens the driver's editor on it, sets its bounds and presses OK.</summary>
        private static List<string> EditArray(TagMainInfoControl control, string lower, string upper, out bool edited)
        {
            control.TagListView.SelectPage(TAGLISTVIEW_PAGE_INFO.KIND.DATATYPE_PAGE);
            // ARR is the first row of the data type page, as the expected rows in the tests above
            // show.
            control.TagListView.GetTreeListView(TAGLISTVIEW_PAGE_INFO.KIND.DATATYPE_PAGE).Items[0].Selected = true;
            bool result = false;
            // The handler fills row 0 of the bounds grid with the lower and upper bound and
            // presses OK. The result is true only when the edit is applied.
            List<string> texts = Modal.Run(() => result = (bool)Host.Call(control, "EditDataType"), f => f.BeginInvoke((MethodInvoker)delegate
            {
                DataGridView grid = (DataGridView)f.Controls.Find("dgvArrayScale", true)[0];
                grid.Rows[0].Cells[0].Value = lower;
                grid.Rows[0].Cells[1].Value = upper;
                ((Button)f.Controls.Find("_OKButton", true)[0]).PerformClick();
                // If OK is refused the dialog stays open, so it is closed here to let EditDataType
                // return.
                if (f.DialogResult != DialogResult.OK) f.Close();
            }));
            edited = result;
            return texts;
        }

        [Fact]
        public void EditingAnArraysBoundsShowsTheNewBounds()
        {
            CODESYS3_TagFile file = NewTagFile();
            TagMainInfoControl control = Open(file);

            bool edited;
            // A successful edit shows exactly one message box.
            Assert.Single(EditArray(control, "-5", "5", out edited));

            Assert.True(edited);
            TagDataType type = file.GetDataType("ARR");
            Assert.IsType<CODESYS3_TagDataType>(type);
            Assert.IsType<CODESYS3_ArrayInfo>(type.SubInfo);
            // The edited type is now a driver type with a driver array info, and the selected
            // row's Tag refers to that same object.
            ListViewItem row = control.TagListView.SeletedDataTypeInfo()[0];
            Assert.Same(type, row.Tag);
            Assert.Equal("[-5..5] OF INT", row.SubItems[2].Text);
        }

        [Fact]
        public void AnUpperBoundPastInt32IsRefusedAndTheTypeKept()
        {
            CODESYS3_TagFile file = NewTagFile();
            TagMainInfoControl control = Open(file);
            TagDataType before = file.GetDataType("ARR");

            bool edited;
            // 2147483648 is one more than int.MaxValue.
            List<string> texts = EditArray(control, "0", "2147483648", out edited);

            Assert.False(edited);
            Assert.Equal(2, texts.Count);
            Assert.Contains(TagDef.GetErrorString(30u, ""), texts[1]);
            // The refused edit leaves the original type object in the file with its upper bound
            // still 9, and the row still shows the old bounds.
            Assert.Same(before, file.GetDataType("ARR"));
            Assert.Equal(9L, ((ArrayInfo.DimensionInfo)((ArrayInfo)before.SubInfo).DimensionList[0]).UpperBound);
            Assert.Equal("[0..9] OF INT", control.TagListView.GetTreeListView(TAGLISTVIEW_PAGE_INFO.KIND.DATATYPE_PAGE).Items[0].SubItems[2].Text);
        }

        [Theory]
        [InlineData("Motor_1", NameType.NAME_TAG, false, true)]
        [InlineData("1Motor", NameType.NAME_TAG, false, false)]
        [InlineData("Motor__1", NameType.NAME_TAG, false, false)]
        [InlineData("Motor__1", NameType.NAME_DATATYPE, false, true)]
        [InlineData("App$1", NameType.NAME_SCOPE, false, true)]
        [InlineData("App$1", NameType.NAME_TAG, false, false)]
        [InlineData("Motor.1", NameType.NAME_TAG, true, false)]
        [InlineData("Mötor", NameType.NAME_TAG, false, false)]
        [InlineData("Mötor", NameType.NAME_TAG, true, true)]
        [InlineData("", NameType.NAME_TAG, true, false)]
        public void IecNames(string name, NameType type, bool unicode, bool valid)
        {
            // From these cases: a leading digit or a double underscore fails for tags, but a
            // double underscore passes for data types. A "$" passes only for scopes, and a dot
            // fails. Non-ASCII letters pass only when the unicode flag is set, and the empty name
            // fails.
            Assert.Equal(valid, CODESYS3Def.IsValidIECNames(name, 255, type, unicode));
        }

        [Theory]
        [InlineData("abcd", true)]
        [InlineData("abcde", false)]
        [InlineData("ööx", false)]
        [InlineData("öö", true)]
        public void IecNameLengthCountsUtf8Bytes(string name, bool valid)
        {
            // The limit of 4 counts UTF-8 bytes, not characters. "öö" is 4 bytes and passes, while
            // "ööx" and "abcde" are 5 bytes each and fail.
            Assert.Equal(valid, CODESYS3Def.IsValidIECNames(name, 4, NameType.NAME_TAG, true));
        }

        [Theory]
        [InlineData(27u)]
        [InlineData(28u, "x", "x")]
        [InlineData(29u, "x", "1y")]
        [InlineData(0u, "x", "y")]
        public void StructureChecksItsMembers(uint code, params string[] members)
        {
            CODESYS3_StructureInfo info = new CODESYS3_StructureInfo(false);
            foreach (string name in members) info.MemberList.Add(new TagInfo(false) { Name = name, TypeName = "INT" });
            TagInfo errorMember;
            // A structure with no members gives 27. A repeated name gives 28 and an invalid name
            // gives 29, and in both cases the second member is reported. A valid pair gives 0 and
            // no member.
            Assert.Equal(code, info.IsValid(out errorMember));
            Assert.Equal(code == 28u || code == 29u ? info.MemberList[1] : null, errorMember);
        }

        [Theory]
        [InlineData("App", false, 8u)]
        [InlineData("App", true, 0u)]
        [InlineData("", false, 9u)]
        [InlineData("My App", false, 9u)]
        [InlineData("Ok$", false, 0u)]
        public void ScopeChecks(string name, bool overWrite, uint code)
        {
            // App already exists in NewTagFile, so it fails with 8 unless overwrite is allowed.
            // Empty names and names containing a space give 9, while a trailing "$" is accepted.
            Assert.Equal(code, NewTagFile().IsValidScopeInfo(new ScopeInfo(false) { Name = name }, overWrite));
        }

        [Theory]
        [InlineData("a", 0, false, 8u)]
        [InlineData("a", 0, true, 0u)]
        [InlineData("c__d", 0, false, 9u)]
        [InlineData("c", 2, false, 33u)]
        [InlineData("c", 1, false, 0u)]
        public void TagChecks(string name, int scopeIndex, bool overWrite, uint code)
        {
            TagInfo tag = new TagInfo(false) { Name = name, TypeName = "INT", ScopeIndex = (ushort)scopeIndex };
            // The file has two scopes, so scopeIndex 2 gives 33 while index 1 (Other) passes; "a"
            // already exists, and "c__d" fails on the name.
            Assert.Equal(code, NewTagFile().IsValidTagInfo(tag, overWrite));
        }

        [Theory]
        [InlineData(DefTypeID.Byte_, "255")]
        [InlineData(DefTypeID.Word_, "65535")]
        [InlineData(DefTypeID.DWord_, "4294967295")]
        [InlineData(DefTypeID.LWord_, "18446744073709551615")]
        public void UnsignedSubRangesRunFromZeroToTheTypesMaximum(DefTypeID id, string max)
        {
            decimal low, high;
            CODESYS3_SubRangeInfo info = new CODESYS3_SubRangeInfo(false);
            Assert.True(info.IsSupportSubrangeBaseDataType(id));
            Assert.True(info.GetRange(id, out low, out high));
            Assert.Equal(0m, low);
            // The maximum is parsed as a decimal because LWord's maximum does not fit in a long;
            // low must be exactly 0 for each unsigned base type.
            Assert.Equal(decimal.Parse(max), high);
        }
    }
}
