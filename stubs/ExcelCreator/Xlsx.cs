// Replacement for the spreadsheet library the report code calls, written over NPOI: the .xlsx creator (XSSF).
using System.IO;
using NPOI.SS.Formula;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace AdvanceSoftware.ExcelCreator.Xlsx {
    /// <summary>
    /// .xlsx ブックの作成・編集
    /// </summary>
    public class XlsxCreator : CreatorBase {
        /// <summary>新しいブックを作る</summary>
        public int CreateBook(string path, int sheetCount, xlsxVersion version) {
            // The version argument is ignored in this stub, which always builds an XSSF (.xlsx)
            // workbook; in the library the version chooses the file format of the new book.
            return Create(path, sheetCount);
        }

        /// <summary>セル (x, y)（0 始まり）</summary>
        public Cell Pos(int x, int y) {
            return new Cell(this, x, y, x, y);
        }

        /// <summary>セル範囲</summary>
        public Cell Pos(int sx, int sy, int ex, int ey) {
            return new Cell(this, sx, sy, ex, ey);
        }

        /// <summary>A1 形式のセル（"A1:B2" も可）</summary>
        public Cell Cell(string address) {
            return Run(() => {
                CellRangeAddress range = CellRangeAddress.ValueOf(address);
                return new Cell(this, range.FirstColumn, range.FirstRow, range.LastColumn, range.LastRow);
            });
        }

        internal override IWorkbook NewBook(Stream stream) {
            return stream == null ? new XSSFWorkbook() : new XSSFWorkbook(stream);
        }

        internal override IFormulaParsingWorkbook ParsingBook {
            get { return XSSFEvaluationWorkbook.Create((XSSFWorkbook)book); }
        }

        internal override void SetAnchorEnd(IClientAnchor anchor, double dxPx, double colPx, double dyPx, double rowPx) {
            anchor.Dx2 = (int)(dxPx * 9525);
            anchor.Dy2 = (int)(dyPx * 9525);
        }

        internal override void ForceRecalculation() {
            ((XSSFWorkbook)book).SetForceFormulaRecalculation(true);
        }

        internal override void SetProperties() {
            var core = ((XSSFWorkbook)book).GetProperties().CoreProperties;
            core.Title = Pdf.Title;
            core.Creator = Pdf.Author;
            core.Subject = Pdf.Subject;
        }
    }

    /// <summary>
    /// .xlsx のセル範囲
    /// </summary>
    public class Cell : BaseCell {
        internal Cell(XlsxCreator creator, int sx, int sy, int ex, int ey) : base(creator, sx, sy, ex, ey) {
        }
    }
}
