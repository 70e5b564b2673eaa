/*
 * Defines the exception raised by report editing. It identifies an error by message code and
 * arguments and resolves the message text through MessageManager when the exception is
 * constructed. The two shorter constructors chain to the full one with no inner exception. Code
 * and Args are fixed at construction, while RuntimeMode, DetailErrorMessage and extra parameters
 * can be attached later by the code that catches or rethrows the exception.
 */
using System;
using System.Collections.Generic;
using GenericList.Common.Consts.Enums;
using GenericList.Common.Resources;

namespace GenericList.Runtime.Listrante.Exceptions {
    /// <summary>
    /// 帳票編集処理のシステム例外
    /// </summary>
    public class ReportingSystemException : Exception {

        /// <summary>追加パラメータ</summary>
        private readonly List<string> exParams = new List<string>();

        /// <summary>メッセージコード</summary>
        public string Code { get; private set; }

        /// <summary>メッセージ引数</summary>
        public string[] Args { get; private set; }

        /// <summary>実行モード（エラーの発生区分）</summary>
        public RuntimeMode RuntimeMode { get; set; }

        /// <summary>詳細エラーメッセージ</summary>
        public string DetailErrorMessage { get; set; }

        /// <summary>追加パラメータ一覧</summary>
        public IList<string> ExParams {
            // Returns a read-only view over the live list, so parameters added later through
            // AddExParam show up in it, but callers cannot add or remove items through it.
            get { return exParams.AsReadOnly(); }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="code">メッセージコード</param>
        public ReportingSystemException(string code)
            : this(null, code, null) {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="code">メッセージコード</param>
        /// <param name="args">メッセージ引数</param>
        public ReportingSystemException(string code, string[] args)
            : this(null, code, args) {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="innerException">原因となった例外</param>
        /// <param name="code">メッセージコード</param>
        /// <param name="args">メッセージ引数</param>
        public ReportingSystemException(Exception innerException, string code, string[] args)
            : base(MessageManager.GetMessage(code, args ?? new string[0]), innerException) {
            // Kept so that handlers can branch on the code instead of parsing the localized
            // message.
            Code = code;
            // A null argument array is normalized to the same empty array that was passed to
            // GetMessage, so Args is never null.
            Args = args ?? new string[0];
        }

        /// <summary>
        /// 追加パラメータを設定する
        /// </summary>
        /// <param name="value">パラメータ値（ファイルパス等）</param>
        public void AddExParam(string value) {
            exParams.Add(value);
        }
    }
}
