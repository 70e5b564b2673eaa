namespace GenericList.Runtime.Reporting.Taltavio.Common
{
	/// <summary>
	/// セルをクリアするさいの形式
	/// </summary>
	public enum ClearCellMode
	{
		/// <summary>
		/// データおよび書式を両方クリア
		/// </summary>
		All,
		/// <summary>
		/// データをクリアする
		/// </summary>
		Value,
		/// <summary>
		/// セルの書式をクリアする
		/// </summary>
		Attributes,
	}
}
