using System;

namespace GenericList.Runtime.Listrante.UserReport {
    /// <summary>
    /// レポート設定ファイルの書式エラー
    /// </summary>
    public class ReportConfigFormatException : Exception {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        public ReportConfigFormatException(string message)
            : base(message) {
        }
    }
}
