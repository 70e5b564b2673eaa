// Replacement for the spreadsheet library the report code calls, written over NPOI: the cell range shared by both Cell types.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace AdvanceSoftware.ExcelCreator {
    /// <summary>
    /// セル範囲（Xls.Cell と Xlsx.Cell の共通部分）。読み取りは左上セル、書き込みは範囲の全セルが対象
    /// </summary>
    public abstract class BaseCell {
        internal readonly CreatorBase creator;
        internal readonly int sx, sy, ex, ey;
        private CellDrawing drawing;

        internal BaseCell(CreatorBase creator, int sx, int sy, int ex, int ey) {
            this.creator = creator;
            this.sx = Math.Min(sx, ex);
            this.sy = Math.Min(sy, ey);
            this.ex = Math.Max(sx, ex);
            this.ey = Math.Max(sy, ey);
            Attr = new CellAttr(this);
        }

        /// <summary>書式と結合</summary>
        public CellAttr Attr { get; }

        /// <summary>画像</summary>
        public CellDrawing Drawing {
            get { return drawing ?? (drawing = new CellDrawing(this)); }
        }

        internal ISheet Sheet {
            get { return creator.Sheet; }
        }

        private ICell First {
            get { return CreatorBase.GetCell(Sheet, sx, sy); }
        }

        /// <summary>範囲の全セルに対して処理する（無いセルは作る）</summary>
        internal void Each(Action<ICell> action) {
            creator.Run(() => {
                for (int y = sy; y <= ey; y++) {
                    for (int x = sx; x <= ex; x++) {
                        action(CreatorBase.GetOrCreateCell(Sheet, x, y));
                    }
                }
            });
        }

        /// <summary>値（数値・文字列・日付・真偽・null）。数値の返し方は DoubleCellValueMode による</summary>
        public object Value {
            get {
                return creator.Run(() => {
                    ICell c = First;
                    if (c == null) {
                        return null;
                    }
                    CellType type;
                    object v = creator.Effective(c, out type);
                    if (type != CellType.Numeric) {
                        return v;
                    }
                    switch (creator.DoubleCellValueMode) {
                        case DoubleCellValueMode.AsDisplayValue: return creator.Formatted(c);
                        case DoubleCellValueMode.Decimal: return DateUtil.IsCellDateFormatted(c) ? DateUtil.GetJavaDate((double)v) : (object)Convert.ToDecimal(v);
                        default: return DateUtil.IsCellDateFormatted(c) ? DateUtil.GetJavaDate((double)v) : v;
                    }
                });
            }
            set { Each(c => SetValue(c, value)); }
        }

        private void SetValue(ICell c, object value) {
            if (value == null || value is DBNull) {
                c.SetBlank();
                return;
            }
            switch (Type.GetTypeCode(value.GetType())) {
                case TypeCode.Boolean:
                    c.SetCellValue((bool)value);
                    break;
                case TypeCode.DateTime:
                    var dt = (DateTime)value;
                    if (c.CellStyle.DataFormat == 0) {
                        c.CellStyle = creator.StyleWithFormat(c.CellStyle, dt.TimeOfDay.Ticks == 0 ? "m/d/yy" : "m/d/yy h:mm");
                    }
                    c.SetCellValue(dt);
                    break;
                case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16: case TypeCode.Int32: case TypeCode.UInt32:
                case TypeCode.Int64: case TypeCode.UInt64: case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    c.SetCellValue(Convert.ToDouble(value));
                    break;
                default:
                    c.SetCellValue(Convert.ToString(value));
                    break;
            }
        }

        /// <summary>文字列として設定する</summary>
        public string Str {
            set { Each(c => { if (value == null) { c.SetBlank(); } else { c.SetCellValue(value); } }); }
        }

        /// <summary>数式（先頭に "="）。数式でなければ空文字</summary>
        public string FormulaString {
            get {
                return creator.Run(() => {
                    ICell c = First;
                    return c != null && c.CellType == CellType.Formula ? "=" + c.CellFormula : "";
                });
            }
        }

        /// <summary>表示形式を適用した文字列</summary>
        public string FormattedString {
            get { return creator.Run(() => creator.Formatted(First)); }
        }

        /// <summary>true でこの行の上に改ページを入れる（false で外す）</summary>
        public bool Break {
            set {
                creator.Run(() => {
                    if (sy == 0) {
                        return;
                    }
                    if (value) {
                        Sheet.SetRowBreak(sy - 1);
                    } else {
                        Sheet.RemoveRowBreak(sy - 1);
                    }
                });
            }
        }

        /// <summary>数式を設定する（value が null でなければ計算結果として入れる）</summary>
        public void Func(string formula, object value) {
            Each(c => {
                c.SetCellFormula(string.IsNullOrEmpty(formula) ? null : formula.TrimStart('='));
                if (value != null) {
                    SetValue(c, value);
                }
            });
        }

        /// <summary>列幅（文字数単位）</summary>
        public double ColWidth {
            set {
                creator.Run(() => {
                    for (int x = sx; x <= ex; x++) {
                        Sheet.SetColumnWidth(x, (int)Math.Round(value * 256));
                    }
                });
            }
        }

        /// <summary>行の高さ（ポイント）</summary>
        public double RowHeight {
            set {
                creator.Run(() => {
                    for (int y = sy; y <= ey; y++) {
                        (Sheet.GetRow(y) ?? Sheet.CreateRow(y)).HeightInPoints = (float)value;
                    }
                });
            }
        }

        /// <summary>範囲の値・書式・結合をクリップボードへコピーする</summary>
        public void Copy() {
            creator.Run(() => creator.Copy(sx, sy, ex, ey));
        }

        /// <summary>クリップボードを範囲の左上から貼り付ける</summary>
        public void Paste() {
            creator.Run(() => creator.Paste(sx, sy));
        }

        /// <summary>値と書式をクリアする</summary>
        public void Clear() {
            creator.Run(() => creator.ClearRange(sx, sy, ex, ey, "All"));
        }

        /// <summary>クリアする（mode は名前 All / Value / Attributes で判定）</summary>
        public void Clear(Enum mode) {
            creator.Run(() => creator.ClearRange(sx, sy, ex, ey, mode.ToString()));
        }
    }

    /// <summary>セルの書式と結合</summary>
    public class CellAttr {
        private readonly BaseCell cell;

        internal CellAttr(BaseCell cell) {
            this.cell = cell;
        }

        /// <summary>表示形式（例: "#,##0", "@"）</summary>
        public string Format {
            set { cell.Each(c => c.CellStyle = cell.creator.StyleWithFormat(c.CellStyle, value)); }
        }

        /// <summary>true で範囲を結合（単一セルでは何もしない）、false で範囲に掛かる結合を解除</summary>
        public bool MergeCells {
            set {
                cell.creator.Run(() => {
                    bool isRange = cell.ex > cell.sx || cell.ey > cell.sy;
                    if (!value || isRange) {
                        cell.creator.RemoveMerges(cell.Sheet, cell.sx, cell.sy, cell.ex, cell.ey);
                    }
                    if (value && isRange) {
                        cell.creator.AddMerge(cell.Sheet, new CellRangeAddress(cell.sy, cell.ey, cell.sx, cell.ex));
                    }
                });
            }
        }
    }

    /// <summary>セルへの画像貼り付け</summary>
    public class CellDrawing {
        private readonly BaseCell cell;
        private IDrawing patriarch;

        internal CellDrawing(BaseCell cell) {
            this.cell = cell;
        }

        /// <summary>画像を範囲に合わせて貼り付ける</summary>
        public void AddImage(Image image) {
            cell.creator.Run(() => Add(image, cell.ex + 1, 0, 0, cell.ey + 1, 0, 0));
        }

        /// <summary>画像を範囲の左上から width x height（ScaleMode の単位）で貼り付ける</summary>
        public void AddImage(Image image, double width, double height) {
            cell.creator.Run(() => {
                double px = ToPixels(width), py = ToPixels(height);
                ISheet s = cell.Sheet;
                int col = cell.sx, row = cell.sy;
                double colPx = s.GetColumnWidthInPixels(col), rowPx = RowPixels(s, row);
                while (px > colPx) {
                    px -= colPx;
                    colPx = s.GetColumnWidthInPixels(++col);
                }
                while (py > rowPx) {
                    py -= rowPx;
                    rowPx = RowPixels(s, ++row);
                }
                Add(image, col, px, colPx, row, py, rowPx);
            });
        }

        /// <summary>描画の状態を初期化する（保持している描画領域を手放す）</summary>
        public void Init() {
            patriarch = null;
        }

        private void Add(Image image, int col2, double dxPx, double colPx, int row2, double dyPx, double rowPx) {
            ISheet s = cell.Sheet;
            byte[] bytes;
            using (var ms = new MemoryStream()) {
                image.Save(ms, ImageFormat.Png);
                bytes = ms.ToArray();
            }
            int index = s.Workbook.AddPicture(bytes, PictureType.PNG);
            IClientAnchor anchor = s.Workbook.GetCreationHelper().CreateClientAnchor();
            anchor.Col1 = cell.sx;
            anchor.Row1 = cell.sy;
            anchor.Col2 = col2;
            anchor.Row2 = row2;
            anchor.AnchorType = AnchorType.MoveAndResize;
            cell.creator.SetAnchorEnd(anchor, dxPx, colPx, dyPx, rowPx);
            if (patriarch == null) {
                patriarch = s.DrawingPatriarch ?? s.CreateDrawingPatriarch();
            }
            patriarch.CreatePicture(anchor, index);
        }

        private static double RowPixels(ISheet s, int y) {
            IRow row = s.GetRow(y);
            return (row == null ? s.DefaultRowHeightInPoints : row.HeightInPoints) * 96 / 72;
        }

        private double ToPixels(double v) {
            switch (cell.creator.ScaleMode) {
                case ScaleMode.Centimeter: return v * 96 / 2.54;
                case ScaleMode.Inch: return v * 96;
                case ScaleMode.Milimeter: return v * 96 / 25.4;
                case ScaleMode.Point: return v * 96 / 72;
                case ScaleMode.Twips: return v / 15;
                default: return v;
            }
        }
    }
}
