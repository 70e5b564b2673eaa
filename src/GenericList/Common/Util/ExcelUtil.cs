using System.Globalization;
using System.Text;

namespace GenericList.Common.Util {
    /// <summary>
    /// Excel のセル位置に関するユーティリティ
    /// </summary>
    public static class ExcelUtil {

        /// <summary>Excel の最大列数</summary>
        public const int EXCEL_MAX_COLUMN = 16384;

        /// <summary>Excel の最大行数</summary>
        public const int EXCEL_MAX_ROW = 1048576;

        /// <summary>
        /// セル位置（"B3" 等）を列番号と行番号に変換する。
        /// 例: "B3" は 2, 3（zeroBased が true なら 1, 2）。
        /// 列記号または行番号が読めない場合はその値を 0（zeroBased なら -1）とする。
        /// </summary>
        /// <param name="cell">セル位置（列記号は大文字小文字を問わない）</param>
        /// <param name="col">列番号</param>
        /// <param name="row">行番号</param>
        /// <param name="zeroBased">0 から始まる番号で返すか</param>
        public static void ConvertToCellIndex(string cell, out int col, out int row, bool zeroBased = false) {
            string value = cell ?? string.Empty;

            // 先頭の英字が列記号、残りが行番号
            int letterCount = 0;
            while (letterCount < value.Length && IsAsciiLetter(value[letterCount])) {
                letterCount++;
            }

            col = ConvertToColIndex(value.Substring(0, letterCount));
            if (!int.TryParse(value.Substring(letterCount), NumberStyles.None, CultureInfo.InvariantCulture, out row)) {
                row = 0;
            }

            if (zeroBased) {
                col--;
                row--;
            }
        }

        /// <summary>
        /// 列記号を列番号に変換する（"A" は 1、zeroBased が true なら 0）。
        /// 最大列数を超える列記号は、最大列数より大きい値を返す（途中で打ち切り、桁あふれさせない）。
        /// </summary>
        /// <param name="letters">列記号（"A"～"XFD"）</param>
        /// <param name="zeroBased">0 から始まる番号で返すか</param>
        /// <returns>列番号。英字以外を含む場合は 0（zeroBased なら -1）</returns>
        public static int ConvertToColIndex(string letters, bool zeroBased = false) {
            int index = 0;
            foreach (char c in letters ?? string.Empty) {
                if (!IsAsciiLetter(c)) {
                    index = 0;
                    break;
                }
                index = index * 26 + (char.ToUpperInvariant(c) - 'A' + 1);
                if (index > EXCEL_MAX_COLUMN) {
                    break;
                }
            }
            return zeroBased ? index - 1 : index;
        }

        /// <summary>
        /// 列番号を列記号に変換する（1 は "A"、27 は "AA"）。1 未満は空文字を返す。
        /// </summary>
        /// <param name="col">列番号（1 から開始）</param>
        /// <returns>列記号</returns>
        public static string ConvertToColString(int col) {
            var sb = new StringBuilder();
            while (col > 0) {
                int rest = (col - 1) % 26;
                sb.Insert(0, (char)('A' + rest));
                col = (col - 1) / 26;
            }
            return sb.ToString();
        }

        /// <summary>
        /// 半角英字か
        /// </summary>
        private static bool IsAsciiLetter(char c) {
            return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z');
        }
    }
}
