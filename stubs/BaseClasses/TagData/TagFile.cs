// Stand-in for the host designer's base-class library (BradeVel.BaseClasses.EditDriver):
// tags, scopes, tag files and the tag data of one PLC code, saved in the stand-in's own plain
// text format (one tab-separated record a line).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;

namespace BradeVel.BaseClasses.EditDriver.TagData
{
    public enum OverWriteMode
    {
        Skip,
        OverWrite
    }

    public class TagInfo
    {
        private readonly bool _UseUnicode;
        internal uint _Type;

        public TagInfo(bool UseUnicode)
        {
            _UseUnicode = UseUnicode;
            Name = TypeName = ScopeName = "";
        }

        public string Name { get; set; }
        public string TypeName { get; set; }
        public string ScopeName { get; set; }
        public ushort ScopeIndex { get; set; }
        /// <summary>Access bits: 0x40 read only, 0x80 write only, 0xC0 no access.</summary>
        public ushort Info2 { get; private set; }

        public void SetInfo2(ushort info2)
        {
            Info2 = info2;
        }

        /// <summary>Type code: the base type's, or the kind of the user-defined type (41 and up).</summary>
        public uint Type
        {
            get { return _Type != 0 ? _Type : (uint)TagDataType.GetBaseDataTypeID(TypeName, true); }
        }

        public string HashKey
        {
            get { return ScopeIndex + ":" + Name.ToUpperInvariant(); }
        }

        public TagInfo Clone()
        {
            TagInfo copy = (TagInfo)MemberwiseClone();
            return copy;
        }
    }

    public class ScopeInfo
    {
        public ScopeInfo(bool UseUnicode)
        {
            Name = "";
        }

        public uint Info { get; set; }
        public string Name { get; set; }

        public string HashKey
        {
            get { return Name.ToUpperInvariant(); }
        }
    }

    public class TagFile
    {
        private readonly bool _UseUnicode;
        protected internal DriverTagData parent;

        public ArrayList ScopeInfos = new ArrayList();
        public ArrayList Tags = new ArrayList();
        /// <summary>Data types by name, any case.</summary>
        public Hashtable DataTypes = new Hashtable(StringComparer.OrdinalIgnoreCase);

        public TagFile(bool UseUnicode)
        {
            _UseUnicode = UseUnicode;
            Name = "";
        }

        public bool IsUseUnicodeString
        {
            get { return _UseUnicode; }
        }

        public virtual bool IsSuportScopeInfo
        {
            get { return true; }
        }

        public string Name { get; set; }
        public ushort Model { get; set; }

        /// <summary>The tags of a 16-bit type (codes 8, 9 and 10).</summary>
        public ArrayList Tag16BitType
        {
            get { return TagsWhere(t => t.Type == 8 || t.Type == 9 || t.Type == 10); }
        }

        /// <summary>The tags of a user-defined type (codes 41 and up).</summary>
        public ArrayList TagUdefType
        {
            get { return TagsWhere(t => t.Type >= 41); }
        }

        private ArrayList TagsWhere(Predicate<TagInfo> match)
        {
            ArrayList list = new ArrayList();
            foreach (TagInfo tag in Tags)
            {
                if (match(tag)) list.Add(tag);
            }
            return list;
        }

        #region Checks

        public virtual uint IsValidScopeInfo(ScopeInfo info, bool OverWrite)
        {
            if (info == null) return 0xFFFFFFFF;
            if (info.Name.Length == 0) return 9u;
            return (!OverWrite && ContainsScopeInfo(info.HashKey)) ? 8u : 0u;
        }

        public virtual uint IsValidTagInfo(TagInfo info, bool OverWrite)
        {
            if (info == null) return 0xFFFFFFFF;
            if (info.Name.Length == 0) return 9u;
            return (!OverWrite && ContainsTagInfo(info.HashKey)) ? 8u : 0u;
        }

        public virtual TagDataType NewTagDataTypeHelper()
        {
            return new TagDataType(_UseUnicode);
        }

        #endregion

        #region Import

        /// <summary>
        /// Imports analysed lists: data types, then scopes, then tags, counting successes and
        /// errors in the returned log.
        /// </summary>
        public virtual ImportLog Import(string filePath, ArrayList DataTypeList, ArrayList TagList, ArrayList ScopeList, ArrayList AddrInfoList, OverWriteMode OverWrite)
        {
            ImportLog log = new ImportLog(ImportLog.WorkKind.Import, filePath);
            if (DataTypeList != null)
            {
                foreach (TagDataType dataType in DataTypeList)
                {
                    // Members get their type codes before the driver compares them with an existing type's.
                    foreach (TagInfo member in dataType.MemberList ?? new ArrayList()) member._Type = TypeCodeOf(member.TypeName);
                    uint code = AddTagDataType(dataType, AddrInfoList, OverWrite == OverWriteMode.OverWrite);
                    if (code == 0u)
                    {
                        log.AddLogWithResource(ImportLog.DataKind.Datatype, LogList.LogKind.Info, dataType.Name, "XML_INFO_IMPORT_SUCCESS");
                        log[ImportLog.DataKind.Datatype].SuccessCount++;
                    }
                    else
                    {
                        log.AddLog(ImportLog.DataKind.Datatype, LogList.LogKind.Error, dataType.Name, code);
                        log[ImportLog.DataKind.Datatype].ErrorCount++;
                    }
                }
            }
            ImportScopeInfo(log, ScopeList, ref OverWrite);
            ImportTagData(log, TagList, AddrInfoList, ref OverWrite);
            return log;
        }

        protected virtual int ImportScopeInfo(ImportLog log, ArrayList ScopeList, ref OverWriteMode OverWrite)
        {
            int count = 0;
            if (ScopeList == null) return 0;
            foreach (ScopeInfo info in ScopeList)
            {
                uint code = AddScopeInfo(info, OverWrite == OverWriteMode.OverWrite);
                if (code == 0u)
                {
                    count++;
                    log[ImportLog.DataKind.ScopeInfos].SuccessCount++;
                }
                else
                {
                    log.AddLog(ImportLog.DataKind.ScopeInfos, LogList.LogKind.Error, info.Name, code);
                    log[ImportLog.DataKind.ScopeInfos].ErrorCount++;
                }
            }
            return count;
        }

        /// <summary>Each tag gets its scope's index and is added when IsValidTagInfo answers 0.</summary>
        protected virtual int ImportTagData(ImportLog log, ArrayList TagList, ArrayList AddrInfoList, ref OverWriteMode OverWrite)
        {
            int count = 0;
            if (TagList == null) return 0;
            foreach (TagInfo info in TagList)
            {
                // A scope that the file lacks (-1) gives an index past its scopes.
                if (IsSuportScopeInfo) info.ScopeIndex = (ushort)GetScopeIndex(info.ScopeName);
                uint code = TypeCodeOf(info.TypeName) == 0 ? 32u : IsValidTagInfo(info, OverWrite == OverWriteMode.OverWrite);
                if (code == 0u)
                {
                    AddTagInfo(info);
                    count++;
                    log.AddLogWithResource(ImportLog.DataKind.Tag, LogList.LogKind.Info, info.Name, "XML_INFO_IMPORT_SUCCESS");
                    log[ImportLog.DataKind.Tag].SuccessCount++;
                }
                else
                {
                    log.AddLog(ImportLog.DataKind.Tag, LogList.LogKind.Error, info.Name, code);
                    log[ImportLog.DataKind.Tag].ErrorCount++;
                }
            }
            return count;
        }

        /// <summary>
        /// Adds a data type after its own checks (name and sub-information) and after the types
        /// it names are known; 0 when added.
        /// </summary>
        public virtual uint AddTagDataType(TagDataType DataType, ArrayList AddrList, bool OverWrite)
        {
            if (!OverWrite && ContainsDataType(DataType.Name)) return 8u;
            TagInfo errorMember;
            uint code = DataType.IsValid(out errorMember);
            if (code != 0u) return code;
            if (DataType.MemberList != null)
            {
                foreach (TagInfo member in DataType.MemberList)
                {
                    member._Type = TypeCodeOf(member.TypeName);
                    if (member._Type == 0) return 32u;
                }
            }
            else if (DataType.SubInfo != null && DataType.SubInfo.BaseTypeName != null && TypeCodeOf(DataType.SubInfo.BaseTypeName) == 0)
            {
                return 32u;
            }
            DataTypes[DataType.Name] = DataType;
            return 0u;
        }

        /// <summary>The type code of a type name: a base type's, or the kind of a data type of this file.</summary>
        public uint TypeCodeOf(string typeName)
        {
            TagDataType.TypeID id = TagDataType.GetBaseDataTypeID(typeName, true);
            if (id != TagDataType.TypeID.UNKNOWN) return (uint)id;
            TagDataType dataType = GetDataType(typeName);
            return dataType != null ? dataType.Type : 0u;
        }

        #endregion

        #region Scopes, tags and data types

        public bool ContainsScopeInfo(string hashKey)
        {
            return GetScopeIndex(hashKey) >= 0;
        }

        public ScopeInfo GetScopeInfo(string name)
        {
            int index = GetScopeIndex(name);
            return index >= 0 ? (ScopeInfo)ScopeInfos[index] : null;
        }

        /// <summary>The index of the scope of that name in any case; -1 when there is none.</summary>
        public int GetScopeIndex(string name)
        {
            for (int i = 0; i < ScopeInfos.Count; i++)
            {
                if (string.Equals(((ScopeInfo)ScopeInfos[i]).Name, name, StringComparison.OrdinalIgnoreCase)) return i;
            }
            return -1;
        }

        public uint AddScopeInfo(ScopeInfo info, bool OverWrite)
        {
            uint code = IsValidScopeInfo(info, OverWrite);
            if (code != 0u) return code;
            int index = GetScopeIndex(info.Name);
            if (index >= 0) ScopeInfos[index] = info;
            else ScopeInfos.Add(info);
            return 0u;
        }

        /// <summary>Removes a scope that no tag uses; 0 when removed.</summary>
        public uint RemoveScopeInfo(string name)
        {
            int index = GetScopeIndex(name);
            if (index < 0) return 1u;
            foreach (TagInfo tag in Tags)
            {
                if (tag.ScopeIndex == index) return 2u;
            }
            ScopeInfos.RemoveAt(index);
            foreach (TagInfo tag in Tags)
            {
                if (tag.ScopeIndex > index) tag.ScopeIndex--;
            }
            return 0u;
        }

        public bool ContainsTagInfo(string hashKey)
        {
            return GetTagInfo(hashKey) != null;
        }

        public bool ContainsTagInfo(ushort scopeIndex, string name)
        {
            return GetTagInfo(scopeIndex, name) != null;
        }

        public TagInfo GetTagInfo(string hashKey)
        {
            foreach (TagInfo tag in Tags)
            {
                if (string.Equals(tag.HashKey, hashKey, StringComparison.OrdinalIgnoreCase)) return tag;
            }
            return null;
        }

        public TagInfo GetTagInfo(ushort scopeIndex, string name)
        {
            return GetTagInfo(scopeIndex + ":" + name);
        }

        /// <summary>Adds a tag, or replaces the tag of the same scope and name.</summary>
        public void AddTagInfo(TagInfo info)
        {
            info._Type = TypeCodeOf(info.TypeName);
            TagInfo old = GetTagInfo(info.HashKey);
            if (old != null) Tags[Tags.IndexOf(old)] = info;
            else Tags.Add(info);
        }

        public bool RemoveTagInfo(TagInfo info)
        {
            if (!Tags.Contains(info)) return false;
            Tags.Remove(info);
            return true;
        }

        public bool ContainsDataType(string name)
        {
            return DataTypes.ContainsKey(name);
        }

        public TagDataType GetDataType(string name)
        {
            return name != null ? DataTypes[name] as TagDataType : null;
        }

        /// <summary>Removes a data type that no tag, member or other type uses; 0 when removed.</summary>
        public uint RemoveDataType(string name)
        {
            if (!ContainsDataType(name)) return 1u;
            foreach (TagInfo tag in Tags)
            {
                if (string.Equals(tag.TypeName, name, StringComparison.OrdinalIgnoreCase)) return 2u;
            }
            foreach (TagDataType dataType in DataTypes.Values)
            {
                if (dataType.SubInfo != null && string.Equals(dataType.SubInfo.BaseTypeName, name, StringComparison.OrdinalIgnoreCase)) return 2u;
                if (dataType.MemberList == null) continue;
                foreach (TagInfo member in dataType.MemberList)
                {
                    if (string.Equals(member.TypeName, name, StringComparison.OrdinalIgnoreCase)) return 2u;
                }
            }
            DataTypes.Remove(name);
            return 0u;
        }

        #endregion
    }

    /// <summary>The tag files of one PLC code.</summary>
    public class DriverTagData
    {
        protected int _ModelMasking = 0xFFFF;
        protected bool _UseUnicode;
        protected uint _PlcCode;
        protected IDriverProperty _DrvProp;

        public ArrayList TagFiles = new ArrayList();

        public DriverTagData(uint MyPlcCode, bool UseUnicode, IDriverProperty dp)
        {
            _PlcCode = MyPlcCode;
            _UseUnicode = UseUnicode;
            _DrvProp = dp;
        }

        /// <summary>The tag file whose model matches under the model mask; null when there is none.</summary>
        public TagFile GetTagFile(ushort model)
        {
            foreach (TagFile file in TagFiles)
            {
                if ((file.Model & _ModelMasking) == (model & _ModelMasking)) return file;
            }
            return null;
        }

        /// <summary>Stores a tag file, replacing the one of the same model.</summary>
        public bool SetTagFile(TagFile file)
        {
            file.parent = this;
            TagFile old = GetTagFile(file.Model);
            if (old != null) TagFiles[TagFiles.IndexOf(old)] = file;
            else TagFiles.Add(file);
            return true;
        }

        public virtual TagFile NewTagFileHelper()
        {
            return new TagFile(_UseUnicode);
        }

        /// <summary>Reads tag data written by Save; 0 when read.</summary>
        public virtual uint Load(ref byte[] Buffer, int StartPos, uint Size)
        {
            TagFiles.Clear();
            TagFile file = null;
            TagDataType dataType = null;
            string text = Encoding.UTF8.GetString(Buffer, StartPos, (int)Size);
            foreach (string line in text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] f = line.Split('\t');
                switch (f[0])
                {
                    case "MASK": _ModelMasking = int.Parse(f[1]); break;
                    case "FILE":
                        file = NewTagFileHelper();
                        file.Model = ushort.Parse(f[1]);
                        file.Name = f[2];
                        file.parent = this;
                        TagFiles.Add(file);
                        break;
                    case "SCOPE": file.ScopeInfos.Add(new ScopeInfo(_UseUnicode) { Name = f[1], Info = uint.Parse(f[2]) }); break;
                    case "TYPE":
                        dataType = file.NewTagDataTypeHelper();
                        dataType.Name = f[1];
                        dataType.Type = uint.Parse(f[2]);
                        dataType.DataSize = uint.Parse(f[3]);
                        dataType.SubInfo = dataType.CreateSubInfo((TagDataType.TypeID)dataType.Type);
                        if (dataType.SubInfo != null && f[4].Length > 0) dataType.SubInfo.BaseTypeName = f[4];
                        file.DataTypes[dataType.Name] = dataType;
                        break;
                    case "MEMBER": ((StructureInfo)dataType.SubInfo).MemberList.Add(ReadTag(f)); break;
                    case "DIM": ((ArrayInfo)dataType.SubInfo).DimensionList.Add(new ArrayInfo.DimensionInfo { LowerBound = long.Parse(f[1]), UpperBound = long.Parse(f[2]) }); break;
                    case "RANGE":
                        ((SubRangeInfo)dataType.SubInfo).LowRange = decimal.Parse(f[1], CultureInfo.InvariantCulture);
                        ((SubRangeInfo)dataType.SubInfo).HighRange = decimal.Parse(f[2], CultureInfo.InvariantCulture);
                        break;
                    case "ENUM": ((EnumInfo)dataType.SubInfo).EnumList.Add(new EnumInfo.EnumData { String = f[1], Value = long.Parse(f[2]) }); break;
                    case "TAG": file.Tags.Add(ReadTag(f)); break;
                }
            }
            foreach (TagFile each in TagFiles)
            {
                foreach (TagInfo tag in each.Tags) tag._Type = each.TypeCodeOf(tag.TypeName);
                foreach (TagDataType type in each.DataTypes.Values)
                {
                    if (type.MemberList == null) continue;
                    foreach (TagInfo member in type.MemberList) member._Type = each.TypeCodeOf(member.TypeName);
                }
            }
            return 0;
        }

        private TagInfo ReadTag(string[] f)
        {
            TagInfo tag = new TagInfo(_UseUnicode) { Name = f[1], TypeName = f[2], ScopeName = f[3], ScopeIndex = ushort.Parse(f[4]) };
            tag.SetInfo2(ushort.Parse(f[5]));
            return tag;
        }

        /// <summary>The tag data in the format that Load reads.</summary>
        public byte[] Save()
        {
            StringWriter w = new StringWriter(CultureInfo.InvariantCulture);
            w.Write("MASK\t{0}\n", _ModelMasking);
            foreach (TagFile file in TagFiles)
            {
                w.Write("FILE\t{0}\t{1}\n", file.Model, file.Name);
                foreach (ScopeInfo scope in file.ScopeInfos) w.Write("SCOPE\t{0}\t{1}\n", scope.Name, scope.Info);
                ArrayList names = new ArrayList(file.DataTypes.Keys);
                names.Sort(StringComparer.OrdinalIgnoreCase);
                foreach (string name in names)
                {
                    TagDataType type = (TagDataType)file.DataTypes[name];
                    w.Write("TYPE\t{0}\t{1}\t{2}\t{3}\n", type.Name, type.Type, type.DataSize, type.SubInfo != null ? type.SubInfo.BaseTypeName : "");
                    if (type.MemberList != null)
                    {
                        foreach (TagInfo member in type.MemberList) WriteTag(w, "MEMBER", member);
                    }
                    if (type.SubInfo is ArrayInfo)
                    {
                        foreach (ArrayInfo.DimensionInfo dim in ((ArrayInfo)type.SubInfo).DimensionList) w.Write("DIM\t{0}\t{1}\n", dim.LowerBound, dim.UpperBound);
                    }
                    if (type.SubInfo is SubRangeInfo)
                    {
                        w.Write("RANGE\t{0}\t{1}\n", ((SubRangeInfo)type.SubInfo).LowRange, ((SubRangeInfo)type.SubInfo).HighRange);
                    }
                    if (type.SubInfo is EnumInfo)
                    {
                        foreach (EnumInfo.EnumData data in ((EnumInfo)type.SubInfo).EnumList) w.Write("ENUM\t{0}\t{1}\n", data.String, data.Value);
                    }
                }
                foreach (TagInfo tag in file.Tags) WriteTag(w, "TAG", tag);
            }
            return Encoding.UTF8.GetBytes(w.ToString());
        }

        private static void WriteTag(StringWriter w, string record, TagInfo tag)
        {
            w.Write("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\n", record, tag.Name, tag.TypeName, tag.ScopeName, tag.ScopeIndex, tag.Info2);
        }
    }
}
