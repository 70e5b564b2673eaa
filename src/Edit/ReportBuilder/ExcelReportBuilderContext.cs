using System.Collections.Generic;

using GenericList.Runtime.Listrante.Model.Input;
using GenericList.Runtime.Listrante.Edit.Ex.ReportBuilder;

namespace GenericList.Runtime.Reporting.Taltavio.Edit.ReportBuilder
{
    /// <summary>
    /// EXCEL帳票構築コンテキスト
    /// </summary>
    public class ExcelReportBuilderContext : BaseReportBuilderContext
    {
        /// <summary>
        /// 現在のシートインデックス
        /// </summary>
        internal int CurrentSheetIndex { get; set; }

        /// <summary>
        /// 印刷シートインデックスリスト
        /// </summary>
        internal List<int> PrintSheetIndexList =
            new List<int>();

        /// <summary>
        /// イベントが記載されたセルリスト
        /// </summary>
        internal List<Position> EventCellRangeList =
            new List<Position>();

        /// <summary>
        /// テンプレートシート情報
        /// </summary>
        internal TemplateSheetInfo templateSheetInfo =
            new TemplateSheetInfo();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ExcelReportBuilderContext()
        {
        }

        /// <summary>
        /// 印刷ページ数
        /// </summary>
        public override int PageCount
        {
            // Page count is the number of sheet indexes queued for printing, so an empty list
            // reports zero pages.
            get { return PrintSheetIndexList.Count; }
        }

        /// <summary>
        /// 直前コピー対象コントロールの領域
        /// </summary>
        internal TemplateRange LastCopiedRange { get; set; }

        /// <summary>
        /// 内訳タグ処理プロパティ初期化
        /// </summary>
        internal void InitDetailProperties()
        {
            // Every detail counter and the previous template size go back to zero so each detail
            // tag starts placing from its own origin.
            RowIndex = 0;                   // 内訳行処理位置インデックス
            RowCount = 0;                   // 内訳行数
            ColumnIndex = 0;                // 内訳列処理位置インデックス
            ColumnCount = 0;                // 内訳列数
            PrevHeight = 0;                 // 直前テンプレートの高さ
            PrevWidth = 0;                  // 直前テンプレートの幅
            // A fresh empty range replaces the last copied one, so nothing from an earlier detail
            // tag leaks into the next.
            LastCopiedRange = new TemplateRange();
        }

        /// <summary>
        /// セル位置のクラス
        /// </summary>
        public class Position
        {
            /// <summary>
            /// シートインデックス
            /// </summary>
            public int SheetIndex { get; set; }

            /// <summary>
            /// 最小列インデックス
            /// </summary>
            public int MinColIndex { get; set; }

            /// <summary>
            /// 最小行インデックス
            /// </summary>
            public int MinRowIndex { get; set; }

            /// <summary>
            /// 最大列インデックス
            /// </summary>
            public int MaxColIndex { get; set; }

            /// <summary>
            /// 最大行インデックス
            /// </summary>
            public int MaxRowIndex { get; set; }

            /// <summary>
            /// コントロールのMinColIndex最小値
            /// </summary>
            public int MinColIndexOfAllEvent { get; set; }

            /// <summary>
            /// コントロールのMaxRowIndexの最大値
            /// </summary>
            public int MaxRowIndexOfAllEvent { get; set; }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="sheetIndex">シートインデックス</param>
            public Position(int sheetIndex)
            {
                SheetIndex = sheetIndex;
                // Starts the bounds inverted so the first UpdateCellRange call always replaces
                // them with real values; the all-event minimum column likewise.
                MinColIndexOfAllEvent = int.MaxValue;
                ResetCellRange();
            }

            /// <summary>
            /// セル位置更新
            /// </summary>
            /// <param name="sCol">開始列</param>
            /// <param name="sRow">開始行</param>
            /// <param name="eCol">終了列</param>
            /// <param name="eRow">終了行</param>
            public void UpdateCellRange(int sCol, int sRow, int eCol, int eRow)
            {
                // Each bound only widens, so the range grows to cover every cell passed in, in any
                // order.
                if (MinColIndex > sCol)
                {
                    MinColIndex = sCol;
                }
                if (MinRowIndex > sRow)
                {
                    MinRowIndex = sRow;
                }
                if (MaxColIndex < eCol)
                {
                    MaxColIndex = eCol;
                }
                if (MaxRowIndex < eRow)
                {
                    MaxRowIndex = eRow;
                }
                // The all-event minimum column and maximum row are never reset by ResetCellRange,
                // so they keep spanning every range seen since construction.
                if (MinColIndexOfAllEvent > MinColIndex)
                {
                    MinColIndexOfAllEvent = MinColIndex;
                }
                if (MaxRowIndexOfAllEvent < MaxRowIndex)
                {
                    MaxRowIndexOfAllEvent = MaxRowIndex;
                }
            }

            /// <summary>
            /// セル位置初期化
            /// </summary>
            public void ResetCellRange()
            {
                // int.MaxValue for the minimums and 0 for the maximums mean "no cell yet"; any
                // real index moves them on the first update.
                MinColIndex = int.MaxValue;
                MinRowIndex = int.MaxValue;
                MaxColIndex = 0;
                MaxRowIndex = 0;
            }
        }
    }
}
