/*
 * Validates and imports scopes, tags and data types for a CODESYS3 tag file, with status codes
 * where 0 means accepted. When an InitModel code has been stored through CODESYS3_SetInitModel,
 * scope import, tag import and data-type addition look up the tag file with that code through
 * parent and copy the letter case of matching names from it. Lookups use upper-cased names, so
 * names that differ only in case end up with one spelling. ImportTagData rewrites names in the
 * list before handing it to the base import. The code must be set before importing for this to
 * happen; zero turns the lookup off.
 */
using System;
using System.Collections;
using BradeVel.BaseClasses.EditDriver.Def;
using BradeVel.BaseClasses.EditDriver.TagData;
using System.IO;

namespace BradeVel.Drivers.CODESYS3.TagData
{
    /// <summary>
    /// CODESYS3 Templeate File Driver：CODESYS3 用の TagFile クラス
    /// </summary>
    public class CODESYS3_TagFile : TagFile
    {
        // InitModel のコード
        private int m_InitModel;

        public CODESYS3_TagFile(bool UseUnicode)
            : base(UseUnicode)
        {
        }

        /// <summary>
        /// The code is stored unchecked and later cast to ushort for parent.GetTagFile; zero means
        /// no InitModel lookup.
        /// </summary>
        public void CODESYS3_SetInitModel(int InitModel)
        {
            m_InitModel = InitModel;
        }

        /// <summary>
        /// スコープ情報の正しさチェック
        /// </summary>
        public override uint IsValidScopeInfo(ScopeInfo info, bool OverWrite)
        {
            if (null == info)
            {
                // A null info is rejected before any member is read.
                return 0xFFFFFFFF;
            }

            // BIT3 Invalid device name
            if (IsSuportScopeInfo && 0 == info.Name.Length)
            {
                // An empty name is rejected here only when scopes are supported; otherwise it goes
                // on to the IEC name check below.
                return 9u;
            }
            // 上書き時はスコープ情報は重複可とする
            // BIT4 Device name is already used
            if (false == OverWrite && ContainsScopeInfo(info.HashKey))
            {
                // A duplicate HashKey is rejected only when not overwriting, so replacing an
                // existing scope passes.
                return 8u;
            }
            // BIT1 Invalid device / tag name
            if (false == CODESYS3Def.IsValidIECNames(info.Name, 255, CODESYS3Def.TagNameTypes.NAME_SCOPE, IsUseUnicodeString))
            {
                // The same code 9 comes from both the empty-name test and this name test.
                return 9u;
            }
            return 0u;
        }
        /// <summary>
        /// データタイプ情報の正しさチェック
        /// </summary>
        public override uint IsValidTagInfo(TagInfo info, bool OverWrite)
        {
            if (null == info)
            {
                return 0xFFFFFFFF;
            }

            // 上書き時はタグ情報は重複可とする(スコープは別)
            // BIT4 Device name is already used
            if (false == OverWrite && ContainsTagInfo(info.HashKey))
            {
                // Duplicates are allowed when overwriting; the scope still has to exist, as
                // checked below.
                return 8u;
            }
            // BIT1 Invalid device / Tag name
            if (false == CODESYS3Def.IsValidIECNames(info.Name, 255, CODESYS3Def.TagNameTypes.NAME_TAG, IsUseUnicodeString))
            {
                return 9u;
            }
            // BIT5 Invalid device data type
            if (info.ScopeIndex >= ScopeInfos.Count)
            {
                // ScopeIndex has to point at an existing scope: with 2 scopes, index 2 or higher
                // is rejected.
                return 33u;
            }
            return 0u;
        }

        public override TagDataType NewTagDataTypeHelper()
        {
            return new CODESYS3_TagDataType(IsUseUnicodeString);
        }

        #region Import

        /// <summary>
        /// スコープ情報インポートヘルパー
        /// </summary>
        /// <param name="log"></param>
        /// <param name="ScopeList"></param>
        /// <param name="OverWrite"></param>
        /// <returns></returns>
        protected override int ImportScopeInfo(
            ImportLog log
            , ArrayList ScopeList
            , ref OverWriteMode OverWrite
            )
        {
            if (IsSuportScopeInfo == false)
            {
                // With scopes unsupported, nothing is imported or logged and the count is 0.
                return 0;
            }

            // スコープ情報有無確認
            if (null == ScopeList)
            {
                return 0;
            }

            // スコープ情報
            // インポートしたリストを、追加していく
            int ret = 0;
            for (int i = 0; i < ScopeList.Count; i++)
            {
                ScopeInfo info = (ScopeInfo)ScopeList[i];

                // 既に同名が存在する場合は、インポートしない
                if (0 <= GetScopeIndex(info.Name))
                {
                    ret++;
                    log.AddLogWithResource(ImportLog.DataKind.ScopeInfos, LogList.LogKind.Info, info.Name
                        , "XML_INFO_SKIP_EXIST");
                }
                else
                {
                    // InitModel の情報があればスコープの名称を合わせる
                    if (m_InitModel != 0)
                    {
                        // The InitModel file is searched by upper-cased name, and a hit replaces
                        // the imported spelling with that file's spelling before adding.
                        TagFile InitModelTag = parent.GetTagFile((ushort)m_InitModel);
                        if (InitModelTag.ContainsScopeInfo(info.Name.ToUpper()))
                        {
                            ScopeInfo InitModelScope = InitModelTag.GetScopeInfo(info.Name.ToUpper());
                            info.Name = InitModelScope.Name;
                        }
                    }
                    // The add is made with overwrite set to true; 0 means success and any other
                    // value is logged as the error code.
                    UInt32 id = AddScopeInfo(info, true);
                    if (id == 0u)
                    {
                        ret++;
                        log.AddLogWithResource(ImportLog.DataKind.ScopeInfos, LogList.LogKind.Info, info.Name
                            , "XML_INFO_IMPORT_SUCCESS");
                        log[ImportLog.DataKind.ScopeInfos].SuccessCount++;
                    }
                    else
                    {
                        log.AddLog(ImportLog.DataKind.ScopeInfos, LogList.LogKind.Error, info.Name, id);
                        log[ImportLog.DataKind.ScopeInfos].ErrorCount++;
                    }
                }
            }
            // Returns the number of skipped and added scopes.
            return ret;
        }

        /// <summary>
        /// タグ情報インポートヘルパー
        /// </summary>
        /// <param name="log"></param>
        /// <param name="TagList"></param>
        /// <param name="AddrInfoList"></param>
        /// <param name="OverWrite"></param>
        /// <returns></returns>
        protected override int ImportTagData(
            ImportLog log
            , ArrayList TagList
            , ArrayList AddrInfoList
            , ref OverWriteMode OverWrite
            )
        {
            // タグ情報有無確認
            if (null == TagList)
            {
                return 0;
            }


            // タグ情報
            // スコープ名およびタグ名を既存の情報に合わせる
            for (int i=0;i<TagList.Count;i++)
            {
                // Each entry's scope and tag names are aligned before the base import sees the
                // list.
                TagInfo info = (TagInfo)TagList[i];

                // When this file already has the scope under any letter case, the tag takes that
                // scope's spelling.
                if (ContainsScopeInfo(info.ScopeName.ToUpper()))
                {
                    // TagInfo の 型が Scope を含んでおり、既存に同名のものが存在する場合、
                    // Tag にも埋め込まれているScope情報を既存と合わせる
                    ScopeInfo scope = GetScopeInfo(info.ScopeName.ToUpper());
                    info.ScopeName = scope.Name;
                    // ScopeIndex is recomputed from this file so it matches this file's scope
                    // order.
                    info.ScopeIndex = (ushort)GetScopeIndex(info.ScopeName.ToUpper());
                }

                // Tag 名の同名の物があるか？
                if (ContainsTagInfo(info.HashKey))
                {
                    // TagInfo で、同名のものが存在する場合、その名前に合わせる
                    TagInfo TagInfo = GetTagInfo(info.HashKey);
                    // An existing tag with the same HashKey keeps its spelling, and the InitModel
                    // file is not consulted.
                    info.Name = TagInfo.Name;
                }
                else
                {
                    // InitModelの情報があれば、名称を合わせる
                    if (m_InitModel != 0)
                    {
                        // The rename needs both the scope and the tag to exist in the InitModel
                        // file under upper-cased names.
                        TagFile InitModelTag = parent.GetTagFile((ushort)m_InitModel);
                        if (InitModelTag.ContainsScopeInfo(info.ScopeName.ToUpper()))
                        {
                            int ScopeIndex = InitModelTag.GetScopeIndex(info.ScopeName.ToUpper());
                            // This ScopeIndex is the InitModel file's own index, used only for
                            // lookups in that file.
                            if (InitModelTag.ContainsTagInfo((ushort)ScopeIndex, info.Name.ToUpper()))
                            {
                                TagInfo InitModelTagInfo = InitModelTag.GetTagInfo((ushort)ScopeIndex, info.Name.ToUpper());
                                info.Name = InitModelTagInfo.Name;
                                // The changed entry is written back into the list that is passed
                                // to the base import.
                                TagList[i] = info;
                            }
                        }
                    }
                }
            }

            // 残りはインポート
            return base.ImportTagData(log, TagList, AddrInfoList, ref OverWrite);
        }

        #endregion

        /// <summary>
        /// データタイプ情報の追加
        /// </summary>
        public override uint AddTagDataType(TagDataType DataType, ArrayList AddrList, bool OverWrite)
        {
            // This file is searched first; the InitModel file is consulted only when the name is
            // absent here.
            TagDataType exist_type = null;
            // 既存データタイプの確認
            if (ContainsDataType(DataType.Name.ToUpper()))
            {
                exist_type = GetDataType(DataType.Name.ToUpper());
            }
            else if (m_InitModel != 0)
            {
                TagFile InitModelTag = parent.GetTagFile((ushort)m_InitModel);
                if (InitModelTag.ContainsDataType(DataType.Name.ToUpper()))
                {
                    exist_type = InitModelTag.GetDataType(DataType.Name.ToUpper());
                }
            }
            if (exist_type != null)
            {
                // すでに同じ名前の構造体が含まれている場合は、メンバー名を既存の情報に合わせる。
                ArrayList NewMemberList = DataType.MemberList;
                ArrayList ExistMemberList = exist_type.MemberList;
                // Member names are aligned only when both types have member lists.
                if (NewMemberList != null && ExistMemberList != null)
                {
                    // 名称をあわせる
                    foreach (TagInfo ExistTagInfo in ExistMemberList)
                    {
                        foreach (TagInfo NewTagInfo in NewMemberList)
                        {
                            // A new member takes the existing spelling only when both HashKey and
                            // Type match, and this is done before the base add so the stored type
                            // uses that spelling.
                            if (ExistTagInfo.HashKey == NewTagInfo.HashKey
                                && ExistTagInfo.Type == NewTagInfo.Type)
                            {
                                NewTagInfo.Name = ExistTagInfo.Name;
                            }
                        }
                    }
                }
            }

            // 親を呼ぶ
            return base.AddTagDataType(DataType, AddrList, OverWrite);
        }
    }
}
