// ドライバ API / Driver API
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.BaseClasses.EditDriver.Def;

namespace BradeVel.Drivers.CODESYS3.TagData
{
    /// <summary>
    /// CODESYS3 Templeate File Driver：Array情報クラス
    /// </summary>
    public class CODESYS3_ArrayInfo : ArrayInfo
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="UseUnicode">true=Unicode</param>
        public CODESYS3_ArrayInfo(
            bool UseUnicode
        )
            : base(UseUnicode)
        {
        }

        /// <summary>
        /// データタイプ正しさチェック・ヘルパー(派生クラスに依存する項目の判定を実装する)
        /// </summary>
        /// <param name="dinfo">　セットされている配列情報</param>
        /// <returns>true = 正しい / false = 正しくない</returns>
        protected override bool ChkDimInfoBound(ArrayInfo.DimensionInfo dinfo)
        {
            // BIT5 Invalid data type info
            if (int.MinValue > dinfo.LowerBound
                || int.MaxValue < dinfo.LowerBound
                || int.MinValue > dinfo.UpperBound
                || int.MaxValue < dinfo.UpperBound)
            {
                // The bounds must fit in a 32-bit signed int; for example an upper bound of
                // 2147483648 is rejected.
                return false;
            }

            return true;
        }
    }
}
