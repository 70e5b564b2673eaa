using System.Collections.Generic;

namespace GenericList.Runtime.Listrante.Model.Input {
    /// <summary>
    /// ユーザーレポートの情報
    /// </summary>
    public class UserReportInfo {

        /// <summary>設定ファイルのアップロードキー</summary>
        public const string CONFIG = "CONFIG";

        /// <summary>レポートID</summary>
        public string ReportId { get; set; }

        /// <summary>出力フォルダ</summary>
        public string OutputDir { get; set; }

        /// <summary>アップロードされたファイルのパス（キー: CONFIG 等）</summary>
        public Dictionary<string, string> UploadTemplatePath { get; set; } = new Dictionary<string, string>();
    }
}
