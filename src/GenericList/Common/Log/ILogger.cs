using System;

namespace GenericList.Common.Log {
    /// <summary>
    /// ロガー
    /// </summary>
    public interface ILogger {

        /// <summary>
        /// デバッグメッセージを出力する
        /// </summary>
        /// <param name="message">メッセージ</param>
        void Debug(string message);

        /// <summary>
        /// 書式指定でデバッグメッセージを出力する
        /// </summary>
        /// <param name="format">書式</param>
        /// <param name="args">書式の引数</param>
        void DebugFormat(string format, params object[] args);

        /// <summary>
        /// 警告メッセージを出力する
        /// </summary>
        /// <param name="message">メッセージ</param>
        void Warn(string message);

        /// <summary>
        /// エラーメッセージを出力する
        /// </summary>
        /// <param name="message">メッセージ</param>
        void Error(string message);

        /// <summary>
        /// 例外付きでエラーメッセージを出力する
        /// </summary>
        /// <param name="ex">例外</param>
        /// <param name="message">メッセージ</param>
        void Error(Exception ex, string message);
    }
}
