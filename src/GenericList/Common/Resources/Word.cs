namespace GenericList.Common.Resources {
    /// <summary>
    /// 文言 ( 画面・メッセージ・設定ファイルの見出しで使う名称 )
    /// </summary>
    public static class Word {

        #region 設定ファイルのセクション見出し ( 0列目 )

        /// <summary>基本情報セクション</summary>
        public const string BasicInformation = "基本情報";

        /// <summary>CSV定義セクション</summary>
        public const string CsvDefinition = "CSV定義";

        /// <summary>Excelセクション定義セクション</summary>
        public const string TaltavioReportSection = "Excelセクション定義";

        /// <summary>Excel項目定義セクション</summary>
        public const string TaltavioReportItem = "Excel項目定義";

        /// <summary>明細イベント定義セクション</summary>
        public const string TaltavioDetailEvent = "明細イベント定義";

        #endregion

        #region 設定ファイルの項目名・列見出し ( 1列目以降 )

        /// <summary>レポートID</summary>
        public const string ReportId = "レポートID";

        /// <summary>レポート名</summary>
        public const string ReportName = "レポート名";

        /// <summary>テンプレートファイル名</summary>
        public const string TemplateFileName = "テンプレートファイル名";

        /// <summary>テンプレートシート名</summary>
        public const string TemplateSheetName = "テンプレートシート名";

        /// <summary>帳票データ開始セル位置</summary>
        public const string TaltavioReportDetailStartCell = "帳票データ開始セル位置";

        /// <summary>ユーザ帳票キー</summary>
        public const string UserReportKey = "ユーザ帳票キー";

        /// <summary>CSV定義ID</summary>
        public const string CsvId = "CSV定義ID";

        /// <summary>文字エンコード</summary>
        public const string Encoding = "文字エンコード";

        /// <summary>区切文字</summary>
        public const string Delimiter = "区切文字";

        /// <summary>項目名出力</summary>
        public const string Header = "項目名出力";

        /// <summary>カラム数</summary>
        public const string ColumnCount = "カラム数";

        /// <summary>利用フラグ ( Excelセクション定義の見出し行 )</summary>
        public const string UseColumnName = "利用フラグ";

        /// <summary>表示フラグ ( Excel項目定義・明細イベント定義の見出し行 )</summary>
        public const string DisplayColumnName = "表示フラグ";

        /// <summary>セクションID</summary>
        public const string SectionId = "セクションID";

        /// <summary>奇数行領域</summary>
        public const string LocationRowColumnOdd = "奇数行領域";

        /// <summary>偶数行領域</summary>
        public const string LocationRowColumnEven = "偶数行領域";

        /// <summary>改頁ブレイク項目</summary>
        public const string BreakItemsCsvColumnNo = "改頁ブレイク項目";

        /// <summary>印刷制御区分</summary>
        public const string PrintControlType = "印刷制御区分";

        /// <summary>ページ制御種別</summary>
        public const string PageControlType = "ページ制御種別";

        /// <summary>項目ID</summary>
        public const string ItemId = "項目ID";

        /// <summary>セル位置</summary>
        public const string Location = "セル位置";

        /// <summary>転送タイプ</summary>
        public const string DataTransferType = "転送タイプ";

        /// <summary>CSVカラム番号</summary>
        public const string CsvColumnNo = "CSVカラム番号";

        /// <summary>対象パラメータID</summary>
        public const string ParameterId = "対象パラメータID";

        /// <summary>固定値</summary>
        public const string FixedValue = "固定値";

        /// <summary>イベントID</summary>
        public const string EventId = "イベントID";

        /// <summary>明細イベントID</summary>
        public const string DetailEventId = "明細イベントID";

        #endregion

        #region メッセージ・備考で使う文言

        /// <summary>ユーザ帳票作成時の備考・作成者</summary>
        public const string UserReportRemark = "ユーザ帳票作成";

        /// <summary>帳票</summary>
        public const string Report = "帳票";

        /// <summary>帳票項目</summary>
        public const string ReportItem = "帳票項目";

        /// <summary>セクション</summary>
        public const string Section = "セクション";

        /// <summary>テンプレートファイル</summary>
        public const string TemplateFile = "テンプレートファイル";

        /// <summary>Excel</summary>
        public const string Excel = "Excel";

        /// <summary>ファイル</summary>
        public const string File = "ファイル";

        /// <summary>画像</summary>
        public const string Image = "画像";

        /// <summary>書込み</summary>
        public const string Write = "書込み";

        /// <summary>列</summary>
        public const string Column = "列";

        /// <summary>行</summary>
        public const string Row = "行";

        #endregion
    }
}
