using System.IO;

namespace GenericList.Common.Util {
    /// <summary>
    /// ファイル操作のユーティリティ
    /// </summary>
    public static class FileUtil {

        /// <summary>
        /// ファイルを削除する（存在しない場合は何もしない）
        /// </summary>
        /// <param name="path">ファイルパス</param>
        public static void Delete(string path) {
            File.Delete(path);
        }
    }
}
