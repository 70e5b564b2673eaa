/*
 * Opens an Excel template as a new output workbook for one report run, then closes it with
 * optional PDF export and cleanup, while subclasses supply the workbook engine through the
 * abstract members. Open resolves the template path from the default layout folder, a customer
 * folder chosen by the customize key and per-culture variants. It refuses to overwrite an existing
 * output file, applies the create mode and opens the book inside an ExMutex block. Close removes
 * the listed template sheets, closes with or without a PDF copy, and then disposes the creator and
 * deletes the temporary images named in AzImageFileDict. All inputs come from the shared
 * CommonData, and Close relies on the FilePath that a successful Open set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GenericList.Common.Consts;
using GenericList.Common.Consts.Enums;
using GenericList.Common.Culture;
using GenericList.Common.Log;
using GenericList.Runtime.Listrante.Exceptions;
using GenericList.Common.Configuration;
using GenericList.Common.Configuration.Server;
using GenericList.Runtime.Listrante.Edit;
using GenericList.Runtime.Listrante.Util;
using GenericList.Runtime.Reporting.Taltavio.Common;
using GenericList.Common.DataModel;
using GenericList.Runtime.Reporting.Taltavio.Edit.ReportBuilder;
using GenericList.Common.Util;
using GenericList.Common.Configuration.Server.Azure;

namespace GenericList.Runtime.Reporting.Taltavio.Edit
{
    /// <summary>
    /// Derived classes bind the abstract properties and methods to a concrete workbook engine, and
    /// Open and Close here drive them in a fixed order.
    /// </summary>
    public abstract class BaseExcelReportFileObject : BaseReportFileObject
    {
        protected ILogger logger = LoggerFactory.GetLogger(typeof(BaseExcelReportFileObject).FullName, false);

        /// <summary>
        /// Values are file names relative to the temporary directory, and Close deletes each one
        /// that exists there. Keys are not read in this class.
        /// </summary>
        public Dictionary<string, string> AzImageFileDict = new Dictionary<string, string>();

        public BaseExcelReportFileObject()
        {
            // Init is abstract, so the derived override runs here before the derived constructor
            // body. It can see derived field initializers but not values assigned in that
            // constructor.
            Init();
        }

        protected abstract void Init();

        #region プロパティ

#pragma warning disable 1591

        /// <summary>
        /// Assigned only by SetExcelCreateMode, and only when the request names a mode.
        /// </summary>
        public abstract StreamMode StreamMode { set; }
        /// <summary>
        /// Assigned only in File create mode, from the configured temporary file directory.
        /// </summary>
        public abstract string TemporaryPath { get; set; }
        /// <summary>
        /// Close sets this to true only when editing finished without error.
        /// </summary>
        public abstract bool FullCalcOnLoad { set; }
        public abstract bool MergeCellAreaCheckMode { set; }
        public abstract string SheetName { get; set; }
        public abstract int SheetCount { get; }
        public abstract int SheetNo { set; }
        public abstract int ActiveSheet { set; get; }

        /// <summary>
        /// The returned value is not read in this class.
        /// </summary>
        public abstract int EscapeRowPosition { get; }
        public abstract int SupportedMaxColumnCount { get; }

#pragma warning restore 1591

        #endregion

        #region Excelメゾット

        /// <summary>
        /// Open treats a negative return value as failure and throws E50216 with the template path.
        /// </summary>
        public abstract int OpenBook(string outputPath, string tempPath);
        /// <summary>
        /// A negative result means the sheet was not found; Close skips the deletion then.
        /// </summary>
        public abstract int SheetNo2(string sheetName);

        public abstract void CopySheet(int sheetNo, int insertPosition, string sheetName);

        /// <summary>
        /// Close calls this with a count of 1 for each template sheet it removes.
        /// </summary>
        public abstract void DeleteSheet(int sheetNo, int deleteCount);

        public abstract ExcelCellObject Pos(int sx, int sy);

        public abstract ExcelCellObject Pos(int sx, int sy, int ex, int ey);

        /// <summary>
        /// ヘッダのフィールドを配置する
        /// </summary>
        /// <param name="left">左</param>
        /// <param name="center">中央</param>
        /// <param name="right">右</param>
        public abstract void Header(string left, string center, string right);

        /// <summary>
        /// フッタのフィールドを配置する
        /// </summary>
        /// <param name="left">左</param>
        /// <param name="center">中央</param>
        /// <param name="right">右</param>
        public abstract void Footer(string left, string center, string right);

        /// <summary>
        /// 指定した行をコピー
        /// </summary>
        /// <param name="sy">元の行</param>
        /// <param name="dy">コピー行位置</param>
        public abstract void RowCopy(int sy, int dy);

        /// <summary>
        /// 指定した行を削除
        /// </summary>
        /// <param name="sy">削除位置</param>
        /// <param name="deleteCount">削除行数</param>
        public abstract void RowDelete(int sy, int deleteCount);

        /// <summary>
        /// 指定列コピー
        /// </summary>
        /// <param name="sx">元の列</param>
        /// <param name="dx">コピー先位置</param>
        public abstract void ColumnCopy(int sx, int dx);

        /// <summary>
        /// 指定列削除
        /// </summary>
        /// <param name="sx">削除位置</param>
        /// <param name="deleteCount">削除列数</param>
        public abstract void ColumnDelete(int sx, int deleteCount);

        /// <summary>
        ///  ブックを閉じる
        /// </summary>
        /// <param name="saveEdit">true:EXに対しての書込みを保存する、false:EXに対しての書込みを保存しない</param>
        public abstract void CloseBook(bool saveEdit);

        /// <summary>
        ///  ブックを閉じる
        /// </summary>
        /// <param name="saveEdit">true:EXに対しての書込みを保存する、false:EXに対しての書込みを保存しない</param>
        public abstract void CloseBook(bool saveEdit, string pdfPath, bool deleteExcel);

        /// <summary>
        /// Called from the finally block of Close, so it runs even when closing the book throws.
        /// </summary>
        protected abstract void DisposeCreator();
        #endregion

        /// <summary>
        /// The name is the request's ReportFileName plus the template extension; if that is empty,
        /// it is RequestId followed by ReportId. For example, RequestId "R01", ReportId "Sales" and
        /// template "a.xlsx" give "R01Sales.xlsx".
        /// </summary>
        private string GetOutputExcelFileName(string tempFileName)
        {
            FileInfo tempFileInfo = new FileInfo(tempFileName);
            string outputFileName;
            if (string.IsNullOrEmpty(CommonData.InputData.ReportFileName))
            {
                string reportId = CommonData.RepositoryData.ReportRepositoryList[0].Basical[0].ReportId;
                outputFileName
                    = CommonData.InputData.RequestId
                    + reportId
                    + tempFileInfo.Extension;

            }
            else
            {
                outputFileName
                    = CommonData.InputData.ReportFileName
                    + tempFileInfo.Extension;
            }

            // Rejects names with invalid file-name characters, any directory part, or the names
            // "." and "..", so the output cannot land outside the chosen output folder.
            if (string.IsNullOrEmpty(outputFileName)
                || outputFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0
                || Path.GetFileName(outputFileName) != outputFileName
                || outputFileName == "." || outputFileName == "..")
            {
                throw new ArgumentException("Output file name must not contain a directory part.");
            }

            return outputFileName;
        }

        /// <summary>
        /// Both paths are made absolute and compared by case-insensitive prefix. A separator is
        /// appended to the base first, so "C:\L" does not admit "C:\Lx\f". A path equal to the base
        /// itself fails, and the caller's path is returned unchanged, not its full form.
        /// </summary>
        private static string EnsureWithinDirectory(string baseDir, string path)
        {
            // An empty base directory stands for the current directory.
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(path);
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Path is outside of the expected directory.");
            }
            return path;
        }

        private void SetExcelCreateMode()
        {
            // When no mode is given, neither StreamMode nor TemporaryPath is assigned; only the
            // log line is written. A mode other than Memory or File assigns nothing.
            if (CommonData.InputData.ExcelCreateMode != null)
            {
                switch (CommonData.InputData.ExcelCreateMode.Value)
                {
                    case ExcelCreateMode.Memory:
                        this.StreamMode = StreamMode.Memory;
                        logger.Debug("ExcelCreateMode = Memory");
                        break;
                    case ExcelCreateMode.File:
                        this.StreamMode = StreamMode.File;
                        this.TemporaryPath = GenericList.Common.Configuration.SystemConfig.ServerLibConfig.TemporaryFileDir;
                        logger.DebugFormat("ExcelCreateMode = File TemporaryPath={0}", this.TemporaryPath);
                        break;
                }
            }
            else
            {
                logger.Debug("ExcelCreateMode = Memory");
            }
        }

        internal void SetExcelMergeCellAreaCheck()
        {
            // A value on the request overrides the server configuration value.
            if (CommonData.InputData.ExcelMergeCellAreaCheck != null)
            {
                this.MergeCellAreaCheckMode = CommonData.InputData.ExcelMergeCellAreaCheck.Value;
            }
            else
            {
                this.MergeCellAreaCheckMode = ServerLibConfig.EX.MergeCellAreaCheck;
            }
        }

        /// <summary>
        /// Returns the full template path and passes the chosen template file name out. That name
        /// later supplies the output file's extension.
        /// </summary>
        private string GetTempFilePath(out string tempFileName) {
            ReportRepository.ExcelBasicalRow excelBasicalRow = CommonData.RepositoryData.ReportRepositoryList[0].ExcelBasical[0];
            tempFileName = excelBasicalRow.TemplateFileName;
            // layoutDir keeps the default layout folder for the fallbacks below, even after
            // baseDir switches to the customer folder.
            string baseDir = Path.Combine(ProjectConfigManager.ProjectPath, PJPath.PROJECT_SERVER_LAYOUT);
            string layoutDir = baseDir;

            // お客様関連のテンプレートが存在するか
            if (!string.IsNullOrEmpty(CommonData.InputData.UserCustomizeKey)) {
                string customLayout = Path.Combine(ProjectConfigManager.ProjectPath, PJPath.PROJECT_SERVER_CUSTOM_LAYOUT);
                string reportId = CommonData.RepositoryData.ReportRepositoryList[0].Basical[0].ReportId;
                customLayout = Path.Combine(customLayout, reportId);
                // Throws if the customize key would leave the report's custom folder, for example
                // with "..".
                customLayout = EnsureWithinDirectory(customLayout, Path.Combine(customLayout, CommonData.InputData.UserCustomizeKey));
                string tempPath = Path.Combine(customLayout, tempFileName);
                FileInfo file = new FileInfo(tempPath);

                // Without per-language layouts, the customer folder is used only when it holds the
                // template or exactly one file with the same base name.
                if (!CommonData.InputData.UseEachLangExLayout)
                {
                    if (file.Exists)
                    {
                        baseDir = customLayout;
                    }
                    else
                    {
                        // ##付きの場合、ファイル名を取得する                       
                        string fileName = Path.GetFileNameWithoutExtension(tempFileName);
                        // When the exact template is absent, any single file with the same base
                        // name and another extension is taken. Directory.GetFiles returns a full
                        // path, and Path.Combine keeps it because it is rooted. Several matches
                        // are ambiguous and throw E92202. No match, or no customer folder at
                        // all, keeps the default layout folder.
                        string filter = String.Format("{0}.*", fileName);
                        string[] files = Directory.Exists(customLayout) ? Directory.GetFiles(customLayout, filter) : new string[0];

                        if (files.Length == 1)
                        {
                            baseDir = customLayout;
                            tempFileName = files[0];
                        }
                        else if (files.Length > 1)
                        {
                            throw new ReportingSystemException("E92202") {
                                RuntimeMode = RuntimeMode.Production
                            };
                        }
                    }
                }
                else
                {
                    // With per-language layouts, the customer folder is taken as is, and the
                    // existence checks further down fall back to the default folder.
                    baseDir = customLayout;
                }
            }

            if (CommonData.InputData.UseEachLangExLayout)
            {
                var fileInfo = new FileInfo(tempFileName);
                var fileNameWithoutExtension = fileInfo.Name.Replace(fileInfo.Extension, string.Empty);
                // Culture precedence is the request's ExLayoutCulture, then the runtime culture,
                // then the default culture.
                var culture = string.IsNullOrEmpty(CommonData.InputData.ExLayoutCulture) ?
                    string.IsNullOrEmpty(LbCultureInfo.RuntimeCulture) ? LbCultureInfo.DefaultCulture
                        : LbCultureInfo.RuntimeCulture : CommonData.InputData.ExLayoutCulture;

                // A customer folder without the template falls back to the default layout folder.
                if (string.IsNullOrEmpty(culture))
                {
                    return Path.Combine(File.Exists(Path.Combine(baseDir, tempFileName)) ? baseDir : layoutDir, tempFileName);
                }
                // For example, "Order.xls" with culture "en-US" becomes "Order_en-US.xls".
                var langFileName = String.Format("{0}_{1}{2}", fileNameWithoutExtension, culture, fileInfo.Extension);
                // The out name becomes the language name, so the output extension matches it
                // unless the fallback below restores the original.
                tempFileName = langFileName;

                // On Azure, the language file in the base folder is returned without a local
                // existence check. Open downloads the blob to that path before it tests whether
                // the file exists.
                if (AppSettingsUtil.IsAzurePlatfrom())
                {
                    return EnsureWithinDirectory(baseDir, Path.Combine(baseDir, langFileName));
                }

                var path = EnsureWithinDirectory(baseDir, Path.Combine(baseDir, langFileName));
                if (File.Exists(path))
                {
                    return path;
                }

                // The second candidate is a culture subfolder, as in
                // "<base>/ja-JP/Sales_ja-JP.xlsx". If neither candidate exists, the original
                // template name is restored so the output extension follows the file really
                // opened, in the base folder or else the default layout folder.
                var langDirPath = EnsureWithinDirectory(baseDir, Path.Combine(Path.Combine(baseDir, culture), langFileName));
                if (File.Exists(langDirPath))
                {
                    return langDirPath;
                }
                tempFileName = excelBasicalRow.TemplateFileName;
                return Path.Combine(File.Exists(Path.Combine(baseDir, tempFileName)) ? baseDir : layoutDir, tempFileName);
            }

            // Without per-language layouts, no existence check happens here; Open reports a
            // missing template as E50201.
            return Path.Combine(baseDir, tempFileName);
        }

        public override void Open()
        {
            string tempFileName;
            string tempFilePath = GetTempFilePath(out tempFileName);

            if (AppSettingsUtil.IsAzurePlatfrom())
            {
                // The template is fetched from blob storage to the resolved local path before the
                // existence check below.
                FileUtilWrapper.DownloadBlob(tempFilePath, GenericList.Common.Resources.Word.TemplateFile, true);
            }

            if (!File.Exists(tempFilePath))
            {
                var ex = new ReportingSystemException("E50201");
                ex.RuntimeMode = RuntimeMode.Production;
                ex.AddExParam(tempFilePath);
                throw ex;
            }

            // The output name is built from the out name, so a customer or language template
            // decides the output extension.
            string outputFileName = GetOutputExcelFileName(tempFileName);

            string newFilePath = null;

            // On Azure, a local-storage folder from the request is used when given. Otherwise,
            // with no request folder, the configured local-storage folder is used. Any other case
            // writes into the temporary directory.
            if (AppSettingsUtil.IsAzurePlatfrom())
            {
                if (CommonData.InputData.AzReportOutuptDir == null
                    && ServerLibAzureConfig.Common.ReportOutputDir.DirectoryType == AzureDirectoryType.LocalStorage
                    )
                {

                    newFilePath = PathUtilWrapper.GetLocalStoragePath(ServerLibAzureConfig.Common.ReportOutputDir.LocalStorageId
                        , ServerLibAzureConfig.Common.ReportOutputDir.RelativePath
                        , outputFileName);
                }
                else if (CommonData.InputData.AzReportOutuptDir != null
                    && CommonData.InputData.AzReportOutuptDir.AzureDirectoryType == AzureDirectoryType.LocalStorage)
                {
                    newFilePath = PathUtilWrapper.GetLocalStoragePath(CommonData.InputData.AzReportOutuptDir.LocalStorageId
                        , CommonData.InputData.AzReportOutuptDir.RelativePath
                        , outputFileName);
                }
                else
                {
                    // 出力先ディレクトリに書き込まれている可能性があるため
                    // TemporaryDir内に出力するように変更
                    newFilePath = Path.Combine(PathUtilWrapper.GetTemporaryDir(), outputFileName);
                }
            }
            else
            {
                // Off Azure, the request's output folder wins over the configured report output
                // folder.
                newFilePath = string.IsNullOrEmpty(CommonData.InputData.ReportOutuptDir) ?
                    Path.Combine(ServerLibConfig.Common.ReportOutputDir, outputFileName) :
                    Path.Combine(CommonData.InputData.ReportOutuptDir, outputFileName);
            }
            // An existing output file is never overwritten; E50001 carries the clashing path.
            if (File.Exists(newFilePath))
            {
                var ex = new ReportingSystemException("E50001", new[] { GenericList.Common.Resources.Word.Report });
                ex.RuntimeMode = RuntimeMode.Production;
                ex.AddExParam(newFilePath);
                throw ex;
            }

            // The create mode must be set before OpenBook so the engine opens the book with it.
            SetExcelCreateMode();

            logger.DebugFormat("Template file = {0}", tempFilePath);
            logger.DebugFormat("Output file = {0}", newFilePath);

            // The using block disposes the mutex on exit, including when E50216 is thrown.
            using (var mutex = new ExMutex())
            {
                int handle = OpenBook(newFilePath, tempFilePath);
                logger.DebugFormat("Open Book. handle=[{0}]", handle);
                if (handle < 0)
                {
                    var ex = new ReportingSystemException("E50216");
                    ex.RuntimeMode = RuntimeMode.Production;
                    ex.AddExParam(tempFilePath);
                    throw ex;
                }
            }
            // FilePath is set only after a successful open, and Close derives the PDF path from
            // it.
            this.FilePath = newFilePath;
        }

        /// <summary>
        /// ファイルクローズ
        /// </summary>
        /// <param name="editErrorOccurred">編集処理でエラーが発生したか</param>
        public override void Close(bool editErrorOccurred = false)
        {
            // The finally block disposes the creator and deletes images whether or not closing
            // succeeds.
            try
            {
                if (editErrorOccurred == false)
                {
                    // Template sheets are removed only after error-free editing. Each listed
                    // report ID must match exactly one repository, because SingleOrDefault throws
                    // on duplicates and a missing match leaves null.
                    foreach (var reportId in CommonData.ResultData.DeleteTempleteReportIdList)
                    {
                        var repository = CommonData.RepositoryData.ReportRepositoryList.SingleOrDefault(r => r.Basical[0].ReportId == reportId);
                        string templateSheet = repository.ExcelBasical[0].TemplateSheet;
                        var sheetNo = SheetNo2(templateSheet);
                        if (sheetNo > -1)
                        {
                            DeleteSheet(sheetNo, deleteCount: 1);
                        }
                    }

                    // XLS はここで計算させます。
                    this.FullCalcOnLoad = true;
                }

                // PDF output is requested when any print entry has the PDF division.
                if (CommonData.InputData.PrintInfoList.Exists(p => p.PrintDiv == PrintDiv.PDF))
                {
                    var info = new FileInfo(this.FilePath);
                    // For example, "C:\out\R01Sales.xlsx" becomes "C:\out\R01Sales.pdf".
                    this.FilePath2 = this.FilePath.Replace(info.Extension, ".pdf");

                    // The Excel file is kept beside the PDF only when an EX print entry is also
                    // requested.
                    bool deleteExcelFile = !CommonData.InputData.PrintInfoList.Exists(p => p.PrintDiv == PrintDiv.EX);

                    // After an editing error, the book is closed without saving edits, but the PDF
                    // path is still passed.
                    CloseBook(saveEdit: !editErrorOccurred, pdfPath: this.FilePath2, deleteExcel: deleteExcelFile);
                }
                else
                {
                    // Saving edits likewise depends only on whether editing failed.
                    CloseBook(saveEdit: !editErrorOccurred);
                } 
            }
            finally
            {
                // GCで解放できないXLS対応の為、ここでDispose
                DisposeCreator();

                // 一時画像ファイルを削除する
                foreach (var file in AzImageFileDict.Values)
                {
                    // Each image name is resolved against the temporary directory, matching how
                    // AzImageFileDict values are stored.
                    string path = Path.Combine(PathUtilWrapper.GetTemporaryDir(), file);
                    if (File.Exists(path))
                    {
                        FileUtil.Delete(path);
                    }
                }
            }
        }

        /// <summary>
        /// The handler has an event-style signature. It logs the sender, number and message, then
        /// always throws E99008 with the message as detail; the error number appears only in the
        /// log.
        /// </summary>
        protected void OccuredEcError(object sender, string errorNo, string errorMessage)
        {
            logger.Error(String.Format("OccuredEcError:{0} ErrorNo={1} ErrorMeaage={2}", sender.ToString(), errorNo, errorMessage));
            throw new ReportingSystemException("E99008") {
                RuntimeMode = RuntimeMode.Production,
                DetailErrorMessage = errorMessage
            };
        }
    }
}
