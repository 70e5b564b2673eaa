using System.Text;

namespace GenericList.Common.Util {
    /// <summary>
    /// 入力値チェックのユーティリティ（いずれも正しい場合に true を返す）
    /// </summary>
    public static class ValidateUtil {

        /// <summary>Shift_JIS のコードページ</summary>
        private const int SHIFT_JIS_CODE_PAGE = 932;

        /// <summary>ファイル名禁止文字（Windows と同じ。実行環境に依らず同じ結果にするため固定）</summary>
        private static readonly char[] INVALID_FILENAME_CHARS = CreateInvalidFilenameChars();

        /// <summary>
        /// 必須チェック（null・空文字はエラー）
        /// </summary>
        /// <param name="value">値</param>
        public static bool ValidateRequired(string value) {
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// 全て半角文字か（半角英数記号・空白、半角カナ）。null・空文字は正しいとする。
        /// </summary>
        /// <param name="value">値</param>
        public static bool ValidateAllHankaku(string value) {
            foreach (char c in value ?? string.Empty) {
                bool ascii = c >= '\u0020' && c <= '\u007E';
                bool kana = c >= '\uFF61' && c <= '\uFF9F';
                if (!ascii && !kana) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 最大長チェック。null は長さ 0 とする。
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="maxLength">最大長</param>
        /// <param name="countBytes">true: Shift_JIS のバイト数で数える / false: 文字数で数える</param>
        public static bool ValidateMaxLength(string value, int maxLength, bool countBytes) {
            value = value ?? string.Empty;
            int length = countBytes ? Encoding.GetEncoding(SHIFT_JIS_CODE_PAGE).GetByteCount(value) : value.Length;
            return length <= maxLength;
        }

        /// <summary>
        /// ファイル名禁止文字を含まないか。null・空文字は正しいとする。
        /// </summary>
        /// <param name="value">値</param>
        public static bool ValidateInvalidFilenameChars(string value) {
            return string.IsNullOrEmpty(value) || value.IndexOfAny(INVALID_FILENAME_CHARS) < 0;
        }

        /// <summary>
        /// ファイル名禁止文字（制御文字と " &lt; &gt; | : * ? \ /）を作成する
        /// </summary>
        private static char[] CreateInvalidFilenameChars() {
            var chars = new StringBuilder("\"<>|:*?\\/");
            for (char c = '\u0000'; c < '\u0020'; c++) {
                chars.Append(c);
            }
            return chars.ToString().ToCharArray();
        }
    }
}
