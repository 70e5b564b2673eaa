/*
 * Applies Excel's sheet-name rules: a 31-character limit and a set of forbidden characters. It
 * also builds numbered copies of a sheet name that stay within that limit.
 */
namespace GenericList.Runtime.Listrante.Edit.Ex.ReportBuilder {
    /// <summary>
    /// 帳票構築のユーティリティ（Excelのシート名規則）
    /// </summary>
    public static class ReportBuilderUtil {

        /// <summary>シート名の最大文字数</summary>
        private const int MAX_SHEET_NAME_LENGTH = 31;

        /// <summary>シート名に使用できない文字</summary>
        private static readonly char[] PROHIBITED_CHARS = { ':', '\\', '/', '?', '*', '[', ']' };

        /// <summary>
        /// シート名にページ番号を付ける（例: "Sheet1" と 2 で "Sheet1 (2)"）
        /// </summary>
        /// <remarks>最大文字数を超える場合は元の名前の末尾を切り詰める。</remarks>
        /// <param name="sheetName">シート名</param>
        /// <param name="pageIndex">ページ番号</param>
        /// <returns>ページ番号付きのシート名</returns>
        public static string AddPageNumberToSheetName(string sheetName, int pageIndex) {
            // The suffix length grows with the number of digits; for page 12 the suffix is "
            // (12)", which is 5 characters.
            string suffix = string.Format(" ({0})", pageIndex);
            // A null name yields only the suffix, for example " (2)".
            string baseName = sheetName ?? string.Empty;
            // The suffix always survives intact; for page 12 the base may keep 26 characters, so a
            // 30-character name is cut to 26 and the result has 31 characters.
            int maxBaseLength = MAX_SHEET_NAME_LENGTH - suffix.Length;
            if (baseName.Length > maxBaseLength) {
                baseName = baseName.Substring(0, maxBaseLength);
            }
            return baseName + suffix;
        }

        /// <summary>
        /// シート名に使用できない文字（: \ / ? * [ ]）が含まれるか
        /// </summary>
        /// <param name="sheetName">シート名</param>
        /// <returns>含まれる場合はtrue</returns>
        public static bool ExistProhibitedChars(string sheetName) {
            // A null name counts as containing no forbidden characters.
            return sheetName != null && sheetName.IndexOfAny(PROHIBITED_CHARS) >= 0;
        }

        /// <summary>
        /// シート名が最大文字数（31文字）を超えるか
        /// </summary>
        /// <param name="sheetName">シート名</param>
        /// <returns>超える場合はtrue</returns>
        public static bool OverSheetNameLength(string sheetName) {
            // A null name is reported as not too long.
            return sheetName != null && sheetName.Length > MAX_SHEET_NAME_LENGTH;
        }
    }
}
