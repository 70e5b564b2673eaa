/*
 * Builds folder and file paths for temporary and local-storage files. The temporary folder comes
 * from server configuration and falls back to the system temp path. Local-storage paths sit under
 * the root that LocalStorage gives for an ID. GetLocalStoragePath goes through
 * GetLocalStorageDirPath, so asking for a file path also creates its subfolder.
 */
using System.IO;
using GenericList.Common.Configuration;

namespace GenericList.Runtime.Listrante.Util {
    /// <summary>
    /// 一時フォルダとローカルストレージのパスを返すユーティリティ
    /// </summary>
    public static class PathUtilWrapper {

        /// <summary>
        /// 一時フォルダを取得する
        /// </summary>
        /// <returns>設定の一時ファイルフォルダ。未設定の場合はシステムの一時フォルダ</returns>
        public static string GetTemporaryDir() {
            string dir = SystemConfig.ServerLibConfig.TemporaryFileDir;
            // An empty configured value counts as unset, the same as null.
            return string.IsNullOrEmpty(dir) ? Path.GetTempPath() : dir;
        }

        /// <summary>
        /// ローカルストレージ内のファイルパスを取得する
        /// </summary>
        /// <param name="localStorageId">ローカルストレージID</param>
        /// <param name="relativePath">ローカルストレージ内の相対パス（null可）</param>
        /// <param name="fileName">ファイル名</param>
        /// <returns>ファイルパス</returns>
        public static string GetLocalStoragePath(string localStorageId, string relativePath, string fileName) {
            return Path.Combine(GetLocalStorageDirPath(localStorageId, relativePath), fileName);
        }

        /// <summary>
        /// ローカルストレージ内のフォルダパスを取得する
        /// </summary>
        /// <param name="localStorageId">ローカルストレージID</param>
        /// <param name="relativePath">ローカルストレージ内の相対パス（null または空の場合はルート）</param>
        /// <returns>フォルダパス（無ければ作成する）</returns>
        public static string GetLocalStorageDirPath(string localStorageId, string relativePath) {
            string root = LocalStorage.GetRootPath(localStorageId);
            // With no relative path, the root is returned as it is and is not created. Otherwise
            // CreateDirectory makes any missing folders and also succeeds when the folder already
            // exists.
            return string.IsNullOrEmpty(relativePath) ? root : Directory.CreateDirectory(Path.Combine(root, relativePath)).FullName;
        }
    }
}
