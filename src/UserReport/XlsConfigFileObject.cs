/*
 * Adapts the ExcelCreator XlsCreator to the BaseExcelConfigFileObject contract for books in the
 * .xls format. Init builds the single creator that every property, sheet method and row method
 * forwards to, and it sends the creator's Error event to OccuredEcError. Pos returns an
 * XlsCellObject that keeps a back-reference to this object, so its cell operations reach the same
 * creator and the same ScaleMode. Init must run before any other member, because each one
 * dereferences the creator; DisposeCreator releases it at the end.
 */
using System;
using System.Drawing;
using AdvanceSoftware.ExcelCreator;
using GenericList.Common.Consts.Enums;
using GenericList.Common.Exceptions;
using GenericList.Runtime.Reporting.Taltavio.Common;
using GenericList.Runtime.Listrante.Exceptions;
using ScaleMode = GenericList.Runtime.Reporting.Taltavio.Common.ScaleMode;
using StreamMode = GenericList.Runtime.Reporting.Taltavio.Common.StreamMode;

namespace GenericList.Runtime.Reporting.Taltavio.UserReport
{
	/// <summary>
	/// Xlsエクセルドキュメント作成機能提供クラス
	/// </summary>
	public class XlsConfigFileObject : BaseExcelConfigFileObject
	{
		# region フィールド
		/// <summary>
		/// Key string that Init assigns to the creator's Keyword property; it is static, so every
		/// instance uses the same value.
		/// </summary>
		private static readonly string EC_KEYWORD = "1************************************************************64";
		/// <summary>
		/// Created in Init and owned by this object; each member dereferences it without a null
		/// check, so it must exist before any call and is released only in DisposeCreator.
		/// </summary>
		private AdvanceSoftware.ExcelCreator.Xls.XlsCreator creator;
		# endregion

		# region メソッド
		/// <summary>
		/// Fixes the creator's ResourceCulture to English instead of leaving the thread's culture,
		/// and subscribes the error handler before any book is opened, so errors from the first
		/// call are already routed.
		/// </summary>
		protected override void Init()
		{
			this.creator = new AdvanceSoftware.ExcelCreator.Xls.XlsCreator();
			this.creator.Keyword = EC_KEYWORD;
            this.creator.ResourceCulture = new System.Globalization.CultureInfo("en");
			// The handler ignores sender and the event args; it reads the number and message from
			// the creator itself and passes the number on as a string.
			this.creator.Error += delegate(object sender, CreatorErrorEventArgs e)
			{
				this.OccuredEcError(this.creator, this.creator.ErrorNo.ToString(), this.creator.ErrorMessage);
			};
		}
		# endregion

		# region プロパティ
		/// <summary>
		/// シリアライズ方式
		/// </summary>
		public override StreamMode StreamMode
		{
			// The assigned value is discarded; the xls creator is given no stream mode.
			set
			{
			}
		}

		/// <summary>
		/// 内部で使用する一時ファイルの存在場所
		/// </summary>
		public override string TemporaryPath
		{
			get
			{
				// No temporary path is kept for xls: the getter returns null and the setter
				// ignores its value, so callers reading it must handle null.
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// 読込書込対象シート名
		/// </summary>
		public override string SheetName
		{
			get
			{
				return this.creator.SheetName;
			}
			set
			{
				this.creator.SheetName = value;
			}
		}

		/// <summary>
		/// 読込書込対象シート番号
		/// </summary>
		public override int SheetNo
		{
			// Write-only; it selects the sheet that later SheetName, Pos and row calls act on.
			set
			{
				this.creator.SheetNo = value;
			}
		}

		/// <summary>
		/// アクティブシート番号
		/// </summary>
		public override int ActiveSheet
		{
			get
			{
				return this.creator.ActiveSheet;
			}
			set
			{
				this.creator.ActiveSheet = value;
			}
		}

		/// <summary>
		/// シート数を取得する
		/// </summary>
		public override int SheetCount
		{
			get
			{
				return this.creator.SheetCount;
			}
		}

		/// <summary>
		/// Excelが対応する最大列数
		/// </summary>
		public override int SupportedMaxColumnCount
		{
			// The .xls column limit of 256 (A to IV) is fixed here rather than read from
			// ExcelUtil.
			get { return 256; }
		}

		/// <summary>
		/// データが含まれる最大範囲を取得する
		/// </summary>
		public override Point MaxArea
		{
			get
			{
				// Passes MaxEndPoint.None to the library and returns its Point unchanged.
				return this.creator.GetMaxArea(MaxEndPoint.None);
			}
		}

		/// <summary>
		/// 新規シート追加
		/// </summary>
		public override int AddNewSheet()
		{
			// Adds one sheet, then returns SheetCount - 1, the zero-based number of the last
			// sheet: 3 sheets become 4 and 3 is returned.
			this.creator.AddSheet(1);
			return this.creator.SheetCount - 1;
		}

		/// <summary>
		/// 新規ブック
		/// </summary>
		public override int NewBook(string outputPath)
		{
			// Creates a one-sheet book in the Excel 2003 format at outputPath and returns the
			// library's int result as it stands.
			return this.creator.CreateBook(outputPath, 1, xlsVersion.ver2003);
		}

		/// <summary>
		/// ブックを開く
		/// </summary>
		public override int OpenBook(string outputPath, string tempPath)
		{
			// outputPath is the destination and tempPath the template book, both passed straight
			// through; the library's result is returned unchanged.
			return this.creator.OpenBook(outputPath, tempPath);
		}

		/// <summary>
		/// シート名でシート番号を取得する
		/// </summary>
		public override int SheetNo2(string sheetName)
		{
			return this.creator.SheetNo2(sheetName);
		}

		/// <summary>
		/// シートのコピー
		/// </summary>
		/// <param name="sheetNo">シート番号</param>
		/// <param name="insertPosition">挿入位置</param>
		/// <param name="sheetName">シート名</param>
		public override void CopySheet(int sheetNo, int insertPosition, string sheetName)
		{
			this.creator.CopySheet(sheetNo, insertPosition, sheetName);
		}

		/// <summary>
		/// シートの削除
		/// </summary>
		/// <param name="sheetNo">削除するシートのシート番号</param>
		/// <param name="deleteCount">削除するシート数</param>
		public override void DeleteSheet(int sheetNo, int deleteCount)
		{
			this.creator.DeleteSheet(sheetNo, deleteCount);
		}

		/// <summary>
		/// セル位置を指定
		/// </summary>
		/// <param name="sx">セル位置(X座標)</param>
		/// <param name="sy">セル位置(Y座標)</param>
		public override ExcelCellObject Pos(int sx, int sy)
		{
			// Each call builds a new wrapper; the library cell handle is fetched in its
			// constructor from the sheet currently selected.
			return new XlsCellObject(sx, sy, this);
		}

		/// <summary>
		/// セル範囲を指定
		/// </summary>
		/// <param name="sx">セル範囲の左上(X座標)</param>
		/// <param name="sy">セル範囲の左上(Y座標)</param>
		/// <param name="ex">セル範囲の右下(X座標)</param>
		/// <param name="ey">セル範囲の右下(Y座標)</param>
		public override ExcelCellObject Pos(int sx, int sy, int ex, int ey)
		{
			return new XlsCellObject(sx, sy, ex, ey, this);
		}

		/// <summary>
		/// 行のコピー
		/// </summary>
		/// <param name="sy">コピー対象行(Y座標)</param>
		public override void RowCopy(int sy)
		{
			// Pairs with RowPaste: row sy is copied here with -1 as the second argument, then
			// placed at dy by RowPaste.
			this.creator.RowCopy(sy, -1);
		}

		/// <summary>
		/// １行挿入
		/// </summary>
		/// <param name="sy">挿入位置</param>
		public override void RowInsert(int sy)
		{
			// The single-row overload is the two-argument library call with a count of 1.
			this.creator.RowInsert(sy, 1);
		}

		/// <summary>
		/// 複数行挿入
		/// </summary>
		/// <param name="sy">挿入位置</param>
		/// <param name="rowCount">挿入行数</param>
		public override void RowInsert(int sy, int rowCount)
		{
			this.creator.RowInsert(sy, rowCount);
		}

		/// <summary>
		/// 行の貼り付け
		/// </summary>
		/// <param name="dy">貼り付け位置(Y座標)</param>
		public override void RowPaste(int dy)
		{
			this.creator.RowPaste(dy);
		}

		/// <summary>
		/// １行の削除
		/// </summary>
		/// <param name="sy">削除位置(Y座標)</param>
		public override void RowDelete(int sy)
		{
			this.creator.RowDelete(sy, 1);
		}

		/// <summary>
		/// 複数行の削除
		/// </summary>
		/// <param name="sy">削除位置(Y座標)</param>
		/// <param name="rowCount">削除数</param>
		public override void RowDelete(int sy, int rowCount)
		{
			this.creator.RowDelete(sy, rowCount);
		}

		/// <summary>
		/// ブックを閉じる
		/// </summary>
		/// <param name="saveEdit">変更を保存するか</param>
		public override void CloseBook(bool saveEdit)
		{
			this.creator.CloseBook(saveEdit);
		}

		/// <summary>
		/// Maps the project enum onto the library enum member by member; a value outside the six
		/// cases leaves the creator's current ScaleMode as it was. The mode is set on the creator
		/// as a whole and stays set after the image call that needed it.
		/// </summary>
		private void SetScaleMode(ScaleMode scaleMode)
		{
			switch (scaleMode)
			{
				case ScaleMode.Centimeter:
					this.creator.ScaleMode = AdvanceSoftware.ExcelCreator.ScaleMode.Centimeter;
					break;
				case ScaleMode.Inch:
					this.creator.ScaleMode = AdvanceSoftware.ExcelCreator.ScaleMode.Inch;
					break;
				case ScaleMode.Milimeter:
					this.creator.ScaleMode = AdvanceSoftware.ExcelCreator.ScaleMode.Milimeter;
					break;
				case ScaleMode.Pixel:
					this.creator.ScaleMode = AdvanceSoftware.ExcelCreator.ScaleMode.Pixel;
					break;
				case ScaleMode.Point:
					this.creator.ScaleMode = AdvanceSoftware.ExcelCreator.ScaleMode.Point;
					break;
				case ScaleMode.Twips:
					this.creator.ScaleMode = AdvanceSoftware.ExcelCreator.ScaleMode.Twips;
					break;
			}
		}

		/// <summary>
		/// The null check lets disposal run even when Init never created the creator.
		/// </summary>
		protected override void DisposeCreator()
		{
			if (this.creator != null)
			{
				this.creator.Dispose();
			}
		}
		# endregion

		/// <summary>
		/// セルを扱う際に使用するセル情報クラス
		/// </summary>
		public class XlsCellObject : ExcelCellObject
		{

			# region フィールド
			/// <summary>
			/// Owning config object; gives the wrapper access to its private creator and
			/// SetScaleMode.
			/// </summary>
			private XlsConfigFileObject xls;
			/// <summary>
			/// Library cell or range handle taken once in the constructor; every later property
			/// write and method call goes to it.
			/// </summary>
			private AdvanceSoftware.ExcelCreator.Xls.Cell cell;
			# endregion

			# region コンストラクタ
			/// <summary>
			/// コンストラクタ(セルの単位)
			/// </summary>
			/// <exception cref="ReportingSystemException">指定する座標がセルの範囲外を指し示している場合</exception>
			internal XlsCellObject(int sx, int sy, XlsConfigFileObject xls)
				: base(sx, sy)
			{
				this.xls = xls;
				// The base constructor records sx and sy; the handle is obtained here once and
				// reused.
				this.cell = this.xls.creator.Pos(sx, sy);
			}

			/// <summary>
			/// コンストラクタ(複数セル結合の単位)
			/// </summary>
			/// <exception cref="ReportingSystemException">指定する座標がセルの範囲外を指し示している場合</exception>
			internal XlsCellObject(int sx, int sy, int ex, int ey, XlsConfigFileObject xls)
				: base(sx, sy, ex, ey)
			{
				this.xls = xls;
				// The base constructor records sx, sy, ex and ey, which MergeCells later compares.
				this.cell = this.xls.creator.Pos(sx, sy, ex, ey);
			}
			# endregion

			# region プロパティ
			/// <summary>
			/// 値
			/// </summary>
			public override object Value
			{
				get
				{
					// Values pass through to the library cell with no conversion in this wrapper.
					return this.cell.Value;
				}
				set
				{
					this.cell.Value = value;
				}
			}

			/// <summary>
			/// 数式
			/// </summary>
			public override string FormulaString
			{
				// The xls wrapper never reads a formula back; it always returns an empty string.
				get { return string.Empty; }
			}

			/// <summary>
			/// 改ページ
			/// </summary>
			public override bool Break
			{
				set
				{
					this.cell.Break = value;
				}
			}

			/// <summary>
			/// excelの関数を設定する
			/// </summary>
			public override string Func
			{
				set
				{
					// The function text is passed with null as the second argument.
					this.cell.Func(value, null);
				}
			}

			/// <summary>
			/// セル結合(※ただし、起点セルを一つしか指定していない場合は、何もしない)
			/// </summary>
			public override bool MergeCells
			{
				set
				{
					// Span of the range: Pos(2,2,4,2) gives cwx 2 and cwy 0, so the cells are
					// merged; Pos(2,2,2,2) gives 0 and 0, and no call is made.
					int cwx = ex - sx;
					int cwy = ey - sy;
					// Only true reaches the library; assigning false makes no call at all.
					if (true == value)
					{
						// セル結合指定だが、単一セルしか指定していない場合は
						// 何も処理を行わない
						if (0 != cwx || 0 != cwy)
						{
							this.cell.Attr.MergeCells = value;
						}
					}
				}
			}

			/// <summary>
			/// 幅の設定
			/// </summary>
			public override double ColWidth
			{
				set
				{
					this.cell.ColWidth = value;
				}
			}

			/// <summary>
			/// 高さの設定
			/// </summary>
			public override double RowHeight
			{
				set
				{
					this.cell.RowHeight = value;
				}
			}
			# endregion

			# region メソッド
			/// <summary>
			/// セルをコピーする
			/// </summary>
			public override void Copy()
			{
				this.cell.Copy();
			}

			/// <summary>
			/// セルを貼り付ける
			/// </summary>
			public override void Paste()
			{
				this.cell.Paste();
			}

			/// <summary>
			/// セルをクリアする
			/// </summary>
			public override void Clear()
			{
				this.cell.Clear();
			}

			/// <summary>
			/// 画像を追加する
			/// </summary>
			public override void AddImage(Image image)
			{
				// The image is added at its own size, and Drawing.Init follows each add.
				this.cell.Drawing.AddImage(image);
				this.cell.Drawing.Init();
			}

			/// <summary>
			/// 画像を追加する
			/// </summary>
			public override void AddImage(Image image, double width, double height, ScaleMode scaleMode)
			{
				// The creator-wide unit is set before width and height are used, so 2.0 by 1.5
				// with Centimeter sizes the image in centimetres; the unit remains set for later
				// calls.
				this.xls.SetScaleMode(scaleMode);
				this.cell.Drawing.AddImage(image, width, height);
				this.cell.Drawing.Init();
			}
			# endregion
		}
	}
}
