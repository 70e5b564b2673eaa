/*
 * Builds an Excel report by copying section template bands from a template worksheet onto output
 * sheets. It keeps an active cell position in a shared context and writes values, images, formulas
 * and summary totals relative to that position. On the first page the template sheet itself
 * becomes page one: its bands are backed up below EscapeRowPosition, the area above is cleared,
 * and the sheet is copied to the end under a name padded with '@' so later pages can be copied
 * from it. Row, column, page-end and line moves shift the position by the previous band's size and
 * call CopyTemplate, which alternates odd and even band variants and keeps values already written
 * in the target area. Init must run before any member that touches the workbook, and Terminate
 * deletes the backup rows and the escaped template sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace GenericList.Runtime.Reporting.Taltavio.Edit.ReportBuilder {
	using GenericList.Common.Consts.Enums;
	using GenericList.Common.Configuration.Server;
	using GenericList.Common.Configuration.Server.Azure;
	using GenericList.Common.DataModel;
	using GenericList.Common.Log;
	using GenericList.Common.Resources;
	using GenericList.Common.Util;
	using GenericList.Runtime.Listrante.Edit.Ex.ReportBuilder;
	using GenericList.Runtime.Listrante.Exceptions;
	using GenericList.Runtime.Listrante.Model.Input;
	using GenericList.Runtime.Listrante.Util;
	using GenericList.Runtime.Reporting.Taltavio.Common;
	using System.IO;
	using System.Drawing;

	/// <summary>
	/// Excelレポートビルダです。
	/// </summary>
	/// <remarks>
	/// <para>Excelレポートの作成を行います。</para>
	/// <para>別スレッドからのアクセスはサポートしません。</para>
	/// </remarks>
	public class ExcelReportBuilder : BaseReportBuilder {
		#region Constants
		/// <summary>
		/// Excelの列を特定する文字
		/// </summary>
		private static readonly char[] EXCEL_COL_STR = {
			'A',
			'B',
			'C',
			'D',
			'E',
			'F',
			'G',
			'H',
			'I',
			'J',
			'K',
			'L',
			'M',
			'N',
			'O',
			'P',
			'Q',
			'R',
			'S',
			'T',
			'U',
			'V',
			'W',
			'X',
			'Y',
			'Z' };
		#endregion

		#region PrivateFields
		/// <summary>Excelレポート</summary>
		private BaseExcelReportFileObject creator = null;
		/// <summary>コンテキスト</summary>
		private ExcelReportBuilderContext ExContext = null;
		/// <summary>セクションテンプレート範囲</summary>
		private List<SectionTemplateRange> sectionTmplRngList = null;
		/// <summary>現在のワークシート名</summary>
		private string activeSheetName = null;
		#endregion

		#region 【Event】
		/// <summary>
		/// 改ページ追加前イベント
		/// </summary>
		public override event Action PreAddedNewPage;
		/// <summary>
		/// 改ページ追加後イベント
		/// </summary>
		public override event Action<string> AddedNewPage;
		#endregion

		#region 【Property】
		/// <summary>
		/// レポートリポジトリ
		/// </summary>
		private ReportRepository ReportRepository {
			// The lookup runs on every access, so every call site sees the repository entry for
			// the current reportId. SingleOrDefault returns null when there is no match and throws
			// when more than one repository shares the id.
			get {
				return CommonData.RepositoryData.ReportRepositoryList.SingleOrDefault(r => r.Basical[0].ReportId == reportId);
			}
		}
		/// <summary>
		/// 現ページ（ワークシート）名を取得または設定します。
		/// </summary>
		public override string ActivePageName {
			set {
				// The previous name is captured only for the debug log below.
				var priorSheetName = creator.SheetName;

				// Validation runs before any state changes, so a rejected name leaves the sheet
				// and the context untouched. A name already used by any sheet is rejected,
				// including the sheet's own current name.
				this.ValidateSheetName(value);
				// GetTempSheetName looks the page-one template sheet up by CurrentSheetName once
				// OriginalSheetName is set, so a rename must be recorded here or that later lookup
				// would miss the sheet.
				ExContext.templateSheetInfo.CurrentSheetName = value;
				// activeSheetName is the base that AddNewSheet numbers when it names new pages
				// without an explicit name.
				activeSheetName = value;

				creator.SheetName = value;
				logger.DebugFormat("ActiveSheetName change sheet name. [{0}] -> [{1}]", priorSheetName, activeSheetName);

			}
			get { return creator == null ? null : creator.SheetName; }
		}
		#endregion

		/// <summary>
		/// ロガー
		/// </summary>
		protected ILogger logger = LoggerFactory.GetLogger(typeof(ExcelReportBuilder).FullName, false);

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ExcelReportBuilder() {
			// Context and ExContext refer to the same object; ExContext only gives typed access to
			// the Excel-specific members.
			this.Context = new ExcelReportBuilderContext();
			ExContext = (ExcelReportBuilderContext)Context;
		}

		/// <summary>
		/// 初期化します。
		/// </summary>
		public override void Init() {
			// Every member that calls creator depends on this cast having run first; Terminate is
			// the only one that checks for null.
			creator = (BaseExcelReportFileObject)this.fileObject;
		}

		/// <summary>
		/// レベルブレイク等によって改ページを指定する場合に呼び出します。
		/// </summary>
		/// <param name="pageName">新ページ（ワークシート）名</param>
		public override void AddNewPage(string pageName = null ) {
			logger.Debug("AddNewPage Started.");

			// PreAddedNewPage fires before the sheet is added, so handlers still see the old page
			// as the active one.
			if (this.PreAddedNewPage != null)
				this.PreAddedNewPage();

			// AddNewSheet advances PageIndex and either copies a new sheet or switches to an
			// existing one. It returns the name of the page that is now active.
			string newSheetName = this.AddNewSheet(pageName);

			// The next CopyTemplate sees IsFirstPrint and, outside the first event with forward
			// printing, moves to the user-defined detail start position before pasting.
			ExContext.IsFirstPrint = true;

			if (this.AddedNewPage != null)
				this.AddedNewPage(newSheetName);

			logger.Debug("AddNewPage End.");

		}

		/// <summary>
		/// 新しい行を開始することを指定する場合に呼び出します。
		/// </summary>
		public override void AddNewLine() {
			// If no band has been pasted on this sheet yet, the row restarts at the layout's
			// DetailStartColumn. Otherwise it restarts at the leftmost column already used on the
			// sheet.
			var evtCellRange = ExContext.EventCellRangeList.FirstOrDefault(r => r.SheetIndex == ExContext.CurrentSheetIndex);
			int colIndex = ((evtCellRange == null) ? ReportRepository.ExcelBasical[0].DetailStartColumn : evtCellRange.MinColIndex);
			// Example: RowIndex 10 after a band of height 2 gives row 12. Zeroing PrevWidth and
			// PrevHeight below makes the next AddNewRow or AddNewColumn start at this exact
			// position.
			int rowIndex = Context.RowIndex + Context.PrevHeight;

			this.SetActivePosition(colIndex, rowIndex);
			Context.PrevWidth = 0;
			Context.PrevHeight = 0;
		}

		/// <summary>
		/// 改ページを指定する場合に呼び出します。
		/// </summary>
		/// <param name="col">列</param>
		/// <param name="row">行</param>
		public override void AddPageBreak(int col, int row) {
			// The cell is range-checked first, so a break can never be set in the backup rows at
			// or below EscapeRowPosition.
			this.ValidateIndex(col, row);

			creator.Pos(col, row).Break = true;

		}

		/// <summary>
		/// 次セクション用のフォーマットを基に新しい行を作る場合に呼び出します。
		/// </summary>
		/// <param name="sectionId">セクションID</param>
		/// <param name="isFw">フォワード用フラグ</param>
		public override void AddNewRow(string sectionId, bool isFw = true) {
			logger.Debug("AddNewRow Started.");

			int prevRowIndex = ExContext.RowIndex;
			// The row advances by the height of the band pasted last. Example: RowIndex 5 with
			// PrevHeight 3 gives 8. Right after MoveDetailStartPosition, PrevHeight is 0, so the
			// first band lands on the start row itself.
			ExContext.RowIndex += ExContext.PrevHeight;
			logger.DebugFormat("Move Row Index. [{0}] -> [{1}]", prevRowIndex, ExContext.RowIndex);

			this.CopyTemplate(sectionId, isFw: isFw);

			ExContext.RowCount++;

			// The lookup repeats the one inside CopyTemplate and relies on sectionTmplRngList,
			// which GetAllTemplateRange fills when the first page is added.
			var currTemplRange = sectionTmplRngList.FirstOrDefault(sec => {
				return sec.SectionId == sectionId;
			});

			// The next step always uses the odd variant's size, even when the band just pasted was
			// the even one.
			ExContext.PrevHeight = currTemplRange.OddEscaped.Height;
			ExContext.PrevWidth = currTemplRange.OddEscaped.Width;

			logger.Debug("AddNewRow End.");

		}

		/// <summary>
		/// 次セクション用のフォーマットを基に新しい列を作る場合に呼び出します。
		/// </summary>
		/// <param name="sectionId">セクションID</param>
		/// <param name="isFw">フォワード用フラグ</param>
		public override void AddNewColumn(string sectionId, bool isFw = true) {
			logger.Debug("AddNewColumn Started.");

			int prevColumnIndex = ExContext.ColumnIndex;
			// Same as AddNewRow, but moves along the columns: ColumnIndex 4 with PrevWidth 3 gives
			// 7.
			ExContext.ColumnIndex += ExContext.PrevWidth;
			logger.DebugFormat("Move Column Index. [{0}] -> [{1}]", prevColumnIndex, ExContext.ColumnIndex);

			this.CopyTemplate(sectionId, isFw: isFw);

			ExContext.ColumnCount++;

			var currTemplRange = sectionTmplRngList.FirstOrDefault(sec => {
				return sec.SectionId == sectionId;
			});

			ExContext.PrevHeight = currTemplRange.OddEscaped.Height;
			ExContext.PrevWidth = currTemplRange.OddEscaped.Width;

			logger.Debug("AddNewColumn End.");

		}

		/// <summary>
		/// ページ最後に明細行ごとに挿入する行の追加準備をします。
		/// </summary>
		/// <param name="sectionId">セクションID</param>
		public override void AddPageEnd(string sectionId) {
			logger.Debug("AddPageEnd Started.");

			int sheetIndex = ExContext.CurrentSheetIndex;
			// SingleOrDefault picks this sheet's recorded band extent; UpdateEventCellRange keeps
			// at most one entry per sheet.
			var evtCellRange = ExContext.EventCellRangeList.SingleOrDefault(lp => lp.SheetIndex == sheetIndex);

			//レイアウトのページ終了帯の始点位置を画面上から取得します
			SetActivePosition(evtCellRange.MinColIndexOfAllEvent, evtCellRange.MaxRowIndexOfAllEvent + 1);
			// The page-end band is pasted one row below the lowest row any band has reached on
			// this sheet, starting at the leftmost column any band has used.
			this.CopyTemplate(sectionId);

			ExContext.RowCount++;

			var currTemplRange = sectionTmplRngList.FirstOrDefault(sec => {
				return sec.SectionId == sectionId;
			});

			ExContext.PrevHeight = currTemplRange.OddEscaped.Height;
			ExContext.PrevWidth = currTemplRange.OddEscaped.Width;

			logger.Debug("AddPageEnd End.");
		}

		/// <summary>
		/// 指定セクションの左から順にセルを出力していきます
		/// </summary>
		/// <param name="sectionId">セクションID</param>
		/// <param name="restoreValue">出力した帯内で設定した値を復旧する場合はtrue</param>
		/// <param name="isFw">フォワード用フラグ</param>
		public override void CopyTemplate(string sectionId, bool restoreValue = true, bool isFw = true) {
			//フォワード印刷の１データ目は不具合があるので見栄え調整をする
			//レイアウトのセクションの左上が初期値で出力される
			if (!ExContext.IsFirstEvent && ExContext.IsFirstPrint) {
				// isFw false skips the move, so the band is pasted at the current position even on
				// the first print of a page.
				if (isFw) {
					//帯始点をユーザ指定位置に移動
					this.MoveDetailStartPositionForMulti();
				}
			}
			// Cleared even when no move happened, so the reposition runs at most once per page.
			ExContext.IsFirstPrint = false;

			//レイアウトのページ帯のコピー先、基準点を決定
			var currTemplRange = sectionTmplRngList.FirstOrDefault(sec => {
				return sec.SectionId == sectionId;
			});

			//セクションが変わった場合は奇数行から開始
			if (ExContext.PrevSectionId != sectionId) {
				// A change of section restarts the alternation, so the first band of every section
				// uses the odd variant.
				ExContext.IsOddRow = true;
			}

			TemplateRange currPastePos = null;

			if (ExContext.IsOddRow) {
				//レイアウトのページ帯の奇数行をコピー
				if (!ReportRepository.ExcelBasical[0].PrePrintFlg) {
					// The clipboard copy is skipped when the same escaped range is already held,
					// so repeated bands of one section trigger one Copy and many Paste calls.
					// LastCopiedRange is the only record of what is on the clipboard.
					if (ExContext.LastCopiedRange.StartColumn != currTemplRange.OddEscaped.StartColumn
						|| ExContext.LastCopiedRange.StartRow != currTemplRange.OddEscaped.StartRow
						|| ExContext.LastCopiedRange.EndColumn != currTemplRange.OddEscaped.EndColumn
						|| ExContext.LastCopiedRange.EndRow != currTemplRange.OddEscaped.EndRow) {
						// The copy is taken from the escaped band, the backup below
						// EscapeRowPosition, because the original template area has been cleared
						// for data.
						creator.Pos(currTemplRange.OddEscaped.StartColumn, currTemplRange.OddEscaped.StartRow, currTemplRange.OddEscaped.EndColumn, currTemplRange.OddEscaped.EndRow).Copy();
						logger.DebugFormat("Copy Odd. [{0}]", currTemplRange.OddEscaped.ToString());

						ExContext.LastCopiedRange.StartColumn = currTemplRange.OddEscaped.StartColumn;
						ExContext.LastCopiedRange.StartRow = currTemplRange.OddEscaped.StartRow;
						ExContext.LastCopiedRange.EndColumn = currTemplRange.OddEscaped.EndColumn;
						ExContext.LastCopiedRange.EndRow = currTemplRange.OddEscaped.EndRow;
					}
				}
				//最初にコピーした帯の反復貼り付け位置
				currPastePos = new TemplateRange(
					currTemplRange.OddEscaped.Height,
					ExContext.ColumnIndex,
					ExContext.RowIndex,
					ExContext.ColumnIndex + (currTemplRange.OddEscaped.EndColumn - currTemplRange.OddEscaped.StartColumn),
					ExContext.RowIndex + (currTemplRange.OddEscaped.Height - 1));
			}
			else {
				//レイアウトのページ帯の偶数行をコピー
				if (!ReportRepository.ExcelBasical[0].PrePrintFlg) {
					if (ExContext.LastCopiedRange.StartColumn != currTemplRange.EvenEscaped.StartColumn
						|| ExContext.LastCopiedRange.StartRow != currTemplRange.EvenEscaped.StartRow
						|| ExContext.LastCopiedRange.EndColumn != currTemplRange.EvenEscaped.EndColumn
						|| ExContext.LastCopiedRange.EndRow != currTemplRange.EvenEscaped.EndRow) {
						creator.Pos(currTemplRange.EvenEscaped.StartColumn, currTemplRange.EvenEscaped.StartRow, currTemplRange.EvenEscaped.EndColumn, currTemplRange.EvenEscaped.EndRow).Copy();
						logger.DebugFormat("Copy Even. [{0}]", currTemplRange.EvenEscaped.ToString());

						ExContext.LastCopiedRange.StartColumn = currTemplRange.EvenEscaped.StartColumn;
						ExContext.LastCopiedRange.StartRow = currTemplRange.EvenEscaped.StartRow;
						ExContext.LastCopiedRange.EndColumn = currTemplRange.EvenEscaped.EndColumn;
						ExContext.LastCopiedRange.EndRow = currTemplRange.EvenEscaped.EndRow;
					}
				}
				//最初にコピーした帯の反復貼り付け位置
				currPastePos = new TemplateRange(
					currTemplRange.EvenEscaped.Height,
					ExContext.ColumnIndex,
					ExContext.RowIndex,
					ExContext.ColumnIndex + (currTemplRange.EvenEscaped.EndColumn - currTemplRange.EvenEscaped.StartColumn),
					ExContext.RowIndex + (currTemplRange.EvenEscaped.Height - 1));
			}

			#region 通常ページ領域チェック
			// Both the first and the last row of the paste must stay above EscapeRowPosition,
			// since the rows below hold the template backups that later copies read from.
			if (currPastePos.StartRow >= creator.EscapeRowPosition
				|| (currPastePos.StartRow + currPastePos.Height - 1) >= creator.EscapeRowPosition) {
				var systemException = new ReportingSystemException("E50203", new string[] { creator.EscapeRowPosition.ToString() });
				systemException.RuntimeMode = RuntimeMode.Release;
				throw systemException;
			}

			// The same check for columns: the band must end before SupportedMaxColumnCount.
			if (currPastePos.StartColumn >= creator.SupportedMaxColumnCount
				|| (currPastePos.StartColumn + currPastePos.Width - 1) >= creator.SupportedMaxColumnCount) {
				var systemException = new ReportingSystemException("E50202", new string[] { creator.SupportedMaxColumnCount.ToString() });
				systemException.RuntimeMode = RuntimeMode.Release;
				throw systemException;
			}
			#endregion

			// The extent is updated before pasting; AddNewLine, AddPageEnd and the multi-page
			// start logic read it back to place later bands.
			UpdateEventCellRange(currPastePos.StartColumn, currPastePos.StartRow, currPastePos.EndColumn, currPastePos.EndRow);

			//コピーした帯範囲内にあるセルを退避
			object[][] escapedValues = null;
			string[][] escapedFormulas = null;

			// Values already written in the target area, for example from an earlier PutValue, are
			// saved so the paste cannot wipe them.
			if (restoreValue) {
				EscapeCellValue(currPastePos, out escapedValues, out escapedFormulas);
			}


			if (!ReportRepository.ExcelBasical[0].PrePrintFlg) {
				if (restoreValue) {
					bool mergeCellAreaCheck = false;
					// An explicit false in the input data turns the merge-area check mode on. When
					// the input flag is null or true, the mode is the negation of the server's
					// MergeCellAreaCheck setting.
					if (base.CommonData.InputData.ExcelMergeCellAreaCheck != null
						&& !(bool)base.CommonData.InputData.ExcelMergeCellAreaCheck) {
						mergeCellAreaCheck = true;
					}
					else {
						mergeCellAreaCheck = !ServerLibConfig.EX.MergeCellAreaCheck;
					}
					if (mergeCellAreaCheck) {
						// The mode is switched on only around this one paste and switched off
						// again right after it.
						creator.MergeCellAreaCheckMode = true;
						creator.Pos(currPastePos.StartColumn, currPastePos.StartRow, currPastePos.EndColumn, currPastePos.EndRow).Paste();
						creator.MergeCellAreaCheckMode = false;
					}
					else {
						creator.Pos(currPastePos.StartColumn, currPastePos.StartRow, currPastePos.EndColumn, currPastePos.EndRow).Paste();
					}
				}
				else {
					creator.Pos(currPastePos.StartColumn, currPastePos.StartRow, currPastePos.EndColumn, currPastePos.EndRow).Paste();
				}
			}

			// Restoring also runs when PrePrintFlg skipped the paste; it then rewrites the saved
			// values onto the same cells.
			if (restoreValue && escapedValues != null && escapedValues.Length > 0) {
				RestoreCellValue(escapedValues, escapedFormulas, currPastePos);
			}

			// The section is remembered so that the next band of the same section keeps the
			// odd/even alternation instead of being reset by the section check above.
			ExContext.PrevSectionId = sectionId;
			// Flipping after each paste makes the next band of the same section use the other
			// variant: odd, even, odd, and so on.
			ExContext.IsOddRow = !ExContext.IsOddRow;

			if (!ReportRepository.ExcelBasical[0].PrePrintFlg){
				logger.DebugFormat("Paste. [{0}]", currPastePos.ToString());
			}
		}

		/// <summary>
		/// 貼り付け先範囲内のセルの値と式を退避します。
		/// </summary>
		/// <param name="pastePos">貼り付け先範囲</param>
		/// <param name="escapedValues">退避した値</param>
		/// <param name="escapedFormulas">退避した式</param>
		private void EscapeCellValue(TemplateRange pastePos, out object[][] escapedValues, out string[][] escapedFormulas) {
			// The arrays match the paste area. Example: (1, 10)–(4, 11) gives 2 rows of 4 cells.
			// The cells are read relative to the active position, which is where CopyTemplate
			// anchored the paste area.
			int rowCount = pastePos.EndRow - pastePos.StartRow + 1;
			int colCount = pastePos.EndColumn - pastePos.StartColumn + 1;

			escapedValues = new object[rowCount][];
			escapedFormulas = new string[rowCount][];

			for (int rowOffset = 0; rowOffset < rowCount; rowOffset++) {
				escapedValues[rowOffset] = new object[colCount];
				escapedFormulas[rowOffset] = new string[colCount];
				for (int colOffset = 0; colOffset < colCount; colOffset++) {
					ExcelCellObject cell = creator.Pos(ExContext.ColumnIndex + colOffset, ExContext.RowIndex + rowOffset);
					escapedValues[rowOffset][colOffset] = cell.Value;
					// The formula is saved alongside the value so that RestoreCellValue can tell
					// formula cells from plain values.
					escapedFormulas[rowOffset][colOffset] = cell.FormulaString;
				}
			}
		}

		/// <summary>
		/// 退避したセルの値を復旧します。
		/// </summary>
		/// <param name="escapedValues">退避した値</param>
		/// <param name="escapedFormulas">退避した式</param>
		/// <param name="pastePos">貼り付け先範囲</param>
		private void RestoreCellValue(object[][] escapedValues, string[][] escapedFormulas, TemplateRange pastePos) {
			for (int rowOffset = 0; rowOffset < escapedValues.Length; rowOffset++) {
				if (escapedValues[rowOffset] == null || escapedValues[rowOffset].Length == 0) {
					// A row array that is null or empty has nothing to restore and is skipped.
					continue;
				}
				for (int colOffset = 0; colOffset < escapedValues[rowOffset].Length; colOffset++) {
					//式が設定されていたセルは復旧しない
					if (!string.IsNullOrEmpty(escapedFormulas[rowOffset][colOffset])) {
						continue;
					}
					object escapedValue = escapedValues[rowOffset][colOffset];
					// Null, empty or whitespace-only values are not written back, so the pasted
					// template content stays in those cells.
					if (escapedValue != null && Convert.ToString(escapedValue).Trim().Length > 0) {
						creator.Pos(ExContext.ColumnIndex + colOffset, ExContext.RowIndex + rowOffset).Value = escapedValue;
					}
				}
			}
		}

		/// <summary>
		/// 指定した値をセルに入力します。
		/// </summary>
		/// <param name="sectionId">セクションID</param>
		/// <param name="itemId">アイテムID</param>
		/// <param name="value">値</param>
		public override void PutValue(string sectionId, string itemId, object value) {
			int col, row;
			// The target cell is the item's offset from the active position; an unknown item or a
			// negative result throws before anything is written.
			this.GetItemCellIndex(sectionId, itemId, out col, out row);

			// CastCellValue turns DBNull into null and floats into decimals, and may turn empty
			// strings into null, before the value reaches the cell.
			creator.Pos(col, row).Value = CastCellValue(value);
			logger.DebugFormat("PutValue. [SheetIndex={0} ItemId={1} Col={2} Row={3} Value={4}]", ExContext.CurrentSheetIndex, itemId, col, row, value);
		}
		/// <summary>
		/// 指定した値をセルに入力します。
		/// </summary>
		/// <param name="col">列</param>
		/// <param name="row">行</param>
		/// <param name="value">値</param>
		public override void PutValue(int col, int row, object value) {
			this.ValidateIndex(col, row);
			// Unlike the item overload, the caller gives absolute coordinates, so only the range
			// check applies.
			creator.Pos(col, row).Value = CastCellValue(value);
			logger.DebugFormat("PutValue. [SheetIndex={0} Col={1} Row={2} Value={3}]", ExContext.CurrentSheetIndex, col, row, value);
		}
		/// <summary>
		/// 指定した値をセル位置移動後にセルに入力します。
		/// </summary>
		/// <param name="value">値</param>
		public override void PutValue(object value) {
			// The active position is written without a range check; SetActivePosition already
			// validated it when it was set.
			creator.Pos(ExContext.ColumnIndex, ExContext.RowIndex).Value = CastCellValue(value);
			logger.DebugFormat("PutValue. [SheetIndex={0} Col={1} Row={2} Value={3}]", ExContext.CurrentSheetIndex, ExContext.ColumnIndex, ExContext.RowIndex, value);

		}

		/// <summary>
		/// 指定したファイルのイメージをセルに入力します。
		/// </summary>
		/// <param name="sectionId">セクションID</param>
		/// <param name="itemId">アイテムID</param>
		/// <param name="fileName">イメージファイル名</param>
		/// <param name="imageFitFrame">セルにイメージを収める場合にtrue</param>
		public override void PutImage(string sectionId, string itemId, string fileName, bool imageFitFrame) {

			int col, row;
			// The item's cell comes from the same relative-offset lookup that PutValue uses.
			this.GetItemCellIndex(sectionId, itemId, out col, out row);

			PutImageImpl(col, row, fileName, imageFitFrame);
		}

		/// <summary>
		/// 指定したイメージをセルに入力します。
		/// </summary>
		/// <param name="sectionId">セクションID</param>
		/// <param name="itemId">アイテムID</param>
		/// <param name="image">イメージ</param>
		/// <param name="imageFitFrame">セルにイメージを収める場合にtrue</param>
		public override void PutImage(string sectionId, string itemId, Image image, bool imageFitFrame) {

			int col, row;
			// Same lookup as the file overload; the Image object is passed on as it is.
			this.GetItemCellIndex(sectionId, itemId, out col, out row);

			PutImageImpl(col, row, image, imageFitFrame);
		}

		/// <summary>
		/// 指定したファイルのイメージをセルに入力します。
		/// </summary>
		/// <param name="col">列</param>
		/// <param name="row">行</param>
		/// <param name="fileName">イメージファイル名</param>
		/// <param name="imageFitFrame">セルにイメージを収める場合にtrue</param>
		public override void PutImage(int col, int row, string fileName, bool imageFitFrame) {
			this.PutImageImpl(col, row, fileName, imageFitFrame);
		}

		/// <summary>
		/// 指定したイメージをセルに入力します。
		/// </summary>
		/// <param name="col">列</param>
		/// <param name="row">行</param>
		/// <param name="image">イメージ</param>
		/// <param name="imageFitFrame">セルにイメージを収める場合にtrue</param>
		public override void PutImage(int col, int row, Image image, bool imageFitFrame) {
			this.PutImageImpl(col, row, image, imageFitFrame);
		}

		/// <summary>
		/// 指定したファイルのイメージをセルに入力します。
		/// </summary>
		/// <param name="fileName">イメージファイル名</param>
		/// <param name="imageFitFrame">セルにイメージを収める場合にtrue</param>
		public override void PutImage(string fileName, bool imageFitFrame) {
			// Uses the active position set by SetActivePosition or by a band move.
			PutImageImpl(ExContext.ColumnIndex, ExContext.RowIndex, fileName, imageFitFrame);
		}

		/// <summary>
		/// 指定したイメージをセルに入力します。
		/// </summary>
		/// <param name="image">イメージ</param>
		/// <param name="imageFitFrame">セルにイメージを収める場合にtrue</param>
		public override void PutImage(Image image, bool imageFitFrame) {
			PutImageImpl(ExContext.ColumnIndex, ExContext.RowIndex, image, imageFitFrame);
		}

		/// <summary>
		/// 指定したファイルのイメージをセルに入力します。
		/// </summary>
		/// <param name="col">列</param>
		/// <param name="row">行</param>
		/// <param name="fileName">イメージファイル名</param>
		/// <param name="imageFitFrame">セルにイメージを収める場合にtrue</param>
		private void PutImageImpl(int col, int row, string fileName, bool imageFitFrame) {
			// The check happens before any path is resolved or file downloaded, so an out-of-range
			// cell costs no I/O.
			this.ValidateIndex(col, row);

			ExcelCellObject pos = creator.Pos(col, row);

			string tmpDir = null;
			string imageFilePath = null;
			if (AppSettingsUtil.IsAzurePlatfrom()) {
				AzureStorageInfo imageDir = null;
				// 合成帯定義情報から取得する場合
				if (CommonData.InputData.AzImageDir != null) {
					imageDir = CommonData.InputData.AzImageDir;
				}
				// 小、中、大DBから取得する場合
				else {
					// A fresh AzureStorageInfo is filled from the common configuration so the
					// switch below handles both sources the same way.
					imageDir = new AzureStorageInfo();
					var configImageDir = ServerLibAzureConfig.Common.ImageDir;
					imageDir.AzureDirectoryType = configImageDir.DirectoryType;
					imageDir.BlobConnectionKey = configImageDir.BlobConnectionKey;
					imageDir.BlobContainer = configImageDir.BlobContainer;
					imageDir.LocalStorageId = configImageDir.LocalStorageId;
					imageDir.RelativePath = configImageDir.RelativePath;
				}

				switch (imageDir.AzureDirectoryType) {
					case AzureDirectoryType.LocalStorage:
						// With no relative path configured, the local storage root is used
						// directly.
						tmpDir =
							String.IsNullOrEmpty(imageDir.RelativePath) ?
							PathUtilWrapper.GetLocalStorageDirPath(imageDir.LocalStorageId, null) :
							PathUtilWrapper.GetLocalStorageDirPath(imageDir.LocalStorageId, imageDir.RelativePath);
						imageFilePath = Path.Combine(tmpDir, fileName);
						break;
					case AzureDirectoryType.Blob:
						// 一時領域にダウンロード済みかを確認し、
						// ダウンロードしていない場合は取得処理を実施する。
						tmpDir = PathUtilWrapper.GetTemporaryDir();
						// A blob already downloaded in this run is found by its original name and
						// read from the temporary file recorded for it, so each blob is fetched
						// once per report file object.
						if (creator.AzImageFileDict.Keys.Contains(fileName)) {
							imageFilePath = Path.Combine(tmpDir, creator.AzImageFileDict[fileName]);
						}
						else {
							// The local copy gets a new GUID name that keeps the original
							// extension. Example: "logo.png" becomes "<guid>.png".
							String randomFileName =
								String.Concat(System.Guid.NewGuid().ToString(), new FileInfo(fileName).Extension);
							imageFilePath = Path.Combine(tmpDir, randomFileName);
							if (FileUtilWrapper.DownloadBlob(
								imageDir.BlobConnectionKey, imageDir.BlobContainer, fileName, imageFilePath, Word.Image + Word.File, true) == false) {
								// A failed download returns without placing an image and without
								// throwing.
								return;
							}
							// ダウンロードしたファイル名をメモリ内に保持する
							creator.AzImageFileDict.Add(fileName, randomFileName);
						}
						break;
					// Any other directory type leaves imageFilePath null, so opening the file
					// below fails and is reported as the E30014 exception.
					default:
						break;
				}
			}
			else {
				// データ連動定義情報にイメージ格納フォルダ指定が
				// 設定されていなくて、プロジェクトファイルに
				// 格納フォルダが登録されていれば
				// そのフォルダから探します。
				if (!string.IsNullOrEmpty(CommonData.InputData.ImageDir)) {
					imageFilePath = System.IO.Path.Combine(CommonData.InputData.ImageDir, fileName);
				}
				else if (!String.IsNullOrEmpty(ServerLibConfig.Common.ImageDir)) {
					imageFilePath = System.IO.Path.Combine(ServerLibConfig.Common.ImageDir, fileName);
				}
				else {
					imageFilePath = fileName;
				}
			}

			try {
				// The file is opened read-only with shared read, so other readers of the same
				// image are not blocked.
				using (FileStream fileStream = new FileStream(imageFilePath, FileMode.Open, FileAccess.Read, FileShare.Read)) {
					using (var image = Image.FromStream(fileStream)) {
						if (imageFitFrame) {
							pos.AddImage(image);
						} else {
							// Without fitting, the image is placed at its own pixel size instead
							// of being scaled to the cell.
							pos.AddImage(image, image.Size.Width, image.Height
								, ScaleMode.Pixel);
						}
					}
				}
			} catch (Exception e) {
				// Any failure while opening, decoding or placing the file is wrapped in E30014
				// with the original exception kept as the inner cause.
				var systemException = new ReportingSystemException(e, "E30014", new string[] { Word.Image + Word.File, Word.Write });
				systemException.RuntimeMode = RuntimeMode.Release;
				throw systemException;
			}
			logger.DebugFormat("PutImage. [SheetIndex={0} Col={1} Row={2} File={3} FitFrame={4}]", ExContext.CurrentSheetIndex, col, row, imageFilePath, imageFitFrame.ToString());
		}

		/// <summary>
		/// 指定したイメージをセルに入力します。
		/// </summary>
		/// <param name="col">列</param>
		/// <param name="row">行</param>
		/// <param name="image">イメージ</param>
		/// <param name="imageFitFrame">セルにイメージを収める場合にtrue</param>
		private void PutImageImpl(int col, int row, Image image, bool imageFitFrame) {
			this.ValidateIndex(col, row);

			// The Image belongs to the caller; this overload neither opens nor disposes it.
			ExcelCellObject pos = creator.Pos(col, row);

			try {
				// セルにイメージを収める
				if (imageFitFrame) {
					pos.AddImage(image);
				}
				// イメージサイズをそのままにする
				else {
					pos.AddImage(image, image.Size.Width, image.Height
						, ScaleMode.Pixel);
				}
			}
			catch (Exception e) {
				var systemException = new ReportingSystemException(e, "E30014", new string[] { Word.Image, Word.Write });
				systemException.RuntimeMode = RuntimeMode.Release;
				throw systemException;
			}
			logger.DebugFormat("PutImage. [SheetIndex={0} Col={1} Row={2} ImageObject FitFrame={3}]", ExContext.CurrentSheetIndex, col, row, imageFitFrame.ToString());
		}

		/// <summary>
		/// 開始前サマリアイテムの値を入力します。
		/// </summary>
		/// <param name="sectionId">セクションID</param>
		/// <param name="itemId">アイテムID</param>
		/// <param name="sumInf">開始前サマリ情報</param>
		/// <param name="value">値</param>
		public override void PutBeforeSummaryValue(string sectionId, string itemId, EventSummaryInfo sumInf, object value) {

			// An item without an Excel item definition is ignored here instead of raising an error
			// as PutValue does.
			var extendedItemInfo = ReportRepository.ExcelReportItem.FirstOrDefault(i => i.SectionId == sectionId && i.ItemId == itemId);
			if (extendedItemInfo != null) {
				int sheetIndex = ExContext.CurrentSheetIndex;
				int colIndex = ExContext.ColumnIndex + extendedItemInfo.RelativeColumn;
				int rowIndex = ExContext.RowIndex + extendedItemInfo.RelativeRow;

				//サマリキューから一つ取り出す。
				if (sumInf.PositionQueueCount > 0) {
					var pos = sumInf.DequeuePosition();
					//出力してよいタイミングがある。すなわち出力がまだ実行されていない
					creator.SheetNo = pos.SheetIndex;
					creator.Pos(pos.ColIndex, pos.RowIndex).Value = CastCellValue(value);
					creator.SheetNo = ExContext.CurrentSheetIndex;
				}
				else {
					logger.Debug("Datas are output when the Next event occurs.");
				}
				// Queued even when nothing was dequeued, so the queue holds one pending position
				// after each call.
				sumInf.EnqueuePosition(sheetIndex, colIndex, rowIndex);

			}
		}

		/// <summary>
		/// 最終サマリアイテムの値を入力します。
		/// </summary>
		/// <param name="sumInf">最終サマリ情報</param>
		public override void PutLastSummaryValue(EventSummaryInfo sumInf) {

			//2回目のループから正しいシートを指定できなくなる対策
			int queueCount = sumInf.PositionQueueCount;
			// The count is read once before the loop because each DequeuePosition shrinks
			// PositionQueueCount.
			for (int i = 0; i < queueCount; i++) {
				//サマリキューから一つ取り出す。
				var pos = sumInf.DequeuePosition();
				creator.SheetNo = pos.SheetIndex;
				try {
					// Amount is formatted with the format string stored for this position. If
					// formatting throws, a warning is logged and the raw amount is written
					// instead.
					creator.Pos(pos.ColIndex, pos.RowIndex).Value = StrUtil.ToFormattedVal(sumInf.Amount, pos.FormatString);

				}
				catch (Exception) {
					logger.Debug(MessageManager.GetMessage("W10070", new string[] { "" + sumInf.Amount }));
					creator.Pos(pos.ColIndex, pos.RowIndex).Value = sumInf.Amount;
				}
				// The builder's current sheet is restored after every write so that later output
				// lands on the right sheet.
				creator.SheetNo = ExContext.CurrentSheetIndex;
				logger.DebugFormat("PutBeforeSummaryValue. [SheetIndex={0} ItemId={1} Col={2} Row={3} Value={4}]", pos.SheetIndex, sumInf.ItemId, pos.ColIndex, pos.RowIndex, sumInf.Amount);

			}
		}

		/// <summary>
		/// サマリアイテムの出力位置を取得し、各サマリ情報にキューイングします。
		/// </summary>
		/// <param name="sectionId">セクションID</param>
		/// <param name="itemId">アイテムID</param>
		/// <param name="sumInf">サマリ情報</param>
		public override void RegistSummaryPosition(string sectionId, string itemId, EventSummaryInfo sumInf) {
			var extendedItemInfo = ReportRepository.ExcelReportItem.FirstOrDefault(i => i.SectionId == sectionId && i.ItemId == itemId);
			// The format string comes from the general report item. An item missing there is
			// queued with an empty format.
			var itemInfo = ReportRepository.ReportItem.FirstOrDefault(i => i.SectionId == sectionId && i.ItemId == itemId);
			string formatStr = string.Empty;
			if (itemInfo != null) {
				formatStr = itemInfo.FormatString;
			}
			if (extendedItemInfo != null) {
				int sheetIndex = ExContext.CurrentSheetIndex;
				int colIndex = ExContext.ColumnIndex + extendedItemInfo.RelativeColumn;
				int rowIndex = ExContext.RowIndex + extendedItemInfo.RelativeRow;
				// Only the position is queued here; the value is written when the queue is
				// drained.
				sumInf.EnqueuePosition(sheetIndex, colIndex, rowIndex, formatStr);

			}
		}

		/// <summary>
		/// ページのインデックスを取得します
		/// </summary>
		/// <param name="pageName">ページ（ワークシート）名</param>
		/// <returns>ページのインデックスです。存在しない場合は-1を返します。</returns>
		public override int GetPageIndex(string pageName) {
			// The page index is the workbook's sheet index; the base documentation gives -1 for a
			// name that does not exist.
			return creator.SheetNo2(pageName);
		}

		/// <summary>
		/// ページ（ワークシート）を移動します。
		/// </summary>
		/// <param name="pageName">ページ（ワークシート）名</param>
		/// <param name="destIndex">移動先のインデックス</param>
		public override void MovePage(string pageName, int destIndex) {
			int sourceIndex = GetPageIndex(pageName);

			// Moving a page onto its own index does nothing.
			if (sourceIndex == destIndex) {
				return;
			}

			int currentActiveIndex = creator.ActiveSheet;
			bool activeFlg =
				sourceIndex == currentActiveIndex;

			creator.SheetNo = sourceIndex;
			// The source is renamed first so that the copy can take the original name without
			// colliding with the source; the renamed source is then found by its temporary name
			// and deleted.
			string tempSheetName = pageName.PadRight(31, '#');
			creator.SheetName = tempSheetName;
			creator.CopySheet(sourceIndex, destIndex, pageName);
			creator.DeleteSheet(GetPageIndex(tempSheetName), 1);

			if (activeFlg) {
				// Sheet indexes shift after the copy and delete, so the active sheet is looked up
				// again by name.
				creator.ActiveSheet = GetPageIndex(pageName);
			}
		}

		/// <summary>
		/// アクティブセル位置を制御します。
		/// </summary>
		/// <remarks>集計行等の出力開始位置等に使用することを想定。</remarks>
		/// <param name="col">列</param>
		/// <param name="row">行</param>
		public override void SetActivePosition(int col, int row) {
			// The position is validated before it is stored, so the active position always stays
			// inside the columns and rows the writer allows.
			this.ValidateIndex(col, row);

			ExContext.ColumnIndex = col;
			ExContext.RowIndex = row;

			logger.DebugFormat("SetActivePosition. [col:{0} row:{1}]", col, row);
		}
		/// <summary>
		/// アクティブセルの位置を取得します。
		/// </summary>
		/// <param name="col">列</param>
		/// <param name="row">行</param>
		public override void GetActivePosition(out int col, out int row) {
			col = ExContext.ColumnIndex;
			row = ExContext.RowIndex;
		}

		/// <summary>
		/// アクティブページを切り替えます。
		/// </summary>
		/// <param name="pageIndex">印刷ページ番号</param>
		public override void SetActivePage(int pageIndex) {
			// pageIndex is 1-based and refers to the order of PrintSheetIndexList, not to workbook
			// sheet indexes. Example: with 3 printed pages, pageIndex 4 gives index 3, which is
			// past the end and throws E50219.
			ExContext.PageIndex = pageIndex;
			int index = pageIndex - 1;
			if (index < 0 || index > ExContext.PrintSheetIndexList.Count - 1) {
				throw new ReportingSystemException("E50219", new string[] { Convert.ToString(pageIndex) });
			}
			int sheetIndex = ExContext.PrintSheetIndexList[index];
			ExContext.CurrentSheetIndex = sheetIndex;
			// The context and the writer are switched together so that later writes and band
			// copies go to the chosen sheet.
			creator.SheetNo = sheetIndex;
		}

		/// <summary>
		/// アクティブページを切り替えます。
		/// </summary>
		/// <param name="pageName">印刷ページ名</param>
		public override void SetActivePage(string pageName) {
			int sheetIndex = creator.SheetNo2(pageName);
			// The sheet index is mapped back to its 1-based page number. A sheet that exists but
			// is not a printed page throws E50220.
			int pageIndex = ExContext.PrintSheetIndexList.IndexOf(sheetIndex);
			if (pageIndex == -1) {
				throw new ReportingSystemException("E50220", new string[] { pageName });
			}
			SetActivePage(pageIndex + 1) ;
		}

		/// <summary>
		/// 明細データ処理前のセル位置移動時に一度だけ呼び出されます。
		/// </summary>
		public override void MoveDetailStartPosition() {
			// On pages after a band-level page break, with TemplateStart positioning, the detail
			// restarts at the configured start position.
			if (ExContext.IsNewPageForMulti && ExContext.DetailStartPosType == DetailStartPosType.TemplateStart) {
				//2ページ以降はテンプレートの帯始点を帯位置に移動
				ExContext.ColumnIndex = ExContext.DetailStartPosCol;
				ExContext.RowIndex = ExContext.DetailStartPosRow;
			}
			else {
				// SingleOrDefault expects at most one DETAIL data definition for this report and
				// throws when there are more.
				var dataInf = CommonData.DataObjectContainer.DataInfoList.SingleOrDefault<DataInfo>(d => d.ReportId == reportId && d.ReportEvent.EventId == "DETAIL");
				var dataObj = CommonData.DataObjectContainer.GetDataObject(dataInf);

				// With no detail rows, TemplateStart still places the detail at the configured
				// start position; otherwise the layout's DETAIL event cell is used.
				if (dataObj.HasRows == false && ExContext.DetailStartPosType == DetailStartPosType.TemplateStart) {
					ExContext.ColumnIndex = ExContext.DetailStartPosCol;
					ExContext.RowIndex = ExContext.DetailStartPosRow;
				}
				else {
					//本来のレイアウトの明細のセルの始点をセット
					var evtInf = ReportRepository.ExcelReportEvent.FirstOrDefault(evt => evt.EventId == "DETAIL");
					if (evtInf != null) {
						ExContext.RowIndex = evtInf.Row;
						ExContext.ColumnIndex = evtInf.Col;
					}
				}
			}
			// A zero previous size makes the first AddNewRow or AddNewColumn paste exactly at the
			// start position.
			ExContext.PrevHeight = 0;
			ExContext.PrevWidth = 0;
		}
		/// <summary>
		/// 開始位置の初期化
		/// 明細データ処理前のセル位置移動時に一度だけ呼び出されます。
		/// </summary>
		private void MoveDetailStartPositionForMulti() {
			int sheetIndex = ExContext.CurrentSheetIndex;
			var evtCellRange = ExContext.EventCellRangeList.SingleOrDefault(lp => lp.SheetIndex == sheetIndex);
			// With no band yet on this sheet, the normal start logic is used instead, except for
			// page events. This path returns early and does not reset PrevHeight or PrevWidth
			// here.
			if (evtCellRange == null) {
				//見出しが帯始点以降に存在しない場合
				if (!Context.IsPageEvent) {
					this.MoveDetailStartPosition();
				}
				return;
			}
			else {
				if (ExContext.DetailStartPosType == DetailStartPosType.Right) {
					// Right places the detail past the rightmost used column and Bottom below the
					// lowest used row, each shifted by the configured offsets. Example: Bottom
					// with MinColIndex 1, MaxRowIndex 8 and offsets (0, 2) gives column 1, row 11.
					ExContext.ColumnIndex = evtCellRange.MaxColIndex + 1 + ExContext.DetailStartPosCol;
					ExContext.RowIndex = evtCellRange.MinRowIndex + ExContext.DetailStartPosRow;
				}
				else if (ExContext.DetailStartPosType == DetailStartPosType.Bottom) {
					ExContext.ColumnIndex = evtCellRange.MinColIndex + ExContext.DetailStartPosCol;
					ExContext.RowIndex = evtCellRange.MaxRowIndex + 1 + ExContext.DetailStartPosRow;
				}
				else {
					ExContext.ColumnIndex = ExContext.DetailStartPosCol;
					ExContext.RowIndex = ExContext.DetailStartPosRow;
				}
				// Negative offsets can push the position below zero, so it is clamped to the first
				// column and row.
				ExContext.ColumnIndex = (ExContext.ColumnIndex < 0) ? 0 : ExContext.ColumnIndex;
				ExContext.RowIndex = (ExContext.RowIndex < 0) ? 0 : ExContext.RowIndex;
				//初回に値を出さない
				evtCellRange.ResetCellRange();
			}
			ExContext.PrevHeight = 0;
			ExContext.PrevWidth = 0;
		}

		private void UpdateEventCellRange(int sCol, int sRow, int eCol, int eRow) {
			// Bands pasted during page events do not extend the sheet's recorded extent, so they
			// do not affect where detail bands are placed.
			if (ExContext.IsPageEvent) {
				return;
			}
			else {
				int sheetIndex = ExContext.CurrentSheetIndex;
				var eventCellRange = ExContext.EventCellRangeList.FirstOrDefault(lp => lp.SheetIndex == sheetIndex);
				if (eventCellRange == null) {
					// The extent entry for a sheet is created on its first band, which keeps at
					// most one entry per sheet.
					eventCellRange = new ExcelReportBuilderContext.Position(sheetIndex);

					ExContext.EventCellRangeList.Add(eventCellRange);
				}
				eventCellRange.UpdateCellRange(sCol, sRow, eCol, eRow);
			}
		}

		/// <summary>
		/// 終了処理を行います。
		/// </summary>
		public override void Terminate() {
			// Without Init the builder holds no workbook, so there is nothing to clean up.
			if (creator == null) {
				return;
			}

			if (!ReportRepository.ExcelBasical[0].PrePrintFlg) {
				// On every printed sheet, the rows holding the template backups below
				// EscapeRowPosition are deleted as whole rows.
				foreach (var si in ExContext.PrintSheetIndexList) {
					creator.SheetNo = si;
					var escapedTemplateRange = GetAllTemplateRange(true);
					this.ClearAllTemplateRange(escapedTemplateRange, true);
				}
			}

			//テンプレートシートの削除
			string escapedTempSheetName = GetEscapedTempSheetName(ReportRepository.ExcelBasical[0].TemplateSheet);
			// The hidden template copy made on page one is removed last, after all pages are done.
			int escapedTempSheetIndex = creator.SheetNo2(escapedTempSheetName);
			creator.DeleteSheet(escapedTempSheetIndex, 1);
		}
		/// <summary>
		/// ページ（シート）の存在チェック
		/// </summary>
		/// <returns>true:存在する false:存在しない</returns>
		private bool ExistPage() {
			// PageCount is the number of pages already created. Example: PageIndex 3 with
			// PageCount 2 means page 3 still has to be built.
			return (ExContext.PageIndex <= ExContext.PageCount);
		}

		/// <summary>
		/// シートを追加する処理
		/// </summary>
		/// <param name="pageName">ページ（ワークシート）名、指定しない場合はnull</param>
		/// <returns>追加した後のシート名</returns>
		private string AddNewSheet(string pageName) {

			// Incremented first, so every later check in this method refers to the page being
			// added.
			ExContext.PageIndex++;

			//帯単位へ改ページが指定されている場合は、次の帯用からテンプレート上の
			//位置を使用する
			ExContext.IsNewPageForMulti = !ExContext.IsFirstEvent && !ExistPage();

			int tempSheetIndex;
			// Page one gets the original template sheet; later pages get the escaped copy whose
			// bands are backed up and whose data area is cleared.
			string tempSheetName = GetTempSheetName(out tempSheetIndex);
			string newSheetName = tempSheetName;

			//Excel2007対応にてテンポラリ上のシートを削除する処置を行っていますので、
			//1ページ目の処理でも新シートの追加を行なわないようにしてます
			if (ExContext.PageIndex != 1 && ExContext.IsFirstEvent || (!ExContext.IsFirstEvent) && !ExistPage()) {	//1ページ目では呼び出さないようにする
				//前半のIf関数は、定義もの単位へ改ページが指定されている場合（***２ページ以上の***処理にも通る）。
				//後半のIf関数は、帯単位へ改ページが指定されている場合（改ページ直後の新ページの作成を行う箇所）。
				string sheetName = (string.IsNullOrEmpty(pageName)) ?
					ReportBuilderUtil.AddPageNumberToSheetName(activeSheetName, ExContext.PageIndex) : pageName;
				// A generated name is checked too, so a numbered name that already exists throws
				// E50208.
				this.ValidateSheetName(sheetName);

				//一つ順方向にコピーしているので一部で---sheetIndex + 1---としている。
				int sheetIndex = ExContext.CurrentSheetIndex + 1;
				// The copy is inserted right after the current sheet; the branch below moves
				// CurrentSheetIndex to match.
				creator.CopySheet(tempSheetIndex, sheetIndex, sheetName);
				newSheetName = sheetName;
			}
			ExContext.InitDetailProperties();

			// This call also builds the section range cache on the first page, which CopyTemplate
			// and the Add methods rely on.
			var allTemplateRange = this.GetAllTemplateRange();

			if (ExContext.PageIndex == 1 && ExContext.IsFirstEvent) {
				creator.SheetNo = tempSheetIndex;
				ExContext.CurrentSheetIndex = tempSheetIndex;
				ExContext.PrintSheetIndexList.Add(tempSheetIndex);
				ExContext.templateSheetInfo.SheetIndex = tempSheetIndex;
				ExContext.templateSheetInfo.OriginalSheetName = tempSheetName;
				ExContext.templateSheetInfo.CurrentSheetName = tempSheetName;
				// The bands are backed up below EscapeRowPosition before the visible area is
				// cleared, so the template content survives on this sheet.
				if (!ReportRepository.ExcelBasical[0].PrePrintFlg) {
					this.EscapeAllTemplateRange(allTemplateRange);
					this.ClearDataRange(allTemplateRange);
				}
				// The prepared sheet is copied to the end under the escaped name; GetTempSheetName
				// returns this copy for every later page.
				creator.CopySheet(tempSheetIndex, creator.SheetCount, GetEscapedTempSheetName(tempSheetName));
			}
			else if (ExContext.PageIndex != 1 && ExContext.IsFirstEvent || (!ExContext.IsFirstEvent) && !ExistPage()) {	//1ページ目では呼び出さないようにする
				ExContext.CurrentSheetIndex++;
				creator.SheetNo = ExContext.CurrentSheetIndex;
				ExContext.PrintSheetIndexList.Add(ExContext.CurrentSheetIndex);
			}
			else {
				// A page that already exists is revisited through its recorded sheet index instead
				// of being copied again.
				int sheetIndex = ExContext.PrintSheetIndexList[ExContext.PageIndex - 1];
				ExContext.CurrentSheetIndex = sheetIndex;
				creator.SheetNo = sheetIndex;
			}


			//セルの結合チェック動作モード切替
			this.creator.SetExcelMergeCellAreaCheck();

			return newSheetName;
		}

		/// <summary>
		/// セルをエスケープしたテンポラリシート名称の取得
		/// </summary>
		/// <param name="tempSheetName"></param>
		/// <returns>エスケープしたテンポラリシート名</returns>
		private string GetEscapedTempSheetName(string tempSheetName) {
			// Padding to 31 characters with '@' gives a name that differs from the template
			// sheet's own name. Example: "Tmpl" gives "Tmpl" followed by 27 '@' characters.
			return tempSheetName.PadRight(31, '@');
		}

		/// <summary>
		/// デフォルトシートの全テンプレート範囲をエスケープ
		/// </summary>
		/// <param name="allTempRange">デフォルトシートの全テンプレート範囲</param>
		private void EscapeAllTemplateRange(TemplateRange allTempRange) {
			// 全てのレイアウト帯の範囲を指定
			creator.Pos(allTempRange.StartColumn, allTempRange.StartRow,
				allTempRange.EndColumn, allTempRange.EndRow).Copy();
			// テンプレートのバックアップ
			creator.Pos(allTempRange.StartColumn, allTempRange.StartRow + creator.EscapeRowPosition,
				allTempRange.EndColumn, allTempRange.EndRow + creator.EscapeRowPosition).Paste();
			// Both ranges are logged, so a misplaced backup can be traced from the debug log.
			logger.DebugFormat("Escape templates. src cell range (sx:{0}, sy:{1}, ex:{2}, ey:{3}) ---> dest cell range (sx:{4}, sy:{5}, ex:{6}, ey:{7})",
				allTempRange.StartColumn,
				allTempRange.StartRow,
				allTempRange.EndColumn,
				allTempRange.EndRow,
				allTempRange.StartColumn,
				allTempRange.StartRow + creator.EscapeRowPosition,
				allTempRange.EndColumn,
				allTempRange.EndRow + creator.EscapeRowPosition);
		}

		private void ClearDataRange(TemplateRange allTempRange) {
			// Cells are unmerged before clearing. The cleared area runs from the template's first
			// row down to just above the backup, which starts at StartRow plus EscapeRowPosition.
			creator.Pos(allTempRange.StartColumn, allTempRange.StartRow, allTempRange.EndColumn, allTempRange.StartRow + creator.EscapeRowPosition - 1).MergeCells = false;
			creator.Pos(allTempRange.StartColumn, allTempRange.StartRow, allTempRange.EndColumn, allTempRange.StartRow + creator.EscapeRowPosition - 1).Clear();
		}

		/// <summary>
		/// デフォルトシートの全テンプレート範囲をクリア
		/// </summary>
		/// <param name="allTempRange">デフォルトシートの全テンプレート範囲</param>
		/// <param name="escapedRange">エスケープ範囲の場合はtrue</param>
		private void ClearAllTemplateRange(TemplateRange allTempRange, bool escapedRange = false) {
			// Backup rows are removed by deleting whole rows; the other case unmerges and clears
			// the cells while keeping the rows.
			if (escapedRange) {
				// 全てのレイアウト帯の範囲を指定
				creator.RowDelete(allTempRange.StartRow, allTempRange.EndRow - allTempRange.StartRow + 1);
			}
			else {
				// 全てのレイアウト帯の範囲を指定
				creator.Pos(allTempRange.StartColumn, allTempRange.StartRow,
					allTempRange.EndColumn, allTempRange.EndRow).MergeCells = false;
				// クリア処理を行う
				creator.Pos(allTempRange.StartColumn, allTempRange.StartRow,
					allTempRange.EndColumn, allTempRange.EndRow).Clear();
			}
		}

		/// <summary>
		/// シート名称を検証する
		/// </summary>
		/// <param name="sheetName">シート名</param>
		private void ValidateSheetName(string sheetName) {
			// Three checks run in order: prohibited characters, length, then whether the workbook
			// already has a sheet with that name.
			if (ReportBuilderUtil.ExistProhibitedChars(sheetName)) {
				var systemException = new ReportingSystemException("E50206", new string[] { sheetName });
				systemException.RuntimeMode = RuntimeMode.Release;
				throw systemException;
			}

			if (ReportBuilderUtil.OverSheetNameLength(sheetName)) {
				var systemException = new ReportingSystemException("E50207", new string[] { sheetName });
				systemException.RuntimeMode = RuntimeMode.Release;
				throw systemException;
			}
			if (creator.SheetNo2(sheetName) > -1) {
				var systemException = new ReportingSystemException("E50208", new string[] { sheetName });
				systemException.RuntimeMode = RuntimeMode.Release;
				throw systemException;
			}
		}
		/// <summary>
		/// インデックスを検証します。
		/// </summary>
		/// <param name="col">列</param>
		/// <param name="row">行</param>
		private void ValidateIndex(int col, int row) {

			// Valid columns run from 0 to SupportedMaxColumnCount - 1. Rows stop before
			// EscapeRowPosition because the rows from there down hold the template backups.
			if (col < 0 || creator.SupportedMaxColumnCount <= col) {
				var systemException = new ReportingSystemException("E50209",
					new string[] { Word.Column, (creator.SupportedMaxColumnCount - 1).ToString(), col.ToString() });
				systemException.RuntimeMode = RuntimeMode.Release;
				throw systemException;
			}
			if (row < 0 || creator.EscapeRowPosition <= row) {
				var systemException = new ReportingSystemException("E50209",
					new string[] { Word.Row, (creator.EscapeRowPosition - 1).ToString(), row.ToString() });
				systemException.RuntimeMode = RuntimeMode.Release;
				throw systemException;
			}
		}

		/// <summary>
		/// フォーマットシート名称を取得
		/// </summary>
		/// <param name="sheetIndex">取得したシート名称のインデックス</param>
		/// <returns>ﾌｫｰﾏｯﾄｼｰﾄ名称（[TemplateSheet]//ｼｰﾄ番号<=1 or [TemplateSheet:OriginalSheetName]//ｼｰﾄ番号>1）</returns>
		private string GetTempSheetName(out int sheetIndex) {

			string sheetName = null;

			// While page one is being built, the template sheet is found by its layout name or,
			// once it has been renamed, by the name recorded in templateSheetInfo. activeSheetName
			// is set from the same name.
			if (ExContext.PageIndex <= 1) {
				sheetName = ReportRepository.ExcelBasical[0].TemplateSheet;

				if (string.IsNullOrEmpty(ExContext.templateSheetInfo.OriginalSheetName)) {
					sheetIndex = creator.SheetNo2(sheetName);
					activeSheetName = sheetName;
				}
				else {
					sheetIndex = creator.SheetNo2(ExContext.templateSheetInfo.CurrentSheetName);
					activeSheetName = ExContext.templateSheetInfo.CurrentSheetName;
				}
			}
			else {
				// From page two on, the escaped copy made on page one is the source.
				sheetName = GetEscapedTempSheetName(ReportRepository.ExcelBasical[0].TemplateSheet);
				sheetIndex = creator.SheetNo2(sheetName);
			}

			// A missing template sheet throws E50217 with the name that was searched for.
			if (sheetIndex < 0) {
				var systemException = new ReportingSystemException("E50217", new string[] { sheetName });
				systemException.RuntimeMode = RuntimeMode.Release;
				throw systemException;
			}
			return sheetName;
		}

		/// <summary>
		/// 全テンプレート範囲を取得
		/// </summary>
		/// <param name="escapedRange">エスケープ範囲を取得する場合はtrue</param>
		/// <returns>テンプレート範囲</returns>
		private TemplateRange GetAllTemplateRange(bool escapedRange = false) {
			int escapedRow = creator.EscapeRowPosition;
			// With PrePrintFlg there is no backup area, so the escaped ranges equal the template
			// ranges.
			if (ReportRepository.ExcelBasical[0].PrePrintFlg) {
				escapedRow = 0;
			}
			//全レイアウト帯の範囲のセッティングを行う。（初回のみ呼び出し時キャッシュと言う概念で）
			if (this.sectionTmplRngList == null) {
				//初回のみ実行
				//レイアウトのページ帯の範囲のセッティング
				this.sectionTmplRngList = new List<SectionTemplateRange>();
				SectionTemplateRange sectionRange;
				//レイアウト制御の帯ごとにループ
				foreach (var section in ReportRepository.ExcelReportSection) {
					// The layout stores 1-based cells; subtracting 1 gives the 0-based indexes
					// used everywhere else. Example: StartColumnOdd 3 becomes column 2.
					sectionRange = new SectionTemplateRange(escapedRow);

					sectionRange.SectionId = section.SectionId;
					sectionRange.Odd = new TemplateRange(section.Height, section.StartColumnOdd - 1, section.StartRowOdd - 1, section.EndColumnOdd - 1, section.EndRowOdd - 1);
					sectionRange.Even = new TemplateRange(section.Height, section.StartColumnEven - 1, section.StartRowEven - 1, section.EndColumnEven - 1, section.EndRowEven - 1);
					logger.Debug(sectionRange.ToString());
					//新規追加
					this.sectionTmplRngList.Add(sectionRange);
				}
			}
			//全帯を包含する範囲
			int SC = int.MaxValue, SR = int.MaxValue,
				EC = int.MinValue, ER = int.MinValue;

			// The result is the box around both variants of every section. Example: odd rows 2–3,
			// columns 0–5 and even rows 4–5, columns 0–6 give (0, 2)–(6, 5) with height 4.
			foreach (var s in sectionTmplRngList) {
				SC = Math.Min(SC, s.Odd.StartColumn);
				SC = Math.Min(SC, s.Even.StartColumn);
				SR = Math.Min(SR, s.Odd.StartRow);
				SR = Math.Min(SR, s.Even.StartRow);
				EC = Math.Max(EC, s.Odd.EndColumn);
				EC = Math.Max(EC, s.Even.EndColumn);
				ER = Math.Max(ER, s.Odd.EndRow);
				ER = Math.Max(ER, s.Even.EndRow);
			}
			int height = ER - SR + 1;
			TemplateRange templateRange = new TemplateRange(height, SC, SR, EC, ER);
			// Shifting the rows by the escape offset gives the backup area, which Terminate
			// deletes.
			if (escapedRange) {
				templateRange.StartRow += escapedRow;
				templateRange.EndRow += escapedRow;
			}

			return templateRange;
		}

		/// <summary>
		/// 内部専用のGetItemCellIndex。
		/// </summary>
		/// <param name="sectionId"></param>
		/// <param name="itemId"></param>
		/// <param name="col"></param>
		/// <param name="row"></param>
		private void GetItemCellIndex(string sectionId, string itemId, out int col, out int row) {
			// The out values are set before the checks so they are assigned on every path.
			col = row = -1;
			var extendedItemInfo = ReportRepository.ExcelReportItem.FirstOrDefault(i => i.SectionId == sectionId && i.ItemId == itemId);

			if (extendedItemInfo == null) {
				var systemException = new ReportingSystemException("E50204", new string[] { Word.Section, sectionId, Word.ReportItem, itemId, Word.TaltavioReportItem });
				systemException.RuntimeMode = RuntimeMode.Release;
				throw systemException;
			}

			// Example: active position (3, 10) and item offset (2, 1) give column 5, row 11. A
			// negative offset that leads before row or column 0 throws E50205.
			col = ExContext.ColumnIndex + extendedItemInfo.RelativeColumn;
			row = ExContext.RowIndex + extendedItemInfo.RelativeRow;
			if (col < 0 || row < 0) {
				var systemException = new ReportingSystemException("E50205",
					new string[] { Word.Section, sectionId, Word.ReportItem, itemId, Word.TaltavioReportItem, row.ToString(), col.ToString() });
				systemException.RuntimeMode = RuntimeMode.Release;
				throw systemException;
			}

		}

		/// <summary>
		/// 入力する値をExcelに対応した型に変換する。
		/// </summary>
		/// <param name="value">値</param>
		/// <returns></returns>
		private object CastCellValue(object value) {
			// Null passes through unchanged, while DBNull becomes null so that callers can clear a
			// cell explicitly.
			if (value == null) {
				return value;
			}
			//セルを初期化したい場合System.DBNullが渡される。
			if (value == System.DBNull.Value) {
				return null;
			}

			object buf;
			if (value is float) {
				try {
					// Floats are stored as decimal. A float outside decimal's range is logged as a
					// warning and kept as a float.
					buf = Convert.ToDecimal(value);
				} catch (OverflowException oe) {
					this.logger.Warn(MessageManager.GetMessage("W10057", new string[] { Convert.ToString(value) }));
					this.logger.Warn(oe.Message);
					buf = value;
				} catch (InvalidCastException ice) {
					this.logger.Warn(MessageManager.GetMessage("W10057", new string[] { Convert.ToString(value) }));
					this.logger.Warn(ice.Message);
					buf = value;
				}
				return buf;
			}
			else if (value is string) {
				//設定により空文字はnullとして扱う
				if (ServerLibConfig.EX.IgnoreEmptyValues && string.Empty == Convert.ToString(value)) {
					return null;
				} else {
					return value;
				}
			}
			return value;
		}

		/// <summary>
		/// 指定した範囲のセル結合
		/// </summary>
		/// <param name="sx">開始列</param>
		/// <param name="sy">開始行</param>
		/// <param name="ex">終了列</param>
		/// <param name="ey">終了行</param>
		/// <param name="merge">結合する場合はtrue</param>
		public void MergeCells(int sx, int sy, int ex, int ey, bool merge) {
			// Both corners are range-checked before merging or unmerging.
			this.ValidateIndex(sx, sy);
			this.ValidateIndex(ex, ey);
			creator.Pos(sx, sy, ex, ey).MergeCells = merge;
		}

		/// <summary>
		/// 指定したセルに計算式を設定します
		/// </summary>
		/// <param name="sectionId">セクションID</param>
		/// <param name="itemId">アイテムID</param>
		/// <param name="formula">式</param>
		public void SetFunc(string sectionId, string itemId, string formula) {
			int col, row;
			// The formula cell is found through the same item lookup as PutValue, relative to the
			// active position.
			this.GetItemCellIndex(sectionId, itemId, out col, out row);
			creator.Pos(col, row).Func = formula;
		}
		/// <summary>
		/// シートのヘッダを設定します。
		/// </summary>
		/// <param name="left">左側の文字列</param>
		/// <param name="center">中央の文字列</param>
		/// <param name="right">右側の文字列</param>
		public void SetSheetHeader(string left, string center, string right) {
			// Passed straight to the writer for the current sheet, without any checks.
			creator.Header(left, center, right);
		}

		/// <summary>
		/// シートのフッタを設定します。
		/// </summary>
		/// <param name="left">左側の文字列</param>
		/// <param name="center">中央の文字列</param>
		/// <param name="right">右側の文字列</param>
		public void SetSheetFooter(string left, string center, string right) {
			creator.Footer(left, center, right);
		}

		/// <summary>
		/// 指定したセルに計算式を設定
		/// </summary>
		/// <param name="x">列</param>
		/// <param name="y">行</param>
		/// <param name="formula">式</param>
		public void SetFunc(int x, int y, string formula) {
			// Absolute coordinates are range-checked before the formula is set.
			this.ValidateIndex(x, y);
			creator.Pos(x, y).Func = formula;
		}

		/// <summary>
		/// インデックス表記からExcelの表記に変換します。
		/// </summary>
		/// <param name="x">列</param>
		/// <param name="y">行</param>
		/// <returns>Excelの行列文字</returns>
		public string ConvertToExcelIndex(int x, int y) {
			// Rows are shown 1-based, so index (0, 0) gives "A1".
			y = y + 1;
			return string.Format("{0}{1}", ConvertToColSymbol(x), Convert.ToString(y));
		}

		/// <summary>
		/// インデックス表記から列の表記に変換します。
		/// </summary>
		/// <param name="col">列インデックス</param>
		/// <returns>Excelの列記号文字</returns>
		public string ConvertToColSymbol(int col) {
			// Indexes 0–25 map straight to "A"–"Z"; larger ones are built from the last letter
			// backwards.
			if (EXCEL_COL_STR.Length <= col) {
				//26列目以降は複数文字で表記する
				List<String> list = new List<string>();

				decimal temp = Convert.ToDecimal(col);
				decimal remain = 0;
				do {
					// Trace for 27: q = 1 - 1 = 0 and remain = 1, so "B" then "A" are added, and
					// reversed this gives "AB". For 52: the first pass adds "A" with q = 1, the
					// second adds "B", giving "BA".
					var q = Decimal.Truncate(temp / EXCEL_COL_STR.Length) - 1;
					remain = temp % EXCEL_COL_STR.Length;
					if (q == 0) {
						list.Add(EXCEL_COL_STR[Convert.ToInt32(remain)].ToString());
						list.Add(EXCEL_COL_STR[Convert.ToInt32(q)].ToString());
					}
					else {
						list.Add(EXCEL_COL_STR[Convert.ToInt32(remain)].ToString());
					}
					temp = q;
				} while (temp > 0);

				list.Reverse();
				StringBuilder sb = new StringBuilder();
				list.ForEach((s) => {
					sb.Append(s);
				});

				return sb.ToString();

			}
			else {
				return EXCEL_COL_STR[col].ToString();
			}
		}

		/// <summary>
		/// 列の表記からインデックス表記に変換します。
		/// </summary>
		/// <param name="colSymbol">列記号の文字で指定してください。</param>
		/// <returns>列インデックス</returns>
		public int ConvetToColIndex(string colSymbol) {
			// The letters are reversed so that i is the place value. Example: "AB" gives 2 × 1 + 1
			// × 26 = 28, and 28 - 1 returns index 27. A character outside A–Z adds nothing,
			// because FindIndex returns -1.
			colSymbol = colSymbol.ToUpper();
			var charArray = colSymbol.ToCharArray();
			Array.Reverse(charArray);

			double val = 0;
			for (int i = 0; i < charArray.Length; i++) {
				var exp = Math.Pow(Convert.ToDouble(EXCEL_COL_STR.Length), i);
				val = exp * (Convert.ToDouble(Array.FindIndex(EXCEL_COL_STR, (c) => { return c == charArray[i]; }) + 1)) + val;
			}
			return Convert.ToInt32(val - 1);
		}

		/// <summary>
		/// セルの列幅を設定します
		/// </summary>
		/// <param name="colIndex">列</param>
		/// <param name="width">幅</param>
		public void SetColWidth(int colIndex, double width) {
			// The width is set through the column's cell on row 0, without a range check.
			creator.Pos(colIndex, 0).ColWidth = width;
		}

		/// <summary>
		/// セルの行高を設定します
		/// </summary>
		/// <param name="rowIndex">行</param>
		/// <param name="height">高さ</param>
		public void SetRowHeight(int rowIndex, double height) {
			// The height is set through the row's cell in column 0, without a range check.
			creator.Pos(0, rowIndex).RowHeight = height;
		}

	}
}
