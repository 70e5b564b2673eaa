// Stand-in for a cloud role's local storage resource: maps a local storage id to a folder on this machine.
using System.IO;

namespace GenericList.Runtime.Listrante.Util {
    /// <summary>
    /// ローカルストレージ（クラウドロールのローカルリソース）の代替
    /// </summary>
    /// <remarks>
    /// appSettings の "LocalStorage.&lt;ID&gt;" に設定したフォルダ、未設定の場合は
    /// 一時フォルダ配下の "LocalStorage/&lt;ID&gt;" をルートとする。
    /// </remarks>
    public static class LocalStorage {

        /// <summary>ルートフォルダを指定する appSettings キーの接頭辞</summary>
        public const string KEY_PREFIX = "LocalStorage.";

        /// <summary>
        /// ローカルストレージのルートフォルダを取得する（無い場合は作成する）
        /// </summary>
        /// <param name="localStorageId">ローカルストレージID</param>
        /// <returns>ルートフォルダのパス</returns>
        public static string GetRootPath(string localStorageId) {
            string root = AppSettingsUtil.GetAppSetting(KEY_PREFIX + localStorageId);
            if (string.IsNullOrEmpty(root)) {
                root = Path.Combine(Path.GetTempPath(), "LocalStorage", localStorageId);
            }
            Directory.CreateDirectory(root);
            return root;
        }
    }
}
