using GenericList.Common.Consts.Enums;

namespace GenericList.Runtime.Listrante.Edit.Ex.ReportBuilder {
    /// <summary>
    /// 帳票構築コンテキストの基底クラス（出力位置と処理状態）
    /// </summary>
    public abstract class BaseReportBuilderContext {

        /// <summary>行処理位置インデックス</summary>
        public int RowIndex { get; set; }

        /// <summary>出力行数</summary>
        public int RowCount { get; set; }

        /// <summary>列処理位置インデックス</summary>
        public int ColumnIndex { get; set; }

        /// <summary>出力列数</summary>
        public int ColumnCount { get; set; }

        /// <summary>直前テンプレートの高さ</summary>
        public int PrevHeight { get; set; }

        /// <summary>直前テンプレートの幅</summary>
        public int PrevWidth { get; set; }

        /// <summary>ページ内の最初の出力か</summary>
        public bool IsFirstPrint { get; set; } = true;

        /// <summary>最初のイベントの処理中か</summary>
        public bool IsFirstEvent { get; set; } = true;

        /// <summary>奇数行か</summary>
        public bool IsOddRow { get; set; } = true;

        /// <summary>直前のセクションID</summary>
        public string PrevSectionId { get; set; }

        /// <summary>ページイベントの処理中か</summary>
        public bool IsPageEvent { get; set; }

        /// <summary>印刷ページ番号（1始まり）</summary>
        public int PageIndex { get; set; }

        /// <summary>帯単位の改ページで追加されたページか</summary>
        public bool IsNewPageForMulti { get; set; }

        /// <summary>明細開始位置の種別</summary>
        public DetailStartPosType DetailStartPosType { get; set; }

        /// <summary>明細開始位置の列（種別により位置または相対値）</summary>
        public int DetailStartPosCol { get; set; }

        /// <summary>明細開始位置の行（種別により位置または相対値）</summary>
        public int DetailStartPosRow { get; set; }

        /// <summary>印刷ページ数</summary>
        public abstract int PageCount { get; }
    }
}
