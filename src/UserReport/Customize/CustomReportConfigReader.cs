/*
 * Reads an edited config workbook back into the report repositories that are already loaded,
 * overwriting their layout and display settings. Read opens the file. For each repository,
 * ModifyReportRepository selects the sheet named after its template sheet plus "_Config" and walks
 * its rows from top to bottom. A marker in column 0 switches the current section, and each row is
 * then handed to that section's handler. The handlers read cells through ReadValue, check them
 * with IsCellRangeValid and IsCellPositionValid, and either update matching repository rows or
 * append messages to ErrorList. A missing sheet stops all remaining repositories, while a bad cell
 * only adds an error.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

using GenericList.Common.Consts.Enums;
using GenericList.Common.DataModel;
using GenericList.Common.Log;
using GenericList.Common.Resources;
using GenericList.Common.Util;
using GenericList.Runtime.Listrante.UserReport;

namespace GenericList.Runtime.Reporting.Taltavio.UserReport.Customize
{
    /// <summary>
    /// Class to convert Config file to generate Report Repository Data
    /// </summary>
    public class CustomReportConfigReader : BaseReportConfigReader
    {
        /// <summary>
        /// Compared against the uppercased cell text, so "Yes", "yes" and "YES" all match; the
        /// writer emits "Yes" and "No".
        /// </summary>
        private static readonly string KEYWORD_YES = "YES";
        private static readonly string KEYWORD_NO = "NO";

        /// <summary>
        /// Enumerator for config section
        /// </summary>
        private enum ConfigSection
        {
            /// <summary>
            /// As the first member this is also the default of currentConfigSection, so rows before
            /// any marker on the first sheet are handled as section definitions.
            /// </summary>
            ExcelSectionDefinition,
            ExcelItemDefinition,
            DetailEventDefinition,
        }

        private BaseExcelConfigFileObject configFileObject;
        /// <summary>
        /// Shared across rows and sheets: only a marker row changes it, and it is not reset when
        /// the next repository's sheet starts, so a sheet inherits the previous sheet's section
        /// until its own first marker.
        /// </summary>
        private ConfigSection currentConfigSection;
        /// <summary>
        /// Set per repository before its rows are scanned; every repository lookup in the handlers
        /// filters on it.
        /// </summary>
        private string reportId;

        protected ILogger logger = LoggerFactory.GetLogger(typeof(CustomReportConfigReader).FullName, false);

        public CustomReportConfigReader()
        {
            Init();
        }

        /// <summary>
        /// Method used to initialize default value
        /// </summary>
        private void Init()
        {
            // Only the constructor creates the list and Read never clears it, so errors from every
            // repository and every call to Read accumulate here.
            ErrorList = new List<string>();
        }

        /// <summary>
        /// Method used to read to report config data
        /// </summary>
        public override void Read()
        {
            logger.Debug("Read START");

            // FileObject must be a BaseExcelConfigFileObject; otherwise the cast throws before
            // anything is opened.
            configFileObject = (BaseExcelConfigFileObject)FileObject;
            configFileObject.Open();
            try
            {
                // A ReportConfigFormatException from one repository ends the whole loop, so later
                // repositories stay unmodified; the throw below records its message in ErrorList
                // first.
                ModifyRepositoryData();
            }
            catch (ReportConfigFormatException ex)
            {
                logger.Error(ex, ex.Message);
            }
            finally
            {
                // Runs on success, after the caught exception and on any other exception, so the
                // workbook is closed in every case; other exception types still propagate to the
                // caller.
                configFileObject.Close(false);
            }

            logger.Debug("Read END");
        }

        private void ModifyRepositoryData()
        {
            logger.Debug("ModifyRepositoryData START");

            foreach (ReportRepository reportRepository in RepoData.ReportRepositoryList)
            {
                ModifyReportRepository(reportRepository);
            }

            logger.Debug("ModifyRepositoryData END");
        }

        private void ModifyReportRepository(ReportRepository reportRepository)
        {
            // Only the first Basical and ExcelBasical rows are used, so each repository must hold
            // at least one of each.
            this.reportId = reportRepository.Basical[0].ReportId;
            logger.Debug(string.Format("Processing ReportRepository of ReportId = {0}", this.reportId));

            string templateSheet = reportRepository.ExcelBasical[0].TemplateSheet;

            string sheetName = string.Format("{0}_Config", templateSheet);
            // A negative result is treated as "no such sheet"; for template sheet "Sales" the name
            // looked up is "Sales_Config".
            int sheetNo = configFileObject.SheetNo2(sheetName);
            if (sheetNo < 0)
            {
                ErrorList.Add(MessageManager.GetMessage("E92214"));
                throw new ReportConfigFormatException(MessageManager.GetMessage("E92214"));
            }
            else
            {
                // Selecting the sheet here makes every later Pos read through ReadValue come from
                // it.
                configFileObject.SheetNo = sheetNo;
            }

            Point maxArea = configFileObject.MaxArea;
            // The bound includes MaxArea.Y itself; y is 0-based, and it is the row number placed
            // in error messages.
            for (int y = 0; y < maxArea.Y + 1; y++)
            {
                // Column 0 is checked on every row. A marker row is then also passed to the new
                // section's handler, which skips it only if its column 1 is empty or holds the
                // header word.
                this.UpdateCurrentConfigSection(ReadValue(0, y));
                if (ConfigSection.ExcelSectionDefinition == currentConfigSection)
                {
                    //Handle Excel File Section Definition section
                    HandleExcelSectionDefinitionSection(y, reportRepository);
                }
                else if (ConfigSection.ExcelItemDefinition == currentConfigSection)
                {
                    // Handle Excel File Item Definition section
                    HandleExcelItemDefinitionSection(y, reportRepository);
                }
                else if (ConfigSection.DetailEventDefinition == currentConfigSection)
                {
                    // Handle Detail Event Definition section
                    HandleDetailEventDefinitionSection(y, reportRepository);
                }
            }
        }

        private void HandleExcelSectionDefinitionSection(int rowNo, ReportRepository reportRepository)
        {
            logger.Debug(string.Format("HandleExcelSectionDefinitionSection START: rowNo = {0}", rowNo));

            // An empty column 1 or the header text Word.SectionId marks a blank or heading row,
            // which is skipped without an error.
            string sectionId = ReadValue(1, rowNo);
            if (string.IsNullOrEmpty(sectionId) || sectionId == Word.SectionId)
            {
                return;
            }

            string oddRowRange = ReadValue(2, rowNo);
            string evenRowRange = ReadValue(3, rowNo);

            logger.Debug(string.Format("[Row:{0}, Section ID:{1}, OddRowRange:{2}, EvenRowRange:{3}]", rowNo, sectionId, oddRowRange, evenRowRange));

            // Only sections that already exist can be updated; the config cannot add a section.
            ReportRepository.ExcelReportSectionRow row = reportRepository.ExcelReportSection.FirstOrDefault(ers => ers.ReportId == this.reportId && ers.SectionId == sectionId);
            if (row == null)
            {
                // Message arguments are the value, the config column as text, and the 0-based row
                // y.
                ErrorList.Add(MessageManager.GetMessage("E92220", new string[] { sectionId, "1", Convert.ToString(rowNo) }));
            }
            else
            {
                // -1 means unset; these values reach the repository row only after the range
                // passes validation.
                int startRowOdd = -1;
                int endRowOdd = -1;
                int startColOdd = -1;
                int endColOdd = -1;
                int startRowEven = -1;
                int endRowEven = -1;
                int startColEven = -1;
                int endColEven = -1;

                // Check Odd Row Range format
                if (string.IsNullOrEmpty(oddRowRange))
                {
                    ErrorList.Add(MessageManager.GetMessage("E92221", new string[] { sectionId, "2", Convert.ToString(rowNo) }));
                }
                else
                {
                    // Validation must come first: ConvertExcelRange assumes a colon is present and
                    // would throw without one.
                    if (this.IsCellRangeValid(oddRowRange, Word.LocationRowColumnOdd, "2", Convert.ToString(rowNo)))
                    {
                        ConvertExcelRange(oddRowRange, out startRowOdd, out endRowOdd, out startColOdd, out endColOdd);

                        row.StartRowOdd = startRowOdd;
                        row.EndRowOdd = endRowOdd;
                        row.StartColumnOdd = startColOdd;
                        row.EndColumnOdd = endColOdd;
                        // Height comes only from the odd range. For "A3:F5" it is 5 - 3 + 1 = 3.
                        // If the odd range is rejected, the height is kept.
                        row.Height = endRowOdd - startRowOdd + 1;
                    }
                }

                // Check Even Row Range format
                if (string.IsNullOrEmpty(evenRowRange))
                {
                    ErrorList.Add(MessageManager.GetMessage("E92221", new string[] { sectionId, "3", Convert.ToString(rowNo) }));
                }
                else
                {
                    // An invalid even range leaves the row's even bounds unchanged and is
                    // independent of whether the odd range was accepted.
                    if (this.IsCellRangeValid(evenRowRange, Word.LocationRowColumnEven, "3", Convert.ToString(rowNo)))
                    {
                        ConvertExcelRange(evenRowRange, out startRowEven, out endRowEven, out startColEven, out endColEven);

                        row.StartRowEven = startRowEven;
                        row.EndRowEven = endRowEven;
                        row.StartColumnEven = startColEven;
                        row.EndColumnEven = endColEven;
                    }
                }
            }

            logger.Debug("HandleExcelSectionDefinitionSection END");
        }

        private void HandleExcelItemDefinitionSection(int rowNo, ReportRepository reportRepository)
        {
            logger.Debug(string.Format("HandleExcelItemDefinitionSection START: rowNo = {0}", rowNo));

            // Column 1 holds the Yes/No flag; an empty cell or the header word skips the row.
            string displayFlag = ReadValue(1, rowNo);
            if (string.IsNullOrEmpty(displayFlag) || displayFlag == Word.DisplayColumnName)
            {
                return;
            }

            string sectionId = ReadValue(2, rowNo);
            string itemId = ReadValue(3, rowNo);
            string cellPosition = ReadValue(4, rowNo);

            logger.Debug(string.Format("Row:{0}, Display Flag:{1}, Section ID:{2}, Item ID:{3}, Cell Position:{4}", rowNo, displayFlag, sectionId, itemId, cellPosition));

            // Missing IDs are reported, but processing continues with the empty value, so the
            // lookups below may add further errors for the same row.
            if (string.IsNullOrEmpty(sectionId))
            {
                ErrorList.Add(MessageManager.GetMessage("E92219", new string[] { Word.SectionId, "2", Convert.ToString(rowNo) }));
            }

            if (string.IsNullOrEmpty(itemId))
            {
                ErrorList.Add(MessageManager.GetMessage("E92219", new string[] { Word.ItemId, "3", Convert.ToString(rowNo) }));
            }

            // Set Data Transfer Flag
            ReportRepository.DataTransferRow dataTransferRow = reportRepository.DataTransfer.FirstOrDefault(dt => dt.ReportId == this.reportId && dt.SectionId == sectionId && dt.ItemId == itemId && !string.IsNullOrEmpty(dt.EventId));
            // Only an item with a data-transfer row carrying an event ID gets its flag updated;
            // for any other item the flag cell is neither applied nor validated.
            if (dataTransferRow != null)
            {
                if (displayFlag.ToUpper() == KEYWORD_NO)
                {
                    dataTransferRow.DisplayFlg = false;
                }
                else if (displayFlag.ToUpper() == KEYWORD_YES)
                {
                    dataTransferRow.DisplayFlg = true;
                }
                else
                {
                    ErrorList.Add(MessageManager.GetMessage("E92219", new string[] { Word.DisplayColumnName, "1", Convert.ToString(rowNo) }));
                }
            }


            // Set Excel Item data
            ReportRepository.ExcelReportItemRow row = reportRepository.ExcelReportItem.FirstOrDefault(eri => eri.ReportId == this.reportId && eri.SectionId == sectionId && eri.ItemId == itemId);
            // A missing item row reports E92222 and ignores the position. An empty position is
            // reported here, while a malformed one is reported by IsCellPositionValid itself.
            if (row == null)
            {
                ErrorList.Add(MessageManager.GetMessage("E92222", new string[] { sectionId, itemId }));
            }
            else if (string.IsNullOrEmpty(cellPosition))
            {
                ErrorList.Add(MessageManager.GetMessage("E92219", new string[] { Word.Location, "4", Convert.ToString(rowNo) }));
            }
            else if (IsCellPositionValid(cellPosition, Word.Location, "4", Convert.ToString(rowNo)))
            {
                int cellRowIndex = -1;
                int cellColIndex = -1;
                // ConvertToCellIndex returns the column first and then the row.
                ExcelUtil.ConvertToCellIndex(cellPosition, out cellColIndex, out cellRowIndex);

                // Positions are stored relative to the section's odd-row start, which section rows
                // earlier on the same sheet may already have replaced. For example, an odd start
                // of B3 and a cell of D5 give RelativeRow 2 and RelativeColumn 2.
                ReportRepository.ExcelReportSectionRow excelReportSection = reportRepository.ExcelReportSection.FirstOrDefault(ers => ers.ReportId == this.reportId && ers.SectionId == sectionId);
                row.RelativeRow = cellRowIndex - excelReportSection.StartRowOdd;
                row.RelativeColumn = cellColIndex - excelReportSection.StartColumnOdd;
            }

            logger.Debug("HandleExcelItemDefinitionSection END");
        }

        private void HandleDetailEventDefinitionSection(int rowNo, ReportRepository reportRepository)
        {
            logger.Debug(string.Format("HandleDetailEventDefinitionSection START: rowNo = {0}", rowNo));

            // Same skip rule as the item block: an empty flag or the header word means a blank or
            // heading row.
            string displayFlag = ReadValue(1, rowNo);
            if (string.IsNullOrEmpty(displayFlag) || displayFlag == Word.DisplayColumnName)
            {
                return;
            }

            string sectionId = ReadValue(2, rowNo);
            string eventId = ReadValue(3, rowNo);
            string detailEventId = ReadValue(4, rowNo);

            logger.Debug(string.Format("Row:{0}, Display Flag:{1}, Section ID:{2}, Event ID:{3}, Detail Event ID:{4}", rowNo, displayFlag, sectionId, eventId, detailEventId));

            if (string.IsNullOrEmpty(sectionId))
            {
                ErrorList.Add(MessageManager.GetMessage("E92219", new string[] { Word.SectionId, "2", Convert.ToString(rowNo) }));
            }

            if (string.IsNullOrEmpty(eventId))
            {
                ErrorList.Add(MessageManager.GetMessage("E92219", new string[] { Word.EventId, "3", Convert.ToString(rowNo) }));
            }

            if (string.IsNullOrEmpty(detailEventId))
            {
                ErrorList.Add(MessageManager.GetMessage("E92219", new string[] { Word.DetailEventId, "4", Convert.ToString(rowNo) }));
            }

            // Only "No" changes the repository, by setting PrintControlType.None. "Yes" leaves the
            // current print control type as it is, and any other text is an error.
            if (displayFlag.ToUpper() == KEYWORD_NO)
            {
                // All four keys must match; a row with a missing ID therefore ends in E92223 as
                // well as the E92219 above.
                ReportRepository.ReportDetailEventRow row = reportRepository.ReportDetailEvent.FirstOrDefault(rde => rde.ReportId == this.reportId && rde.SectionId == sectionId && rde.EventId == eventId && rde.DetailEventId == detailEventId);
                if (row == null)
                {
                    ErrorList.Add(MessageManager.GetMessage("E92223", new string[] { sectionId, eventId, detailEventId }));
                }
                else
                {
                    row.PrintControlType = PrintControlType.None;
                }
            }
            else if (displayFlag.ToUpper() != KEYWORD_YES)
            {
                ErrorList.Add(MessageManager.GetMessage("E92219", new string[] { Word.DisplayColumnName, "1", Convert.ToString(rowNo) }));
            }

            logger.Debug("HandleDetailEventDefinitionSection END");
        }

        private void UpdateCurrentConfigSection(string sectionName)
        {
            // Only exact marker text switches the section. Any other column-0 value, including an
            // empty one, keeps the current section, so data rows need nothing in column 0.
            if (Word.TaltavioReportSection == sectionName)
            {
                currentConfigSection = ConfigSection.ExcelSectionDefinition;
                return;
            }

            if (Word.TaltavioReportItem == sectionName)
            {
                currentConfigSection = ConfigSection.ExcelItemDefinition;
                return;
            }

            if (Word.TaltavioDetailEvent == sectionName)
            {
                currentConfigSection = ConfigSection.DetailEventDefinition;
                return;
            }
        }

        private string ReadValue(int x, int y)
        {
            // Convert.ToString turns a null cell value into an empty string, which the handlers'
            // IsNullOrEmpty checks rely on.
            return Convert.ToString(configFileObject.Pos(x, y).Value);
        }

        private void ConvertExcelRange(string range, out int startRow, out int endRow, out int startCol, out int endCol)
        {
            startRow = -1;
            endRow = -1;
            startCol = -1;
            endCol = -1;

            // Only the first colon splits the text: "A3:F5" gives start "A3" and end "F5".
            int colonIndex = range.IndexOf(":");
            string startPosition = range.Substring(0, colonIndex);
            string endPosition = range.Substring(colonIndex + 1);

            // Both ends keep the column-then-row output order of ConvertToCellIndex, reordered
            // into the row-first out parameters of this method.
            ExcelUtil.ConvertToCellIndex(startPosition, out startCol, out startRow);
            ExcelUtil.ConvertToCellIndex(endPosition, out endCol, out endRow);

            logger.Debug(string.Format("ExcelRange = {0} => StartIndex = [{1}, {2}]; EndIndex = [{3}, {4}]", range, startCol, startRow, endCol, endRow));
        }

        private bool IsCellRangeValid(string value, string field, string colPos, string rowPos)
        {
            bool result = true;

            // check if range conform to XX:XX format
            int colonIndex = value.IndexOf(":");
            // Without a colon the text is not a range, so a single cell such as "A3" is rejected
            // here.
            if (colonIndex < 0)
            {
                ErrorList.Add(MessageManager.GetMessage("E92219", new string[] { field, colPos, rowPos }));
                result = false;
            }
            else
            {
                string startPosition = value.Substring(0, colonIndex);
                string endPosition = value.Substring(colonIndex + 1);

                // The && stops at the first bad half, so at most one error is added for the two
                // ends. With extra colons, as in "A1:B2:C3", the end becomes "B2:C3", which then
                // fails the row parse.
                result = IsCellPositionValid(startPosition, field, colPos, rowPos) && IsCellPositionValid(endPosition, field, colPos, rowPos);
            }

            return result;
        }

        private bool IsCellPositionValid(string value, string field, string colPos, string rowPos)
        {
            // The first digit splits the letters from the row number. -1 (no digit) and 0 (no
            // letters, e.g. "12") are both rejected. For "AB12" the index is 2, giving column "AB"
            // and row 12.
            int firstDigitIndex = value.IndexOfAny("0123456789".ToCharArray());
            if (firstDigitIndex <= 0)
            {
                AddIsCellPositionValidError(value, field, colPos, rowPos);
                return false;
            }

            string columnString = value.Substring(0, firstDigitIndex);

            // Check if column is alphabet
            if (!Regex.IsMatch(columnString, @"^[a-zA-Z]+$"))
            {
                AddIsCellPositionValidError(value, field, colPos, rowPos);
                return false;
            }

            // Check if row is number
            int rowNo;
            // Everything from the first digit on must parse as an int, so "A1B" fails here, as
            // does a row too large for int, before the overflow check is reached.
            if (!int.TryParse(value.Substring(firstDigitIndex), out rowNo))
            {
                AddIsCellPositionValidError(value, field, colPos, rowPos);
                return false;
            }

            // Check if row and column overflow
            int columnIndex = ExcelUtil.ConvertToColIndex(columnString.ToUpper());
            if(columnIndex > ExcelUtil.EXCEL_MAX_COLUMN || rowNo > ExcelUtil.EXCEL_MAX_ROW)
            {
                AddIsCellPositionValidError(value, field, colPos, rowPos, true);
                return false;
            }

            return true;
        }

        private void AddIsCellPositionValidError(string value, string field, string colPos, string rowPos, bool overFlowError = false)
        {
            // A format error names the config cell when both its column and row are given.
            // Otherwise, and for every overflow, the message names the field and the offending
            // value instead.
            if (!overFlowError &&
                !string.IsNullOrEmpty(colPos) && !string.IsNullOrEmpty(rowPos))
            {
                ErrorList.Add(MessageManager.GetMessage("E92219", new string[] { field, colPos, rowPos }));
            }
            else
            {
                ErrorList.Add(MessageManager.GetMessage(overFlowError? "E92218": "E92217", new string[] { field, value }));
            }
        }
    }
}
