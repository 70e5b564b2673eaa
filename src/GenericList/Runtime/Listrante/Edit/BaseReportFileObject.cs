using GenericList.Runtime.Listrante.Model;

namespace GenericList.Runtime.Listrante.Edit {
    /// <summary>
    /// 帳票ファイルオブジェクトの基底クラス
    /// </summary>
    /// <remarks>
    /// 呼び出し側は CommonData を設定してから Open を呼び、編集後に Close を呼ぶ。
    /// </remarks>
    public abstract class BaseReportFileObject {

        /// <summary>帳票作成の共通データ</summary>
        public CommonData CommonData { get; set; }

        /// <summary>出力ファイルパス（Open で設定される）</summary>
        public string FilePath { get; set; }

        /// <summary>第2出力ファイルパス（PDF 出力時のPDFパス）</summary>
        public string FilePath2 { get; set; }

        /// <summary>
        /// ファイルを開く
        /// </summary>
        public abstract void Open();

        /// <summary>
        /// ファイルを閉じる
        /// </summary>
        /// <param name="editErrorOccurred">編集処理でエラーが発生したか</param>
        public abstract void Close(bool editErrorOccurred = false);
    }
}
