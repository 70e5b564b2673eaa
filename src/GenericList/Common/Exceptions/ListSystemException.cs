/*
 * Exception whose message text is looked up from a message code and its arguments through
 * MessageManager when it is constructed, keeping the code and arguments for callers to read back.
 * Extra values such as file paths can be appended afterwards and read as a read-only list.
 */
using System;
using System.Collections.Generic;
using GenericList.Common.Resources;

namespace GenericList.Common.Exceptions {
    /// <summary>
    /// システム例外（メッセージはメッセージコードから取得する）
    /// </summary>
    public class ListSystemException : Exception {

        /// <summary>追加パラメータ</summary>
        private readonly List<string> exParams = new List<string>();

        /// <summary>メッセージコード</summary>
        public string Code { get; private set; }

        /// <summary>メッセージ引数</summary>
        public string[] Args { get; private set; }

        /// <summary>追加パラメータ一覧</summary>
        public IList<string> ExParams {
            // AsReadOnly wraps the live list, so values added later through AddExParam still show
            // up, but callers cannot change it.
            get { return exParams.AsReadOnly(); }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="code">メッセージコード</param>
        /// <param name="args">メッセージ引数</param>
        public ListSystemException(string code, params string[] args)
            : base(MessageManager.GetMessage(code, args ?? new string[0])) {
            Code = code;
            // A null args array becomes an empty array here and in the base message call, so Args
            // is never null.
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
