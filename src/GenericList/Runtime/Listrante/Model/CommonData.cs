using GenericList.Common.DataModel;
using GenericList.Runtime.Listrante.Model.Input;

namespace GenericList.Runtime.Listrante.Model {
    /// <summary>
    /// 帳票作成の共通データ（入力・リポジトリ・結果・データオブジェクト）
    /// </summary>
    public class CommonData {

        /// <summary>入力データ</summary>
        public InputData InputData { get; set; } = new InputData();

        /// <summary>リポジトリデータ</summary>
        public RepositoryData RepositoryData { get; set; }

        /// <summary>結果データ</summary>
        public ResultData ResultData { get; set; } = new ResultData();

        /// <summary>データオブジェクトコンテナ</summary>
        public DataObjectContainer DataObjectContainer { get; set; } = new DataObjectContainer();
    }
}
