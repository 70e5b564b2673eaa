namespace GenericList.Common.Configuration.Server.Azure {
    /// <summary>
    /// Azure 環境でのサーバライブラリの設定。呼び出し側のプログラムが設定する。
    /// </summary>
    public static class ServerLibAzureConfig {

        /// <summary>
        /// 共通の設定
        /// </summary>
        public static class Common {

            /// <summary>帳票の出力先</summary>
            public static AzureDirectoryConfig ReportOutputDir { get; set; } = new AzureDirectoryConfig();

            /// <summary>画像の格納先</summary>
            public static AzureDirectoryConfig ImageDir { get; set; } = new AzureDirectoryConfig();
        }
    }
}
