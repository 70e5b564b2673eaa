using GenericList.Common.Consts.Enums;

namespace GenericList.Common.Configuration.Server {
    /// <summary>
    /// サーバライブラリの設定。呼び出し側のプログラムが設定する。
    /// </summary>
    public static class ServerLibConfig {

        /// <summary>
        /// Excel 出力の設定
        /// </summary>
        public static class EX {

            /// <summary>結合セル範囲のチェック設定（既定: false）</summary>
            public static bool MergeCellAreaCheck { get; set; }

            /// <summary>数値セルの値の読み取り方</summary>
            public static DoubleCellValueMode DoubleCellValueMode { get; set; }

            /// <summary>空文字を null（セル初期化）として扱うか（既定: false）</summary>
            public static bool IgnoreEmptyValues { get; set; }
        }

        /// <summary>
        /// 共通の設定
        /// </summary>
        public static class Common {

            /// <summary>帳票の出力先フォルダ（既定: 空 = カレントフォルダ）</summary>
            public static string ReportOutputDir { get; set; } = string.Empty;

            /// <summary>画像の格納フォルダ（既定: 空 = 指定なし）</summary>
            public static string ImageDir { get; set; } = string.Empty;
        }
    }
}
