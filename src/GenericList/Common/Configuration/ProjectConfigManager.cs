namespace GenericList.Common.Configuration {
    /// <summary>
    /// プロジェクトの設定。呼び出し側のプログラムが設定する。
    /// </summary>
    public static class ProjectConfigManager {

        /// <summary>プロジェクトフォルダのパス（レイアウト等はこの下に置く。既定: 空 = カレントフォルダ）</summary>
        public static string ProjectPath { get; set; } = string.Empty;
    }
}
