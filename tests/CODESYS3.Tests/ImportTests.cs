/*
 * Drives the CODESYS3 tag import dialog against XML files in the build output's Data folder, then
 * checks what ends up in the tag file and in the two logs: tags, scopes, data types with their
 * members, and the log lines. Most tests create a CODESYS3_TagImportForm and call Initialize with
 * a tag file. Inside Modal.Run they call Analyze and then Import, because Import acts on the
 * result of the analysis. The logs and the file are read only after Modal.Run returns. Private
 * controls are reached by field name through Host.Field, so renaming a field in the import control
 * breaks these tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.TagData.Control;
using BradeVel.BaseClasses.EditDriver.TagData.Form;
using BradeVel.Drivers.CODESYS3.TagData;
using BradeVel.Drivers.CODESYS3.TagData.Form;
using Xunit;

namespace BradeVel.Drivers.CODESYS3.Tests
{
    /// <summary>Import of a symbol configuration XML into a tag file (Data/*.xml).</summary>
    public class ImportTests
    {
        /// <summary>
        /// Data files are looked up beside the test assembly, so every file named in these tests
        /// must be copied to a Data folder in the build output.
        /// </summary>
        private static string DataPath(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);
        }

        /// <summary>Runs the action from the dialog's own message loop, so that the dialogs it opens get answered too.</summary>
        private static Action<System.Windows.Forms.Form> Later(Action<System.Windows.Forms.Form> action)
        {
            // The returned handler itself returns at once; the action runs when the form's thread
            // processes the queued call.
            return f => f.BeginInvoke((Action)(() => action(f)));
        }

        private static void Click(System.Windows.Forms.Control owner, string button)
        {
            Host.Field<Button>(owner, button).PerformClick();
        }

        private static void Analyze(TagImportControl control, string name)
        {
            // Analyze takes the import file from this text box rather than from a parameter, so
            // the path has to be set before Analyze is called.
            Host.Field<TextBox>(control, "_SelectImportFilePath").Text = DataPath(name);
            control.Analyze();
        }

        /// <summary>Analyses and imports a data file into the tag file as the driver's import dialog does; the analysis and import logs.</summary>
        private static ImportLog[] Import(TagFile file, string name)
        {
            using (CODESYS3_TagImportForm form = new CODESYS3_TagImportForm())
            {
                form.Initialize(null, null, file, Host.DriverID);
                // Analyze and Import run inside Modal.Run so that any message box they raise is
                // answered instead of blocking the test.
                Modal.Run(() => { Analyze(form.ImportControl, name); form.ImportControl.Import(); });
                // Both logs are read before the form is disposed. Index 0 is the analysis log and
                // index 1 the import log, and the tests below rely on that order.
                return new[] { Host.Field<ImportLog>(form.ImportControl, "_AnalyzeLog"), Host.Field<ImportLog>(form.ImportControl, "_ImportLog") };
            }
        }

        private static CODESYS3_TagFile NewFile(DriverTagData tagData, ushort model)
        {
            // Creating the file through the tag data helper gives it the driver's own file type.
            // SetTagFile then registers it in that tag data, which lets another file in the same
            // tag data refer to it by model, as the init-model test does.
            CODESYS3_TagFile file = (CODESYS3_TagFile)tagData.NewTagFileHelper();
            file.Model = model;
            tagData.SetTagFile(file);
            return file;
        }

        private static IEnumerable<string> Rows(TagListViewControl view, TAGLISTVIEW_PAGE_INFO.KIND kind)
        {
            // Each row becomes its first columns joined by '|': two columns on the data type page
            // and four on the other pages. For example, a tag row reads
            // "nCount|INT|Application$GVL|Read" (name, type, scope, then the access shown in the
            // fourth column).
            return view.GetTreeListView(kind).Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).Take(kind == TAGLISTVIEW_PAGE_INFO.KIND.DATATYPE_PAGE ? 2 : 4)));
        }

        private static string Members(TagFile file, string type)
        {
            // Members are joined as name:type in member list order, so an expected string such as
            // "nA:INT,nB:INT" checks the order of members as well as the members themselves.
            return string.Join(",", file.GetDataType(type).MemberList.Cast<TagInfo>().Select(m => m.Name + ":" + m.TypeName));
        }

        [Fact]
        public void ImportInNewTagDataOfTheNodePanelListsTheFileAndOkSavesIt()
        {
            Host host = new Host();
            // Setting the node address is enough for the panel to accept the save once the import
            // has put a tag file into the tag data.
            host.Settings["[node],NodeAddr"] = "PLC1";
            DriverControl panel = host.Open("MachineLANControl");
            SelectTagControl select = Host.Field<SelectTagControl>(panel, "_SelectTagControl");
            TagMainInfoControl info = null;
            // Modal.Run gets one handler for each dialog, in the order the dialogs open. NewClick
            // opens the main info dialog, and that dialog's import button opens the import dialog.
            Modal.Run(() => Host.Call(select, "NewClick", select, EventArgs.Empty),
                Later(main =>
                {
                    // info is kept so that the list views can still be read after both dialogs
                    // have closed.
                    info = ((TagMainInfoForm)main).MainInfoControl;
                    // This click blocks in the import dialog's own message loop until that dialog
                    // closes with OK, so the main dialog's OK is pressed only after the import has
                    // finished.
                    Click(info, "_ImportButton");
                    ((Button)main.AcceptButton).PerformClick();
                }),
                Later(import =>
                {
                    TagImportControl control = ((TagImportForm)import).ImportControl;
                    Analyze(control, "Symbols.xml");
                    control.Import();
                    ((Button)import.AcceptButton).PerformClick();
                }));

            // Tags keep the order of the data file; each expected row is name, type, scope and
            // access.
            Assert.Equal(new[]
            {
                "bRun|BOOL|Application$GVL|Read/Write", "nCount|INT|Application$GVL|Read",
                "stMotor|ST_MOTOR|Application$PLC_PRG|Write", "aMotors|ARRAY__0__3__OF_ST_MOTOR|Application$PLC_PRG|None",
            }, Rows(info.TagListView, TAGLISTVIEW_PAGE_INFO.KIND.TAG_PAGE));
            // Scope rows are sorted before they are compared, so the test does not depend on the
            // order of the list.
            Assert.Equal(new[] { "Application$GVL", "Application$PLC_PRG" }, Rows(info.TagListView, TAGLISTVIEW_PAGE_INFO.KIND.SCOPE_PAGE).OrderBy(s => s));
            Assert.Equal(new[] { "ARRAY__0__3__OF_ST_MOTOR|ARRAY", "E_MODE|ENUM", "SR_PERCENT|SUBRANGE", "STRING_20|STRING", "ST_MOTOR|STRUCTURE" },
                Rows(info.TagListView, TAGLISTVIEW_PAGE_INFO.KIND.DATATYPE_PAGE));

            // DoDataExchange(true) saves the panel and returns 0 when the save is accepted. The
            // stored bytes are then loaded into a fresh DriverTagData so the test checks what was
            // actually persisted, not what the dialog held.
            Assert.Equal(0u, panel.DoDataExchange(true));
            byte[] data = host.TagManager.GetTagData(Host.DriverID);
            DriverTagData saved = host.Driver.NewDriverTagDataHelper();
            saved.Load(ref data, 0, (uint)data.Length);
            TagFile file = saved.TagFiles.Cast<TagFile>().Single();
            Assert.Equal(new[] { "bRun", "nCount", "stMotor", "aMotors" }, file.Tags.Cast<TagInfo>().Select(t => t.Name));
            Assert.Equal("bOn:BOOL,nSpeed:UINT,eMode:E_MODE,nLoad:SR_PERCENT,sName:STRING_20", Members(file, "ST_MOTOR"));
            Assert.Equal(160u, file.GetDataType("STRING_20").DataSize);
        }

        [Theory]
        [InlineData("Symbols.txt", 5u)]
        [InlineData("NotSymbols.xml", 6u)]
        public void FileThatIsNoSymbolConfigurationIsRefusedAndTheDialogStaysUsable(string name, uint fatal)
        {
            using (CODESYS3_TagImportForm form = new CODESYS3_TagImportForm())
            {
                form.Initialize(null, null, new CODESYS3_TagFile(true), Host.DriverID);
                List<string> texts = Modal.Run(() => Analyze(form.ImportControl, name));
                // Each file fails with its own fatal code in the analysis log, and the single
                // message box must contain the error string for that code.
                Assert.Equal(fatal, Host.Field<ImportLog>(form.ImportControl, "_AnalyzeLog").FatalError);
                Assert.Contains(TagDef.GetErrorString(fatal, ""), Assert.Single(texts));
                Assert.False(Host.Field<Button>(form.ImportControl, "_ImportButton").Enabled);

                // A valid file analysed in the same dialog enables Import again, so a failed
                // analysis leaves nothing behind that blocks the next one.
                Modal.Run(() => Analyze(form.ImportControl, "Symbols.xml"));
                Assert.True(Host.Field<Button>(form.ImportControl, "_ImportButton").Enabled);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ImportWritesTheLogFileWhenAskedAndSaysWhetherItCould(bool writable)
        {
            // In the unwritable case the log path is the temp directory itself, which cannot be
            // opened as a file. GetTempFileName instead creates an empty file that can be written.
            string path = writable ? Path.GetTempFileName() : Path.GetTempPath();
            using (CODESYS3_TagImportForm form = new CODESYS3_TagImportForm())
            {
                form.Initialize(null, null, new CODESYS3_TagFile(true), Host.DriverID);
                Host.Field<CheckBox>(form.ImportControl, "_UseLogFile").Checked = true;
                Host.Field<TextBox>(form.ImportControl, "_SelectLogFilePath").Text = path;
                List<string> texts = Modal.Run(() => { Analyze(form.ImportControl, "Symbols.xml"); form.ImportControl.Import(); });
                // texts[1] is the second message shown, the one after Import. It either reports
                // that the log was written or names the path that failed.
                Assert.Contains(writable ? TagDef.GetString("MSG_OUT_PUT_LOG_IMPORT") : string.Format(TagDef.GetString("MSG_ERROR_OUT_PUT_LOG"), path), texts[1]);
            }
            // Only the writable case has a log file to inspect and delete; its lines are
            // tab-separated level, kind, name and text.
            if (!writable) return;
            Assert.Contains("Info\tTag\taMotors\tImported.", File.ReadAllText(path));
            File.Delete(path);
        }

        [Fact]
        public void TypeListedBeforeItsBaseTypesIsResolvedWithItsTags()
        {
            TagFile file = new CODESYS3_TagFile(true);
            // LateBase.xml lists the array before ST_PAIR. The array's base type must still
            // resolve, and the tag must still be imported with scope Main and Info2 0.
            Import(file, "LateBase.xml");
            Assert.Equal("ST_PAIR", file.GetDataType("ARRAY__1__2__OF_ST_PAIR").SubInfo.BaseTypeName);
            Assert.Equal("nA:INT,nB:INT", Members(file, "ST_PAIR"));
            TagInfo tag = file.Tags.Cast<TagInfo>().Single();
            Assert.Equal(new object[] { "aPairs", "Main", (ushort)0 }, new object[] { tag.Name, tag.ScopeName, tag.Info2 });
        }

        [Fact]
        public void MemberOfAnUnknownTypeIsDroppedWithItsLogLineAndTheStructureKept()
        {
            TagFile file = new CODESYS3_TagFile(true);
            ImportLog[] logs = Import(file, "UnknownMember.xml");
            // The member of unknown type is reported in the analysis log (logs[0]) under its
            // qualified name ST_VALVE.xLink. The structure survives with only its other member,
            // and the tag using it is still imported.
            Assert.Contains("Error\tDatatype\tST_VALVE.xLink\t" + CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_DT_UNKNOWN), logs[0][ImportLog.DataKind.Datatype].Lines);
            Assert.Equal("nPos:INT", Members(file, "ST_VALVE"));
            Assert.Equal("stValve", ((TagInfo)file.Tags[0]).Name);
        }

        [Fact]
        public void UnknownElementsAndSelfClosingScopesLeaveWhatFollowsInPlace()
        {
            TagFile file = new CODESYS3_TagFile(true);
            // The extra elements and the empty scope in Layout.xml must not shift what follows
            // them: there is one tag, and only the scope that holds it is kept.
            Import(file, "Layout.xml");
            TagInfo tag = file.Tags.Cast<TagInfo>().Single();
            Assert.Equal(new[] { "nA", "Application$GVL" }, new[] { tag.Name, tag.ScopeName });
            Assert.Equal(new[] { "Application$GVL" }, file.ScopeInfos.Cast<ScopeInfo>().Select(s => s.Name));
        }

        [Fact]
        public void TypesWaitingOnLaterTypesAndAliasesAreResolvedWithTheirMembers()
        {
            TagFile file = new CODESYS3_TagFile(true);
            // Pointer and reference types whose target appears later in the file both resolve to
            // ST_NODE, and the structures they wait on still receive all of their members.
            Import(file, "PendingTypes.xml");
            Assert.Equal("ST_NODE", file.GetDataType("POINTER_TO_ST_NODE").SubInfo.BaseTypeName);
            Assert.Equal("ST_NODE", file.GetDataType("ST_NODE_REF").SubInfo.BaseTypeName);
            Assert.Equal("nA:INT,nSpeed:UINT", Members(file, "ST_NODE"));
            Assert.Equal("nA:INT,nB:INT", Members(file, "ST_PAIR"));
            Assert.Equal(new[] { "pNode", "rNode", "stPair" }, file.Tags.Cast<TagInfo>().Select(t => t.Name));
        }

        [Fact]
        public void InvalidIecNamesAreRefusedByTheTagFile()
        {
            TagFile file = new CODESYS3_TagFile(true);
            // Index 1 selects the import log, because it is the tag file that rejects these names
            // when they are added, not the analysis.
            ImportLog log = Import(file, "BadNames.xml")[1];
            string invalid = TagDef.GetErrorString(9, "");
            Assert.Equal(new[] { "Error\tDatatype\t9LIVES\t" + invalid }, log[ImportLog.DataKind.Datatype].Lines);
            Assert.Contains("Error\tScopeInfos\tMain$Sub__Prog\t" + invalid, log[ImportLog.DataKind.ScopeInfos].Lines);
            // Rejected tags count as errors: n__Bad and nLost give ErrorCount 2, and nGood alone
            // gives SuccessCount 1.
            Assert.Equal(new[] { "Error\tTag\tn__Bad\t" + invalid, "Info\tTag\tnGood\tImported.", "Error\tTag\tnLost\t" + TagDef.GetErrorString(33, "") },
                log[ImportLog.DataKind.Tag].Lines);
            Assert.Equal(new[] { 1, 2 }, new[] { log[ImportLog.DataKind.Tag].SuccessCount, log[ImportLog.DataKind.Tag].ErrorCount });
            // The only data type in the file was refused, so the file ends up with no data types.
            Assert.Empty(file.DataTypes);
        }

        [Fact]
        public void ImportTakesTheSpellingOfScopesTagsAndMembersOfTheInitModelFile()
        {
            DriverTagData tagData = new Host().Driver.NewDriverTagDataHelper();
            // The init file (model 1) holds the same names as Symbols.xml but in different letter
            // case. AddScopeInfo, AddTagInfo and AddTagDataType fill it directly, without an
            // import.
            CODESYS3_TagFile init = NewFile(tagData, 1);
            init.AddScopeInfo(new ScopeInfo(true) { Name = "application$gvl" }, false);
            init.AddTagInfo(new TagInfo(true) { Name = "BRUN", TypeName = "BOOL", ScopeName = "application$gvl" });
            TagDataType motor = init.NewTagDataTypeHelper();
            motor.Name = "st_motor";
            motor.Type = (uint)TagDataType.TypeID.STRUCTURE;
            motor.SubInfo = motor.CreateSubInfo(TagDataType.TypeID.STRUCTURE);
            motor.MemberList.Add(new TagInfo(true) { Name = "BON", TypeName = "BOOL" });
            // AddTagDataType returns 0 on success; the check makes a setup failure show here
            // rather than as an import mismatch.
            Assert.Equal(0u, init.AddTagDataType(motor, null, false));

            CODESYS3_TagFile file = NewFile(tagData, 2);
            // With init model 1 set on the model 2 file, the import takes the init file's spelling
            // for names found there. For example, bRun becomes BRUN and bOn becomes BON, while
            // nSpeed, which is absent from the init file, keeps the data file's spelling.
            file.CODESYS3_SetInitModel(1);
            Import(file, "Symbols.xml");
            TagInfo run = file.Tags.Cast<TagInfo>().First();
            Assert.Equal(new[] { "BRUN", "application$gvl" }, new[] { run.Name, run.ScopeName });
            Assert.StartsWith("BON:BOOL,nSpeed", Members(file, "ST_MOTOR"));
        }
    }
}
