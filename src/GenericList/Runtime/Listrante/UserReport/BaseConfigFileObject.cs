using GenericList.Runtime.Listrante.Model.Input;

namespace GenericList.Runtime.Listrante.UserReport {
    /// <summary>
    /// ユーザーレポート設定ファイルオブジェクトの基底クラス
    /// </summary>
    /// <remarks>
    /// 呼び出し側は UserReportInfo を設定してから New（新規作成）または Open（既存を開く）を呼ぶ。
    /// </remarks>
    public abstract class BaseConfigFileObject {

        /// <summary>ユーザーレポート情報</summary>
        public UserReportInfo UserReportInfo { get; set; }

        /// <summary>
        /// 設定ファイルを新規作成する
        /// </summary>
        public abstract void New();

        /// <summary>
        /// 設定ファイルを開く
        /// </summary>
        public abstract void Open();

        /// <summary>
        /// 設定ファイルを閉じる
        /// </summary>
        /// <param name="editErrorOccurred">編集処理でエラーが発生したか</param>
        public abstract void Close(bool editErrorOccurred = false);
    }
}
