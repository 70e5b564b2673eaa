/*
 * Reads and writes cells of an XLS workbook through one XlsCreator instance, which the base
 * class's static Open or OpenReadOnly loads via OpenImpl or OpenReadOnlyImpl. All cell access goes
 * through the Xls property, which throws E95000 while xls is null, so calls must come after a
 * successful open and before the book is released. Integer coordinates are zero-based and are
 * checked against MAX_COL_INDEX and MAX_ROW_INDEX before the library is touched. The A1-style
 * overloads convert the address and delegate to the integer forms. The isReadOnlyOpen flag, set
 * during open, makes the write methods return without writing.
 */
using System;
using System.Diagnostics;
using System.Data;
using System.IO;
using System.Linq;
using AdvanceSoftware.ExcelCreator;
using AdvanceSoftware.ExcelCreator.Xls;
using GenericList.Common.Data;
using GenericList.Common.Exceptions;
using GenericList.Common.Util;
using GenericList.Runtime.Reporting.Taltavio.Common;
using GenericList.Runtime.Reporting.Taltavio.Edit.ReportBuilder;
using GenericList.Common.Resources;
using System.Collections.Generic;
using GenericList.Common.Consts;

namespace GenericList.Runtime.Reporting.Taltavio.DataExtractor {
    /// <summary>
    /// {XLS} 形式の Excel データの抽出を行うクラス
    /// </summary>
    public class ExcelDataExtractor : BaseExcelDataExtractor {

        /// <summary>列最大値</summary>
        private const int MAX_COL_INDEX = 255;

        /// <summary>行数最大値</summary>
        private const int MAX_ROW_INDEX = 65535;

        /// <summary>Excel オブジェクト</summary>
        private XlsCreator xls = null;


        /// <summary>Excel オブジェクト設定/取得 プロパティ</summary>
        private XlsCreator Xls {
            // Every library call is guarded here: xls is null until Open assigns it and again
            // after UnManagedDispose clears it, so any member using Xls then fails with E95000
            // instead of a NullReferenceException.
            get {
                if (this.xls == null) {
                    throw new ListSystemException("E95000");
                }

                return this.xls;
            } 
        }

        /// <summary>シート数</summary>
        public override int SheetCount {
            get { return Xls.SheetCount; }
        }

        /// <summary>アクティブなシート名</summary>
        public override string ActiveSheetName {
            get { return Xls.SheetName; }
            // The name is turned into a sheet number with SheetNo2, and that sheet is then
            // selected by number.
            set { Xls.SheetNo = Xls.SheetNo2(value); }
        }

        /// <summary>アクティブなシートの位置番号</summary>
        public override int ActiveSheetNo {
            // The number comes from the current sheet's name through SheetNo2, the same lookup the
            // name setter uses.
            get { return Xls.SheetNo2(Xls.SheetName); }
            set { Xls.SheetNo = value; }
        }

        /// <summary>数値セルをExcelデータ抽出時にどの様に出力するかを設定できます。</summary>
        public override GenericList.Common.Consts.Enums.DoubleCellValueMode DoubleCellValueMode {
            // Assignments are accepted and ignored, so values read through this class do not
            // change with this setting.
            set { } // Excel97はDoubleCellValueMode.DoubleOnlyのみ
        }

        /// <summary>
        /// 開く
        /// </summary>
        /// <param name="filePath"></param>
        protected override void OpenImpl(string filePath) {
            // Read-write load; it shares the existence check and error handling of Open(string,
            // bool).
            Open(filePath, false);
        }

        protected override void OpenReadOnlyImpl(string filePath) {
            // Same path as OpenImpl, but it loads with ReadBook and sets isReadOnlyOpen, which
            // turns the write methods into no-ops.
            Open(filePath, true);
        }

        /// <summary>
        /// Open
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="readOnly"></param>
        private void Open(string filePath, bool readOnly) {
            // This check runs before any library object is created, so a missing path raises
            // E94001 with the path added as an extra parameter and leaves xls as it was.
            if (!File.Exists(filePath)) {
                var ex = new ListSystemException("E94001", Word.Excel + Word.File);
                ex.AddExParam(filePath);
                throw ex;
            }
            // The Error handler is attached before loading so that errors raised during the read
            // already reach Xls_Error.
            xls = new XlsCreator();
            xls.Error += Xls_Error;
            isReadOnlyOpen = readOnly;

            int ret = -1;

            // The load runs inside an ExMutex using block, so that object is disposed as soon as
            // the load returns or throws.
            using (var mutex = new ExMutex()) {
                if (readOnly) {
                    // ReadBook serves read-only access and OpenBook read-write access. A negative
                    // return from either is treated as failure below.
                    ret = xls.ReadBook(filePath);
                }
                else {
                    ret = xls.OpenBook(filePath, "");
                }
            }

            // A negative result becomes E95001 carrying the library's ErrorNo and ErrorMessage. In
            // that case xls stays assigned, so Close still has an object to close.
            if (ret < 0) {
                throw new ListSystemException("E95001", xls.ErrorNo.ToString(), xls.ErrorMessage);
            }
        }

        /// <summary>
        /// Each library Error event is turned into E95002 with the event's error number and the
        /// sender's message. The sender is cast to XlsCreator because that is the only type this
        /// handler is attached to.
        /// </summary>
        void Xls_Error(object sender, CreatorErrorEventArgs e) {
            throw new ListSystemException("E95002", e.ErrorNo.ToString(), ((XlsCreator)sender).ErrorMessage);
        }  

        /// <summary>
        /// Excel ファイルを閉じる
        /// </summary>
        public override void Close() {
            // Closing without saving is the default.
            Close(false);
        }


        /// <summary>
        /// Excel ファイルを閉じる
        /// </summary>
        /// <param name="save">保存するか</param>
        public override void Close(bool save) {
            // The field is read directly rather than through Xls, so Close on a null xls returns
            // quietly instead of throwing E95000.
            if (this.xls == null) {
                return;
            }
            // The finally block makes Dispose run even when CloseBook throws, so disposal is
            // attempted either way.
            try {
                this.xls.CloseBook(save);
            }
            finally {
                Dispose();
            }
        }

        /// <summary>
        /// ワークシートのヘッダを設定および置換します
        /// </summary>
        /// <param name="left">左側の領域に表示したい内容</param>
        /// <param name="center">中央の領域に表示したい内容</param>
        /// <param name="right">右側の領域に表示したい内容</param>
        public override void SetHeader(string left, string center, string right) {
            // A read-only book ignores header changes silently rather than raising an error.
            if (isReadOnlyOpen) {
                return;
            }
            Xls.Header(left, center, right);
        }

        /// <summary>
        /// ワークシートのフッタを設定および置換します
        /// </summary>
        /// <param name="left">左側の領域に表示したい内容</param>
        /// <param name="center">中央の領域に表示したい内容</param>
        /// <param name="right">右側の領域に表示したい内容</param>
        public override void SetFooter(string left, string center, string right) {
            // Read-only books ignore footer changes in the same silent way.
            if (isReadOnlyOpen) {
                return;
            }
            Xls.Footer(left, center, right);
        }

        /// <summary>
        /// セルのデータを取得する
        /// </summary>
        /// <param name="x">横位置（0 から開始）</param>
        /// <param name="y">縦位置（0 から開始）</param>
        /// <returns>セルのデータ</returns>
        public override string GetData(int x, int y) {
            // Convert.ToString turns a null cell value into an empty string and otherwise uses the
            // value's own string form.
            return Convert.ToString(GetCell(x, y).Value);
        }

        /// <summary>
        /// 書式付きの文字列でセルのデータを取得する。ただし DateTime 型は変換してしまう
        /// </summary>
        /// <param name="x">横位置（0 から開始）</param>
        /// <param name="y">縦位置（0 から開始）</param>
        /// <returns>セルのデータ</returns>
        public override string GetFormattedData(int x, int y) {
            // The same bounds checks as GetData apply; only the text source differs.
            return GetCell(x, y).FormattedString;
        }


        /// <summary>
        /// GetData/GetFormattedData に共通する Excel オブジェクトの取得
        /// </summary>
        /// <param name="x">横位置（0 から開始）</param>
        /// <param name="y">縦位置（0 から開始）</param>
        /// <returns>セルのオブジェクト</returns>
        private Cell GetCell(int x, int y) {
            // Bounds are inclusive, x from 0 to 255 and y from 0 to 65535. Negative values raise
            // E95003 for x and E95004 for y. For example, x = 256 raises E95009 with "255" and
            // "256" as parameters.
            if ( x < 0 )
            {
                throw new ListSystemException("E95003", x.ToString());
            }
            if ( y < 0 )
            {
                throw new ListSystemException("E95004", y.ToString());
            }

            //列範囲超過
            if (MAX_COL_INDEX < x)
            {
                throw new ListSystemException("E95009", MAX_COL_INDEX.ToString(), x.ToString());
            }
            //行範囲超過
            if(MAX_ROW_INDEX < y)
            {
                throw new ListSystemException("E95010", MAX_ROW_INDEX.ToString(), y.ToString());
            }


            // Pos takes the column first and the row second, matching the x, y order used
            // throughout this class.
            return Xls.Pos(x, y);
        }

        /// <summary>
        /// セルのデータを取得する
        /// </summary>
        /// <param name="cell">Excel の行列の指定法（A1 等）</param>
        /// <returns>セルのデータ</returns>
        public override string GetData(string cell) {
            return Convert.ToString(GetCell(cell).Value);
        }

        /// <summary>
        /// 書式付きの文字列でセルのデータを取得する。ただし DateTime 型は変換してしまう
        /// </summary>
        /// <param name="cell">Excel の行列の指定法（A1 等）</param>
        /// <returns>セルのデータ</returns>
        public override string GetFormattedData(string cell) {
            return GetCell(cell).FormattedString;
        }

        /// <summary>
        /// GetData/GetFormattedData に共通する Excel オブジェクトの取得
        /// </summary>
        /// <param name="cell">Excel の行列の指定法（A1 等）</param>
        /// <returns>セルのオブジェクト</returns>
        private Cell GetCell(string cell) {
            // Only null or empty addresses are rejected here; any other text goes to the library's
            // Cell lookup unchanged.
            if (string.IsNullOrEmpty(cell)) {
                throw new ListSystemException("E95005");
            }
            return Xls.Cell(cell);
        }

        /// <summary>
        /// 指定された範囲のセルのデータを取得する
        /// </summary>
        /// <param name="sx">開始位置（0 から開始）</param>
        /// <param name="sy">開始位置（0 から開始）</param>
        /// <param name="ex">終了位置（0 から開始）</param>
        /// <param name="ey">終了位置（0 から開始）</param>
        /// <returns>セルのデータ</returns>
        public override DataTable GetData(int sx, int sy, int ex, int ey) {
            // Each cell becomes its raw value as a string; range validation and table building
            // happen in the shared GetCell.
            return GetCell(sx, sy, ex, ey, cell => { return Convert.ToString(cell.Value); });
        }

        /// <summary>
        /// 書式付きの文字列で指定された範囲のセルのデータを取得する。ただし DateTime 型は変換してしまう
        /// </summary>
        /// <param name="sx">開始位置（0 から開始）</param>
        /// <param name="sy">開始位置（0 から開始）</param>
        /// <param name="ex">終了位置（0 から開始）</param>
        /// <param name="ey">終了位置（0 から開始）</param>
        /// <returns>セルのデータ</returns>
        public override DataTable GetFormattedData(int sx, int sy, int ex, int ey) {
            return GetCell(sx, sy, ex, ey, cell => { return cell.FormattedString; });
        }

        /// <summary>
        /// GetData/GetFormattedData に共通する Excel オブジェクトの取得
        /// </summary>
        /// <param name="sx">開始位置（0 から開始）</param>
        /// <param name="sy">開始位置（0 から開始）</param>
        /// <param name="ex">終了位置（0 から開始）</param>
        /// <param name="ey">終了位置（0 から開始）</param>
        /// <param name="func">セルデータ取得用関数</param>
        /// <returns>セルのデータ</returns>
        private DataTable GetCell(int sx, int sy, int ex, int ey, Func<Cell, string> func) {
            // Both corners are range-checked on their own, start before end, with the same error
            // codes as the single-cell form.
            if ( sx < 0 )
            {
                throw new ListSystemException("E95003", sx.ToString());
            }
            if ( sy < 0 )
            {
                throw new ListSystemException("E95004", sy.ToString());
            }

            //列範囲超過
            if ( MAX_COL_INDEX < sx )
            {
                throw new ListSystemException("E95009", MAX_COL_INDEX.ToString(), sx.ToString());
            }
            //行範囲超過
            if ( MAX_ROW_INDEX < sy )
            {
                throw new ListSystemException("E95010", MAX_ROW_INDEX.ToString(), sy.ToString());
            }

            //終節点
            if ( ex < 0 )
            {
                throw new ListSystemException("E95003", ex.ToString());
            }
            if ( ey < 0 )
            {
                throw new ListSystemException("E95004", ey.ToString());
            }

            //列範囲超過
            if ( MAX_COL_INDEX < ex )
            {
                throw new ListSystemException("E95009", MAX_COL_INDEX.ToString(), ex.ToString());
            }
            //行範囲超過
            if ( MAX_ROW_INDEX < ey )
            {
                throw new ListSystemException("E95010", MAX_ROW_INDEX.ToString(), ey.ToString());
            }

            DataTable dt = new DataTable();

            // The range size is inclusive. For example, sx = 2 and ex = 4 give 3 columns. A start
            // after the end, such as sx = 4 and ex = 2, gives -1 and raises E95006 (E95007 for
            // rows).
            int cols = ex - sx + 1;
            int rows = ey - sy + 1;
            if (cols <= 0)
            {
                throw new ListSystemException("E95006", sx.ToString(), ex.ToString());
            }
            if (rows <= 0)
            {
                throw new ListSystemException("E95007", sy.ToString(), ey.ToString());
            }

            // Columns are typed as string and get no explicit name, so callers index them by
            // position; column c holds sheet column sx + c.
            for (int c = 0; c < cols; c++)
            {
                DataColumn dc = new DataColumn();
                dc.DataType = typeof(string);
                dt.Columns.Add(dc);
            }

            // Rows are filled top to bottom and each cell goes through func, so one loop serves
            // both raw and formatted output.
            for (int r = 0; r < rows; r++)
            {
                DataRow dr = dt.NewRow();
                for (int c = 0; c < cols; c++)
                {
                    int x = sx + c;
                    int y = sy + r;
                    dr[c] = func(Xls.Pos(x, y));
                }
                dt.Rows.Add(dr);
            }

            return dt;
        }

        /// <summary>
        /// 指定された範囲のセルのデータを取得する
        /// </summary>
        /// <param name="cell1">Excel の行列の指定法（A1 等）</param>
        /// <param name="cell2">Excel の行列の指定法（A1 等）</param>
        /// <returns>セルのデータ</returns>
        public override DataTable GetData(string cell1, string cell2) {
            // Each address is converted into zero-based column and row indices, and the integer
            // overload then performs all range checks.
            ExcelUtil.ConvertToCellIndex(cell1, out int sx, out int sy, true);
            ExcelUtil.ConvertToCellIndex(cell2, out int ex, out int ey, true);
            return GetData(sx, sy, ex, ey);
        }

        /// <summary>
        /// 書式付きの文字列で指定された範囲のセルのデータを取得する。ただし DateTime 型は変換してしまう
        /// </summary>
        /// <param name="cell1">Excel の行列の指定法（A1 等）</param>
        /// <param name="cell2">Excel の行列の指定法（A1 等）</param>
        /// <returns>セルのデータ</returns>
        public override DataTable GetFormattedData(string cell1, string cell2) {
            ExcelUtil.ConvertToCellIndex(cell1, out int sx, out int sy, true);
            ExcelUtil.ConvertToCellIndex(cell2, out int ex, out int ey, true);
            return GetFormattedData(sx, sy, ex, ey);
        }

        /// <summary>
        /// 指定された範囲のセルのデータを取得する
        /// </summary>
        /// <param name="sx">開始位置（0 から開始）</param>
        /// <param name="sy">開始位置（0 から開始）</param>
        /// <param name="ex">終了位置（0 から開始）</param>
        /// <param name="ey">終了位置（0 から開始）</param>
        /// <returns>セルのデータ</returns>
        public override List<List<object>> GetDataAsList(int sx, int sy, int ex, int ey) {
            // Null values and empty strings both come back as null, so blank cells are null in the
            // result, while non-string values are returned as they are.
            return GetCellAsList<object>(sx, sy, ex, ey, (cell) => {
                object value = cell.Value;
                return null == value || (value.GetType() == typeof(string) && string.IsNullOrEmpty((string)value)) ? null : value;
            });
        }

        /// <summary>
        /// 書式付きの文字列で指定された範囲のセルのデータを取得する。ただし DateTime 型は変換してしまう
        /// </summary>
        /// <param name="sx">開始位置（0 から開始）</param>
        /// <param name="sy">開始位置（0 から開始）</param>
        /// <param name="ex">終了位置（0 から開始）</param>
        /// <param name="ey">終了位置（0 から開始）</param>
        /// <returns>セルのデータ</returns>
        public override List<List<string>> GetFormattedDataAsList(int sx, int sy, int ex, int ey) {
            // Formatted text is returned as it is, without the empty-to-null mapping that
            // GetDataAsList applies.
            return GetCellAsList<string>(sx, sy, ex, ey, (cell) => { return cell.FormattedString; });
        }

        /// <summary>
        /// GetData/GetFormattedData に共通する Excel オブジェクトの取得
        /// </summary>
        /// <param name="sx">開始位置（0 から開始）</param>
        /// <param name="sy">開始位置（0 から開始）</param>
        /// <param name="ex">終了位置（0 から開始）</param>
        /// <param name="ey">終了位置（0 から開始）</param>
        /// <param name="func">セルデータ取得用関数</param>
        /// <returns>セルのデータ</returns>
        private List<List<T>> GetCellAsList<T>(int sx, int sy, int ex, int ey, Func<Cell, T> func) {
            // The validation order and error codes match the DataTable form of GetCell, so both
            // list and table readers reject the same inputs.
            if (sx < 0) {
                throw new ListSystemException("E95003", sx.ToString());
            }
            if (sy < 0) {
                throw new ListSystemException("E95004", sy.ToString());
            }

            //列範囲超過
            if (MAX_COL_INDEX < sx) {
                throw new ListSystemException("E95009", MAX_COL_INDEX.ToString(), sx.ToString());
            }
            //行範囲超過
            if (MAX_ROW_INDEX < sy) {
                throw new ListSystemException("E95010", MAX_ROW_INDEX.ToString(), sy.ToString());
            }

            //終節点
            if (ex < 0) {
                throw new ListSystemException("E95003", ex.ToString());
            }
            if (ey < 0) {
                throw new ListSystemException("E95004", ey.ToString());
            }

            //列範囲超過
            if (MAX_COL_INDEX < ex) {
                throw new ListSystemException("E95009", MAX_COL_INDEX.ToString(), ex.ToString());
            }
            //行範囲超過
            if (MAX_ROW_INDEX < ey) {
                throw new ListSystemException("E95010", MAX_ROW_INDEX.ToString(), ey.ToString());
            }

            // For example, sy = 10 and ey = 12 give 3 rows, so the result has 3 inner lists, each
            // with cols elements.
            int cols = ex - sx + 1;
            int rows = ey - sy + 1;
            if (cols <= 0) {
                throw new ListSystemException("E95006", sx.ToString(), ex.ToString());
            }
            if (rows <= 0) {
                throw new ListSystemException("E95007", sy.ToString(), ey.ToString());
            }

            // The outer list holds rows and each inner list runs left to right, so data[r][c] is
            // the cell at (sx + c, sy + r).
            var data = new List<List<T>>();
            for (int r = 0; r < rows; r++) {
                var row = new List<T>();
                for (int c = 0; c < cols; c++) {
                    int x = sx + c;
                    int y = sy + r;
                    row.Add(func(Xls.Pos(x, y)));
                }
                data.Add(row);
            }
            return data;
        }

        /// <summary>
        /// 指定された範囲のセルのデータを取得する
        /// </summary>
        /// <param name="cell1">Excel の行列の指定法（A1 等）</param>
        /// <param name="cell2">Excel の行列の指定法（A1 等）</param>
        /// <returns>セルのデータ</returns>
        public override List<List<object>> GetDataAsList(string cell1, string cell2) {
            // Both addresses must be non-empty; if either is null or empty, E95005 is raised
            // before any conversion.
            if (string.IsNullOrEmpty(cell1)) {
                throw new ListSystemException("E95005");
            }

            if (string.IsNullOrEmpty(cell2)) {
                throw new ListSystemException("E95005");
            }
            ExcelUtil.ConvertToCellIndex(cell1, out int sx, out int sy, true);
            ExcelUtil.ConvertToCellIndex(cell2, out int ex, out int ey, true);
            return GetDataAsList(sx, sy, ex, ey);
        }

        /// <summary>
        /// 書式付きの文字列で指定された範囲のセルのデータを取得する。ただし DateTime 型は変換してしまう
        /// </summary>
        /// <param name="cell1">Excel の行列の指定法（A1 等）</param>
        /// <param name="cell2">Excel の行列の指定法（A1 等）</param>
        /// <returns>セルのデータ</returns>
        public override List<List<string>> GetFormattedDataAsList(string cell1, string cell2) {
            if (string.IsNullOrEmpty(cell1)) {
                throw new ListSystemException("E95005");
            }

            if (string.IsNullOrEmpty(cell2)) {
                throw new ListSystemException("E95005");
            }
            ExcelUtil.ConvertToCellIndex(cell1, out int sx, out int sy, true);
            ExcelUtil.ConvertToCellIndex(cell2, out int ex, out int ey, true);
            return GetFormattedDataAsList(sx, sy, ex, ey);
        }

        /// <summary>
        /// セルにデータを置く
        /// </summary>
        /// <param name="x">横位置（0 から開始）</param>
        /// <param name="y">縦位置（0 から開始）</param>
        /// <param name="value">値</param>
        public override void SetData(int x, int y, object value) {
            // A read-only book returns before validation, so bad coordinates are not reported in
            // that mode.
            if (isReadOnlyOpen) {
                return;
            }
            if ( x < 0 )
            {
                throw new ListSystemException("E95003", x.ToString());
            }
            if ( y < 0 )
            {
                throw new ListSystemException("E95004", y.ToString());
            }

            //列範囲超過
            if (MAX_COL_INDEX < x)
            {
                throw new ListSystemException("E95009", MAX_COL_INDEX.ToString(), x.ToString());
            }
            //行範囲超過
            if(MAX_ROW_INDEX < y)
            {
                throw new ListSystemException("E95010", MAX_ROW_INDEX.ToString(), y.ToString());
            }

            Xls.Pos(x, y).Value = value;
        }

        /// <summary>
        /// セルにデータを置く
        /// </summary>
        /// <param name="cell">Excel の行列の指定法（A1 等）</param>
        /// <param name="value">値</param>
        public override void SetData(string cell, object value) {
            // The read-only return comes before the address check, so an empty address goes
            // unreported in read-only mode.
            if (isReadOnlyOpen) {
                return;
            }
            if (string.IsNullOrEmpty(cell)) {
                throw new ListSystemException("E95005");
            }
            Xls.Cell(cell).Value = value;
        }

        /// <summary>
        /// List で指定されたデータを置く
        /// </summary>
        /// <param name="x">起点横位置（0 から開始）</param>
        /// <param name="y">起点左縦位置（0 から開始）</param>
        /// <param name="values">置く値</param>
        public override void SetDataWithList(int x, int y, List<List<object>> values)
        {
            if (isReadOnlyOpen) {
                return;
            }
            if ( x < 0 )
            {
                throw new ListSystemException("E95003", x.ToString());
            }
            if ( y < 0 )
            {
                throw new ListSystemException("E95004", y.ToString());
            }

            //列範囲超過
            if ( MAX_COL_INDEX < x )
            {
                throw new ListSystemException("E95009", MAX_COL_INDEX.ToString(), x.ToString());
            }
            //行範囲超過
            if ( MAX_ROW_INDEX < y )
            {
                throw new ListSystemException("E95010", MAX_ROW_INDEX.ToString(), y.ToString());
            }
            // A null grid raises E95013; an empty list writes nothing.
            if (null == values) {
                throw new ListSystemException("E95013");
            }

            // The row limit requires y plus the row count to be at most 65535. For example, y =
            // 65530 with 5 rows gives 65535 and passes; with 6 rows it gives 65536 and raises
            // E95015.
            if (MAX_ROW_INDEX < (y + values.Count)) throw new ListSystemException("E95015");

            // The width is taken from the longest non-null row, so ragged rows are allowed. The
            // Count == 0 guard is needed because Max throws on an empty sequence. For example,
            // with x = 250 a widest row of 6 gives 256 and raises E95014, while 5 passes.
            int colCount = values.Count == 0 ? 0 : values.Max(r => null != r ? r.Count : 0);
            if (MAX_COL_INDEX < (x + colCount)) throw new ListSystemException("E95014");

            for (int r = 0; r < values.Count; r++) {
                var row = values[r];
                // A null row is skipped but still uses up a row index, so that sheet row is left
                // untouched.
                if (null != row) {
                    for (int c = 0; c < row.Count; c++) {
                        int xPos = x + c;
                        int yPos = y + r;

                        var cell = row[c];
                        // A null element leaves the existing cell content in place, while
                        // DBNull.Value writes an empty string, so callers can tell "skip" from
                        // "blank".
                        if (null != cell) {
                            Xls.Pos(xPos, yPos).Value = cell == DBNull.Value ? "" : cell;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// List で指定されたデータを置く
        /// </summary>
        /// <param name="cell">起点 Excel の行列の指定法（A1 等） 縦１行(rows.Count) x 横 (row.Count) 個の要素を入れる</param>
        /// <param name="values">置く値</param>
        public override void SetDataWithList(string cell, List<List<object>> values) {
            // Read-only mode is handled by the integer overload, after this address has been
            // checked and converted.
            if (string.IsNullOrEmpty(cell)) {
                throw new ListSystemException("E95005");
            }
            ExcelUtil.ConvertToCellIndex(cell, out int sx, out int sy, true);
            SetDataWithList(sx, sy, values);
        }

        /// <summary>
        /// 指定位置から指定された行数を削除する
        /// </summary>
        /// <param name="sy">開始位置（0 から開始）</param>
        /// <param name="deleteCount">削除する行数</param>
        public override void RowDelete(int sy, int deleteCount) {
            // A read-only book returns before the start row and count are validated.
            if (isReadOnlyOpen) {
                return;
            }
            if ( sy < 0 )
            {
                throw new ListSystemException("E95004", sy.ToString());
            }

            //行範囲超過
            if ( MAX_ROW_INDEX < sy )
            {
                throw new ListSystemException("E95010", MAX_ROW_INDEX.ToString(), sy.ToString());
            }

            //削除行チェック
            if (deleteCount <= 0)
            {
                throw new ListSystemException("E95011", deleteCount.ToString());
            }

            // ey is the row just past the deleted block. For example, sy = 65530 with deleteCount
            // = 5 gives 65535 and passes, while 6 gives 65536 and raises E95012.
            int ey = sy + deleteCount;

            //行範囲超過
            if (MAX_ROW_INDEX < ey)
            {
                throw new ListSystemException("E95012");
            }
            
            // The library call takes the start row and a count, not an end row.
            Xls.RowDelete(sy, deleteCount);
        }

        /// <summary>
        /// Excel 使用済み領域の最大値を取得する（非表示＋編集済み）
        /// </summary>
        /// <param name="x">X 座標の最大値</param>
        /// <param name="y">Y 座標の最大値</param>
        public override void GetMaxDataCellArea(out int x, out int y)
        {
        
            // MaxEndPoint.All asks the library for the furthest used point. Its X is copied to the
            // column out parameter and its Y to the row out parameter.
            System.Drawing.Point pt = Xls.GetMaxData(MaxEndPoint.All);
            x = pt.X;
            y = pt.Y;

        }

        /// <summary>
        /// セルをクリアする（セルの個別の設定も消す）
        /// </summary>
        /// <param name="x">横位置（0 から開始）</param>
        /// <param name="y">縦位置（0 から開始）</param>
        /// <param name="mode">クリアのタイプ</param>
        public override void ClearCell(int x, int y, ClearCellMode mode = ClearCellMode.All) {
            if (isReadOnlyOpen) {
                return;
            }
            // These bounds match the readers, so any cell that can be read can also be cleared.
            if ( x < 0 )
            {
                throw new ListSystemException("E95003", x.ToString());
            }
            if ( y < 0 )
            {
                throw new ListSystemException("E95004", y.ToString());
            }

            //列範囲超過
            if (MAX_COL_INDEX < x)
            {
                throw new ListSystemException("E95009", MAX_COL_INDEX.ToString(), x.ToString());
            }
            //行範囲超過
            if (MAX_ROW_INDEX < y)
            {
                throw new ListSystemException("E95010", MAX_ROW_INDEX.ToString(), y.ToString());
            }
            // The mode goes straight to the library and defaults to ClearCellMode.All from the
            // signature.
            Xls.Pos(x, y).Clear(mode);
        }

        /// <summary>
        /// セルをクリアする（セルの個別の設定も消す）
        /// </summary>
        /// <param name="cell">Excel の行列の指定法（A1 等）</param>
        /// <param name="mode">クリアのタイプ</param>
        public override void ClearCell(string cell, ClearCellMode mode = ClearCellMode.All) {
            if (isReadOnlyOpen) {
                return;
            }
            if (string.IsNullOrEmpty(cell)) {
                throw new ListSystemException("E95005");
            }
            Xls.Cell(cell).Clear(mode);
        }

        /// <summary>
        /// 指定された範囲のセルをクリアする（セルの個別の設定も消す）
        /// </summary>
        /// <param name="sx">開始位置（0 から開始）</param>
        /// <param name="sy">開始位置（0 から開始）</param>
        /// <param name="ex">終了位置（0 から開始）</param>
        /// <param name="ey">終了位置（0 から開始）</param>
        /// <param name="mode">クリアのタイプ</param>
        public override void ClearCell(int sx, int sy, int ex, int ey, ClearCellMode mode = ClearCellMode.All) {
            if (isReadOnlyOpen) {
                return;
            }
            // Each corner is validated on its own against the same inclusive bounds. All four
            // coordinates then go to the range form of Pos in start-then-end order.
            if ( sx < 0 )
            {
                throw new ListSystemException("E95003", sx.ToString());
            }
            if ( sy < 0 )
            {
                throw new ListSystemException("E95004", sy.ToString());
            }

            //列範囲超過
            if ( MAX_COL_INDEX < sx )
            {
                throw new ListSystemException("E95009", MAX_COL_INDEX.ToString(), sx.ToString());
            }
            //行範囲超過
            if ( MAX_ROW_INDEX < sy )
            {
                throw new ListSystemException("E95010", MAX_ROW_INDEX.ToString(), sy.ToString());
            }

            //終節点
            if ( ex < 0 )
            {
                throw new ListSystemException("E95003", ex.ToString());
            }
            if ( ey < 0 )
            {
                throw new ListSystemException("E95004", ey.ToString());
            }

            //列範囲超過
            if ( MAX_COL_INDEX < ex )
            {
                throw new ListSystemException("E95009", MAX_COL_INDEX.ToString(), ex.ToString());
            }
            //行範囲超過
            if ( MAX_ROW_INDEX < ey )
            {
                throw new ListSystemException("E95010", MAX_ROW_INDEX.ToString(), ey.ToString());
            }

            Xls.Pos(sx, sy, ex, ey).Clear(mode);
        }

        /// <summary>
        /// 指定された範囲のセルをクリアする（セルの個別の設定も消す）
        /// </summary>
        /// <param name="cell1">Excel の行列の指定法（A1 等）</param>
        /// <param name="cell2">Excel の行列の指定法（A1 等）</param>
        /// <param name="mode">クリアのタイプ</param>
        public override void ClearCell(string cell1, string cell2, ClearCellMode mode = ClearCellMode.All) {
            if (isReadOnlyOpen) {
                return;
            }
            // Both addresses must be non-empty before conversion; otherwise E95005 is raised.
            if (string.IsNullOrEmpty(cell1)) {
                throw new ListSystemException("E95005");
            }

            if (string.IsNullOrEmpty(cell2)) {
                throw new ListSystemException("E95005");
            }
            // The converted indices go to the integer overload, which repeats the read-only check
            // and validates every corner.
            ExcelUtil.ConvertToCellIndex(cell1, out int sx, out int sy, true);
            ExcelUtil.ConvertToCellIndex(cell2, out int ex, out int ey, true);
            ClearCell(sx, sy, ex, ey, mode);
        }

        /// <summary>
        /// 非マネージドリソースの解放
        /// </summary>
        protected override void UnManagedDispose() {
            // Exceptions from the library's Dispose are written to Trace and swallowed, so this
            // method does not throw. Setting xls to null afterwards makes later calls through Xls
            // raise E95000 and makes Close return at once.
            try {
                if (this.xls != null) {
                    this.xls.Dispose();
                    this.xls = null;
                }
            }
            catch (Exception ex) {
                Trace.WriteLine(ex.ToString());
            }
        }

    }
}
