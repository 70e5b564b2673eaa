namespace GenericList.Runtime.Reporting.Taltavio.Common
{
	/// <summary>
	/// 帳票作成エンジン内で採用するシリアライズ方式
	/// </summary>
	public enum StreamMode
	{
		/// <summary>
		/// 帳票データをメモリに格納する
		/// </summary>
		Memory,
		/// <summary>
		/// 一時ファイルをディスクに格納後、載せる
		/// </summary>
		File,
	}
}
