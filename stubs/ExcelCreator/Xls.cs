// Replacement for the spreadsheet library the report code calls, written over NPOI: the .xls creator (HSSF).
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.Formula;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace AdvanceSoftware.ExcelCreator.Xls {
    /// <summary>
    /// .xls ブックの作成・編集
    /// </summary>
    public class XlsCreator : CreatorBase {
        /// <summary>新しいブックを作る</summary>
        public int CreateBook(string path, int sheetCount, xlsVersion version) {
            // The version argument is ignored in this stub, which always builds an HSSF (.xls)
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
            return stream == null ? new HSSFWorkbook() : new HSSFWorkbook(stream);
        }

        internal override IFormulaParsingWorkbook ParsingBook {
            get { return HSSFEvaluationWorkbook.Create((HSSFWorkbook)book); }
        }

        internal override void SetAnchorEnd(IClientAnchor anchor, double dxPx, double colPx, double dyPx, double rowPx) {
            anchor.Dx2 = colPx > 0 ? (int)(dxPx / colPx * 1023) : 0;
            anchor.Dy2 = rowPx > 0 ? (int)(dyPx / rowPx * 255) : 0;
        }

        internal override void ForceRecalculation() {
            ((HSSFWorkbook)book).ForceFormulaRecalculation = true;
        }

        internal override void SetProperties() {
            var wb = (HSSFWorkbook)book;
            if (wb.SummaryInformation == null) {
                wb.CreateInformationProperties();
            }
            wb.SummaryInformation.Title = Pdf.Title;
            wb.SummaryInformation.Author = Pdf.Author;
            wb.SummaryInformation.Subject = Pdf.Subject;
        }
    }

    /// <summary>
    /// .xls のセル範囲
    /// </summary>
    public class Cell : BaseCell {
        internal Cell(XlsCreator creator, int sx, int sy, int ex, int ey) : base(creator, sx, sy, ex, ey) {
        }
    }
}
