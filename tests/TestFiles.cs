using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Tests {
    /// <summary>
    /// Test input: a fresh folder per test and workbooks written straight through NPOI.
    /// </summary>
    public static class TestFiles {
        public static string NewDir() {
            string dir = Path.Combine(Path.GetTempPath(), "taltavio-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Writes a book with one sheet; a string starting with "=" becomes a formula, null leaves
        /// the cell out. The extension of path picks .xls or .xlsx.
        /// </summary>
        public static string Book(string path, string sheetName, params object[][] rows) {
            IWorkbook book = path.EndsWith(".xls") ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            ISheet sheet = book.CreateSheet(sheetName);
            for (int y = 0; y < rows.Length; y++) {
                IRow row = sheet.CreateRow(y);
                for (int x = 0; x < rows[y].Length; x++) {
                    object value = rows[y][x];
                    if (value == null) {
                        continue;
                    }
                    ICell cell = row.CreateCell(x);
                    if (value is string && ((string)value).StartsWith("=")) {
                        cell.SetCellFormula(((string)value).Substring(1));
                    } else if (value is string) {
                        cell.SetCellValue((string)value);
                    } else if (value is DateTime) {
                        cell.SetCellValue((DateTime)value);
                        ICellStyle style = book.CreateCellStyle();
                        style.DataFormat = book.CreateDataFormat().GetFormat("yyyy/mm/dd");
                        cell.CellStyle = style;
                    } else {
                        cell.SetCellValue(Convert.ToDouble(value));
                    }
                }
            }
            using (FileStream stream = File.Create(path)) {
                book.Write(stream);
            }
            return path;
        }
    }
}
