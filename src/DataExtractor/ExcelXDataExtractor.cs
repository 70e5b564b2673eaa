/*
 * Reads and writes cells of an .xlsx workbook through ExcelCreator's XlsxCreator. Open has to come
 * first: it creates the creator, records the read-only flag and opens the book, and every later
 * member reaches the creator through the Xlsx property, which throws E95000 when no creator
 * exists. Members that take indexes check zero-based column and row values against the sheet
 * limits and address cells with Pos. Members that take address strings either convert them with
 * ExcelUtil.ConvertToCellIndex and call the index overloads, or pass them to Cell. Header, footer,
 * data writes, clears and row deletion return without doing anything in read-only mode. Close
 * closes the book, saving only if asked, then disposes; UnManagedDispose releases the creator and
 * clears the field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using AdvanceSoftware.ExcelCreator;
using AdvanceSoftware.ExcelCreator.Xlsx;
using GenericList.Runtime.Reporting.Taltavio.Common;
using GenericList.Common.Consts;
using Enums = GenericList.Common.Consts.Enums;
using GenericList.Common.Exceptions;
using GenericList.Common.Resources;
using GenericList.Common.Util;
using GenericList.Runtime.Reporting.Taltavio.Edit.ReportBuilder;

namespace GenericList.Runtime.Reporting.Taltavio.DataExtractor {
    /// <summary>
    /// Excelデータ抽出クラス
    /// </summary>
    public class ExcelXDataExtractor : BaseExcelDataExtractor {

        // 最大列数
        private const int MAX_COL_INDEX = 16383;

        // 最大行数
        private const int MAX_ROW_INDEX = 1048575;

        // ExcelCreator.Xlsx
        private XlsxCreator xlsx = null;

        /// <summary>
        /// ExcelCreator.Xlsx
        /// </summary>
        private XlsxCreator Xlsx {
            // Every other member reaches the creator through this getter, so a call made before
            // Open has created it, or after UnManagedDispose has cleared it, fails here with
            // E95000 rather than with a null reference.
            get {
                // Xlsxが生成できていなければエラー
                if (this.xlsx == null) {
                    throw new ListSystemException("E95000");   // 予期せぬエラー
                }

                return xlsx;
            }
        }

        /// <summary>
        /// シート枚数を取得できます。
        /// </summary>
        public override int SheetCount {
            get {
                // The count is read from the open workbook on each access and is not cached here.
                return Xlsx.SheetCount;
            }
        }

        /// <summary>
        /// 有効なシートのシート名を取得・設定できます。
        /// </summary>
        public override string ActiveSheetName {
            get {
                // Returns the name of whichever sheet the creator has selected at this moment.
                return Xlsx.SheetName;
            }
            // SheetNo2 maps the name to its zero-based number, and the sheet is then selected by
            // number, so this setter and the ActiveSheetNo getter use the same name-to-number
            // lookup.
            set {
                // シート名で設定
                Xlsx.SheetNo = Xlsx.SheetNo2(value);
            }
        }

        /// <summary>
        /// 有効なシートのシート番号を取得・設定できます。シート番号は0から始まります。
        /// </summary>
        public override int ActiveSheetNo {
            // No number is stored in this class; on each read the current sheet's name is looked
            // up again, so the result follows the creator's selected sheet.
            get {
                // シート番号を取得
                return Xlsx.SheetNo2(Xlsx.SheetName);
            }
            // The value is passed on unchanged, and this class does no range check on sheet
            // numbers.
            set {
                // シート番号で設定
                Xlsx.SheetNo = value;
            }
        }

        /// <summary>
        /// 数値セルをExcelデータ抽出時にどの様に出力するかを設定できます。
        /// </summary>
        public override GenericList.Common.Consts.Enums.DoubleCellValueMode DoubleCellValueMode {
            // This property can only be set. The project enum is mapped member by member onto the
            // library enum of the same name.
            set {
                // Any value other than the two handled cases matches no case and leaves the
                // creator's mode as it was.
                switch (value) {
                case Enums.DoubleCellValueMode.AsRealValue:
                    Xlsx.DoubleCellValueMode = AdvanceSoftware.ExcelCreator.DoubleCellValueMode.AsRealValue;
                    break;
                case Enums.DoubleCellValueMode.AsDisplayValue:
                    Xlsx.DoubleCellValueMode = AdvanceSoftware.ExcelCreator.DoubleCellValueMode.AsDisplayValue;
                    break;
                }
            }
        }

        /// <summary>
        /// 指定したExcelファイルを使います。
        /// </summary>
        /// <param name="filePath">ファイル名(フルパス)</param>
        protected override void OpenImpl(string filePath) {
            // Both open entry points share Open and differ only in the read-only flag.
            Open(filePath, false);
        }

        /// <summary>
        /// 指定したExcelファイルを参照だけモードで使います。
        /// </summary>
        /// <param name="filePath">ファイル名(フルパス)</param>
        protected override void OpenReadOnlyImpl(string filePath) {
            Open(filePath, true);
        }

        /// <summary>
        /// 指定したExcelファイルを使います。
        /// </summary>
        /// <param name="filePath">ファイル名(フルパス)</param>
        /// <param name="readOnly">参照だけモード</param>
        private void Open(string filePath, bool readOnly) {
            //------------------------------//
            // 指定されたファイルが見つからない場合はエラー
            //------------------------------//
            if (!File.Exists(filePath)) {
                // The message parameter is made from the resource words for Excel and file, and
                // the path is added as an extra parameter so the missing path shows in the error.
                ListSystemException ex = new ListSystemException("E94001", new string[] { Word.Excel + Word.File });
                ex.AddExParam(filePath);
                throw ex;
            }

            // Xlsxの生成
            xlsx = new XlsxCreator();
            // The handler is attached before the book is opened, so library errors raised during
            // ReadBook or OpenBook also reach Xlsx_Error and surface as E95002.
            xlsx.Error += new CreatorErrorEventHandler(Xlsx_Error);

            //------------------------------//
            // ファイルのオープン
            //------------------------------//
            this.isReadOnlyOpen = readOnly;
            // The variable is declared outside the using block so that the result is still
            // available after the mutex is disposed.
            int openRetCode = -1;
            // ReadBook or OpenBook runs while the ExMutex is held, and the using block disposes
            // the mutex whether the call returns or throws.
            using (ExMutex mutex = new ExMutex()) {     
                // Read-only mode uses ReadBook. Otherwise OpenBook gets the path and an empty
                // second argument.
                openRetCode = readOnly ? xlsx.ReadBook(filePath) : xlsx.OpenBook(filePath, "");
            }
            // A negative return code marks a failed open. The creator's error number and message
            // are passed into E95001, and the xlsx field stays assigned at this point.
            if (openRetCode < 0) {
                throw new ListSystemException("E95001", new string[] { xlsx.ErrorNo.ToString(), xlsx.ErrorMessage }); // ExcelCreatorの実行時エラー
            }
        }

        /// <summary>
        /// ExcelCreatorのエラーハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Xlsx_Error(object sender, CreatorErrorEventArgs e) {
            // Turns the library's error event into a thrown exception that carries the error
            // number from the event args and the message from the creator that raised it.
            throw new ListSystemException("E95002", new string[] { e.ErrorNo.ToString(), ((XlsxCreator)sender).ErrorMessage }); // ExcelCreatorの実行時エラー
        }

        /// <summary>
        /// Excelデータ抽出のリソースを解放. 実行時、保存しません。
        /// </summary>
        public override void Close() {
            // The parameterless overload never saves changes.
            Close(false);
        }

        /// <summary>
        /// Excelデータ抽出のリソースを解放. 保存はオプションで指定可能
        /// </summary>
        /// <param name="save">保存するかどうか</param>
        public override void Close(bool save) {
            // 閉じる際にUnManagedオブジェクトを解放
            if (this.xlsx == null) {
                // There is nothing to close when no book was opened or the creator has already
                // been released.
                return;
            }
            try {
                // The save argument decides whether CloseBook writes the workbook back before it
                // closes.
                xlsx.CloseBook(save);
            } finally {
                // This runs in finally, so disposal still happens when CloseBook throws.
                Dispose();
            }
        }

        /// <summary>
        /// ヘッダーを指定します。入力ができるのは引数の順番で左・中央・右です。
        /// </summary>
        /// <param name="left">ヘッダ左</param>
        /// <param name="center">ヘッダ中央</param>
        /// <param name="right">ヘッダ右</param>
        public override void SetHeader(string left, string center, string right) {
            // In read-only mode the header is left unchanged and no error is raised.
            if (this.isReadOnlyOpen) {
                return;
            }
            // The left, center and right sections are passed through in that order.
            Xlsx.Header(left, center, right);
        }

        /// <summary>
        /// フッターを指定します。入力ができるのは引数の順番で左・中央・右です。
        /// </summary>
        /// <param name="left">フッタ左</param>
        /// <param name="center">フッタ中央</param>
        /// <param name="right">フッタ右</param>
        public override void SetFooter(string left, string center, string right) {
            // The footer follows the same read-only rule as SetHeader.
            if (this.isReadOnlyOpen) {
                return;
            }
            Xlsx.Footer(left, center, right);
        }

        /// <summary>
        /// データを取得
        /// </summary>
        /// <param name="x">指定を行う列番号</param>
        /// <param name="y">指定を行う行番号</param>
        /// <returns>Excelのデータ(表示はされていない)</returns>
        public override string GetData(int x, int y) {
            // Convert.ToString turns a null cell value into an empty string, and any other value
            // into its own string form, so the raw value comes back without the cell's display
            // format.
            return Convert.ToString(GetCell(x, y).Value);
        }

        /// <summary>
        /// 表示された状態のデータを取得
        /// </summary>
        /// <param name="x">指定を行う列番号</param>
        /// <param name="y">指定を行う行番号</param>
        /// <returns>Excelのデータ(表示されている形)</returns>
        public override string GetFormattedData(int x, int y) {
            // FormattedString is the text as the cell's display format renders it, which is what
            // sets this apart from GetData.
            return GetCell(x, y).FormattedString;
        }

        /// <summary>
        /// Cell情報を取得
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private Cell GetCell(int x, int y) {
            //------------------------------//
            // 引数チェック
            //------------------------------//
            if (x < 0) {
                // x is a zero-based column index, so -1 fails here with E95003.
                throw new ListSystemException("E95003", new string[] { x.ToString() });
            }
            if (y < 0) {
                throw new ListSystemException("E95004", new string[] { y.ToString() });
            }
            // 16383 is the last zero-based column of an xlsx sheet, which has 16,384 columns, so x
            // = 16384 throws E95009 with both the limit and the value.
            if (x > MAX_COL_INDEX) {
                throw new ListSystemException("E95009", new string[] { MAX_COL_INDEX.ToString(), x.ToString() });
            }
            // 1048575 is the last zero-based row of the sheet's 1,048,576 rows, so y = 1048576
            // throws E95010.
            if (y > MAX_ROW_INDEX) {
                throw new ListSystemException("E95010", new string[] { MAX_ROW_INDEX.ToString(), y.ToString() });
            }

            // Pos takes the column first and the row second, the same x, y order the public
            // overloads use.
            return Xlsx.Pos(x, y);
        }

        /// <summary>
        /// データを取得
        /// </summary>
        /// <param name="cell">指定を行うセル番地</param>
        /// <returns>Excelのデータ(表示はされていない)</returns>
        public override string GetData(string cell) {
            // This uses the same conversion as the index overload, but finds the cell by its
            // address string.
            return Convert.ToString(GetCell(cell).Value);
        }

        /// <summary>
        /// 表示された状態のデータを取得
        /// </summary>
        /// <param name="cell">指定を行うセル番地</param>
        /// <returns>Excelのデータ(表示されている形)</returns>
        public override string GetFormattedData(string cell) {
            return GetCell(cell).FormattedString;
        }

        /// <summary>
        /// Cell情報を取得
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        private Cell GetCell(string cell) {
            // 引数チェック
            if (string.IsNullOrEmpty(cell)) {
                // Only null or empty addresses are rejected here; resolving any other address is
                // left to the creator's Cell lookup.
                throw new ListSystemException("E95005");
            }

            return Xlsx.Cell(cell);
        }

        /// <summary>
        /// データを取得
        /// </summary>
        /// <param name="sx">指定を行う列開始位置</param>
        /// <param name="sy">指定を行う行開始位置</param>
        /// <param name="ex">指定を行う列終了位置</param>
        /// <param name="ey">指定を行う行終了位置</param>
        /// <returns>Excelのデータ(表示はされていない)</returns>
        public override DataTable GetData(int sx, int sy, int ex, int ey) {
            // Hands the shared range reader a selector that turns each raw value into a string, so
            // empty cells become empty strings.
            return GetCell(sx, sy, ex, ey, (cell) => {
                return Convert.ToString(cell.Value);
            });
        }

        /// <summary>
        /// 表示された状態のデータを取得
        /// </summary>
        /// <param name="sx">指定を行う列開始位置</param>
        /// <param name="sy">指定を行う行開始位置</param>
        /// <param name="ex">指定を行う列終了位置</param>
        /// <param name="ey">指定を行う行終了位置</param>
        /// <returns>Excelのデータ(表示されている形)</returns>
        public override DataTable GetFormattedData(int sx, int sy, int ex, int ey) {
            // Walks the range the same way as GetData, but each cell yields its formatted string.
            return GetCell(sx, sy, ex, ey, (cell) => {
                return cell.FormattedString;
            });
        }

        /// <summary>
        /// セルを取得
        /// </summary>
        /// <param name="sx"></param>
        /// <param name="sy"></param>
        /// <param name="ex"></param>
        /// <param name="ey"></param>
        /// <param name="func"></param>
        /// <returns></returns>
        private System.Data.DataTable GetCell(int sx, int sy, int ex, int ey, Func<Cell, string> func) {
            //------------------------------//
            // 引数チェック
            //------------------------------//
            if (sx < 0) {
                // Each of the four bounds is checked against zero and the sheet limits on its own,
                // before the size of the range is worked out.
                throw new ListSystemException("E95003", new string[] { sx.ToString() });
            }
            if (sy < 0) {
                throw new ListSystemException("E95004", new string[] { sy.ToString() });
            }
            if (sx > MAX_COL_INDEX) {
                throw new ListSystemException("E95009", new string[] { MAX_COL_INDEX.ToString(), sx.ToString() });
            }
            if (sy > MAX_ROW_INDEX) {
                throw new ListSystemException("E95010", new string[] { MAX_ROW_INDEX.ToString(), sy.ToString() });
            }
            if (ex < 0) {
                throw new ListSystemException("E95003", new string[] { ex.ToString() });
            }
            if (ey < 0) {
                throw new ListSystemException("E95004", new string[] { ey.ToString() });
            }
            if (ex > MAX_COL_INDEX) {
                throw new ListSystemException("E95009", new string[] { MAX_COL_INDEX.ToString(), ex.ToString() });
            }
            if (ey > MAX_ROW_INDEX) {
                throw new ListSystemException("E95010", new string[] { MAX_ROW_INDEX.ToString(), ey.ToString() });
            }


            //------------------------------//
            // テーブル出力が受け付けられる大きさか
            //------------------------------//
            System.Data.DataTable retTbl = new System.Data.DataTable();

            // Both ends are inclusive, so sx = 2 and ex = 4 give 3 columns.
            int columnCount = ex - sx + 1;
            int rowCount = ey - sy + 1;

            // A start column that lies after the end column gives zero or fewer columns; for
            // example sx = 5 and ex = 3 give -1 and throw E95006.
            if (columnCount <= 0) {
                throw new ListSystemException("E95006", new string[] { sx.ToString(), ex.ToString() });
            }
            // A reversed row range throws E95007 in the same way.
            if (rowCount <= 0) {
                throw new ListSystemException("E95007", new string[] { sy.ToString(), ey.ToString() });
            }


            //------------------------------//
            // カラム生成
            //------------------------------//
            for (int i = 0; i < columnCount; i++) {
                // Columns are unnamed and typed as string, so the table is read by position: table
                // column 0 is sheet column sx.
                System.Data.DataColumn column = new System.Data.DataColumn();
                column.DataType = typeof(string);
                retTbl.Columns.Add(column);
            }

            //------------------------------//
            // レコード挿入
            //------------------------------//
            for (int rowNo = 0; rowNo < rowCount; rowNo++) {
                // The outer loop runs over rows and the inner loop over columns, so table row r,
                // column c holds the cell at (sx + c, sy + r).
                DataRow row = retTbl.NewRow();
                for (int colNo = 0; colNo < columnCount; colNo++) {
                    int x = sx + colNo;
                    int y = sy + rowNo;

                    // With sx = 2 and sy = 10, table row 1, column 0 reads the cell at column 2,
                    // row 11.
                    row[colNo] = func(Xlsx.Pos(x, y));
                }
                retTbl.Rows.Add(row);
            }
                
            // The table has exactly rowCount rows and columnCount columns, with one entry for
            // every cell, empty cells included.
            return retTbl;
        }

        /// <summary>
        /// データを取得
        /// </summary>
        /// <param name="cell1">指定を行う開始セル番地</param>
        /// <param name="cell2">指定を行う終了セル番地</param>
        /// <returns>Excelのデータ(表示されていない)</returns>
        public override DataTable GetData(string cell1, string cell2) {
            int sx, sy;
            // ExcelUtil converts the start address into zero-based column and row indexes. Range
            // checks happen afterwards, in the index overload.
            ExcelUtil.ConvertToCellIndex(cell1, out sx, out sy, true);
            int ex, ey;
            ExcelUtil.ConvertToCellIndex(cell2, out ex, out ey, true);
            // If the end address lies before the start, the index overload throws E95006 or
            // E95007.
            return GetData(sx, sy, ex, ey);
        }

        /// <summary>
        /// 表示された状態のデータを取得
        /// </summary>
        /// <param name="cell1">指定を行う開始セル番地</param>
        /// <param name="cell2">指定を行う終了セル番地</param>
        /// <returns>Excelのデータ(表示されている形)</returns>
        public override DataTable GetFormattedData(string cell1, string cell2) {
            int sx, sy;
            ExcelUtil.ConvertToCellIndex(cell1, out sx, out sy, true);
            int ex, ey;
            ExcelUtil.ConvertToCellIndex(cell2, out ex, out ey, true);
            // Converts both addresses the same way as GetData(string, string), then calls the
            // formatted reader.
            return GetFormattedData(sx, sy, ex, ey);
        }

        /// <summary>
        /// データを２次元リストとして取得
        /// </summary>
        /// <param name="sx">指定を行う列開始位置</param>
        /// <param name="sy">指定を行う行開始位置</param>
        /// <param name="ex">指定を行う列終了位置</param>
        /// <param name="ey">指定を行う行終了位置</param>
        /// <returns>Excelのデータ(表示はされていない)</returns>
        public override List<List<object>> GetDataAsList(int sx, int sy, int ex, int ey) {
            // Each cell's Value is kept as an object, so it is not converted to a string as it is
            // in the DataTable reader.
            return this.GetCellAsList<object>(sx, sy, ex, ey, (cell) => {
                return cell.Value;
            });
        }

        /// <summary>
        /// 表示された状態のデータを２次元リストとして取得
        /// </summary>
        /// <param name="sx">指定を行う列開始位置</param>
        /// <param name="sy">指定を行う行開始位置</param>
        /// <param name="ex">指定を行う列終了位置</param>
        /// <param name="ey">指定を行う行終了位置</param>
        /// <returns>Excelのデータ(表示されている形)</returns>
        public override List<List<string>> GetFormattedDataAsList(int sx, int sy, int ex, int ey) {
            // Each cell contributes its formatted string to the list.
            return this.GetCellAsList<string>(sx, sy, ex, ey, (cell) => {
                return cell.FormattedString;
            });
        }

        /// <summary>
        /// セルを２次元リストとして取得
        /// </summary>
        /// <param name="sx"></param>
        /// <param name="sy"></param>
        /// <param name="ex"></param>
        /// <param name="ey"></param>
        /// <param name="func"></param>
        /// <returns></returns>
        private List<List<T>> GetCellAsList<T>(int sx, int sy, int ex, int ey, Func<Cell, T> func) {
            //------------------------------//
            // 引数チェック
            //------------------------------//
            if (sx < 0) {
                // The checks and error codes match the DataTable reader, so both paths fail the
                // same way for the same bounds.
                throw new ListSystemException("E95003", new string[] { sx.ToString() });
            }
            if (sy < 0) {
                throw new ListSystemException("E95004", new string[] { sy.ToString() });
            }
            if (sx > MAX_COL_INDEX) {
                throw new ListSystemException("E95009", new string[] { MAX_COL_INDEX.ToString(), sx.ToString() });
            }
            if (sy > MAX_ROW_INDEX) {
                throw new ListSystemException("E95010", new string[] { MAX_ROW_INDEX.ToString(), sy.ToString() });
            }
            if (ex < 0) {
                throw new ListSystemException("E95003", new string[] { ex.ToString() });
            }
            if (ey < 0) {
                throw new ListSystemException("E95004", new string[] { ey.ToString() });
            }
            if (ex > MAX_COL_INDEX) {
                throw new ListSystemException("E95009", new string[] { MAX_COL_INDEX.ToString(), ex.ToString() });
            }
            if (ey > MAX_ROW_INDEX) {
                throw new ListSystemException("E95010", new string[] { MAX_ROW_INDEX.ToString(), ey.ToString() });
            }


            //------------------------------//
            // 二次元リストが受け付けられる大きさか
            //------------------------------//
            int columnCount = ex - sx + 1;
            // Ends are inclusive here as well, so sy = 0 and ey = 0 give one row.
            int rowCount = ey - sy + 1;

            if (columnCount <= 0) {
                throw new ListSystemException("E95006", new string[] { sx.ToString(), ex.ToString() });
            }
            if (rowCount <= 0) {
                throw new ListSystemException("E95007", new string[] { sy.ToString(), ey.ToString() });
            }


            // The outer list holds rows and each inner list holds columns, so list[r][c] is the
            // cell at (sx + c, sy + r).
            List<List<T>> list = new List<List<T>>();

            //------------------------------//
            // レコード挿入
            //------------------------------//
            for (int rowNo = 0; rowNo < rowCount; rowNo++) {
                List<T> row = new List<T>();
                for (int colNo = 0; colNo < columnCount; colNo++) {
                    int x = sx + colNo;
                    int y = sy + rowNo;

                    // func decides what is stored for each cell, a raw object or a formatted
                    // string, through the type parameter T.
                    row.Add(func(Xlsx.Pos(x, y)));
                }
                list.Add(row);
            }

            // Every inner list holds columnCount entries.
            return list;
        }

        /// <summary>
        /// データを２次元リストとして取得
        /// </summary>
        /// <param name="cell1">指定を行う開始セル番地</param>
        /// <param name="cell2">指定を行う終了セル番地</param>
        /// <returns>Excelのデータ(表示はされていない)</returns>
        public override List<List<object>> GetDataAsList(string cell1, string cell2) {
            // 引数チェック
            if (string.IsNullOrEmpty(cell1)) {
                // Both addresses have to be non-empty before they are converted to indexes.
                throw new ListSystemException("E95005");
            }
            if (string.IsNullOrEmpty(cell2)) {
                throw new ListSystemException("E95005");
            }
            int sx, sy;
            ExcelUtil.ConvertToCellIndex(cell1, out sx, out sy, true);
            int ex, ey;
            ExcelUtil.ConvertToCellIndex(cell2, out ex, out ey, true);
            // Range checks, reversed ranges included, are done in the index overload.
            return GetDataAsList(sx, sy, ex, ey);
        }

        /// <summary>
        /// 表示された状態のデータを２次元リストとして取得
        /// </summary>
        /// <param name="cell1">指定を行う開始セル番地</param>
        /// <param name="cell2">指定を行う終了セル番地</param>
        /// <returns>Excelのデータ(表示されている形)</returns>
        public override List<List<string>> GetFormattedDataAsList(string cell1, string cell2) {
            // 引数チェック
            if (string.IsNullOrEmpty(cell1)) {
                throw new ListSystemException("E95005");
            }
            if (string.IsNullOrEmpty(cell2)) {
                throw new ListSystemException("E95005");
            }
            int sx, sy;
            ExcelUtil.ConvertToCellIndex(cell1, out sx, out sy, true);
            int ex, ey;
            ExcelUtil.ConvertToCellIndex(cell2, out ex, out ey, true);
            // The formatted version follows the same steps: check, convert, then call the index
            // overload.
            return GetFormattedDataAsList(sx, sy, ex, ey);
        }

        /// <summary>
        /// セルに値を設定します。
        /// </summary>
        /// <param name="x">指定を行う列番号</param>
        /// <param name="y">指定を行う行番号</param>
        /// <param name="value">値</param>
        public override void SetData(int x, int y, object value) {
            // 参照モードならデータを設定しない
            if (this.isReadOnlyOpen) {
                // In read-only mode writes are skipped without an error, so the caller cannot tell
                // from this method whether the value was stored.
                return;
            }

            //------------------------------//
            // 引数チェック
            //------------------------------//
            if (x < 0) {
                throw new ListSystemException("E95003", new string[] { x.ToString() });
            }
            if (y < 0) {
                throw new ListSystemException("E95004", new string[] { y.ToString() });
            }
            if (x > MAX_COL_INDEX) {
                throw new ListSystemException("E95009", new string[] { MAX_COL_INDEX.ToString(), x.ToString() });
            }
            if (y > MAX_ROW_INDEX) {
                throw new ListSystemException("E95010", new string[] { MAX_ROW_INDEX.ToString(), y.ToString() });
            }

            // The object is assigned to the cell's Value as given, with no conversion in this
            // class.
            Xlsx.Pos(x, y).Value = value;               // 保存
        }

        /// <summary>
        /// セルに値を設定します。
        /// </summary>
        /// <param name="cell">セル番号</param>
        /// <param name="value">値</param>
        public override void SetData(string cell, object value) {
            // 参照モードならデータを設定しない
            if (this.isReadOnlyOpen) {
                return;
            }

            //------------------------------//
            // 引数チェック
            //------------------------------//
            if (string.IsNullOrEmpty(cell)) {
                throw new ListSystemException("E95005");
            }

            // This is the address-string form of the same write; only null or empty addresses are
            // rejected here.
            Xlsx.Cell(cell).Value = value;              // 保存
        }


        /// <summary>
        /// セルにリストの値を設定します
        /// </summary>
        /// <param name="x">指定を行う列番号</param>
        /// <param name="y">指定を行う行番号</param>
        /// <param name="values">値</param>
        public override void SetDataWithList(int x, int y, List<List<object>> values) {
            // 参照モードならデータを設定しない
            if (this.isReadOnlyOpen) {
                // In read-only mode the method returns before any check, so even a null values
                // list raises no error.
                return;
            }

            //------------------------------//
            // 引数チェック
            //------------------------------//
            if (x < 0) {
                throw new ListSystemException("E95003", new string[] { x.ToString() });
            }
            if (y < 0) {
                throw new ListSystemException("E95004", new string[] { y.ToString() });
            }
            if (x > MAX_COL_INDEX) {
                throw new ListSystemException("E95009", new string[] { MAX_COL_INDEX.ToString(), x.ToString() });
            }
            if (y > MAX_ROW_INDEX) {
                throw new ListSystemException("E95010", new string[] { MAX_ROW_INDEX.ToString(), y.ToString() });
            }
            // A null outer list is an error (E95013), while null rows and null cells inside it are
            // skipped further down.
            if (values == null) {
                throw new ListSystemException("E95013");
            }

            // The widest row sets the width used for the check. Null rows count as 0 and an empty
            // list gives 0, so rows of 2, null and 5 items give 5.
            int maxWidthCount = values.Count == 0 ? 0 : values.Max(r => { return r == null ? 0 : r.Count; });
            // With x = 16380 and a widest row of 4 items, 16384 > 16383 throws E95014.
            if (x + maxWidthCount > MAX_COL_INDEX) {
                throw new ListSystemException("E95014");
            }
            // With y = 1048570 and 6 rows, 1048576 > 1048575 throws E95015. Both size checks run
            // before the loop, so a block that is too large writes nothing.
            if (y + values.Count > MAX_ROW_INDEX) {
                throw new ListSystemException("E95015");
            }


            //------------------------------//
            for (int r = 0; r < values.Count; r++) {
                List<object> row = values[r];
                // A null row writes nothing but still takes its row, so the rows after it keep
                // their offsets.
                if (row != null) {
                    for (int c = 0; c < row.Count; c++) {
                        int xPos = x + c;
                        int yPos = y + r;
                        object cell = row[c];
                        // A null entry leaves the existing cell content untouched, while
                        // DBNull.Value is written as an empty string, which lets a caller blank a
                        // cell in a block write.
                        if (cell != null) {
                            // The entry at row r, column c of values lands at (x + c, y + r).
                            Xlsx.Pos(xPos, yPos).Value = (cell == DBNull.Value ? "" : cell);              // 保存
                        }
                    }
                }
            }
        }

        /// <summary>
        /// セルにリストの値を設定します
        /// </summary>
        /// <param name="cell">セル番号</param>
        /// <param name="values">値</param>
        public override void SetDataWithList(string cell, List<List<object>> values) {
            // 引数チェック
            if (string.IsNullOrEmpty(cell)) {
                throw new ListSystemException("E95005");
            }

            int x, y;
            // The address becomes the top-left corner of the block. Read-only mode, the limits and
            // a null list are handled by the index overload.
            ExcelUtil.ConvertToCellIndex(cell, out x, out y, true);
            SetDataWithList(x, y, values);
        }


        /// <summary>
        /// 指定の行を削除します
        /// </summary>
        /// <param name="sy">削除対象の行開始位置</param>
        /// <param name="deleteCount">削除対象の行数</param>
        public override void RowDelete(int sy, int deleteCount) {
            // 参照モードなら処理しない
            if (this.isReadOnlyOpen) {
                // In read-only mode nothing is deleted and no error is raised.
                return;
            }

            //------------------------------//
            // 引数チェック
            //------------------------------//
            if (sy < 0) {
                throw new ListSystemException("E95004", new string[] { sy.ToString() });
            }
            if (sy > MAX_ROW_INDEX) {
                throw new ListSystemException("E95010", new string[] { MAX_ROW_INDEX.ToString(), sy.ToString() });
            }
            // A count of zero or less is rejected with E95011.
            if (deleteCount <= 0) {
                throw new ListSystemException("E95011", new string[] { deleteCount.ToString() });
            }
            // sy + deleteCount is one past the last deleted row, so sy = 1048570 with deleteCount
            // 6 gives 1048576 and throws E95012.
            int ey = sy + deleteCount;
            if (ey > MAX_ROW_INDEX) {
                throw new ListSystemException("E95012");
            }


            //------------------------------//
            // 実行
            //------------------------------//
            Xlsx.RowDelete(sy, deleteCount);
        }

        /// <summary>
        /// データが挿入されている最大列・行番号を取得
        /// </summary>
        /// <param name="x">列</param>
        /// <param name="y">行</param>
        public override void GetMaxDataCellArea(out int x, out int y) {
            // MaxEndPoint.All asks the creator for the furthest used column and row in one call.
            // The Point it returns carries the column in X and the row in Y.
            Point point = Xlsx.GetMaxData(MaxEndPoint.All);
            // The values are copied across unchanged, so their indexing is whatever GetMaxData
            // returns.
            x = point.X;
            y = point.Y;
        }

        /// <summary>
        /// セルをクリアします。
        /// </summary>
        /// <param name="x">指定を行う列番号</param>
        /// <param name="y">指定を行う行番号</param>
        /// <param name="mode">削除を行う方法</param>
        public override void ClearCell(int x, int y, ClearCellMode mode = ClearCellMode.All) {
            // 参照モードなら処理しない
            if (this.isReadOnlyOpen) {
                // In read-only mode the clear is skipped without an error.
                return;
            }

            //------------------------------//
            // 引数チェック
            //------------------------------//
            if (x < 0) {
                throw new ListSystemException("E95003", new string[] { x.ToString() });
            }
            if (y < 0) {
                throw new ListSystemException("E95004", new string[] { y.ToString() });
            }
            if (x > MAX_COL_INDEX) {
                throw new ListSystemException("E95009", new string[] { MAX_COL_INDEX.ToString(), x.ToString() });
            }
            if (y > MAX_ROW_INDEX) {
                throw new ListSystemException("E95010", new string[] { MAX_ROW_INDEX.ToString(), y.ToString() });
            }


            // The mode is passed through unchanged; ClearCellMode.All applies when the caller
            // gives none.
            Xlsx.Pos(x, y).Clear(mode);
        }

        /// <summary>
        /// セルをクリアします。
        /// </summary>
        /// <param name="cell">セル番号</param>
        /// <param name="mode">削除を行う方法</param>
        public override void ClearCell(string cell, ClearCellMode mode = ClearCellMode.All) {
            // 参照モードなら処理しない
            if (this.isReadOnlyOpen) {
                // In read-only mode the address form is skipped the same way.
                return;
            }

            //------------------------------//
            // 引数チェック
            //------------------------------//
            if (string.IsNullOrEmpty(cell)) {
                throw new ListSystemException("E95005");
            }

            // Only null or empty addresses are checked here; resolving the address is left to
            // Cell.
            Xlsx.Cell(cell).Clear(mode);
        }

        /// <summary>
        /// セル範囲をクリアします。
        /// </summary>
        /// <param name="sx">指定を行う列番号開始位置</param>
        /// <param name="sy">指定を行う行番号開始位置</param>
        /// <param name="ex">指定を行う列番号終了位置</param>
        /// <param name="ey">指定を行う行番号終了位置</param>
        /// <param name="mode">削除を行う方法</param>
        public override void ClearCell(int sx, int sy, int ex, int ey, ClearCellMode mode = ClearCellMode.All) {
            // 参照モードなら処理しない
            if (this.isReadOnlyOpen) {
                return;
            }

            //------------------------------//
            // 引数チェック
            //------------------------------//
            if (sx < 0) {
                // Each corner is checked against zero and the sheet limits before the rectangle is
                // handed to the creator.
                throw new ListSystemException("E95003", new string[] { sx.ToString() });
            }
            if (sy < 0) {
                throw new ListSystemException("E95004", new string[] { sy.ToString() });
            }
            if (sx > MAX_COL_INDEX) {
                throw new ListSystemException("E95009", new string[] { MAX_COL_INDEX.ToString(), sx.ToString() });
            }
            if (sy > MAX_ROW_INDEX) {
                throw new ListSystemException("E95010", new string[] { MAX_ROW_INDEX.ToString(), sy.ToString() });
            }
            if (ex < 0) {
                throw new ListSystemException("E95003", new string[] { ex.ToString() });
            }
            if (ey < 0) {
                throw new ListSystemException("E95004", new string[] { ey.ToString() });
            }
            if (ex > MAX_COL_INDEX) {
                throw new ListSystemException("E95009", new string[] { MAX_COL_INDEX.ToString(), ex.ToString() });
            }
            if (ey > MAX_ROW_INDEX) {
                throw new ListSystemException("E95010", new string[] { MAX_ROW_INDEX.ToString(), ey.ToString() });
            }


            // The rectangle from (sx, sy) to (ex, ey) is cleared in a single call to the creator.
            Xlsx.Pos(sx, sy, ex, ey).Clear(mode);
        }

        /// <summary>
        /// セル範囲をクリアします。
        /// </summary>
        /// <param name="cell1">指定を行う開始セル番地</param>
        /// <param name="cell2">指定を行う終了セル番地</param>
        /// <param name="mode">削除を行う方法</param>
        public override void ClearCell(string cell1, string cell2, ClearCellMode mode = ClearCellMode.All) {
            // 参照モードなら処理しない
            if (this.isReadOnlyOpen) {
                return;
            }

            //------------------------------//
            // 引数チェック
            //------------------------------//
            if (string.IsNullOrEmpty(cell1)) {
                throw new ListSystemException("E95005");
            }
            if (string.IsNullOrEmpty(cell2)) {
                throw new ListSystemException("E95005");
            }
            int sx, sy;
            // Both addresses are converted to zero-based indexes and passed to the index overload,
            // which checks read-only mode again and validates the bounds.
            ExcelUtil.ConvertToCellIndex(cell1, out sx, out sy, true);
            int ex, ey;
            ExcelUtil.ConvertToCellIndex(cell2, out ex, out ey, true);

            ClearCell(sx, sy, ex, ey, mode);
        }

        /// <summary>
        /// リソースを解放する
        /// </summary>
        protected override void UnManagedDispose() {
            //------------------------------//
            // Xlsx
            //------------------------------//
            try {
                // The field is set to null only after Dispose returns, so later calls through
                // Xlsx throw E95000.
                if (xlsx != null) {
                    // The creator's own Dispose releases the library resources held for the
                    // workbook.
                    xlsx.Dispose();
                    xlsx = null;
                }
            } catch (Exception ex) {
                // Any exception raised while disposing is written to the trace listeners and
                // swallowed, so releasing never throws out of this method.
                Trace.WriteLine(ex.ToString());
            }
        }
    } // end of class
} // end of namespace
