/*
 * Declares the abstract contract for report builders, which write templates, values, images and
 * summary results onto the pages of a report file. The expected order of calls is: set CommonData,
 * an already opened FileObject and ReportId, then call Init, then call the page, row, column and
 * output methods, and finally call Terminate. Output-position and paging state lives in Context,
 * which only subclasses can replace. The PutValue and PutImage overloads each come in three forms:
 * they address a section item's cell, an explicit column and row, or the current active position.
 * The two page events are declared abstract, so each subclass supplies its own event storage and
 * decides when to raise them.
 */
using System;
using System.Drawing;
using GenericList.Runtime.Listrante.Model;

namespace GenericList.Runtime.Listrante.Edit.Ex.ReportBuilder {
    /// <summary>
    /// 帳票ビルダの基底クラス
    /// </summary>
    /// <remarks>
    /// 呼び出し側は CommonData、開いた FileObject、ReportId を設定してから Init を呼び、
    /// 出力の最後に Terminate を呼ぶ。
    /// </remarks>
    public abstract class BaseReportBuilder {

        /// <summary>帳票ファイルオブジェクト</summary>
        protected BaseReportFileObject fileObject;

        /// <summary>対象レポートID</summary>
        protected string reportId;

        #region 【Event】
        /// <summary>改ページ追加前イベント</summary>
        public abstract event Action PreAddedNewPage;

        /// <summary>改ページ追加後イベント（引数は新ページ名）</summary>
        public abstract event Action<string> AddedNewPage;
        #endregion

        #region 【Property】
        /// <summary>帳票作成の共通データ</summary>
        public CommonData CommonData { get; set; }

        /// <summary>帳票ファイルオブジェクト</summary>
        public BaseReportFileObject FileObject {
            // The property and the protected field share one storage slot, so subclasses that read
            // fileObject directly see whatever the caller assigned here.
            get { return fileObject; }
            // Assigning the file object does not open it; the caller must already have opened it,
            // so that FilePath is set before Init runs.
            set { fileObject = value; }
        }

        /// <summary>対象レポートID</summary>
        public string ReportId {
            // Backed by the protected reportId field, which subclasses read directly while
            // building output for this report.
            get { return reportId; }
            // No check is made here; a null or unknown ID is only caught, if at all, by the
            // subclass that uses it.
            set { reportId = value; }
        }

        /// <summary>帳票構築コンテキスト</summary>
        public BaseReportBuilderContext Context { get; protected set; }

        /// <summary>現ページ名</summary>
        public abstract string ActivePageName { get; set; }
        #endregion

        /// <summary>初期化します。</summary>
        public abstract void Init();

        /// <summary>改ページします。</summary>
        public abstract void AddNewPage(string pageName = null);

        /// <summary>新しい行を開始します。</summary>
        public abstract void AddNewLine();

        /// <summary>改ページ位置を設定します。</summary>
        public abstract void AddPageBreak(int col, int row);

        /// <summary>セクションのフォーマットで新しい行を作ります。</summary>
        public abstract void AddNewRow(string sectionId, bool isFw = true);

        /// <summary>セクションのフォーマットで新しい列を作ります。</summary>
        public abstract void AddNewColumn(string sectionId, bool isFw = true);

        /// <summary>ページ最後の行を追加します。</summary>
        public abstract void AddPageEnd(string sectionId);

        /// <summary>セクションのテンプレートを出力位置にコピーします。</summary>
        public abstract void CopyTemplate(string sectionId, bool restoreValue = true, bool isFw = true);

        /// <summary>アイテムのセルに値を入力します。</summary>
        public abstract void PutValue(string sectionId, string itemId, object value);

        /// <summary>指定セルに値を入力します。</summary>
        public abstract void PutValue(int col, int row, object value);

        /// <summary>現在位置のセルに値を入力します。</summary>
        public abstract void PutValue(object value);

        /// <summary>アイテムのセルにイメージファイルを入力します。</summary>
        public abstract void PutImage(string sectionId, string itemId, string fileName, bool imageFitFrame);

        /// <summary>アイテムのセルにイメージを入力します。</summary>
        public abstract void PutImage(string sectionId, string itemId, Image image, bool imageFitFrame);

        /// <summary>指定セルにイメージファイルを入力します。</summary>
        public abstract void PutImage(int col, int row, string fileName, bool imageFitFrame);

        /// <summary>指定セルにイメージを入力します。</summary>
        public abstract void PutImage(int col, int row, Image image, bool imageFitFrame);

        /// <summary>現在位置のセルにイメージファイルを入力します。</summary>
        public abstract void PutImage(string fileName, bool imageFitFrame);

        /// <summary>現在位置のセルにイメージを入力します。</summary>
        public abstract void PutImage(Image image, bool imageFitFrame);

        /// <summary>開始前サマリアイテムの値を入力します。</summary>
        public abstract void PutBeforeSummaryValue(string sectionId, string itemId, EventSummaryInfo sumInf, object value);

        /// <summary>最終サマリアイテムの値を入力します。</summary>
        public abstract void PutLastSummaryValue(EventSummaryInfo sumInf);

        /// <summary>サマリアイテムの出力位置を登録します。</summary>
        public abstract void RegistSummaryPosition(string sectionId, string itemId, EventSummaryInfo sumInf);

        /// <summary>ページのインデックスを取得します（存在しない場合は-1）。</summary>
        public abstract int GetPageIndex(string pageName);

        /// <summary>ページを移動します。</summary>
        public abstract void MovePage(string pageName, int destIndex);

        /// <summary>出力位置を設定します。</summary>
        public abstract void SetActivePosition(int col, int row);

        /// <summary>出力位置を取得します。</summary>
        public abstract void GetActivePosition(out int col, out int row);

        /// <summary>アクティブページを印刷ページ番号で切り替えます。</summary>
        public abstract void SetActivePage(int pageIndex);

        /// <summary>アクティブページをページ名で切り替えます。</summary>
        public abstract void SetActivePage(string pageName);

        /// <summary>明細データ処理前に出力位置を明細開始位置へ移動します。</summary>
        public abstract void MoveDetailStartPosition();

        /// <summary>終了処理を行います。</summary>
        public abstract void Terminate();
    }
}
