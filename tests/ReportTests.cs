/*
 * Drives the Excel report builder and its file objects end to end, for both .xls and .xlsx
 * templates. Each test writes a template with Template, builds the input with NewData, opens a
 * file object with Open and, where it writes cells, gets a builder from Start. Finish then ends
 * the builder, closes the file and reloads the output with NPOI so its cells, fills, pictures and
 * sheet order can be asserted. Code checks errors by the bracketed code at the start of the
 * exception message. Several tests set static settings (project path, server folders, runtime
 * culture), and those that change a server setting or the culture reset it in finally.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using GenericList.Common.Configuration;
using GenericList.Common.Configuration.Server;
using GenericList.Common.Consts;
using GenericList.Common.Consts.Enums;
using GenericList.Common.Culture;
using GenericList.Common.DataModel;
using GenericList.Common.Util;
using GenericList.Runtime.Listrante.Edit.Ex.ReportBuilder;
using GenericList.Runtime.Listrante.Model;
using GenericList.Runtime.Listrante.Model.Input;
using GenericList.Runtime.Reporting.Taltavio.Edit;
using GenericList.Runtime.Reporting.Taltavio.Edit.ReportBuilder;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Tests {
    /// <summary>
    /// xUnit never runs tests of one named collection in parallel; that matters here because
    /// ProjectConfigManager.ProjectPath and other static settings are changed per test.
    /// </summary>
    [Collection("Settings")]
    public class ReportTests {
        /// <summary>
        /// Fills of the odd and even DETAILS template rows; comparing a written row's fill with
        /// these shows which band row was copied there.
        /// </summary>
        private static readonly short Odd = IndexedColors.LightYellow.Index, Even = IndexedColors.LightGreen.Index;

        /// <summary>Template: sheet "Sheet1", C1 = label, rows 4/5 (DETAILS odd/even) filled, C4 "odd", C5 "even".</summary>
        private static void Template(string path, string label) {
            // Creates the layout folder, including nested culture and customer folders, because
            // File.Create fails when the folder is missing.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // ".xlsx" does not end with ".xls", so only the old format gets an HSSF workbook.
            IWorkbook book = path.EndsWith(".xls") ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            ISheet sheet = book.CreateSheet("Sheet1");
            // C1 carries the label; TemplateLookupOrder reads it back from the output to tell
            // which template was opened.
            sheet.CreateRow(0).CreateCell(2).SetCellValue(label);
            // Zero-based rows 3 and 4 are sheet rows 4 and 5: row 3 gets Odd and row 4 gets Even.
            for (int y = 3; y <= 4; y++) {
                // A new style per row keeps the two rows from sharing one fill.
                ICellStyle style = book.CreateCellStyle();
                style.FillForegroundColor = y == 3 ? Odd : Even;
                style.FillPattern = FillPattern.SolidForeground;
                IRow row = sheet.CreateRow(y);
                // Columns A to D make the band four columns wide, which the column-bound checks in
                // IndexesItemsAndBandsOutOfBoundsAreRefused depend on.
                for (int x = 0; x < 4; x++) {
                    row.CreateCell(x).CellStyle = style;
                }
                // C4 and C5 hold "odd" and "even", so the band text shows in the output where each
                // row came from.
                row.GetCell(2).SetCellValue(y == 3 ? "odd" : "even");
            }
            using (FileStream stream = File.Create(path)) {
                book.Write(stream);
            }
        }

        /// <summary>The creation config read as the example does, a project with Layout/Sales{ext}, an output folder and three CSV rows.</summary>
        private static CommonData NewData(string ext, string project = null) {
            // The repository is built by UserReportTests with "Sales" plus ext as the template
            // name, which Open later reads from ExcelBasical.
            RepositoryData repo = UserReportTests.Read(UserReportTests.CreateConfig(".xlsx", 3, 2, "Sales" + ext)).RepoData;
            // With a given project its existing templates are used untouched; otherwise a fresh
            // folder gets one template labelled "Label".
            if (project == null) {
                project = TestFiles.NewDir();
                Template(Path.Combine(project, PJPath.PROJECT_SERVER_LAYOUT, "Sales" + ext), "Label");
            }
            // A static setting shared by every test in the process.
            ProjectConfigManager.ProjectPath = project;
            CommonData data = new CommonData { RepositoryData = repo };
            data.InputData.RequestId = "R01";
            // A fresh output folder per call, so the default name R01SALES never meets a file from
            // another test; a second open with the same name fails with E50001.
            data.InputData.ReportOutuptDir = TestFiles.NewDir();
            // One EX entry by default; the PDF test replaces the list.
            data.InputData.PrintInfoList.Add(new PrintInfo { PrintDiv = PrintDiv.EX });
            DataTable table = new DataTable();
            // Four unnamed columns; tests read index 1 as the name and index 3 as the amount,
            // whose sum is 100 + 250 + 50 = 400.
            table.Columns.Add(); table.Columns.Add(); table.Columns.Add(); table.Columns.Add();
            table.Rows.Add("1", "Apple", "a", "100");
            table.Rows.Add("2", "Pear", "b", "250");
            table.Rows.Add("3", "Plum", "c", "50");
            ReportRepository r = repo.ReportRepositoryList[0];
            // The table is registered for report SALES under the repository's DETAIL event.
            data.DataObjectContainer.Add(new DataInfo { ReportId = "SALES", ReportEvent = r.ReportEvent.First(e => e.EventId == "DETAIL") }, new DataObject(table));
            return data;
        }

        /// <summary>As the example: the file object by the template's extension, opened.</summary>
        private static BaseExcelReportFileObject Open(CommonData data) {
            // The extension test is case-insensitive, so "Sales.XLS" would also get the .xls file
            // object.
            string template = data.RepositoryData.ReportRepositoryList[0].ExcelBasical[0].TemplateFileName;
            BaseExcelReportFileObject file = Path.GetExtension(template).ToLower() == ".xls" ?
                (BaseExcelReportFileObject)new XlsReportFileObject() : new XlsxReportFileObject();
            // CommonData is assigned before Open.
            file.CommonData = data;
            file.Open();
            return file;
        }

        /// <summary>As the example: the builder joined to the file object, on its first page.</summary>
        private static ExcelReportBuilder Start(BaseExcelReportFileObject file) {
            // Init is called before Context is touched.
            ExcelReportBuilder b = new ExcelReportBuilder { CommonData = file.CommonData, FileObject = file, ReportId = "SALES" };
            b.Init();
            // The first-event flag is set before the first page is added.
            b.Context.IsFirstEvent = true;
            b.AddNewPage();
            return b;
        }

        /// <summary>
        /// Terminate runs before Close, and the written file is then reopened from FilePath so
        /// assertions see what reached disk.
        /// </summary>
        private static IWorkbook Finish(ExcelReportBuilder b, BaseExcelReportFileObject file) {
            b.Terminate();
            file.Close(false);
            return Load(file.FilePath);
        }

        /// <summary>
        /// WorkbookFactory detects .xls or .xlsx from the stream contents.
        /// </summary>
        private static IWorkbook Load(string path) {
            using (FileStream stream = File.OpenRead(path)) {
                return WorkbookFactory.Create(stream);
            }
        }

        /// <summary>
        /// Missing rows or cells read as "" so blank cells can be asserted without a null check;
        /// DataFormatter gives the cell's shown text, e.g. "100" for a number.
        /// </summary>
        private static string Text(ISheet sheet, int x, int y) {
            IRow row = sheet.GetRow(y);
            return row == null || row.GetCell(x) == null ? "" : new DataFormatter().FormatCellValue(row.GetCell(x));
        }

        /// <summary>
        /// Reads the fill of column A; only called on rows a band was copied to, since a missing
        /// row or cell would throw.
        /// </summary>
        private static short Fill(ISheet sheet, int y) {
            return sheet.GetRow(y).GetCell(0).CellStyle.FillForegroundColor;
        }

        /// <summary>
        /// ThrowsAny also accepts derived exception types; the message must begin with the code in
        /// brackets, e.g. "[E50209]".
        /// </summary>
        private static void Code(string code, Action call) {
            Assert.StartsWith("[" + code + "]", Assert.ThrowsAny<Exception>(call).Message);
        }

        [Theory]
        [InlineData(".xlsx")]
        [InlineData(".xls")]
        public void ReportWritesHeaderBandsValuesAndTotal(string ext) {
            CommonData data = NewData(ext);
            ReportRepository repo = data.RepositoryData.ReportRepositoryList[0];
            DataTable table = data.DataObjectContainer.GetDataObject(data.DataObjectContainer.DataInfoList[0]).Table;
            BaseExcelReportFileObject file = Open(data);
            ExcelReportBuilder b = Start(file);
            // Section start columns and rows are one-based, hence the minus one for the zero-based
            // active position.
            ReportRepository.ExcelReportSectionRow header = repo.ExcelReportSection.First(s => s.SectionId == "PAGE_HEADER");
            b.Context.IsPageEvent = true;
            b.SetActivePosition(header.StartColumnOdd - 1, header.StartRowOdd - 1);
            b.CopyTemplate("PAGE_HEADER");
            // The title comes from the TITLE entry's fixed value in the data transfer settings.
            b.PutValue("PAGE_HEADER", "TITLE", repo.DataTransfer.First(t => t.ItemId == "TITLE").FixedValue);
            EventSummaryInfo total = new EventSummaryInfo { ItemId = "TOTAL" };
            // Only the position of TOTAL is recorded here; the amount is set after the details and
            // PutLastSummaryValue writes 400 into D1, row 0 column 3.
            b.RegistSummaryPosition("PAGE_HEADER", "TOTAL", total);
            b.Context.IsPageEvent = false;
            // Details start at zero-based row 3, as the asserts below show.
            b.MoveDetailStartPosition();
            foreach (DataRow row in table.Rows) {
                // Each DETAILS row takes the next band: Apple on row 3 odd, Pear on row 4 even,
                // Plum on row 5 odd.
                b.AddNewRow("DETAILS");
                b.PutValue("DETAILS", "NAME", row[1]);
                b.PutValue("DETAILS", "AMOUNT", row[3]);
            }
            total.Amount = 400m;
            b.PutLastSummaryValue(total);
            IWorkbook book = Finish(b, file);

            // The default name is RequestId plus ReportId plus the template extension: "R01" +
            // "SALES" + ".xlsx".
            Assert.Equal(Path.Combine(data.InputData.ReportOutuptDir, "R01SALES" + ext), file.FilePath);
            Assert.Equal(1, book.NumberOfSheets); // the '@'-padded template copy is gone
            ISheet sheet = book.GetSheet("Sheet1");
            Assert.Equal(repo.DataTransfer.First(t => t.ItemId == "TITLE").FixedValue, Text(sheet, 0, 0));
            Assert.Equal("Label", Text(sheet, 2, 0));
            Assert.Equal(400d, sheet.GetRow(0).GetCell(3).NumericCellValue);
            // Column A holds the name, C the band text copied from the template and D the amount.
            Assert.Equal("Apple odd 100|Pear even 250|Plum odd 50",
                string.Join("|", new[] { 3, 4, 5 }.Select(y => Text(sheet, 0, y) + " " + Text(sheet, 2, y) + " " + Text(sheet, 3, y))));
            Assert.Equal(new[] { Odd, Even, Odd }, new[] { 3, 4, 5 }.Select(y => Fill(sheet, y)));
            Assert.Equal(5, sheet.LastRowNum); // no escape rows below the bands
        }

        [Fact]
        public void PagesAreNamedValidatedSelectedAndMoved() {
            BaseExcelReportFileObject file = Open(NewData(".xlsx"));
            ExcelReportBuilder b = Start(file);
            // Renaming the current page turns the first page into "Main".
            b.ActivePageName = "Main";
            // Without a name the new page is named from the first page's name and the page number,
            // here "Main (2)".
            b.AddNewPage();
            Assert.Equal(ReportBuilderUtil.AddPageNumberToSheetName("Main", 2), b.ActivePageName);
            b.AddNewPage("Custom");
            Assert.Equal("Custom", b.ActivePageName);
            // A colon is refused, 32 characters exceeds Excel's 31-character sheet name limit, and
            // an existing name is a duplicate; after each failure the name stays "Custom".
            Code("E50206", () => b.ActivePageName = "a:b");
            Code("E50207", () => b.ActivePageName = new string('x', 32));
            Code("E50208", () => b.ActivePageName = "Main");
            Assert.Equal("Custom", b.ActivePageName);

            // SetActivePage takes a one-based number, so 2 is "Main (2)" and both 0 and 4 are out
            // of range with three pages, while GetPageIndex below is zero-based.
            b.SetActivePage(2);
            Assert.Equal("Main (2)", b.ActivePageName);
            b.SetActivePage("Main");
            Assert.Equal("Main", b.ActivePageName);
            b.PutValue(0, 0, "first");
            Code("E50219", () => b.SetActivePage(0));
            Code("E50219", () => b.SetActivePage(4));
            Code("E50220", () => b.SetActivePage("Sheet1".PadRight(31, '@'))); // the template copy is no page
            Code("E50220", () => b.SetActivePage("none"));

            Assert.Equal(2, b.GetPageIndex("Custom"));
            Assert.Equal(-1, b.GetPageIndex("none"));
            // Moving "Custom" to index 0 gives the final order Custom, Main, Main (2), with no
            // template copy left.
            b.MovePage("Custom", 0);
            Assert.Equal(0, b.GetPageIndex("Custom"));
            IWorkbook book = Finish(b, file);
            Assert.Equal("Custom,Main,Main (2)", string.Join(",", Enumerable.Range(0, book.NumberOfSheets).Select(i => book.GetSheetName(i))));
            Assert.Equal("first", Text(book.GetSheet("Main"), 0, 0));
            // Each sheet ends before row 10, so nothing is left far below the written cells.
            Assert.All(Enumerable.Range(0, 3), i => Assert.True(book.GetSheetAt(i).LastRowNum < 10));
        }

        [Fact]
        public void BandsAlternateAndRestartOddOnSectionChange() {
            BaseExcelReportFileObject file = Open(NewData(".xlsx"));
            ExcelReportBuilder b = Start(file);
            b.MoveDetailStartPosition();
            b.AddNewRow("DETAILS");     // row 3
            b.AddNewRow("DETAILS");     // row 4
            // The two-row PAGE_HEADER section breaks the DETAILS run.
            b.AddNewRow("PAGE_HEADER"); // rows 5-6
            b.AddNewRow("DETAILS");     // row 7: odd again
            b.AddNewRow("DETAILS");     // row 8
            ISheet sheet = Finish(b, file).GetSheetAt(0);
            // Row 5 holds the header's C1 text, and the first DETAILS row after the header is odd
            // again rather than continuing the alternation.
            Assert.Equal("odd|even|Label|odd|even", string.Join("|", new[] { 3, 4, 5, 7, 8 }.Select(y => Text(sheet, 2, y))));
            // Row 5 is left out because the header rows have no fill set.
            Assert.Equal(new[] { Odd, Even, Odd, Even }, new[] { 3, 4, 7, 8 }.Select(y => Fill(sheet, y)));
        }

        [Fact]
        public void PageEndGoesBelowTheBandsFromTheirLeftmostColumn() {
            BaseExcelReportFileObject file = Open(NewData(".xlsx"));
            ExcelReportBuilder b = Start(file);
            // Positions are (column, row) and zero-based, so (2, 3) is C4.
            b.SetActivePosition(2, 3);
            b.CopyTemplate("DETAILS"); // C4:F4
            b.AddPageEnd("DETAILS");   // C5:F5
            ISheet sheet = Finish(b, file).GetSheetAt(0);
            // The band starts two columns to the right of the template, so the template's C text
            // lands in column E, on row 4 from the copy and row 5 from the page end.
            Assert.Equal("odd|even", Text(sheet, 4, 3) + "|" + Text(sheet, 4, 4));
        }

        [Fact]
        public void CopyTemplateRestoresValuesAlreadyInTheBand() {
            BaseExcelReportFileObject file = Open(NewData(".xlsx"));
            ExcelReportBuilder b = Start(file);
            b.MoveDetailStartPosition();
            // A value put into C4 before the band is copied there.
            b.PutValue(2, 3, "kept");
            // By default the copy puts back values already in the band, so "kept" survives while
            // the fill still turns odd.
            b.AddNewRow("DETAILS");
            b.PutValue(2, 4, "lost");
            b.SetActivePosition(0, 4);
            // With restoreValue false the template's "even" replaces the "lost" written in C5.
            b.CopyTemplate("DETAILS", restoreValue: false);
            ISheet sheet = Finish(b, file).GetSheetAt(0);
            Assert.Equal("kept", Text(sheet, 2, 3));
            Assert.Equal(Odd, Fill(sheet, 3));
            Assert.Equal("even", Text(sheet, 2, 4));
        }

        [Fact]
        public void ImagesFitTheCellOrKeepTheirSize() {
            CommonData data = NewData(".xlsx");
            string dir = TestFiles.NewDir();
            // A 200 by 40 pixel picture, wider than one cell.
            using (Bitmap bitmap = new Bitmap(200, 40)) {
                bitmap.Save(Path.Combine(dir, "logo.png"));
            }
            BaseExcelReportFileObject file = Open(data);
            ExcelReportBuilder b = Start(file);
            data.InputData.ImageDir = dir;
            // Fitting to the cell anchors the picture from B2 to C3 with zero end offsets, exactly
            // one cell.
            b.PutImage(1, 1, "logo.png", true);
            data.InputData.ImageDir = null;
            // The image folder falls back to the settings when the input gives none.
            ServerLibConfig.Common.ImageDir = dir; // the settings' folder when the input gives none
            try {
                b.PutImage(1, 10, "logo.png", false);
                // A missing image file raises E30014.
                Code("E30014", () => b.PutImage(1, 20, "missing.png", true));
            } finally {
                ServerLibConfig.Common.ImageDir = string.Empty;
            }
            ISheet sheet = Finish(b, file).GetSheetAt(0);
            // Anchors are sorted by top row so the fitted picture comes first.
            IClientAnchor[] anchors = ((XSSFDrawing)sheet.DrawingPatriarch).GetShapes().OfType<XSSFPicture>()
                .Select(p => (IClientAnchor)p.GetAnchor()).OrderBy(a => a.Row1).ToArray();
            Assert.Equal(2, anchors.Length);
            Assert.Equal("1,1 2,2 0,0", string.Format("{0},{1} {2},{3} {4},{5}", anchors[0].Col1, anchors[0].Row1, anchors[0].Col2, anchors[0].Row2, anchors[0].Dx2, anchors[0].Dy2));
            Assert.Equal("1,10", anchors[1].Col1 + "," + anchors[1].Row1);
            // At its own size the picture reaches past column D or row 12 from B11.
            Assert.True(anchors[1].Col2 >= 3 && anchors[1].Row2 >= 11, "own size spans several cells");
        }

        [Fact]
        public void LastSummaryIsFormattedOrFallsBackToTheAmount() {
            CommonData data = NewData(".xlsx");
            ReportRepository.ReportItemRow item = data.RepositoryData.ReportRepositoryList[0].ReportItem.First(i => i.ItemId == "TOTAL");
            BaseExcelReportFileObject file = Open(data);
            ExcelReportBuilder b = Start(file);
            EventSummaryInfo sum = new EventSummaryInfo { ItemId = "TOTAL", Amount = 1234m };
            // The format is set before each registration, and the asserts show each position keeps
            // the format it was registered with.
            item.FormatString = "#,##0";
            b.SetActivePosition(0, 0);
            b.RegistSummaryPosition("PAGE_HEADER", "TOTAL", sum); // D1
            // D11 is registered under "X"; the number is then written as plain 1234 rather than
            // formatted text.
            item.FormatString = "X";                              // not a decimal format
            b.SetActivePosition(0, 10);
            b.RegistSummaryPosition("PAGE_HEADER", "TOTAL", sum); // D11
            b.AddNewPage();
            // The summary is written back on the first page although the second page is active.
            b.PutLastSummaryValue(sum);
            // PutValue after it still writes to the second page, so writing the summary does not
            // change the active page.
            b.PutValue(0, 0, "second"); // back on the current page
            IWorkbook book = Finish(b, file);
            ISheet first = book.GetSheetAt(0);
            Assert.Equal("1,234", first.GetRow(0).GetCell(3).StringCellValue);
            Assert.Equal(1234d, first.GetRow(10).GetCell(3).NumericCellValue);
            Assert.Equal("", Text(first, 0, 0));
            Assert.Equal("second", Text(book.GetSheetAt(1), 0, 0));
        }

        [Theory]
        [InlineData(".xlsx", ExcelUtil.EXCEL_MAX_COLUMN, 1040000)]
        [InlineData(".xls", 256, 60000)]
        public void IndexesItemsAndBandsOutOfBoundsAreRefused(string ext, int maxCol, int escapeRow) {
            CommonData data = NewData(ext);
            BaseExcelReportFileObject file = Open(data);
            ExcelReportBuilder b = Start(file);
            // Columns below 0 or at maxCol and rows at the escape row are out of bounds; maxCol -
            // 1 and escapeRow - 1 are the last usable cell.
            Code("E50209", () => b.PutValue(-1, 0, "x"));
            Code("E50209", () => b.PutValue(maxCol, 0, "x"));
            Code("E50209", () => b.PutValue(0, escapeRow, "x"));
            Code("E50209", () => b.SetActivePosition(0, -1));
            b.PutValue(maxCol - 1, escapeRow - 1, "edge");

            // E50204 covers an unknown item and an item asked for in a section it does not belong
            // to.
            Code("E50204", () => b.PutValue("DETAILS", "NOPE", "x"));
            Code("E50204", () => b.PutValue("PAGE_HEADER", "NAME", "x"));
            data.RepositoryData.ReportRepositoryList[0].ExcelReportItem.First(i => i.ItemId == "NAME").RelativeRow = -5;
            b.SetActivePosition(0, 3);
            // A relative row of -5 from row 3 points to row -2, which gives E50205.
            Code("E50205", () => b.PutValue("DETAILS", "NAME", "x"));

            b.SetActivePosition(0, escapeRow - 1);
            b.CopyTemplate("DETAILS");                             // one row: still fits
            // The two-row header starting on escapeRow - 1 would end on the escape row itself.
            Code("E50203", () => b.CopyTemplate("PAGE_HEADER"));   // two rows: reaches the escape rows
            b.SetActivePosition(maxCol - 4, 0);
            b.CopyTemplate("DETAILS");                             // four columns: ends on the last
            b.SetActivePosition(maxCol - 3, 0);
            // Starting at maxCol - 3, the four-column band would end on maxCol, one past the last
            // column.
            Code("E50202", () => b.CopyTemplate("DETAILS"));
            file.Close(true);
        }

        /// <summary>Opens and closes the template only; returns C1 of the output.</summary>
        private static string OpenedLabel(string project, string key, string exCulture) {
            // The test's own project folder is passed so its several templates are kept.
            CommonData data = NewData(".xlsx", project);
            data.InputData.UserCustomizeKey = key;
            // Any non-null culture, even "", turns on the per-language layout lookup.
            data.InputData.UseEachLangExLayout = exCulture != null;
            data.InputData.ExLayoutCulture = exCulture;
            BaseExcelReportFileObject file = Open(data);
            file.Close();
            return Text(Load(file.FilePath).GetSheetAt(0), 2, 0);
        }

        [Theory]
        [InlineData(null, null, "plain")]
        [InlineData("K1", null, "custom")]
        [InlineData("K2", null, "plain")]          // a key without a customer folder
        [InlineData("K2", "ja-JP", "plain")]
        [InlineData(null, "ja-JP", "ja")]
        [InlineData(null, "en-US", "en-sub")]      // "<culture>/<name>_<culture>.xlsx"
        [InlineData(null, "", "en-sub")]           // runtime culture when the input gives none
        [InlineData(null, "fr-FR", "plain")]
        [InlineData("K1", "ja-JP", "custom-ja")]
        public void TemplateLookupOrder(string key, string exCulture, string expected) {
            string project = TestFiles.NewDir();
            string layout = Path.Combine(project, PJPath.PROJECT_SERVER_LAYOUT);
            // Customer layouts sit under the report id and the customize key.
            string custom = Path.Combine(project, PJPath.PROJECT_SERVER_CUSTOM_LAYOUT, "SALES", "K1");
            Template(Path.Combine(layout, "Sales.xlsx"), "plain");
            Template(Path.Combine(layout, "Sales_ja-JP.xlsx"), "ja");
            Template(Path.Combine(layout, "en-US", "Sales_en-US.xlsx"), "en-sub");
            Template(Path.Combine(custom, "Sales.xlsx"), "custom");
            Template(Path.Combine(custom, "Sales_ja-JP.xlsx"), "custom-ja");
            // "" in the cases below means this runtime culture, en-US, found only in the culture
            // subfolder.
            LbCultureInfo.RuntimeCulture = "en-US";
            try {
                Assert.Equal(expected, OpenedLabel(project, key, exCulture));
            } finally {
                // The runtime culture is reset even when the assertion fails, since later tests
                // share it.
                LbCultureInfo.RuntimeCulture = string.Empty;
            }
        }

        [Fact]
        public void OutputNamingAndOpenErrors() {
            CommonData data = NewData(".xlsx");
            string output = data.InputData.ReportOutuptDir;
            // The first open and close creates R01SALES.xlsx; a second open with the same name
            // fails with E50001.
            Open(data).Close();
            Assert.True(File.Exists(Path.Combine(output, "R01SALES.xlsx")));
            Code("E50001", () => Open(data));
            // A given file name replaces the default, and the template extension is added.
            data.InputData.ReportFileName = "Monthly";
            BaseExcelReportFileObject file = Open(data);
            file.Close();
            Assert.Equal(Path.Combine(output, "Monthly.xlsx"), file.FilePath);
            data.InputData.ReportFileName = Path.Combine("sub", "Monthly");
            // A name holding a folder separator is refused, as is a customize key with "..".
            Assert.Throws<ArgumentException>(() => Open(data));

            data.InputData.ReportFileName = "Settings";
            // Without an input output folder the settings folder is used.
            data.InputData.ReportOutuptDir = null;
            ServerLibConfig.Common.ReportOutputDir = TestFiles.NewDir();
            try {
                file = Open(data);
                file.Close();
                Assert.Equal(Path.Combine(ServerLibConfig.Common.ReportOutputDir, "Settings.xlsx"), file.FilePath);
            } finally {
                ServerLibConfig.Common.ReportOutputDir = string.Empty;
            }

            data.InputData.ReportOutuptDir = output;
            data.InputData.ReportFileName = "Other";
            data.InputData.UserCustomizeKey = Path.Combine("..", "K1");
            Assert.Throws<ArgumentException>(() => Open(data));
            data.InputData.UserCustomizeKey = null;
            data.InputData.ExcelCreateMode = ExcelCreateMode.File;
            // File create mode needs the temporary folder; pointing it at a missing folder gives
            // E50210.
            SystemConfig.ServerLibConfig.TemporaryFileDir = Path.Combine(output, "missing");
            try {
                Code("E50210", () => Open(data));
            } finally {
                SystemConfig.ServerLibConfig.TemporaryFileDir = Path.GetTempPath();
            }
            data.InputData.ExcelCreateMode = null;
            data.RepositoryData.ReportRepositoryList[0].ExcelBasical[0].TemplateFileName = "None.xlsx";
            // A template file that does not exist gives E50201.
            Code("E50201", () => Open(data));
        }

        [Theory]
        [InlineData(false, null)]
        [InlineData(true, "op\"en\\1")]
        public void PdfIsWrittenAndTheWorkbookKeptOnlyWithEx(bool withEx, string userPassword) {
            CommonData data = NewData(".xlsx");
            if (userPassword != null) {
                // The user password contains a double quote and a backslash.
                data.InputData.ExPdfInfo = new ExPdfInfo { UserPassword = userPassword, OwnerPassword = "own456" };
            }
            data.InputData.PrintInfoList.Clear();
            data.InputData.PrintInfoList.Add(new PrintInfo { PrintDiv = PrintDiv.PDF });
            if (withEx) {
                data.InputData.PrintInfoList.Add(new PrintInfo { PrintDiv = PrintDiv.EX });
            }
            BaseExcelReportFileObject file = Open(data);
            file.Close();
            // The PDF is written beside the workbook with a .pdf extension.
            Assert.Equal(Path.ChangeExtension(file.FilePath, ".pdf"), file.FilePath2);
            string pdf = File.ReadAllText(file.FilePath2);
            Assert.StartsWith("%PDF", pdf);
            // Only the password case writes an /Encrypt entry.
            Assert.Equal(userPassword != null, pdf.Contains("/Encrypt"));
            // The workbook file stays only when an EX entry is also listed.
            Assert.Equal(withEx, File.Exists(file.FilePath));
        }
    }
}
