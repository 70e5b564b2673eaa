namespace GenericList.Common.DataModel {
    /// <summary>
    /// クエリ定義の共通情報 ( このライブラリでは中身を参照しない )
    /// </summary>
    public class CommonQuery {
    }
}
