
using GenericList.Runtime.Listrante.Exceptions;

namespace GenericList.Runtime.Reporting.Taltavio.Edit.ReportBuilder
{
    /// <summary>
    /// テンプレートシート情報クラス
    /// </summary>
    public class TemplateSheetInfo
    {
        /// <summary>
        /// シートインデックス
        /// </summary>
        public int SheetIndex { get; set; }
        /// <summary>
        /// オリジナルのシート名
        /// </summary>
        public string OriginalSheetName { get; set; }
        /// <summary>
        /// 現在のシート名
        /// </summary>
        public string CurrentSheetName { get; set; }
    }
}
