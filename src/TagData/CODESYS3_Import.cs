/*
 * Reads a CODESYS 3 symbol configuration XML file and turns it into data type, tag and scope
 * lists, recording problems in an ImportLog instead of throwing. ImportTagData opens the file.
 * AnalyzeXML first counts elements on a second reader to size the progress counter, then walks the
 * file once and hands the header, type list and node list to their readers. Types or tags that
 * name a type not yet defined are parked in MissingDataTypes and TagsWithMissingDataType, and
 * DataTypeRecheck and TagRecheck settle them after the walk. Type names pass through
 * adjustTypeName, the enum mapping and, from VERSION_SP7 on, the alias chain in AliasHandler, so
 * the header version only affects lists that follow the header element.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using BradeVel.BaseClasses.EditDriver;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.TagData.Form;

namespace BradeVel.Drivers.CODESYS3.TagData
{
    /// <summary>
    /// An instance serves one import. _DataTypeKeys, _EnumTypeList and MissingDataTypes are filled
    /// while the file is read, and the recheck steps read them afterwards. ICounterOwner lets the
    /// progress dialog poll _AnalyzeCounter.
    /// </summary>
    public class CODESYS3_Import : ICounterOwner
    {
        const int VERSION_SP7 = 0x03050507;
        /// <summary>
        /// Used when the header version parses to 0. It is below VERSION_SP7, so such files take
        /// the pre-SP7 paths in DetectScope and adjustTypeNameEx.
        /// </summary>
        const int VERSION_DEFAULT = 0x03030000;
        /// <summary>
        /// AnalyzeXML creates this fresh before the main pass. Version keeps whatever
        /// CODESYS3_HeaderInfo starts with until a header element sets it.
        /// </summary>
        CODESYS3_HeaderInfo CoDeSys3HeaderInfo;

        #region Field

        TagDataProgressForm _ProgressDlg;
        string _importFilePath;
        protected Counter _AnalyzeCounter;
        /// <summary>
        /// Collects the errors, warnings and fatal error code from every step; ImportTagData
        /// returns it to the caller.
        /// </summary>
        ImportLog _importLog;

        /// <summary>
        /// Holds type names in the order they were registered. The Hashtable of types has no stable
        /// order, so UpdateDataTypes walks this list to build the output in registration order.
        /// </summary>
        ArrayList _DataTypeKeys = new ArrayList();
        /// <summary>
        /// Maps an enum type name to its base type name, so tags, structure members and arrays that
        /// use the enum get the base type instead.
        /// </summary>
        Hashtable _EnumTypeList = new Hashtable();

        /// <summary>
        /// Also serves as the alias table, mapping an IEC name to an aliased type name; it is
        /// filled as type elements are read.
        /// </summary>
        AliasHandler _AliasHandler = new AliasHandler();

        /// <summary>
        /// Types, keyed by name, that referred to a type not yet known when they were read.
        /// DataTypeRecheck tries to register them once the whole file is read; structure members
        /// whose type is still listed here afterwards are dropped.
        /// </summary>
        Hashtable MissingDataTypes = new Hashtable();
        /// <summary>
        /// Tags whose type was unknown when read. TagRecheck adds those whose type was registered
        /// later.
        /// </summary>
        ArrayList TagsWithMissingDataType = new ArrayList();

        #endregion Field

        #region Constructor

        /// <summary>
        /// Only stores its inputs and creates the log; the file is not opened until ImportTagData.
        /// </summary>
        public CODESYS3_Import(TagDataProgressForm progDlg, string ImportFilePath)
        {
            _AnalyzeCounter = new Counter();
            _ProgressDlg = progDlg;
            _importFilePath = ImportFilePath;
            _importLog = new ImportLog(ImportLog.WorkKind.Import, _importFilePath);
            _AliasHandler = new AliasHandler();
        }

        #endregion Constructor

        #region AnalyzeCountIncrement

        /// <summary>
        /// Explicit interface member. ImportTagData hands this object to the progress dialog
        /// through SetCounterOwner, so the dialog reads the counter that the analysis advances.
        /// </summary>
        Counter ICounterOwner.Counter
        {
            get { return _AnalyzeCounter; }
        }

        #endregion AnalyzeCountIncrement

        #region Import/Export

        /// <summary>
        /// Runs the whole import and always returns the log, with any failure stored in FatalError
        /// rather than thrown. If opening the file fails, the three out lists stay null, so callers
        /// need to check for null as well as FatalError. The progress dialog is closed on every
        /// path.
        /// </summary>
        public ImportLog ImportTagData(out ArrayList DataTypeList, out ArrayList TagList, out ArrayList ScopeList)
        {
            DataTypeList = null;
            TagList = null;
            ScopeList = null;
            XmlTagDataReader xmlReader = null;
            try
            {
                xmlReader = new XmlTagDataReader(_importFilePath);
                // Must come before AnalyzeXML, which shows the dialog and advances the counter the
                // dialog reads.
                _ProgressDlg.SetCounterOwner(this);
                AnalyzeXML(xmlReader, out DataTypeList, out TagList, out ScopeList);
            }
            catch (Exception ex)
            {
                _importLog.FatalError = TagDef.GetErrorCodeFromErrorException(ex);
            }
            finally
            {
                // The reader is null when its constructor threw, so Close is guarded.
                if (xmlReader != null)
                    xmlReader.Close();
                _ProgressDlg.Close();

            }
            return _importLog;
        }

        /// <summary>
        /// imports XML Tag Data file
        /// </summary>
        /// <param name="xmlReader"> interface to read the stream</param>
        /// <param name="DataTypeList"> list of data types </param>
        /// <param name="TagList"> list of tags </param>
        /// <param name="ScopeList"> list of scopes </param>
        private void AnalyzeXML(XmlTagDataReader xmlReader, out ArrayList DataTypeList, out ArrayList TagList, out ArrayList ScopeList)
        {
            // Working table of all types keyed by adjusted name. The out DataTypeList is built
            // from it only at the end.
            Hashtable rawDataTypeList = new Hashtable();
            DataTypeList = new ArrayList();
            TagList = new ArrayList();
            ScopeList = new ArrayList();

            // Cleared so that a second call on the same instance starts without leftover keys or
            // enum mappings.
            _DataTypeKeys.Clear();
            _EnumTypeList.Clear();

            // Seeds the table with the BIT type and empties MissingDataTypes before any type is
            // read.
            ImportExInitialize(rawDataTypeList);
            XmlTagDataReader analysisReader = null;
            int elementCount = 0;
            try
            {
                // A separate reader over the same file does the counting pass, so the main reader
                // stays at the start of the file.
                analysisReader = new XmlTagDataReader(xmlReader.BaseURI);
                elementCount = AnalyzeCount(analysisReader);

            }
            catch (Exception ex)
            {
                // A counting failure is logged but does not stop the import. elementCount then
                // stays 0, and the counter is initialized with that.
                _importLog.FatalError = TagDef.GetErrorCodeFromErrorException(ex);
            }
            finally
            {
                if (analysisReader != null)
                    analysisReader.Close();

            }
            // The counter runs from 0 to the counted total. The main pass increments it once per
            // node read here, plus once per type element and per tag inside the readers.
            _AnalyzeCounter.Initialize(0, elementCount);
            _ProgressDlg.Show();

            CoDeSys3HeaderInfo = new CODESYS3_HeaderInfo();

            try
            {
                // "DATA type list" start with <TypeList> tag, scope&tag list start with <NodeList> tag.
                xmlReader.MoveToContent();
                // Every node read advances the counter, not only elements. The section readers
                // normally consume their section up to its end element, so the loop resumes after
                // it.
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        switch (xmlReader.Name.ToLower())
                        {
                            case "header":
                                ReadHeaderInfo(xmlReader, CoDeSys3HeaderInfo);
                                break;
                            case "typelist":
                                AnalyzeDataTypes(xmlReader, rawDataTypeList);
                                break;
                            case "nodelist":
                                AnalyzeTagAndScopeInfo(xmlReader, rawDataTypeList, TagList, ScopeList);
                                break;
                            default:
                                // do Nothing
                                break;
                        }
                    }
                    _AnalyzeCounter.Increment();
                }
            }
            catch (System.Xml.XmlException exception)
            {
                // A malformed file stops the pass at the bad node. What was read so far is still
                // rechecked and returned below.
                _importLog.FatalError = TagDef.GetErrorCodeFromErrorException(exception);
            }
            catch (Exception ex)
            {
                _importLog.FatalError = TagDef.GetErrorCodeFromErrorException(ex);
            }

            // The order matters. DataTypeRecheck registers deferred types first, TagRecheck can
            // then accept tags that use them, and UpdateDataTypes lists every registered type,
            // including those the recheck added.
            DataTypeRecheck(rawDataTypeList);
            TagRecheck(rawDataTypeList, TagList, ScopeList);
            UpdateDataTypes(rawDataTypeList, DataTypeList, TagList, ScopeList);
        }

        /// <summary>
        /// Copies types into DataTypeArrayList in _DataTypeKeys order and leaves out those
        /// TagDataType.IsBaseDataType reports as base types. A key whose lookup, cast or check
        /// throws is skipped instead of ending the loop.
        /// </summary>
        private void UpdateDataTypes(Hashtable DataTypeList, ArrayList DataTypeArrayList, ArrayList TagList, ArrayList ScopeList)
        {
            foreach (string strDataTypename in _DataTypeKeys)
            {
                try
                {
                    CODESYS3_TagDataType dataType = (CODESYS3_TagDataType)DataTypeList[strDataTypename];
                    if (!TagDataType.IsBaseDataType((TagDataType.TypeID)dataType.Type))
                    {
                        DataTypeArrayList.Add(dataType);
                    }
                }
                catch
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Counting pass. It counts every element up to and including the first symbolconfiguration
        /// element, adds the type and tag counts from that element's content, and stops. Without
        /// such an element, every element in the file is counted.
        /// </summary>
        protected virtual int AnalyzeCount(XmlTagDataReader xmlReader)
        {
            int count = 0;
            while (xmlReader.GetNextElement())
            {
                count++;
                if (String.Compare(xmlReader.Name, "symbolconfiguration", true) == 0)
                {
                    // Steps into the element's content so AnalyzeTagDataCount starts at its first
                    // child.
                    xmlReader.Read();
                    count += AnalyzeTagDataCount(xmlReader);
                    break;
                }
            }
            return count;
        }
        /// <summary>
        /// Walks sibling nodes until end of file. A non-empty typelist or nodelist is entered and
        /// counted, and every node, counted or not, is then skipped as a whole.
        /// </summary>
        protected virtual int AnalyzeTagDataCount(XmlTagDataReader xmlReader)
        {
            int count = 0;
            while (!xmlReader.EOF)
            {
                if (xmlReader.IsStartElement() && !xmlReader.IsEmptyElement)
                {
                    switch (xmlReader.Name.ToLower())
                    {
                        case "typelist":
                            xmlReader.Read();
                            count += AnalyzeDataTypeCount(xmlReader);
                            break;
                        case "nodelist":
                            xmlReader.Read();
                            count += AnalyzeTagCount(xmlReader);
                            break;
                        default:
                            break;
                    }
                }
                // After a list is counted, the reader normally sits on that list's end element,
                // which Skip passes over.
                xmlReader.Skip();
            }
            return count;
        }
        /// <summary>
        /// Counts typesimple elements that have attributes and non-empty typeuserdef or typearray
        /// elements, skipping each one. It stops at the first node with any other name, normally
        /// the typelist end element. Self-closing user-defined and array types are not counted, in
        /// line with AddUdefDataType and AddArrayDataType, which ignore them.
        /// </summary>
        protected virtual int AnalyzeDataTypeCount(XmlTagDataReader xmlReader)
        {
            int count = 0;
            while (!xmlReader.EOF)
            {
                if (String.Compare(xmlReader.Name, "typesimple", true) == 0)
                {
                    if ((xmlReader.AttributeCount > 0))
                        count++;
                    xmlReader.Skip();
                }
                else if ((xmlReader.Name.ToLower() == "typeuserdef") || (xmlReader.Name.ToLower() == "typearray"))
                {
                    if (!xmlReader.IsEmptyElement)
                        count++;
                    xmlReader.Skip();
                }
                else
                {
                    break;
                }
            }
            return count;
        }
        /// <summary>
        /// Counts only self-closing node elements. A non-empty node is entered with Read, node end
        /// elements are skipped, and the loop stops at the first node not named node. For one scope
        /// node holding two self-closing nodes, the walk enters the scope, counts both, skips the
        /// scope's end element and returns 2.
        /// </summary>
        protected virtual int AnalyzeTagCount(XmlTagDataReader xmlReader)
        {
            int count = 0;
            int stack = 0;

            while (!xmlReader.EOF)
            {
                if (String.Compare(xmlReader.Name, "node", true) != 0)
                {
                    break;
                }
                else
                {
                    if (xmlReader.IsEmptyElement)
                    {
                        count++;
                        xmlReader.Skip();
                    }
                    else
                    {
                        if (xmlReader.NodeType == XmlNodeType.EndElement)
                        {
                            xmlReader.Skip();
                        }
                        else
                        {
                            stack++;
                            xmlReader.Read();
                        }
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Reads through the header up to its end element and takes the version attribute of a
        /// SymbolConfigObject element, whose name is compared case-sensitively. An error is logged
        /// as fatal, but the main pass carries on.
        /// </summary>
        private void ReadHeaderInfo(XmlTagDataReader xmlReader, CODESYS3_HeaderInfo CoDeSys3HeaderInfo)
        {
            try
            {
                bool inProcessing = true;
                while (inProcessing && xmlReader.Read())
                {
                    switch (xmlReader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (xmlReader.Name == "SymbolConfigObject")
                            {
                                // VersionParser turns the dotted string into the packed number
                                // that DetectScope and adjustTypeNameEx compare with VERSION_SP7.
                                CoDeSys3HeaderInfo.Version = VersionParser(xmlReader.GetAttribute("version"));
                            }
                            break;
                        case XmlNodeType.EndElement:
                            if (String.Compare(xmlReader.Name, "header", true) == 0)
                            {
                                inProcessing = false;
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                _importLog.FatalError = TagDef.GetErrorCodeFromErrorException(ex);
            }
        }
        /// <summary>
        /// Reads the type list up to its end element and passes each type element to the matching
        /// Add method. AddUdefDataType and AddArrayDataType read their own children. The children
        /// of an enum typeuserdef are still seen by this loop, and the default case passes over
        /// them.
        /// </summary>
        protected virtual void AnalyzeDataTypes(XmlTagDataReader xmlReader, Hashtable DataTypeList)
        {
            bool inProcessing = true;

            while (inProcessing && xmlReader.Read())
            {
                if ((xmlReader.NodeType == XmlNodeType.EndElement) &&
                        String.Compare(xmlReader.Name, "typelist", true) == 0)
                {
                    break;
                }
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    switch (xmlReader.Name.ToLower())
                    {
                        case "typesimple":
                            AddSimpleDataType(xmlReader, DataTypeList);
                            break;
                        case "typeuserdef":
                            // An enum declared as typeuserdef is handled as a simple type and
                            // converted to its base type.
                            if (DetectEnum(xmlReader))
                            {
                                AddSimpleDataType(xmlReader, DataTypeList);
                                break;
                            }
                            AddUdefDataType(xmlReader, DataTypeList);
                            break;
                        case "typearray":
                            AddArrayDataType(xmlReader, DataTypeList);
                            break;
                        default:
                            // Unknown elements inside the type list are passed over.
                            break;
                    }
                    _AnalyzeCounter.Increment();
                }
            }
        }

        /// <summary>
        /// Builds one simple type from a typesimple element, or from a typeuserdef marked as enum,
        /// and registers it under its adjusted name unless that name is already present. Missing
        /// attributes, an unparsable size or an unknown type log an error and drop the type.
        /// Pointers and references whose base type is not yet known go to MissingDataTypes instead.
        /// </summary>
        protected void AddSimpleDataType(XmlTagDataReader xmlReader, Hashtable DataTypeList)
        {
            // check number of attribute
            if (xmlReader.AttributeCount < CODESYS3Def.ATTRIBUTES_FOR_SIMPLE.Length)
            {
                _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Error,
                   CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_ATTRIBUTES_MISSING), string.Empty);
                return;
            }

            // Attribute names are lower-cased so the required-attribute check and later lookups do
            // not depend on the file's casing. A repeated attribute name keeps its last value.
            Hashtable Attributes = new Hashtable();
            while (xmlReader.MoveToNextAttribute())
            {
                Attributes[xmlReader.Name.ToLower()] = xmlReader.Value.Trim();
            }

            if (!CheckRequiredAttributes(Attributes, CODESYS3Def.ATTRIBUTES_FOR_SIMPLE))
            {
                _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Error,
                   CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_ATTRIBUTES_MISSING), string.Empty);
                return;
            }

            CODESYS3_TagDataType dataType = new CODESYS3_TagDataType(true);

            // If the element carries aliasedtype, the aliased type name replaces the declared
            // name, and its iecname is recorded in the alias table.
            string strName = Attributes["name"].ToString();
            // Add Alias Info
            strName = _AliasHandler.AddAlias(Attributes, strName);
            dataType.Name = adjustTypeName(strName);

            uint size = 0;
            try
            {
                // uint.Parse throws on empty, negative, non-numeric or oversized text, and any of
                // these drops the type.
                size = uint.Parse(Attributes["size"].ToString());
            }
            catch
            {
                _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Error,
                    dataType.Name, CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_DT_SIZE_INVALID));
                return;
            }

            string strIECName = Attributes["iecname"].ToString();
            string strTypeClass = Attributes["typeclass"].ToString();

            // Add Alias Info
            strIECName = adjustTypeName(_AliasHandler.AddAlias(Attributes, strIECName));

            // Checks run in this order: string and wstring type classes, then reference, then a
            // name containing the bit marker, then an enum whose basetype is not T_INT, and
            // otherwise a base-type lookup by IEC name and type class.
            if ((String.Compare(strTypeClass, CODESYS3Def.CODESYS_DATATYPE_STRING, true) == 0) ||
                 (String.Compare(strTypeClass, CODESYS3Def.CODESYS_DATATYPE_WSTRING, true) == 0))
            {
                dataType.Type = (uint)TagDataType.TypeID.STRING;
            }
            else if (String.Compare(strTypeClass, CODESYS3Def.CODESYS_DATATYPE_REFERENCE, true) == 0)
            {
                dataType.Type = (uint)TagDataType.TypeID.REFERENCE;
            }
            else if (Attributes["name"].ToString().Contains(CODESYS3Def.CODESYS_DATATYPE_T_BIT_X))
            {
                // bit[x] element should be regarded as bool type
                dataType.Type = (uint)TagDataType.TypeID.BOOL;
                _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Warning,
                    Attributes["name"].ToString(), CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_DT_BIT2BOOL));
            }
            else if ((String.Compare(strTypeClass, CODESYS3Def.CODESYS_DATATYPE_ENUM, true) == 0) &&
                                                                Attributes.ContainsKey("basetype") &&
                                                                (String.Compare(Attributes["basetype"].ToString(), "T_INT", true) != 0))
            {
                // Such an enum is imported as its base type. The type takes the base type's ID,
                // and the mapping redirects later users of the enum name to the base type.
                string strEnumBaseDataTypeName = Attributes["basetype"].ToString();
                if (!_EnumTypeList.ContainsKey(adjustTypeName(strName)))
                    _EnumTypeList.Add(adjustTypeNameEx(strName), adjustTypeNameEx(strEnumBaseDataTypeName));
                dataType.Type = (uint)TagDataType.GetBaseDataTypeID(adjustTypeNameEx(strEnumBaseDataTypeName), true);
                _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Warning,
                    Attributes["name"].ToString(), CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_DT_ENUM_CONVERT));
            }
            else
            {
                // The IEC name is looked up first, and a result of 0 falls back to the type class.
                dataType.Type = (uint)TagDataType.GetBaseDataTypeID(strIECName, true);
                if (dataType.Type == 0)
                {
                    dataType.Type = dataType.GetTypeIdFromString(strTypeClass);
                }
            }
            if (dataType.Type == 0)
            {
                _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Error,
                    dataType.Name, CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_DT_UNKNOWN));
                return;
            }
            if (dataType.Type == (uint)TagDataType.TypeID.STRING)
            {
                // The size attribute counts bytes including one terminator, and DataSize is kept
                // in bits. A size of 81 gives 80 characters, which is 640 bits. A size of 1 or 0
                // is not reduced, giving 8 or 0 bits.
                dataType.DataSize = size;
                if (dataType.DataSize > 1)
                    dataType.DataSize--;
                dataType.DataSize *= 8;
                // adjustment for SP6
                if (dataType.DataSize > dataType.GetMaxDataSize4String())
                {
                    // A string longer than the maximum is cut to it with an alarm in the log, not
                    // rejected.
                    dataType.DataSize = dataType.GetMaxDataSize4String();
                    _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Alarm,
                        dataType.Name, CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_DT_STRING_MAX));
                }
            }
            // Only some type IDs get a sub-info object. For the others the switch below is skipped
            // and the type is registered as it is.
            dataType.SubInfo = dataType.CreateSubInfo((TagDataType.TypeID)dataType.Type);

            if (dataType.SubInfo != null)
            {
                switch ((TagDataType.TypeID)dataType.Type)
                {
                    case TagDataType.TypeID.SUBRANGE:
                        if (dataType.SubInfo is SubRangeInfo)
                        {
                            SubRangeInfo subrangeInfo = (SubRangeInfo)dataType.SubInfo;
                            // The range bounds come from the IEC name text, not from separate
                            // attributes.
                            if (!ParseSubRangeString(strIECName, subrangeInfo))
                            {
                                _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Error,
                                    dataType.Name, CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_DT_SUBRANGE_INVALID));
                                return;
                            }
                        }
                        break;
                    case TagDataType.TypeID.ENUM:
                        if (dataType.SubInfo is EnumInfo)
                        {
                            EnumInfo enumInfo = (EnumInfo)dataType.SubInfo;
                            // The byte size selects an unsigned base type of that width. For any
                            // other size, including 3, BaseTypeName keeps whatever CreateSubInfo
                            // gave it.
                            switch (size)
                            {
                                case 1:
                                    enumInfo.BaseTypeName = TagDataType.GetBaseDataTypeName(TagDataType.TypeID.USINT);
                                    break;
                                case 2:
                                    enumInfo.BaseTypeName = TagDataType.GetBaseDataTypeName(TagDataType.TypeID.UINT);
                                    break;
                                case 4:
                                    enumInfo.BaseTypeName = TagDataType.GetBaseDataTypeName(TagDataType.TypeID.UDINT);
                                    break;
                                case 8:
                                    enumInfo.BaseTypeName = TagDataType.GetBaseDataTypeName(TagDataType.TypeID.ULINT);
                                    break;
                                case 3:
                                default:
                                    break;
                            }
                            // adjustment for <SP5 erase blank enum
                            EnumInfo.EnumData thisEnum;
                            // Every enum imported here gets exactly this one entry; no enumerator
                            // values are read from the element.
                            thisEnum.String = CODESYS3Def.CODESYS_DATATYPE_ENUM_STRING_1; // as for "Enum ...." -> "Enum1"
                            thisEnum.Value = 0;
                            enumInfo.EnumList.Add(thisEnum);

                        }
                        break;
                    case TagDataType.TypeID.POINTER:
                        if (dataType.SubInfo is PointerInfo)
                        {
                            PointerInfo pointerInfo = (PointerInfo)dataType.SubInfo;
                            // The name must contain the pointer marker. The base name is then the
                            // text that follows the first marker-length characters, which matches
                            // the marker when the name begins with it.
                            if (dataType.Name.IndexOf(CODESYS3Def.CODESYS_DATATYPE_POINTER_BASE) != -1)
                            {
                                pointerInfo.BaseTypeName = dataType.Name.Substring(CODESYS3Def.CODESYS_DATATYPE_POINTER_BASE.Length).Trim();
                            }
                            else
                            {
                                _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Error,
                                    dataType.Name, CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_DT_BASE_UNKNOWN));
                                return;
                            }
                            // An unknown base type defers the pointer: it goes to MissingDataTypes
                            // and is not registered now.
                            if (TagDataType.GetBaseDataTypeID(pointerInfo.BaseTypeName, true) == TagDataType.TypeID.UNKNOWN &&
                                    !DataTypeList.ContainsKey(pointerInfo.BaseTypeName))
                            {
                                // to check eventually
                                if (!MissingDataTypes.ContainsKey(dataType.Name))
                                    MissingDataTypes.Add(dataType.Name, dataType);
                                return;
                            }
                        }
                        break;
                    case TagDataType.TypeID.REFERENCE:
                        if (dataType.SubInfo is AliasInfo)
                        {
                            AliasInfo refInfo = (AliasInfo)dataType.SubInfo;
                            // A reference's base name is the text before the last reference
                            // marker, with trailing CODESYS_CHAR_UNDERSCORE characters trimmed.
                            // Without the marker, BaseTypeName is left as created.
                            int lastIndex = dataType.Name.LastIndexOf(CODESYS3Def.CODESYS_DATATYPE_REF_BASE);
                            if (lastIndex != -1)
                            {
                                refInfo.BaseTypeName = dataType.Name.Substring(0, lastIndex).TrimEnd(CODESYS3Def.CODESYS_CHAR_UNDERSCORE);
                            }
                            if (TagDataType.GetBaseDataTypeID(refInfo.BaseTypeName, true) == TagDataType.TypeID.UNKNOWN &&
                                !DataTypeList.ContainsKey(refInfo.BaseTypeName))
                            {
                                // to check eventually
                                if (!MissingDataTypes.ContainsKey(dataType.Name))
                                    MissingDataTypes.Add(dataType.Name, dataType);
                                return;
                            }
                        }
                        break;
                    case TagDataType.TypeID.ARRAY:
                    default:
                        break;
                }
            }

            // Add
            if (!DataTypeList.ContainsKey(dataType.Name))
            {
                // Only the first definition of a name is kept. _DataTypeKeys receives the name at
                // the same moment, so it stays in step with the table.
                DataTypeList.Add(dataType.Name, dataType);
                _DataTypeKeys.Add(dataType.Name);
            }

            return;
        }

        /// <summary>
        /// Builds a structure type from a non-empty typeuserdef element and its userdefelement
        /// children. If all member types are known, the structure is registered at once. Otherwise
        /// the whole structure, with its full member list, goes to MissingDataTypes for
        /// ProcessMissingDataType to settle.
        /// </summary>
        protected void AddUdefDataType(XmlTagDataReader xmlReader, Hashtable DataTypeList)
        {
            // A self-closing element has no members and is ignored without a log entry.
            if (xmlReader.IsEmptyElement)
            {
                return;
            }
            // check number of attribute
            if (xmlReader.AttributeCount < CODESYS3Def.ATTRIBUTES_FOR_UDEF.Length)
            {
                _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Error,
                    CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_ATTRIBUTES_MISSING), string.Empty);
                return;
            }

            Hashtable Attributes = new Hashtable();
            while (xmlReader.MoveToNextAttribute())
            {
                Attributes[xmlReader.Name.ToLower()] = xmlReader.Value.Trim();
            }

            if (!CheckRequiredAttributes(Attributes, CODESYS3Def.ATTRIBUTES_FOR_UDEF))
            {
                _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Error,
                    CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_ATTRIBUTES_MISSING), string.Empty);
                return;
            }

            CODESYS3_TagDataType dataType = new CODESYS3_TagDataType(true);

            // The aliased type name, when present, replaces the declared name before the prefix
            // and trailing underscores are stripped.
            dataType.Name = _AliasHandler.AddAlias(Attributes, Attributes["name"].ToString());

            dataType.Name = adjustTypeName(dataType.Name);
            dataType.Type = (uint)TagDataType.TypeID.STRUCTURE;

            StructureInfo structInfo = dataType.CreateSubInfo(TagDataType.TypeID.STRUCTURE) as StructureInfo;

            dataType.SubInfo = structInfo;

            uint size = 0;
            try
            {
                size = uint.Parse(Attributes["size"].ToString());
            }
            catch
            {
                _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Error,
                    dataType.Name, CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_DT_SIZE_INVALID));
                return;
            }
            // A zero size is accepted only for a union; any other empty structure is rejected with
            // an error.
            if (size == 0)
            {
                // If it is POU Union type, not registration
                bool flagUnionType = false;
                if (Attributes.ContainsKey("pouclass") && ((string)Attributes["pouclass"]).Trim().ToUpper().Equals(
                    "UNION"))
                {
                    flagUnionType = true;
                }
                if (!flagUnionType)
                {
                    _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Error,
                        dataType.Name, CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_DT_STRUCT_EMPTY));
                    return;
                }
            }
            structInfo.AdditionalInfo = 0;

            bool missingDt = false;
            // Reads up to the structure's own end element, and other nested elements are passed
            // over.
            while (xmlReader.Read())
            {
                if ((xmlReader.NodeType == XmlNodeType.EndElement) &&
                    String.Compare(xmlReader.Name, "typeuserdef", true) == 0)
                {
                    break;
                }
                if ((xmlReader.NodeType == XmlNodeType.Element) &&
                      (String.Compare(xmlReader.Name, "userdefelement", true) == 0))
                {
                    Hashtable elementAttributes = new Hashtable();

                    while (xmlReader.MoveToNextAttribute())
                    {
                        elementAttributes[xmlReader.Name.ToLower()] = xmlReader.Value.Trim();
                    }

                    if (!CheckRequiredAttributes(elementAttributes, CODESYS3Def.ATTRIBUTES_FOR_UDEFMEMBERS))
                    {
                        _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Error,
                            CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_ATTRIBUTES_MISSING), string.Empty);
                        // A member with missing attributes drops the whole structure and leaves
                        // the reader inside it. The remaining members are then seen by
                        // AnalyzeDataTypes and ignored there.
                        return;
                    }

                    TagInfo memberInfo = new TagInfo(true);
                    memberInfo.Name = elementAttributes["iecname"].ToString();

                    // The alias lookup uses the member's own attributes.
                    memberInfo.Name = _AliasHandler.AddAlias(elementAttributes, memberInfo.Name);

                    // The member type goes through the same adjustments as tag types (prefix and
                    // alias, bit types to BOOL, enums to their base type), so the DataTypeList
                    // lookup uses the final name.
                    memberInfo.TypeName = adjustTypeNameEx(elementAttributes["type"].ToString());

                    if (elementAttributes["type"].ToString().Contains(CODESYS3Def.CODESYS_DATATYPE_T_BIT_X))
                    {
                        // bit[x]
                        memberInfo.TypeName = TagDataType.GetBaseDataTypeName(TagDataType.TypeID.BOOL);
                    }

                    if (_EnumTypeList.ContainsKey(memberInfo.TypeName))
                    {
                        memberInfo.TypeName = (string)_EnumTypeList[memberInfo.TypeName];
                    }

                    // A single unknown member type is enough to defer the structure, and all
                    // members are kept either way.
                    if (!DataTypeList.ContainsKey(memberInfo.TypeName))
                        missingDt = true;
                    structInfo.MemberList.Add(memberInfo);
                }
            }
            if (!missingDt)
            {
                // Add
                if (!DataTypeList.ContainsKey(dataType.Name))
                {
                    DataTypeList.Add(dataType.Name, dataType);
                    _DataTypeKeys.Add(dataType.Name);
                }
            }
            else
            {
                if (!MissingDataTypes.ContainsKey(dataType.Name))
                    MissingDataTypes.Add(dataType.Name, dataType);
            }
        }

        /// <summary>
        /// Builds an array type from a non-empty typearray element and collects one dimension per
        /// arraydim child. The array is registered only if its element type is already known;
        /// otherwise it waits in MissingDataTypes.
        /// </summary>
        protected void AddArrayDataType(XmlTagDataReader xmlReader, Hashtable DataTypeList)
        {
            if (xmlReader.IsEmptyElement)
            {
                // Array type with no arraydim tag.
                // ignore it.
                return;
            }
            // check number of attribute
            if (xmlReader.AttributeCount < CODESYS3Def.ATTRIBUTES_FOR_ARRAY.Length)
            {
                _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Error,
                    CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_ATTRIBUTES_MISSING), string.Empty);
                return;
            }

            Hashtable Attributes = new Hashtable();
            while (xmlReader.MoveToNextAttribute())
            {
                Attributes[xmlReader.Name.ToLower()] = xmlReader.Value.Trim();
            }

            if (!CheckRequiredAttributes(Attributes, CODESYS3Def.ATTRIBUTES_FOR_ARRAY))
            {
                _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Error,
                    CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_ATTRIBUTES_MISSING), string.Empty);
                return;
            }

            CODESYS3_TagDataType dataType = new CODESYS3_TagDataType(true);

            // Unlike simple and user-defined types, the array name does not go through AddAlias.
            dataType.Name = adjustTypeNameEx(Attributes["name"].ToString());
            dataType.Type = (uint)TagDataType.TypeID.ARRAY;

            ArrayInfo arrayInfo = dataType.CreateSubInfo(TagDataType.TypeID.ARRAY) as ArrayInfo;

            dataType.SubInfo = arrayInfo;
            arrayInfo.BaseTypeName = adjustTypeNameEx(Attributes["basetype"].ToString());

            if (Attributes["basetype"].ToString().Contains(CODESYS3Def.CODESYS_DATATYPE_T_BIT_X))
            {
                // bit[x]
                arrayInfo.BaseTypeName = TagDataType.GetBaseDataTypeName(TagDataType.TypeID.BOOL);
            }
            if (_EnumTypeList.ContainsKey(arrayInfo.BaseTypeName))
            {
                arrayInfo.BaseTypeName = (string)_EnumTypeList[arrayInfo.BaseTypeName];
            }

            while (xmlReader.Read())
            {
                if ((xmlReader.NodeType == XmlNodeType.EndElement) &&
                    String.Compare(xmlReader.Name, "typearray", true) == 0)
                {
                    break;
                }
                if ((xmlReader.NodeType == XmlNodeType.Element) &&
                    String.Compare(xmlReader.Name, "arraydim", true) == 0)
                {
                    Hashtable elementAttributes = new Hashtable();

                    while (xmlReader.MoveToNextAttribute())
                    {
                        elementAttributes[xmlReader.Name.ToLower()] = xmlReader.Value.Trim();
                    }

                    ArrayInfo.DimensionInfo dimension;
                    try
                    {
                        // Both bounds must parse as int. A failure logs the numeric code passed
                        // below for this type, drops the type and leaves the reader inside the
                        // element.
                        dimension.LowerBound = int.Parse(elementAttributes["minrange"].ToString());
                        dimension.UpperBound = int.Parse(elementAttributes["maxrange"].ToString());
                    }
                    catch (Exception)
                    {
                        _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Error,
                            dataType.Name, 25u);
                        return;
                    }
                    // Dimensions keep file order: minrange 0 and maxrange 9 give an entry with
                    // LowerBound 0 and UpperBound 9.
                    arrayInfo.DimensionList.Add(dimension);

                }
            }
            // The element type is checked only after the dimensions are read, so a deferred array
            // keeps its full dimension list.
            if (!DataTypeList.ContainsKey(arrayInfo.BaseTypeName))
            {
                // to check eventually
                if (!MissingDataTypes.ContainsKey(dataType.Name))
                    MissingDataTypes.Add(dataType.Name, dataType);
                return;
            }
            // Add
            if (!DataTypeList.ContainsKey(dataType.Name))
            {
                DataTypeList.Add(dataType.Name, dataType);
                _DataTypeKeys.Add(dataType.Name);
            }
        }

        /// <summary>
        /// Reads the node list, where nested node elements form a scope tree and the other nodes
        /// are tags. parentNode tracks the current scope, and its Tag holds the full scope path
        /// joined with dollar signs, which becomes each tag's ScopeName. Tags with a known type go
        /// to TagList at once and the rest to TagsWithMissingDataType. ScopeList gets one entry for
        /// each scope that receives at least one tag here.
        /// </summary>
        protected virtual void AnalyzeTagAndScopeInfo(XmlTagDataReader xmlReader, Hashtable DataTypeList, ArrayList TagList, ArrayList ScopeList)
        {
            TreeNode rootNode = null;
            TreeNode parentNode = null;

            // Limits the scope warning to a single log entry per node list.
            bool showDialog = true;

            Hashtable hScopeList = new Hashtable();

            // Set for a tag node that has its own end element, so that end element is not taken as
            // the end of a scope.
            bool emptyElement = false;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    if (String.Compare(xmlReader.Name.ToLower(), "nodelist") == 0)
                    {
                        break;
                    }
                    // A scope's end element moves back to the enclosing scope. At the top level
                    // the root is blanked instead, so the next top-level scope reuses the root
                    // rather than nesting inside it.
                    if (!emptyElement)
                    {
                        if (parentNode.Parent != null)
                        {
                            // moving to parent node
                            parentNode = parentNode.Parent;
                        }
                        else
                        {
                            parentNode.Text = "";
                            parentNode.Tag = parentNode.Text;
                        }
                    }
                    emptyElement = false;
                    continue;
                }
                // Non-node elements, such as a description inside a node, are skipped together
                // with their content.
                if (String.Compare(xmlReader.Name.ToLower(), "node") != 0)
                {
                    // another element is not processed.
                    if (!xmlReader.IsEmptyElement)
                    {
                        string element = xmlReader.Name;
                        xmlReader.Read(); // to support "\n<block_cmt ></block_cmt>" type of description
                        xmlReader.FindEndElement(element);
                    }
                    continue;
                }

                // A node with fewer than two attributes is a scope. From VERSION_SP7 on, a node
                // with no type attribute is also a scope.
                if (xmlReader.HasAttributes)
                {
                    // scope element might has no attribute
                    // check attribute count
                    // a scope element from SP7 on has no type attribute
                    if (xmlReader.AttributeCount < 2 || DetectScope(xmlReader))
                    {
                        // might be "region" or "scope" element
                        string strScopename = string.Empty;
                        try
                        {
                            strScopename = xmlReader["name"];
                        }
                        catch (Exception ex)
                        {
                            _importLog.FatalError = TagDef.GetErrorCodeFromErrorException(ex);
                            continue;
                        }
                        // An empty scope name aborts the node list as a format error and discards
                        // the tags and scopes gathered so far.
                        if (strScopename == "")
                        {
                            _importLog.FatalError = (uint)TagDef.UINT_ERROR_CODE.ERR_FILE_FORMAT;
                            TagList.Clear();
                            hScopeList.Clear();
                            break;
                        }
                        if (rootNode == null)
                        {
                            rootNode = new TreeNode(strScopename);
                            parentNode = rootNode;
                            parentNode.Tag = parentNode.Text;
                        }
                        else if (parentNode.Text == "")
                        {
                            parentNode.Text = strScopename;
                            parentNode.Tag = parentNode.Text;
                        }
                        else
                        {
                            // Under a root App, the scope PLC_PRG gets the path App$PLC_PRG, and
                            // tags inside it get that ScopeName.
                            parentNode = parentNode.Nodes.Add(strScopename);
                            parentNode.Tag = (string)parentNode.Parent.Tag + "$" + parentNode.Text;
                        }
                        // A self-closing scope has no end element, so it is left here as its end
                        // element would leave it.
                        if (xmlReader.IsEmptyElement)
                        {
                            if (parentNode.Parent != null)
                                parentNode = parentNode.Parent;
                            else
                            {
                                parentNode.Text = "";
                                parentNode.Tag = parentNode.Text;
                            }
                        }
                        if (showDialog)
                        {
                            _importLog.AddLog(ImportLog.DataKind.Scope, LogList.LogKind.Warning,
                                CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_SCOPE_INFORMATION), string.Empty);
                            showDialog = false;
                        }
                        continue;
                    }

                    // in case of "tag" element

                    // setting an empty flag for skip a counter of "node"
                    emptyElement = !xmlReader.IsEmptyElement;

                    Hashtable Attributes = new Hashtable();
                    while (xmlReader.MoveToNextAttribute())
                    {
                        // Tag attribute names keep the file's casing, unlike type attributes, so
                        // the names in ATTRIBUTES_FOR_TAGS must match it exactly.
                        Attributes[xmlReader.Name] = xmlReader.Value.Trim();
                    }

                    if (!CheckRequiredAttributes(Attributes, CODESYS3Def.ATTRIBUTES_FOR_TAGS))
                    {
                        _importLog.AddLog(ImportLog.DataKind.Tag, LogList.LogKind.Error,
                            CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_ATTRIBUTES_MISSING), string.Empty);
                        // A tag with missing attributes ends the whole node list. Scopes collected
                        // so far are still added to ScopeList below.
                        break;
                    }

                    //check tag name length.
                    string tagName = Attributes["name"].ToString();
                    string scopeName = (string)parentNode.Tag;
                    byte[] bname = Encoding.UTF8.GetBytes(tagName);
                    byte[] bscope = Encoding.UTF8.GetBytes(scopeName);
                    // The scope path, one separator and the name must fit in 255 UTF-8 bytes. A
                    // 200-byte path with a 55-byte name gives 256, and the tag is rejected with
                    // the numeric code below.
                    if (bname.Length + bscope.Length + 1 > 255)
                    {
                        _importLog.AddLog(ImportLog.DataKind.Tag, LogList.LogKind.Error,
                           tagName, 11u);
                        continue;
                    }
                    TagInfo tagInfo = new TagInfo(true);

                    tagInfo.ScopeName = (string)parentNode.Tag;
                    tagInfo.Name = Attributes["name"].ToString();
                    // The type name is adjusted in this order: prefix and alias first, then bit
                    // types to BOOL, then enums to their base type.
                    tagInfo.TypeName = adjustTypeNameEx(Attributes["type"].ToString());

                    if (Attributes["type"].ToString().Contains(CODESYS3Def.CODESYS_DATATYPE_T_BIT_X))
                    {
                        // bit[x]
                        tagInfo.TypeName = TagDataType.GetBaseDataTypeName(TagDataType.TypeID.BOOL);
                    }
                    if (_EnumTypeList.ContainsKey(tagInfo.TypeName))
                    {
                        tagInfo.TypeName = (string)_EnumTypeList[tagInfo.TypeName];
                    }

                    if (Attributes.ContainsKey("access"))
                    {
                        string access = Attributes["access"].ToString().ToLower();
                        /******** CODESYS3 Tag List Information   ********
                         * Read Write param.type = 0x00
                         * Read Only param.type = 0x40
                         * Write param.type = 0x80
                         * Not accessible param.type = 0xc0
                        ****************************************************/

                        switch (access)
                        {
                            case "readwrite":
                            // An unrecognised access value falls through to the default and gets
                            // read-write access.
                            default: tagInfo.SetInfo2(CODESYS3Def.CODESYS3_TAG_ACCESS_BOTH); break;
                            case "read": tagInfo.SetInfo2(CODESYS3Def.CODESYS3_TAG_ACCESS_READONLY); break;
                            case "write": tagInfo.SetInfo2(CODESYS3Def.CODESYS3_TAG_ACCESS_WRITEONLY); break;
                            case "no": tagInfo.SetInfo2(CODESYS3Def.CODESYS3_TAG_ACCESS_NONE); break;
                        }
                    }
                    else
                    {
                        // Default
                        tagInfo.SetInfo2(CODESYS3Def.CODESYS3_TAG_ACCESS_BOTH);
                    }
                    // Whether a tag is a duplicate is decided by TagList.Contains, that is, by
                    // TagInfo's own equality.
                    if (DataTypeList.ContainsKey(tagInfo.TypeName))
                    {
                        if (!TagList.Contains(tagInfo))
                        {
                            TagList.Add(tagInfo);
                            // A scope entry is created the first time a tag lands in that scope.
                            // Scopes that hold no accepted tag are never listed.
                            if (!hScopeList.ContainsKey(tagInfo.ScopeName))
                            {
                                ScopeInfo scopeInfo = new ScopeInfo(true);
                                scopeInfo.Info = 0x00000000;
                                scopeInfo.Name = tagInfo.ScopeName;
                                hScopeList.Add(scopeInfo.Name, scopeInfo);
                            }
                        }
                    }
                    else
                    {
                        // A deferred tag does not create a scope entry yet; TagRecheck adds the
                        // scope if the type is found later.
                        TagsWithMissingDataType.Add(tagInfo);
                    }
                    _AnalyzeCounter.Increment();
                }
                else
                {
                    // Element number less 2. this file might be broken.
                    _importLog.FatalError = (uint)TagDef.UINT_ERROR_CODE.ERR_FILE_FORMAT;
                    // A node without attributes is taken as a broken file: it ends the list and
                    // discards what was gathered.
                    TagList.Clear();
                    hScopeList.Clear();
                    break;
                }
            }
            //  scope info must be added last, because the scope information of Codesys is tree-structured.
            foreach (DictionaryEntry entry in hScopeList)
            {
                ScopeInfo scopeInfo = (ScopeInfo)entry.Value;
                // hScopeList is a Hashtable, so scopes are added here in hash order, not file
                // order.
                ScopeList.Add(scopeInfo);
            }
        }
        #endregion

        #region utility
        /// <summary>
        /// Drops a leading CODESYS_CHAR_CAP_T followed by CODESYS_CHAR_UNDERSCORE, then trims any
        /// trailing CODESYS_CHAR_UNDERSCORE characters. Both steps can apply to the same name, and
        /// names shorter than two characters only get the trailing trim.
        /// </summary>
        private string adjustTypeName(string strTypeName)
        {
            String strAdjusted = strTypeName;
            if ((strAdjusted.Length > 1) &&
                (strAdjusted[0] == CODESYS3Def.CODESYS_CHAR_CAP_T) && (strAdjusted[1] == CODESYS3Def.CODESYS_CHAR_UNDERSCORE))
            {
                strAdjusted = strAdjusted.Substring(2);
            }
            // adjust alias sample
            //AliasType_;
            strAdjusted = strAdjusted.TrimEnd(CODESYS3Def.CODESYS_CHAR_UNDERSCORE);
            return strAdjusted;
        }

        /// <summary>
        /// Checks only that each key is present, so an attribute that is present but empty passes.
        /// A null table fails, and an empty list of required names always passes.
        /// </summary>
        private bool CheckRequiredAttributes(Hashtable hAttributes, string[] strReqAttr)
        {
            if (hAttributes == null)
                return false;
            for (int i = 0; i < strReqAttr.Length; i++)
            {
                if (!hAttributes.Contains(strReqAttr[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads a subrange from the IEC name. The text before the first CODESYS_CHAR_SPACE becomes
        /// BaseTypeName, and that character and the next one are skipped. The low bound ends at
        /// CODESYS_STRING_DOTDOT, the high bound starts two characters after it, and it ends at
        /// CODESYS_CHAR_BRACKET_CLOSE. Each bound may carry a prefix ended by CODESYS_CHAR_HASH,
        /// which must equal BaseTypeName. A missing marker, a prefix mismatch or an unparsable
        /// number returns false, possibly with subRangeinfo partly filled.
        /// </summary>
        private bool ParseSubRangeString(string strSubRange, SubRangeInfo subRangeinfo)
        {
            try
            {
                // local info...
                int index;
                index = strSubRange.IndexOf(CODESYS3Def.CODESYS_CHAR_SPACE);
                if (index == -1)
                {
                    return false;
                }
                subRangeinfo.BaseTypeName = strSubRange.Substring(0, index).Trim();
                strSubRange = strSubRange.Substring(index + 2);

                index = strSubRange.IndexOf(CODESYS3Def.CODESYS_STRING_DOTDOT);
                if (index == -1)
                {
                    return false;
                }
                int prefix_index = strSubRange.Substring(0, index).IndexOf(CODESYS3Def.CODESYS_CHAR_HASH);

                if (prefix_index != -1)
                {
                    string prefix = strSubRange.Substring(0, prefix_index);
                    if (prefix != subRangeinfo.BaseTypeName)
                    {
                        return false;
                    }
                    strSubRange = strSubRange.Substring(prefix_index + 1);
                    // index was measured from the old start, so it moves back by the length of the
                    // removed prefix plus the hash character.
                    index -= prefix.Length + 1;
                }
                subRangeinfo.LowRange = decimal.Parse(strSubRange.Substring(0, index));
                // num[ ] format.
                strSubRange = strSubRange.Substring(index + 2);

                index = strSubRange.IndexOf(CODESYS3Def.CODESYS_CHAR_BRACKET_CLOSE);
                if (index == -1)
                {
                    return false;
                }
                prefix_index = strSubRange.Substring(0, index).IndexOf(CODESYS3Def.CODESYS_CHAR_HASH);
                if (prefix_index != -1)
                {
                    string prefix = strSubRange.Substring(0, prefix_index);
                    if (prefix != subRangeinfo.BaseTypeName)
                    {
                        return false;
                    }
                    strSubRange = strSubRange.Substring(prefix_index + 1);
                    index -= prefix.Length + 1;
                }
                subRangeinfo.HighRange = decimal.Parse(strSubRange.Substring(0, index));


            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// BIT is registered first so that types and tags naming it count as known. It is also the
        /// first entry in _DataTypeKeys.
        /// </summary>
        private void ImportExInitialize(Hashtable dataTypeList)
        {
            // Bit
            CODESYS3_TagDataType dataType;

            dataType = new CODESYS3_TagDataType(true);
            dataType.Name = TagDataType.GetBaseDataTypeName(TagDataType.TypeID.BIT);
            dataType.Type = (uint)TagDataType.TypeID.BIT;
            dataTypeList.Add(dataType.Name, dataType);
            _DataTypeKeys.Add(dataType.Name);

            // Initialize unknown DT list
            MissingDataTypes.Clear();
        }

        /// <summary>
        /// Returns true only for a typeuserdef whose typeclass, trimmed and upper-cased, is ENUM. A
        /// missing typeclass gives false.
        /// </summary>
        private bool DetectEnum(XmlTagDataReader xmlReader)
        {
            if (xmlReader.Name.ToLower() == "typeuserdef")
            {
                // if attribute"name" == enum...
                string typeclassKind = xmlReader.GetAttribute("typeclass");
                if (typeclassKind != null && typeclassKind.Trim().ToUpper() == "ENUM")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// This test marks a node as a scope only for header versions from VERSION_SP7 on, and only
        /// when the node has no type attribute.
        /// </summary>
        private bool DetectScope(XmlTagDataReader xmlReader)
        {
            bool isScope = false;
            if (CoDeSys3HeaderInfo.Version >= VERSION_SP7 && xmlReader.GetAttribute("type") == null)
            {
                isScope = true;
            }
            return isScope;
        }

        /// <summary>
        /// adjustTypeNameEx
        ///   exchange correct name by alias get.
        /// </summary>
        /// <param name="strTypeName"></param>
        /// <returns></returns>
        private string adjustTypeNameEx(string strTypeName)
        {
            // From VERSION_SP7 on, the adjusted name is followed through the alias table to its
            // final target, so an alias used as a type name resolves to the aliased type. Earlier
            // versions only get the prefix and underscore trimming.
            if (CoDeSys3HeaderInfo.Version >= VERSION_SP7)
            {
                // codesys SP7
                string strTmpName = adjustTypeName(strTypeName);

                return _AliasHandler.GetAliasedDataType(strTmpName);
            }
            else
            {
                return adjustTypeName(strTypeName);

            }
        }

        /// <summary>
        /// VersionParser
        ///            converts the version string into a version number
        /// </summary>
        /// <param name="versionString">version string</param>
        /// <returns>Version number, one byte per part</returns>
        private int VersionParser(string versionString)
        {
            string[] target = versionString.Split(new char[] { '.' });
            int version = 0;
            for (int i = 0; i < target.Length && i < 4; i++)
            {
                int item;
                if (!int.TryParse(target[i], out item) || item > 256)
                    break;
                version |= item << (3 - i) * 8;
            }
            // A string that yields no value, such as an empty one, falls back to VERSION_DEFAULT.
            if (version == 0)
                return VERSION_DEFAULT;
            return version;

        }

        /// <summary>
        /// Runs after DataTypeRecheck. Each deferred tag whose type is now registered is added to
        /// TagList, and its scope is added to ScopeList unless an entry with that name is already
        /// there. Deferred tags whose type stays unknown are left out without a log entry.
        /// </summary>
        private void TagRecheck(Hashtable DataTypeList, ArrayList TagList, ArrayList ScopeList)
        {
            Hashtable hCheckedScopeList = new Hashtable();
            foreach (TagInfo tagInfo in TagsWithMissingDataType)
            {
                // check tag with having missing datatype.
                if (DataTypeList.ContainsKey(tagInfo.TypeName) && !TagList.Contains(tagInfo))
                {
                    // fix.
                    TagList.Add(tagInfo);
                    if (!hCheckedScopeList.ContainsKey(tagInfo.ScopeName))
                    {
                        ScopeInfo scopeInfo = new ScopeInfo(true);
                        scopeInfo.Info = 0x00000000;
                        scopeInfo.Name = tagInfo.ScopeName;
                        hCheckedScopeList.Add(scopeInfo.Name, scopeInfo);
                    }
                }
            }

            // finally check hCheckedScope & ScopeList
            foreach (DictionaryEntry entry in hCheckedScopeList)
            {
                ScopeInfo scopeInfo = (ScopeInfo)entry.Value;
                bool contained = false;

                // The name check scans ScopeList, so a scope already created by
                // AnalyzeTagAndScopeInfo is not added twice.
                foreach (ScopeInfo addedscopeInfo in ScopeList)
                {
                    if (scopeInfo.Name == addedscopeInfo.Name)
                    {
                        contained = true;
                    }
                }
                if (!contained)
                {
                    ScopeList.Add(scopeInfo);
                }
            }
        }
        // this is a recursed function
        private bool ProcessMissingDataType(Hashtable DataTypeList, ArrayList processedDataType, string missingTypeName, int level)
        {
            // Tries to register one deferred type and returns true when it ends up in
            // DataTypeList. Recursion follows the base types of arrays, pointers, references and
            // subranges, and level caps the depth at about 100. A name not in MissingDataTypes
            // returns false, and one already in DataTypeList is only marked as processed.
            if (level > 100)
            {
                return false;
            }
            level++; // recursive level.
            bool missed = false;

            DictionaryEntry targetEntry = new DictionaryEntry();

            if (MissingDataTypes.ContainsKey(missingTypeName))
            {
                targetEntry.Key = missingTypeName;
                targetEntry.Value = MissingDataTypes[missingTypeName];
            }
            else
            {
                return false;
            }

            if (DataTypeList.ContainsKey(targetEntry.Key))
            {
                // Marked so that DataTypeRecheck removes it from MissingDataTypes.
                processedDataType.Add(targetEntry.Key);
                return true;
            }

            CODESYS3_TagDataType dataType = (CODESYS3_TagDataType)targetEntry.Value;
            switch (dataType.Type)
            {
                // Every path through this case sets missed, so a deferred structure is always
                // registered on its first visit. Members whose type is still pending stay for
                // CheckStructureMembers to judge. Members whose type is unknown even after alias
                // resolution are removed here with an error.
                case (uint)TagDataType.TypeID.STRUCTURE:
                    {
                        ArrayList removeItems = new ArrayList();
                        foreach (TagInfo memberInfo in ((StructureInfo)dataType.SubInfo).MemberList)
                        {
                            if (!DataTypeList.ContainsKey(memberInfo.TypeName))
                            {
                                removeItems.Add(memberInfo);
                            }
                        }
                        if (removeItems.Count == 0)
                        {
                            missed = true;
                        }
                        else
                        {
                            foreach (TagInfo memberInfo in removeItems)
                            {
                                // support alias
                                if (MissingDataTypes.ContainsKey(memberInfo.TypeName))
                                {
                                    // Still missed, continue
                                    missed = true;
                                    continue;
                                }
                                // The alias lookup may turn the member type into a known or
                                // pending name, and the member's TypeName is rewritten to that
                                // name.
                                memberInfo.TypeName = adjustTypeNameEx(_AliasHandler.GetAliasedDataType(memberInfo.TypeName));
                                // support alias end
                                if (MissingDataTypes.ContainsKey(memberInfo.TypeName) || DataTypeList.ContainsKey(memberInfo.TypeName))
                                {
                                    // Still missed, or known through the alias, continue
                                    missed = true;
                                }
                                else
                                {
                                    _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Error,
                                        dataType.Name + "." + memberInfo.Name,
                                        CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_DT_UNKNOWN));
                                    ((StructureInfo)dataType.SubInfo).MemberList.Remove(memberInfo);
                                    missed = true;
                                }
                            }
                        }

                    }

                    break;
                // should to check subinfo for Cosys bug fix version
                case (uint)TagDataType.TypeID.SUBRANGE:
                case (uint)TagDataType.TypeID.ARRAY:
                case (uint)TagDataType.TypeID.REFERENCE:
                case (uint)TagDataType.TypeID.POINTER:
                    // If the base type is already known, this type is registered at once.
                    // Otherwise the base is resolved through aliases and registered recursively
                    // first, and this type is registered only if that succeeds. Other type IDs are
                    // never registered here and stay deferred.
                    if (!DataTypeList.ContainsKey(dataType.SubInfo.BaseTypeName))
                    {
                        // support alias
                        dataType.SubInfo.BaseTypeName = adjustTypeNameEx(_AliasHandler.GetAliasedDataType(dataType.SubInfo.BaseTypeName));
                        // support alias end

                        if (ProcessMissingDataType(DataTypeList, processedDataType, dataType.SubInfo.BaseTypeName, level))
                        {
                            missed = true;
                        }
                    }
                    else
                    {
                        // work around for codesys SP7 bug
                        missed = true;
                    }
                    break;
                default:
                    break;
            }

            // missed here means resolved: the type joins DataTypeList, is marked for removal from
            // MissingDataTypes and gets its place in the output order.
            if (missed)
            {
                // to solve this datatype
                DataTypeList.Add(dataType.Name, dataType);
                processedDataType.Add(dataType.Name);
                _DataTypeKeys.Add(dataType.Name);
            }
            return missed;
        }

        /// <summary>
        /// Final pass over every registered structure. It removes members whose type is still in
        /// MissingDataTypes and members whose type is a pointer back to the same structure, logging
        /// an error for each. Removal waits until the member loop ends, because the list cannot
        /// change while it is being enumerated.
        /// </summary>
        private void CheckStructureMembers(Hashtable DataTypeList)
        {
            // finally check
            foreach (DictionaryEntry entry in DataTypeList)
            {
                CODESYS3_TagDataType dataTypeInfo = (CODESYS3_TagDataType)entry.Value;
                if (dataTypeInfo.Type == (uint)TagDataType.TypeID.STRUCTURE)
                {
                    ArrayList removeItems = new ArrayList();
                    foreach (TagInfo memberInfo in ((StructureInfo)dataTypeInfo.SubInfo).MemberList)
                    {
                        // recheck MemberInfo
                        if (MissingDataTypes.ContainsKey(memberInfo.TypeName))
                        {

                            removeItems.Add(memberInfo);
                            _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Error,
                                                    dataTypeInfo.Name + "." + memberInfo.Name,
                                                    CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_DT_IGNORED_MEMBER));
                        }
                        else if (DataTypeList.ContainsKey(memberInfo.TypeName))
                        {
                            CODESYS3_TagDataType memberTypeInfo = (CODESYS3_TagDataType)DataTypeList[memberInfo.TypeName];
                            if (memberTypeInfo.Type == (uint)TagDataType.TypeID.POINTER &&
                                ((PointerInfo)memberTypeInfo.SubInfo).BaseTypeName == dataTypeInfo.Name)
                            {
                                // recursive definition Pointer
                                removeItems.Add(memberInfo);
                                _importLog.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Error,
                                        dataTypeInfo.Name + "." + memberInfo.Name,
                                        CODESYS3Def.GetErrorMessage(CODESYS3Def.UINT_ERROR_CODE.ERR_DT_RECURSIVE_PTR));

                            }

                        }
                    }
                    foreach (TagInfo memberInfo in removeItems)
                    {
                        ((StructureInfo)dataTypeInfo.SubInfo).MemberList.Remove(memberInfo);
                    }

                }
            }
        }
        /// <summary>
        /// Repeats passes over MissingDataTypes until a pass registers nothing new, since a type
        /// may become resolvable only after another one is registered. Resolved names are removed
        /// after each pass, because MissingDataTypes cannot change while it is being enumerated.
        /// </summary>
        private void DataTypeRecheck(Hashtable DataTypeList)
        {
            ArrayList fixedDataType = new ArrayList();
            int start = DataTypeList.Count;
            bool isReProcessNeeded;
            do
            {
                // Iteration
                foreach (DictionaryEntry entry in MissingDataTypes)
                {
                    int level = 0; // initialize
                    ProcessMissingDataType(DataTypeList, fixedDataType, (string)entry.Key, level);
                }
                foreach (object item in fixedDataType)
                {
                    MissingDataTypes.Remove(item); //error handling
                }
                fixedDataType.Clear(); // remove list
                // A larger count means something was resolved in this pass, so another pass may
                // resolve types that depend on it.
                if (start < DataTypeList.Count)
                {
                    // something is fixed....
                    isReProcessNeeded = true;
                    // save count of DataTypecount
                    start = DataTypeList.Count;
                }
                else
                {
                    isReProcessNeeded = false;
                }
            } while (isReProcessNeeded);

            // Runs once the loop has settled, so it sees the final sets of registered and
            // still-missing types.
            CheckStructureMembers(DataTypeList);
        }

        /// <summary>
        /// The handler is itself the alias table, mapping an IEC name to the type name it aliases.
        /// </summary>
        public class AliasHandler : Hashtable
        {
            /// <summary>
            /// alias dictionary
            /// </summary>
            internal Hashtable _AliasNameDictionary;//key: IEC name value: aliased name

            /// <summary>
            /// AliasHandler constractor.inheritance hash table.
            /// </summary>
            internal AliasHandler()
            {
                // Both names refer to the same table, so ClearAlias and the lookups work on the
                // handler itself.
                _AliasNameDictionary = this;
            }


            /// <summary>
            /// Initialize item of alias
            /// </summary>
            internal void ClearAlias()
            {
                _AliasNameDictionary.Clear();
            }

            /// <summary>
            /// register alias info and get aliased name if there is one.
            /// </summary>
            /// <param name="strIECName">IECName</param>
            /// <returns>Alias String</returns>
            internal string AddAlias(Hashtable attributes, string strIECName)
            {
                // Without aliasedtype, the given name comes back unchanged. With it, the aliased
                // name is returned, and iecname is mapped to it unless that iecname is already
                // mapped, so the first alias seen for a name wins.
                if (attributes.ContainsKey("aliasedtype"))
                {
                    string strAliasedName = (string)attributes["aliasedtype"];
                    if (attributes.ContainsKey("iecname"))
                    {
                        string strIECName1 = (string)attributes["iecname"];
                        if (!_AliasNameDictionary.Contains(strIECName1))
                            _AliasNameDictionary.Add(strIECName1, strAliasedName);
                    }
                    return strAliasedName;
                }
                return strIECName;
            }

            /// <summary>
            /// get direct alias string with checking Alias-Hash.
            /// </summary>
            /// <param name="strIECName">AliasName</param>
            /// <returns>return non-alias Name</returns>
            internal string GetAliasedDataType(string strIECName)
            {
                // Alias handling
                string strRet = strIECName;
                // Follows the alias chain to its end: with A mapped to B and B mapped to C, A
                // gives C. A name with no entry comes back as it is.
                while (_AliasNameDictionary.ContainsKey(strRet))
                {
                    strRet = (string)_AliasNameDictionary[strRet];
                }
                return strRet;
            }
        }
        #endregion
    }
}
