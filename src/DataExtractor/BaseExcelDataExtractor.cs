using System;
using System.IO;
using System.Collections.Generic;
using GenericList.Common.Consts;
using GenericList.Common.Consts.Enums;
using GenericList.Common.Data;
using GenericList.Common.Exceptions;
using GenericList.Common.Resources;
using GenericList.Runtime.Reporting.Taltavio.Common;
using System.Data;

namespace GenericList.Runtime.Reporting.Taltavio.DataExtractor {
    /// <summary>
    /// {XLS/XLSX/XLSM} 形式の Excel データの抽出を行うクラスの抽象クラス
    /// </summary>
    public abstract class BaseExcelDataExtractor : BaseDisposable {

        /// <summary>XLS 拡張子</summary>
        private const string EXTENSION_XLS = ".xls";

        /// <summary>XLSX 拡張子</summary>
        private const string EXTENSION_XLSX = ".xlsx";

        /// <summary>XLSM 拡張子</summary>
        private const string EXTENSION_XLSM = ".xlsm";


        /// <summary>読み取り専用で開くか</summary>
        protected bool isReadOnlyOpen;


        /// <summary>シート数</summary>
        public abstract int SheetCount { get; }

        /// <summary>アクティブなシート名</summary>
        public abstract string ActiveSheetName { get; set; }

        /// <summary>アクティブなシートの位置番号</summary>
        public abstract int ActiveSheetNo { get; set; }

        /// <summary>数値セルをExcelデータ抽出時にどの様に出力するかを設定できます。</summary>
        public abstract DoubleCellValueMode DoubleCellValueMode { set; }


        /// <summary>
        /// Excel ファイルを開く（主に表示用。編集や保存を行わない）　このメソッドでファイルを開いたらアプリがファイルを閉じなければいけない　アプリ終了時にファイルを閉じる
        /// </summary>
        /// <param name="filePath">読み込む Excel ファイル名</param>
        /// <returns>このメソッドの実装クラスオブジェクト</returns>
        /// <exception cref="ListSystemException">ファイルが存在しない場合</exception>
        public static BaseExcelDataExtractor Open(string filePath) {
            // The implementation class is chosen from the file extension before anything is
            // opened, so an unsupported extension fails with E95008 without touching the file.
            BaseExcelDataExtractor extractor = CreateDataExtractor(filePath);
            // Opens for editing; the caller owns the returned object and must call Close so the
            // workbook is released.
            extractor.OpenImpl(filePath);
            return extractor;
        }

        /// <summary>
        /// READ Only open
        /// </summary>
        /// <param name="filePath">読み込む Excel ファイル名</param>
        /// <returns></returns>
        public static BaseExcelDataExtractor OpenReadOnly(string filePath) {
            // Same as Open but read-only; in this mode the write, delete, clear, header and footer
            // calls on the returned object return silently instead of changing anything.
            BaseExcelDataExtractor extractor = CreateDataExtractor(filePath);
            extractor.OpenReadOnlyImpl(filePath);
            return extractor;
        }

        /// <summary>
        /// EXCEL ファイルの拡張子に合わせた実装クラスを生成する
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private static BaseExcelDataExtractor CreateDataExtractor(string filePath) {
            // Only the extension is inspected, so a file whose content does not match its
            // extension still gets the class for that extension.
            FileInfo info = new FileInfo(filePath);
            // The match ignores case, so ".XLS" and ".Xlsm" are accepted as well.
            switch (info.Extension.ToLower()) {
                case EXTENSION_XLS:
                    return new ExcelDataExtractor();
                case EXTENSION_XLSX:
                case EXTENSION_XLSM:
                    // XLSX and XLSM share one implementation; the macro-enabled extension needs no
                    // separate handling here.
                    return new ExcelXDataExtractor();
                default:
                    // Any other extension, including a path with none, is rejected and the
                    // extension is passed as the message parameter.
                    throw new ListSystemException("E95008", info.Extension);
            }
        }
        /// <summary>
        /// Called by Open right after the implementation is created; an implementation should raise
        /// a coded error when the file is missing or cannot be read.
        /// </summary>
        protected abstract void OpenImpl(string filePath);

        /// <summary>
        /// Called by OpenReadOnly; an implementation should set isReadOnlyOpen so its writing
        /// members can skip their work.
        /// </summary>
        protected abstract void OpenReadOnlyImpl(string filePath);

        /// <summary>
        /// 今開いている Excel ファイルを閉じる
        /// </summary>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract void Close();

        /// <summary>
        /// 今開いている Excel ファイルを閉じる
        /// </summary>
        /// <param name="save">保存するか</param>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract void Close(bool save);

        /// <summary>
        /// ワークシートのヘッダを設定および置換します
        /// </summary>
        /// <param name="left">左側の領域に表示したい内容</param>
        /// <param name="center">中央の領域に表示したい内容</param>
        /// <param name="right">右側の領域に表示したい内容</param>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract void SetHeader(string left, string center, string right);

        /// <summary>
        /// ワークシートのフッタを設定および置換します
        /// </summary>
        /// <param name="left">左側の領域に表示したい内容</param>
        /// <param name="center">中央の領域に表示したい内容</param>
        /// <param name="right">右側の領域に表示したい内容</param>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract void SetFooter(string left, string center, string right);

        /// <summary>
        /// セルのデータを取得する
        /// </summary>
        /// <param name="x">横位置（0 から開始）</param>
        /// <param name="y">縦位置（0 から開始）</param>
        /// <returns>セルのデータ</returns>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract string GetData(int x, int y);

        /// <summary>
        /// 書式付きの文字列でセルのデータを取得する。ただし DateTime 型は変換してしまう
        /// </summary>
        /// <param name="x">横位置（0 から開始）</param>
        /// <param name="y">縦位置（0 から開始）</param>
        /// <returns>セルのデータ</returns>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract string GetFormattedData(int x, int y);

        /// <summary>
        /// セルのデータを取得する
        /// </summary>
        /// <param name="cell">Excel の行列の指定法（A1 等）</param>
        /// <returns>セルのデータ</returns>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract string GetData(string cell);

        /// <summary>
        /// 書式付きの文字列でセルのデータを取得する。ただし DateTime 型は変換してしまう
        /// </summary>
        /// <param name="cell">Excel の行列の指定法（A1 等）</param>
        /// <returns>セルのデータ</returns>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract string GetFormattedData(string cell);

        /// <summary>
        /// 指定された範囲のセルのデータを取得する
        /// </summary>
        /// <param name="sx">開始位置（0 から開始）</param>
        /// <param name="sy">開始位置（0 から開始）</param>
        /// <param name="ex">終了位置（0 から開始）</param>
        /// <param name="ey">終了位置（0 から開始）</param>
        /// <returns>セルのデータ</returns>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract DataTable GetData(int sx, int sy, int ex, int ey);

        /// <summary>
        /// 書式付きの文字列で指定された範囲のセルのデータを取得する。ただし DateTime 型は変換してしまう
        /// </summary>
        /// <param name="sx">開始位置（0 から開始）</param>
        /// <param name="sy">開始位置（0 から開始）</param>
        /// <param name="ex">終了位置（0 から開始）</param>
        /// <param name="ey">終了位置（0 から開始）</param>
        /// <returns>セルのデータ</returns>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract DataTable GetFormattedData(int sx, int sy, int ex, int ey);

        /// <summary>
        /// 指定された範囲のセルのデータを取得する
        /// </summary>
        /// <param name="cell1">Excel の行列の指定法（A1 等）</param>
        /// <param name="cell2">Excel の行列の指定法（A1 等）</param>
        /// <returns>セルのデータ</returns>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract DataTable GetData(string cell1, string cell2);

        /// <summary>
        /// 書式付きの文字列で指定された範囲のセルのデータを取得する。ただし DateTime 型は変換してしまう
        /// </summary>
        /// <param name="cell1">Excel の行列の指定法（A1 等）</param>
        /// <param name="cell2">Excel の行列の指定法（A1 等）</param>
        /// <returns>セルのデータ</returns>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract DataTable GetFormattedData(string cell1, string cell2);

        /// <summary>
        /// 指定された範囲のセルのデータを取得する
        /// </summary>
        /// <param name="sx">開始位置（0 から開始）</param>
        /// <param name="sy">開始位置（0 から開始）</param>
        /// <param name="ex">終了位置（0 から開始）</param>
        /// <param name="ey">終了位置（0 から開始）</param>
        /// <returns>セルのデータ</returns>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract List<List<object>> GetDataAsList(int sx, int sy, int ex, int ey);

        /// <summary>
        /// 書式付きの文字列で指定された範囲のセルのデータを取得する。ただし DateTime 型は変換してしまう
        /// </summary>
        /// <param name="sx">開始位置（0 から開始）</param>
        /// <param name="sy">開始位置（0 から開始）</param>
        /// <param name="ex">終了位置（0 から開始）</param>
        /// <param name="ey">終了位置（0 から開始）</param>
        /// <returns>セルのデータ</returns>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract List<List<string>> GetFormattedDataAsList(int sx, int sy, int ex, int ey);

        /// <summary>
        /// 指定された範囲のセルのデータを取得する
        /// </summary>
        /// <param name="cell1">Excel の行列の指定法（A1 等）</param>
        /// <param name="cell2">Excel の行列の指定法（A1 等）</param>
        /// <returns>セルのデータ</returns>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract List<List<object>> GetDataAsList(string cell1, string cell2);

        /// <summary>
        /// 書式付きの文字列で指定された範囲のセルのデータを取得する。ただし DateTime 型は変換してしまう
        /// </summary>
        /// <param name="cell1">Excel の行列の指定法（A1 等）</param>
        /// <param name="cell2">Excel の行列の指定法（A1 等）</param>
        /// <returns>セルのデータ</returns>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract List<List<string>> GetFormattedDataAsList(string cell1, string cell2);

        /// <summary>
        /// セルにデータを置く
        /// </summary>
        /// <param name="x">横位置（0 から開始）</param>
        /// <param name="y">縦位置（0 から開始）</param>
        /// <param name="value">値</param>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract void SetData(int x, int y, object value);

        /// <summary>
        /// セルにデータを置く
        /// </summary>
        /// <param name="cell">Excel の行列の指定法（A1 等）</param>
        /// <param name="value">値</param>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract void SetData(string cell, object value);

        /// <summary>
        /// List で指定されたデータを置く
        /// </summary>
        /// <param name="x">起点横位置（0 から開始）</param>
        /// <param name="y">起点左縦位置（0 から開始）</param>
        /// <param name="values">置く値</param>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract void SetDataWithList(int x, int y, List<List<object>> values);

        /// <summary>
        /// List で指定されたデータを置く
        /// </summary>
        /// <param name="cell">起点 Excel の行列の指定法（A1 等） 縦１行(rows.Count) x 横 (row.Count) 個の要素を入れる</param>
        /// <param name="values">置く値</param>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract void SetDataWithList(string cell, List<List<object>> values);

        /// <summary>
        /// 指定位置から指定された行数を削除する
        /// </summary>
        /// <param name="sy">開始位置（0 から開始）</param>
        /// <param name="deleteCount">削除する行数</param>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract void RowDelete(int sy, int deleteCount);

        ///<summary>
        ///Excel 使用済み領域の最大値を取得する（非表示＋編集済み）
        ///</summary>
        ///<param name="x">X 座標の最大値</param>
        ///<param name="y">Y 座標の最大値</param>
        public abstract void GetMaxDataCellArea(out int x, out int y);

        /// <summary>
        /// セルをクリアする（セルの個別の設定も消す）
        /// </summary>
        /// <param name="x">横位置（0 から開始）</param>
        /// <param name="y">縦位置（0 から開始）</param>
        /// <param name="mode">クリアのタイプ</param>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract void ClearCell(int x, int y, ClearCellMode mode = ClearCellMode.All);

        /// <summary>
        /// セルをクリアする（セルの個別の設定も消す）
        /// </summary>
        /// <param name="cell">Excel の行列の指定法（A1 等）</param>
        /// <param name="mode">クリアのタイプ</param>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract void ClearCell(string cell, ClearCellMode mode = ClearCellMode.All);

        /// <summary>
        /// 指定された範囲のセルをクリアする（セルの個別の設定も消す）
        /// </summary>
        /// <param name="sx">開始位置（0 から開始）</param>
        /// <param name="sy">開始位置（0 から開始）</param>
        /// <param name="ex">終了位置（0 から開始）</param>
        /// <param name="ey">終了位置（0 から開始）</param>
        /// <param name="mode">クリアのタイプ</param>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract void ClearCell(int sx, int sy, int ex, int ey, ClearCellMode mode = ClearCellMode.All);

        /// <summary>
        /// 指定された範囲のセルをクリアする（セルの個別の設定も消す）
        /// </summary>
        /// <param name="cell1">Excel の行列の指定法（A1 等）</param>
        /// <param name="cell2">Excel の行列の指定法（A1 等）</param>
        /// <param name="mode">クリアのタイプ</param>
        /// <exception cref="ListSystemException">ファイルを開いていない場合</exception>
        public abstract void ClearCell(string cell1, string cell2, ClearCellMode mode = ClearCellMode.All);
    }
}
