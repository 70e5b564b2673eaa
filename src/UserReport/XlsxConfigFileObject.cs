/*
 * Adapts the ExcelCreator XlsxCreator to the BaseExcelConfigFileObject contract for books in the
 * .xlsx format. Unlike the xls class, it records a stream mode, Memory from Init, that this class
 * and XlsxCellObject both read. In File mode, multi-row deletes and cell Copy, Paste and Clear
 * return without calling the library, and string or char values are written as text. TemporaryPath
 * is checked to be an existing directory before it reaches the creator. Init must run first; cell
 * wrappers from Pos hold a back-reference for the creator, the stream mode and SetScaleMode.
 */
using System;
using System.Drawing;
using System.IO;
using AdvanceSoftware.ExcelCreator;
using AdvanceSoftware.ExcelCreator.Xlsx;
using GenericList.Common.Consts.Enums;
using GenericList.Common.Exceptions;
using GenericList.Common.Util;
using GenericList.Runtime.Reporting.Taltavio.Common;
using GenericList.Runtime.Listrante.Exceptions;
using ScaleMode = GenericList.Runtime.Reporting.Taltavio.Common.ScaleMode;
using StreamMode = GenericList.Runtime.Reporting.Taltavio.Common.StreamMode;

namespace GenericList.Runtime.Reporting.Taltavio.UserReport
{
	/// <summary>
	/// Xlsxエクセルドキュメント作成機能提供クラス
	/// </summary>
	public class XlsxConfigFileObject : BaseExcelConfigFileObject
	{
		#region フィールド
		/// <summary>
		/// Key string that Init assigns to the creator's Keyword property, shared by every
		/// instance.
		/// </summary>
		private static readonly string EC_KEYWORD = "1************************************************************64";
		/// <summary>
		/// Created in Init and owned here; every member uses it without a null check until
		/// DisposeCreator releases it.
		/// </summary>
		private AdvanceSoftware.ExcelCreator.Xlsx.XlsxCreator creator;
		/// <summary>
		/// Copy of the mode last set through StreamMode, which has no getter; RowDelete and the
		/// cell wrapper read this field instead of the creator.
		/// </summary>
		private StreamMode streamMode;
		#endregion

		# region メソッド
		protected override void Init()
		{
			this.creator = new AdvanceSoftware.ExcelCreator.Xlsx.XlsxCreator();
			this.creator.Keyword = EC_KEYWORD;
            // Pins the creator's ResourceCulture to English rather than the thread's culture.
            this.creator.ResourceCulture = new System.Globalization.CultureInfo("en");
			this.creator.Error += delegate(object sender, CreatorErrorEventArgs e)
			{
				// Reads the error number and message from the creator, not from the event args,
				// and passes the number as a string.
				this.OccuredEcError(this.creator, this.creator.ErrorNo.ToString(), this.creator.ErrorMessage);
			};
			// Recorded without assigning creator.StreamMode, so the File-mode checks read Memory
			// until the setter runs.
			this.streamMode = StreamMode.Memory;
		}
		# endregion

		#region プロパティ
		/// <summary>
		/// データのシリアルライズ方式
		/// </summary>
		public override StreamMode StreamMode
		{
			set
			{
				// Sets the library mode and the local field together so the later checks match the
				// creator; a value outside the two cases changes neither.
				switch (value)
				{
					case StreamMode.Memory:
						this.creator.StreamMode = AdvanceSoftware.ExcelCreator.StreamMode.Memory;
						this.streamMode = StreamMode.Memory;
						break;
					case StreamMode.File:
						this.creator.StreamMode = AdvanceSoftware.ExcelCreator.StreamMode.File;
						this.streamMode = StreamMode.File;
						break;
				}
			}
		}

		/// <summary>
		/// 一時ファイルの設置先
		/// </summary>
		public override string TemporaryPath
		{
			get
			{
				return this.creator.TemporaryPath;
			}
			set
			{
				// Rejects null, empty or a nonexistent directory with error E50210, marked
				// ServerSide and carrying the value; on failure the creator's path is left
				// unchanged.
				if (string.IsNullOrEmpty(value) || !Directory.Exists(value))
				{
					ReportingSystemException rex = new ReportingSystemException("E50210");
					rex.RuntimeMode = RuntimeMode.ServerSide;
					rex.AddExParam(value);
					throw rex;
				}
				this.creator.TemporaryPath = value;
			}
		}

		/// <summary>
		/// 現在対象にしているシート名を取得/設定する
		/// </summary>
		public override string SheetName
		{
			get
			{
				return creator.SheetName;
			}
			set
			{
				creator.SheetName = value;
			}
		}

		/// <summary>
		/// シート番号を指定
		/// </summary>
		public override int SheetNo
		{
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
			// The column limit comes from ExcelUtil.EXCEL_MAX_COLUMN rather than the 256 fixed for
			// xls.
			get { return ExcelUtil.EXCEL_MAX_COLUMN; }
		}

		/// <summary>
		/// データが含まれる最大範囲
		/// </summary>
		public override Point MaxArea
		{
			get
			{
				// Called without the MaxEndPoint argument that the xls class passes.
				return this.creator.GetMaxArea();
			}
		}
		#endregion

		#region メソッド
		/// <summary>
		/// シートを追加する
		/// </summary>
		public override int AddNewSheet()
		{
			// Adds one sheet and returns SheetCount - 1: 2 sheets become 3 and 2 is returned.
			this.creator.AddSheet(1);
			return this.creator.SheetCount - 1;
		}

		/// <summary>
		/// 新しいブックを立ち上げる
		/// </summary>
		/// <param name="outputPath">帳票出力先のフルパス</param>
		public override int NewBook(string outputPath)
		{
			// One sheet, Excel 2007 format; the library's result is returned as it stands.
			return this.creator.CreateBook(outputPath, 1, xlsxVersion.ver2007);
		}

		/// <summary>
		/// ブックを開く
		/// </summary>
		/// <param name="outputPath">帳票出力先のフルパス</param>
		/// <param name="tempPath">原紙のフルパス</param>
		public override int OpenBook(string outputPath, string tempPath)
		{
			return this.creator.OpenBook(outputPath, tempPath);
		}

		/// <summary>
		/// シート名からシート番号を取得する
		/// </summary>
		/// <param name="sheetName">シート名</param>
		/// <returns>シート番号</returns>
		public override int SheetNo2(string sheetName)
		{
			return this.creator.SheetNo2(sheetName);
		}

		/// <summary>
		/// シートをコピーする
		/// </summary>
		/// <param name="sheetNo">コピー元シートの番号</param>
		/// <param name="insertPosition">挿入する場所のシート番号</param>
		/// <param name="sheetName">シート名</param>
		public override void CopySheet(int sheetNo, int insertPosition, string sheetName)
		{
			this.creator.CopySheet(sheetNo, insertPosition, sheetName);
		}

		/// <summary>
		/// シートを削除する
		/// </summary>
		/// <param name="sheetNo">削除するシートの番号</param>
		/// <param name="deleteCount">削除する数</param>
		public override void DeleteSheet(int sheetNo, int deleteCount)
		{
			this.creator.DeleteSheet(sheetNo, deleteCount);
		}

		/// <summary>
		/// セル位置を指定
		/// </summary>
		/// <param name="sx">セルの位置(X座標)</param>
		/// <param name="sy">セルの位置(Y座標)</param>
		/// <returns>セル情報オブジェクト</returns>
		public override ExcelCellObject Pos(int sx, int sy)
		{
			return new XlsxCellObject(sx, sy, this);
		}

		/// <summary>
		/// セル位置を指定
		/// </summary>
		/// <param name="sx">セルの先頭位置(X座標)</param>
		/// <param name="sy">セルの先頭位置(Y座標)</param>
		/// <param name="ex">セル範囲の末尾位置(X座標)</param>
		/// <param name="ey">セル範囲の末尾位置(Y座標)</param>
		/// <returns>セル情報オブジェクト</returns>
		public override ExcelCellObject Pos(int sx, int sy, int ex, int ey)
		{
			return new XlsxCellObject(sx, sy, ex, ey, this);
		}

		/// <summary>
		/// 行のコピー
		/// </summary>
		/// <param name="sy">行番号</param>
		public override void RowCopy(int sy)
		{
			// Single-argument form, where the xls class passes -1; pairs with RowPaste.
			this.creator.RowCopy(sy);
		}

		/// <summary>
		/// 行の挿入
		/// </summary>
		/// <param name="sy">挿入位置</param>
		public override void RowInsert(int sy)
		{
			// Single-argument library overload, where the xls class passes an explicit count of 1.
			this.creator.RowInsert(sy);
		}

		/// <summary>
		/// 行の挿入(複数行数)
		/// </summary>
		/// <param name="sy">挿入位置</param>
		/// <param name="rowCount">挿入する行数</param>
		public override void RowInsert(int sy, int rowCount)
		{
			this.creator.RowInsert(sy, rowCount);
		}

		/// <summary>
		/// 行の貼り付け
		/// </summary>
		public override void RowPaste(int dy)
		{
			this.creator.RowPaste(dy);
		}

		/// <summary>
		/// 行の削除
		/// </summary>
		/// <param name="sy">削除する行番号</param>
		public override void RowDelete(int sy)
		{
			// This single-row delete has no stream-mode check, unlike the multi-row overload
			// below.
			this.creator.RowDelete(sy);
		}

		/// <summary>
		/// 行の削除
		/// </summary>
		/// <param name="sy">削除する行番号</param>
		/// <param name="rowCount">削除する行数</param>
		public override void RowDelete(int sy, int rowCount)
		{
			// In File stream mode the multi-row delete returns without changing the sheet and
			// without any error.
			if (this.streamMode == StreamMode.File)
			{
				return;
			}
			this.creator.RowDelete(sy, rowCount);
		}

		/// <summary>
		/// ブックを閉じる
		/// </summary>
		/// <param name="saveEdit">編集を保存するか</param>
		public override void CloseBook(bool saveEdit)
		{
			this.creator.CloseBook(saveEdit);
		}

		/// <summary>
		/// Maps each of the six project values to the same-named library value; any other value
		/// leaves the creator's ScaleMode as it was.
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
		/// The null check lets disposal run even if Init never created the creator.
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
		/// Excelワークシートを微修正するためのインタフェース
		/// </summary>
		public class XlsxCellObject : ExcelCellObject
		{
			#region フィールド
			/// <summary>
			/// Owning config object, read for its creator, its streamMode field and SetScaleMode.
			/// </summary>
			private XlsxConfigFileObject xlsx;
			/// <summary>
			/// Library cell or range handle obtained once in the constructor and used by every
			/// member.
			/// </summary>
			private AdvanceSoftware.ExcelCreator.Xlsx.Cell cell;
			#endregion

			#region コンストラクタ
			/// <summary>
			/// コンストラクタ(セルの単位)
			/// </summary>
			/// <exception cref="ReportingSystemException">指定する座標がセルの範囲外を指し示している場合</exception>
			internal XlsxCellObject(int sx, int sy, XlsxConfigFileObject xlsx)
				: base(sx, sy)
			{
				this.xlsx = xlsx;
				// The base constructor records sx and sy; the handle is fetched once here.
				this.cell = this.xlsx.creator.Pos(sx, sy);
			}

			/// <summary>
			/// コンストラクタ(複数セル結合の単位)
			/// </summary>
			/// <exception cref="ReportingSystemException">指定する座標がセルの範囲外を指し示している場合</exception>
			internal XlsxCellObject(int sx, int sy, int ex, int ey, XlsxConfigFileObject xlsx)
				: base(sx, sy, ex, ey)
			{
				this.xlsx = xlsx;
				// The base constructor records the range corners that MergeCells compares.
				this.cell = this.xlsx.creator.Pos(sx, sy, ex, ey);
			}
			#endregion

			#region プロパティ
			/// <summary>
			/// 値
			/// </summary>
			public override object Value
			{
				get
				{
					return cell.Value;
				}
				set
				{
					// ファイルサイズが巨大になりそうなら文字列データとして設定する
					if (xlsx.streamMode == StreamMode.File &&
						(value is string || value is char))
					{
						// The text format "@" is set before Str; a char goes through
						// Convert.ToString, so 'A' is written as "A". Other types, and every value
						// in Memory mode, take the Value path.
						cell.Attr.Format = "@";
						cell.Str = Convert.ToString(value);
					}
					else
					{
						cell.Value = value;
					}
				}
			}

			/// <summary>
			/// 数式
			/// </summary>
			public override string FormulaString
			{
				// Unlike the xls wrapper, the formula text is read from the library cell.
				get { return this.cell.FormulaString; }
			}

			/// <summary>
			/// 改ページ
			/// </summary>
			public override bool Break
			{
				set
				{
					cell.Break = value;
				}
			}

			/// <summary>
			/// 関数を設定する
			/// </summary>
			public override string Func
			{
				set
				{
					cell.Func(value, null);
				}
			}

			/// <summary>
			/// セル結合
			/// </summary>
			public override bool MergeCells
			{
				set
				{
					// Span of the range: Pos(1,1,1,3) gives 0 and 2 and is merged; Pos(1,1,1,1)
					// gives 0 and 0 and makes no call. Unlike xls, false is also passed on for a
					// multi-cell range.
					int cwx = ex - sx;
					int cwy = ey - sy;

					// セル結合指定だが、単一セルしか指定していない場合は
					// Xlsxでは何も処理を行わず正常とみなすが、Xlsでは
					// Xls側で無条件で正常終了するため、Xlsxと同じく コチラも正常とみなす
					if (cwx != 0 || cwy != 0)
					{
						cell.Attr.MergeCells = value;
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
					cell.ColWidth = value;
				}
			}

			/// <summary>
			/// 高さの設定
			/// </summary>
			public override double RowHeight
			{
				set
				{
					cell.RowHeight = value;
				}
			}
			#endregion

			#region メソッド
			/// <summary>
			/// コピー
			/// </summary>
			public override void Copy()
			{
				// In File stream mode Copy returns without calling the library.
				if (xlsx.streamMode == StreamMode.File)
				{
					return;
				}
				cell.Copy();
			}

			/// <summary>
			/// 貼り付け
			/// </summary>
			public override void Paste()
			{
				// Also skipped in File mode, so a paste after a skipped copy changes nothing.
				if (xlsx.streamMode == StreamMode.File)
				{
					return;
				}
				cell.Paste();
			}

			/// <summary>
			/// クリア
			/// </summary>
			public override void Clear()
			{
				// In File mode the cell keeps its value and format.
				if (xlsx.streamMode == StreamMode.File)
				{
					return;
				}
				cell.Clear();
			}

			/// <summary>
			/// 画像を追加する
			/// </summary>
			public override void AddImage(Image image)
			{
				cell.Drawing.AddImage(image);
				// Drawing.Init runs after each add.
				cell.Drawing.Init();
			}

			/// <summary>
			/// 画像を追加する
			/// </summary>
			public override void AddImage(Image image, double width, double height, ScaleMode scaleMode)
			{
				// Sets the unit on the whole creator before width and height are applied; it stays
				// in force for later calls.
				xlsx.SetScaleMode(scaleMode);
				cell.Drawing.AddImage(image, width, height);
				cell.Drawing.Init();
			}
			#endregion
		}
	}
}
