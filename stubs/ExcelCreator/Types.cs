// Replacement for the spreadsheet library the report code calls, written over NPOI: enums, error event and PDF options.
using System;

namespace AdvanceSoftware.ExcelCreator {
    /// <summary>xls のバージョン</summary>
    public enum xlsVersion { ver2003 }

    /// <summary>xlsx のバージョン</summary>
    public enum xlsxVersion { ver2007 }

    /// <summary>最終セル取得で結合セルの終点を含めるか（All: 含める、None: 含めない）</summary>
    public enum MaxEndPoint { All, None }

    /// <summary>数値セルの値の返し方</summary>
    public enum DoubleCellValueMode { Decimal, Double, AsRealValue, AsDisplayValue }

    /// <summary>ストリームモード（保持のみ）</summary>
    public enum StreamMode { Memory, File }

    /// <summary>画像サイズの単位</summary>
    public enum ScaleMode { Centimeter, Inch, Milimeter, Pixel, Point, Twips }

    /// <summary>エラーイベントの引数</summary>
    public class CreatorErrorEventArgs : EventArgs {
        /// <summary>エラー番号</summary>
        public int ErrorNo { get; }
        /// <summary>エラーメッセージ</summary>
        public string ErrorMessage { get; }

        internal CreatorErrorEventArgs(int errorNo, string errorMessage) {
            ErrorNo = errorNo;
            ErrorMessage = errorMessage;
        }
    }

    /// <summary>エラーイベントのハンドラ</summary>
    public delegate void CreatorErrorEventHandler(object sender, CreatorErrorEventArgs e);

    /// <summary>PDF 出力オプション（Title, Author, Subject は文書プロパティに書き込み、UserPassword, OwnerPassword は PDF 変換で使う。他は保持のみ）</summary>
    public class PdfOptions {
        public string Title { get; set; }
        public string Author { get; set; }
        public string Subject { get; set; }
        public string Application { get; set; }
        public string Producer { get; set; }
        public bool ApplyPrintArea { get; set; }
        public string[] EmbedFonts { get; set; }
        public string OwnerPassword { get; set; }
        public string UserPassword { get; set; }
        public int Quality { get; set; }
        public int Permit { get; set; }
        public int EncryptionType { get; set; }
    }
}
