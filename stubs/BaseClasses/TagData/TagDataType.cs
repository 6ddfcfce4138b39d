// Stand-in for the host designer's base-class library (BradeVel.BaseClasses.EditDriver):
// data types of a tag file and their sub-information (structure, array, sub-range, enum,
// pointer, alias), with the checks a tag file makes before it takes a data type.
using System;
using System.Collections;

namespace BradeVel.BaseClasses.EditDriver.Def
{
    /// <summary>Integer kinds for which a sub-range may be defined.</summary>
    public enum TypeID
    {
        Unknown_,
        SInt_,
        Int_,
        DInt_,
        LInt_,
        Byte_,
        Word_,
        DWord_,
        LWord_
    }
}

namespace BradeVel.BaseClasses.EditDriver.TagData
{
    public class TagDataType
    {
        /// <summary>
        /// Type codes. 1 to 40 are the IEC types (8, 9 and 10 the 16-bit ones), 41 and up the
        /// user-defined kinds.
        /// </summary>
        public enum TypeID : uint
        {
            UNKNOWN = 0, BIT = 1, BOOL = 2, SINT = 5, USINT = 6, BYTE = 7, INT = 8, UINT = 9, WORD = 10,
            DINT = 11, UDINT = 12, DWORD = 13, LINT = 14, ULINT = 15, LWORD = 16, REAL = 17, LREAL = 18,
            STRING = 19, WSTRING = 20, TIME = 21, LTIME = 22, DATE = 23, TIME_OF_DAY = 24, DATE_AND_TIME = 25,
            ENUM = 41, SUBRANGE = 42, ARRAY = 43, STRUCTURE = 44, POINTER = 45, REFERENCE = 46
        }

        private readonly bool _UseUnicode;

        public TagDataType(bool UseUnicode)
        {
            _UseUnicode = UseUnicode;
            Name = "";
        }

        public bool IsUseUnicodeString
        {
            get { return _UseUnicode; }
        }

        public string Name { get; set; }
        public uint Type { get; set; }
        /// <summary>Size in bits (strings: characters times 8).</summary>
        public uint DataSize { get; set; }
        public BaseSubDataType SubInfo { get; set; }

        /// <summary>The members of a structure; null for other kinds.</summary>
        public ArrayList MemberList
        {
            get { StructureInfo info = SubInfo as StructureInfo; return info != null ? info.MemberList : null; }
        }

        /// <summary>The base type code of the sub-information's base type (array element and the like).</summary>
        public uint BaseType
        {
            get { return SubInfo != null && SubInfo.BaseTypeName != null ? (uint)GetBaseDataTypeID(SubInfo.BaseTypeName, true) : 0u; }
        }

        public BaseSubDataType CreateSubInfo(TypeID id)
        {
            switch (id)
            {
                case TypeID.STRUCTURE: return NewStructureInfoHelper();
                case TypeID.ARRAY: return NewArrayInfoHelper();
                case TypeID.SUBRANGE: return NewSubRangeInfoHelper();
                case TypeID.ENUM: return new EnumInfo(_UseUnicode);
                case TypeID.POINTER: return new PointerInfo(_UseUnicode);
                case TypeID.REFERENCE: return new AliasInfo(_UseUnicode);
            }
            return null;
        }

        /// <summary>The type code of a type class word such as "Int", "DateAndTime" or "Userdef".</summary>
        public uint GetTypeIdFromString(string typeClass)
        {
            TypeID id = GetBaseDataTypeID(typeClass, true);
            if (id != TypeID.UNKNOWN) return (uint)id;
            switch ((typeClass ?? "").ToUpperInvariant())
            {
                case "STRING":
                case "WSTRING": return (uint)TypeID.STRING;
                case "DATEANDTIME": return (uint)TypeID.DATE_AND_TIME;
                case "TIMEOFDAY": return (uint)TypeID.TIME_OF_DAY;
                case "ENUM": return (uint)TypeID.ENUM;
                case "SUBRANGE": return (uint)TypeID.SUBRANGE;
                case "ARRAY": return (uint)TypeID.ARRAY;
                case "USERDEF": return (uint)TypeID.STRUCTURE;
                case "POINTER": return (uint)TypeID.POINTER;
                case "REFERENCE": return (uint)TypeID.REFERENCE;
            }
            return 0;
        }

        /// <summary>
        /// True for the types of fixed size. Strings have a length of their own and are data
        /// types of a tag file (their DataSize the length).
        /// </summary>
        public static bool IsBaseDataType(TypeID id)
        {
            return id != TypeID.UNKNOWN && id < TypeID.ENUM && id != TypeID.STRING && id != TypeID.WSTRING;
        }

        /// <summary>The base type of that name (BIT, BOOL, INT ...), UNKNOWN for any other name.</summary>
        public static TypeID GetBaseDataTypeID(string name, bool ignoreCase)
        {
            foreach (TypeID id in Enum.GetValues(typeof(TypeID)))
            {
                if (IsBaseDataType(id) && string.Compare(id.ToString(), name, ignoreCase) == 0) return id;
            }
            return TypeID.UNKNOWN;
        }

        public static string GetBaseDataTypeName(TypeID id)
        {
            return id.ToString();
        }

        public virtual uint GetMaxDataSize4String()
        {
            return 255 * 8;
        }

        public virtual bool IsValidName(string strName, int MaxNameLength)
        {
            return !string.IsNullOrEmpty(strName) && strName.Length <= MaxNameLength;
        }

        /// <summary>0 when the type may be taken, else the error code of TagDef.GetErrorString.</summary>
        public virtual uint IsValid(out TagInfo error_member)
        {
            error_member = null;
            if (!IsValidName(Name, 255)) return 9u;
            if (Type == (uint)TypeID.STRING && (DataSize == 0 || DataSize > GetMaxDataSize4String())) return 30u;
            return SubInfo != null ? SubInfo.IsValid(out error_member) : 0u;
        }

        /// <summary>A copy of this type, made through the driver's helper so its class is kept.</summary>
        public TagDataType Clone()
        {
            TagDataType copy = NewTagDataTypeHelper();
            copy.Name = Name;
            copy.Type = Type;
            copy.DataSize = DataSize;
            copy.SubInfo = SubInfo != null ? copy.CreateSubInfo((TypeID)Type) : null;
            if (copy.SubInfo != null) SubInfo.CopyTo(copy.SubInfo);
            return copy;
        }

        protected virtual BaseSubDataType NewStructureInfoHelper()
        {
            return new StructureInfo(_UseUnicode);
        }

        protected virtual BaseSubDataType NewArrayInfoHelper()
        {
            return new ArrayInfo(_UseUnicode);
        }

        protected virtual BaseSubDataType NewSubRangeInfoHelper()
        {
            return new SubRangeInfo(_UseUnicode);
        }

        protected virtual TagDataType NewTagDataTypeHelper()
        {
            return new TagDataType(_UseUnicode);
        }
    }

    public class BaseSubDataType
    {
        private readonly bool _UseUnicode;

        public BaseSubDataType(bool UseUnicode)
        {
            _UseUnicode = UseUnicode;
        }

        public bool IsUseUnicodeString
        {
            get { return _UseUnicode; }
        }

        public string BaseTypeName { get; set; }

        public virtual uint IsValid(out TagInfo error_member)
        {
            error_member = null;
            return 0u;
        }

        public virtual void CopyTo(BaseSubDataType copy)
        {
            copy.BaseTypeName = BaseTypeName;
        }
    }

    public class StructureInfo : BaseSubDataType
    {
        public ArrayList MemberList = new ArrayList();

        public StructureInfo(bool UseUnicode) : base(UseUnicode)
        {
        }

        public uint AdditionalInfo { get; set; }

        public override uint IsValid(out TagInfo error_member)
        {
            error_member = null;
            return MemberList.Count > 0 ? 0u : 27u;
        }

        public override void CopyTo(BaseSubDataType copy)
        {
            base.CopyTo(copy);
            StructureInfo info = (StructureInfo)copy;
            info.AdditionalInfo = AdditionalInfo;
            foreach (TagInfo member in MemberList) info.MemberList.Add(member.Clone());
        }
    }

    public class ArrayInfo : BaseSubDataType
    {
        public struct DimensionInfo
        {
            public long LowerBound;
            public long UpperBound;
        }

        public ArrayList DimensionList = new ArrayList();

        public ArrayInfo(bool UseUnicode) : base(UseUnicode)
        {
        }

        /// <summary>30 when a dimension is refused by ChkDimInfoBound or its bounds are reversed.</summary>
        public override uint IsValid(out TagInfo error_member)
        {
            error_member = null;
            if (DimensionList.Count == 0) return 30u;
            foreach (DimensionInfo dinfo in DimensionList)
            {
                if (dinfo.LowerBound > dinfo.UpperBound || !ChkDimInfoBound(dinfo)) return 30u;
            }
            return 0u;
        }

        protected virtual bool ChkDimInfoBound(DimensionInfo dinfo)
        {
            return true;
        }

        public override void CopyTo(BaseSubDataType copy)
        {
            base.CopyTo(copy);
            ((ArrayInfo)copy).DimensionList.AddRange(DimensionList);
        }
    }

    public class SubRangeInfo : BaseSubDataType
    {
        public SubRangeInfo(bool UseUnicode) : base(UseUnicode)
        {
        }

        public decimal LowRange { get; set; }
        public decimal HighRange { get; set; }

        public virtual bool IsSupportSubrangeBaseDataType(Def.TypeID id)
        {
            return id == Def.TypeID.SInt_ || id == Def.TypeID.Int_ || id == Def.TypeID.DInt_ || id == Def.TypeID.LInt_;
        }

        public virtual bool GetRange(Def.TypeID id, out decimal MinLowRange, out decimal MaxHighRange)
        {
            MinLowRange = 0;
            MaxHighRange = 0;
            switch (id)
            {
                case Def.TypeID.SInt_: MinLowRange = sbyte.MinValue; MaxHighRange = sbyte.MaxValue; return true;
                case Def.TypeID.Int_: MinLowRange = short.MinValue; MaxHighRange = short.MaxValue; return true;
                case Def.TypeID.DInt_: MinLowRange = int.MinValue; MaxHighRange = int.MaxValue; return true;
                case Def.TypeID.LInt_: MinLowRange = long.MinValue; MaxHighRange = long.MaxValue; return true;
            }
            return false;
        }

        /// <summary>The sub-range kind of an integer base type name.</summary>
        public static Def.TypeID GetSubRangeTypeID(string baseTypeName)
        {
            switch (TagDataType.GetBaseDataTypeID(baseTypeName, true))
            {
                case TagDataType.TypeID.SINT: return Def.TypeID.SInt_;
                case TagDataType.TypeID.INT: return Def.TypeID.Int_;
                case TagDataType.TypeID.DINT: return Def.TypeID.DInt_;
                case TagDataType.TypeID.LINT: return Def.TypeID.LInt_;
                case TagDataType.TypeID.USINT:
                case TagDataType.TypeID.BYTE: return Def.TypeID.Byte_;
                case TagDataType.TypeID.UINT:
                case TagDataType.TypeID.WORD: return Def.TypeID.Word_;
                case TagDataType.TypeID.UDINT:
                case TagDataType.TypeID.DWORD: return Def.TypeID.DWord_;
                case TagDataType.TypeID.ULINT:
                case TagDataType.TypeID.LWORD: return Def.TypeID.LWord_;
            }
            return Def.TypeID.Unknown_;
        }

        /// <summary>30 when the range is reversed or lies outside the range of its base type.</summary>
        public override uint IsValid(out TagInfo error_member)
        {
            error_member = null;
            decimal min, max;
            if (!GetRange(GetSubRangeTypeID(BaseTypeName), out min, out max)) return 30u;
            return (min <= LowRange && LowRange <= HighRange && HighRange <= max) ? 0u : 30u;
        }

        public override void CopyTo(BaseSubDataType copy)
        {
            base.CopyTo(copy);
            ((SubRangeInfo)copy).LowRange = LowRange;
            ((SubRangeInfo)copy).HighRange = HighRange;
        }
    }

    public class EnumInfo : BaseSubDataType
    {
        public struct EnumData
        {
            public string String;
            public long Value;
        }

        public ArrayList EnumList = new ArrayList();

        public EnumInfo(bool UseUnicode) : base(UseUnicode)
        {
        }

        public override void CopyTo(BaseSubDataType copy)
        {
            base.CopyTo(copy);
            ((EnumInfo)copy).EnumList.AddRange(EnumList);
        }
    }

    public class PointerInfo : BaseSubDataType
    {
        public PointerInfo(bool UseUnicode) : base(UseUnicode)
        {
        }
    }

    public class AliasInfo : BaseSubDataType
    {
        public AliasInfo(bool UseUnicode) : base(UseUnicode)
        {
        }
    }
}
