/*
 * Adapts the XLS writer of the ExcelCreator library to the BaseExcelReportFileObject members used
 * by report building. Init creates one XlsCreator and hooks its error event, and almost every
 * other member forwards to that creator, so Init must run before any of them. StreamMode,
 * TemporaryPath, FullCalcOnLoad and MergeCellAreaCheckMode have no XLS counterpart, so they accept
 * a value and drop it. Pos hands out nested XlsCellObject wrappers that keep a reference back to
 * this object. Closing with a PDF path first fills the PDF properties from the input data, and
 * DisposeCreator releases the creator.
 */
using System;
using System.Collections.Generic;

using System.Reflection;
using AdvanceSoftware.ExcelCreator.Xls;
using GenericList.Runtime.Reporting.Taltavio.Common;
using GenericList.Runtime.Listrante.Model.Input;

using System.Drawing;

namespace GenericList.Runtime.Reporting.Taltavio.Edit
{
    /// <summary>
    /// XLS形式のレポート編集
    /// </summary>
    public class XlsReportFileObject : BaseExcelReportFileObject
    {
        /// <summary>
        /// キーワード
        /// </summary>
        private static readonly string EC_KEYWORD =
            "<EXCELCREATOR_KEYWORD>";

        /// <summary>
        /// XLSエクセル出力オブジェクト
        /// </summary>
        private XlsCreator creator;

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Init()
        {
            // One creator serves this object and every cell wrapper it creates; the wrappers reach
            // it through this private field.
            this.creator = new XlsCreator();
            this.creator.Keyword = EC_KEYWORD;
            this.creator.ResourceCulture = new System.Globalization.CultureInfo("en"); // 強制的に英語でメッセージ出力する
            // Every error the creator raises goes to OccuredEcError with the creator's error
            // number as a string and its message, both read when the event fires.
            this.creator.Error += (sender, e) =>
            {
                this.OccuredEcError(this.creator, this.creator.ErrorNo.ToString(), this.creator.ErrorMessage);
            };
        }

        /// <summary>
        /// The setter is empty so callers can set this option for either format; on XLS the value
        /// is discarded and nothing is stored.
        /// </summary>
        public override StreamMode StreamMode
        {
            set
            {
                // 無処理
            }
        }

        /// <summary>
        /// Reading always yields null, and writing stores nothing, so a temporary folder set here
        /// has no effect for this format.
        /// </summary>
        public override string TemporaryPath
        {
            get
            {
                // .Net4.5以降で使用可能のため、常にnullで返す
                return null;
            }
            set
            {
                // 無処理
            }
        }

        /// <summary>
        /// Ignored for XLS; the value is neither stored nor passed on.
        /// </summary>
        public override bool FullCalcOnLoad
        {
            set
            {
                // 無処理
            }
        }

        /// <summary>
        /// Ignored for XLS, like FullCalcOnLoad.
        /// </summary>
        public override bool MergeCellAreaCheckMode
        {
            set
            {
                // 無処理
            }
        }


        /// <summary>
        /// シート名を指定する
        /// </summary>
        public override string SheetName
        {
            // Reads and writes go straight to the creator, which holds the sheet name, so this
            // object keeps no copy of it.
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
            // A fixed constant for this format; the XLSX class returns a different one, so code
            // reading it through the base type gets a value matching the format in use.
            get { return 60000; }
        }

        /// <summary>
        /// サポートされるシートの最大列数
        /// </summary>
        public override int SupportedMaxColumnCount
        {
            // Matches the 256-column limit of the XLS format, so callers reading it through the
            // base type get the narrower bound here.
            get { return 256; }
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
            // Looks up a sheet number by name through the creator and returns its result
            // unchanged.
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
            // Each call builds a new wrapper bound to one cell, and nothing is cached, so repeated
            // calls for the same position create separate objects.
            return new XlsCellObject(sx, sy, this);
        }

        /// <summary>
        /// セル範囲
        /// </summary>
        public override ExcelCellObject Pos(int sx, int sy, int ex, int ey)
        {
            // Range form: sx, sy and ex, ey are also kept in the base class, where MergeCells
            // reads them.
            return new XlsCellObject(sx, sy, ex, ey, this);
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
            // Unlike XLSX, row and column copy and delete always run here, as XLS has no file
            // stream mode.
            this.creator.RowCopy(sy, dy);
        }

        /// <summary>
        /// 行を削除する
        /// </summary>
        public override void RowDelete(int sy, int deleteCount)
        {
            this.creator.RowDelete(sy, deleteCount);
        }

        /// <summary>
        /// 列をコピーする
        /// </summary>
        public override void ColumnCopy(int sx, int dx)
        {
            this.creator.ColumnCopy(sx, dx);
        }

        /// <summary>
        /// 列を削除する
        /// </summary>
        public override void ColumnDelete(int sx, int deleteCount)
        {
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
            // both lists must hold at least one element whenever a PDF is written.
            string title = base.CommonData.RepositoryData.ReportRepositoryList[0].Basical[0].ReportId;

            // With no PDF info in the input, fixed defaults apply: the report ID as title, no
            // author, subject or application, and the default producer.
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

                // A null title or producer falls back to the defaults, but an empty string is kept
                // as given; Author, Subject and Application are copied even when null.
                this.creator.Pdf.Title = pdfInfo.Title == null ? title : pdfInfo.Title;
                this.creator.Pdf.Author = pdfInfo.Author;
                this.creator.Pdf.Subject = pdfInfo.Subject;
                this.creator.Pdf.Application = pdfInfo.Application;
                this.creator.Pdf.Producer = pdfInfo.Producer == null ? defaultProducer : pdfInfo.Producer;

                // Each nullable option is applied only when it has a value, and otherwise the
                // creator keeps its own setting.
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
                if (pdfInfo.Quality.HasValue)
                {
                    this.creator.Pdf.Quality = pdfInfo.Quality.Value;
                }
            }
        }

        /// <summary>
        /// スケールモードを設定する
        /// </summary>
        /// <param name="scaleMode">設定値</param>
        private void SetScaleMode(ScaleMode scaleMode)
        {
            // Maps this program's ScaleMode onto the library enum member of the same name; a value
            // outside these six cases leaves the creator's scale mode unchanged.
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
        /// XLSセルオブジェクト
        /// </summary>
        public class XlsCellObject : ExcelCellObject
        {
            /// <summary>
            /// XLSレポートファイルオブジェクト
            /// </summary>
            private XlsReportFileObject xls;
            /// <summary>
            /// セル
            /// </summary>
            private Cell cell;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="sx">開始列</param>
            /// <param name="sy">開始行</param>
            /// <param name="xls">Xlsオブジェクト</param>
            internal XlsCellObject(int sx, int sy, XlsReportFileObject xls)
                : base(sx, sy)
            {
                this.xls = xls;
                // The library cell is resolved once at construction, and every later property set
                // or call on this wrapper goes to that same cell object.
                this.cell = this.xls.creator.Pos(sx, sy);
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="sx">開始列</param>
            /// <param name="sy">開始行</param>
            /// <param name="ex">終了列</param>
            /// <param name="ey">終了行</param>
            /// <param name="xls">Xlsオブジェクト</param>
            internal XlsCellObject(int sx, int sy, int ex, int ey, XlsReportFileObject xls)
                : base(sx, sy, ex, ey)
            {
                this.xls = xls;
                // Range form: the library cell covers sx, sy to ex, ey, and the base class keeps
                // the same corners for the merge check.
                this.cell = this.xls.creator.Pos(sx, sy, ex, ey);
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
                    this.cell.Value = value;
                }
            }

            /// <summary>
            /// 数式文字列プロパティ
            /// </summary>
            public override string FormulaString
            {
                // Always empty on XLS, so formulas cannot be read back through this format.
                get
                {
                    // XLSでは取得しない
                    return string.Empty;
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
                    // Passes the format string to the library's Func with null as the second
                    // argument.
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
                    // sx=2, ex=4, sy=5, ey=5 gives widthSpan 2 and heightSpan 0, so the merge is
                    // applied.
                    int widthSpan = this.ex - this.sx;
                    int heightSpan = this.ey - this.sy;
                    // Only true leads to a library call; setting false performs no call on XLS.
                    if (value)
                    {
                        // 結合サイズが1の場合は結合しない
                        if (widthSpan != 0 || heightSpan != 0)
                        {
                            this.cell.Attr.MergeCells = value;
                        }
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
                // Copy, Paste and Clear run in every case here, because XLS has no file stream
                // mode that would skip them.
                this.cell.Copy();
            }

            /// <summary>
            /// 貼り付ける
            /// </summary>
            public override void Paste()
            {
                this.cell.Paste();
            }

            /// <summary>
            /// クリアする
            /// </summary>
            public override void Clear()
            {
                this.cell.Clear();
            }

            /// <summary>
            /// 画像を追加する
            /// </summary>
            /// <param name="image">追加画像</param>
            public override void AddImage(Image image)
            {
                // Both image overloads call Drawing.Init right after the image is added to this
                // cell.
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
                // height are read in that unit and the setting stays in force for later images
                // until changed.
                this.xls.SetScaleMode(scaleMode);
                this.cell.Drawing.AddImage(image, width, height);
                this.cell.Drawing.Init();
            }
        }
    }
}
