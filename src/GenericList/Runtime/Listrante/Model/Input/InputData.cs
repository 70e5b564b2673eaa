using System.Collections.Generic;
using GenericList.Common.Consts.Enums;

namespace GenericList.Runtime.Listrante.Model.Input {
    /// <summary>
    /// 帳票作成要求の入力データ
    /// </summary>
    public class InputData {

        /// <summary>出力ファイル名（拡張子なし）。空の場合は RequestId + レポートID</summary>
        public string ReportFileName { get; set; }

        /// <summary>要求ID</summary>
        public string RequestId { get; set; }

        /// <summary>Excel作成モード（null の場合はメモリ）</summary>
        public ExcelCreateMode? ExcelCreateMode { get; set; }

        /// <summary>セル結合チェックモード（null の場合はサーバ設定）</summary>
        public bool? ExcelMergeCellAreaCheck { get; set; }

        /// <summary>お客様カスタマイズキー（カスタムレイアウトのフォルダ名）</summary>
        public string UserCustomizeKey { get; set; }

        /// <summary>言語別Excelレイアウトを使用するか</summary>
        public bool UseEachLangExLayout { get; set; }

        /// <summary>Excelレイアウトのカルチャ</summary>
        public string ExLayoutCulture { get; set; }

        /// <summary>帳票出力フォルダ</summary>
        public string ReportOutuptDir { get; set; }

        /// <summary>帳票出力先（Azure）</summary>
        public AzureStorageInfo AzReportOutuptDir { get; set; }

        /// <summary>イメージ格納フォルダ</summary>
        public string ImageDir { get; set; }

        /// <summary>イメージ格納先（Azure）</summary>
        public AzureStorageInfo AzImageDir { get; set; }

        /// <summary>印刷情報の一覧</summary>
        public List<PrintInfo> PrintInfoList { get; set; } = new List<PrintInfo>();

        /// <summary>PDF出力情報</summary>
        public ExPdfInfo ExPdfInfo { get; set; }
    }
}
