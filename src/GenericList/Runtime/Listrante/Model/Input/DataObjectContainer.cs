/*
 * Maps each DataInfo to its DataObject and also keeps the DataInfo entries in the order they were
 * registered. DataInfo does not override equality, so lookups match only the same instance that
 * was registered.
 */
using System.Collections.Generic;

namespace GenericList.Runtime.Listrante.Model.Input {
    /// <summary>
    /// データ情報とデータオブジェクトの入れ物
    /// </summary>
    public class DataObjectContainer {

        /// <summary>データ情報とデータオブジェクトの対応</summary>
        private readonly Dictionary<DataInfo, DataObject> dataObjectDic = new Dictionary<DataInfo, DataObject>();

        /// <summary>データ情報の一覧</summary>
        public List<DataInfo> DataInfoList { get; } = new List<DataInfo>();

        /// <summary>
        /// データ情報とそのデータオブジェクトを登録する
        /// </summary>
        /// <param name="info">データ情報</param>
        /// <param name="dataObject">データオブジェクト</param>
        public void Add(DataInfo info, DataObject dataObject) {
            // Dictionary.Add throws ArgumentException if the same DataInfo is registered twice.
            // Because this runs before the list append, a duplicate leaves both collections
            // unchanged and in step.
            dataObjectDic.Add(info, dataObject);
            // The list preserves registration order, which the dictionary does not guarantee.
            DataInfoList.Add(info);
        }

        /// <summary>
        /// データ情報に対応するデータオブジェクトを取得する
        /// </summary>
        /// <param name="info">データ情報</param>
        /// <returns>データオブジェクト</returns>
        public DataObject GetDataObject(DataInfo info) {
            // Throws KeyNotFoundException for a DataInfo that was never registered through Add.
            return dataObjectDic[info];
        }
    }
}
