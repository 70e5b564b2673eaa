namespace GenericList.Runtime.Reporting.Taltavio.Common
{
	/// <summary>
	/// ExcelCreator.ScaleModeのラッパー列挙型
	/// </summary>
	public enum ScaleMode
	{
		/// <summary>
		/// センチ
		/// </summary>
		Centimeter,
		/// <summary>
		/// インチ
		/// </summary>
		Inch,
		/// <summary>
		/// ミリ
		/// </summary>
		Milimeter,
		/// <summary>
		/// ピクセル
		/// </summary>
		Pixel,
		/// <summary>
		/// ポイント
		/// </summary>
		Point,
		/// <summary>
		/// ツイップ
		/// </summary>
		Twips,
	}
}
