using GenericList.Common.Consts.Enums;

namespace GenericList.Runtime.Listrante.Model.Input {
    /// <summary>
    /// 印刷情報
    /// </summary>
    public class PrintInfo {

        /// <summary>印刷区分</summary>
        public PrintDiv PrintDiv { get; set; }
    }
}
