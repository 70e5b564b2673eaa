using GenericList.Common.DataModel;

namespace GenericList.Runtime.Listrante.UserReport {
    /// <summary>
    /// レポート設定ファイル書込の基底クラス
    /// </summary>
    /// <remarks>
    /// 呼び出し側は FileObject と RepoData を設定して Write を呼ぶ。
    /// </remarks>
    public abstract class BaseReportConfigWriter {

        /// <summary>設定ファイルオブジェクト</summary>
        public BaseConfigFileObject FileObject { get; set; }

        /// <summary>リポジトリデータ</summary>
        public RepositoryData RepoData { get; set; }

        /// <summary>
        /// 設定ファイルを書き込む
        /// </summary>
        public abstract void Write();
    }
}
