/*
 * Lets the unsigned integer types Byte_, Word_, DWord_ and LWord_ serve as subrange base types,
 * each ranging from zero to its unsigned maximum, and leaves every other type to the base class.
 * GetRange asks IsSupportSubrangeBaseDataType first, so a type that neither this class nor the
 * base accepts yields false with both bounds at zero.
 */
using System;
// ドライバ API / Driver API
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.Def;

namespace BradeVel.Drivers.CODESYS3.TagData
{
    /// <summary>
    /// CODESYS3 Templeate File Driver：SubRange情報クラス
    /// </summary>
    public class CODESYS3_SubRangeInfo : SubRangeInfo
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="UseUnicode">true=Unicode</param>
        public CODESYS3_SubRangeInfo(
            bool UseUnicode
        )
            : base(UseUnicode)
        {
        }

        /// <summary>
        /// ベースデータタイプ対応の可否
        /// </summary>
        public override bool IsSupportSubrangeBaseDataType(TypeID id)
        {
            // Only the four unsigned cases set this to true; every other id returns the base
            // answer directly from the default branch.
            bool ret = false;
            switch (id)
            {
                // 符号なし整数型
                case TypeID.Byte_:
                case TypeID.Word_:
                case TypeID.DWord_:
                case TypeID.LWord_:
                    ret = true;
                    break;
                // 上記以外のデータタイプは基底クラスに従う
                default:
                    return base.IsSupportSubrangeBaseDataType(id);
            }

            return ret;
        }

        /// <summary>
        /// ベースデータタイプ毎の SubRange 範囲を取得
        /// </summary>
        public override bool GetRange(TypeID id, out decimal MinLowRange, out decimal MaxHighRange)
        {
            // Both out values are zeroed first so they are assigned even on the early false
            // return.
            MinLowRange = 0;
            MaxHighRange = 0;

            // The check goes through the virtual method, so a further override also decides which
            // types get a range here.
            if (!IsSupportSubrangeBaseDataType(id))
            {
                return false;
            }

            bool ret = true;
            switch (id)
            {
                case TypeID.Byte_:
                    MinLowRange = 0;
                    MaxHighRange = Byte.MaxValue;
                    break;
                case TypeID.Word_:
                    MinLowRange = 0;
                    MaxHighRange = UInt16.MaxValue;
                    break;
                case TypeID.DWord_:
                    MinLowRange = 0;
                    MaxHighRange = UInt32.MaxValue;
                    break;
                case TypeID.LWord_:
                    MinLowRange = 0;
                    // The bounds are decimal, which holds UInt64.MaxValue (18446744073709551615)
                    // exactly.
                    MaxHighRange = UInt64.MaxValue;
                    break;
                default:
                    // Types the base class accepted but not listed above get their bounds from the
                    // base class.
                    return base.GetRange(id, out MinLowRange, out MaxHighRange);
            }
            return ret;
        }
    }
}
