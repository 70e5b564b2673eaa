/*
 * Holds parameter definitions in one list-backed table. Each row gives a parameter's ID, name,
 * data type, length, decimal digits, required flag and an optional related CSV item ID.
 * AddParameterRow builds a row from its arguments, appends it and returns that same instance.
 * Nothing here checks IDs for uniqueness or validates lengths, digit counts or sort order.
 * SortOrder is only stored, and the list keeps insertion order.
 */
using System.Collections.Generic;
using GenericList.Common.Consts.Enums;

namespace GenericList.Common.DataModel {
    /// <summary>
    /// パラメータ定義の共通情報
    /// </summary>
    public class CommonParameter {

        /// <summary>パラメータ定義</summary>
        public ParameterDataTable Parameter { get; } = new ParameterDataTable();

        /// <summary>
        /// パラメータ定義の行
        /// </summary>
        public class ParameterRow {

            /// <summary>パラメータID</summary>
            public string ParamId { get; set; }

            /// <summary>パラメータ名</summary>
            public string ParamName { get; set; }

            /// <summary>データ型</summary>
            public DataType DataType { get; set; }

            /// <summary>桁数</summary>
            public int Length { get; set; }

            /// <summary>小数桁数</summary>
            public int DecimalDigit { get; set; }

            /// <summary>必須フラグ</summary>
            public bool RequiredFlg { get; set; }

            /// <summary>関連CSV項目ID</summary>
            public string RelatedCsvItemId { get; set; }

            /// <summary>備考</summary>
            public string Remark { get; set; }

            /// <summary>並び順</summary>
            public int SortOrder { get; set; }

            /// <summary>作成バージョン</summary>
            public string CreatorVersion { get; set; }
        }

        /// <summary>
        /// パラメータ定義テーブル
        /// </summary>
        public class ParameterDataTable : List<ParameterRow> {

            /// <summary>
            /// 行を追加します.
            /// </summary>
            /// <param name="paramId">パラメータID</param>
            /// <param name="paramName">パラメータ名</param>
            /// <param name="dataType">データ型</param>
            /// <param name="length">桁数</param>
            /// <param name="decimalDigit">小数桁数</param>
            /// <param name="requiredFlg">必須フラグ</param>
            /// <param name="relatedCsvItemId">関連CSV項目ID</param>
            /// <param name="remark">備考</param>
            /// <param name="sortOrder">並び順</param>
            /// <param name="creatorVersion">作成バージョン</param>
            /// <returns>追加した行</returns>
            public ParameterRow AddParameterRow(string paramId, string paramName, DataType dataType, int length, int decimalDigit, bool requiredFlg, string relatedCsvItemId, string remark, int sortOrder, string creatorVersion) {
                // All ten arguments are copied straight into the new row, including null strings
                // and negative numbers.
                ParameterRow newRow = new ParameterRow();
                newRow.ParamId = paramId;
                newRow.ParamName = paramName;
                newRow.DataType = dataType;
                newRow.Length = length;
                newRow.DecimalDigit = decimalDigit;
                newRow.RequiredFlg = requiredFlg;
                newRow.RelatedCsvItemId = relatedCsvItemId;
                newRow.Remark = remark;
                newRow.SortOrder = sortOrder;
                newRow.CreatorVersion = creatorVersion;
                // The row is appended at the end, and a duplicate ParamId is added as a separate
                // row.
                Add(newRow);
                // The returned row is the one the list holds, so later edits to it change the
                // table.
                return newRow;
            }
        }
    }
}
