// ドライバ API / Driver API
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.Def;

namespace BradeVel.Drivers.CODESYS3.TagData
{
    /// <summary>
    /// CODESYS3 Templeate File Driver：Structure DataType クラス
    /// </summary>
    public class CODESYS3_TagDataType : TagDataType
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="UseUnicode">true=Unicode</param>
        public CODESYS3_TagDataType(
            bool UseUnicode
        )
            : base(UseUnicode)
        {
        }

        /// <summary>
        /// 文字列用最大データサイズ取得
        /// </summary>
        public override uint GetMaxDataSize4String()
        {
            // The string size limit is set to the largest uint, 4294967295, so this limit rejects
            // no size below that.
            return uint.MaxValue;
        }

        /// <summary>
        /// 名称 正しさチェック
        /// </summary>
        public override bool IsValidName(
            string strName	    // 名称
            , int MaxNameLength  // 名称の最大長さ
            )
        {
            // MaxNameLength is ignored: names are always checked against a fixed length of 255 as
            // data-type names, using the Unicode setting given to the constructor.
            return CODESYS3Def.IsValidIECNames(strName, 255, CODESYS3Def.TagNameTypes.NAME_DATATYPE, IsUseUnicodeString);
        }

        //* ----
        //* 派生クラスヘルパーメソッド
        protected override BaseSubDataType NewStructureInfoHelper()
        {
            // Each factory passes this instance's Unicode flag on, so sub-types that the base
            // class creates are CODESYS3 variants with the same setting and run the CODESYS3
            // validity checks.
            return new CODESYS3_StructureInfo(IsUseUnicodeString);
        }
        protected override BaseSubDataType NewArrayInfoHelper()
        {
            return new CODESYS3_ArrayInfo(IsUseUnicodeString);
        }
        protected override BaseSubDataType NewSubRangeInfoHelper()
        {
            return new CODESYS3_SubRangeInfo(IsUseUnicodeString);
        }
        protected override TagDataType NewTagDataTypeHelper()
        {
            // Copies or new data types made by the base class stay CODESYS3_TagDataType.
            return new CODESYS3_TagDataType(IsUseUnicodeString);
        }
    }
}
