/*
 * Command-line driver for the Excel reporting library. The first argument picks one of six
 * commands, and each command reads the remaining arguments by position. extract and put open a
 * workbook directly. config, customize-write and customize-read load a report creation config
 * through ReadCreateConfig, then print it, write a customization file from it, or apply one to it.
 * report does the report engine's job and turns the config plus a CSV into an output workbook.
 * ReadCreateConfig sets the process-wide ProjectConfigManager.ProjectPath before any config is
 * read, and ConfigFileObject chooses the .xls or .xlsx config object by file extension.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using GenericList.Common.Configuration;
using GenericList.Common.Consts.Enums;
using GenericList.Common.DataModel;
using GenericList.Common.Util;
using GenericList.Runtime.Listrante.Edit.Ex.ReportBuilder;
using GenericList.Runtime.Listrante.Model;
using GenericList.Runtime.Listrante.Model.Input;
using GenericList.Runtime.Reporting.Taltavio.DataExtractor;
using GenericList.Runtime.Reporting.Taltavio.Edit;
using GenericList.Runtime.Reporting.Taltavio.Edit.ReportBuilder;
using GenericList.Runtime.Reporting.Taltavio.UserReport;
using GenericList.Runtime.Reporting.Taltavio.UserReport.Create;
using GenericList.Runtime.Reporting.Taltavio.UserReport.Customize;

namespace Example {
    /// <summary>
    /// 帳票フレームワーク Excel 部の使用例（呼び出し側プログラムの役割だけを行う）
    /// </summary>
    public static class Program {
        public static int Main(string[] args) {
            try {
                // With no arguments the switch gets the empty string, which matches no case and
                // falls through to the usage message.
                switch (args.Length > 0 ? args[0] : "") {
                    case "extract": return Extract(args);
                    case "put": return Put(args);
                    case "config": return Config(args);
                    case "customize-write": return CustomizeWrite(args);
                    case "customize-read": return CustomizeRead(args);
                    case "report": return Report(args);
                }
            } catch (IndexOutOfRangeException) {
            } catch (Exception ex) {
                // Any failure other than IndexOutOfRangeException prints only its message and
                // exits with 1.
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
            // Reached for an unknown command and also after IndexOutOfRangeException. The
            // positional args[n] reads raise that exception when too few arguments are given, for
            // example "put book.xlsx A1" with no value, so a short argument list prints usage and
            // returns 2.
            Console.Error.WriteLine("usage: see README.md");
            return 2;
        }

        /// <summary>範囲の書式付き文字列を 1 行ずつタブ区切りで表示する</summary>
        private static int Extract(string[] args) {
            // args[1] is the workbook and args[2] and args[3] go straight to
            // GetFormattedDataAsList. An optional args[4] selects the sheet before reading.
            BaseExcelDataExtractor extractor = BaseExcelDataExtractor.OpenReadOnly(args[1]);
            try {
                if (args.Length > 4) {
                    extractor.ActiveSheetName = args[4];
                }
                foreach (List<string> row in extractor.GetFormattedDataAsList(args[2], args[3])) {
                    Console.WriteLine(string.Join("\t", row));
                }
            } finally {
                // Close runs in finally, so the workbook is released even when the sheet name or
                // range is rejected.
                extractor.Close();
            }
            return 0;
        }

        /// <summary>セルに値（数値として読めれば数値）を書き込んで保存する</summary>
        private static int Put(string[] args) {
            double number;
            // The value is stored as a double when it parses with the invariant culture, so "1.5"
            // and "1e3" become numbers while "1,5" stays text.
            object value = double.TryParse(args[3], NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : args[3];
            BaseExcelDataExtractor extractor = BaseExcelDataExtractor.Open(args[1]);
            extractor.SetData(args[2], value);
            extractor.Close(true);
            return 0;
        }
    
        /// <summary>作成設定を読み、リポジトリとエラーを表示する</summary>
        private static int Config(string[] args) {
            // args[1] is the project folder and args[2] the creation config. Errors collected
            // while reading are printed after the repository rather than thrown.
            CreateReportConfigReader reader = ReadCreateConfig(args[1], args[2]);
            PrintRepository(reader.RepoData, reader.ErrorList);
            return 0;
        }

        /// <summary>作成設定からカスタマイズ設定を書き出す</summary>
        private static int CustomizeWrite(string[] args) {
            CreateReportConfigReader reader = ReadCreateConfig(args[1], args[2]);
            // Only the first report repository and its first Basical row are used, and that report
            // ID names the output file.
            string reportId = reader.RepoData.ReportRepositoryList[0].Basical[0].ReportId;
            CustomReportConfigWriter writer = new CustomReportConfigWriter();
            writer.RepoData = reader.RepoData;
            // Unlike the readers, the writer's file object carries the report ID and the output
            // folder args[3].
            writer.FileObject = ConfigFileObject(".xlsx", reportId, args[3]);
            writer.Write();
            // The printed path is composed here, not returned by the writer. For report R01 and
            // folder out it prints out/R01_Config.xlsx with the platform's separator.
            Console.WriteLine(Path.Combine(args[3], reportId + "_Config.xlsx"));
            return 0;
        }

        /// <summary>作成設定にカスタマイズ設定を適用し、リポジトリとエラーを表示する</summary>
        private static int CustomizeRead(string[] args) {
            CreateReportConfigReader reader = ReadCreateConfig(args[1], args[2]);
            CustomReportConfigReader customReader = new CustomReportConfigReader();
            // The customization is applied to the same RepositoryData instance the creation reader
            // filled, so printing reader.RepoData afterwards shows the merged result.
            customReader.RepoData = reader.RepoData;
            customReader.FileObject = ConfigFileObject(args[3], null, null);
            customReader.Read();
            PrintRepository(reader.RepoData, reader.ErrorList.Concat(customReader.ErrorList));
            return 0;
        }

        /// <summary>
        /// 帳票エンジンの役割で、作成設定と CSV から帳票を出力する：
        /// 1 ページ目に PAGE_HEADER 帯（CSV 1 行目の値）、CSV 1 行ごとに DETAILS 帯、最後にサマリ値
        /// </summary>
        private static int Report(string[] args) {
            // Positional arguments are: 1 project folder, 2 creation config, 3 CSV data file, 4
            // output folder.
            CreateReportConfigReader reader = ReadCreateConfig(args[1], args[2]);
            RepositoryData data = reader.RepoData;
            // Options are found by value anywhere after the command; index 0 is the command, so a
            // result above 0 means found. A flag given as the last argument makes args[index + 1]
            // throw IndexOutOfRangeException, which Main reports as usage.
            int customizeIndex = Array.IndexOf(args, "--customize");
            if (customizeIndex > 0) {
                CustomReportConfigReader customReader = new CustomReportConfigReader();
                customReader.RepoData = data;
                customReader.FileObject = ConfigFileObject(args[customizeIndex + 1], null, null);
                customReader.Read();
            }
            ReportRepository repository = data.ReportRepositoryList[0];
            string reportId = repository.Basical[0].ReportId;
            // The first data source of the first repository selects the CSV definition, whose
            // settings control how the data file is parsed.
            DataTable table = ReadCsv(data.CsvDic[repository.DataSource[0].DataSourceId].Csv[0], args[3]);

            CommonData commonData = new CommonData();
            commonData.RepositoryData = data;
            // The folder args[4] is given both as the plain output directory and as the relative
            // path of a LocalStorage entry named Reports.
            commonData.InputData.ReportOutuptDir = args[4];
            commonData.InputData.AzReportOutuptDir = new AzureStorageInfo { AzureDirectoryType = AzureDirectoryType.LocalStorage, LocalStorageId = "Reports", RelativePath = args[4] };
            // A single print entry is added: PDF when --pdf appears anywhere in args, otherwise
            // Excel.
            commonData.InputData.PrintInfoList.Add(new PrintInfo { PrintDiv = args.Contains("--pdf") ? PrintDiv.PDF : PrintDiv.EX });
            int passwordsIndex = Array.IndexOf(args, "--pdf-passwords");
            if (passwordsIndex > 0) {
                // The two values after --pdf-passwords are the user password and the owner
                // password, in that order.
                commonData.InputData.ExPdfInfo = new ExPdfInfo { UserPassword = args[passwordsIndex + 1], OwnerPassword = args[passwordsIndex + 2] };
            }
            // The whole CSV table becomes the data of the event whose ID is DETAIL. First throws
            // if the config has no such event.
            DataInfo detail = new DataInfo { ReportId = reportId, ReportEvent = repository.ReportEvent.First(e => e.EventId == "DETAIL") };
            commonData.DataObjectContainer.Add(detail, new DataObject(table));

            // The template extension is compared in lower case. Exactly .xls gives the XLS file
            // object, and any other extension gives XLSX.
            BaseExcelReportFileObject fileObject = Path.GetExtension(repository.ExcelBasical[0].TemplateFileName).ToLower() == ".xls" ?
                (BaseExcelReportFileObject)new XlsReportFileObject() : new XlsxReportFileObject();
            fileObject.CommonData = commonData;
            fileObject.Open();
            // Starts true, so Close in finally is told an error occurred unless every step through
            // Terminate completed.
            bool editErrorOccurred = true;
            try {
                ExcelReportBuilder builder = new ExcelReportBuilder();
                builder.CommonData = commonData;
                builder.FileObject = fileObject;
                builder.ReportId = reportId;
                builder.Init();
                // The builder is initialised before its Context is set, and the first page is
                // added with IsFirstEvent on.
                builder.Context.IsFirstEvent = true;
                builder.AddNewPage();

                // Maps each summary item registered by PutBand to its 1-based CSV column. The
                // amounts are computed only after all detail rows are written.
                Dictionary<EventSummaryInfo, int> summaries = new Dictionary<EventSummaryInfo, int>();
                ReportRepository.ExcelReportSectionRow header = repository.ExcelReportSection.FirstOrDefault(s => s.SectionId == "PAGE_HEADER");
                if (header != null) {
                    builder.Context.IsPageEvent = true;
                    // One is subtracted from the section's start column and row, so a header
                    // starting at column 2, row 3 is placed at (1, 2).
                    builder.SetActivePosition(header.StartColumnOdd - 1, header.StartRowOdd - 1);
                    builder.CopyTemplate(header.SectionId);
                    // The header takes its values from the first CSV row. With no data rows,
                    // Rows[0] throws IndexOutOfRangeException; the file is closed as failed and
                    // Main prints usage.
                    PutBand(builder, data, repository, header.SectionId, table.Rows[0], summaries);
                    builder.Context.IsPageEvent = false;
                }
                builder.MoveDetailStartPosition();
                foreach (DataRow row in table.Rows) {
                    builder.AddNewRow("DETAILS");
                    PutBand(builder, data, repository, "DETAILS", row, summaries);
                }
                foreach (KeyValuePair<EventSummaryInfo, int> summary in summaries) {
                    // The cells are strings, so each summary column is parsed as decimal with the
                    // invariant culture and summed over all rows; "10" and "2.5" give 12.5. A
                    // non-numeric cell throws and leaves editErrorOccurred true.
                    summary.Key.Amount = table.Rows.Cast<DataRow>().Sum(r => decimal.Parse((string)r[summary.Value - 1], CultureInfo.InvariantCulture));
                    builder.PutLastSummaryValue(summary.Key);
                }
                builder.Terminate();
                editErrorOccurred = false;
            } finally {
                fileObject.Close(editErrorOccurred);
            }
            // FilePath2 is printed when set, otherwise FilePath.
            Console.WriteLine(fileObject.FilePath2 ?? fileObject.FilePath);
            return 0;
        }

        /// <summary>帯の項目に値を出力し、サマリ項目は位置を登録する</summary>
        private static void PutBand(ExcelReportBuilder builder, RepositoryData data, ReportRepository repository, string sectionId, DataRow row, Dictionary<EventSummaryInfo, int> summaries) {
            // Only this section's transfers with DisplayFlg set are handled. The None, Parameter
            // and Formula types match no case and write nothing.
            foreach (ReportRepository.DataTransferRow transfer in repository.DataTransfer.Where(t => t.SectionId == sectionId && t.DisplayFlg)) {
                switch (transfer.TransferType) {
                    case TransferType.Fixed:
                        builder.PutValue(sectionId, transfer.ItemId, transfer.FixedValue);
                        break;
                    case TransferType.CsvColumn:
                        // CsvColumn returns a 1-based item order, so column 1 reads row[0].
                        builder.PutValue(sectionId, transfer.ItemId, row[CsvColumn(data, transfer) - 1]);
                        break;
                    case TransferType.Summary:
                        EventSummaryInfo summary = new EventSummaryInfo { ItemId = transfer.ItemId };
                        builder.RegistSummaryPosition(sectionId, transfer.ItemId, summary);
                        // A summary item writes no value yet. Its position and column are kept so
                        // Report can put the total after the last row.
                        summaries.Add(summary, CsvColumn(data, transfer));
                        break;
                }
            }
        }

        /// <summary>CSV 定義（文字コード、区切り文字、見出し行）に従って CSV を読む</summary>
        private static DataTable ReadCsv(CommonCsv.CsvRow csv, string path) {
            // The definition's Encoding value indexes the code-page array: Sjis (0) takes the
            // first entry, Utf8 (1) the second and Unicode (2) the third. Any other value throws.
            string[] lines = File.ReadAllLines(path, System.Text.Encoding.GetEncoding(new[] { 932, 65001, 1200 }[(int)csv.Encoding]));
            DataTable table = new DataTable();
            // With CaptionRow set, the first line is dropped. Zero-length lines are skipped, but
            // lines holding only whitespace are kept.
            foreach (string line in lines.Skip(csv.CaptionRow ? 1 : 0).Where(l => l.Length > 0)) {
                // The Tab delimiter splits on tabs, and every other value splits on commas.
                string[] values = line.Split(csv.Delimiter == Delimiter.Tab ? '\t' : ',');
                // Columns grow to the widest line seen so far, so each Rows.Add has room. Cells a
                // shorter line doesn't fill stay DBNull, and every value is stored as a string.
                while (table.Columns.Count < values.Length) {
                    table.Columns.Add();
                }
                table.Rows.Add(values);
            }
            return table;
        }

        /// <summary>作成設定を読む</summary>
        internal static CreateReportConfigReader ReadCreateConfig(string projectDir, string configPath) {
            // Sets a process-wide static before reading, so later lookups in this process resolve
            // against this project folder.
            ProjectConfigManager.ProjectPath = projectDir;
            CreateReportConfigReader reader = new CreateReportConfigReader();
            reader.FileObject = ConfigFileObject(configPath, null, null);
            reader.Read();
            return reader;
        }

        /// <summary>拡張子に合わせた設定ファイルオブジェクトを作る</summary>
        private static BaseExcelConfigFileObject ConfigFileObject(string configPath, string reportId, string outputDir) {
            BaseExcelConfigFileObject fileObject = Path.GetExtension(configPath).ToLower() == ".xls" ?
                (BaseExcelConfigFileObject)new XlsConfigFileObject() : new XlsxConfigFileObject();
            // Readers pass a null report ID and output folder; only the customization writer
            // supplies them.
            fileObject.UserReportInfo = new UserReportInfo { ReportId = reportId, OutputDir = outputDir };
            fileObject.UserReportInfo.UploadTemplatePath[UserReportInfo.CONFIG] = configPath;
            return fileObject;
        }

        /// <summary>データ転送の CSV 列番号（1 から）</summary>
        internal static int CsvColumn(RepositoryData data, ReportRepository.DataTransferRow transfer) {
            // The transfer's CsvItemKey selects the CSV definition, and its CsvItemId is matched
            // against the item keys. A missing definition throws KeyNotFoundException, a missing
            // item throws InvalidOperationException, and with duplicate keys the first item wins.
            return data.CsvDic[transfer.CsvItemKey].CsvItem.First(c => c.CsvItemKey == transfer.CsvItemId).ItemOrder;
        }

        private static void PrintRepository(RepositoryData data, IEnumerable<string> errors) {
            foreach (ReportRepository repository in data.ReportRepositoryList) {
                // Only the first Excel basical row is printed. Its detail start column and row are
                // shown plus one, while section coordinates are shown as stored.
                ReportRepository.ExcelBasicalRow basical = repository.ExcelBasical[0];
                Console.WriteLine("report {0}: template {1} sheet {2}, detail start {3}{4}", repository.Basical[0].ReportId,
                    basical.TemplateFileName, basical.TemplateSheet, ExcelUtil.ConvertToColString(basical.DetailStartColumn + 1), basical.DetailStartRow + 1);
                foreach (ReportRepository.ExcelReportSectionRow section in repository.ExcelReportSection) {
                    Console.WriteLine("section {0}: odd {1}{2}:{3}{4} even {5}{6}:{7}{8}", section.SectionId,
                        ExcelUtil.ConvertToColString(section.StartColumnOdd), section.StartRowOdd, ExcelUtil.ConvertToColString(section.EndColumnOdd), section.EndRowOdd,
                        ExcelUtil.ConvertToColString(section.StartColumnEven), section.StartRowEven, ExcelUtil.ConvertToColString(section.EndColumnEven), section.EndRowEven);
                }
                foreach (ReportRepository.ExcelReportItemRow item in repository.ExcelReportItem) {
                    Console.WriteLine("item {0}.{1}: row +{2} column +{3}", item.SectionId, item.ItemId, item.RelativeRow, item.RelativeColumn);
                }
                foreach (ReportRepository.DataTransferRow transfer in repository.DataTransfer) {
                    // A transfer without a CSV item shows FixedValue, or ParamId when that is
                    // null; other transfers show their resolved column number.
                    Console.WriteLine("transfer {0}.{1}: {2} {3} display {4}", transfer.SectionId, transfer.ItemId, transfer.TransferType,
                        string.IsNullOrEmpty(transfer.CsvItemId) ? transfer.FixedValue ?? transfer.ParamId : "column " + CsvColumn(data, transfer), transfer.DisplayFlg);
                }
                foreach (ReportRepository.ReportDetailEventRow detailEvent in repository.ReportDetailEvent) {
                    Console.WriteLine("event {0}.{1}: print {2}", detailEvent.SectionId, detailEvent.DetailEventId, detailEvent.PrintControlType);
                }
            }
            // The errors are printed once, after all repositories.
            foreach (string error in errors) {
                Console.WriteLine("error: " + error);
            }
        }
    }
}
