using GenericList.Common.Consts.Enums;

namespace GenericList.Common.Configuration.Server.Azure {
    /// <summary>
    /// Azure 環境のフォルダ設定（ローカルストレージまたは Blob）
    /// </summary>
    public class AzureDirectoryConfig {

        /// <summary>フォルダの種類</summary>
        public AzureDirectoryType DirectoryType { get; set; }

        /// <summary>Blob の接続キー</summary>
        public string BlobConnectionKey { get; set; }

        /// <summary>Blob のコンテナ名</summary>
        public string BlobContainer { get; set; }

        /// <summary>ローカルストレージ ID</summary>
        public string LocalStorageId { get; set; }

        /// <summary>相対パス</summary>
        public string RelativePath { get; set; }
    }
}
