using System.IO;

namespace GenericList.Common.Configuration {
    /// <summary>
    /// システムの設定。呼び出し側のプログラムが設定する。
    /// </summary>
    public static class SystemConfig {

        /// <summary>
        /// サーバライブラリのシステム設定
        /// </summary>
        public static class ServerLibConfig {

            /// <summary>一時ファイルのフォルダ（Excel のファイルモードで使う。既定: OS の一時フォルダ）</summary>
            public static string TemporaryFileDir { get; set; } = Path.GetTempPath();
        }
    }
}
