using System;
using System.Globalization;

namespace GenericList.Common.Util {
    /// <summary>
    /// 文字列に関するユーティリティ
    /// </summary>
    public static class StrUtil {

        /// <summary>
        /// 金額を書式文字列で整形する。書式が空の場合は金額をそのまま返す（セルに数値のまま出力するため）。
        /// </summary>
        /// <param name="amount">金額</param>
        /// <param name="format">.NET の書式文字列（"#,##0" 等）</param>
        /// <returns>整形した文字列、または書式が空の場合は金額</returns>
        /// <exception cref="FormatException">書式文字列が不正な場合</exception>
        public static object ToFormattedVal(decimal amount, string format) {
            if (string.IsNullOrEmpty(format)) {
                return amount;
            }
            return amount.ToString(format, CultureInfo.CurrentCulture);
        }
    }
}
