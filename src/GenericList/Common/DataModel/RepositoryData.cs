using System.Collections.Generic;

namespace GenericList.Common.DataModel {
    /// <summary>
    /// リポジトリ情報 ( レポート定義と共通定義の一式 )
    /// </summary>
    public class RepositoryData {

        /// <summary>レポートごとのリポジトリ情報</summary>
        public List<ReportRepository> ReportRepositoryList { get; set; } = new List<ReportRepository>();

        /// <summary>クエリ定義 ( キー:クエリID )</summary>
        public Dictionary<string, CommonQuery> QueryDic { get; set; } = new Dictionary<string, CommonQuery>();

        /// <summary>CSV定義 ( キー:CSV定義ID )</summary>
        public Dictionary<string, CommonCsv> CsvDic { get; set; } = new Dictionary<string, CommonCsv>();

        /// <summary>オブジェクト定義 ( キー:オブジェクトID )</summary>
        public Dictionary<string, CommonObject> ObjectDic { get; set; } = new Dictionary<string, CommonObject>();

        /// <summary>パラメータ定義 ( キー:パラメータID )</summary>
        public Dictionary<string, CommonParameter> ParameterDic { get; set; } = new Dictionary<string, CommonParameter>();
    }
}
