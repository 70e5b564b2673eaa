/*
 * Checks the report config readers and writer end to end. A working creation workbook is built
 * from rows, sometimes with one cell overwritten, and read by CreateReportConfigReader into a
 * RepositoryData. Dump flattens that data to one text line for comparison with Built. The
 * customize tests pass the repository to CustomReportConfigWriter, edit the written workbook with
 * NPOI, and read it back with CustomReportConfigReader onto a freshly read repository. FileObject
 * sets the static ProjectConfigManager.ProjectPath before every reader or writer is built, and
 * errors are compared by their six-character codes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using GenericList.Common.Configuration;
using GenericList.Common.Consts.Enums;
using GenericList.Common.DataModel;
using GenericList.Common.Resources;
using GenericList.Runtime.Listrante.Model.Input;
using GenericList.Runtime.Reporting.Taltavio.UserReport;
using GenericList.Runtime.Reporting.Taltavio.UserReport.Create;
using GenericList.Runtime.Reporting.Taltavio.UserReport.Customize;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Tests {
    /// <summary>
    /// Sharing the Settings collection keeps these tests from running in parallel with other tests
    /// in it that also set ProjectConfigManager.ProjectPath.
    /// </summary>
    [Collection("Settings")]
    public class UserReportTests {
        // The working creation config; the theories below change one cell of it.
        private static List<object[]> CreateRows() {
            // Theories address cells by index in this list and by column. In section rows, column
            // 3 is the odd range, 4 the even range, 5 the break columns, 6 print control and 7
            // page control. In item rows, column 1 is the display flag, 2 the section, 3 the item
            // id, 4 the cell, 5 the transfer type, 6 the CSV column and 8 the fixed value.
            return new List<object[]> {
                new object[] { Word.BasicInformation }, // 0
                new object[] { null, Word.ReportId, "SALES" },
                new object[] { null, Word.ReportName, "売上一覧表" },
                new object[] { null, Word.TemplateFileName, "Sales.xlsx" },
                new object[] { null, Word.TemplateSheetName, "Sheet1" },
                new object[] { null, Word.TaltavioReportDetailStartCell, "A4" }, // 5
                new object[] { Word.CsvDefinition },
                new object[] { null, Word.CsvId, "SALESCSV" },
                new object[] { null, Word.ColumnCount, 4 },
                new object[] { Word.TaltavioReportSection },
                new object[] { null, Word.UseColumnName }, // 10
                new object[] { null, "YES", "PAGE_HEADER", "A1:D2", "A1:D2", null, 1, 0 },
                new object[] { null, "YES", "DETAILS", "A4:D4", "A5:D5", null, 1, 0 },
                new object[] { Word.TaltavioReportItem },
                new object[] { null, Word.DisplayColumnName },
                new object[] { null, "YES", "PAGE_HEADER", "TITLE", "A1", 1, null, null, "売上一覧" }, // 15
                new object[] { null, "YES", "PAGE_HEADER", "TOTAL", "D1", 4, 4 },
                new object[] { null, "YES", "DETAILS", "NAME", "A4", 2, 2 },
                new object[] { null, "YES", "DETAILS", "AMOUNT", "D4", 2, 4 },
            };
        }

        /// <summary>
        /// A row of -1 leaves the config as it is. Otherwise one cell is replaced by a string, so
        /// numeric cells such as the column count become text. For example, (4, 2, "Sheet2")
        /// renames the template sheet. The workbook is written under the sheet name "Report
        /// Creator", and CreateReaderWithoutSheet shows the E92214 error when the name differs.
        /// </summary>
        internal static string CreateConfig(string ext, int row = -1, int col = 0, string value = null) {
            List<object[]> rows = CreateRows();
            if (row >= 0) {
                object[] cells = rows[row];
                // Math.Max keeps longer rows whole and pads shorter ones with nulls, so a column
                // past the end of a row can still be set.
                Array.Resize(ref cells, Math.Max(cells.Length, col + 1));
                cells[col] = value;
                rows[row] = cells;
            }
            return TestFiles.Book(Path.Combine(TestFiles.NewDir(), "config" + ext), "Report Creator", rows.ToArray());
        }

        /// <summary>
        /// CallerFilePath fills file with this source file's path at compile time. The two
        /// GetDirectoryName calls climb from tests/UserReportTests.cs to the folder above tests,
        /// and "project" is joined to that.
        /// </summary>
        private static string ProjectDir([CallerFilePath] string file = "") {
            return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(file)), "project");
        }

        // As example/Program.cs joins them.
        private static BaseExcelConfigFileObject FileObject(string path, string reportId = null, string outputDir = null) {
            ProjectConfigManager.ProjectPath = ProjectDir();
            // The match is exact and case-sensitive: only ".xls" gets the xls object, and every
            // other extension, including the bare ".xlsx" used by WriteCustomize, gets the xlsx
            // one.
            BaseExcelConfigFileObject fileObject = Path.GetExtension(path) == ".xls" ?
                (BaseExcelConfigFileObject)new XlsConfigFileObject() : new XlsxConfigFileObject();
            fileObject.UserReportInfo = new UserReportInfo { ReportId = reportId, OutputDir = outputDir };
            fileObject.UserReportInfo.UploadTemplatePath[UserReportInfo.CONFIG] = path;
            return fileObject;
        }

        internal static CreateReportConfigReader Read(string path) {
            CreateReportConfigReader reader = new CreateReportConfigReader { FileObject = FileObject(path) };
            reader.Read();
            return reader;
        }

        private static string WriteCustomize(RepositoryData data, string outputDir) {
            // The file object holds only an extension, because the writer writes into outputDir.
            // The returned path expects the file to be named after the report id "SALES" given
            // here.
            new CustomReportConfigWriter { RepoData = data, FileObject = FileObject(".xlsx", "SALES", outputDir) }.Write();
            return Path.Combine(outputDir, "SALES_Config.xlsx");
        }

        private static List<string> ReadCustomize(RepositoryData data, string path) {
            // The reader applies the workbook's changes onto the repositories already in data and
            // returns its error list.
            CustomReportConfigReader reader = new CustomReportConfigReader { RepoData = data, FileObject = FileObject(path) };
            reader.Read();
            return reader.ErrorList;
        }

        /// <summary>
        /// The stream is closed once the workbook is loaded into memory, which lets a test later
        /// overwrite the same file.
        /// </summary>
        private static IWorkbook OpenBook(string path) {
            using (FileStream stream = File.OpenRead(path)) {
                return new XSSFWorkbook(stream);
            }
        }

        /// <summary>
        /// Each message loses its first character and keeps the next six, which hold the code as
        /// the expected strings show. A message shorter than seven characters would throw.
        /// </summary>
        private static string Codes(IEnumerable<string> errors) {
            return string.Join(",", errors.Select(e => e.Substring(1, 6)));
        }

        // The repository the working config gives, as Dump shows it.
        private const string Built = "PAGE_HEADER 1,1:4,2 1,1:4,2 h2; DETAILS 1,4:4,4 1,5:4,5 h1; PAGE_HEADER.TITLE +0,+0; PAGE_HEADER.TOTAL +0,+3; "
            + "DETAILS.NAME +0,+0; DETAILS.AMOUNT +0,+3; TITLE Fixed True; TOTAL Summary True; NAME CsvColumn True; AMOUNT CsvColumn True; "
            + "PAGE_HEADER_EV Always; DETAILS_EV Always";

        /// <summary>
        /// Sections are printed as 1-based column,row pairs for the odd range and then the even
        /// range, followed by the height. For example, "A4:D4" becomes 1,4:4,4 h1 and "A1:D2" gives
        /// h2. Items are printed as row and column offsets from their section's odd start, so
        /// AMOUNT at D4 in a section starting at A4 is +0,+3.
        /// </summary>
        private static string Dump(RepositoryData data) {
            ReportRepository r = data.ReportRepositoryList[0];
            return string.Join("; ", r.ExcelReportSection.Select(s => string.Format("{0} {1},{2}:{3},{4} {5},{6}:{7},{8} h{9}", s.SectionId,
                    s.StartColumnOdd, s.StartRowOdd, s.EndColumnOdd, s.EndRowOdd, s.StartColumnEven, s.StartRowEven, s.EndColumnEven, s.EndRowEven, s.Height))
                .Concat(r.ExcelReportItem.Select(i => string.Format("{0}.{1} +{2},+{3}", i.SectionId, i.ItemId, i.RelativeRow, i.RelativeColumn)))
                .Concat(r.DataTransfer.Select(t => string.Format("{0} {1} {2}", t.ItemId, t.TransferType, t.DisplayFlg)))
                .Concat(r.ReportDetailEvent.Select(e => string.Format("{0} {1}", e.DetailEventId, e.PrintControlType))));
        }

        /// <summary>
        /// The same rows are run through both workbook formats.
        /// </summary>
        [Theory]
        [InlineData(".xlsx")]
        [InlineData(".xls")]
        public void CreateReaderBuildsRepository(string ext) {
            CreateReportConfigReader reader = Read(CreateConfig(ext));
            Assert.Empty(reader.ErrorList);
            ReportRepository r = Assert.Single(reader.RepoData.ReportRepositoryList);
            ReportRepository.ExcelBasicalRow basical = r.ExcelBasical[0];
            // The detail start cell "A4" comes out as zero-based column 0 and row 3, unlike the
            // 1-based section coordinates.
            Assert.Equal("SALES 売上一覧表 Sales.xlsx Sheet1 0,3", string.Join(" ", r.Basical[0].ReportId, r.Basical[0].ReportName,
                basical.TemplateFileName, basical.TemplateSheet, basical.DetailStartColumn + "," + basical.DetailStartRow));
            Assert.Equal(Built, Dump(reader.RepoData));
            Assert.Equal("売上一覧", r.DataTransfer[0].FixedValue);
            CommonCsv csv = reader.RepoData.CsvDic["SALESCSV"];
            // Transfers follow the item rows. After the fixed TITLE, TOTAL, NAME and AMOUNT map to
            // CSV items with orders 4, 2 and 4, taken from their CSV column cells.
            Assert.Equal(new[] { 4, 2, 4 }, r.DataTransfer.Skip(1).Select(t => csv.CsvItem.Single(c => c.CsvItemKey == t.CsvItemId).ItemOrder));
            // TOTAL is a Summary transfer, so its CSV column 4 gives the only summary item.
            Assert.Equal("Col_4", r.EventSummaryItem.Single().CsvItemId);
            Assert.Equal("SALESCSV", r.DataSource.Single().DataSourceId);
        }

        [Fact]
        public void CustomizeWriterWritesSheetPerRepository() {
            RepositoryData data = Read(CreateConfig(".xlsx")).RepoData;
            // The second repository differs only in its template sheet, so the writer makes a
            // second sheet named after it.
            data.ReportRepositoryList.Add(Read(CreateConfig(".xlsx", 4, 2, "Sheet2")).RepoData.ReportRepositoryList[0]);
            IWorkbook book = OpenBook(WriteCustomize(data, TestFiles.NewDir()));
            Assert.Equal(new[] { "Sheet1_Config", "Sheet2_Config" }, Enumerable.Range(0, book.NumberOfSheets).Select(book.GetSheetName));
            foreach (ISheet sheet in new[] { book.GetSheetAt(0), book.GetSheetAt(1) }) {
                // A missing row or cell reads as "", so blank rows compare as "||||".
                Func<int, string> row = y => string.Join("|", Enumerable.Range(0, 5).Select(x => sheet.GetRow(y)?.GetCell(x)?.ToString() ?? ""));
                // The section, item and event headings sit at rows 0, 5 and 12.
                Assert.Equal(new[] { Word.TaltavioReportSection, Word.TaltavioReportItem, Word.TaltavioDetailEvent },
                    new[] { 0, 5, 12 }.Select(y => sheet.GetRow(y).GetCell(0).StringCellValue));
                // The flags come back as "Yes" even though the input was "YES". Only DETAILS_EV is
                // listed under detail events, followed by a blank row.
                Assert.Equal(new[] {
                    "|PAGE_HEADER|A1:D2|A1:D2|", "|DETAILS|A4:D4|A5:D5|", "||||",
                    "|Yes|PAGE_HEADER|TITLE|A1", "|Yes|PAGE_HEADER|TOTAL|D1", "|Yes|DETAILS|NAME|A4", "|Yes|DETAILS|AMOUNT|D4", "||||",
                    "|Yes|DETAILS|DETAIL|DETAILS_EV", "||||" }, new[] { 2, 3, 4, 7, 8, 9, 10, 11, 14, 15 }.Select(row));
            }
        }

        [Fact]
        public void CustomizeWriterShowsAnItemWithoutTransferAsHidden() {
            // Transfer type "9" is rejected, so AMOUNT keeps its item but loses its transfer, and
            // the writer marks it "No".
            IWorkbook book = OpenBook(WriteCustomize(Read(CreateConfig(".xlsx", 18, 5, "9")).RepoData, TestFiles.NewDir()));
            Assert.Equal("|No|DETAILS|AMOUNT|D4", string.Join("|", Enumerable.Range(0, 5).Select(x => book.GetSheetAt(0).GetRow(10).GetCell(x)?.ToString() ?? "")));
        }

        [Fact]
        public void CustomizeReaderAppliesChangesAndRoundTrips() {
            string config = CreateConfig(".xlsx");
            string path = WriteCustomize(Read(config).RepoData, TestFiles.NewDir());

            // The customize reader changes the repository it is given, so each pass reads the
            // creation config afresh.
            RepositoryData data = Read(config).RepoData;
            Assert.Empty(ReadCustomize(data, path));
            Assert.Equal(Built, Dump(data));

            IWorkbook book = OpenBook(path);
            ISheet sheet = book.GetSheet("Sheet1_Config");
            sheet.GetRow(3).GetCell(2).SetCellValue("A4:D5"); // DETAILS odd range
            sheet.GetRow(10).GetCell(4).SetCellValue("C5"); // AMOUNT position
            sheet.GetRow(9).GetCell(1).SetCellValue("No"); // NAME display flag
            sheet.GetRow(14).GetCell(1).SetCellValue("No"); // DETAILS event
            using (FileStream stream = File.Create(path)) {
                book.Write(stream);
            }
            data = Read(config).RepoData;
            Assert.Empty(ReadCustomize(data, path));
            // A4:D5 gives the odd range 1,4:4,5 and height 2. C5 moves AMOUNT to +1,+2 from A4.
            // The "No" flags turn NAME's display off and set the DETAILS event to None.
            Assert.Equal(Built.Replace("DETAILS 1,4:4,4 1,5:4,5 h1", "DETAILS 1,4:4,5 1,5:4,5 h2").Replace("AMOUNT +0,+3", "AMOUNT +1,+2")
                .Replace("NAME CsvColumn True", "NAME CsvColumn False").Replace("DETAILS_EV Always", "DETAILS_EV None"), Dump(data));
        }

        // Reads the config with one cell changed: error codes, and how far it got (0,0,0 after an abort).
        private static ReportRepository Check(int row, int col, string value, string codes, int sections, int items, int transfers) {
            // A section or item rejected by the reader is missing from the counts, and a rejected
            // transfer lowers the transfer count.
            CreateReportConfigReader reader = Read(CreateConfig(".xlsx", row, col, value));
            Assert.Equal(codes, Codes(reader.ErrorList));
            ReportRepository r = reader.RepoData.ReportRepositoryList[0];
            Assert.Equal(new[] { sections, items, transfers }, new[] { r.ExcelReportSection.Count, r.ExcelReportItem.Count, r.DataTransfer.Count });
            return r;
        }

        // Required, half-width, length (Shift_JIS bytes for names and values), file-name characters.
        [Theory]
        [InlineData(1, 2, "", 1, "E92216", 0, 0, 0)]
        [InlineData(1, 2, "ＳＡＬＥＳ", 1, "E92207", 0, 0, 0)]
        [InlineData(1, 2, "A", 31, "E92231", 0, 0, 0)]
        [InlineData(1, 2, "A", 30, "", 2, 4, 4)]
        [InlineData(1, 2, "SA:LES", 1, "E92232", 0, 0, 0)]
        [InlineData(2, 2, "売", 46, "E92231", 2, 4, 4)]
        [InlineData(2, 2, "売", 45, "", 2, 4, 4)]
        [InlineData(3, 2, "", 1, "E92216", 2, 4, 4)]
        [InlineData(4, 2, "シ", 31, "E92231", 2, 4, 4)]
        [InlineData(7, 2, "", 1, "E92216", 0, 0, 0)]
        [InlineData(7, 2, "SALES/CSV", 1, "E92232", 0, 0, 0)]
        [InlineData(8, 2, "0", 1, "E92216", 0, 0, 0)]
        [InlineData(8, 2, "x", 1, "E92216", 0, 0, 0)]
        [InlineData(17, 3, "ＮＡＭＥ", 1, "E92219", 2, 3, 4)] // item id: the item is left out, its transfer kept
        [InlineData(15, 8, "", 1, "E92219", 2, 4, 4)] // fixed value: 75 bytes
        [InlineData(15, 8, "売", 38, "E92219", 2, 4, 4)]
        [InlineData(15, 8, "売", 37, "", 2, 4, 4)]
        [InlineData(15, 5, "3", 1, "E92219", 2, 4, 4)] // parameter without its id
        public void CreateReaderFieldChecks(int row, int col, string value, int repeat, string codes, int sections, int items, int transfers) {
            // Repeating a value builds long inputs on both sides of a length limit. For example,
            // 30 copies of "A" pass as the report id and 31 give E92231. Errors in the report id,
            // CSV id or column count abort the read, while errors in the name, template or sheet
            // let it go on.
            Check(row, col, string.Concat(Enumerable.Repeat(value, repeat)), codes, sections, items, transfers);
        }

        [Theory]
        [InlineData(5, 2, "4A", "E92217", 2, 4, 4)] // detail start cell: continue
        [InlineData(5, 2, "XFE1", "E92218", 2, 4, 4)]
        [InlineData(5, 2, "A1048577", "E92218", 2, 4, 4)]
        [InlineData(11, 3, "A1:XFE2", "E92218", 0, 0, 0)] // section ranges: abort
        [InlineData(12, 3, "A4D4", "E92219", 1, 0, 0)]
        [InlineData(12, 4, "A5:5", "E92219", 1, 0, 0)]
        [InlineData(18, 4, "D", "E92219", 2, 3, 4)] // item cell: the item is left out
        [InlineData(18, 4, "D-4", "E92219", 2, 3, 4)]
        [InlineData(18, 4, "D4X", "E92219", 2, 3, 4)]
        [InlineData(18, 4, "XFE4", "E92218", 2, 3, 4)]
        public void CreateReaderCellPositions(int row, int col, string value, string codes, int sections, int items, int transfers) {
            // A bad detail start cell is reported and the read continues. A bad section range
            // stops the section list, so a broken DETAILS leaves only PAGE_HEADER. XFE lies past
            // Excel's last column XFD, and row 1048577 past its last row, which gives E92218.
            Check(row, col, value, codes, sections, items, transfers);
        }

        [Theory]
        [InlineData(12, 6, "2", 4)] // print control
        [InlineData(12, 7, "3", 4)] // page control
        [InlineData(18, 5, "5", 3)] // transfer type: Formula is not accepted
        [InlineData(18, 5, "9", 3)]
        public void CreateReaderEnumNumbers(int row, int col, string value, int transfers) {
            // Out-of-range print or page control numbers still leave both detail events. An
            // unaccepted transfer type drops that item's transfer.
            Assert.Equal(2, Check(row, col, value, "E92219", 2, 4, transfers).ReportDetailEvent.Count);
        }

        [Theory]
        [InlineData(18, 6, "5", "E92219", "AMOUNT", 0)] // CSV column of an item, a summary
        [InlineData(16, 6, "5", "E92219", "TOTAL", 0)]
        [InlineData(18, 6, "04", "", "", 0)] // a column number written with a leading zero
        [InlineData(8, 2, "3", "E92219,E92219", "TOTAL,AMOUNT", 0)] // column count 3: column 4 of TOTAL and AMOUNT
        [InlineData(12, 5, "1,5", "E92219", "", 1)] // break columns
        [InlineData(12, 5, "1,,3", "E92219", "", 2)]
        public void CreateReaderCsvColumns(int row, int col, string value, string codes, string unmapped, int breaks) {
            // A CSV column above the column count of 4 is reported, and the transfer is kept with
            // an empty CsvItemId. An unmapped TOTAL also removes the summary item. "04" is read as
            // 4. In the break list, the out-of-range 5 or the empty entry is reported and the
            // valid columns are kept.
            ReportRepository r = Check(row, col, value, codes, 2, 4, 4);
            Assert.Equal(unmapped, string.Join(",", r.DataTransfer.Skip(1).Where(t => t.CsvItemId == "").Select(t => t.ItemId)));
            Assert.Equal(unmapped.Contains("TOTAL") ? 0 : 1, r.EventSummaryItem.Count);
            Assert.Equal(breaks, r.EventBreakItem.Count);
        }

        [Theory]
        [InlineData(12, 2, "DETAIL", "E92219,E92219,E92219", 2, 2)] // not one of the seven: its items rejected
        [InlineData(12, 1, "NO", "E92219,E92219", 1, 2)] // section not used
        [InlineData(17, 2, "PAGE_FOOTER", "E92219", 2, 3)] // section not defined before the item
        [InlineData(12, 1, "MAYBE", "E92219", 2, 4)] // use flag
        [InlineData(17, 1, "MAYBE", "E92219", 2, 4)] // display flag
        public void CreateReaderSectionIds(int row, int col, string value, string codes, int sections, int items) {
            // Every case keeps all four transfers, even when an item or section is rejected.
            Check(row, col, value, codes, sections, items, 4);
        }

        [Fact]
        public void CreateReaderWithoutSheet() {
            // The same rows written under "Sheet1" miss the "Report Creator" sheet, so nothing is
            // read beyond E92214.
            string path = TestFiles.Book(Path.Combine(TestFiles.NewDir(), "config.xlsx"), "Sheet1", CreateRows().ToArray());
            CreateReportConfigReader reader = Read(path);
            Assert.Equal("E92214", Codes(reader.ErrorList));
            Assert.Empty(reader.RepoData.ReportRepositoryList);
        }

        [Fact]
        public void CustomizeReaderChecks() {
            RepositoryData data = Read(CreateConfig(".xlsx")).RepoData;
            // The row comments give the codes expected from each row, in reading order, and which
            // values are still applied.
            string path = TestFiles.Book(Path.Combine(TestFiles.NewDir(), "custom.xlsx"), "Sheet1_Config",
                new object[] { Word.TaltavioReportSection },
                new object[] { null, Word.SectionId },
                new object[] { null, "PAGE_HEADER", "A1D2", "B1:C3" }, // E92219; even range applied
                new object[] { null, "DETAILS", "", "A5:XFE5" }, // E92221, E92218
                new object[] { null, "PAGE_FOOTER", "A1:A1", "A1:A1" }, // E92220
                new object[] { Word.TaltavioReportItem },
                new object[] { null, Word.DisplayColumnName },
                new object[] { null, "No", "DETAILS", "NAME", "" }, // flag applied; E92219
                new object[] { null, "Maybe", "DETAILS", "AMOUNT", "D4X" }, // E92219, E92219
                new object[] { null, "Yes", "DETAILS", "PRICE", "B4" }, // E92222
                new object[] { Word.TaltavioDetailEvent },
                new object[] { null, Word.DisplayColumnName },
                new object[] { null, "No", "PAGE_HEADER", "DETAIL", "PAGE_HEADER_EV" }, // E92223: its event is PAGE
                new object[] { null, "Maybe", "DETAILS", "DETAIL", "DETAILS_EV" }); // E92219
            // Codes arrive in row order, each row adding its own errors before the next row is
            // read.
            Assert.Equal("E92219,E92221,E92218,E92220,E92219,E92219,E92219,E92222,E92223,E92219", Codes(ReadCustomize(data, path)));
            // Heights left out.
            Assert.Equal(Regex.Replace(Built.Replace("1,1:4,2 1,1:4,2", "1,1:4,2 2,1:3,3").Replace("NAME CsvColumn True", "NAME CsvColumn False"), " h[0-9]", ""),
                Regex.Replace(Dump(data), " h-?[0-9]+", ""));

            // The customize sheet is looked up by the template sheet name plus "_Config", so
            // renaming the template leaves no sheet to read and gives E92214.
            data.ReportRepositoryList[0].ExcelBasical[0].TemplateSheet = "Other";
            Assert.Equal("E92214", Codes(ReadCustomize(data, path)));
        }
    }
}
