/*
 * Writes timestamped log lines to standard error, one line per call, in the form time, level,
 * logger name, a dash, then the message. Warn and Error always write, while Debug and DebugFormat
 * write only when this logger's own flag or the global LoggerFactory switch is on.
 */
using System;

namespace GenericList.Common.Log {
    /// <summary>
    /// 標準エラー出力へ書き出すロガー
    /// </summary>
    internal class ConsoleLogger : ILogger {

        /// <summary>ロガー名</summary>
        private readonly string name;

        /// <summary>このロガーだけデバッグ出力を行うか</summary>
        private readonly bool debugEnabled;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">ロガー名</param>
        /// <param name="debugEnabled">このロガーだけデバッグ出力を行うか</param>
        public ConsoleLogger(string name, bool debugEnabled) {
            this.name = name;
            this.debugEnabled = debugEnabled;
        }

        /// <summary>デバッグ出力を行うか（出力時点の設定を見る）</summary>
        private bool IsDebugEnabled {
            // The global flag is read on every call, so changing LoggerFactory.DebugEnabled at
            // runtime also affects loggers that already exist.
            get { return debugEnabled || LoggerFactory.DebugEnabled; }
        }

        /// <summary>
        /// デバッグメッセージを出力する
        /// </summary>
        public void Debug(string message) {
            if (IsDebugEnabled) {
                Write("DEBUG", message);
            }
        }

        /// <summary>
        /// 書式指定でデバッグメッセージを出力する
        /// </summary>
        public void DebugFormat(string format, params object[] args) {
            if (IsDebugEnabled) {
                // Formatting happens only inside the check, so disabled debug output costs no
                // string building.
                Write("DEBUG", string.Format(format, args));
            }
        }

        /// <summary>
        /// 警告メッセージを出力する
        /// </summary>
        public void Warn(string message) {
            Write("WARN", message);
        }

        /// <summary>
        /// エラーメッセージを出力する
        /// </summary>
        public void Error(string message) {
            Write("ERROR", message);
        }

        /// <summary>
        /// 例外付きでエラーメッセージを出力する
        /// </summary>
        public void Error(Exception ex, string message) {
            // The exception is added on a new line through its ToString text, which includes its
            // type, message and stack trace.
            Write("ERROR", message + Environment.NewLine + ex);
        }

        /// <summary>
        /// 1 件分を書き出す（日時 レベル ロガー名 - メッセージ）
        /// </summary>
        private void Write(string level, string message) {
            // The timestamp is local time with milliseconds.
            Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2} - {3}", DateTime.Now, level, name, message);
        }
    }
}
