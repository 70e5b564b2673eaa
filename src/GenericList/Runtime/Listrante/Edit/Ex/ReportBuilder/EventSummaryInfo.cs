/*
 * Holds one summary item's running Amount together with a first-in, first-out queue of the cells
 * that must receive that amount. Each cell is recorded as a sheet index, column, row and optional
 * format string. Positions are enqueued as they are registered and later dequeued oldest first, so
 * values are written in registration order.
 */
using System.Collections.Generic;

namespace GenericList.Runtime.Listrante.Edit.Ex.ReportBuilder {
    /// <summary>
    /// イベントのサマリ情報（集計値と出力位置の待ち行列）
    /// </summary>
    public class EventSummaryInfo {

        /// <summary>出力位置の待ち行列</summary>
        private readonly Queue<SummaryPosition> positionQueue = new Queue<SummaryPosition>();

        /// <summary>アイテムID</summary>
        public string ItemId { get; set; }

        /// <summary>集計値</summary>
        public decimal Amount { get; set; }

        /// <summary>待ち行列内の出力位置の数</summary>
        public int PositionQueueCount {
            // Lets callers check for pending positions before dequeuing, because Queue.Dequeue
            // throws InvalidOperationException when the queue is empty.
            get { return positionQueue.Count; }
        }

        /// <summary>
        /// 出力位置を待ち行列に追加する
        /// </summary>
        /// <param name="sheetIndex">シートインデックス</param>
        /// <param name="colIndex">列インデックス</param>
        /// <param name="rowIndex">行インデックス</param>
        /// <param name="formatString">書式文字列</param>
        public void EnqueuePosition(int sheetIndex, int colIndex, int rowIndex, string formatString = null) {
            // The format string defaults to null, which leaves it to the consumer to decide how an
            // unformatted amount is written.
            positionQueue.Enqueue(new SummaryPosition {
                SheetIndex = sheetIndex,
                ColIndex = colIndex,
                RowIndex = rowIndex,
                FormatString = formatString
            });
        }

        /// <summary>
        /// 最も古い出力位置を待ち行列から取り出す
        /// </summary>
        /// <returns>出力位置</returns>
        public SummaryPosition DequeuePosition() {
            // Removes the entry as it returns it, so each registered position is handed out
            // exactly once.
            return positionQueue.Dequeue();
        }

        /// <summary>
        /// サマリの出力位置
        /// </summary>
        public class SummaryPosition {

            /// <summary>シートインデックス</summary>
            public int SheetIndex { get; set; }

            /// <summary>列インデックス</summary>
            public int ColIndex { get; set; }

            /// <summary>行インデックス</summary>
            public int RowIndex { get; set; }

            /// <summary>書式文字列</summary>
            public string FormatString { get; set; }
        }
    }
}
