/*
 * Checks BaseExcelDataExtractor on both workbook formats: each theory runs once with .xls and once
 * with .xlsx. Each test builds a workbook with TestFiles.Book in a fresh folder, opens it editable
 * or read-only, acts on it, and closes it. Saved results are checked by closing with true and then
 * reopening read-only. Failures go through Code, which expects a ListSystemException whose message
 * starts with the bracketed error code, so the tests fix which code each bad call raises. Cells
 * are addressed 0-based with the column first, as (x, y), or in A1 form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GenericList.Common.Consts.Enums;
using GenericList.Common.Exceptions;
using GenericList.Runtime.Reporting.Taltavio.Common;
using GenericList.Runtime.Reporting.Taltavio.DataExtractor;
using GenericList.Runtime.Reporting.Taltavio.Edit.ReportBuilder;
using NPOI.SS.UserModel;
using Xunit;

namespace Tests {
    public class DataExtractorTests {
        /// <summary>
        /// B2 starts at 3 and C2 holds =B2*2. After 5 is written and saved, the reopened book must
        /// show 10, so the formula is recalculated.
        /// </summary>
        [Theory]
        [InlineData("book.xlsx")]
        [InlineData("book.xls")]
        public void PutThenExtract(string name) {
            string path = TestFiles.Book(Path.Combine(TestFiles.NewDir(), name), "Data",
                new object[] { "Name", "Qty" }, new object[] { "Apple", 3, "=B2*2" });
            Thread holder = new Thread(() => new ExMutex()); // ends holding the workbook lock: abandoned
            holder.Start();
            holder.Join();
            // Passes only if Open still gets through after the thread above has exited while
            // holding the lock.
            BaseExcelDataExtractor extractor = BaseExcelDataExtractor.Open(path);
            extractor.SetData("B2", 5d);
            extractor.Close(true);

            extractor = BaseExcelDataExtractor.OpenReadOnly(path);
            // (2, 1) is column C, row 2: the formula cell, which reads 5*2 = 10.
            Assert.Equal("10", extractor.GetFormattedData(2, 1));
            extractor.Close();
        }

        private static readonly DateTime Day = new DateTime(2024, 3, 5);

        /// <summary>A1:D2 filled: text, a number, a date (yyyy/mm/dd), a formula (2469); E2 empty.</summary>
        private static string Sample(string ext) {
            // 1234.5 * 2 = 2469 is the formula result. The trailing null leaves E2 as an empty
            // cell inside the used row.
            return TestFiles.Book(Path.Combine(TestFiles.NewDir(), "book" + ext), "Data",
                new object[] { "Name", "Qty", "When", "Calc" },
                new object[] { "Apple", 1234.5, Day, "=B2*2", null });
        }

        private static void Code(string code, Action call) {
            // Passes only if the call throws ListSystemException and the message begins with
            // "[code]".
            Assert.StartsWith("[" + code + "]", Assert.Throws<ListSystemException>(call).Message);
        }

        /// <summary>
        /// Rows() with no arguments gives an empty block, which EmptyBlockWritesNothing uses.
        /// </summary>
        private static List<List<object>> Rows(params List<object>[] rows) {
            return new List<List<object>>(rows);
        }

        private static List<object> Row(params object[] items) {
            return new List<object>(items);
        }

        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void ReadOnlySkipsEveryWriteAndLeavesTheFile(string ext) {
            string path = Sample(ext);
            byte[] before = File.ReadAllBytes(path);
            BaseExcelDataExtractor e = BaseExcelDataExtractor.OpenReadOnly(path);
            e.SetData("A1", "x");
            e.SetData(1, 0, "x");
            e.SetDataWithList("A2", Rows(Row("x", "x")));
            e.RowDelete(0, 1);
            e.ClearCell("C1");
            e.ClearCell(3, 0);
            e.ClearCell("C2", "D2");
            e.ClearCell(1, 1, 1, 1, ClearCellMode.Value);
            e.SetHeader("h", "h", "h");
            e.SetFooter("f", "f", "f");
            Assert.Equal(new[] { "Name", "Qty", "When", "Calc" }, e.GetFormattedDataAsList(0, 0, 3, 0)[0]);
            Assert.Equal(new[] { "Apple", "1234.5", "2024/03/05", "2469" }, e.GetFormattedDataAsList(0, 1, 3, 1)[0]);
            e.Close(true);
            Assert.Equal(before, File.ReadAllBytes(path));
        }

        [Theory]
        [InlineData(".xls", 255, 65535)]
        [InlineData(".xlsx", 16383, 1048575)]
        public void IndexesOutsideTheSheetRaiseTheirCodes(string ext, int maxCol, int maxRow) {
            BaseExcelDataExtractor e = BaseExcelDataExtractor.Open(Sample(ext));
            Code("E95003", () => e.GetData(-1, 0));
            Code("E95004", () => e.GetFormattedData(0, -1));
            Code("E95009", () => e.GetData(maxCol + 1, 0));
            Code("E95010", () => e.GetData(0, maxRow + 1));
            Assert.Equal("", e.GetData(maxCol, maxRow));
            Code("E95003", () => e.GetData(0, 0, -1, 0));
            Code("E95009", () => e.GetFormattedData(0, 0, maxCol + 1, 0));
            Code("E95010", () => e.GetDataAsList(0, maxRow + 1, 0, maxRow + 1));
            Code("E95004", () => e.GetFormattedDataAsList(0, 0, 0, -1));
            Code("E95009", () => e.SetData(maxCol + 1, 0, "x"));
            Code("E95010", () => e.SetData(0, maxRow + 1, "x"));
            Code("E95003", () => e.SetDataWithList(-1, 0, Rows(Row("x"))));
            Code("E95010", () => e.SetDataWithList(0, maxRow + 1, Rows(Row("x"))));
            Code("E95009", () => e.ClearCell(maxCol + 1, 0));
            Code("E95010", () => e.ClearCell(0, 0, 0, maxRow + 1));
            // For RowDelete the first argument is a row, so a bad start raises the row codes
            // E95004 and E95010.
            Code("E95004", () => e.RowDelete(-1, 1));
            Code("E95010", () => e.RowDelete(maxRow + 1, 1));
            e.Close();
        }

        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void EmptyAddressesAndReversedRangesRaiseTheirCodes(string ext) {
            BaseExcelDataExtractor e = BaseExcelDataExtractor.Open(Sample(ext));
            Code("E95005", () => e.GetData(""));
            Code("E95005", () => e.GetFormattedData(null));
            Code("E95005", () => e.GetDataAsList("", "B2"));
            Code("E95005", () => e.GetFormattedDataAsList("A1", ""));
            Code("E95005", () => e.SetData("", "x"));
            Code("E95005", () => e.SetDataWithList("", Rows(Row("x"))));
            Code("E95005", () => e.ClearCell(""));
            Code("E95005", () => e.ClearCell("A1", null));
            Code("E95006", () => e.GetData(2, 0, 1, 0));
            Code("E95007", () => e.GetFormattedData(0, 2, 0, 1));
            Code("E95006", () => e.GetDataAsList("B1", "A1"));
            Code("E95007", () => e.GetFormattedDataAsList("A2", "A1"));
            e.Close();
        }

        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void ReadsRawAndFormattedCellsTablesAndLists(string ext) {
            BaseExcelDataExtractor e = BaseExcelDataExtractor.OpenReadOnly(Sample(ext));
            Assert.Equal("Apple", e.GetData("A2"));
            Assert.Equal("1234.5", e.GetData(1, 1));
            Assert.Equal(Convert.ToString(Day), e.GetData("C2"));
            Assert.Equal("2024/03/05", e.GetFormattedData("C2"));
            Assert.Equal("2469", e.GetData(3, 1));
            Assert.Equal("", e.GetData("E2"));
            Assert.Equal("", e.GetFormattedData(4, 1));

            System.Data.DataTable raw = e.GetData(0, 1, 4, 1);
            Assert.Equal(1, raw.Rows.Count);
            Assert.Equal(new object[] { "Apple", "1234.5", Convert.ToString(Day), "2469", "" }, raw.Rows[0].ItemArray);
            System.Data.DataTable shown = e.GetFormattedData("A1", "E2");
            Assert.Equal(2, shown.Rows.Count);
            Assert.Equal(new object[] { "Name", "Qty", "When", "Calc", "" }, shown.Rows[0].ItemArray);
            Assert.Equal(new object[] { "Apple", "1234.5", "2024/03/05", "2469", "" }, shown.Rows[1].ItemArray);

            Assert.Equal(new object[] { "Apple", 1234.5, Day, 2469d, null }, e.GetDataAsList("A2", "E2")[0]);
            Assert.Equal(new[] { "Apple", "1234.5", "2024/03/05", "2469", "" }, e.GetFormattedDataAsList(0, 1, 4, 1)[0]);
            e.Close();
        }

        [Theory]
        [InlineData(".xls", 255, 65535)]
        [InlineData(".xlsx", 16383, 1048575)]
        public void BlockWritesSkipNullsBlankDbNullAndRejectBadBlocks(string ext, int maxCol, int maxRow) {
            string path = TestFiles.Book(Path.Combine(TestFiles.NewDir(), "book" + ext), "Data",
                new object[] { "a", "b", "c" }, new object[] { "d", "e", "f" }, new object[] { "g", "h", "i" });
            BaseExcelDataExtractor e = BaseExcelDataExtractor.Open(path);
            e.SetDataWithList("A1", Rows(Row(null, "X", DBNull.Value), null, Row(1, null)));
            e.SetDataWithList(maxCol - 3, maxRow - 3, Rows(Row(1, 2, 3), Row(4, 5, 6)));
            Code("E95013", () => e.SetDataWithList(0, 0, null));
            Code("E95014", () => e.SetDataWithList(maxCol - 1, 0, Rows(Row(1, 2, 3))));
            Code("E95015", () => e.SetDataWithList(0, maxRow - 1, Rows(Row(1), Row(2), Row(3))));
            e.Close(true);

            e = BaseExcelDataExtractor.OpenReadOnly(path);
            List<List<string>> cells = e.GetFormattedDataAsList(0, 0, 2, 2);
            Assert.Equal(new[] { "a", "X", "" }, cells[0]);
            Assert.Equal(new[] { "d", "e", "f" }, cells[1]);
            Assert.Equal(new[] { "1", "h", "i" }, cells[2]);
            Assert.Equal(new[] { "4", "5", "6" }, e.GetFormattedDataAsList(maxCol - 3, maxRow - 2, maxCol - 1, maxRow - 2)[0]);
            e.Close();
        }

        /// <summary>The two implementations must agree on an empty block and on reading an empty text.</summary>
        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void EmptyBlockWritesNothing(string ext) {
            BaseExcelDataExtractor e = BaseExcelDataExtractor.Open(Sample(ext));
            e.SetDataWithList(0, 0, Rows());
            // The empty block leaves B1 holding its original header.
            Assert.Equal("Qty", e.GetData("B1"));
            e.Close();
        }

        [Theory]
        [InlineData(".xls", 65535)]
        [InlineData(".xlsx", 1048575)]
        public void RowDeleteMovesRowsUpAndRejectsBadCounts(string ext, int maxRow) {
            string path = TestFiles.Book(Path.Combine(TestFiles.NewDir(), "book" + ext), "Data",
                new object[] { "r1" }, new object[] { "r2" }, new object[] { "r3" }, new object[] { "r4" }, new object[] { "r5" });
            BaseExcelDataExtractor e = BaseExcelDataExtractor.Open(path);
            e.RowDelete(1, 2);
            Assert.Equal(new[] { "r1", "r4", "r5", "" }, new[] { e.GetData("A1"), e.GetData("A2"), e.GetData("A3"), e.GetData("A4") });
            Code("E95011", () => e.RowDelete(0, 0));
            Code("E95011", () => e.RowDelete(0, -1));
            Code("E95012", () => e.RowDelete(maxRow - 1, 5));
            e.Close();
        }

        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void ClearModesRemoveValueStyleOrBoth(string ext) {
            string path = TestFiles.Book(Path.Combine(TestFiles.NewDir(), "book" + ext), "Data",
                new object[] { Day, Day, Day }, new object[] { "x", "y", "z" });
            BaseExcelDataExtractor e = BaseExcelDataExtractor.Open(path);
            e.ClearCell("A1");
            e.ClearCell(1, 0, ClearCellMode.Value);
            e.ClearCell("C1", "C1", ClearCellMode.Attributes);
            e.ClearCell(0, 1, 1, 1);
            Assert.Equal(new[] { "", "", "45356" }, e.GetFormattedDataAsList(0, 0, 2, 0)[0]);
            Assert.Equal(new[] { "", "", "z" }, e.GetFormattedDataAsList(0, 1, 2, 1)[0]);
            // A new value shows whether the date format was kept (Value) or removed (All).
            e.SetData("A1", 45356d);
            e.SetData("B1", 45356d);
            Assert.Equal("45356", e.GetFormattedData("A1"));
            Assert.Equal("2024/03/05", e.GetFormattedData("B1"));
            e.Close();
        }

        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void SelectsSheetsByNameAndNumber(string ext) {
            string path = Sample(ext);
            IWorkbook book;
            using (FileStream stream = File.OpenRead(path)) {
                book = WorkbookFactory.Create(stream);
            }
            // The second sheet is added through NPOI directly and the file is rewritten, so the
            // extractor opens a two-sheet book.
            book.CreateSheet("Second").CreateRow(0).CreateCell(0).SetCellValue("two");
            using (FileStream stream = File.Create(path)) {
                book.Write(stream);
            }

            BaseExcelDataExtractor e = BaseExcelDataExtractor.OpenReadOnly(path);
            Assert.Equal(2, e.SheetCount);
            e.ActiveSheetName = "Second";
            // Setting the name also moves the number, and setting the number moves the name. An
            // unknown name raises E95002.
            Assert.Equal(1, e.ActiveSheetNo);
            Assert.Equal("two", e.GetData("A1"));
            e.ActiveSheetNo = 0;
            Assert.Equal("Data", e.ActiveSheetName);
            Assert.Equal("Name", e.GetData("A1"));
            Code("E95002", () => e.ActiveSheetName = "Missing");
            e.Close();
        }

        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void MaxDataCellAreaFollowsWritesAndClears(string ext) {
            BaseExcelDataExtractor e = BaseExcelDataExtractor.Open(Sample(ext));
            int x, y;
            e.GetMaxDataCellArea(out x, out y);
            Assert.Equal(new[] { 3, 1 }, new[] { x, y });
            e.SetData(5, 7, "z");
            e.GetMaxDataCellArea(out x, out y);
            Assert.Equal(new[] { 5, 7 }, new[] { x, y });
            e.ClearCell(5, 7);
            e.GetMaxDataCellArea(out x, out y);
            Assert.Equal(new[] { 3, 1 }, new[] { x, y });
            e.Close();
        }

        [Theory]
        [InlineData(".xls", false)]
        [InlineData(".xlsx", true)]
        public void DoubleCellValueModeChangesRawNumbersOnlyForXlsx(string ext, bool applies) {
            BaseExcelDataExtractor e = BaseExcelDataExtractor.OpenReadOnly(Sample(ext));
            e.DoubleCellValueMode = DoubleCellValueMode.AsDisplayValue;
            Assert.Equal(applies ? new object[] { "1234.5", "2024/03/05" } : new object[] { 1234.5, Day }, e.GetDataAsList("B2", "C2")[0]);
            e.DoubleCellValueMode = DoubleCellValueMode.AsRealValue;
            Assert.Equal(new object[] { 1234.5, Day }, e.GetDataAsList("B2", "C2")[0]);
            e.Close();
        }

        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void OpenAndCallErrorsAreCoded(string ext) {
            string dir = TestFiles.NewDir();
            // E94001 marks a file that does not exist, for both open methods.
            Code("E94001", () => BaseExcelDataExtractor.Open(Path.Combine(dir, "missing" + ext)));
            Code("E94001", () => BaseExcelDataExtractor.OpenReadOnly(Path.Combine(dir, "missing" + ext)));
            File.WriteAllText(Path.Combine(dir, "junk" + ext), "not a workbook");
            // A file with a workbook extension but other content gives E95001.
            Code("E95001", () => BaseExcelDataExtractor.OpenReadOnly(Path.Combine(dir, "junk" + ext)));
            File.WriteAllText(Path.Combine(dir, "data.csv"), "a,b");
            // A file whose extension is neither .xls nor .xlsx gives E95008.
            Code("E95008", () => BaseExcelDataExtractor.Open(Path.Combine(dir, "data.csv")));

            BaseExcelDataExtractor e = BaseExcelDataExtractor.Open(Sample(ext));
            // An address that does not parse gives E95002, the same code as an unknown sheet name.
            Code("E95002", () => e.GetData("@@"));
            e.Close();
            // A second Close is accepted without error. After Close, every call, property getters
            // included, raises E95000.
            e.Close();
            Code("E95000", () => e.GetData("A1"));
            Code("E95000", () => e.SetData(0, 0, "x"));
            Code("E95000", () => { int n = e.SheetCount; });
        }
    }
}
