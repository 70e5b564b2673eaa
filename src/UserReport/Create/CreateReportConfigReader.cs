/*
 * Reads the "Report Creator" worksheet of an Excel configuration workbook one row at a time and
 * builds report-repository, CSV and parameter definitions in the base-class RepoData. Validation
 * messages are collected in ErrorList. Read opens the file and CreateRepositoryData walks the
 * rows. A heading in column 0 sets the current config section, and that section's handler reads
 * the row's other columns. Handlers share state through fields: reportId, csvId and csvColCount
 * are set by earlier rows and used by later ones, so basic-info and CSV rows must sit above the
 * Excel section and item rows. Serious errors throw ReportConfigFormatException, which stops the
 * read; other errors are only appended to ErrorList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GenericList.Common.Consts.Enums;
using GenericList.Common.Data;
using GenericList.Common.DataModel;
using GenericList.Common.Log;
using GenericList.Common.Resources;
using GenericList.Common.Util;
using GenericList.Runtime.Listrante.UserReport;

namespace GenericList.Runtime.Reporting.Taltavio.UserReport.Create {
    /// <summary>
    /// レポート作成設定ファイル読込クラスです ( Axel版 ).
    /// </summary>
    public class CreateReportConfigReader : BaseReportConfigReader {

        /// <summary>レポート作成設定ファイルの対象ワークシート名</summary>
        private static readonly string TARGET_WORKSHEET_NAME = "Report Creator";

        /// <summary>有効キーワード YES</summary>
        private static readonly string KEYWORD_YES = "YES";

        /// <summary>有効キーワード NO</summary>
        private static readonly string KEYWORD_NO = "NO";

        /// <summary>セクションID PAGE_HEADER</summary>
        private static readonly string SECTION_ID_PAGE_HEADER = "PAGE_HEADER";

        /// <summary>セクションID CONTROL_HEADER1</summary>
        private static readonly string SECTION_ID_CONTROL_HEADER1 = "CONTROL_HEADER1";

        /// <summary>セクションID CONTROL_HEADER2</summary>
        private static readonly string SECTION_ID_CONTROL_HEADER2 = "CONTROL_HEADER2";

        /// <summary>セクションID DETAILS</summary>
        private static readonly string SECTION_ID_DETAILS = "DETAILS";

        /// <summary>セクションID CONTROL_FOOTER1</summary>
        private static readonly string SECTION_ID_CONTROL_FOOTER1 = "CONTROL_FOOTER1";

        /// <summary>セクションID CONTROL_FOOTER2</summary>
        private static readonly string SECTION_ID_CONTROL_FOOTER2 = "CONTROL_FOOTER2";

        /// <summary>セクションID PAGE_FOOTER</summary>
        private static readonly string SECTION_ID_PAGE_FOOTER = "PAGE_FOOTER";

        /// <summary>イベントID PAGE</summary>
        private static readonly string EVENT_ID_PAGE = "PAGE";

        /// <summary>イベントID DETAIL</summary>
        private static readonly string EVENT_ID_DETAIL = "DETAIL";

        /// <summary>ロガー</summary>
        protected ILogger logger = LoggerFactory.GetLogger(typeof(CreateReportConfigReader).FullName, false);

        /// <summary>コンフィグファイルオブジェクト</summary>
        private BaseExcelConfigFileObject configFileObject;

        /// <summary>製品バージョン ( 例:「X.X.X.X」形式 )</summary>
        private string productVersion;

        /// <summary>現在のコンフィグ定義セクション</summary>
        private ConfigSection currentConfigSection;

        /// <summary>レポートID</summary>
        private string reportId;

        /// <summary>CSV定義ID</summary>
        private string csvId;

        /// <summary>CSVカラム個数</summary>
        private int csvColCount;

        /// <summary>
        /// コンストラクタです.
        /// </summary>
        public CreateReportConfigReader(){
            // Init runs from the constructor, so every instance starts with empty containers that
            // the handlers add to without null checks.
            Init();
        }

        /// <summary>
        /// 初期化処理を実行します.
        /// </summary>
        private void Init() {
            // The executing assembly's version in four-part form (major.minor.build.revision). It
            // is written as the creator version on the default Basical, Csv and Parameter rows.
            productVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // A fresh RepositoryData replaces anything the base class held. The report list and
            // all four dictionaries start empty because GetReportRepository, GetCommonCsv and
            // GetCommonParameter create entries on demand.
            RepoData = new RepositoryData();
            RepoData.ReportRepositoryList = new List<ReportRepository>();
            RepoData.QueryDic = new Dictionary<string, CommonQuery>();
            RepoData.CsvDic = new Dictionary<string, CommonCsv>();
            RepoData.ObjectDic = new Dictionary<string, CommonObject>();
            RepoData.ParameterDic = new Dictionary<string, CommonParameter>();
            // ErrorList is the main result besides RepoData. Most checks only append a message and
            // carry on, so callers must inspect it after Read returns.
            ErrorList = new List<string>();
            // With a count of zero, IsCsvColIndexValid rejects every column index until a
            // column-count row has been read.
            csvColCount = 0;
        }

        /// <inheritdoc />
        public override void Read(){
            logger.Debug("Read START");
            // FileObject must already be set on the base class before Read is called. The explicit
            // cast raises InvalidCastException for any other file-object type, before the file is
            // opened.
            configFileObject = (BaseExcelConfigFileObject)FileObject;
            configFileObject.Open();
            // Only ReportConfigFormatException is caught. Its message has already been recorded in
            // ErrorList, so it is just logged, and Read returns normally with RepoData filled as
            // far as reading got. Any other exception propagates once the finally block has run.
            try {
                CreateRepositoryData();
            } catch (ReportConfigFormatException ex) {
                logger.Error(ex, ex.Message);
            } finally {
                // Closing in finally releases the workbook whether building finished or stopped on
                // an error.
                configFileObject.Close(false);
            }
            logger.Debug("Read END");
        }

        /// <summary>
        /// 定義情報を基にリポジトリ情報を作成します.
        /// </summary>
        private void CreateRepositoryData() {

            // ワークシートの取得 ( 対象ワークシートが取得できない場合は例外 )
            int targetSheetNo = configFileObject.SheetNo2(CreateReportConfigReader.TARGET_WORKSHEET_NAME);
            // A negative sheet number is treated as "worksheet not found". The message is added to
            // ErrorList and also carried by the exception, so Read logs it and no rows are read.
            if (targetSheetNo < 0) {
                // エラーメッセージ「E92214」レポート作成設定ファイルの定義が正しくありません。
                ErrorList.Add(MessageManager.GetMessage("E92214"));
                throw new ReportConfigFormatException(MessageManager.GetMessage("E92214"));
            }
            // The sheet is selected before MaxArea is read and before any ReadValue call, so the
            // row loop below works on the target worksheet.
            configFileObject.SheetNo = targetSheetNo;

            // ワークシートの入力データが存在するセル位置の最大値を取得
            System.Drawing.Point maxArea = configFileObject.MaxArea;

            // レポート作成設定ファイルを1行ずつ処理対象とする
            for (int rowNo = 0; rowNo < maxArea.Y + 1; rowNo++) {

                // 現在のコンフィグ定義セクションを取得
                UpdateCurrentConfigSection(ReadValue(0, rowNo));

                // 基本情報セクションのチェックと情報作成
                if (this.currentConfigSection == ConfigSection.BasicInfo) {
                    // currentConfigSection starts at its default enum value, BasicInfo (0). Rows
                    // above the first heading are therefore handled as basic-info rows.
                    HandleBasicInfoSection(rowNo);

                // CSV定義セクションのチェックと情報作成
                } else if (this.currentConfigSection == ConfigSection.CsvDefinition) {
                    // Exactly one handler runs per row, chosen by the section that was current
                    // after column 0 of this row was examined.
                    HandleCsvDefinitionSection(rowNo);

                // Excelセクション定義セクションのチェックと情報作成
                } else if (this.currentConfigSection == ConfigSection.ExcelSectionDefinition) {
                    // The section handler copies reportId and csvId into every row it adds. Those
                    // ids therefore come from basic-info and CSV rows located higher in the sheet.
                    HandleExcelSectionDefinitionSection(rowNo);

                // Excel項目定義セクションのチェックと情報作成
                } else if (this.currentConfigSection == ConfigSection.ExcelItemDefinition) {
                    // Item rows are checked against ReportSection rows made by the section
                    // handler, so item definitions only succeed after their sections have been
                    // defined.
                    HandleExcelItemDefinitionSection(rowNo);
                }
            }
        }

        /// <summary>
        /// 基本情報セクションに関するレポート作成設定ファイルのチェックと情報作成を行います.
        /// </summary>
        /// <param name="rowNo">対象行インデックス</param>
        private void HandleBasicInfoSection(int rowNo) {
            logger.Debug(string.Format("HandleBasicInfoSection START: rowNo = {0}", rowNo));

            // Basicalテーブルの行データ取得。Basicalテーブルに行データが存在しない場合は生成し登録
            ReportRepository reportRepository = GetReportRepository();
            // The four default rows are created once, on the first basic-info row, including a
            // heading row. After that, every assignment below can use index 0 of each table and
            // only overwrites fields.
            if (reportRepository.Basical.Count == 0) {
                AddDefaultBasicalRow(reportRepository);
                AddDefaultReportDesignRow(reportRepository);
                AddDefaultExcelBasicalRow(reportRepository);
                AddDefaultListBatchRow(reportRepository);
            }

            // Column 1 holds the item name and column 2 its value. The name is compared exactly
            // with the Word captions, and a name matching none of them leaves the row ignored.
            string itemName = ReadValue(1, rowNo);

            // レポートID
            if (itemName == Word.ReportId) {
                // Report-id errors throw because the id is copied into four tables and into
                // reportId for every later row. ErrorList receives the specific message, while the
                // exception always carries the general E92215 text.
                string itemValue = ReadValue(2, rowNo);
                logger.Debug(string.Format("Row:{0}, Name:{1}, Value:{2}", rowNo, itemName, itemValue));

                // チェック
                // ・必須( StringUtil.IsNullOrEmptyで何もない場合エラー項目名「レポートID」)
                // ・半角英数アンダースコア 半角英数大文字
                // ・30桁以内
                // ・ファイル名禁止文字
                if (!ValidateUtil.ValidateRequired(itemValue)) {
                    // エラーメッセージ「E92216」レポート作成設定ファイルの「項目名」の必須入力エラーです。
                    ErrorList.Add(MessageManager.GetMessage("E92216", Word.ReportId));
                    // Throwing ends the row loop in CreateRepositoryData, and Read catches it, so
                    // rows after this one are never examined.
                    throw new ReportConfigFormatException(MessageManager.GetMessage("E92215"));
                }
                if (!ValidateUtil.ValidateAllHankaku(itemValue)) {
                    // エラーメッセージ「E92207」レポート作成設定ファイルの「項目名」は、半角英数アンダースコア、半角英字大文字、半角数字でご入力ください。
                    ErrorList.Add(MessageManager.GetMessage("E92207", Word.ReportId));
                    throw new ReportConfigFormatException(MessageManager.GetMessage("E92215"));
                }
                if (!ValidateUtil.ValidateMaxLength(itemValue, 30, false)) {
                    // エラーメッセージ「E92231」レポート作成設定ファイルの「項目名」は、30バイト以内でご入力ください。
                    ErrorList.Add(MessageManager.GetMessage("E92231", Word.ReportId));
                    throw new ReportConfigFormatException(MessageManager.GetMessage("E92215"));
                }
                if (!ValidateUtil.ValidateInvalidFilenameChars(itemValue)) {
                    // エラーメッセージ「E92232」レポート作成設定ファイルの「項目名」にファイル名禁止文字が存在します。
                    ErrorList.Add(MessageManager.GetMessage("E92232", Word.ReportId));
                    throw new ReportConfigFormatException(MessageManager.GetMessage("E92215"));
                }

                // レポートID
                reportRepository.Basical[0].ReportId = itemValue;
                // 帳票定義
                reportRepository.ReportDesign[0].ReportId = itemValue;
                // Excel基本情報
                reportRepository.ExcelBasical[0].ReportId = itemValue;
                // リスト帳票バッチ情報
                reportRepository.ListBatch[0].ReportId = itemValue;

                // Kept in a field because the CSV, section and item handlers pass it into every
                // row they append.
                this.reportId = itemValue;

            // レポート名
            } else if (itemName == Word.ReportName) {
                // Report name, template file name and template sheet errors only record a message
                // and return. The field keeps its default empty value and reading continues with
                // the next row.
                string itemValue = ReadValue(2, rowNo);
                logger.Debug(string.Format("Row:{0}, Name:{1}, Value:{2}", rowNo, itemName, itemValue));

                // チェック
                //・必須( StringUtil.IsNullOrEmptyで何もない場合エラー項目名「レポート名」)
                //・90桁以内( Encoding.GetByteCountで取得 )
                if (!ValidateUtil.ValidateRequired(itemValue)) {
                    // エラーメッセージ「E92216」レポート作成設定ファイルの「項目名」の必須入力エラーです。
                    ErrorList.Add(MessageManager.GetMessage("E92216", Word.ReportName));
                    return;
                }
                if (!ValidateUtil.ValidateMaxLength(itemValue, 90, true)) {
                    // エラーメッセージ「E92231」レポート作成設定ファイルの「項目名」は、90バイト以内でご入力ください。
                    ErrorList.Add(MessageManager.GetMessage("E92231", Word.ReportName));
                    return;
                }

                // レポート名
                reportRepository.Basical[0].ReportName = itemValue;

            // テンプレートファイル名
            } else if (itemName == Word.TemplateFileName) {
                string itemValue = ReadValue(2, rowNo);
                logger.Debug(string.Format("Row:{0}, Name:{1}, Value:{2}", rowNo, itemName, itemValue));

                // チェック
                //・必須( StringUtil.IsNullOrEmptyで何もない場合エラー項目名「テンプレートファイル名」)
                //・256桁以内( Encoding.GetByteCountで取得 )
                if (!ValidateUtil.ValidateRequired(itemValue)) {
                    // エラーメッセージ「E92216」レポート作成設定ファイルの「項目名」の必須入力エラーです。
                    ErrorList.Add(MessageManager.GetMessage("E92216", Word.TemplateFileName));
                    return;
                }
                if (!ValidateUtil.ValidateMaxLength(itemValue, 256, true)) {
                    // エラーメッセージ「E92231」レポート作成設定ファイルの「項目名」は、256バイト以内でご入力ください。
                    ErrorList.Add(MessageManager.GetMessage("E92231", Word.TemplateFileName));
                    return;
                }

                // テンプレートファイル名
                reportRepository.ExcelBasical[0].TemplateFileName = itemValue;

            // テンプレートシート名
            } else if (itemName == Word.TemplateSheetName) {
                string itemValue = ReadValue(2, rowNo);
                logger.Debug(string.Format("Row:{0}, Name:{1}, Value:{2}", rowNo, itemName, itemValue));

                // チェック
                //・必須( StringUtil.IsNullOrEmptyで何もない場合エラー項目名「テンプレートシート名」)
                //・60桁以内( Encoding.GetByteCountで取得 )
                if (!ValidateUtil.ValidateRequired(itemValue)) {
                    // エラーメッセージ「E92216」レポート作成設定ファイルの「項目名」の必須入力エラーです。
                    ErrorList.Add(MessageManager.GetMessage("E92216", Word.TemplateSheetName));
                    return;
                }
                if (!ValidateUtil.ValidateMaxLength(itemValue, 60, true)) {
                    // エラーメッセージ「E92231」レポート作成設定ファイルの「項目名」は、60バイト以内でご入力ください。
                    ErrorList.Add(MessageManager.GetMessage("E92231", Word.TemplateSheetName));
                    return;
                }

                // テンプレートシート名
                reportRepository.ExcelBasical[0].TemplateSheet = itemValue;

            // 帳票データ開始セル位置
            } else if (itemName == Word.TaltavioReportDetailStartCell) {
                string itemValue = ReadValue(2, rowNo);
                logger.Debug(string.Format("Row:{0}, Name:{1}, Value:{2}", rowNo, itemName, itemValue));

                // Passing null for the config column and row makes a failure report the E92217 or
                // E92218 form, which names the rejected value instead of a column and row.
                if (IsCellPositionValid(itemValue, Word.TaltavioReportDetailStartCell, null, null)) {

                    // 開始位置 ( 列 / 行 ) を設定
                    int detailStartColumn = -1;
                    int detailStartRow = -1;
                    ExcelUtil.ConvertToCellIndex(itemValue, out detailStartColumn, out detailStartRow, true);
                    // Column and row go into ExcelBasical. AddExcelReportEventRow then converts
                    // the same text again with the false flag, subtracts 1 from each part, and
                    // appends an ExcelReportEvent row under the reportId read so far.
                    reportRepository.ExcelBasical[0].DetailStartColumn = detailStartColumn;
                    reportRepository.ExcelBasical[0].DetailStartRow = detailStartRow;

                    // ExcelReportEvent
                    AddExcelReportEventRow(reportRepository, reportId, itemValue);
                }

            // ユーザ帳票キー
            } else if (itemName == Word.UserReportKey) {
                // The user report key is optional: an empty value passes. A non-empty value that
                // fails either check throws and stops the read. UserReportFlg is set true whenever
                // this row is present, even if the key is empty.
                string itemValue = ReadValue(2, rowNo);
                logger.Debug(string.Format("Row:{0}, Name:{1}, Value:{2}", rowNo, itemName, itemValue));

                // 空白以外の場合は以下の項目チェック
                // ・[半]英数アンダースコア /[半]英字大文字 /[半]数字 なら OK
                // ・30桁以内
                if (!string.IsNullOrEmpty(itemValue)) {
                    if (!ValidateUtil.ValidateAllHankaku(itemValue)) {
                        // エラーメッセージ「E92207」レポート作成設定ファイルの「項目名」は、半角英数アンダースコア、半角英字大文字、半角数字でご入力ください。
                        ErrorList.Add(MessageManager.GetMessage("E92207", Word.UserReportKey));
                        throw new ReportConfigFormatException(MessageManager.GetMessage("E92215"));
                    }
                    if (!ValidateUtil.ValidateMaxLength(itemValue, 30, false)) {
                        // エラーメッセージ「E92231」レポート作成設定ファイルの「項目名」は、30バイト以内でご入力ください。
                        ErrorList.Add(MessageManager.GetMessage("E92231", Word.UserReportKey));
                        throw new ReportConfigFormatException(MessageManager.GetMessage("E92215"));
                    }
                }

                // ユーザ帳票キー
                reportRepository.Basical[0].UserReportKey = itemValue;

                // ユーザ帳票フラグ
                reportRepository.Basical[0].UserReportFlg = true;
            }

            logger.Debug("HandleBasicInfoSection END");
        }

        /// <summary>
        /// CSV定義セクションに関するレポート作成設定ファイルのチェックと情報作成を行います.
        /// </summary>
        /// <param name="rowNo">対象行インデックス</param>
        private void HandleCsvDefinitionSection(int rowNo) {
            // No default CSV row exists until a CSV id row creates one. The encoding, delimiter
            // and header rows look up CommonCsv by csvId and write to Csv[0], so they depend on
            // the CSV id row coming first.
            logger.Debug(string.Format("HandleCsvDefinitionSection START: rowNo = {0}", rowNo));
            string itemName = ReadValue(1, rowNo);

            // CSV定義ID
            if (itemName == Word.CsvId) {
                // The CSV id gets the same four checks as the report id, each of which throws,
                // because the id becomes a CsvDic key and is referenced by DataSource, break-item,
                // summary and transfer rows.
                string itemValue = ReadValue(2, rowNo);
                logger.Debug(string.Format("Row:{0}, Name:{1}, Value:{2}", rowNo, itemName, itemValue));

                // チェック
                // ・必須( StringUtil.IsNullOrEmptyで何もない場合エラー項目名「CSV定義ID」)
                // ・半角英数アンダースコア 半角英数大文字
                // ・30桁以内
                // ・ファイル名禁止文字
                if (!ValidateUtil.ValidateRequired(itemValue)) {
                    // エラーメッセージ「E92216」レポート作成設定ファイルの「項目名」の必須入力エラーです。
                    ErrorList.Add(MessageManager.GetMessage("E92216", Word.CsvId));
                    throw new ReportConfigFormatException(MessageManager.GetMessage("E92215"));
                }
                if (!ValidateUtil.ValidateAllHankaku(itemValue)) {
                    // エラーメッセージ「E92207」レポート作成設定ファイルの「項目名」は、半角英数アンダースコア、半角英字大文字、半角数字でご入力ください。
                    ErrorList.Add(MessageManager.GetMessage("E92207", Word.CsvId));
                    throw new ReportConfigFormatException(MessageManager.GetMessage("E92215"));
                }
                if (!ValidateUtil.ValidateMaxLength(itemValue, 30, false)) {
                    // エラーメッセージ「E92231」レポート作成設定ファイルの「項目名」は、30バイト以内でご入力ください。
                    ErrorList.Add(MessageManager.GetMessage("E92231", Word.CsvId));
                    throw new ReportConfigFormatException(MessageManager.GetMessage("E92215"));
                }
                if (!ValidateUtil.ValidateInvalidFilenameChars(itemValue)) {
                    // エラーメッセージ「E92232」レポート作成設定ファイルの「項目名」にファイル名禁止文字が存在します。
                    ErrorList.Add(MessageManager.GetMessage("E92232", Word.CsvId));
                    throw new ReportConfigFormatException(MessageManager.GetMessage("E92215"));
                }

                // CsvIdごとの CommonCsvに不足項目セットしたうえで、アイテム格納
                CommonCsv commonCsv = GetCommonCsv(itemValue);

                // The default CSV row is added only for a new id. Repeating an id reuses the
                // existing entry and only overwrites CsvId and CsvName.
                if (commonCsv.Csv.Count == 0) {
                    AddDefaultCsvRow(commonCsv);
                }

                // CsvId
                commonCsv.Csv[0].CsvId = itemValue;
                // CSV定義名
                commonCsv.Csv[0].CsvName = itemValue;

                // csvId is kept for later rows: the encoding, delimiter, header and column-count
                // rows, the section handler's events, and the item handler's transfers.
                this.csvId = itemValue;

                // レポート作成設定ファイルのCSV定義IDの値でDataSourceへ情報補完
                ReportRepository reportRepository = GetReportRepository();
                // A DataSource row is appended each time a CSV id row is read. Its order number is
                // one past the current DataSource count, so the first gets 1.
                AddDataSourceRow(reportRepository, reportId, csvId);

            // 文字エンコード
            } else if (itemName == Word.Encoding) {
                string itemValue = ReadValue(2, rowNo);
                logger.Debug(string.Format("Row:{0}, Name:{1}, Value:{2}", rowNo, itemName, itemValue));

                // The value must parse as an integer that is a defined member of the Encoding
                // enum. Text, or a number outside its members, records E92216 without throwing and
                // leaves the default set by AddDefaultCsvRow.
                int intValue;
                // 文字エンコード
                if (int.TryParse(itemValue, out intValue)) {
                    if (Enum.IsDefined(typeof(GenericList.Common.Consts.Enums.Encoding), intValue)) {
                        Encoding encoding = (Encoding)intValue;
                        CommonCsv commonCsv = GetCommonCsv(csvId);
                        commonCsv.Csv[0].Encoding = encoding;
                    } else {
                        ErrorList.Add(MessageManager.GetMessage("E92216", Word.Encoding));
                    }
                } else {
                    ErrorList.Add(MessageManager.GetMessage("E92216", Word.Encoding));
                }

            // 区切文字
            } else if (itemName == Word.Delimiter) {
                string itemValue = ReadValue(2, rowNo);
                logger.Debug(string.Format("Row:{0}, Name:{1}, Value:{2}", rowNo, itemName, itemValue));

                // The delimiter follows the same rule as the encoding. An invalid value is only
                // recorded, and the default Comma from AddDefaultCsvRow stays in place.
                int intValue;
                // 区切文字
                if (int.TryParse(itemValue, out intValue)) {
                    if (Enum.IsDefined(typeof(GenericList.Common.Consts.Enums.Delimiter), intValue)) {
                        Delimiter delimiter = (Delimiter)intValue;
                        CommonCsv commonCsv = GetCommonCsv(csvId);
                        commonCsv.Csv[0].Delimiter = delimiter;
                    } else {
                        ErrorList.Add(MessageManager.GetMessage("E92216", Word.Delimiter));
                    }
                } else {
                    ErrorList.Add(MessageManager.GetMessage("E92216", Word.Delimiter));
                }

            // 項目名出力
            } else if (itemName == Word.Header) {
                string itemValue = ReadValue(2, rowNo);
                logger.Debug(string.Format("Row:{0}, Name:{1}, Value:{2}", rowNo, itemName, itemValue));

                int intValue;
                // 項目名出力
                if (int.TryParse(itemValue, out intValue)) {
                    // Only 0 and 1 are accepted. Any other number or text records E92216 and
                    // leaves CaptionRow at its default false.
                    if (intValue == 0 || intValue == 1) {
                        // 入力値0を「true」、1を「false」として取得する。
                        bool headerFlg = intValue == 0;
                        CommonCsv commonCsv = GetCommonCsv(csvId);
                        commonCsv.Csv[0].CaptionRow = headerFlg;
                    } else {
                        ErrorList.Add(MessageManager.GetMessage("E92216", Word.Header));
                    }
                } else {
                    ErrorList.Add(MessageManager.GetMessage("E92216", Word.Header));
                }

            // カラム数
            } else if (itemName == Word.ColumnCount) {
                string itemValue = ReadValue(2, rowNo);
                logger.Debug(string.Format("Row:{0}, Name:{1}, Value:{2}", rowNo, itemName, itemValue));

                // The column count is the one CSV setting whose errors throw, because break items,
                // summaries and transfers all check column indexes against it.
                int intValue;
                // カラム数
                if (int.TryParse(itemValue, out intValue)) {
                    // 1以上であること
                    if (intValue <= 0) {
                        ErrorList.Add(MessageManager.GetMessage("E92216", Word.ColumnCount));
                        // 設定エラーの場合以後の処理を行わないためException
                        throw new ReportConfigFormatException(MessageManager.GetMessage("E92215"));
                    }
                    // csvColCount is overwritten, but AddCsvItemRow numbers columns from the
                    // existing CsvItem count. For example, counts 3 then 2 produce Col_1 to Col_5
                    // while IsCsvColIndexValid accepts only 1 to 2.
                    csvColCount = intValue;
                    // CsvIdごとの CommonCsvに不足項目セットしたうえで、アイテム格納
                    CommonCsv commonCsv = GetCommonCsv(csvId);
                    // One item row per column. With no existing items, a count of 3 adds
                    // Col_1/Column_1 through Col_3/Column_3 with ItemOrder 1 to 3.
                    for (int i = 1; i <= intValue; i++) {
                        AddCsvItemRow(commonCsv, csvId);
                    }
                // カラム数(取得できない場合)
                } else {
                    ErrorList.Add(MessageManager.GetMessage("E92216", Word.ColumnCount));
                    // 設定エラーの場合以後の処理を行わないためException
                    throw new ReportConfigFormatException(MessageManager.GetMessage("E92215"));
                }
            }

            logger.Debug("HandleCsvDefinitionSection END");
        }

        /// <summary>
        /// Excelセクション定義セクションに関するレポート作成設定ファイルのチェックと情報作成を行います.
        /// </summary>
        /// <param name="rowNo">対象行インデックス</param>
        private void HandleExcelSectionDefinitionSection(int rowNo) {
            logger.Debug(string.Format("HandleExcelSectionDefinitionSection START: rowNo = {0}", rowNo));

            // The PAGE and DETAIL ReportEvent rows are added once, on the first row of this
            // section (its heading row included). They use reportId and csvId as they stand at
            // that moment.
            ReportRepository reportRepository = GetReportRepository();
            if (reportRepository.ReportEvent.Count == 0) {
                // PAGE / DETAIL のイベントを追加
                AddReportEventRow(reportRepository, reportId, csvId, EventOccurFactor.DataInterval);
                AddReportEventRow(reportRepository, reportId, csvId, EventOccurFactor.CsvOrParameter);
            }

            // Column 1 is the use flag and column 2 the section id. A row with both blank is
            // treated as a spacer.
            string isUsedSection = ReadValue(1, rowNo);
            string sectionId = ReadValue(2, rowNo);

            // 空行は確認しない
            if (string.IsNullOrEmpty(isUsedSection) && string.IsNullOrEmpty(sectionId)) {
                return;
            }

            // ヘッダ部分の場合は確認しない
            if (Word.UseColumnName.ToUpper() == isUsedSection.ToUpper()) {
                // The column-header row is recognised by its use-flag caption, compared in upper
                // case.
                return;
            }

            // 各項目の値取得
            string oddRowRange = ReadValue(3, rowNo);
            // Columns 3 to 7 are the odd-page range, even-page range, comma-separated break
            // columns, print control and page control. The error messages below cite these same
            // column numbers.
            string evenRowRange = ReadValue(4, rowNo);
            string breakItemsCsvColumnNo = ReadValue(5, rowNo);
            string printControlType = ReadValue(6, rowNo);
            string pageControlType = ReadValue(7, rowNo);
            logger.Debug(string.Format("Row:{0}, Use Flag:{1}, Section ID:{2}, OddRowRange:{3}, EvenRowRange:{4}, BreakItems:{5}, PrintControlType:{6}, PageControlType:{7}",
                rowNo, isUsedSection, sectionId, oddRowRange, evenRowRange, breakItemsCsvColumnNo, printControlType, pageControlType));

            // 利用フラグがNOの場合は以降の項目の確認は行わない
            if (KEYWORD_NO == isUsedSection.ToUpper()) {
                // NO, in any case, skips the row entirely. No ReportSection row is created for it,
                // so item rows naming that section fail IsSectionValidAndUsed.
                return;
            }

            // 利用フラグがYESかNOのどちらでもない場合はエラー
            if (KEYWORD_NO != isUsedSection.ToUpper() && KEYWORD_YES != isUsedSection.ToUpper()) {
                // エラーメッセージ「E92219」レポート作成設定ファイルの「項目名」の「列数」列「行数」行目の入力エラーです。
                ErrorList.Add(MessageManager.GetMessage("E92219", Word.UseColumnName, "1", Convert.ToString(rowNo)));
            }
            // セクションID
            if (!IsSectionIdValid(sectionId)) {
                // エラーメッセージ「E92219」レポート作成設定ファイルの「項目名」の「列数」列「行数」行目の入力エラーです。
                ErrorList.Add(MessageManager.GetMessage("E92219", Word.SectionId, "2", Convert.ToString(rowNo)));
            }

            // An invalid use flag or section id only adds a message: processing continues as for
            // YES, and rows are still added under the given id. Print control and page control
            // fall back to the enum's default value when the text is missing or undefined.
            PrintControlType printControl = default(PrintControlType);
            int iPrintControlType = 0;

            // 印刷制御区分
            if (int.TryParse(printControlType, out iPrintControlType)) {
                if (Enum.IsDefined(typeof(PrintControlType), iPrintControlType)) {
                    printControl = (PrintControlType)iPrintControlType;
                } else {
                    // エラーメッセージ「E92219」レポート作成設定ファイルの「項目名」の「列数」列「行数」行目の入力エラーです。
                    ErrorList.Add(MessageManager.GetMessage("E92219", Word.PrintControlType, "6", Convert.ToString(rowNo)));
                }
            } else {
                // エラーメッセージ「E92219」レポート作成設定ファイルの「項目名」の「列数」列「行数」行目の入力エラーです。
                ErrorList.Add(MessageManager.GetMessage("E92219", Word.PrintControlType, "6", Convert.ToString(rowNo)));
            }

            PageControlType pageControl = default(PageControlType);
            int iPageControlType = 0;

            // ページ制御種別
            if (int.TryParse(pageControlType, out iPageControlType)) {
                if (Enum.IsDefined(typeof(PageControlType), iPageControlType)) {
                    pageControl = (PageControlType)iPageControlType;
                } else {
                    // エラーメッセージ「E92219」レポート作成設定ファイルの「項目名」の「列数」列「行数」行目の入力エラーです。
                    ErrorList.Add(MessageManager.GetMessage("E92219", Word.PageControlType, "7", Convert.ToString(rowNo)));
                }
            } else {
                // エラーメッセージ「E92219」レポート作成設定ファイルの「項目名」の「列数」列「行数」行目の入力エラーです。
                ErrorList.Add(MessageManager.GetMessage("E92219", Word.PageControlType, "7", Convert.ToString(rowNo)));
            }

            // The detail event is added before the ranges are checked. Its row, and the
            // ReportSection row below, already exist when a range check throws.
            AddReportDetailEventRow(reportRepository, reportId, sectionId, printControl, pageControl);

            // 改頁ブレイク項目のカンマ区切り値のパージング
            if (!string.IsNullOrEmpty(breakItemsCsvColumnNo)) {
                // Each comma-separated part is parsed on its own, and int.TryParse accepts
                // surrounding spaces. So "1, 3" yields columns 1 and 3, and each must lie between
                // 1 and csvColCount to create a break item.
                string[] breakItems = breakItemsCsvColumnNo.Split(',');
                foreach (string item in breakItems) {

                    int csvColNo = 0;
                    // 取得できない場合はエラー
                    if (int.TryParse(item, out csvColNo)) {

                        // 取得されたインデックスがCSVのカラム数を超える場合はエラー
                        if (IsCsvColIndexValid(csvColNo)) {

                            // 正常の場合のみEventBreakItemテーブル生成
                            AddEventBreakItemRow(reportRepository, reportId, sectionId, csvColNo);
                        } else {
                            // エラーメッセージ「E92219」レポート作成設定ファイルの「項目名」の「列数」列「行数」行目の入力エラーです。
                            ErrorList.Add(MessageManager.GetMessage("E92219", Word.BreakItemsCsvColumnNo, "5", Convert.ToString(rowNo)));
                        }
                    } else {
                        // エラーメッセージ「E92219」レポート作成設定ファイルの「項目名」の「列数」列「行数」行目の入力エラーです。
                        ErrorList.Add(MessageManager.GetMessage("E92219", Word.BreakItemsCsvColumnNo, "5", Convert.ToString(rowNo)));
                    }
                }
            }

            // ReportSection作成
            AddReportSectionRow(reportRepository, reportId, sectionId);

            // 奇数行領域
            if (IsCellRangeValid(oddRowRange, Word.LocationRowColumnOdd, "3", Convert.ToString(rowNo))) {

                // 偶数行領域
                if (IsCellRangeValid(evenRowRange, Word.LocationRowColumnEven, "4", Convert.ToString(rowNo))) {

                    // ExcelReportSection作成
                    AddExcelReportSectionRow(reportRepository, reportId, sectionId, oddRowRange, evenRowRange);

                } else {

                    // A bad even-page range throws after IsCellRangeValid has recorded its
                    // message, ending the read.
                    throw new ReportConfigFormatException(MessageManager.GetMessage("E92215"));
                }

            } else {

                // A bad odd-page range stops the read without the even-page range being examined,
                // so at most one range message comes from a row.
                throw new ReportConfigFormatException(MessageManager.GetMessage("E92215"));
            }

            logger.Debug("HandleExcelSectionDefinitionSection END");
        }

        /// <summary>
        /// Excel項目定義セクションに関するレポート作成設定ファイルのチェックと情報作成を行います.
        /// </summary>
        /// <param name="rowNo">対象行インデックス</param>
        private void HandleExcelItemDefinitionSection(int rowNo) {
            logger.Debug(string.Format("HandleExcelItemDefinitionSection START: rowNo = {0}", rowNo));
            // Columns 1 to 4 are display flag, section id, item id and cell position. Columns 5 to
            // 8, read further down, are transfer type, CSV column number, parameter id and fixed
            // value.
            string isUsedItem = ReadValue(1, rowNo);
            string sectionId = ReadValue(2, rowNo);

            // 空行は確認しない
            if (string.IsNullOrEmpty(isUsedItem) && string.IsNullOrEmpty(sectionId)) {
                return;
            }

            // ヘッダ部分の場合は確認しない
            if (Word.DisplayColumnName.ToUpper() == isUsedItem.ToUpper()) {
                // The column-header row is recognised by its display-flag caption, compared in
                // upper case.
                return;
            }

            // 項目ID
            string itemId = ReadValue(3, rowNo);
            string cellPosition = ReadValue(4, rowNo);
            logger.Debug(string.Format("Row:{0}, Display Flag:{1}, Section ID:{2}, Item ID:{3}, Cell Position:{4}",
                rowNo, isUsedItem, sectionId, itemId, cellPosition));

            // 表示フラグ
            if (KEYWORD_YES != isUsedItem.ToUpper() && KEYWORD_NO != isUsedItem.ToUpper()) {
                // An invalid display flag is recorded but does not block the item. It later yields
                // displayFlg false, because only YES sets it.
                ErrorList.Add(MessageManager.GetMessage("E92219", Word.DisplayColumnName, "1", Convert.ToString(rowNo)));
            }
            // セクションID
            // セクションIDがReportSectionに存在するかをチェック
            ReportRepository reportRepository = GetReportRepository();
            // itemErrorFlag gates only the ReportItem and ExcelReportItem rows. The transfer
            // handling below runs regardless, so a rejected item can still add Parameter, summary
            // and DataTransfer rows.
            bool itemErrorFlag = false;
            // The section id must be one of the seven known ids and already have a ReportSection
            // row. That means it was defined higher up with a use flag other than NO.
            if (!IsSectionValidAndUsed(reportRepository, sectionId)) {
                // エラーメッセージ「E92219」レポート作成設定ファイルの「項目名」の「列数」列「行数」行目の入力エラーです。
                ErrorList.Add(MessageManager.GetMessage("E92219", Word.SectionId, "2", Convert.ToString(rowNo)));
                itemErrorFlag = true;
            }

            // 項目名ID
            if (!ValidateUtil.ValidateRequired(itemId) || !ValidateUtil.ValidateAllHankaku(itemId) || !ValidateUtil.ValidateMaxLength(itemId, 30, false)) {
                // エラーメッセージ「E92219」レポート作成設定ファイルの「項目名」の「列数」列「行数」行目の入力エラーです。
                ErrorList.Add(MessageManager.GetMessage("E92219", Word.ItemId, "3", Convert.ToString(rowNo)));
                itemErrorFlag = true;
            }

            // セル位置
            if (!IsCellPositionValid(cellPosition, Word.Location, "4", Convert.ToString(rowNo))) {
                // IsCellPositionValid records its own E92219 message for column 4 and this row, so
                // nothing is added here.
                itemErrorFlag = true;
            }

            // セクションもしくは項目定義にエラーを検出した場合は Repositoryに書き込まない
            if (!itemErrorFlag) {
                // ReportItem作成
                AddReportItemRow(reportRepository, reportId, sectionId, itemId);
                // ExcelReportItem作成
                AddExcelReportItemRow(reportRepository, reportId, sectionId, itemId, cellPosition);
            }

            // 転送タイプ
            string dataTransferType = ReadValue(5, rowNo);
            // CSVカラム番号
            string csvItemId = ReadValue(6, rowNo);
            // 対象パラメータID
            string paramId = ReadValue(7, rowNo);
            // 子データ区分 ( Fixed Value )
            string fixedValue = ReadValue(8, rowNo);
            logger.Debug(string.Format("Row:{0}, TransferType:{1}, Csv Column No.:{2}, Parameter ID:{3}, Fixed Value:{4}",
                rowNo, dataTransferType, csvItemId, paramId, fixedValue));

            // The transfer type must parse as a defined TransferType, and only four of its members
            // are accepted. Anything else records an error for column 5 and adds no DataTransfer
            // row.
            int iTransferType = 0;
            // 転送タイプ
            if (int.TryParse(dataTransferType, out iTransferType)) {
                if (Enum.IsDefined(typeof(TransferType), iTransferType)) {

                    // コンフィグで入力可能な転送タイプ
                    TransferType transferType = (TransferType)iTransferType;

                    // 入力値チェック
                    // ・パラメータの場合
                    //   関連するパラメータ定義データが存在したら OK
                    if (TransferType.Parameter == transferType) {

                        // 　関連するパラメータ定義データ取得
                        CommonParameter commonParameter = GetCommonParameter(paramId);

                        // The Parameter row is added before AddDataTransferRow validates the id.
                        // One more row is appended to the same CommonParameter each time an item
                        // uses that id, numbered by its current count plus one.
                        AddParameterRow(commonParameter, paramId);
                    // サマリの場合はSummaryテーブル作成
                    } else if (TransferType.Summary == transferType) {
                        // EVENT 追加
                        ReportRepository.ReportDetailEventRow detailEventRow = reportRepository.ReportDetailEvent.Where(rde => rde.ReportId == reportId && rde.SectionId == sectionId).FirstOrDefault();
                        // If a detail event exists for this section, it receives a summary event
                        // id. That id is built from the DETAILS constant, so it is always
                        // "DETAILS_EV".
                        if (detailEventRow != null) {
                            detailEventRow.SummaryEventId = string.Format("{0}_EV", SECTION_ID_DETAILS);
                        }

                        // SUMMARY 追加
                        AddEventSummaryItemRow(reportRepository, reportId, sectionId, csvItemId);
                    }

                    // テーブル作成を行うタイプのみデータ転送テーブルを生成
                    if (TransferType.CsvColumn == transferType ||
                        TransferType.Summary == transferType ||
                        TransferType.Parameter == transferType ||
                        TransferType.Fixed == transferType) {
                        // displayFlg is true only for YES in any case; NO and invalid flags both
                        // give false.
                        bool displayFlg = isUsedItem.ToUpper() == KEYWORD_YES;
                        // The row number is passed as text so AddDataTransferRow can cite it in
                        // its own E92219 messages.
                        AddDataTransferRow(reportRepository, reportId, displayFlg, sectionId, itemId, transferType, csvItemId, csvId, paramId, fixedValue, Convert.ToString(rowNo));
                    } else {
                        // エラーメッセージ「E92219」レポート作成設定ファイルの「項目名」の「列数」列「行数」行目の入力エラーです。
                        ErrorList.Add(MessageManager.GetMessage("E92219", Word.DataTransferType, "5", Convert.ToString(rowNo)));
                    }
                } else {
                    // エラーメッセージ「E92219」レポート作成設定ファイルの「項目名」の「列数」列「行数」行目の入力エラーです。
                    ErrorList.Add(MessageManager.GetMessage("E92219", Word.DataTransferType, "5", Convert.ToString(rowNo)));
                }
            } else {
                // エラーメッセージ「E92219」レポート作成設定ファイルの「項目名」の「列数」列「行数」行目の入力エラーです。
                ErrorList.Add(MessageManager.GetMessage("E92219", Word.DataTransferType, "5", Convert.ToString(rowNo)));
            }

            logger.Debug("HandleExcelItemDefinitionSection END");
        }

        /// <summary>
        /// 現在のコンフィグ定義セクションを取得します.
        /// </summary>
        /// <param name="sectionName">コンフィグ定義セクション名</param>
        private void UpdateCurrentConfigSection(string sectionName) {
            // A matching heading in column 0 switches the section. Any other value, blank
            // included, leaves the section unchanged, so each section runs until the next heading.
            // The heading row itself is then passed to the new section's handler.
            if (sectionName == Word.BasicInformation) {
                this.currentConfigSection = ConfigSection.BasicInfo;
                return;
            } else if (sectionName == Word.CsvDefinition) {
                this.currentConfigSection = ConfigSection.CsvDefinition;
                return;
            } else if (sectionName == Word.TaltavioReportSection) {
                this.currentConfigSection = ConfigSection.ExcelSectionDefinition;
                return;
            } else if (sectionName == Word.TaltavioReportItem) {
                this.currentConfigSection = ConfigSection.ExcelItemDefinition;
                return;
            }
        }

        /// <summary>
        /// ReportRepositoryのRO取得を行います.
        /// </summary>
        /// <returns>ReportRepository情報</returns>
        private ReportRepository GetReportRepository() {
            // Only one ReportRepository is ever used. It is created on first access, and every
            // handler works on index 0.
            if (RepoData.ReportRepositoryList.Count == 0) {
                RepoData.ReportRepositoryList.Add(new ReportRepository());
            }
            return RepoData.ReportRepositoryList[0];
        }

        /// <summary>
        /// ReportRepositoryに初期値より基本情報行を１行追加します.
        /// </summary>
        /// <param name="reportRepository">リポジトリ情報</param>
        private void AddDefaultBasicalRow(ReportRepository reportRepository) {
            // The basic-info handler later overwrites ReportId, ReportName, UserReportKey and
            // UserReportFlg. Every other value here stays as given, since the sheet has no rows
            // for them.
            reportRepository.Basical.AddBasicalRow(
                string.Empty,                                                            // ReportId
                string.Empty,                                                            // ReportName
                string.Empty,                                                            // Remark
                GenerateMethod.CreateReport,                                             // GenerateMethodDefault
                NoDataReportGenerate.None,                                               // NoDataReportGenerateDefault
                false,                                                                   // NoDataReportGenerateFlg
                false,                                                                   // NoDataReportGenerateChange
                string.Empty,                                                            // CopyReportId
                string.Empty,                                                            // UserReportKey
                false,                                                                   // UserReportFlg
                false,                                                                   // OverWriteFlg
                false,                                                                   // OpenFileFlg
                false,                                                                   // EnvironmentLinkFlg
                false,                                                                   // BatchInputFileNameFlg
                false,                                                                   // BatchInputFileNameSubdirFlg
                string.Empty,                                                            // BatchInputFilePath
                false,                                                                   // PrintFlg
                true,                                                                    // PrintFlgDefault
                false,                                                                   // RecordCounter
                false,                                                                   // BatchModeEnabled
                false,                                                                   // DownloadEnabled
                true,                                                                    // OutputReportFilenameVer5Compatible
                false,                                                                   // PrintBlankPageEnabled
                false,                                                                   // CoverOutputEnabled
                true,                                                                    // GenericListActive
                string.Empty,                                                            // GeneListReportIdOrg
                Word.UserReportRemark,                                                   // Creator
                productVersion                                                           // CreatorVersion
            );
        }

        /// <summary>
        /// ReportRepositoryに初期値より帳票定義行を１行追加します.
        /// </summary>
        /// <param name="reportRepository">リポジトリ情報</param>
        private void AddDefaultReportDesignRow(ReportRepository reportRepository) {
            // Of this design row, this reader only overwrites ReportId; sheet size, direction,
            // font and the other settings keep these values.
            reportRepository.ReportDesign.AddReportDesignRow(
                string.Empty,                                                          // ReportId
                SheetSize.A4,                                                          // SheetSizeDefault
                SheetDirection.Portrait,                                               // SheetDirectionDefault
                FontFamily.MSGothic,                                                   // FontFamilyDefault
                RoundStyle.Streamline,                                                 // RoundStyleDefault
                ReportType.General,                                                    // ReportType
                string.Empty,                                                          // TopMargine
                string.Empty,                                                          // BottomMargine
                string.Empty,                                                          // LeftMargine
                string.Empty,                                                          // RightMargine
                string.Empty,                                                          // PageControlFixedLine
                string.Empty,                                                          // CoverSheetName
                string.Empty,                                                          // BackgroundImageFileName
                string.Empty,                                                          // ProtectPassword
                string.Empty                                                           // OutputPassword
            );
        }

        /// <summary>
        /// ReportRepositoryに初期値よりExcel基本情報行を１行追加します.
        /// </summary>
        /// <param name="reportRepository">リポジトリ情報</param>
        private void AddDefaultExcelBasicalRow(ReportRepository reportRepository) {
            // ReportId, TemplateFileName, TemplateSheet, DetailStartColumn and DetailStartRow are
            // overwritten from basic-info rows; the create mode and page-break default stay as
            // given.
            reportRepository.ExcelBasical.AddExcelBasicalRow(
                string.Empty,                                                          // ReportId
                string.Empty,                                                          // TemplateFileName
                string.Empty,                                                          // TemplateSheet
                Word.UserReportRemark,                                                 // Remark
                0,                                                                     // DetailStartColumn
                0,                                                                     // DetailStartRow
                ExcelCreateMode.CreateWithWriter,                                      // ExcelCreateModeDefault ( Writer )
                false                                                                  // PageBreakWordDefault
            );
        }

        /// <summary>
        /// ReportRepositoryに初期値よりExcelReportEvent情報を１行追加します.
        /// </summary>
        /// <param name="reportRepository">リポジトリ情報</param>
        /// <param name="pReportId">対象レポートID</param>
        /// <param name="detailStartPos">帳票データ開始セル位置</param>
        private void AddExcelReportEventRow(ReportRepository reportRepository, string pReportId, string detailStartPos) {
            // The position is converted with the false flag, and both parts are reduced by 1
            // before storing. The order number is the current count plus one, so the first row
            // gets 1.
            int col = -1;
            int row = -1;
            ExcelUtil.ConvertToCellIndex(detailStartPos, out col, out row, false);

            reportRepository.ExcelReportEvent.AddExcelReportEventRow(
                pReportId,                                                             // ReportId
                EVENT_ID_DETAIL,                                                       // EventId
                DetailStartPosType.CellPosition,                                       // DetailStartPosType
                row - 1,                                                               // DetailStartPos_RowIndex
                col - 1,                                                               // DetailStartPos_ColumnIndex
                Word.UserReportRemark,                                                 // Remark
                reportRepository.ExcelReportEvent.Count() + 1
            );
        }

        /// <summary>
        /// ReportRepositoryに初期値より帳票リスト一括出力情報行を１行追加します.
        /// </summary>
        /// <param name="reportRepository">リポジトリ情報</param>
        private void AddDefaultListBatchRow(ReportRepository reportRepository) {
            // Only ReportId of this row is filled in later, by the report-id row.
            reportRepository.ListBatch.AddListBatchRow(
                string.Empty,                                                          // ReportId
                string.Empty                                                           // ListBatchDesign
            );
        }

        /// <summary>
        /// ReportRepositoryに初期値よりDataSource情報行を１行追加します.
        /// </summary>
        /// <param name="reportRepository">リポジトリ情報</param>
        /// <param name="pReportId">対象レポートID</param>
        /// <param name="pCsvId">対象CSV定義ID</param>
        private void AddDataSourceRow(ReportRepository reportRepository, string pReportId, string pCsvId) {
            // The row ties the report to the CSV definition by its id. The order number continues
            // from the current DataSource count.
            reportRepository.DataSource.AddDataSourceRow(
                pReportId,                                                             // ReportId
                DataSourceType.Csv,                                                    // DataSourceTypeDefault
                pCsvId,                                                                // DataSourceId
                true,                                                                  // Use1stItemValue
                false,                                                                 // UsePrintDate
                true,                                                                  // UseFilterCondition
                false,                                                                 // OutputFormFile
                0,                                                                     // ValidRowCount
                Word.UserReportRemark,                                                 // Remark
                reportRepository.DataSource.Count() + 1
            );
        }

        /// <summary>
        /// ReportRepositoryに初期値よりReportEvent情報行を１行追加します.
        /// </summary>
        /// <param name="reportRepository">リポジトリ情報</param>
        /// <param name="pReportId">対象レポートID</param>
        /// <param name="pCsvId">対象CSV定義ID</param>
        /// <param name="eventOccurFactor">イベント発生要因</param>
        private void AddReportEventRow(ReportRepository reportRepository, string pReportId, string pCsvId, EventOccurFactor eventOccurFactor) {
            // DataInterval maps to PAGE and every other factor to DETAIL. The id also serves as
            // the event name, matching the EventId written on ReportDetailEvent rows.
            string eventId = (eventOccurFactor == EventOccurFactor.DataInterval) ? EVENT_ID_PAGE : EVENT_ID_DETAIL;
            reportRepository.ReportEvent.AddReportEventRow(
                pReportId,                                                             // ReportId
                eventId,                                                               // EventId
                eventId,                                                               // EventName ( ReportEvent.EventId == ReportDetailEvent.EventId )
                eventOccurFactor,                                                      // EventOccurFactor
                pCsvId,                                                                // OccurFactorItemCsvId
                Word.UserReportRemark,                                                 // Remark
                reportRepository.ReportEvent.Count + 1
            );
        }

        /// <summary>
        /// ReportRepositoryに初期値よりReportDetailEvent情報行を１行追加します.
        /// </summary>
        /// <param name="reportRepository">リポジトリ情報</param>
        /// <param name="pReportId">対象レポートID</param>
        /// <param name="sectionId">対象セクションID</param>
        /// <param name="printControlType">印刷制御区分</param>
        /// <param name="pageControlType">ページ制御種別</param>
        private void AddReportDetailEventRow(ReportRepository reportRepository, string pReportId, string sectionId, PrintControlType printControlType, PageControlType pageControlType) {

            // PAGE_HEADER and PAGE_FOOTER attach to the PAGE event and all other sections to
            // DETAIL. The break-item, summary and transfer helpers use the same rule, so their
            // rows share EventId with this one.
            string eventId = (sectionId == SECTION_ID_PAGE_HEADER ||
                sectionId == SECTION_ID_PAGE_FOOTER) ? EVENT_ID_PAGE : EVENT_ID_DETAIL;

            // The short name keeps the section apart: CONTROL_HEADER1 gives "CONTROL_HEADER1_EV",
            // so the two sections under PAGE stay distinct.
            string eventShortName = String.Format("{0}_EV", sectionId);

            // An id that is none of the seven known sections, which can reach here after
            // IsSectionIdValid failed, keeps the Detail unit.
            EventOccurUnit eventOccurUnit = EventOccurUnit.Detail;
            if (sectionId == SECTION_ID_PAGE_HEADER) {
                eventOccurUnit = EventOccurUnit.PageHeader;
            } else if (sectionId == SECTION_ID_PAGE_FOOTER) {
                eventOccurUnit = EventOccurUnit.PageFooter;
            } else if (sectionId == SECTION_ID_DETAILS) {
                eventOccurUnit = EventOccurUnit.Detail;
            } else if (sectionId == SECTION_ID_CONTROL_HEADER1 || sectionId == SECTION_ID_CONTROL_HEADER2) {
                eventOccurUnit = EventOccurUnit.ControlBreakHeader;
            } else if (sectionId == SECTION_ID_CONTROL_FOOTER1 || sectionId == SECTION_ID_CONTROL_FOOTER2) {
                eventOccurUnit = EventOccurUnit.ControlBreakFooter;
            }

            // SummaryEventId starts empty. HandleExcelItemDefinitionSection fills it in when a
            // summary item is defined for the section.
            reportRepository.ReportDetailEvent.AddReportDetailEventRow(
                pReportId,                                                             // ReportId
                eventId,                                                               // EventId
                eventShortName,                                                        // EventShortName
                eventShortName,                                                        // EventConfigName
                eventOccurUnit,                                                        // EventOccurUnit
                false,                                                                 // MergeWithNextFlg
                string.Empty,                                                          // SummaryEventId
                printControlType,                                                      // DetailPrintControl
                0,                                                                     // DetailRangeType
                sectionId,                                                             // SectionId
                pageControlType,                                                       // EventPageControl
                Word.UserReportRemark,                                                 // Remark
                reportRepository.ReportDetailEvent.Count + 1
            );
        }

        /// <summary>
        /// ReportRepositoryに初期値よりEventBreakItem情報行を１行追加します.
        /// </summary>
        /// <param name="reportRepository">リポジトリ情報</param>
        /// <param name="pReportId">対象レポートID</param>
        /// <param name="sectionId">対象セクションID</param>
        /// <param name="csvColIndex">対象CSV列番号</param>
        private void AddEventBreakItemRow(ReportRepository reportRepository, string pReportId, string sectionId, int csvColIndex) {
            // イベントID
            string eventId = (sectionId == SECTION_ID_PAGE_HEADER || sectionId == SECTION_ID_PAGE_FOOTER) ? EVENT_ID_PAGE : EVENT_ID_DETAIL;
            // EVENT_ID_PAGE の場合、EventShortNameは PAGEの系列を識別できない( PAGE_HEADER/PAGE_FOOTERが同じ名前になる )ため、文字で識別できるようにしています
            string eventShortName = String.Format("{0}_EV", sectionId);
            // ヘッダー行文字列と検索
            CommonCsv.CsvItemRow aCsvItemRow = base.RepoData.CsvDic[csvId].CsvItem.SingleOrDefault(c => c.ItemId == string.Format("Col_{0}", csvColIndex));
            // The column is found by its generated ItemId, e.g. index 2 matches "Col_2", in
            // CsvDic[csvId] taken from the field. The caller has already checked the index against
            // csvColCount.
            reportRepository.EventBreakItem.AddEventBreakItemRow(pReportId, eventId, eventShortName, aCsvItemRow.CsvItemKey, aCsvItemRow.ItemId, Word.UserReportRemark, reportRepository.EventBreakItem.Count() + 1);
        }

        /// <summary>
        /// ReportRepositoryに初期値よりReportSection情報行を１行追加します.
        /// </summary>
        /// <param name="reportRepository">リポジトリ情報</param>
        /// <param name="pReportId">対象レポートID</param>
        /// <param name="sectionId">対象セクションID</param>
        private void AddReportSectionRow(ReportRepository reportRepository, string pReportId, string sectionId) {
            // Maps the section id to a partition; an id outside the seven known ones keeps None.
            SectionPartition sectionPartition = SectionPartition.None;
            if (sectionId == SECTION_ID_PAGE_HEADER) {
                sectionPartition = SectionPartition.PageHeader;
            } else if (sectionId == SECTION_ID_CONTROL_HEADER1 || sectionId == SECTION_ID_CONTROL_HEADER2) {
                sectionPartition = SectionPartition.ControlBreakHeader;
            } else if (sectionId == SECTION_ID_DETAILS) {
                sectionPartition = SectionPartition.Detail;
            } else if (sectionId == SECTION_ID_CONTROL_FOOTER1 || sectionId == SECTION_ID_CONTROL_FOOTER2) {
                sectionPartition = SectionPartition.ControlBreakFooter;
            } else if (sectionId == SECTION_ID_PAGE_FOOTER) {
                sectionPartition = SectionPartition.PageFooter;
            }

            // One ReportSection row is appended per section row that reaches here. Listing the
            // same section id twice therefore creates two rows with that id.
            reportRepository.ReportSection.AddReportSectionRow(
                pReportId,                                                             // ReportId
                sectionId,                                                             // SectionId
                sectionId,                                                             // SectionName
                sectionPartition,                                                      // SectionPartitionDefault
                Word.UserReportRemark,                                                 // Remark
                false,                                                                 // OverflowSheet…ReportSectionでの設定不能のため常にFalseとする
                true,                                                                  // SheetOutputFix…ReportSectionでの設定不能のため常にTrueとする
                reportRepository.ReportSection.Count() + 1
            );
        }

        /// <summary>
        /// ReportRepositoryに初期値よりReportItem情報行を１行追加します.
        /// </summary>
        /// <param name="reportRepository">リポジトリ情報</param>
        /// <param name="pReportId">対象レポートID</param>
        /// <param name="sectionId">セクションID</param>
        /// <param name="itemId">項目ID</param>
        private void AddReportItemRow(ReportRepository reportRepository, string pReportId, string sectionId, string itemId) {
            // Items are registered as left-aligned strings with zero length. ItemName repeats
            // ItemId because the sheet has no separate name column.
            reportRepository.ReportItem.AddReportItemRow(
                pReportId,                                                             // ReportId
                sectionId,                                                             // SectionId
                itemId,                                                                // ItemId
                itemId,                                                                // ItemName
                DataType.String,                                                       // ItemDataType
                0,                                                                     // ItemLength
                0,                                                                     // DecimalDigit
                string.Empty,                                                          // HeaderCaption
                0,                                                                     // HeaderLayout
                Alignment.Left,                                                        // Alignment
                OutputFormType.MultiLine,                                              // DefaultOutputFormType
                OutputFormEditType.MultiLine,                                          // DefaultOutputFormEditType
                string.Empty,                                                          // DefaultConstitutionalCharacter
                Word.UserReportRemark,                                                 // Remark
                reportRepository.ReportItem.Count() + 1
            );
        }

        /// <summary>
        /// ReportRepositoryに初期値よりExcelReportSection情報行を１行追加します.
        /// </summary>
        /// <param name="reportRepository">リポジトリ情報</param>
        /// <param name="pReportId">対象レポートID</param>
        /// <param name="sectionId">対象セクションID</param>
        /// <param name="oddRowRange">奇数ページ記入有効領域 ( Excel列番号/行番号 取得結果に基づく )</param>
        /// <param name="evenRowRange">偶数ページ記入有効領域 ( Excel列番号/行番号 取得結果に基づく )</param>
        private void AddExcelReportSectionRow(ReportRepository reportRepository, string pReportId, string sectionId, string oddRowRange, string evenRowRange) {
            // 奇数ページ用
            int startRowOdd = -1;
            // Both page ranges are split into start and end rows and columns. RowCount is taken
            // from the odd range only: odd rows 4 to 6 give 6 - 4 + 1 = 3.
            int endRowOdd = -1;
            int startColOdd = -1;
            int endColOdd = -1;
            ConvertExcelRange(oddRowRange, out startRowOdd, out endRowOdd, out startColOdd, out endColOdd);

            // 偶数ページ用
            int startRowEven = -1;
            int endRowEven = -1;
            int startColEven = -1;
            int endColEven = -1;
            ConvertExcelRange(evenRowRange, out startRowEven, out endRowEven, out startColEven, out endColEven);

            reportRepository.ExcelReportSection.AddExcelReportSectionRow(
                pReportId,                                                             // ReportId
                sectionId,                                                             // SectionId
                endRowOdd - startRowOdd + 1,                                           // RowCount
                startRowOdd,                                                           // StartRowOdd
                endRowOdd,                                                             // EndRowOdd
                startColOdd,                                                           // StartColumnOdd
                endColOdd,                                                             // EndColumnOdd
                startRowEven,                                                          // StartRowEven
                endRowEven,                                                            // EndRowEven
                startColEven,                                                          // StartColumnEven
                endColEven,                                                            // EndColumnEven
                Word.UserReportRemark,                                                 // Remark
                reportRepository.ExcelReportSection.Count() + 1
            );
        }

        /// <summary>
        /// ReportRepositoryに初期値よりExcelReportItem情報行を１行追加します.
        /// </summary>
        /// <param name="reportRepository">リポジトリ情報</param>
        /// <param name="pReportId">対象レポートID</param>
        /// <param name="sectionId">対象セクションID</param>
        /// <param name="itemId">対象項目ID</param>
        /// <param name="cellPosition">対象セル位置</param>
        private void AddExcelReportItemRow(ReportRepository reportRepository, string pReportId, string sectionId, string itemId, string cellPosition) {

            // The section row is matched on SectionId alone. SingleOrDefault throws
            // InvalidOperationException if two ExcelReportSection rows share that id.
            ReportRepository.ExcelReportSectionRow excelReportSection =
                    reportRepository.ExcelReportSection.SingleOrDefault(s => s.SectionId == sectionId);  // SectionId よりデータベースを検索
            // Both offsets stay 0 when no matching ExcelReportSection row is found.
            int relativeRowLocation = 0;
            int relativeColLocation = 0;

            // ExcelReportSection から位置関係値算出
            if (excelReportSection != null) {

                // 絶対位置 ( セル位置行/列 )
                int rowIndex = -1;
                int colIndex = -1;
                // Offsets are measured from the odd-page start only. A section starting at row 10,
                // column 2 with an item at row 12, column 5 gives offsets 2 and 3.
                ExcelUtil.ConvertToCellIndex(cellPosition, out colIndex, out rowIndex, false);

                // 相対位置 ( 絶対位置 - 対象範囲表記 ( 開始行/列 ) )
                relativeRowLocation = rowIndex - excelReportSection.StartRowOdd;
                relativeColLocation = colIndex - excelReportSection.StartColumnOdd;
            }

            // ExcelReportItem テーブル作成
            reportRepository.ExcelReportItem.AddExcelReportItemRow(
                pReportId,                                                             // ReportId
                sectionId,                                                             // SectionId
                itemId,                                                                // ItemId
                relativeRowLocation,                                                   // RelativeRowLocation
                relativeColLocation,                                                   // RelativeColumnLocation
                Word.UserReportRemark,                                                 // Remark
                reportRepository.ExcelReportItem.Count() + 1
            );
        }


        /// <summary>
        /// ReportRepositoryに初期値よりEventSummaryItem情報行を１行追加します.
        /// </summary>
        /// <param name="reportRepository">リポジトリ情報</param>
        /// <param name="pReportId">対象レポートID</param>
        /// <param name="sectionId">対象セクションID</param>
        /// <param name="csvColIndex">対象CSV列番号</param>
        private void AddEventSummaryItemRow(ReportRepository reportRepository, string pReportId, string sectionId, string csvColIndex) {
            // イベントID
            string eventId = (sectionId == SECTION_ID_PAGE_HEADER || sectionId == SECTION_ID_PAGE_FOOTER) ? EVENT_ID_PAGE : EVENT_ID_DETAIL;
            // EVENT_ID_PAGE の場合、EventShortNameは PAGEの系列を識別できない( PAGE_HEADER/PAGE_FOOTERが同じ名前になる )ため、文字で識別できるようにしています
            string eventShortName = String.Format("{0}_EV", sectionId);
            // ヘッダー行文字列と検索
            CommonCsv.CsvItemRow aCsvItemRow = base.RepoData.CsvDic[csvId].CsvItem.SingleOrDefault(c => c.ItemId == string.Format("Col_{0}", csvColIndex));

            // 項目が存在する場合にSummaryItemへ追記を行う
            if (aCsvItemRow != null) {
                // The column is matched on the raw text from column 6, so "2" finds Col_2. Text
                // that matches no column adds nothing and records no message here;
                // AddDataTransferRow reports it when the number is not a valid index.
                reportRepository.EventSummaryItem.AddEventSummaryItemRow(pReportId, eventId, eventShortName, aCsvItemRow.CsvItemKey, aCsvItemRow.ItemId, false, Word.UserReportRemark, reportRepository.EventSummaryItem.Count() + 1);
            }
        }

        /// <summary>
        /// ReportRepositoryに初期値よりDataTransfer情報行を１行追加します.
        /// </summary>
        /// <param name="reportRepository">リポジトリ情報</param>
        /// <param name="pReportId">対象レポートID</param>
        /// <param name="displayFlg">表示フラグ</param>
        /// <param name="sectionId">対象セクションID</param>
        /// <param name="itemId">対象項目ID</param>
        /// <param name="transferType">転送タイプ</param>
        /// <param name="csvColIndex">対象CSV列番号 ( 1～ )</param>
        /// <param name="pCsvId">対象CSV定義ID</param>
        /// <param name="paramId">対象パラメータID</param>
        /// <param name="fixedValue">固定値</param>
        /// <param name="rowNo">エラー検出時の行値</param>
        private void AddDataTransferRow(ReportRepository reportRepository, string pReportId, bool displayFlg, string sectionId, string itemId, TransferType transferType, string csvColIndex, string pCsvId, string paramId, string fixedValue, string rowNo) {
            // 転送タイプが
            // CSVカラム(2), SUMMARY(4) の場合のみ以下の操作を実施する
            //   csvColIndex ( Col列 ) を直接検索する（ 1起点 )
            //     検索に紐づくテーブル値(csvItemKeyなど)を DataTransferに挿入する
            string eventId = (sectionId == SECTION_ID_PAGE_HEADER || sectionId == SECTION_ID_PAGE_FOOTER) ? EVENT_ID_PAGE : EVENT_ID_DETAIL;

            // EVENT_ID_PAGE の場合、EventShortNameは PAGEの系列を識別できない( PAGE_HEADER/PAGE_FOOTERが同じ名前になる )ため、文字で識別できるようにしています
            string eventShortName = String.Format("{0}_EV", sectionId);

            // These three stay empty for Parameter and Fixed types, and whenever the CSV column
            // check fails.
            string csvItemKey = string.Empty;
            string csvItemId = string.Empty;
            string webURL = string.Empty;

            if (transferType == TransferType.CsvColumn || transferType == TransferType.Summary) {

                // intへパース
                int csvColNo = -1;
                // The value is parsed and checked against ColumnCount. An invalid value records a
                // column 6 error, but the transfer row is still added with empty CSV values.
                // csvColNoを検索、存在しない場合はエラー
                if (int.TryParse(csvColIndex, out csvColNo) && IsCsvColIndexValid(csvColNo)) {

                    // CSVItemTableの内容を検索
                    CommonCsv.CsvItemRow aCsvItemRow = RepoData.CsvDic[pCsvId].CsvItem.FirstOrDefault(c => c.ItemId == string.Format("Col_{0}", csvColNo));

                    // 検索された各項目を挿入
                    csvItemKey = csvId;
                    // The lookup uses CsvDic[pCsvId], while CsvItemKey takes the csvId field; the
                    // item handler passes the same value for both. The column's generated key goes
                    // into CsvItemId and its ItemId into WebURL.
                    csvItemId = aCsvItemRow.CsvItemKey;
                    webURL = aCsvItemRow.ItemId;
                } else {
                    ErrorList.Add(MessageManager.GetMessage("E92219", Word.CsvColumnNo, "6", rowNo));
                }
            }

            // 転送タイプがパラメータの場合、
            // パラメータの必須チェックのみ（子データ区分のparamIdを必須チェックする)
            if (transferType == TransferType.Parameter) {
                // ・必須( StringUtil.IsNullOrEmptyで何もない場合エラー項目名「対象パラメータID」)
                // ・半角英数アンダースコア 半角英字大文字 /[半]数字 なら OK
                // ・30バイト以内であること
                // ・禁止文字チェック
                if (!ValidateUtil.ValidateRequired(paramId) || !ValidateUtil.ValidateAllHankaku(paramId) || !ValidateUtil.ValidateMaxLength(paramId, 30, false) || !ValidateUtil.ValidateInvalidFilenameChars(paramId)) {
                    // Failing any of the four checks gives a single message for column 7. The
                    // DataTransfer row is still added below.
                    ErrorList.Add(MessageManager.GetMessage("E92219", Word.ParameterId, "7", rowNo));
                }
            }

            // 転送タイプが固定値の場合、
            // 固定値の値チェック(子データ区分のfixedValueを必須チェック)
            if (transferType == TransferType.Fixed) {
                // ・必須( StringUtil.IsNullOrEmptyで何もない場合エラー項目名「固定値」)
                // ・75バイト以内であること
                if (!ValidateUtil.ValidateRequired(fixedValue) || !ValidateUtil.ValidateMaxLength(fixedValue, 75, true)) {
                    // The fixed value must be present and within the 75 limit. A failure cites
                    // column 8, and the row is still added.
                    ErrorList.Add(MessageManager.GetMessage("E92219", Word.FixedValue, "8", rowNo));
                }
            }

            // The row is added even after the messages above. ParamId is carried only for
            // Parameter and FixedValue only for Fixed; otherwise they are empty or null.
            reportRepository.DataTransfer.AddDataTransferRow(
                pReportId,                                                             // ReportId
                eventId,                                                               // EventId
                eventShortName,                                                        // EventShortName
                itemId,                                                                // ItemId
                sectionId,                                                             // SectionId
                displayFlg,                                                            // DisplayFlg
                transferType,                                                          // TransferType
                csvItemKey,                                                            // CsvItemKey
                csvItemId,                                                             // CsvItemId
                0,                                                                     // CsvItemKeyNest
                webURL,                                                                // WebURL
                (transferType == TransferType.Parameter) ? paramId : string.Empty,    // ParamId
                (transferType == TransferType.Fixed) ? fixedValue : null,             // FixedValue
                string.Empty,                                                          // FormulaString
                null,                                                                  // Remark2
                ImageType.NoImage,                                                     // ImageType
                false,                                                                 // MasterCorrectionFlg
                Word.UserReportRemark,                                                 // Remark
                reportRepository.DataTransfer.Count() + 1
            );
        }

        /// <summary>
        /// CsvDicのCsvKeyジェネリック辞書の生成を行います.
        /// </summary>
        /// <param name="csvKey">キー</param>
        private CommonCsv GetCommonCsv(string csvKey) {
            // Get-or-create: a new id gets an empty CommonCsv, and the caller adds its Csv row.
            if (!RepoData.CsvDic.ContainsKey(csvKey)) {
                RepoData.CsvDic.Add(csvKey, new CommonCsv());
            }
            return RepoData.CsvDic[csvKey];
        }

        /// <summary>
        /// CommonCsvに初期値よりCSV行を１行追加します.
        /// </summary>
        /// <param name="commonCsv">Csv共通情報</param>
        private void AddDefaultCsvRow(CommonCsv commonCsv) {
            // Encoding, Delimiter and CaptionRow stay at these values when their rows are missing
            // or invalid. Quotation is never changed by this reader.
            commonCsv.Csv.AddCsvRow(
                string.Empty,                                                          // CsvId
                string.Empty,                                                          // CsvName
                Encoding.Sjis,                                                         // Encoding
                Delimiter.Comma,                                                       // Delimiter
                Quotation.Double,                                                      // Quotation
                false,                                                                 // CaptionRow
                Word.UserReportRemark,                                                 // Remark
                productVersion                                                         // CreatorVersion
            );
        }

        /// <summary>
        /// CommonCsvに初期値よりCSV項目行を１行追加します.
        /// </summary>
        /// <param name="commonCsv">CSV共通情報</param>
        /// <param name="pCsvId">対象CSV定義ID</param>
        private void AddCsvItemRow(CommonCsv commonCsv, string pCsvId) {
            // 追加する列の番号 ( 1起点 ) を取得する
            int colNo = commonCsv.CsvItem.Count + 1;

            // Each column gets a fresh GUID key, so keys differ on every read. The "Col_n" ItemId
            // is what break items, summaries and transfers search for.
            commonCsv.CsvItem.AddCsvItemRow(
                pCsvId,                                                                // CsvId
                Guid.NewGuid().ToString(),                                             // CsvItemKey
                string.Format("Col_{0}", colNo),                                       // ItemId
                string.Format("Column_{0}", colNo),                                    // CsvItemName
                DataType.String,                                                       // DataType
                colNo                                                                  // ItemOrder
            );
        }

        /// <summary>
        /// RepoDataのparamKeyジェネリック辞書パラメータIDの生成を行います.
        /// </summary>
        /// <param name="paramKey">キー</param>
        private CommonParameter GetCommonParameter(string paramKey) {
            // Get-or-create keyed by parameter id, so every item naming the same id adds to one
            // shared CommonParameter.
            if (!RepoData.ParameterDic.ContainsKey(paramKey)) {
                RepoData.ParameterDic.Add(paramKey, new CommonParameter());
            }
            return RepoData.ParameterDic[paramKey];
        }

        /// <summary>
        /// CommonParameter情報を追加します.
        /// </summary>
        /// <param name="commonParam">パラメータ共通情報</param>
        /// <param name="paramId">パラメータID</param>
        private void AddParameterRow(CommonParameter commonParam, string paramId) {
            // Parameters are registered as optional strings not linked to any CSV item. The order
            // number continues from this CommonParameter's own count.
            commonParam.Parameter.AddParameterRow(
                paramId,                                                               // ParamId
                paramId,                                                               // ParamName
                DataType.String,                                                       // DataType
                0,                                                                     // Length
                0,                                                                     // DecimalDigit
                false,                                                                 // RequiredFlg
                string.Empty,                                                          // RelatedCsvItemId
                Word.UserReportRemark,                                                 // Remark
                commonParam.Parameter.Count + 1,
                productVersion
            );
        }

        /// <summary>
        /// レポート作成設定ファイルから値の取得を行います.
        /// </summary>
        /// <param name="x">列位置</param>
        /// <param name="y">行位置</param>
        /// <returns>指定位置の値</returns>
        private string ReadValue(int x, int y) {
            // x is the sheet column and y the row, both counted from 0 as the row loop and the
            // column-0 headings use them. The cell value is returned as text.
            return Convert.ToString(configFileObject.Pos(x, y).Value);
        }

        /// <summary>
        /// Excel行範囲を変換します.
        /// </summary>
        /// <param name="range">変換元Excel行範囲</param>
        /// <param name="startRow">変換後Excel行範囲 ( 開始行 )</param>
        /// <param name="endRow">変換後Excel行範囲 ( 終了行 )</param>
        /// <param name="startCol">変換後Excel行範囲 ( 開始列 )</param>
        /// <param name="endCol">変換後Excel行範囲 ( 終了列 )</param>
        private void ConvertExcelRange(string range, out int startRow, out int endRow, out int startCol, out int endCol) {
            // Outputs start at -1 and are replaced by the two conversions. The range is split at
            // the first colon, so "B3:F7" gives "B3" and "F7". Callers validate with
            // IsCellRangeValid first, since without a colon IndexOf returns -1 and Substring
            // throws.
            startRow = -1;
            endRow = -1;
            startCol = -1;
            endCol = -1;

            // A1:B2などから開始場所と終了場所を抽出する。
            int index = range.IndexOf(":");
            string startStr = range.Substring(0, index);
            string endStr = range.Substring(index + 1);
            ExcelUtil.ConvertToCellIndex(startStr, out startCol, out startRow, false);
            ExcelUtil.ConvertToCellIndex(endStr, out endCol, out endRow, false);
        }

        /// <summary>
        /// セル位置の妥当性チェック を行います.
        /// </summary>
        /// <param name="value">対象セル位置</param>
        /// <param name="field">対象フィールド名</param>
        /// <param name="colPos">対象コンフィグ列</param>
        /// <param name="rowPos">対象コンフィグ行</param>
        private bool IsCellPositionValid(string value, string field, string colPos, string rowPos) {

            // 最初に数字が登場する位置(インデックス)を得る。
            int charIndex = value.IndexOfAny("0123456789".ToCharArray());
            // An index of -1 means there is no digit, and 0 means the value starts with one.
            // Either way there are no column letters, so the position is rejected.
            if (charIndex <= 0) {
                this.AddIsCellPositionValidError(value, field, colPos, rowPos);
                return false;
            }

            // 列記号部分を切り出して列アルファベット表記として妥当かチェック
            string alphabets = value.Substring(0, charIndex);
            // The whole prefix before the first digit must be letters, so "A$1" fails here. The
            // letters are upper-cased before conversion, making "c5" and "C5" the same cell.
            if (!Regex.IsMatch(alphabets, "^[a-zA-Z]+$")) {
                this.AddIsCellPositionValidError(value, field, colPos, rowPos);
                return false;
            }

            // 行記号部分を切り出し数値に変換できるかをチェック
            string rowPosValue = value.Substring(charIndex);
            int rowNo;
            // Everything from the first digit on must parse as an integer. "C12" splits into "C"
            // and 12, while "A1B" fails.
            if (!int.TryParse(rowPosValue, out rowNo)) {
                this.AddIsCellPositionValidError(value, field, colPos, rowPos);
                return false;
            }

            // 列記号部分を切り出して列番号に変換
            int colNo = ExcelUtil.ConvertToColIndex(alphabets.ToUpper(), false);

            // 列番号 > EXCEL_MAX_COLUMN or 行番号 > EXCEL_MAX_ROW であればエラー
            if (colNo > ExcelUtil.EXCEL_MAX_COLUMN || rowNo > ExcelUtil.EXCEL_MAX_ROW) {
                // The overflow flag makes the error the out-of-range message naming the value,
                // even when a config column and row were supplied.
                this.AddIsCellPositionValidError(value, field, colPos, rowPos, true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// セル位置の妥当性チェックエラーが発生した際のエラー処理を追加します.
        /// </summary>
        /// <param name="value">対象セル位置</param>
        /// <param name="field">対象フィールド名</param>
        /// <param name="colPos">対象コンフィグ列</param>
        /// <param name="rowPos">対象コンフィグ行</param>
        /// <param name="overFlowError">overFlowError</param>
        private void AddIsCellPositionValidError(string value, string field, string colPos, string rowPos, bool overFlowError = false) {

            // コンフィグ列( colPos ) / コンフィグ行( rowPos )の引数があった場合
            if (!overFlowError && !string.IsNullOrEmpty(colPos) && !string.IsNullOrEmpty(rowPos)) {

                // エラーメッセージ「E92219」レポート作成設定ファイルの「項目名」の「列数」列「行数」行目の入力エラーです。
                base.ErrorList.Add(MessageManager.GetMessage("E92219", field, colPos, rowPos));

            // それ以外の場合
            } else {

                // エラーメッセージ「E92217」レポート作成設定ファイルの「項目名」「セル位置」に不正な値[{1}]がセットされています。
                // エラーメッセージ「E92218」レポート作成設定ファイルの「項目名」「セル位置」に入力可能範囲外の値[{1}]がセットされています。
                base.ErrorList.Add(MessageManager.GetMessage(overFlowError ? "E92218" : "E92217", field, value));
            }
        }

        /// <summary>
        /// セル範囲の妥当性チェック を行います.
        /// </summary>
        /// <param name="value">対象セル位置</param>
        /// <param name="field">対象フィールド名</param>
        /// <param name="colPos">対象コンフィグ列</param>
        /// <param name="rowPos">対象コンフィグ行</param>
        private bool IsCellRangeValid(string value, string field, string colPos, string rowPos) {
            // A colon is required, and then each side must be a valid cell. The && stops at the
            // first bad side, so one call adds at most one message; "A1:B2:C3" fails because
            // "2:C3" is not a row number.
            bool isValid = true;

            int pos = value.IndexOf(":");

            // ":" が含まれない場合はエラー
            if (pos < 0) {

                // エラーメッセージ「E92219」レポート作成設定ファイルの「項目名」の「列数」列「行数」行目の入力エラーです。
                base.ErrorList.Add(MessageManager.GetMessage("E92219", field, colPos, rowPos));
                isValid = false;

            } else {
                string startStr = value.Substring(0, pos);
                string endStr = value.Substring(pos + 1);

                // セル位置を検査
                isValid = this.IsCellPositionValid(startStr, field, colPos, rowPos) &&
                          this.IsCellPositionValid(endStr, field, colPos, rowPos);
            }

            return isValid;
        }

        /// <summary>
        /// セクションIDの正当性確認を行います.
        /// </summary>
        /// <param name="sectionId">確認対象セクションID</param>
        /// <returns>strSectionId が正当かどうか ( 期待する値のいづれか )</returns>
        private bool IsSectionIdValid(string sectionId) {
            // Exact, case-sensitive match against the seven section ids, unlike the use and
            // display flags, which are upper-cased before comparison.
            return sectionId == SECTION_ID_PAGE_HEADER ||
                   sectionId == SECTION_ID_CONTROL_HEADER1 ||
                   sectionId == SECTION_ID_CONTROL_HEADER2 ||
                   sectionId == SECTION_ID_DETAILS ||
                   sectionId == SECTION_ID_CONTROL_FOOTER1 ||
                   sectionId == SECTION_ID_CONTROL_FOOTER2 ||
                   sectionId == SECTION_ID_PAGE_FOOTER;
        }

        /// <summary>
        /// セクションIDの正当性確認 / ReportRepositoryのReportSectionを参照します.
        /// </summary>
        /// <param name="reportRepository">リポジトリ情報</param>
        /// <param name="sectionId">確認対象セクションID</param>
        private bool IsSectionValidAndUsed(ReportRepository reportRepository, string sectionId) {
            // True only when the id is known and a single ReportSection row carries it.
            // SingleOrDefault throws InvalidOperationException if the same section was defined
            // twice.
            if (IsSectionIdValid(sectionId)) {
                return reportRepository.ReportSection.SingleOrDefault(rs => rs.SectionId == sectionId) != null;
            } else {
                return false;
            }
        }

        /// <summary>
        /// CSV列インデックスの正当性確認を行います.
        /// </summary>
        /// <param name="colIndex">対象列インデックス</param>
        private bool IsCsvColIndexValid(int colIndex) {
            // Valid indexes run from 1 to csvColCount inclusive: a count of 4 accepts 1 to 4 and
            // rejects 0 and 5.
            return colIndex > 0 && colIndex <= csvColCount;
        }

        #region 定数クラス

        /// <summary>
        /// 現在のコンフィグ定義セクション.
        /// </summary>
        private enum ConfigSection: int {

            /// <summary>基本項目セクション</summary>
            BasicInfo = 0,

            /// <summary>CSV定義セクション</summary>
            CsvDefinition = 1,

            /// <summary>Excelセクション定義セクション</summary>
            ExcelSectionDefinition = 2,

            /// <summary>Excel項目定義セクション</summary>
            ExcelItemDefinition = 3,
        }
        #endregion
    }
}
