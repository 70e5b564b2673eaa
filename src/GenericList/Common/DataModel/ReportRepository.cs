/*
 * Holds the definition of one report as fifteen in-memory tables: basic settings, page design,
 * Excel template settings, data sources, events, sections, items and data transfers. Each table is
 * a List of plain row objects and has one Add method. That method builds a new row, copies every
 * argument into the property of the same name, appends the row to the end of the list and returns
 * it. The tables are get-only properties created with the repository, so a table object cannot be
 * swapped for another, but its rows can be freely added, changed or removed. Rows refer to each
 * other only by shared strings such as ReportId, SectionId, EventId, DetailEventId and ItemId, and
 * nothing here checks that those links match.
 */
using System.Collections.Generic;
using GenericList.Common.Consts.Enums;

namespace GenericList.Common.DataModel {
    /// <summary>
    /// 1レポート分のリポジトリ情報 ( テーブルごとの行一覧 )
    /// </summary>
    public class ReportRepository {

        /// <summary>基本情報</summary>
        public BasicalDataTable Basical { get; } = new BasicalDataTable();

        /// <summary>帳票定義</summary>
        public ReportDesignDataTable ReportDesign { get; } = new ReportDesignDataTable();

        /// <summary>Excel基本情報</summary>
        public ExcelBasicalDataTable ExcelBasical { get; } = new ExcelBasicalDataTable();

        /// <summary>帳票リスト一括出力情報</summary>
        public ListBatchDataTable ListBatch { get; } = new ListBatchDataTable();

        /// <summary>データソース</summary>
        public DataSourceDataTable DataSource { get; } = new DataSourceDataTable();

        /// <summary>レポートイベント</summary>
        public ReportEventDataTable ReportEvent { get; } = new ReportEventDataTable();

        /// <summary>明細イベント</summary>
        public ReportDetailEventDataTable ReportDetailEvent { get; } = new ReportDetailEventDataTable();

        /// <summary>イベントブレイク項目</summary>
        public EventBreakItemDataTable EventBreakItem { get; } = new EventBreakItemDataTable();

        /// <summary>レポートセクション</summary>
        public ReportSectionDataTable ReportSection { get; } = new ReportSectionDataTable();

        /// <summary>レポート項目</summary>
        public ReportItemDataTable ReportItem { get; } = new ReportItemDataTable();

        /// <summary>Excelセクション</summary>
        public ExcelReportSectionDataTable ExcelReportSection { get; } = new ExcelReportSectionDataTable();

        /// <summary>Excel項目</summary>
        public ExcelReportItemDataTable ExcelReportItem { get; } = new ExcelReportItemDataTable();

        /// <summary>イベントサマリ項目</summary>
        public EventSummaryItemDataTable EventSummaryItem { get; } = new EventSummaryItemDataTable();

        /// <summary>データ転送</summary>
        public DataTransferDataTable DataTransfer { get; } = new DataTransferDataTable();

        /// <summary>Excelイベント</summary>
        public ExcelReportEventDataTable ExcelReportEvent { get; } = new ExcelReportEventDataTable();

        /// <summary>
        /// 基本情報の行
        /// </summary>
        public class BasicalRow {

            /// <summary>レポートID</summary>
            public string ReportId { get; set; }

            /// <summary>レポート名</summary>
            public string ReportName { get; set; }

            /// <summary>備考</summary>
            public string Remark { get; set; }

            /// <summary>帳票生成方法</summary>
            public GenerateMethod GenerateMethodDefault { get; set; }

            /// <summary>データなし時の帳票生成</summary>
            public NoDataReportGenerate NoDataReportGenerateDefault { get; set; }

            /// <summary>データなし時の帳票生成フラグ</summary>
            public bool NoDataReportGenerateFlg { get; set; }

            /// <summary>データなし時の帳票生成の変更可否</summary>
            public bool NoDataReportGenerateChange { get; set; }

            /// <summary>コピー元レポートID</summary>
            public string CopyReportId { get; set; }

            /// <summary>ユーザ帳票キー</summary>
            public string UserReportKey { get; set; }

            /// <summary>ユーザ帳票フラグ</summary>
            public bool UserReportFlg { get; set; }

            /// <summary>上書きフラグ</summary>
            public bool OverWriteFlg { get; set; }

            /// <summary>ファイルを開くフラグ</summary>
            public bool OpenFileFlg { get; set; }

            /// <summary>環境連携フラグ</summary>
            public bool EnvironmentLinkFlg { get; set; }

            /// <summary>バッチ入力ファイル名フラグ</summary>
            public bool BatchInputFileNameFlg { get; set; }

            /// <summary>バッチ入力ファイル名サブフォルダフラグ</summary>
            public bool BatchInputFileNameSubdirFlg { get; set; }

            /// <summary>バッチ入力ファイルパス</summary>
            public string BatchInputFilePath { get; set; }

            /// <summary>印刷フラグ</summary>
            public bool PrintFlg { get; set; }

            /// <summary>印刷フラグ既定値</summary>
            public bool PrintFlgDefault { get; set; }

            /// <summary>レコードカウンタ</summary>
            public bool RecordCounter { get; set; }

            /// <summary>バッチモード有効</summary>
            public bool BatchModeEnabled { get; set; }

            /// <summary>ダウンロード有効</summary>
            public bool DownloadEnabled { get; set; }

            /// <summary>出力ファイル名の旧版互換</summary>
            public bool OutputReportFilenameVer5Compatible { get; set; }

            /// <summary>空白ページ印刷有効</summary>
            public bool PrintBlankPageEnabled { get; set; }

            /// <summary>表紙出力有効</summary>
            public bool CoverOutputEnabled { get; set; }

            /// <summary>有効フラグ</summary>
            public bool GenericListActive { get; set; }

            /// <summary>元レポートID</summary>
            public string GeneListReportIdOrg { get; set; }

            /// <summary>作成者</summary>
            public string Creator { get; set; }

            /// <summary>作成バージョン</summary>
            public string CreatorVersion { get; set; }
        }

        /// <summary>
        /// 基本情報テーブル
        /// </summary>
        public class BasicalDataTable : List<BasicalRow> {

            /// <summary>
            /// 行を追加します.
            /// </summary>
            /// <param name="reportId">レポートID</param>
            /// <param name="reportName">レポート名</param>
            /// <param name="remark">備考</param>
            /// <param name="generateMethodDefault">帳票生成方法</param>
            /// <param name="noDataReportGenerateDefault">データなし時の帳票生成</param>
            /// <param name="noDataReportGenerateFlg">データなし時の帳票生成フラグ</param>
            /// <param name="noDataReportGenerateChange">データなし時の帳票生成の変更可否</param>
            /// <param name="copyReportId">コピー元レポートID</param>
            /// <param name="userReportKey">ユーザ帳票キー</param>
            /// <param name="userReportFlg">ユーザ帳票フラグ</param>
            /// <param name="overWriteFlg">上書きフラグ</param>
            /// <param name="openFileFlg">ファイルを開くフラグ</param>
            /// <param name="environmentLinkFlg">環境連携フラグ</param>
            /// <param name="batchInputFileNameFlg">バッチ入力ファイル名フラグ</param>
            /// <param name="batchInputFileNameSubdirFlg">バッチ入力ファイル名サブフォルダフラグ</param>
            /// <param name="batchInputFilePath">バッチ入力ファイルパス</param>
            /// <param name="printFlg">印刷フラグ</param>
            /// <param name="printFlgDefault">印刷フラグ既定値</param>
            /// <param name="recordCounter">レコードカウンタ</param>
            /// <param name="batchModeEnabled">バッチモード有効</param>
            /// <param name="downloadEnabled">ダウンロード有効</param>
            /// <param name="outputReportFilenameVer5Compatible">出力ファイル名の旧版互換</param>
            /// <param name="printBlankPageEnabled">空白ページ印刷有効</param>
            /// <param name="coverOutputEnabled">表紙出力有効</param>
            /// <param name="genericListActive">有効フラグ</param>
            /// <param name="geneListReportIdOrg">元レポートID</param>
            /// <param name="creator">作成者</param>
            /// <param name="creatorVersion">作成バージョン</param>
            /// <returns>追加した行</returns>
            public BasicalRow AddBasicalRow(string reportId, string reportName, string remark, GenerateMethod generateMethodDefault, NoDataReportGenerate noDataReportGenerateDefault, bool noDataReportGenerateFlg, bool noDataReportGenerateChange, string copyReportId, string userReportKey, bool userReportFlg, bool overWriteFlg, bool openFileFlg, bool environmentLinkFlg, bool batchInputFileNameFlg, bool batchInputFileNameSubdirFlg, string batchInputFilePath, bool printFlg, bool printFlgDefault, bool recordCounter, bool batchModeEnabled, bool downloadEnabled, bool outputReportFilenameVer5Compatible, bool printBlankPageEnabled, bool coverOutputEnabled, bool genericListActive, string geneListReportIdOrg, string creator, string creatorVersion) {
                // The new row starts with default values: null strings, false flags and the zero
                // value of each enum. Every one of the 28 arguments is then copied over those
                // defaults, so none of the defaults remain. The row is filled completely before it
                // is added to the list.
                BasicalRow newRow = new BasicalRow();
                // ReportId is stored exactly as passed. There is no check for null, for empty
                // text, or for a value already in the table. Calling this method twice with "R1"
                // leaves two rows with ReportId "R1", and Count goes from 0 to 2. Code that reads
                // the table must decide which row counts.
                newRow.ReportId = reportId;
                newRow.ReportName = reportName;
                newRow.Remark = remark;
                // Enum arguments are copied without a range check. A C# enum can hold any value of
                // its underlying type, so a number cast to GenerateMethod that matches no declared
                // member is kept as it is.
                newRow.GenerateMethodDefault = generateMethodDefault;
                newRow.NoDataReportGenerateDefault = noDataReportGenerateDefault;
                // NoDataReportGenerateFlg, NoDataReportGenerateChange and the
                // NoDataReportGenerateDefault enum are three independent inputs. None is derived
                // from the others here. For example, a Flg of true with a Change of false is
                // stored exactly so.
                newRow.NoDataReportGenerateFlg = noDataReportGenerateFlg;
                newRow.NoDataReportGenerateChange = noDataReportGenerateChange;
                // CopyReportId is kept as plain text. It is not looked up in this table, so it may
                // name a report that is not present, or this same report.
                newRow.CopyReportId = copyReportId;
                newRow.UserReportKey = userReportKey;
                newRow.UserReportFlg = userReportFlg;
                newRow.OverWriteFlg = overWriteFlg;
                newRow.OpenFileFlg = openFileFlg;
                newRow.EnvironmentLinkFlg = environmentLinkFlg;
                newRow.BatchInputFileNameFlg = batchInputFileNameFlg;
                newRow.BatchInputFileNameSubdirFlg = batchInputFileNameSubdirFlg;
                // BatchInputFilePath is kept verbatim: it is not normalized, trimmed or checked
                // against the file system. It is stored even when BatchInputFileNameFlg and
                // BatchInputFileNameSubdirFlg are both false. Any link between the path and those
                // flags is left to the code that reads the row.
                newRow.BatchInputFilePath = batchInputFilePath;
                // PrintFlg and PrintFlgDefault are separate booleans. Setting one does not change
                // the other, so a row can hold PrintFlg false with PrintFlgDefault true.
                newRow.PrintFlg = printFlg;
                newRow.PrintFlgDefault = printFlgDefault;
                newRow.RecordCounter = recordCounter;
                newRow.BatchModeEnabled = batchModeEnabled;
                newRow.DownloadEnabled = downloadEnabled;
                newRow.OutputReportFilenameVer5Compatible = outputReportFilenameVer5Compatible;
                newRow.PrintBlankPageEnabled = printBlankPageEnabled;
                newRow.CoverOutputEnabled = coverOutputEnabled;
                newRow.GenericListActive = genericListActive;
                // GeneListReportIdOrg, Creator and CreatorVersion are copied as given, including
                // null. CreatorVersion stays a string, so it is never parsed or compared as a
                // version number here.
                newRow.GeneListReportIdOrg = geneListReportIdOrg;
                newRow.Creator = creator;
                newRow.CreatorVersion = creatorVersion;
                // List<T>.Add appends at the end, so rows stay in the order the calls were made.
                // After the first call on an empty table, Basical[0] is this row.
                Add(newRow);
                // The returned object is the same instance held in the list, not a copy. Setting a
                // property on it later also changes the row stored in Basical.
                return newRow;
            }
        }

        /// <summary>
        /// 帳票定義の行
        /// </summary>
        public class ReportDesignRow {

            /// <summary>レポートID</summary>
            public string ReportId { get; set; }

            /// <summary>用紙サイズ</summary>
            public SheetSize SheetSizeDefault { get; set; }

            /// <summary>用紙方向</summary>
            public SheetDirection SheetDirectionDefault { get; set; }

            /// <summary>フォント</summary>
            public FontFamily FontFamilyDefault { get; set; }

            /// <summary>罫線の角の形</summary>
            public RoundStyle RoundStyleDefault { get; set; }

            /// <summary>帳票種別</summary>
            public ReportType ReportType { get; set; }

            /// <summary>上余白</summary>
            public string TopMargine { get; set; }

            /// <summary>下余白</summary>
            public string BottomMargine { get; set; }

            /// <summary>左余白</summary>
            public string LeftMargine { get; set; }

            /// <summary>右余白</summary>
            public string RightMargine { get; set; }

            /// <summary>固定行数</summary>
            public string PageControlFixedLine { get; set; }

            /// <summary>表紙シート名</summary>
            public string CoverSheetName { get; set; }

            /// <summary>背景画像ファイル名</summary>
            public string BackgroundImageFileName { get; set; }

            /// <summary>保護パスワード</summary>
            public string ProtectPassword { get; set; }

            /// <summary>出力パスワード</summary>
            public string OutputPassword { get; set; }
        }

        /// <summary>
        /// 帳票定義テーブル
        /// </summary>
        public class ReportDesignDataTable : List<ReportDesignRow> {

            /// <summary>
            /// 行を追加します.
            /// </summary>
            /// <param name="reportId">レポートID</param>
            /// <param name="sheetSizeDefault">用紙サイズ</param>
            /// <param name="sheetDirectionDefault">用紙方向</param>
            /// <param name="fontFamilyDefault">フォント</param>
            /// <param name="roundStyleDefault">罫線の角の形</param>
            /// <param name="reportType">帳票種別</param>
            /// <param name="topMargine">上余白</param>
            /// <param name="bottomMargine">下余白</param>
            /// <param name="leftMargine">左余白</param>
            /// <param name="rightMargine">右余白</param>
            /// <param name="pageControlFixedLine">固定行数</param>
            /// <param name="coverSheetName">表紙シート名</param>
            /// <param name="backgroundImageFileName">背景画像ファイル名</param>
            /// <param name="protectPassword">保護パスワード</param>
            /// <param name="outputPassword">出力パスワード</param>
            /// <returns>追加した行</returns>
            public ReportDesignRow AddReportDesignRow(string reportId, SheetSize sheetSizeDefault, SheetDirection sheetDirectionDefault, FontFamily fontFamilyDefault, RoundStyle roundStyleDefault, ReportType reportType, string topMargine, string bottomMargine, string leftMargine, string rightMargine, string pageControlFixedLine, string coverSheetName, string backgroundImageFileName, string protectPassword, string outputPassword) {
                // Follows the same build, fill, append and return order as the other Add methods.
                // All 15 arguments are copied, so no property of a ReportDesignRow made here keeps
                // its default value.
                ReportDesignRow newRow = new ReportDesignRow();
                newRow.ReportId = reportId;
                // The four default enums for sheet size, direction, font and corner style are
                // stored without validation. An out-of-range cast value is kept unchanged.
                newRow.SheetSizeDefault = sheetSizeDefault;
                newRow.SheetDirectionDefault = sheetDirectionDefault;
                newRow.FontFamilyDefault = fontFamilyDefault;
                newRow.RoundStyleDefault = roundStyleDefault;
                // ReportType is copied as given. This table does not compare it with any other row
                // or with the Excel tables.
                newRow.ReportType = reportType;
                // The four margins are held as strings, not numbers, and nothing parses them here.
                // "10" and "10.0" stay as different text, and text that is not a number is
                // accepted as well. Conversion and validation belong to whoever reads the row.
                newRow.TopMargine = topMargine;
                newRow.BottomMargine = bottomMargine;
                newRow.LeftMargine = leftMargine;
                newRow.RightMargine = rightMargine;
                // PageControlFixedLine is also text. A value such as "40" remains the string "40",
                // and an empty or null value is stored as it is.
                newRow.PageControlFixedLine = pageControlFixedLine;
                // CoverSheetName and BackgroundImageFileName are names only. No sheet or file is
                // opened or checked while the row is added.
                newRow.CoverSheetName = coverSheetName;
                newRow.BackgroundImageFileName = backgroundImageFileName;
                // ProtectPassword and OutputPassword are copied exactly as passed, with no
                // transformation. Null stays null and an empty string stays empty.
                newRow.ProtectPassword = protectPassword;
                newRow.OutputPassword = outputPassword;
                // The row is appended after any existing rows, with no check for an earlier
                // ReportDesignRow with the same ReportId.
                Add(newRow);
                return newRow;
            }
        }

        /// <summary>
        /// Excel基本情報の行
        /// </summary>
        public class ExcelBasicalRow {

            /// <summary>レポートID</summary>
            public string ReportId { get; set; }

            /// <summary>テンプレートファイル名</summary>
            public string TemplateFileName { get; set; }

            /// <summary>テンプレートシート名</summary>
            public string TemplateSheet { get; set; }

            /// <summary>備考</summary>
            public string Remark { get; set; }

            /// <summary>明細開始列</summary>
            public int DetailStartColumn { get; set; }

            /// <summary>明細開始行</summary>
            public int DetailStartRow { get; set; }

            /// <summary>Excel作成モード</summary>
            public ExcelCreateMode ExcelCreateModeDefault { get; set; }

            /// <summary>改頁文字の既定値</summary>
            public bool PageBreakWordDefault { get; set; }

            /// <summary>プレプリント ( テンプレート退避なし ) フラグ</summary>
            public bool PrePrintFlg { get; set; }
        }

        /// <summary>
        /// Excel基本情報テーブル
        /// </summary>
        public class ExcelBasicalDataTable : List<ExcelBasicalRow> {

            /// <summary>
            /// 行を追加します.
            /// </summary>
            /// <param name="reportId">レポートID</param>
            /// <param name="templateFileName">テンプレートファイル名</param>
            /// <param name="templateSheet">テンプレートシート名</param>
            /// <param name="remark">備考</param>
            /// <param name="detailStartColumn">明細開始列</param>
            /// <param name="detailStartRow">明細開始行</param>
            /// <param name="excelCreateModeDefault">Excel作成モード</param>
            /// <param name="pageBreakWordDefault">改頁文字の既定値</param>
            /// <returns>追加した行</returns>
            public ExcelBasicalRow AddExcelBasicalRow(string reportId, string templateFileName, string templateSheet, string remark, int detailStartColumn, int detailStartRow, ExcelCreateMode excelCreateModeDefault, bool pageBreakWordDefault) {
                // PrePrintFlg has no parameter in this method. A row created here keeps false in
                // that property until the caller sets it on the returned row.
                ExcelBasicalRow newRow = new ExcelBasicalRow();
                newRow.ReportId = reportId;
                // TemplateFileName and TemplateSheet are stored as text. The template workbook and
                // sheet are not opened or checked here.
                newRow.TemplateFileName = templateFileName;
                newRow.TemplateSheet = templateSheet;
                newRow.Remark = remark;
                // DetailStartColumn and DetailStartRow are stored without bounds checks, so zero
                // and negative numbers are kept. For example, column 0 and row -1 end up in the
                // row unchanged. Whether the positions start at 0 or 1 is decided by the code that
                // reads them.
                newRow.DetailStartColumn = detailStartColumn;
                newRow.DetailStartRow = detailStartRow;
                // ExcelCreateModeDefault is copied as given, including enum values with no named
                // member.
                newRow.ExcelCreateModeDefault = excelCreateModeDefault;
                // PageBreakWordDefault is the last value set. Every parameter has now been copied
                // and only PrePrintFlg is still at its default.
                newRow.PageBreakWordDefault = pageBreakWordDefault;
                Add(newRow);
                // The returned row can be used to set the remaining flag right away, for example
                // AddExcelBasicalRow(...).PrePrintFlg = true, because the list holds this same
                // instance.
                return newRow;
            }
        }

        /// <summary>
        /// 帳票リスト一括出力情報の行
        /// </summary>
        public class ListBatchRow {

            /// <summary>レポートID</summary>
            public string ReportId { get; set; }

            /// <summary>一括出力定義</summary>
            public string ListBatchDesign { get; set; }
        }

        /// <summary>
        /// 帳票リスト一括出力情報テーブル
        /// </summary>
        public class ListBatchDataTable : List<ListBatchRow> {

            /// <summary>
            /// 行を追加します.
            /// </summary>
            /// <param name="reportId">レポートID</param>
            /// <param name="listBatchDesign">一括出力定義</param>
            /// <returns>追加した行</returns>
            public ListBatchRow AddListBatchRow(string reportId, string listBatchDesign) {
                // The smallest row type: only a ReportId and one design string. Both are filled
                // before the row is appended.
                ListBatchRow newRow = new ListBatchRow();
                newRow.ReportId = reportId;
                // ListBatchDesign is kept as a single opaque string. Nothing parses or splits it
                // here, so any internal structure is left to its reader.
                newRow.ListBatchDesign = listBatchDesign;
                // Several rows with the same ReportId can be added. Each call adds one more row,
                // and earlier rows are not replaced.
                Add(newRow);
                return newRow;
            }
        }

        /// <summary>
        /// データソースの行
        /// </summary>
        public class DataSourceRow {

            /// <summary>レポートID</summary>
            public string ReportId { get; set; }

            /// <summary>データソース種別</summary>
            public DataSourceType DataSourceTypeDefault { get; set; }

            /// <summary>データソースID</summary>
            public string DataSourceId { get; set; }

            /// <summary>先頭項目値を使う</summary>
            public bool Use1stItemValue { get; set; }

            /// <summary>印刷日付を使う</summary>
            public bool UsePrintDate { get; set; }

            /// <summary>抽出条件を使う</summary>
            public bool UseFilterCondition { get; set; }

            /// <summary>帳票ファイル出力</summary>
            public bool OutputFormFile { get; set; }

            /// <summary>有効行数</summary>
            public int ValidRowCount { get; set; }

            /// <summary>備考</summary>
            public string Remark { get; set; }

            /// <summary>並び順</summary>
            public int SortOrder { get; set; }
        }

        /// <summary>
        /// データソーステーブル
        /// </summary>
        public class DataSourceDataTable : List<DataSourceRow> {

            /// <summary>
            /// 行を追加します.
            /// </summary>
            /// <param name="reportId">レポートID</param>
            /// <param name="dataSourceTypeDefault">データソース種別</param>
            /// <param name="dataSourceId">データソースID</param>
            /// <param name="use1stItemValue">先頭項目値を使う</param>
            /// <param name="usePrintDate">印刷日付を使う</param>
            /// <param name="useFilterCondition">抽出条件を使う</param>
            /// <param name="outputFormFile">帳票ファイル出力</param>
            /// <param name="validRowCount">有効行数</param>
            /// <param name="remark">備考</param>
            /// <param name="sortOrder">並び順</param>
            /// <returns>追加した行</returns>
            public DataSourceRow AddDataSourceRow(string reportId, DataSourceType dataSourceTypeDefault, string dataSourceId, bool use1stItemValue, bool usePrintDate, bool useFilterCondition, bool outputFormFile, int validRowCount, string remark, int sortOrder) {
                // All ten arguments are copied. A report can have several data sources, because
                // each call appends a further row.
                DataSourceRow newRow = new DataSourceRow();
                newRow.ReportId = reportId;
                // DataSourceTypeDefault is copied without a range check. DataSourceId is not
                // checked against DataSourceTypeDefault or against other rows.
                newRow.DataSourceTypeDefault = dataSourceTypeDefault;
                newRow.DataSourceId = dataSourceId;
                // Use1stItemValue, UsePrintDate and UseFilterCondition are independent switches.
                // Any combination, including all true or all false, is stored as given.
                newRow.Use1stItemValue = use1stItemValue;
                newRow.UsePrintDate = usePrintDate;
                newRow.UseFilterCondition = useFilterCondition;
                // OutputFormFile is a plain boolean and does not affect any other property of the
                // row.
                newRow.OutputFormFile = outputFormFile;
                // ValidRowCount is stored without a range check, so 0 and negative counts are kept
                // as passed.
                newRow.ValidRowCount = validRowCount;
                newRow.Remark = remark;
                // SortOrder is only stored; the list is never sorted by it. Adding a row with
                // SortOrder 2 and then one with SortOrder 1 puts them at index 0 and index 1. Any
                // code that needs the intended order must sort the rows itself.
                newRow.SortOrder = sortOrder;
                // Appends after earlier data sources of any report, because this table does not
                // group or split rows by ReportId.
                Add(newRow);
                return newRow;
            }
        }

        /// <summary>
        /// レポートイベントの行
        /// </summary>
        public class ReportEventRow {

            /// <summary>レポートID</summary>
            public string ReportId { get; set; }

            /// <summary>イベントID</summary>
            public string EventId { get; set; }

            /// <summary>イベント名</summary>
            public string EventName { get; set; }

            /// <summary>イベント発生要因</summary>
            public EventOccurFactor EventOccurFactor { get; set; }

            /// <summary>発生要因のCSV定義ID</summary>
            public string OccurFactorItemCsvId { get; set; }

            /// <summary>備考</summary>
            public string Remark { get; set; }

            /// <summary>並び順</summary>
            public int SortOrder { get; set; }
        }

        /// <summary>
        /// レポートイベントテーブル
        /// </summary>
        public class ReportEventDataTable : List<ReportEventRow> {

            /// <summary>
            /// 行を追加します.
            /// </summary>
            /// <param name="reportId">レポートID</param>
            /// <param name="eventId">イベントID</param>
            /// <param name="eventName">イベント名</param>
            /// <param name="eventOccurFactor">イベント発生要因</param>
            /// <param name="occurFactorItemCsvId">発生要因のCSV定義ID</param>
            /// <param name="remark">備考</param>
            /// <param name="sortOrder">並び順</param>
            /// <returns>追加した行</returns>
            public ReportEventRow AddReportEventRow(string reportId, string eventId, string eventName, EventOccurFactor eventOccurFactor, string occurFactorItemCsvId, string remark, int sortOrder) {
                // Builds one event header row. The detail, break, summary, transfer and Excel
                // event tables refer to it by ReportId and EventId.
                ReportEventRow newRow = new ReportEventRow();
                newRow.ReportId = reportId;
                // EventId is not checked for uniqueness. Two events with the same EventId under
                // one ReportId are both kept, and rows in other tables that use that EventId
                // cannot tell them apart.
                newRow.EventId = eventId;
                newRow.EventName = eventName;
                // EventOccurFactor is copied as given. OccurFactorItemCsvId is stored even when
                // the chosen factor might not use it, because this method does not look at the
                // factor.
                newRow.EventOccurFactor = eventOccurFactor;
                // OccurFactorItemCsvId is plain text. It is not matched against any CSV definition
                // here.
                newRow.OccurFactorItemCsvId = occurFactorItemCsvId;
                newRow.Remark = remark;
                // As with the other tables, SortOrder is data for readers. Rows remain in call
                // order in the list.
                newRow.SortOrder = sortOrder;
                // The event row is appended at the end of ReportEvent. The matching detail rows
                // are added separately through AddReportDetailEventRow.
                Add(newRow);
                return newRow;
            }
        }

        /// <summary>
        /// 明細イベントの行
        /// </summary>
        public class ReportDetailEventRow {

            /// <summary>レポートID</summary>
            public string ReportId { get; set; }

            /// <summary>イベントID</summary>
            public string EventId { get; set; }

            /// <summary>明細イベントID ( 短縮名 )</summary>
            public string DetailEventId { get; set; }

            /// <summary>イベント設定名</summary>
            public string EventConfigName { get; set; }

            /// <summary>イベント発生単位</summary>
            public EventOccurUnit EventOccurUnit { get; set; }

            /// <summary>次イベントとの結合フラグ</summary>
            public bool MergeWithNextFlg { get; set; }

            /// <summary>サマリイベントID</summary>
            public string SummaryEventId { get; set; }

            /// <summary>印刷制御区分</summary>
            public PrintControlType PrintControlType { get; set; }

            /// <summary>明細範囲種別</summary>
            public int DetailRangeType { get; set; }

            /// <summary>セクションID</summary>
            public string SectionId { get; set; }

            /// <summary>ページ制御種別</summary>
            public PageControlType PageControlType { get; set; }

            /// <summary>備考</summary>
            public string Remark { get; set; }

            /// <summary>並び順</summary>
            public int SortOrder { get; set; }
        }

        /// <summary>
        /// 明細イベントテーブル
        /// </summary>
        public class ReportDetailEventDataTable : List<ReportDetailEventRow> {

            /// <summary>
            /// 行を追加します.
            /// </summary>
            /// <param name="reportId">レポートID</param>
            /// <param name="eventId">イベントID</param>
            /// <param name="detailEventId">明細イベントID ( 短縮名 )</param>
            /// <param name="eventConfigName">イベント設定名</param>
            /// <param name="eventOccurUnit">イベント発生単位</param>
            /// <param name="mergeWithNextFlg">次イベントとの結合フラグ</param>
            /// <param name="summaryEventId">サマリイベントID</param>
            /// <param name="printControlType">印刷制御区分</param>
            /// <param name="detailRangeType">明細範囲種別</param>
            /// <param name="sectionId">セクションID</param>
            /// <param name="pageControlType">ページ制御種別</param>
            /// <param name="remark">備考</param>
            /// <param name="sortOrder">並び順</param>
            /// <returns>追加した行</returns>
            public ReportDetailEventRow AddReportDetailEventRow(string reportId, string eventId, string detailEventId, string eventConfigName, EventOccurUnit eventOccurUnit, bool mergeWithNextFlg, string summaryEventId, PrintControlType printControlType, int detailRangeType, string sectionId, PageControlType pageControlType, string remark, int sortOrder) {
                // Copies 13 arguments. Several are string identifiers that link this row to
                // ReportEvent, ReportSection and other detail rows, and none of those links is
                // checked here.
                ReportDetailEventRow newRow = new ReportDetailEventRow();
                newRow.ReportId = reportId;
                // EventId ties the row to a ReportEvent row. A detail event whose EventId matches
                // no event is still added.
                newRow.EventId = eventId;
                // DetailEventId is the key that EventBreakItem, EventSummaryItem and DataTransfer
                // rows repeat, together with ReportId and EventId, to point back at this row.
                newRow.DetailEventId = detailEventId;
                newRow.EventConfigName = eventConfigName;
                newRow.EventOccurUnit = eventOccurUnit;
                // MergeWithNextFlg is stored as a plain flag. No next row is looked up or changed
                // when it is true.
                newRow.MergeWithNextFlg = mergeWithNextFlg;
                // SummaryEventId is text and is not matched against existing event rows.
                newRow.SummaryEventId = summaryEventId;
                // PrintControlType and, below, PageControlType are enums copied without range
                // checks.
                newRow.PrintControlType = printControlType;
                // DetailRangeType is an int rather than an enum, so any integer, including
                // negative ones, is accepted.
                newRow.DetailRangeType = detailRangeType;
                // SectionId refers to a ReportSection row by text only. A missing or misspelled
                // section is not detected while the row is added.
                newRow.SectionId = sectionId;
                newRow.PageControlType = pageControlType;
                newRow.Remark = remark;
                newRow.SortOrder = sortOrder;
                // The detail event is appended after any earlier rows, even ones with the same
                // EventId and DetailEventId.
                Add(newRow);
                return newRow;
            }
        }

        /// <summary>
        /// イベントブレイク項目の行
        /// </summary>
        public class EventBreakItemRow {

            /// <summary>レポートID</summary>
            public string ReportId { get; set; }

            /// <summary>イベントID</summary>
            public string EventId { get; set; }

            /// <summary>明細イベントID ( 短縮名 )</summary>
            public string DetailEventId { get; set; }

            /// <summary>CSV項目キー</summary>
            public string CsvItemKey { get; set; }

            /// <summary>CSV項目ID</summary>
            public string CsvItemId { get; set; }

            /// <summary>備考</summary>
            public string Remark { get; set; }

            /// <summary>並び順</summary>
            public int SortOrder { get; set; }
        }

        /// <summary>
        /// イベントブレイク項目テーブル
        /// </summary>
        public class EventBreakItemDataTable : List<EventBreakItemRow> {

            /// <summary>
            /// 行を追加します.
            /// </summary>
            /// <param name="reportId">レポートID</param>
            /// <param name="eventId">イベントID</param>
            /// <param name="detailEventId">明細イベントID ( 短縮名 )</param>
            /// <param name="csvItemKey">CSV項目キー</param>
            /// <param name="csvItemId">CSV項目ID</param>
            /// <param name="remark">備考</param>
            /// <param name="sortOrder">並び順</param>
            /// <returns>追加した行</returns>
            public EventBreakItemRow AddEventBreakItemRow(string reportId, string eventId, string detailEventId, string csvItemKey, string csvItemId, string remark, int sortOrder) {
                // A break item row repeats the ReportId, EventId and DetailEventId keys of the
                // detail event it belongs to. Code that reads the table must match those three
                // strings to group the items.
                EventBreakItemRow newRow = new EventBreakItemRow();
                newRow.ReportId = reportId;
                newRow.EventId = eventId;
                // DetailEventId is copied without checking that a ReportDetailEvent row with this
                // key exists.
                newRow.DetailEventId = detailEventId;
                // CsvItemKey and CsvItemId are two separate strings. Both parameters are strings
                // and sit side by side, so passing them in swapped order still compiles; named
                // arguments keep them apart at the call site.
                newRow.CsvItemKey = csvItemKey;
                newRow.CsvItemId = csvItemId;
                newRow.Remark = remark;
                // SortOrder gives readers an order among the break items of one detail event. The
                // list itself keeps them in call order.
                newRow.SortOrder = sortOrder;
                // Adding the same combination of keys twice keeps both rows, because no duplicate
                // check is made.
                Add(newRow);
                return newRow;
            }
        }

        /// <summary>
        /// レポートセクションの行
        /// </summary>
        public class ReportSectionRow {

            /// <summary>レポートID</summary>
            public string ReportId { get; set; }

            /// <summary>セクションID</summary>
            public string SectionId { get; set; }

            /// <summary>セクション名</summary>
            public string SectionName { get; set; }

            /// <summary>セクション区分</summary>
            public SectionPartition SectionPartitionDefault { get; set; }

            /// <summary>備考</summary>
            public string Remark { get; set; }

            /// <summary>シートあふれ</summary>
            public bool OverflowSheet { get; set; }

            /// <summary>シート出力固定</summary>
            public bool SheetOutputFix { get; set; }

            /// <summary>並び順</summary>
            public int SortOrder { get; set; }
        }

        /// <summary>
        /// レポートセクションテーブル
        /// </summary>
        public class ReportSectionDataTable : List<ReportSectionRow> {

            /// <summary>
            /// 行を追加します.
            /// </summary>
            /// <param name="reportId">レポートID</param>
            /// <param name="sectionId">セクションID</param>
            /// <param name="sectionName">セクション名</param>
            /// <param name="sectionPartitionDefault">セクション区分</param>
            /// <param name="remark">備考</param>
            /// <param name="overflowSheet">シートあふれ</param>
            /// <param name="sheetOutputFix">シート出力固定</param>
            /// <param name="sortOrder">並び順</param>
            /// <returns>追加した行</returns>
            public ReportSectionRow AddReportSectionRow(string reportId, string sectionId, string sectionName, SectionPartition sectionPartitionDefault, string remark, bool overflowSheet, bool sheetOutputFix, int sortOrder) {
                // Creates one section row. SectionId is the key that ReportItem,
                // ExcelReportSection, ExcelReportItem, ReportDetailEvent and DataTransfer rows use
                // to refer to it.
                ReportSectionRow newRow = new ReportSectionRow();
                newRow.ReportId = reportId;
                // SectionId is not checked for uniqueness within the report, so duplicates are
                // stored side by side.
                newRow.SectionId = sectionId;
                newRow.SectionName = sectionName;
                // SectionPartitionDefault is copied as given, with no range check on the enum.
                newRow.SectionPartitionDefault = sectionPartitionDefault;
                newRow.Remark = remark;
                // OverflowSheet and SheetOutputFix are independent booleans. Both can be true at
                // the same time, and this method does not reconcile them.
                newRow.OverflowSheet = overflowSheet;
                newRow.SheetOutputFix = sheetOutputFix;
                // SortOrder is stored only. The position in the list follows call order.
                newRow.SortOrder = sortOrder;
                // Appending a section does not create its Excel layout row. That row has to be
                // added separately through AddExcelReportSectionRow.
                Add(newRow);
                return newRow;
            }
        }

        /// <summary>
        /// レポート項目の行
        /// </summary>
        public class ReportItemRow {

            /// <summary>レポートID</summary>
            public string ReportId { get; set; }

            /// <summary>セクションID</summary>
            public string SectionId { get; set; }

            /// <summary>項目ID</summary>
            public string ItemId { get; set; }

            /// <summary>項目名</summary>
            public string ItemName { get; set; }

            /// <summary>データ型</summary>
            public DataType ItemDataType { get; set; }

            /// <summary>桁数</summary>
            public int ItemLength { get; set; }

            /// <summary>小数桁数</summary>
            public int DecimalDigit { get; set; }

            /// <summary>見出し</summary>
            public string HeaderCaption { get; set; }

            /// <summary>見出し配置</summary>
            public int HeaderLayout { get; set; }

            /// <summary>配置</summary>
            public Alignment Alignment { get; set; }

            /// <summary>出力形式</summary>
            public OutputFormType DefaultOutputFormType { get; set; }

            /// <summary>出力編集形式</summary>
            public OutputFormEditType DefaultOutputFormEditType { get; set; }

            /// <summary>構成文字</summary>
            public string DefaultConstitutionalCharacter { get; set; }

            /// <summary>備考</summary>
            public string Remark { get; set; }

            /// <summary>並び順</summary>
            public int SortOrder { get; set; }

            /// <summary>書式文字列</summary>
            public string FormatString { get; set; } = string.Empty;
        }

        /// <summary>
        /// レポート項目テーブル
        /// </summary>
        public class ReportItemDataTable : List<ReportItemRow> {

            /// <summary>
            /// 行を追加します.
            /// </summary>
            /// <param name="reportId">レポートID</param>
            /// <param name="sectionId">セクションID</param>
            /// <param name="itemId">項目ID</param>
            /// <param name="itemName">項目名</param>
            /// <param name="itemDataType">データ型</param>
            /// <param name="itemLength">桁数</param>
            /// <param name="decimalDigit">小数桁数</param>
            /// <param name="headerCaption">見出し</param>
            /// <param name="headerLayout">見出し配置</param>
            /// <param name="alignment">配置</param>
            /// <param name="defaultOutputFormType">出力形式</param>
            /// <param name="defaultOutputFormEditType">出力編集形式</param>
            /// <param name="defaultConstitutionalCharacter">構成文字</param>
            /// <param name="remark">備考</param>
            /// <param name="sortOrder">並び順</param>
            /// <returns>追加した行</returns>
            public ReportItemRow AddReportItemRow(string reportId, string sectionId, string itemId, string itemName, DataType itemDataType, int itemLength, int decimalDigit, string headerCaption, int headerLayout, Alignment alignment, OutputFormType defaultOutputFormType, OutputFormEditType defaultOutputFormEditType, string defaultConstitutionalCharacter, string remark, int sortOrder) {
                // FormatString has no parameter here. Its initializer sets it to string.Empty, so
                // a row made by this method holds "" rather than null until the caller sets it.
                ReportItemRow newRow = new ReportItemRow();
                newRow.ReportId = reportId;
                // SectionId and ItemId form the link used by ExcelReportItem and DataTransfer
                // rows. Neither is checked against existing sections or items.
                newRow.SectionId = sectionId;
                newRow.ItemId = itemId;
                newRow.ItemName = itemName;
                newRow.ItemDataType = itemDataType;
                // ItemLength and DecimalDigit are independent ints. There is no check that the
                // decimal digits fit within the length, so 3 and 5 are both stored as given.
                newRow.ItemLength = itemLength;
                newRow.DecimalDigit = decimalDigit;
                newRow.HeaderCaption = headerCaption;
                // HeaderCaption is text, HeaderLayout is a plain int and Alignment is an enum. All
                // three are copied without validation.
                newRow.HeaderLayout = headerLayout;
                newRow.Alignment = alignment;
                // The default output form type and edit type are stored as enums. Nothing here
                // checks that they suit ItemDataType.
                newRow.DefaultOutputFormType = defaultOutputFormType;
                newRow.DefaultOutputFormEditType = defaultOutputFormEditType;
                // DefaultConstitutionalCharacter is kept as the exact string passed, including
                // empty or null.
                newRow.DefaultConstitutionalCharacter = defaultConstitutionalCharacter;
                newRow.Remark = remark;
                newRow.SortOrder = sortOrder;
                // The item row is appended after any earlier rows. An existing row with the same
                // SectionId and ItemId is neither replaced nor merged.
                Add(newRow);
                return newRow;
            }
        }

        /// <summary>
        /// Excelセクションの行
        /// </summary>
        public class ExcelReportSectionRow {

            /// <summary>レポートID</summary>
            public string ReportId { get; set; }

            /// <summary>セクションID</summary>
            public string SectionId { get; set; }

            /// <summary>行数</summary>
            public int Height { get; set; }

            /// <summary>奇数行領域の開始行</summary>
            public int StartRowOdd { get; set; }

            /// <summary>奇数行領域の終了行</summary>
            public int EndRowOdd { get; set; }

            /// <summary>奇数行領域の開始列</summary>
            public int StartColumnOdd { get; set; }

            /// <summary>奇数行領域の終了列</summary>
            public int EndColumnOdd { get; set; }

            /// <summary>偶数行領域の開始行</summary>
            public int StartRowEven { get; set; }

            /// <summary>偶数行領域の終了行</summary>
            public int EndRowEven { get; set; }

            /// <summary>偶数行領域の開始列</summary>
            public int StartColumnEven { get; set; }

            /// <summary>偶数行領域の終了列</summary>
            public int EndColumnEven { get; set; }

            /// <summary>備考</summary>
            public string Remark { get; set; }

            /// <summary>並び順</summary>
            public int SortOrder { get; set; }
        }

        /// <summary>
        /// Excelセクションテーブル
        /// </summary>
        public class ExcelReportSectionDataTable : List<ExcelReportSectionRow> {

            /// <summary>
            /// 行を追加します.
            /// </summary>
            /// <param name="reportId">レポートID</param>
            /// <param name="sectionId">セクションID</param>
            /// <param name="height">行数</param>
            /// <param name="startRowOdd">奇数行領域の開始行</param>
            /// <param name="endRowOdd">奇数行領域の終了行</param>
            /// <param name="startColumnOdd">奇数行領域の開始列</param>
            /// <param name="endColumnOdd">奇数行領域の終了列</param>
            /// <param name="startRowEven">偶数行領域の開始行</param>
            /// <param name="endRowEven">偶数行領域の終了行</param>
            /// <param name="startColumnEven">偶数行領域の開始列</param>
            /// <param name="endColumnEven">偶数行領域の終了列</param>
            /// <param name="remark">備考</param>
            /// <param name="sortOrder">並び順</param>
            /// <returns>追加した行</returns>
            public ExcelReportSectionRow AddExcelReportSectionRow(string reportId, string sectionId, int height, int startRowOdd, int endRowOdd, int startColumnOdd, int endColumnOdd, int startRowEven, int endRowEven, int startColumnEven, int endColumnEven, string remark, int sortOrder) {
                // Copies all 13 arguments into one Excel layout row for a section. Nothing is
                // computed from the numbers.
                ExcelReportSectionRow newRow = new ExcelReportSectionRow();
                newRow.ReportId = reportId;
                newRow.SectionId = sectionId;
                // Height is stored on its own and is not compared with the row bounds. For
                // example, a height of 3 with StartRowOdd 5 and EndRowOdd 6, which spans 6 - 5 + 1
                // = 2 rows, is kept as given without reconciling.
                newRow.Height = height;
                // The odd-row area is four independent ints. There is no check that the start is
                // at or before the end, so a start of 8 with an end of 4 is accepted.
                newRow.StartRowOdd = startRowOdd;
                newRow.EndRowOdd = endRowOdd;
                newRow.StartColumnOdd = startColumnOdd;
                newRow.EndColumnOdd = endColumnOdd;
                // The even-row area is not derived from the odd-row area. A caller that wants the
                // same block for both must pass the four values twice, for example 5, 6, 1, 10 for
                // each area.
                newRow.StartRowEven = startRowEven;
                newRow.EndRowEven = endRowEven;
                newRow.StartColumnEven = startColumnEven;
                newRow.EndColumnEven = endColumnEven;
                newRow.Remark = remark;
                // SortOrder is stored only. The row's place in the list comes from the order of
                // the calls.
                newRow.SortOrder = sortOrder;
                // This row is linked to its ReportSection row by ReportId and SectionId alone. No
                // section is looked up when it is appended.
                Add(newRow);
                return newRow;
            }
        }

        /// <summary>
        /// Excel項目の行
        /// </summary>
        public class ExcelReportItemRow {

            /// <summary>レポートID</summary>
            public string ReportId { get; set; }

            /// <summary>セクションID</summary>
            public string SectionId { get; set; }

            /// <summary>項目ID</summary>
            public string ItemId { get; set; }

            /// <summary>セクション開始行からの相対行</summary>
            public int RelativeRow { get; set; }

            /// <summary>セクション開始列からの相対列</summary>
            public int RelativeColumn { get; set; }

            /// <summary>備考</summary>
            public string Remark { get; set; }

            /// <summary>並び順</summary>
            public int SortOrder { get; set; }
        }

        /// <summary>
        /// Excel項目テーブル
        /// </summary>
        public class ExcelReportItemDataTable : List<ExcelReportItemRow> {

            /// <summary>
            /// 行を追加します.
            /// </summary>
            /// <param name="reportId">レポートID</param>
            /// <param name="sectionId">セクションID</param>
            /// <param name="itemId">項目ID</param>
            /// <param name="relativeRow">セクション開始行からの相対行</param>
            /// <param name="relativeColumn">セクション開始列からの相対列</param>
            /// <param name="remark">備考</param>
            /// <param name="sortOrder">並び順</param>
            /// <returns>追加した行</returns>
            public ExcelReportItemRow AddExcelReportItemRow(string reportId, string sectionId, string itemId, int relativeRow, int relativeColumn, string remark, int sortOrder) {
                // Places one report item inside a section's Excel area. ReportId, SectionId and
                // ItemId link it to the ReportSection, ExcelReportSection and ReportItem rows by
                // text only.
                ExcelReportItemRow newRow = new ExcelReportItemRow();
                newRow.ReportId = reportId;
                newRow.SectionId = sectionId;
                // ItemId is not checked against ReportItem, so an Excel item can point to an item
                // that is not defined.
                newRow.ItemId = itemId;
                // RelativeRow and RelativeColumn are stored as passed and are not converted to
                // absolute cell positions. Passing 1 and 2 leaves exactly 1 and 2 in the row.
                // Negative values are accepted too.
                newRow.RelativeRow = relativeRow;
                newRow.RelativeColumn = relativeColumn;
                newRow.Remark = remark;
                // SortOrder is kept for readers. The list itself is not reordered.
                newRow.SortOrder = sortOrder;
                // The same item can be placed more than once in one section, because each call
                // appends a new row.
                Add(newRow);
                return newRow;
            }
        }

        /// <summary>
        /// イベントサマリ項目の行
        /// </summary>
        public class EventSummaryItemRow {

            /// <summary>レポートID</summary>
            public string ReportId { get; set; }

            /// <summary>イベントID</summary>
            public string EventId { get; set; }

            /// <summary>明細イベントID ( 短縮名 )</summary>
            public string DetailEventId { get; set; }

            /// <summary>CSV項目キー</summary>
            public string CsvItemKey { get; set; }

            /// <summary>CSV項目ID</summary>
            public string CsvItemId { get; set; }

            /// <summary>集計値クリアフラグ</summary>
            public bool ClearFlg { get; set; }

            /// <summary>備考</summary>
            public string Remark { get; set; }

            /// <summary>並び順</summary>
            public int SortOrder { get; set; }
        }

        /// <summary>
        /// イベントサマリ項目テーブル
        /// </summary>
        public class EventSummaryItemDataTable : List<EventSummaryItemRow> {

            /// <summary>
            /// 行を追加します.
            /// </summary>
            /// <param name="reportId">レポートID</param>
            /// <param name="eventId">イベントID</param>
            /// <param name="detailEventId">明細イベントID ( 短縮名 )</param>
            /// <param name="csvItemKey">CSV項目キー</param>
            /// <param name="csvItemId">CSV項目ID</param>
            /// <param name="clearFlg">集計値クリアフラグ</param>
            /// <param name="remark">備考</param>
            /// <param name="sortOrder">並び順</param>
            /// <returns>追加した行</returns>
            public EventSummaryItemRow AddEventSummaryItemRow(string reportId, string eventId, string detailEventId, string csvItemKey, string csvItemId, bool clearFlg, string remark, int sortOrder) {
                // A summary item row carries the same three keys as the detail event it belongs
                // to, plus the CSV item it names.
                EventSummaryItemRow newRow = new EventSummaryItemRow();
                newRow.ReportId = reportId;
                newRow.EventId = eventId;
                // DetailEventId is not checked against ReportDetailEvent, so a summary item for an
                // unknown detail event is still added.
                newRow.DetailEventId = detailEventId;
                // CsvItemKey and CsvItemId are adjacent string parameters, so their order at the
                // call site is the only thing that keeps them apart.
                newRow.CsvItemKey = csvItemKey;
                newRow.CsvItemId = csvItemId;
                // ClearFlg is a plain boolean stored per item. Items under the same detail event
                // can have different values.
                newRow.ClearFlg = clearFlg;
                newRow.Remark = remark;
                newRow.SortOrder = sortOrder;
                // Appended at the end of EventSummaryItem. Duplicate key combinations are all
                // kept.
                Add(newRow);
                return newRow;
            }
        }

        /// <summary>
        /// データ転送の行
        /// </summary>
        public class DataTransferRow {

            /// <summary>レポートID</summary>
            public string ReportId { get; set; }

            /// <summary>イベントID</summary>
            public string EventId { get; set; }

            /// <summary>明細イベントID ( 短縮名 )</summary>
            public string DetailEventId { get; set; }

            /// <summary>項目ID</summary>
            public string ItemId { get; set; }

            /// <summary>セクションID</summary>
            public string SectionId { get; set; }

            /// <summary>表示フラグ</summary>
            public bool DisplayFlg { get; set; }

            /// <summary>転送タイプ</summary>
            public TransferType TransferType { get; set; }

            /// <summary>CSV項目キー</summary>
            public string CsvItemKey { get; set; }

            /// <summary>CSV項目ID</summary>
            public string CsvItemId { get; set; }

            /// <summary>CSV項目キーの階層</summary>
            public int CsvItemKeyNest { get; set; }

            /// <summary>WebURL</summary>
            public string WebURL { get; set; }

            /// <summary>パラメータID</summary>
            public string ParamId { get; set; }

            /// <summary>固定値</summary>
            public string FixedValue { get; set; }

            /// <summary>計算式</summary>
            public string FormulaString { get; set; }

            /// <summary>備考2</summary>
            public string Remark2 { get; set; }

            /// <summary>画像種別</summary>
            public ImageType ImageType { get; set; }

            /// <summary>マスタ補正フラグ</summary>
            public bool MasterCorrectionFlg { get; set; }

            /// <summary>備考</summary>
            public string Remark { get; set; }

            /// <summary>並び順</summary>
            public int SortOrder { get; set; }
        }

        /// <summary>
        /// データ転送テーブル
        /// </summary>
        public class DataTransferDataTable : List<DataTransferRow> {

            /// <summary>
            /// 行を追加します.
            /// </summary>
            /// <param name="reportId">レポートID</param>
            /// <param name="eventId">イベントID</param>
            /// <param name="detailEventId">明細イベントID ( 短縮名 )</param>
            /// <param name="itemId">項目ID</param>
            /// <param name="sectionId">セクションID</param>
            /// <param name="displayFlg">表示フラグ</param>
            /// <param name="transferType">転送タイプ</param>
            /// <param name="csvItemKey">CSV項目キー</param>
            /// <param name="csvItemId">CSV項目ID</param>
            /// <param name="csvItemKeyNest">CSV項目キーの階層</param>
            /// <param name="webURL">WebURL</param>
            /// <param name="paramId">パラメータID</param>
            /// <param name="fixedValue">固定値</param>
            /// <param name="formulaString">計算式</param>
            /// <param name="remark2">備考2</param>
            /// <param name="imageType">画像種別</param>
            /// <param name="masterCorrectionFlg">マスタ補正フラグ</param>
            /// <param name="remark">備考</param>
            /// <param name="sortOrder">並び順</param>
            /// <returns>追加した行</returns>
            public DataTransferRow AddDataTransferRow(string reportId, string eventId, string detailEventId, string itemId, string sectionId, bool displayFlg, TransferType transferType, string csvItemKey, string csvItemId, int csvItemKeyNest, string webURL, string paramId, string fixedValue, string formulaString, string remark2, ImageType imageType, bool masterCorrectionFlg, string remark, int sortOrder) {
                // This is the widest row, with 19 positional arguments, many of them strings that
                // sit next to each other. Named arguments at the call site help keep, for example,
                // paramId and fixedValue from being swapped without any compile error.
                DataTransferRow newRow = new DataTransferRow();
                newRow.ReportId = reportId;
                newRow.EventId = eventId;
                newRow.DetailEventId = detailEventId;
                // ItemId and SectionId point to a ReportItem row by text. Together with ReportId,
                // EventId and DetailEventId they make up the full set of links, and none of them
                // is checked.
                newRow.ItemId = itemId;
                newRow.SectionId = sectionId;
                newRow.DisplayFlg = displayFlg;
                // TransferType is copied as given. Every source field below, such as CsvItemKey,
                // WebURL, ParamId, FixedValue and FormulaString, is stored whatever the type, and
                // fields the type does not use are not cleared.
                newRow.TransferType = transferType;
                newRow.CsvItemKey = csvItemKey;
                newRow.CsvItemId = csvItemId;
                // CsvItemKeyNest is an int stored without bounds, so 0 and negative depths are
                // kept.
                newRow.CsvItemKeyNest = csvItemKeyNest;
                newRow.WebURL = webURL;
                newRow.ParamId = paramId;
                newRow.FixedValue = fixedValue;
                // FormulaString is kept as text. It is not parsed or evaluated while the row is
                // added.
                newRow.FormulaString = formulaString;
                newRow.Remark2 = remark2;
                // ImageType is an enum copied without a range check, whether or not the transfer
                // involves an image.
                newRow.ImageType = imageType;
                // MasterCorrectionFlg is a plain flag. No master data is read or changed here.
                newRow.MasterCorrectionFlg = masterCorrectionFlg;
                newRow.Remark = remark;
                newRow.SortOrder = sortOrder;
                // Appended after existing transfer rows. Two rows that target the same item under
                // the same event are both kept.
                Add(newRow);
                return newRow;
            }
        }

        /// <summary>
        /// Excelイベントの行
        /// </summary>
        public class ExcelReportEventRow {

            /// <summary>レポートID</summary>
            public string ReportId { get; set; }

            /// <summary>イベントID</summary>
            public string EventId { get; set; }

            /// <summary>明細開始位置の種別</summary>
            public DetailStartPosType DetailStartPosType { get; set; }

            /// <summary>明細開始行</summary>
            public int Row { get; set; }

            /// <summary>明細開始列</summary>
            public int Col { get; set; }

            /// <summary>備考</summary>
            public string Remark { get; set; }

            /// <summary>並び順</summary>
            public int SortOrder { get; set; }
        }

        /// <summary>
        /// Excelイベントテーブル
        /// </summary>
        public class ExcelReportEventDataTable : List<ExcelReportEventRow> {

            /// <summary>
            /// 行を追加します.
            /// </summary>
            /// <param name="reportId">レポートID</param>
            /// <param name="eventId">イベントID</param>
            /// <param name="detailStartPosType">明細開始位置の種別</param>
            /// <param name="row">明細開始行</param>
            /// <param name="col">明細開始列</param>
            /// <param name="remark">備考</param>
            /// <param name="sortOrder">並び順</param>
            /// <returns>追加した行</returns>
            public ExcelReportEventRow AddExcelReportEventRow(string reportId, string eventId, DetailStartPosType detailStartPosType, int row, int col, string remark, int sortOrder) {
                // Builds one Excel event row. It is linked to its ReportEvent row by ReportId and
                // EventId only.
                ExcelReportEventRow newRow = new ExcelReportEventRow();
                newRow.ReportId = reportId;
                newRow.EventId = eventId;
                // DetailStartPosType is copied as given. Row and Col are stored whatever the type,
                // so they are kept even when the chosen type might not use them.
                newRow.DetailStartPosType = detailStartPosType;
                // Row and Col are ints without bounds checks. This method does not read the
                // DetailStartRow and DetailStartColumn values in ExcelBasical, so values such as
                // 10 and 2 here are independent of those.
                newRow.Row = row;
                newRow.Col = col;
                newRow.Remark = remark;
                // SortOrder is stored only. Rows remain in the order the calls were made.
                newRow.SortOrder = sortOrder;
                Add(newRow);
                // Returns the stored instance, so later changes to it are visible through
                // ExcelReportEvent.
                return newRow;
            }
        }
    }
}
