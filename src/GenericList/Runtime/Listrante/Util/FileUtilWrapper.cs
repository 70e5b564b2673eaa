/*
 * Downloads files from Azure Blob Storage into local paths. The project overload checks that the
 * path lies under the project folder and turns its relative part into a blob name. It then reads
 * the connection key and container names from appSettings and delegates to the general overload.
 * The general overload resolves the connection string, downloads to a temporary file and moves
 * that file over the target. Setting and download problems are logged as warnings and reported as
 * false rather than thrown.
 */
using System;
using System.IO;
using Azure.Storage.Blobs;
using GenericList.Common.Configuration;
using GenericList.Common.Log;

namespace GenericList.Runtime.Listrante.Util {
    /// <summary>
    /// BLOBストレージからのファイル取得ユーティリティ
    /// </summary>
    /// <remarks>
    /// 接続文字列は appSettings に接続キーをキーとして設定する。
    /// プロジェクトファイル用の接続キーとコンテナは appSettings の
    /// "ProjectBlobConnectionKey" と "ProjectBlobContainer" に設定する。
    /// </remarks>
    public static class FileUtilWrapper {

        /// <summary>プロジェクトファイル用の接続キーを指定する appSettings キー</summary>
        public const string KEY_PROJECT_BLOB_CONNECTION_KEY = "ProjectBlobConnectionKey";

        /// <summary>プロジェクトファイル用のコンテナを指定する appSettings キー</summary>
        public const string KEY_PROJECT_BLOB_CONTAINER = "ProjectBlobContainer";

        /// <summary>ロガー</summary>
        private static readonly ILogger logger = LoggerFactory.GetLogger(typeof(FileUtilWrapper).FullName, false);

        /// <summary>
        /// プロジェクトフォルダ配下のファイルを、同じ相対パスのBLOBからダウンロードする
        /// </summary>
        /// <remarks>
        /// 例: プロジェクトフォルダ配下の "Layout/Sales.xlsx" はBLOB名 "Layout/Sales.xlsx" から取得する。
        /// </remarks>
        /// <param name="localPath">ダウンロード先（プロジェクトフォルダ配下のパス）</param>
        /// <param name="label">ログに出すファイルの種類名</param>
        /// <param name="overwrite">既存のファイルを上書きする場合はtrue</param>
        /// <returns>ファイルを取得できた場合はtrue</returns>
        public static bool DownloadBlob(string localPath, string label, bool overwrite) {
            string projectPath = ProjectConfigManager.ProjectPath;
            // An empty project path falls back to the current directory; GetFullPath makes the
            // prefix test below work on absolute paths.
            string baseDir = Path.GetFullPath(string.IsNullOrEmpty(projectPath) ? "." : projectPath);
            // The trailing separator stops a sibling folder from passing the prefix test; without
            // it, "Proj2" would match a base of "Proj".
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString())) {
                baseDir += Path.DirectorySeparatorChar;
            }
            // GetFullPath collapses ".." segments, so a path that climbs out of the project folder
            // fails the prefix check below.
            string fullPath = Path.GetFullPath(localPath);
            // The comparison ignores case, matching Windows path semantics.
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase)) {
                logger.Warn(string.Format("{0} is not under the project folder. [{1}]", label, localPath));
                return false;
            }
            // The base directory's length is stripped off and separators become "/", so
            // "<base>Layout\Sales.xlsx" on Windows becomes the blob name "Layout/Sales.xlsx".
            string blobName = fullPath.Substring(baseDir.Length).Replace(Path.DirectorySeparatorChar, '/');

            // These values are appSettings key names and a container name; the called overload
            // resolves the connection key a second time to get the actual connection string.
            return DownloadBlob(
                AppSettingsUtil.GetAppSetting(KEY_PROJECT_BLOB_CONNECTION_KEY),
                AppSettingsUtil.GetAppSetting(KEY_PROJECT_BLOB_CONTAINER),
                blobName, localPath, label, overwrite);
        }

        /// <summary>
        /// BLOBをダウンロードする
        /// </summary>
        /// <param name="connectionKey">接続キー（接続文字列を持つ appSettings のキー）</param>
        /// <param name="container">コンテナ名</param>
        /// <param name="blobName">BLOB名</param>
        /// <param name="localPath">ダウンロード先のパス</param>
        /// <param name="label">ログに出すファイルの種類名</param>
        /// <param name="overwrite">既存のファイルを上書きする場合はtrue</param>
        /// <returns>ファイルを取得できた場合はtrue</returns>
        public static bool DownloadBlob(string connectionKey, string container, string blobName, string localPath, string label, bool overwrite) {
            // An existing file counts as success when overwrite is false, with no contact with
            // storage and no check of its content.
            if (!overwrite && File.Exists(localPath)) {
                return true;
            }

            // Two-step lookup: connectionKey names the appSettings entry whose value is the
            // connection string.
            string connectionString = string.IsNullOrEmpty(connectionKey) ? null : AppSettingsUtil.GetAppSetting(connectionKey);
            if (string.IsNullOrEmpty(connectionString) || string.IsNullOrEmpty(container)) {
                logger.Warn(string.Format("{0} download setting is missing. [key={1} container={2}]", label, connectionKey, container));
                return false;
            }

            // 失敗時に不完全なファイルを残さないよう、一時ファイルに取得してから置き換える
            string tempPath = localPath + "." + Guid.NewGuid().ToString("N") + ".tmp";
            try {
                // Creates any missing parent folders of the target; this is a no-op if they
                // already exist.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(localPath)));
                new BlobContainerClient(connectionString, container).GetBlobClient(blobName).DownloadTo(tempPath);
                // The existing target is deleted first because File.Move fails when the
                // destination already exists.
                if (File.Exists(localPath)) {
                    File.Delete(localPath);
                }
                File.Move(tempPath, localPath);
                logger.DebugFormat("{0} downloaded. [{1}/{2}] -> [{3}]", label, container, blobName, localPath);
                return true;
            }
            catch (Exception e) {
                // Only the first line of the exception message is logged, trimmed, so multi-line
                // storage errors stay on one log line.
                logger.Warn(string.Format("{0} download failed. [{1}/{2}] {3}", label, container, blobName, e.Message.Split(new[] { '\n' }, 2)[0].Trim()));
                return false;
            }
            finally {
                // Cleans up the temporary file when the download or the move failed; after a
                // successful move the file no longer exists at tempPath, so nothing is deleted.
                if (File.Exists(tempPath)) {
                    File.Delete(tempPath);
                }
            }
        }
    }
}
