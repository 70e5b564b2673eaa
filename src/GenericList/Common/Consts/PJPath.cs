namespace GenericList.Common.Consts {
    /// <summary>
    /// プロジェクトフォルダ配下のパス定数
    /// </summary>
    public static class PJPath {

        /// <summary>レイアウト ( テンプレート ) フォルダ</summary>
        public const string PROJECT_SERVER_LAYOUT = "Layout";

        /// <summary>お客様別レイアウトフォルダ</summary>
        public const string PROJECT_SERVER_CUSTOM_LAYOUT = "CustomLayout";

        /// <summary>ユーザ帳票テンプレートフォルダ</summary>
        public const string PROJECT_SERVER_USER_REPORT_TEMPLATE = "UserReportTemplate";

        /// <summary>ユーザカスタマイズ設定ファイルのテンプレートファイル名</summary>
        public const string USER_CUSTOMIZE_CONFIG_TEMPLATE_FILE = "UserCustomizeConfigTemplate.xlsx";
    }
}
