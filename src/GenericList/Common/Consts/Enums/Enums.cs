namespace GenericList.Common.Consts.Enums {

    /// <summary>
    /// 例外の発生区分
    /// </summary>
    public enum RuntimeMode {
        /// <summary>実行時エラー</summary>
        RuntimeError,
        /// <summary>サーバ側</summary>
        ServerSide,
        /// <summary>帳票作成処理</summary>
        Production,
        /// <summary>帳票編集処理</summary>
        Release,
        /// <summary>バッチ処理</summary>
        Batch,
    }

    /// <summary>
    /// 出力区分
    /// </summary>
    public enum PrintDiv {
        /// <summary>Excel出力</summary>
        EX,
        /// <summary>PDF出力</summary>
        PDF,
    }

    /// <summary>
    /// Excel作成モード
    /// </summary>
    public enum ExcelCreateMode {
        /// <summary>メモリ上で作成</summary>
        Memory,
        /// <summary>一時ファイルを使って作成</summary>
        File,
        /// <summary>ライタで作成 ( リポジトリの既定値 )</summary>
        CreateWithWriter,
    }

    /// <summary>
    /// 数値セルの読込方法
    /// </summary>
    public enum DoubleCellValueMode {
        /// <summary>decimalで取得</summary>
        Decimal,
        /// <summary>doubleで取得</summary>
        Double,
        /// <summary>実際の値で取得</summary>
        AsRealValue,
        /// <summary>表示値で取得</summary>
        AsDisplayValue,
    }

    /// <summary>
    /// 明細開始位置の種別
    /// </summary>
    public enum DetailStartPosType {
        /// <summary>テンプレートの帯始点</summary>
        TemplateStart,
        /// <summary>出力済み範囲の右</summary>
        Right,
        /// <summary>出力済み範囲の下</summary>
        Bottom,
        /// <summary>セル位置指定</summary>
        CellPosition,
    }

    /// <summary>
    /// Azureのディレクトリ種別
    /// </summary>
    public enum AzureDirectoryType {
        /// <summary>ローカルストレージ</summary>
        LocalStorage,
        /// <summary>Blobストレージ</summary>
        Blob,
    }

    /// <summary>
    /// 文字エンコード ( 設定ファイルでは数値で指定 )
    /// </summary>
    public enum Encoding {
        /// <summary>Shift_JIS</summary>
        Sjis = 0,
        /// <summary>UTF-8</summary>
        Utf8 = 1,
        /// <summary>UTF-16</summary>
        Unicode = 2,
    }

    /// <summary>
    /// 区切文字 ( 設定ファイルでは数値で指定 )
    /// </summary>
    public enum Delimiter {
        /// <summary>カンマ</summary>
        Comma = 0,
        /// <summary>タブ</summary>
        Tab = 1,
    }

    /// <summary>
    /// 囲み文字
    /// </summary>
    public enum Quotation {
        /// <summary>ダブルクォート</summary>
        Double,
    }

    /// <summary>
    /// 印刷制御区分 ( 設定ファイルでは数値で指定 )
    /// </summary>
    public enum PrintControlType {
        /// <summary>印刷しない</summary>
        None = 0,
        /// <summary>常に印刷する</summary>
        Always = 1,
    }

    /// <summary>
    /// ページ制御種別 ( 設定ファイルでは数値で指定 )
    /// </summary>
    public enum PageControlType {
        /// <summary>改頁しない</summary>
        None = 0,
        /// <summary>出力前に改頁する</summary>
        NewPageBefore = 1,
        /// <summary>出力後に改頁する</summary>
        NewPageAfter = 2,
    }

    /// <summary>
    /// 転送タイプ ( 設定ファイルでは数値で指定 )
    /// </summary>
    public enum TransferType {
        /// <summary>転送なし</summary>
        None = 0,
        /// <summary>固定値</summary>
        Fixed = 1,
        /// <summary>CSVカラム</summary>
        CsvColumn = 2,
        /// <summary>パラメータ</summary>
        Parameter = 3,
        /// <summary>サマリ</summary>
        Summary = 4,
        /// <summary>計算式</summary>
        Formula = 5,
    }

    /// <summary>
    /// イベント発生要因
    /// </summary>
    public enum EventOccurFactor {
        /// <summary>データ間隔 ( PAGE )</summary>
        DataInterval,
        /// <summary>CSVまたはパラメータ ( DETAIL )</summary>
        CsvOrParameter,
    }

    /// <summary>
    /// イベント発生単位
    /// </summary>
    public enum EventOccurUnit {
        /// <summary>ページヘッダ</summary>
        PageHeader,
        /// <summary>コントロールブレイクヘッダ</summary>
        ControlBreakHeader,
        /// <summary>明細</summary>
        Detail,
        /// <summary>コントロールブレイクフッタ</summary>
        ControlBreakFooter,
        /// <summary>ページフッタ</summary>
        PageFooter,
    }

    /// <summary>
    /// セクション区分
    /// </summary>
    public enum SectionPartition {
        /// <summary>なし</summary>
        None,
        /// <summary>ページヘッダ</summary>
        PageHeader,
        /// <summary>コントロールブレイクヘッダ</summary>
        ControlBreakHeader,
        /// <summary>明細</summary>
        Detail,
        /// <summary>コントロールブレイクフッタ</summary>
        ControlBreakFooter,
        /// <summary>ページフッタ</summary>
        PageFooter,
    }

    /// <summary>
    /// 帳票生成方法
    /// </summary>
    public enum GenerateMethod {
        /// <summary>帳票を作成する</summary>
        CreateReport,
    }

    /// <summary>
    /// データなし時の帳票生成
    /// </summary>
    public enum NoDataReportGenerate {
        /// <summary>生成しない</summary>
        None,
    }

    /// <summary>
    /// 用紙サイズ
    /// </summary>
    public enum SheetSize {
        /// <summary>A4</summary>
        A4,
    }

    /// <summary>
    /// 用紙方向
    /// </summary>
    public enum SheetDirection {
        /// <summary>縦</summary>
        Portrait,
    }

    /// <summary>
    /// フォント
    /// </summary>
    public enum FontFamily {
        /// <summary>MS ゴシック</summary>
        MSGothic,
    }

    /// <summary>
    /// 罫線の角の形
    /// </summary>
    public enum RoundStyle {
        /// <summary>直線</summary>
        Streamline,
    }

    /// <summary>
    /// 帳票種別
    /// </summary>
    public enum ReportType {
        /// <summary>一般帳票</summary>
        General,
    }

    /// <summary>
    /// データソース種別
    /// </summary>
    public enum DataSourceType {
        /// <summary>CSV</summary>
        Csv,
    }

    /// <summary>
    /// データ型
    /// </summary>
    public enum DataType {
        /// <summary>文字列</summary>
        String,
    }

    /// <summary>
    /// 配置
    /// </summary>
    public enum Alignment {
        /// <summary>左寄せ</summary>
        Left,
    }

    /// <summary>
    /// 出力形式
    /// </summary>
    public enum OutputFormType {
        /// <summary>複数行</summary>
        MultiLine,
    }

    /// <summary>
    /// 出力編集形式
    /// </summary>
    public enum OutputFormEditType {
        /// <summary>複数行</summary>
        MultiLine,
    }

    /// <summary>
    /// 画像種別
    /// </summary>
    public enum ImageType {
        /// <summary>画像なし</summary>
        NoImage,
    }
}
