using GenericList.Common.Consts.Enums;

namespace GenericList.Runtime.Listrante.Model.Input {
    /// <summary>
    /// Azure上の格納先情報（ローカルストレージまたはBLOB）
    /// </summary>
    public class AzureStorageInfo {

        /// <summary>格納先の種別</summary>
        public AzureDirectoryType AzureDirectoryType { get; set; }

        /// <summary>BLOB接続キー（接続文字列を持つ appSettings のキー）</summary>
        public string BlobConnectionKey { get; set; }

        /// <summary>BLOBコンテナ名</summary>
        public string BlobContainer { get; set; }

        /// <summary>ローカルストレージID</summary>
        public string LocalStorageId { get; set; }

        /// <summary>相対パス</summary>
        public string RelativePath { get; set; }
    }
}
