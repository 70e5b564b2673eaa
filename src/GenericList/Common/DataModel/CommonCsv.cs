/*
 * Holds a CSV definition as two list-backed tables: Csv for per-file settings (encoding,
 * delimiter, quotation, heading row) and CsvItem for the columns, linked by CsvId. Each Add helper
 * builds a row from its arguments, appends it and returns that same instance. The tables are plain
 * lists, so no key is checked for uniqueness or null, and lookups take the first match. In the
 * example program, Csv[0] controls file parsing and an item's ItemOrder is its 1-based column.
 */
using System.Collections.Generic;
using GenericList.Common.Consts.Enums;

namespace GenericList.Common.DataModel {
    /// <summary>
    /// CSV定義の共通情報
    /// </summary>
    public class CommonCsv {

        /// <summary>CSV定義</summary>
        public CsvDataTable Csv { get; } = new CsvDataTable();

        /// <summary>CSV項目</summary>
        public CsvItemDataTable CsvItem { get; } = new CsvItemDataTable();

        /// <summary>
        /// CSV定義の行
        /// </summary>
        public class CsvRow {

            /// <summary>CSV定義ID</summary>
            public string CsvId { get; set; }

            /// <summary>CSV定義名</summary>
            public string CsvName { get; set; }

            /// <summary>文字エンコード</summary>
            public Encoding Encoding { get; set; }

            /// <summary>区切文字</summary>
            public Delimiter Delimiter { get; set; }

            /// <summary>囲み文字</summary>
            public Quotation Quotation { get; set; }

            /// <summary>項目名行の有無</summary>
            public bool CaptionRow { get; set; }

            /// <summary>備考</summary>
            public string Remark { get; set; }

            /// <summary>作成バージョン</summary>
            public string CreatorVersion { get; set; }
        }

        /// <summary>
        /// CSV定義テーブル
        /// </summary>
        public class CsvDataTable : List<CsvRow> {

            /// <summary>
            /// 行を追加します.
            /// </summary>
            /// <param name="csvId">CSV定義ID</param>
            /// <param name="csvName">CSV定義名</param>
            /// <param name="encoding">文字エンコード</param>
            /// <param name="delimiter">区切文字</param>
            /// <param name="quotation">囲み文字</param>
            /// <param name="captionRow">項目名行の有無</param>
            /// <param name="remark">備考</param>
            /// <param name="creatorVersion">作成バージョン</param>
            /// <returns>追加した行</returns>
            public CsvRow AddCsvRow(string csvId, string csvName, Encoding encoding, Delimiter delimiter, Quotation quotation, bool captionRow, string remark, string creatorVersion) {
                // Every argument is copied as given, null strings included, and nothing is
                // validated.
                CsvRow newRow = new CsvRow();
                newRow.CsvId = csvId;
                newRow.CsvName = csvName;
                newRow.Encoding = encoding;
                newRow.Delimiter = delimiter;
                newRow.Quotation = quotation;
                newRow.CaptionRow = captionRow;
                newRow.Remark = remark;
                newRow.CreatorVersion = creatorVersion;
                // The row is appended only after all fields are set, so it enters the list
                // complete. A duplicate CsvId is accepted as another row.
                Add(newRow);
                // The returned object is the one held by the list, so setting properties on it
                // later changes the table.
                return newRow;
            }
        }

        /// <summary>
        /// CSV項目の行
        /// </summary>
        public class CsvItemRow {

            /// <summary>CSV定義ID</summary>
            public string CsvId { get; set; }

            /// <summary>CSV項目キー</summary>
            public string CsvItemKey { get; set; }

            /// <summary>項目ID</summary>
            public string ItemId { get; set; }

            /// <summary>CSV項目名</summary>
            public string CsvItemName { get; set; }

            /// <summary>データ型</summary>
            public DataType DataType { get; set; }

            /// <summary>項目順</summary>
            public int ItemOrder { get; set; }
        }

        /// <summary>
        /// CSV項目テーブル
        /// </summary>
        public class CsvItemDataTable : List<CsvItemRow> {

            /// <summary>
            /// 行を追加します.
            /// </summary>
            /// <param name="csvId">CSV定義ID</param>
            /// <param name="csvItemKey">CSV項目キー</param>
            /// <param name="itemId">項目ID</param>
            /// <param name="csvItemName">CSV項目名</param>
            /// <param name="dataType">データ型</param>
            /// <param name="itemOrder">項目順</param>
            /// <returns>追加した行</returns>
            public CsvItemRow AddCsvItemRow(string csvId, string csvItemKey, string itemId, string csvItemName, DataType dataType, int itemOrder) {
                // ItemOrder is stored unchecked. The example program reads it as a 1-based column,
                // so an order of 0, or one beyond the CSV's width, fails when that column is read.
                CsvItemRow newRow = new CsvItemRow();
                newRow.CsvId = csvId;
                newRow.CsvItemKey = csvItemKey;
                newRow.ItemId = itemId;
                newRow.CsvItemName = csvItemName;
                newRow.DataType = dataType;
                newRow.ItemOrder = itemOrder;
                // Items stay in insertion order; the list isn't sorted by ItemOrder.
                Add(newRow);
                return newRow;
            }
        }
    }
}
