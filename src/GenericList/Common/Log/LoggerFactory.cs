namespace GenericList.Common.Log {
    /// <summary>
    /// ロガーの生成
    /// </summary>
    public static class LoggerFactory {

        /// <summary>全ロガーのデバッグ出力を行うか（既定: 行わない）</summary>
        public static bool DebugEnabled { get; set; }

        /// <summary>
        /// ロガーを取得する
        /// </summary>
        /// <param name="name">ロガー名（通常はクラスの完全名）</param>
        /// <param name="debugEnabled">このロガーだけデバッグ出力を行うか</param>
        /// <returns>ロガー</returns>
        public static ILogger GetLogger(string name, bool debugEnabled) {
            return new ConsoleLogger(name, debugEnabled);
        }
    }
}
