using System.Collections.Generic;

namespace GenericList.Runtime.Listrante.Model {
    /// <summary>
    /// 帳票作成の結果データ
    /// </summary>
    public class ResultData {

        /// <summary>クローズ時にテンプレートシートを削除するレポートIDの一覧</summary>
        public List<string> DeleteTempleteReportIdList { get; set; } = new List<string>();
    }
}
