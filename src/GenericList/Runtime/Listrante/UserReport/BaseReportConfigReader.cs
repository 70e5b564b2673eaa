using System.Collections.Generic;
using GenericList.Common.DataModel;

namespace GenericList.Runtime.Listrante.UserReport {
    /// <summary>
    /// レポート設定ファイル読込の基底クラス
    /// </summary>
    /// <remarks>
    /// 呼び出し側は FileObject（と必要なら RepoData）を設定して Read を呼び、結果を RepoData と ErrorList から受け取る。
    /// </remarks>
    public abstract class BaseReportConfigReader {

        /// <summary>設定ファイルオブジェクト</summary>
        public BaseConfigFileObject FileObject { get; set; }

        /// <summary>リポジトリデータ</summary>
        public RepositoryData RepoData { get; set; }

        /// <summary>エラーメッセージの一覧</summary>
        public List<string> ErrorList { get; set; }

        /// <summary>
        /// 設定ファイルを読み込む
        /// </summary>
        public abstract void Read();
    }
}
