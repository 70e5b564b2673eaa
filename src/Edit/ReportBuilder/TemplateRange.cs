namespace GenericList.Runtime.Reporting.Taltavio.Edit.ReportBuilder
{
    /// <summary>
    /// テンプレート範囲クラス
    /// </summary>
    public class TemplateRange
    {
        /// <summary>
        /// テンプレートを含む行数
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// テンプレート横行
        /// </summary>
        /// <remarks>
        /// HeightとWidthはStartColumn、StartRow等の項目算出用であって、これらの値をStartColumn,StartRow等の値から逆算してはいけない。
        /// </remarks>
        public int Width
        {
            // Inclusive count, e.g. columns 3 to 5 give a width of 3; a range made with the
            // parameterless constructor gives 1.
            get { return EndColumn - StartColumn + 1; }
        }

        /// <summary>
        /// 開始列
        /// </summary>
        public int StartColumn { get; set; }

        /// <summary>
        /// 開始行
        /// </summary>
        public int StartRow { get; set; }

        /// <summary>
        /// 終了列
        /// </summary>
        public int EndColumn { get; set; }

        /// <summary>
        /// 終了行
        /// </summary>
        public int EndRow { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TemplateRange()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="height">テンプレートを含む行数</param>
        /// <param name="startCol">開始列</param>
        /// <param name="startRow">開始行</param>
        /// <param name="endCol">終了列</param>
        /// <param name="endRow">終了行</param>
        public TemplateRange(int height, int startCol, int startRow, int endCol, int endRow)
        {
            Height = height;
            StartColumn = startCol;
            StartRow = startRow;
            EndColumn = endCol;
            EndRow = endRow;
        }

        /// <summary>
        /// 文字列での表示
        /// </summary>
        /// <returns>文字列</returns>
        public override string ToString()
        {
            return string.Format("Height={0} Width={1} StartColumn={2} StartRow={3}  EndColumn={4} EndRow={5}",
                Height,
                Width,
                StartColumn,
                StartRow,
                EndColumn,
                EndRow);
        }
    }
}
