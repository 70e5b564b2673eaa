// Replacement for the spreadsheet library the report code calls, written over NPOI: the book, sheet, row and clipboard work shared by both creators.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using NPOI.SS.Formula;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace AdvanceSoftware.ExcelCreator {
    /// <summary>
    /// XlsCreator と XlsxCreator の共通部分（NPOI の IWorkbook を操作する）
    /// </summary>
    public abstract class CreatorBase : Component {
        internal const int ErrOpen = 1, ErrOperation = 2;

        internal IWorkbook book;
        private string outputPath;
        private int sheetNo;
        private int depth;
        private Clip clip;
        private IFormulaEvaluator evaluator;
        private readonly DataFormatter formatter = new DataFormatter();
        private readonly Dictionary<string, ICellStyle> styleCache = new Dictionary<string, ICellStyle>();
        private readonly Dictionary<ISheet, List<CellRangeAddress>> mergeCache = new Dictionary<ISheet, List<CellRangeAddress>>();

        internal CreatorBase() {
            Pdf = new PdfOptions();
            DoubleCellValueMode = DoubleCellValueMode.AsRealValue;
            ScaleMode = ScaleMode.Pixel;
        }

        /// <summary>エラー発生時のイベント</summary>
        public event CreatorErrorEventHandler Error;

        /// <summary>ライセンスキーワード（保持のみ）</summary>
        public string Keyword { get; set; }
        /// <summary>メッセージのカルチャ（保持のみ）</summary>
        public CultureInfo ResourceCulture { get; set; }
        /// <summary>最後のエラー番号</summary>
        public int ErrorNo { get; private set; }
        /// <summary>最後のエラーメッセージ</summary>
        public string ErrorMessage { get; private set; }
        /// <summary>数値セルの値の返し方</summary>
        public DoubleCellValueMode DoubleCellValueMode { get; set; }
        /// <summary>ストリームモード（保持のみ）</summary>
        public StreamMode StreamMode { get; set; }
        /// <summary>一時フォルダ（保持のみ）</summary>
        public string TemporaryPath { get; set; }
        /// <summary>保存時に、開くとき再計算させるフラグを立てる</summary>
        public bool FullCalcOnLoad { get; set; }
        /// <summary>結合セル範囲チェック（保持のみ）</summary>
        public bool MergeCellAreaCheckMode { get; set; }
        /// <summary>画像サイズの単位</summary>
        public ScaleMode ScaleMode { get; set; }
        /// <summary>PDF 出力オプション</summary>
        public PdfOptions Pdf { get; }

        /// <summary>空または既存のストリームからブックを作る</summary>
        internal abstract IWorkbook NewBook(Stream stream);

        /// <summary>画像アンカー終点のオフセットを設定する（ピクセル指定）</summary>
        internal abstract void SetAnchorEnd(IClientAnchor anchor, double dxPx, double colPx, double dyPx, double rowPx);

        /// <summary>数式解析用のブック</summary>
        internal abstract IFormulaParsingWorkbook ParsingBook { get; }

        #region ブック
        /// <summary>ブックを開く（template が空なら outputPath 自身を編集）。失敗時は -1</summary>
        public int OpenBook(string outputPath, string templatePath) {
            return Load(string.IsNullOrEmpty(templatePath) ? outputPath : templatePath, outputPath);
        }

        /// <summary>ブックを読み取り専用で開く。失敗時は -1</summary>
        public int ReadBook(string path) {
            return Load(path, null);
        }

        /// <summary>新しいブックを作る</summary>
        protected int Create(string path, int sheetCount) {
            return Load(null, path, sheetCount);
        }

        private int Load(string path, string output, int newSheets = 0) {
            try {
                if (path == null) {
                    Reset(NewBook(null), output);
                    for (int i = 1; i <= newSheets; i++) {
                        book.CreateSheet("Sheet" + i);
                    }
                } else {
                    using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                        Reset(NewBook(fs), output);
                    }
                }
                return 0;
            } catch (Exception ex) {
                SetError(ErrOpen, ex.Message);
                return -1;
            }
        }

        private void Reset(IWorkbook wb, string output) {
            book = wb;
            outputPath = output;
            sheetNo = Math.Max(0, wb.ActiveSheetIndex);
            clip = null;
            evaluator = null;
            styleCache.Clear();
            mergeCache.Clear();
        }

        /// <summary>ブックを閉じる（save が true なら出力先に保存）</summary>
        public void CloseBook(bool save) {
            CloseBook(save, null, false);
        }

        /// <summary>ブックを閉じ、保存したブックを LibreOffice で PDF に変換する</summary>
        public void CloseBook(bool save, string pdfPath, bool deleteExcel) {
            Run(() => {
                if (book == null) {
                    return;
                }
                try {
                    if (save && outputPath != null) {
                        if (pdfPath != null) {
                            SetProperties();
                        }
                        if (FullCalcOnLoad) {
                            ForceRecalculation();
                        }
                        using (var fs = new FileStream(outputPath, FileMode.Create, FileAccess.Write)) {
                            book.Write(fs, false);
                        }
                        if (pdfPath != null) {
                            ConvertToPdf(outputPath, pdfPath);
                            if (deleteExcel) {
                                File.Delete(outputPath);
                            }
                        }
                    }
                } finally {
                    book.Close();
                    book = null;
                }
            });
        }

        /// <summary>Title, Author, Subject を文書プロパティに書き込む</summary>
        internal abstract void SetProperties();

        /// <summary>開くときに再計算させるフラグを立てる</summary>
        internal abstract void ForceRecalculation();

        private void ConvertToPdf(string file, string pdfPath) {
            string dir = Path.Combine(Path.GetTempPath(), "excelcreator-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try {
                var psi = new ProcessStartInfo("soffice",
                    string.Format("-env:UserInstallation=file://{0}/profile --headless --convert-to {2} --outdir \"{0}\" \"{1}\"", dir, file, PdfFilter())) {
                    UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
                };
                string output;
                using (var p = Process.Start(psi)) {
                    var error = p.StandardError.ReadToEndAsync();
                    output = p.StandardOutput.ReadToEnd() + error.Result;
                    p.WaitForExit();
                }
                string pdf = Path.Combine(dir, Path.GetFileNameWithoutExtension(file) + ".pdf");
                if (!File.Exists(pdf)) {
                    throw new IOException("PDF conversion failed: " + output.Trim());
                }
                if (File.Exists(pdfPath)) {
                    File.Delete(pdfPath);
                }
                File.Move(pdf, pdfPath);
            } finally {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>変換先の指定（パスワードがあれば暗号化・権限制限のフィルタオプションを付け、1 つの引数として引用する）</summary>
        private string PdfFilter() {
            var options = new List<string>();
            if (!string.IsNullOrEmpty(Pdf.UserPassword)) {
                options.Add("\"EncryptFile\":{\"type\":\"boolean\",\"value\":\"true\"},\"DocumentOpenPassword\":" + JsonString(Pdf.UserPassword));
            }
            if (!string.IsNullOrEmpty(Pdf.OwnerPassword)) {
                options.Add("\"RestrictPermissions\":{\"type\":\"boolean\",\"value\":\"true\"},\"PermissionPassword\":" + JsonString(Pdf.OwnerPassword));
            }
            if (options.Count == 0) {
                return "pdf";
            }
            // JSON 内の引用符はすべて \" とする（パスワード中の " と \ は \u 形式にしてあるので、引用符の前に \ は来ない）
            return "\"pdf:calc_pdf_Export:{" + string.Join(",", options).Replace("\"", "\\\"") + "}\"";
        }

        private static string JsonString(string value) {
            return "{\"type\":\"string\",\"value\":\"" + value.Replace("\\", "\\u005c").Replace("\"", "\\u0022") + "\"}";
        }

        /// <summary>破棄（開いているブックは保存しない）</summary>
        protected override void Dispose(bool disposing) {
            if (disposing && book != null) {
                book.Close();
                book = null;
            }
            base.Dispose(disposing);
        }
        #endregion

        #region シート
        internal ISheet Sheet {
            get { return book.GetSheetAt(sheetNo); }
        }

        /// <summary>シート数</summary>
        public int SheetCount {
            get { return Run(() => book.NumberOfSheets); }
        }

        /// <summary>操作対象シートの番号</summary>
        public int SheetNo {
            get { return sheetNo; }
            set { Run(() => { book.GetSheetAt(value); sheetNo = value; }); }
        }

        /// <summary>操作対象シートの名前（設定で名前変更）</summary>
        public string SheetName {
            get { return Run(() => Sheet.SheetName); }
            set { Run(() => book.SetSheetName(sheetNo, value)); }
        }

        /// <summary>シート名からシート番号（無ければ -1）</summary>
        public int SheetNo2(string name) {
            return Run(() => book.GetSheetIndex(name));
        }

        /// <summary>アクティブシート</summary>
        public int ActiveSheet {
            get { return Run(() => book.ActiveSheetIndex); }
            set {
                Run(() => {
                    book.SetActiveSheet(value);
                    for (int i = 0; i < book.NumberOfSheets; i++) {
                        book.GetSheetAt(i).IsSelected = i == value;
                    }
                });
            }
        }

        /// <summary>シートを複製して insertAt の位置に置く</summary>
        public void CopySheet(int source, int insertAt, string name) {
            Run(() => {
                book.CloneSheet(source).IsSelected = false;
                book.SetSheetName(book.NumberOfSheets - 1, name);
                book.SetSheetOrder(name, insertAt);
            });
        }

        /// <summary>シートを削除する</summary>
        public void DeleteSheet(int no, int count) {
            Run(() => {
                for (int i = 0; i < count; i++) {
                    book.RemoveSheetAt(no);
                }
                sheetNo = Math.Min(sheetNo, book.NumberOfSheets - 1);
            });
        }

        /// <summary>末尾にシートを追加する</summary>
        public void AddSheet(int count) {
            Run(() => {
                for (int i = 0, n = book.NumberOfSheets + 1; i < count; i++, n++) {
                    while (book.GetSheetIndex("Sheet" + n) >= 0) {
                        n++;
                    }
                    book.CreateSheet("Sheet" + n);
                }
            });
        }

        /// <summary>ヘッダー</summary>
        public void Header(string left, string center, string right) {
            Run(() => {
                IHeader h = Sheet.Header;
                h.Left = left ?? "";
                h.Center = center ?? "";
                h.Right = right ?? "";
            });
        }

        /// <summary>フッター</summary>
        public void Footer(string left, string center, string right) {
            Run(() => {
                IFooter f = Sheet.Footer;
                f.Left = left ?? "";
                f.Center = center ?? "";
                f.Right = right ?? "";
            });
        }

        /// <summary>最終データセル（値のあるセル）の列 X と行 Y（0 始まり、無ければ -1）</summary>
        public Point GetMaxData(MaxEndPoint endPoint) {
            return Run(() => MaxPoint(endPoint, true));
        }

        /// <summary>最終セル（書式のみのセルを含む）の列 X と行 Y（0 始まり、無ければ -1）</summary>
        public Point GetMaxArea(MaxEndPoint endPoint = MaxEndPoint.None) {
            return Run(() => MaxPoint(endPoint, false));
        }

        private Point MaxPoint(MaxEndPoint endPoint, bool dataOnly) {
            ISheet s = Sheet;
            int mx = -1, my = -1;
            foreach (IRow row in Rows(s, 0, int.MaxValue)) {
                for (int x = row.LastCellNum - 1; x >= 0 && x > mx; x--) {
                    ICell c = row.GetCell(x);
                    if (c != null && (!dataOnly || c.CellType != CellType.Blank)) {
                        mx = x;
                        my = Math.Max(my, row.RowNum);
                        break;
                    }
                }
                if (row.RowNum > my && (dataOnly ? row.Cells.Exists(c => c.CellType != CellType.Blank) : row.Cells.Count > 0)) {
                    my = row.RowNum;
                }
            }
            if (endPoint == MaxEndPoint.All) {
                foreach (CellRangeAddress m in Merges(s)) {
                    mx = Math.Max(mx, m.LastColumn);
                    my = Math.Max(my, m.LastRow);
                }
            }
            return new Point(mx, my);
        }
        #endregion

        #region 行・列
        /// <summary>行をクリップボードへコピーし、dy が 0 以上ならそこへ貼り付ける</summary>
        public void RowCopy(int sy, int dy = -1) {
            Run(() => {
                ISheet s = Sheet;
                IRow row = s.GetRow(sy);
                clip = Capture(s, 0, sy, row == null ? 0 : row.LastCellNum - 1, sy);
                clip.WholeRow = true;
                if (dy >= 0) {
                    PasteClip(s, 0, dy);
                }
            });
        }

        /// <summary>クリップボードの内容を dy 行目の先頭に貼り付ける</summary>
        public void RowPaste(int dy) {
            Run(() => PasteClip(Sheet, 0, dy));
        }

        /// <summary>sy 行目の前に空行を挿入する</summary>
        public void RowInsert(int sy, int count = 1) {
            Run(() => {
                ISheet s = Sheet;
                if (sy <= s.LastRowNum) {
                    ShiftRows(s, sy, count);
                }
            });
        }

        /// <summary>sy 行目から count 行を削除して下の行を詰める</summary>
        public void RowDelete(int sy, int count = 1) {
            Run(() => {
                ISheet s = Sheet;
                int ey = sy + count - 1;
                RemoveMerges(s, 0, sy, int.MaxValue, ey);
                foreach (IRow row in Rows(s, sy, ey)) {
                    s.RemoveRow(row);
                }
                if (ey < s.LastRowNum) {
                    ShiftRows(s, ey + 1, -count);
                }
            });
        }

        /// <summary>sy 行目以降を n 行ずらす（結合はここで移す。sy を跨ぐ結合は伸ばす）</summary>
        private void ShiftRows(ISheet s, int sy, int n) {
            List<CellRangeAddress> moved = RemoveMerges(s, 0, sy, int.MaxValue, int.MaxValue);
            s.ShiftRows(sy, s.LastRowNum, n, true, false);
            foreach (CellRangeAddress m in moved) {
                AddMerge(s, new CellRangeAddress(m.FirstRow >= sy ? m.FirstRow + n : m.FirstRow, m.LastRow + n, m.FirstColumn, m.LastColumn));
            }
        }

        /// <summary>列 sx を列 dx へコピーする（値・書式・列幅）</summary>
        public void ColumnCopy(int sx, int dx) {
            Run(() => {
                ISheet s = Sheet;
                foreach (IRow row in Rows(s, 0, int.MaxValue)) {
                    MoveCell(row, sx, dx, false);
                }
                s.SetColumnWidth(dx, s.GetColumnWidth(sx));
            });
        }

        /// <summary>列 sx から count 列を削除して右の列を詰める</summary>
        public void ColumnDelete(int sx, int count) {
            Run(() => {
                ISheet s = Sheet;
                int last = -1;
                RemoveMerges(s, sx, 0, sx + count - 1, int.MaxValue);
                foreach (IRow row in Rows(s, 0, int.MaxValue)) {
                    last = Math.Max(last, row.LastCellNum - 1);
                    for (int x = sx; x < row.LastCellNum; x++) {
                        MoveCell(row, x + count, x, true);
                    }
                }
                for (int x = sx; x <= last; x++) {
                    s.SetColumnWidth(x, s.GetColumnWidth(x + count));
                }
                foreach (CellRangeAddress m in RemoveMerges(s, sx + count, 0, int.MaxValue, int.MaxValue)) {
                    AddMerge(s, new CellRangeAddress(m.FirstRow, m.LastRow, m.FirstColumn - count, m.LastColumn - count));
                }
            });
        }

        /// <summary>セル from の内容を to へ写す（move なら from を消す）</summary>
        private void MoveCell(IRow row, int from, int to, bool move) {
            ICell src = row.GetCell(from), dst = row.GetCell(to);
            ClipCell cc = src == null ? null : ClipCell.Of(src);
            if (dst != null) {
                row.RemoveCell(dst);
            }
            if (cc != null) {
                cc.WriteTo(row.CreateCell(to), this, 0);
                if (move) {
                    row.RemoveCell(src);
                }
            }
        }
        #endregion

        #region 実行とエラー
        /// <summary>操作を実行し、失敗したら ErrorNo/ErrorMessage を設定して Error を発生させる</summary>
        internal T Run<T>(Func<T> func) {
            int level = ++depth;
            try {
                return func();
            } catch (Exception ex) {
                if (level > 1) {
                    throw;
                }
                SetError(ErrOperation, ex.Message);
                if (Error == null) {
                    throw;
                }
                Error(this, new CreatorErrorEventArgs(ErrorNo, ErrorMessage));
                return default(T);
            } finally {
                depth--;
            }
        }

        internal void Run(Action action) {
            Run(() => { action(); return true; });
        }

        private void SetError(int no, string message) {
            ErrorNo = no;
            ErrorMessage = message;
        }
        #endregion

        #region セル操作（BaseCell から使う）
        /// <summary>範囲内の実在する行だけを返す</summary>
        internal static List<IRow> Rows(ISheet s, int y1, int y2) {
            var list = new List<IRow>();
            y2 = Math.Min(y2, s.LastRowNum);
            if ((long)y2 - y1 <= s.PhysicalNumberOfRows) {
                for (int y = y1; y <= y2; y++) {
                    IRow row = s.GetRow(y);
                    if (row != null) {
                        list.Add(row);
                    }
                }
            } else {
                var e = s.GetRowEnumerator();
                while (e.MoveNext()) {
                    var row = (IRow)e.Current;
                    if (row.RowNum >= y1 && row.RowNum <= y2) {
                        list.Add(row);
                    }
                }
            }
            return list;
        }

        internal static ICell GetCell(ISheet s, int x, int y) {
            IRow row = s.GetRow(y);
            return row == null ? null : row.GetCell(x);
        }

        internal static ICell GetOrCreateCell(ISheet s, int x, int y) {
            IRow row = s.GetRow(y) ?? s.CreateRow(y);
            return row.GetCell(x) ?? row.CreateCell(x);
        }

        /// <summary>シートの結合一覧（シートと同じ順に保持する写し）</summary>
        private List<CellRangeAddress> Merges(ISheet s) {
            List<CellRangeAddress> list;
            if (!mergeCache.TryGetValue(s, out list)) {
                list = new List<CellRangeAddress>();
                for (int i = 0; i < s.NumMergedRegions; i++) {
                    list.Add(s.GetMergedRegion(i));
                }
                mergeCache[s] = list;
            }
            return list;
        }

        /// <summary>結合を追加する</summary>
        internal void AddMerge(ISheet s, CellRangeAddress m) {
            s.AddMergedRegionUnsafe(m);
            Merges(s).Add(m);
        }

        /// <summary>範囲に掛かる結合を解除し、解除した結合を返す（結合の一覧だけを見る）</summary>
        internal List<CellRangeAddress> RemoveMerges(ISheet s, int x1, int y1, int x2, int y2) {
            List<CellRangeAddress> list = Merges(s), removed = new List<CellRangeAddress>();
            var hit = new List<int>();
            for (int i = 0; i < list.Count; i++) {
                CellRangeAddress m = list[i];
                if (m.FirstRow <= y2 && m.LastRow >= y1 && m.FirstColumn <= x2 && m.LastColumn >= x1) {
                    hit.Add(i);
                    removed.Add(m);
                }
            }
            if (hit.Count > 0) {
                s.RemoveMergedRegions(hit);
                for (int i = hit.Count - 1; i >= 0; i--) {
                    list.RemoveAt(hit[i]);
                }
            }
            return removed;
        }

        /// <summary>範囲をクリアする（mode: All, Value, Attributes）。実在する行だけを見る</summary>
        internal void ClearRange(int x1, int y1, int x2, int y2, string mode) {
            foreach (IRow row in Rows(Sheet, y1, y2)) {
                for (int x = x1, last = Math.Min(x2, row.LastCellNum - 1); x <= last; x++) {
                    ICell c = row.GetCell(x);
                    if (c == null) {
                        continue;
                    }
                    if (mode == "Value") {
                        c.SetBlank();
                    } else {
                        ClipCell keep = mode == "Attributes" ? ClipCell.Of(c) : null;
                        row.RemoveCell(c);
                        if (keep != null && keep.Type != CellType.Blank) {
                            keep.Style = null;
                            keep.WriteTo(row.CreateCell(x), this, 0);
                        }
                    }
                }
            }
        }

        /// <summary>範囲をクリップボードへコピーする</summary>
        internal void Copy(int x1, int y1, int x2, int y2) {
            clip = Capture(Sheet, x1, y1, x2, y2);
        }

        /// <summary>クリップボードを (x, y) を左上として貼り付ける</summary>
        internal void Paste(int x, int y) {
            PasteClip(Sheet, x, y);
        }

        private Clip Capture(ISheet s, int x1, int y1, int x2, int y2) {
            var captured = new Clip { Y = y1, W = x2 - x1 + 1, H = y2 - y1 + 1 };
            captured.Rows = new ClipCell[captured.H][];
            captured.Heights = new short[captured.H];
            foreach (IRow row in Rows(s, y1, y2)) {
                var cells = captured.Rows[row.RowNum - y1] = new ClipCell[captured.W];
                captured.Heights[row.RowNum - y1] = row.Height;
                for (int x = x1, last = Math.Min(x2, row.LastCellNum - 1); x <= last; x++) {
                    ICell cell = row.GetCell(x);
                    cells[x - x1] = cell == null ? null : ClipCell.Of(cell);
                }
            }
            foreach (CellRangeAddress m in Merges(s)) {
                if (m.FirstRow >= y1 && m.LastRow <= y2 && m.FirstColumn >= x1 && m.LastColumn <= x2) {
                    captured.Merges.Add(new CellRangeAddress(m.FirstRow - y1, m.LastRow - y1, m.FirstColumn - x1, m.LastColumn - x1));
                }
            }
            return captured;
        }

        private void PasteClip(ISheet s, int tx, int ty) {
            if (clip == null) {
                throw new InvalidOperationException("Nothing has been copied.");
            }
            RemoveMerges(s, tx, ty, clip.WholeRow ? int.MaxValue : tx + clip.W - 1, ty + clip.H - 1);
            for (int r = 0; r < clip.H; r++) {
                ClipCell[] cells = clip.Rows[r];
                IRow row = s.GetRow(ty + r);
                if (cells == null && row == null) {
                    continue;
                }
                if (row == null) {
                    row = s.CreateRow(ty + r);
                }
                if (cells != null) {
                    row.Height = clip.Heights[r];
                }
                int width = clip.WholeRow ? Math.Max(clip.W, row.LastCellNum) : clip.W;
                for (int c = 0; c < width; c++) {
                    ICell old = row.GetCell(tx + c);
                    if (old != null) {
                        row.RemoveCell(old);
                    }
                    ClipCell cc = cells == null || c >= clip.W ? null : cells[c];
                    if (cc != null) {
                        cc.WriteTo(row.CreateCell(tx + c), this, ty - clip.Y);
                    }
                }
            }
            foreach (CellRangeAddress m in clip.Merges) {
                AddMerge(s, new CellRangeAddress(m.FirstRow + ty, m.LastRow + ty, m.FirstColumn + tx, m.LastColumn + tx));
            }
        }

        /// <summary>数式の相対行参照を rows 行ずらす</summary>
        internal string ShiftFormula(string formula, int rows) {
            if (rows == 0) {
                return formula;
            }
            IFormulaParsingWorkbook pb = ParsingBook;
            var ptgs = FormulaParser.Parse(formula, pb, FormulaType.Cell, sheetNo);
            FormulaShifter shifter = FormulaShifter.CreateForRowCopy(sheetNo, Sheet.SheetName, 0, 0, rows, book.SpreadsheetVersion);
            return shifter.AdjustFormula(ptgs, sheetNo) ? FormulaRenderer.ToFormulaString((IFormulaRenderingWorkbook)pb, ptgs) : formula;
        }

        /// <summary>セルの表示形式を format にしたスタイルを返す（同じ組み合わせは使い回す）</summary>
        internal ICellStyle StyleWithFormat(ICellStyle orig, string format) {
            if (orig.GetDataFormatString() == format) {
                return orig;
            }
            string key = orig.Index + "\n" + format;
            ICellStyle style;
            if (!styleCache.TryGetValue(key, out style)) {
                style = book.CreateCellStyle();
                style.CloneStyleFrom(orig);
                style.DataFormat = book.CreateDataFormat().GetFormat(format);
                styleCache[key] = style;
            }
            return style;
        }

        /// <summary>セルの実際の値（数式は計算、できなければキャッシュ値）</summary>
        internal object Effective(ICell c, out CellType type) {
            type = c.CellType;
            if (type == CellType.Formula) {
                try {
                    if (evaluator == null) {
                        evaluator = book.GetCreationHelper().CreateFormulaEvaluator();
                    }
                    evaluator.ClearAllCachedResultValues();
                    CellValue v = evaluator.Evaluate(c);
                    type = v.CellType;
                    return type == CellType.Numeric ? (object)v.NumberValue : type == CellType.String ? v.StringValue
                        : type == CellType.Boolean ? (object)v.BooleanValue : type == CellType.Error ? FormulaError.ForInt(v.ErrorValue).String : null;
                } catch (Exception) {
                    type = c.CachedFormulaResultType;
                }
            }
            switch (type) {
                case CellType.Numeric: return c.NumericCellValue;
                case CellType.String: return c.StringCellValue;
                case CellType.Boolean: return c.BooleanCellValue;
                case CellType.Error: return FormulaError.ForInt(c.ErrorCellValue).String;
                default: return null;
            }
        }

        /// <summary>表示形式を適用した文字列</summary>
        internal string Formatted(ICell c) {
            if (c == null) {
                return "";
            }
            CellType type;
            object v = Effective(c, out type);
            if (type == CellType.Numeric) {
                return formatter.FormatRawCellContents((double)v, c.CellStyle.DataFormat, c.CellStyle.GetDataFormatString());
            }
            return type == CellType.Boolean ? ((bool)v ? "TRUE" : "FALSE") : Convert.ToString(v);
        }
        #endregion
    }

    /// <summary>クリップボードの内容（値・書式・行高・結合）</summary>
    internal class Clip {
        public int Y, W, H;
        public bool WholeRow;
        public ClipCell[][] Rows;
        public short[] Heights;
        public List<CellRangeAddress> Merges = new List<CellRangeAddress>();
    }

    /// <summary>コピーしたセル 1 つ</summary>
    internal class ClipCell {
        public CellType Type;
        public object Value;
        public string Formula;
        public ICellStyle Style;

        public static ClipCell Of(ICell c) {
            var cc = new ClipCell { Type = c.CellType, Style = c.CellStyle };
            switch (cc.Type) {
                case CellType.Formula: cc.Formula = c.CellFormula; break;
                case CellType.Numeric: cc.Value = c.NumericCellValue; break;
                case CellType.String: cc.Value = c.RichStringCellValue; break;
                case CellType.Boolean: cc.Value = c.BooleanCellValue; break;
                case CellType.Error: cc.Value = c.ErrorCellValue; break;
            }
            return cc;
        }

        /// <summary>セルへ書き込む（数式の相対行参照は rowShift 行ずらす）</summary>
        public void WriteTo(ICell c, CreatorBase creator, int rowShift) {
            if (Style != null) {
                c.CellStyle = Style;
            }
            switch (Type) {
                case CellType.Formula: c.SetCellFormula(creator.ShiftFormula(Formula, rowShift)); break;
                case CellType.Numeric: c.SetCellValue((double)Value); break;
                case CellType.String: c.SetCellValue((IRichTextString)Value); break;
                case CellType.Boolean: c.SetCellValue((bool)Value); break;
                case CellType.Error: c.SetCellErrorValue((byte)Value); break;
            }
        }
    }
}
