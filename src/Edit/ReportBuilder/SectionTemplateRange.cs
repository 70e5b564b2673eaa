
/*
 * Holds the odd-row and even-row template ranges of one detail section. Whenever either range is
 * assigned, it also builds a copy whose rows are moved down by the escape offset given at
 * construction. Both copies always use the same shift, and the columns and Height are copied
 * unchanged. OddEscaped and EvenEscaped stay null until Odd or Even is first assigned.
 */
using GenericList.Runtime.Listrante.Exceptions;

namespace GenericList.Runtime.Reporting.Taltavio.Edit.ReportBuilder
{
    /// <summary>
    /// Excel明細テンプレートボディ範囲クラス
    /// </summary>
    public class SectionTemplateRange
    {
        /// <summary>
        /// 偶数・奇数行判定基準
        /// </summary>
        private int escapePosition;
        /// <summary>
        /// 奇数
        /// </summary>
        private TemplateRange odd;
        /// <summary>
        /// 奇数エスケープ分
        /// </summary>
        private TemplateRange oddEscaped;
        /// <summary>
        /// 偶数
        /// </summary>
        private TemplateRange even;
        /// <summary>
        /// 偶数エスケープ分
        /// </summary>
        private TemplateRange evenEscaped;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SectionTemplateRange(int escapePosition)
        {
            // Only the constructor writes this value and there is no setter, so every escaped
            // range built later uses the same offset.
            this.escapePosition = escapePosition;
        }

        /// <summary>
        /// 偶数奇数判定の基準行
        /// </summary>
        /// <remarks>
        /// 例: "@TAG"内の指定の場合、判定基準行は、テンプレート範囲からみると、@TAB記載の相対行位置となる
        /// </remarks>
        public int EscapePosition
        {
            get
            {
                return escapePosition;
            }
        }

        /// <summary>
        /// 節ID
        /// </summary>
        public string SectionId { get; set; }

        /// <summary>
        /// 奇数行テンプレート
        /// </summary>
        public TemplateRange Odd
        {
            get { return odd; }
            set
            {
                odd = value;
                // Example: with EscapePosition 100 and an odd range spanning rows 3 to 5, the
                // escaped copy spans rows 103 to 105 with the same columns and Height. Assigning a
                // new Odd replaces OddEscaped too, and a null value throws here when its members
                // are read.
                oddEscaped = new TemplateRange(value.Height, value.StartColumn, value.StartRow + EscapePosition, value.EndColumn, value.EndRow + EscapePosition);
            }
        }

        /// <summary>
        /// 奇数行エスケープ行テンプレート
        /// </summary>
        public TemplateRange OddEscaped
        {
            get { return oddEscaped; }
        }

        /// <summary>
        /// 偶数行テンプレート
        /// </summary>
        public TemplateRange Even
        {
            get { return even; }
            set
            {
                even = value;
                // Built the same way as the odd copy, so the even pair keeps exactly the same row
                // shift.
                evenEscaped = new TemplateRange(value.Height, value.StartColumn, value.StartRow + EscapePosition, value.EndColumn, value.EndRow + EscapePosition);
            }
        }

        /// <summary>
        /// 偶数行エスケープ行テンプレート
        /// </summary>
        public TemplateRange EvenEscaped
        {
            get { return evenEscaped; }
        }

        /// <summary>
        /// 文字列での表示
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            // Ranges that are not set print as empty brackets rather than throwing, so this works
            // before Odd or Even is assigned.
            return string.Format("SectionId={0} EscapePosition={1} Odd=[{2}] OddEscaped=[{3}] Even=[{4}] EvenEscaped=[{5}]",
                SectionId,
                escapePosition,
                odd == null ? string.Empty : odd.ToString(),
                oddEscaped == null ? string.Empty : oddEscaped.ToString(),
                even == null ? string.Empty : even.ToString(),
                evenEscaped == null ? string.Empty : evenEscaped.ToString());
        }
    }
}
