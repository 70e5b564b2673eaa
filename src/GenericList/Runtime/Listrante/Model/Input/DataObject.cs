/*
 * Wraps the DataTable that holds one event's data rows.
 */
using System.Data;

namespace GenericList.Runtime.Listrante.Model.Input {
    /// <summary>
    /// 帳票に出力するデータ（1イベント分の行の集まり）
    /// </summary>
    public class DataObject {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="table">データの行を持つテーブル</param>
        public DataObject(DataTable table) {
            Table = table;
        }

        /// <summary>データテーブル</summary>
        public DataTable Table { get; private set; }

        /// <summary>行が存在するか</summary>
        public bool HasRows {
            // Returns false both when no table was given and when the table has zero rows.
            get { return Table != null && Table.Rows.Count > 0; }
        }
    }
}
