/*
 * Adapts the XLSX writer of the ExcelCreator library to BaseExcelReportFileObject, much as the XLS
 * class does, but with a stream mode that changes what many calls do. Init creates the creator,
 * hooks its error event, starts the private mode field at Memory and copies the configured double
 * cell value mode. When the StreamMode setter selects File, row and column copy and delete, and
 * cell Copy, Paste and Clear, return without acting. In that mode, string and char values are also
 * written as text instead of through Value. Cell wrappers read the private mode field through
 * their back reference, and PDF output adds passwords, permissions and encryption to the XLS
 * options.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Reflection;
using System.Drawing;
using GenericList.Common.Configuration.Server;
using GenericList.Common.Consts.Enums;
using GenericList.Common.Util;
using AdvanceSoftware.ExcelCreator.Xlsx;
using GenericList.Runtime.Reporting.Taltavio.Common;
using GenericList.Runtime.Listrante.Exceptions;
using GenericList.Runtime.Listrante.Model.Input;

namespace GenericList.Runtime.Reporting.Taltavio.Edit
{
    /// <summary>
    /// XLSX形式のレポート編集
    /// </summary>
    public class XlsxReportFileObject : BaseExcelReportFileObject
    {
        /// <summary>
        /// キーワード
        /// </summary>
        private static readonly string EC_KEYWORD =
            "<EXCELCREATOR_KEYWORD>";

        /// <summary>
        /// XLSXエクセル出力オブジェクト
        /// </summary>
        private XlsxCreator creator;

        /// <summary>
        /// StreamModeを制御するためのフィールド
        /// </summary>
        private StreamMode streamMode;

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Init()
        {
            // One creator serves this object and every cell wrapper it creates; the wrappers reach
            // it through this private field.
            this.creator = new XlsxCreator();
            this.creator.Keyword = EC_KEYWORD;
            this.creator.ResourceCulture = new System.Globalization.CultureInfo("en"); // 強制的に英語でメッセージ出力する
            this.creator.Error += (sender, e) =>
            {
                // Errors are forwarded to OccuredEcError with the creator's error number as a
                // string and its message, read when the event fires.
                this.OccuredEcError(this.creator, this.creator.ErrorNo.ToString(), this.creator.ErrorMessage);
            };

            // Only the field is set here, without writing the creator; the StreamMode setter later
            // writes both together.
            this.streamMode = StreamMode.Memory;

            // The setting is read from server configuration each time Init runs; a configured mode
            // other than Decimal or Double leaves the creator's DoubleCellValueMode unchanged.
            switch (ServerLibConfig.EX.DoubleCellValueMode)
            {
                case DoubleCellValueMode.Decimal:
                    this.creator.DoubleCellValueMode = AdvanceSoftware.ExcelCreator.DoubleCellValueMode.Decimal;
                    break;
                case DoubleCellValueMode.Double:
                    this.creator.DoubleCellValueMode = AdvanceSoftware.ExcelCreator.DoubleCellValueMode.Double;
                    break;
            }
        }

        /// <summary>
        /// ストリームモード
        /// </summary>
        public override StreamMode StreamMode
        {
            set
            {
                // The creator and the field change together, so the File checks elsewhere in this
                // class match the creator's mode. A value outside Memory and File changes neither,
                // and there is no getter.
                switch (value)
                {
                    case StreamMode.Memory:
                        this.creator.StreamMode = AdvanceSoftware.ExcelCreator.StreamMode.Memory;
                        this.streamMode = StreamMode.Memory;
                        break;
                    case StreamMode.File:
                        this.creator.StreamMode = AdvanceSoftware.ExcelCreator.StreamMode.File;
                        this.streamMode = StreamMode.File;
                        break;
                }
            }
        }

        /// <summary>
        /// テンポラリフォルダパス
        /// </summary>
        public override string TemporaryPath
        {
            get
            {
                return this.creator.TemporaryPath;
            }
            set
            {
                // Null, empty or non-existent folders are rejected before anything reaches the
                // creator, so a bad value leaves the previous path in place.
                if (string.IsNullOrEmpty(value) || !Directory.Exists(value))
                {
                    // 出力先テンポラリフォルダが存在しない
                    ReportingSystemException ex = new ReportingSystemException("E50210");
                    // The exception is marked for batch mode and carries the rejected path as its
                    // parameter.
                    ex.RuntimeMode = RuntimeMode.Batch;
                    ex.AddExParam(value);
                    throw ex;
                }

                this.creator.TemporaryPath = value;
            }
        }

        public override bool FullCalcOnLoad
        {
            set
            {
                // Passed straight to the creator; this object keeps no copy.
                this.creator.FullCalcOnLoad = value;
            }
        }

        public override bool MergeCellAreaCheckMode
        {
            set
            {
                // Passed straight to the creator, as with FullCalcOnLoad.
                this.creator.MergeCellAreaCheckMode = value;
            }
        }


        /// <summary>
        /// シート名を指定する
        /// </summary>
        public override string SheetName
        {
            // Reads and writes go straight to the creator, which holds the sheet name state.
            get { return this.creator.SheetName; }
            set { this.creator.SheetName = value; }
        }

        /// <summary>
        /// シートNoを指定する
        /// </summary>
        public override int SheetNo
        {
            // Write-only; the number is handed to the creator as is, without range checks.
            set { this.creator.SheetNo = value; }
        }

        /// <summary>
        /// アクティブシートのシートNoを指定する
        /// </summary>
        public override int ActiveSheet
        {
            get
            {
                return this.creator.ActiveSheet;
            }
            set
            {
                this.creator.ActiveSheet = value;
            }
        }

        /// <summary>
        /// シート数参照
        /// </summary>
        public override int SheetCount
        {
            get { return creator.SheetCount; }
        }

        /// <summary>
        /// 偶数行判定基準行
        /// </summary>
        public override int EscapeRowPosition
        {
            // A constant for XLSX that differs from the XLS value, so code reading it through the
            // base type gets a value matching the format.
            get { return 1040000; }
        }

        /// <summary>
        /// サポートされるシートの最大列数
        /// </summary>
        public override int SupportedMaxColumnCount
        {
            // Taken from ExcelUtil rather than written as a literal, unlike the fixed 256 in the
            // XLS class.
            get { return ExcelUtil.EXCEL_MAX_COLUMN; }
        }

        /// <summary>
        /// Excelブック オープン
        /// </summary>
        public override int OpenBook(string outputPath, string tempPath)
        {
            // Returns whatever the creator's OpenBook returns; both paths are passed through
            // without checks.
            return this.creator.OpenBook(outputPath, tempPath);
        }

        /// <summary>
        /// シート名に対するシート番号を取得する
        /// </summary>
        public override int SheetNo2(string sheetName)
        {
            return this.creator.SheetNo2(sheetName);
        }

        /// <summary>
        /// シートをコピーする
        /// </summary>
        public override void CopySheet(int sheetNo, int insertPosition, string sheetName)
        {
            this.creator.CopySheet(sheetNo, insertPosition, sheetName);
        }

        /// <summary>
        /// シートを削除する
        /// </summary>
        public override void DeleteSheet(int sheetNo, int deleteCount)
        {
            this.creator.DeleteSheet(sheetNo, deleteCount);
        }

        /// <summary>
        /// セル単項位置
        /// </summary>
        public override ExcelCellObject Pos(int sx, int sy)
        {
            // Each call builds a new wrapper bound to one cell; nothing is cached.
            return new XlsxCellObject(sx, sy, this);
        }

        /// <summary>
        /// セル範囲
        /// </summary>
        public override ExcelCellObject Pos(int sx, int sy, int ex, int ey)
        {
            return new XlsxCellObject(sx, sy, ex, ey, this);
        }

        /// <summary>
        /// シートのヘッダー出力
        /// </summary>
        public override void Header(string left, string center, string right)
        {
            this.creator.Header(left, center, right);
        }

        /// <summary>
        /// シートのフッター出力
        /// </summary>
        public override void Footer(string left, string center, string right)
        {
            this.creator.Footer(left, center, right);
        }

        /// <summary>
        /// 行をコピーする
        /// </summary>
        public override void RowCopy(int sy, int dy)
        {
            // In file stream mode the call returns without copying and without any error, so
            // callers get no sign that the rows were left unchanged.
            if (this.streamMode == StreamMode.File)
            {
                return;
            }
            this.creator.RowCopy(sy, dy);
        }

        /// <summary>
        /// 行を削除する
        /// </summary>
        public override void RowDelete(int sy, int deleteCount)
        {
            // Skipped in file stream mode, as with RowCopy, so no rows are removed there.
            if (this.streamMode == StreamMode.File)
            {
                return;
            }
            this.creator.RowDelete(sy, deleteCount);
        }

        /// <summary>
        /// 列をコピーする
        /// </summary>
        public override void ColumnCopy(int sx, int dx)
        {
            // Skipped in file stream mode, as with RowCopy.
            if (this.streamMode == StreamMode.File)
            {
                return;
            }
            this.creator.ColumnCopy(sx, dx);
        }

        /// <summary>
        /// 列を削除する
        /// </summary>
        public override void ColumnDelete(int sx, int deleteCount)
        {
            // Skipped in file stream mode, as with RowCopy, so no columns are removed there.
            if (this.streamMode == StreamMode.File)
            {
                return;
            }
            this.creator.ColumnDelete(sx, deleteCount);
        }


        /// <summary>
        /// Excelブック クローズ
        /// </summary>
        public override void CloseBook(bool saveEdit)
        {
            // Plain close without PDF output; the PDF properties are left untouched.
            this.creator.CloseBook(saveEdit);
        }

        public override void CloseBook(bool saveEdit, string pdfPath, bool deleteExcel)
        {
            // The PDF properties are filled first so they are in place when the creator writes the
            // PDF during the close.
            this.SetPdfOption();
            this.creator.CloseBook(saveEdit, pdfPath, deleteExcel);
        }

        /// <summary>
        /// PDF出力オプションの設定
        /// </summary>
        private void SetPdfOption()
        {
            // バージョン
            Version ver = Assembly.GetAssembly(this.GetType()).GetName().Version;
            string productVer = string.Format("{0}.{1}", ver.Major, ver.Minor);

            // デフォルト値の設定
            string defaultProducer = string.Format("{0} {1}", "INTARFRM List(Batch)EX", productVer);
            // Reads the report ID from the first Basical item of the first repository entry, so
            // both lists must be non-empty whenever a PDF is written.
            string title = base.CommonData.RepositoryData.ReportRepositoryList[0].Basical[0].ReportId;

            // With no PDF info in the input, the title is the report ID, the producer is the
            // default, and author, subject and application are null.
            if (base.CommonData.InputData.ExPdfInfo == null)
            {
                this.creator.Pdf.Title = title;
                this.creator.Pdf.Author = null;
                this.creator.Pdf.Subject = null;
                this.creator.Pdf.Application = null;
                this.creator.Pdf.Producer = defaultProducer;
            }
            else
            {
                ExPdfInfo pdfInfo = base.CommonData.InputData.ExPdfInfo;
                // A null title or producer falls back to the defaults, but an empty string is
                // kept; Author, Subject and Application are copied even when null.
                this.creator.Pdf.Title = pdfInfo.Title == null ? title : pdfInfo.Title;
                this.creator.Pdf.Author = pdfInfo.Author;
                this.creator.Pdf.Subject = pdfInfo.Subject;
                this.creator.Pdf.Application = pdfInfo.Application;
                this.creator.Pdf.Producer = pdfInfo.Producer == null ? defaultProducer : pdfInfo.Producer;

                // Nullable options apply only when they hold a value; otherwise the creator keeps
                // its own setting.
                if (pdfInfo.ApplyPrintArea.HasValue)
                {
                    this.creator.Pdf.ApplyPrintArea = pdfInfo.ApplyPrintArea.Value;
                }
                if (pdfInfo.EmbedFonts.HasValue)
                {
                    // True embeds fonts through a single "*" entry; false leaves EmbedFonts as it
                    // was rather than clearing it.
                    if (pdfInfo.EmbedFonts.Value)
                    {
                        this.creator.Pdf.EmbedFonts = new string[] { "*" };
                    }
                }
                // A password is set only when it is non-empty, so null and empty strings both
                // leave the creator's value as it was.
                if (!string.IsNullOrEmpty(pdfInfo.OwnerPassword))
                {
                    this.creator.Pdf.OwnerPassword = pdfInfo.OwnerPassword;
                }
                if (!string.IsNullOrEmpty(pdfInfo.UserPassword))
                {
                    this.creator.Pdf.UserPassword = pdfInfo.UserPassword;
                }
                if (pdfInfo.Quality.HasValue)
                {
                    this.creator.Pdf.Quality = pdfInfo.Quality.Value;
                }
                // Permit and EncryptionType, like Quality, apply only when the input gives them.
                if (pdfInfo.Permit.HasValue)
                {
                    this.creator.Pdf.Permit = pdfInfo.Permit.Value;
                }
                if (pdfInfo.EncryptionType.HasValue)
                {
                    this.creator.Pdf.EncryptionType = pdfInfo.EncryptionType.Value;
                }
            }
        }

        /// <summary>
        /// スケールモードを設定する
        /// </summary>
        /// <param name="scaleMode">設定値</param>
        private void SetScaleMode(ScaleMode scaleMode)
        {
            // Maps this program's ScaleMode onto the library enum member of the same name; any
            // other value leaves the creator's scale mode unchanged.
            switch (scaleMode)
            {
                case ScaleMode.Centimeter:
                    this.creator.ScaleMode = AdvanceSoftware.ExcelCreator.ScaleMode.Centimeter;
                    break;
                case ScaleMode.Inch:
                    this.creator.ScaleMode = AdvanceSoftware.ExcelCreator.ScaleMode.Inch;
                    break;
                case ScaleMode.Milimeter:
                    this.creator.ScaleMode = AdvanceSoftware.ExcelCreator.ScaleMode.Milimeter;
                    break;
                case ScaleMode.Pixel:
                    this.creator.ScaleMode = AdvanceSoftware.ExcelCreator.ScaleMode.Pixel;
                    break;
                case ScaleMode.Point:
                    this.creator.ScaleMode = AdvanceSoftware.ExcelCreator.ScaleMode.Point;
                    break;
                case ScaleMode.Twips:
                    this.creator.ScaleMode = AdvanceSoftware.ExcelCreator.ScaleMode.Twips;
                    break;
            }
        }

        /// <summary>
        /// EXCEL出力オブジェクト破棄
        /// </summary>
        protected override void DisposeCreator()
        {
            // Does nothing when Init has not assigned the creator.
            if (this.creator != null)
            {
                this.creator.Dispose();
            }
        }

        /// <summary>
        /// XLSXセルオブジェクト
        /// </summary>
        public class XlsxCellObject : ExcelCellObject
        {
            /// <summary>
            /// XLSXレポートファイルオブジェクト
            /// </summary>
            private XlsxReportFileObject xlsx;
            /// <summary>
            /// セル
            /// </summary>
            private Cell cell;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="sx">開始列</param>
            /// <param name="sy">開始行</param>
            /// <param name="xlsx">Xlsxオブジェクト</param>
            internal XlsxCellObject(int sx, int sy, XlsxReportFileObject xlsx)
                : base(sx, sy)
            {
                this.xlsx = xlsx;
                // The library cell is resolved once here, so every later set or call on this
                // wrapper goes to that same cell object.
                this.cell = this.xlsx.creator.Pos(sx, sy);
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="sx">開始列</param>
            /// <param name="sy">開始行</param>
            /// <param name="ex">終了列</param>
            /// <param name="ey">終了行</param>
            /// <param name="xlsx">Xlsxオブジェクト</param>
            internal XlsxCellObject(int sx, int sy, int ex, int ey, XlsxReportFileObject xlsx)
                : base(sx, sy, ex, ey)
            {
                this.xlsx = xlsx;
                // Range form: the base class keeps the same corners, which MergeCells reads to
                // compute the spans.
                this.cell = this.xlsx.creator.Pos(sx, sy, ex, ey);
            }

            /// <summary>
            /// セルの値プロパティ
            /// </summary>
            public override object Value
            {
                get
                {
                    return this.cell.Value;
                }
                set
                {
                    // stream modeがfileで、先頭と末尾に文字列をセットすると
                    // エラーになる為、対応する
                    if (this.xlsx.streamMode == StreamMode.File)
                    {
                        // Only string and char take the text route, so numbers, dates and null
                        // still use Value even in file mode. The "@" format marks the cell as
                        // text, and Str receives Convert.ToString of the value, so a char 'A' is
                        // written as "A".
                        if (value is string || value is char)
                        {
                            this.cell.Attr.Format = "@";
                            this.cell.Str = Convert.ToString(value);
                            return;
                        }
                    }

                    // Reached in memory mode, or in file mode for any value that is not a string
                    // or char.
                    this.cell.Value = value;
                }
            }

            /// <summary>
            /// 数式文字列プロパティ
            /// </summary>
            public override string FormulaString
            {
                get
                {
                    // Unlike XLS, the formula text is read back from the library cell.
                    return this.cell.FormulaString;
                }
            }

            /// <summary>
            /// 改ページプロパティ
            /// </summary>
            public override bool Break
            {
                set
                {
                    this.cell.Break = value;
                }
            }

            /// <summary>
            /// 値の書式設定プロパティ
            /// </summary>
            /// <remarks>
            /// 例)#,##0
            /// </remarks>
            public override string Func
            {
                set
                {
                    this.cell.Func(value, null);
                }
            }

            /// <summary>
            /// セルを結合する
            /// </summary>
            public override bool MergeCells
            {
                set
                {
                    // Each span is end minus start, so a single cell gives 0 for both. Example:
                    // sx=1, ex=1, sy=3, ey=6 gives widthSpan 0 and heightSpan 3, so the value is
                    // applied.
                    int widthSpan = this.ex - this.sx;
                    int heightSpan = this.ey - this.sy;

                    // 結合サイズが1の場合は結合しない
                    if (widthSpan != 0 || heightSpan != 0)
                    {
                        // For multi-cell ranges both true and false are passed on, so false can
                        // reach the library here, while a one-cell range ignores either value.
                        this.cell.Attr.MergeCells = value;
                    }
                }
            }

            /// <summary>
            /// 列幅設定
            /// </summary>
            public override double ColWidth
            {
                set
                {
                    this.cell.ColWidth = value;
                }
            }

            /// <summary>
            /// 行高設定
            /// </summary>
            public override double RowHeight
            {
                set
                {
                    this.cell.RowHeight = value;
                }
            }

            /// <summary>
            /// コピーする
            /// </summary>
            public override void Copy()
            {
                // In file stream mode Copy, Paste and Clear all return silently, so a
                // copy-then-paste pair does nothing there.
                if (this.xlsx.streamMode == StreamMode.File)
                {
                    return;
                }
                this.cell.Copy();
            }

            /// <summary>
            /// 貼り付ける
            /// </summary>
            public override void Paste()
            {
                // Skipped in file stream mode, matching Copy.
                if (this.xlsx.streamMode == StreamMode.File)
                {
                    return;
                }
                this.cell.Paste();
            }

            /// <summary>
            /// クリアする
            /// </summary>
            public override void Clear()
            {
                // Skipped in file stream mode, so the cell keeps its content.
                if (this.xlsx.streamMode == StreamMode.File)
                {
                    return;
                }
                this.cell.Clear();
            }

            /// <summary>
            /// 画像を追加する
            /// </summary>
            /// <param name="image">追加画像</param>
            public override void AddImage(Image image)
            {
                // Both image overloads call Drawing.Init right after the image is added to this
                // cell, in every stream mode.
                this.cell.Drawing.AddImage(image);
                this.cell.Drawing.Init();
            }

            /// <summary>
            /// 画像を追加する
            /// </summary>
            /// <param name="image">追加画像</param>
            /// <param name="width">追加画像の幅</param>
            /// <param name="height">追加画像の高さ</param>
            /// <param name="scaleMode">スケールモード</param>
            public override void AddImage(Image image, double width, double height, ScaleMode scaleMode)
            {
                // The scale mode is set on the whole creator, not on this cell, so width and
                // height are read in that unit and the setting stays in force for later images.
                this.xlsx.SetScaleMode(scaleMode);
                this.cell.Drawing.AddImage(image, width, height);
                this.cell.Drawing.Init();
            }
        }
    }
}
