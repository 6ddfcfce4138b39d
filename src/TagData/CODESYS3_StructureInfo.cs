using System;
using BradeVel.BaseClasses.EditDriver.Def;
using BradeVel.BaseClasses.EditDriver.TagData;
using System.Collections;

namespace BradeVel.Drivers.CODESYS3.TagData
{
    /// <summary>
    /// CODESYS3 Templeate File Driver：Structure定義情報クラス
    /// </summary>
    public class CODESYS3_StructureInfo : StructureInfo
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="UseUnicode">true=Unicode</param>
        public CODESYS3_StructureInfo(bool UseUnicode)
            : base(UseUnicode)
        {
        }

        /// <summary>
        /// データタイプ正しさチェック
        /// </summary>
        /// <param name="error_member">エラー箇所のメンバー</param>
        /// <returns>エラーコード (0 = 正常)</returns>
        public override uint IsValid(
            out TagInfo error_member  // エラー箇所 (MemberList 内のメンバー)
        )
        {
            // Cleared first so that callers get null whenever the error is not tied to one member.
            error_member = null;

            // BIT0 Invalid member size
            if (MemberList.Count < 1
                || 0xFFFF < MemberList.Count)
            {
                // A structure must have from 1 to 65535 members; an empty structure fails here
                // before any member is looked at.
                return 27u;
            }

            // 名称重複チェック
            ArrayList NameList = new ArrayList();
            // Members are checked in list order, and only the first bad member is reported.
            foreach (TagInfo tagInfo in MemberList)
            {
                // BIT1 Invalid name
                if (!CODESYS3Def.IsValidIECNames(tagInfo.Name, 255, CODESYS3Def.TagNameTypes.NAME_DATATYPE, IsUseUnicodeString))
                {
                    error_member = tagInfo;
                    return 29u;
                }

                // BIT2 Member name is already used
                if (NameList.Contains(tagInfo.Name.ToUpper()))
                {
                    error_member = tagInfo;
                    // Names that differ only in case are the same name.
                    return 28u;
                }
                NameList.Add(tagInfo.Name.ToUpper());
            }

            return 0u;
        }
    }
}
