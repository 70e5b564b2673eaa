using GenericList.Common.DataModel;

namespace GenericList.Runtime.Listrante.Model.Input {
    /// <summary>
    /// レポートのイベントに対応するデータの情報
    /// </summary>
    public class DataInfo {

        /// <summary>レポートID</summary>
        public string ReportId { get; set; }

        /// <summary>データを使用するレポートイベント</summary>
        public ReportRepository.ReportEventRow ReportEvent { get; set; }
    }
}
