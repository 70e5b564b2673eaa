/*
 * Writes the repositories out as a config workbook in the layout CustomReportConfigReader reads
 * back. Write creates the workbook and copies its "Template" sheet once per repository under
 * "{TemplateSheet}_Config". Each copy is filled with three blocks: section ranges, item positions
 * with display flags, and detail-event display flags. Each block begins on one prepared template
 * row, and a copy of the current row is inserted below it for every record but the last.
 * addedRowCount tracks these insertions, so later blocks on the sheet shift down by the same
 * amount.
 */
using System.Collections.Generic;
using System.Linq;

using GenericList.Common.Consts.Enums;
using GenericList.Common.DataModel;
using GenericList.Common.Log;
using GenericList.Common.Resources;
using GenericList.Common.Util;
using GenericList.Runtime.Listrante.Util;
using GenericList.Runtime.Listrante.UserReport;

namespace GenericList.Runtime.Reporting.Taltavio.UserReport.Customize
{
    /// <summary>
    /// Class to convert Report Repository Data to generate Config File
    /// </summary>
    public class CustomReportConfigWriter : BaseReportConfigWriter
    {
        /// <summary>
        /// Mixed case is fine because the reader uppercases cell text before comparing.
        /// </summary>
        private static readonly string KEYWORD_YES = "Yes";
        private static readonly string KEYWORD_NO = "No";
        private static readonly string TEMPLATE_SHEET_NAME = "Template";
        /// <summary>
        /// First data row of each block on the template sheet; the item and event rows are offset
        /// by addedRowCount when used.
        /// </summary>
        private static readonly int DATAROW_INDEX_EXCEL_SECTION = 2;
        private static readonly int DATAROW_INDEX_EXCEL_ITEM = 6;
        private static readonly int DATAROW_INDEX_DETAIL_EVENT = 10;
        private BaseExcelConfigFileObject configFileObject;
        /// <summary>
        /// Rows inserted so far on the current sheet, reset per sheet so each sheet starts from the
        /// template offsets.
        /// </summary>
        private int addedRowCount;

        protected ILogger logger = LoggerFactory.GetLogger(typeof(CustomReportConfigWriter).FullName, false);

        public CustomReportConfigWriter()
        {
            Init();
        }

        /// <summary>
        /// Method used to initialize default value
        /// </summary>
        private void Init()
        {
            this.addedRowCount = 0;
        }

        /// <summary>
        /// Method used to write the Report Repository Data to Config file
        /// </summary>
        public override void Write()
        {
            logger.Debug("Write START");

            configFileObject = (BaseExcelConfigFileObject)FileObject;

            configFileObject.New();

            int writtenSheetNo = 0;

            foreach (ReportRepository reportRepository in RepoData.ReportRepositoryList)
            {
                logger.DebugFormat("Processing ReportRepository ReportId = {0}", new string[] { reportRepository.Basical[0].ReportId });

                string templateSheet = reportRepository.ExcelBasical[0].TemplateSheet;

                string sheetName = string.Format("{0}_Config", templateSheet);
                // The template is looked up again on every pass because inserting copies can move
                // it; the copies take positions 0, 1, 2 and so on in repository order.
                configFileObject.CopySheet(configFileObject.SheetNo2(TEMPLATE_SHEET_NAME), writtenSheetNo, sheetName);

                configFileObject.SheetNo = writtenSheetNo++;

                this.addedRowCount = 0;

                CreateReportConfig(reportRepository);
            }

            // remove template sheet
            configFileObject.DeleteSheet(configFileObject.SheetNo2(TEMPLATE_SHEET_NAME), 1);

            // Leaves the first config sheet active when the file is closed.
            configFileObject.ActiveSheet = 0;
            configFileObject.Close(false);

            logger.Debug("Write END");
        }

        private void CreateReportConfig(ReportRepository reportRepository)
        {
            CreateExcelSectionDefinition(reportRepository);

            CreateExcelItemDefinition(reportRepository);

            CreateDetailEventDefinition(reportRepository);
        }

        private void CreateExcelSectionDefinition(ReportRepository reportRepository)
        {
            int rowIndex = 0;
            // Sections are written in SortOrder, and the item block visits them in the same order.
            List<ReportRepository.ExcelReportSectionRow> excelReportSectionList = reportRepository.ExcelReportSection.OrderBy(ers => ers.SortOrder).ToList();
            for (int i = 0; i < excelReportSectionList.Count; i++)
            {
                // With three sections, rows 2, 3 and 4 are used and addedRowCount ends at 2, so
                // the item block starts at row 8.
                rowIndex = DATAROW_INDEX_EXCEL_SECTION + addedRowCount;

                ReportRepository.ExcelReportSectionRow row = excelReportSectionList[i];

                string sectionId = row.SectionId;
                // Columns are written as letters and rows as stored, producing text such as
                // "A3:F5" in the form IsCellRangeValid accepts.
                string oddRowRange = string.Format("{0}{1}:{2}{3}", ExcelUtil.ConvertToColString(row.StartColumnOdd), row.StartRowOdd, ExcelUtil.ConvertToColString(row.EndColumnOdd), row.EndRowOdd);
                string evenRowRange = string.Format("{0}{1}:{2}{3}", ExcelUtil.ConvertToColString(row.StartColumnEven), row.StartRowEven, ExcelUtil.ConvertToColString(row.EndColumnEven), row.EndRowEven);

                // Only add new row if not the last one
                if (i != excelReportSectionList.Count - 1)
                {
                    // The row is copied before its cells are filled, so the inserted row carries
                    // the template row's content rather than this record's values.
                    CopyInsertRow(rowIndex);
                    addedRowCount++;
                }

                SetCellValue(sectionId, 1, rowIndex);
                SetCellValue(oddRowRange, 2, rowIndex);
                SetCellValue(evenRowRange, 3, rowIndex);
            }
        }

        private void CreateExcelItemDefinition(ReportRepository reportRepository)
        {
            int rowIndex = 0;
            List<ReportRepository.ExcelReportSectionRow> excelReportSectionList = reportRepository.ExcelReportSection.OrderBy(ers => ers.SortOrder).ToList();
            // The last item goes into the last section that holds items.
            int lastItemSectionIndex = excelReportSectionList.FindLastIndex(ers => reportRepository.ExcelReportItem.Any(ri => ri.SectionId == ers.SectionId));
            // Sections S1 with two items, S2 with none and S3 with one give lastItemSectionIndex
            // 2: rows are inserted after both S1 items but not after the S3 item. With no items at
            // all the index is -1 and nothing is written.
            for (int sectionIndex = 0; sectionIndex < excelReportSectionList.Count; sectionIndex++)
            {
                ReportRepository.ExcelReportSectionRow excelReportSection = excelReportSectionList[sectionIndex];
                // Items whose SectionId matches no section are not written.
                List<ReportRepository.ExcelReportItemRow> excelReportItemList = reportRepository.ExcelReportItem.Where(ri => ri.SectionId == excelReportSection.SectionId).OrderBy(ri => ri.SortOrder).ToList();
                for (int itemIndex = 0; itemIndex < excelReportItemList.Count; itemIndex++)
                {
                    rowIndex = DATAROW_INDEX_EXCEL_ITEM + addedRowCount;

                    ReportRepository.ExcelReportItemRow excelReportItem = excelReportItemList[itemIndex];

                    // This lookup filters on section, item and a non-empty event ID, but not on
                    // report ID.
                    ReportRepository.DataTransferRow dataTransferRow = reportRepository.DataTransfer.FirstOrDefault(dt => dt.SectionId == excelReportItem.SectionId && dt.ItemId == excelReportItem.ItemId && !string.IsNullOrEmpty(dt.EventId));

                    // Only add new row if not the last one
                    if (itemIndex != excelReportItemList.Count - 1 || sectionIndex != lastItemSectionIndex)
                    {
                        CopyInsertRow(rowIndex);
                        addedRowCount++;
                    }

                    // An item without a data-transfer row with an event ID shows nothing, so it is
                    // written as not displayed.
                    SetCellValue(dataTransferRow != null && dataTransferRow.DisplayFlg ? KEYWORD_YES : KEYWORD_NO, 1, rowIndex);

                    SetCellValue(excelReportSection.SectionId, 2, rowIndex);
                    SetCellValue(excelReportItem.ItemId, 3, rowIndex);

                    // Inverse of the reader's relative offset: an odd start of B3 with RelativeRow
                    // 2 and RelativeColumn 2 is written as D5.
                    int absoluteColumn = excelReportSection.StartColumnOdd + excelReportItem.RelativeColumn;
                    int absoluteRow = excelReportSection.StartRowOdd + excelReportItem.RelativeRow;
                    SetCellValue(string.Format("{0}{1}", ExcelUtil.ConvertToColString(absoluteColumn), absoluteRow), 4, rowIndex);
                }
            }
        }

        private void CreateDetailEventDefinition(ReportRepository reportRepository)
        {
            int rowIndex = 0;

            // Exclude particular detail event
            List<ReportRepository.ReportDetailEventRow> reportDetailEventList = reportRepository.ReportDetailEvent.Where(rde => rde.EventId != "PAGE").OrderBy(rde => rde.SortOrder).ToList();
            // Events with ID "PAGE" are filtered out above and never written to the sheet.
            for (int i = 0; i < reportDetailEventList.Count; i++)
            {
                rowIndex = DATAROW_INDEX_DETAIL_EVENT + addedRowCount;

                ReportRepository.ReportDetailEventRow row = reportDetailEventList[i];

                // Only add new row if not the last one
                if (i != reportDetailEventList.Count - 1)
                {
                    CopyInsertRow(rowIndex);
                    addedRowCount++;
                }

                // Mirrors the reader, which sets PrintControlType.None on "No"; every other type
                // is shown as Yes.
                SetCellValue(row.PrintControlType == PrintControlType.None ? KEYWORD_NO : KEYWORD_YES, 1, rowIndex);

                SetCellValue(row.SectionId, 2, rowIndex);
                SetCellValue(row.EventId, 3, rowIndex);
                SetCellValue(row.DetailEventId, 4, rowIndex);

            }
        }

        private void CopyInsertRow(int srcRowIndex)
        {
            // A copy of the source row is pasted at srcRowIndex + 1 after a row is inserted,
            // pushing later rows down by one, which the caller records in addedRowCount.
            configFileObject.RowCopy(srcRowIndex);

            int newRowIndex = srcRowIndex + 1;
            configFileObject.RowInsert(newRowIndex + 1);
            configFileObject.RowPaste(newRowIndex);
        }

        private void SetCellValue(object value, int x, int y)
        {
            // x is the column and y the row, in the same order as the reader's Pos calls.
            configFileObject.Pos(x, y).Value = value;
        }
    }
}
