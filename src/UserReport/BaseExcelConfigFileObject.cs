/*
 * Abstract base for configuration files kept in an Excel workbook. Subclasses supply the workbook
 * operations: opening, sheets, cells, rows and closing. This class drives the report lifecycle on
 * top of them. New and Open each open a book and record whether Close should save it, so one of
 * them must run before Close. Close closes the book with that setting and then disposes the
 * creator, and backend errors are logged and rethrown as a runtime reporting exception.
 */
using System.IO;
using GenericList.Common.Configuration;
using GenericList.Common.Consts;
using GenericList.Common.Consts.Enums;
using GenericList.Common.Log;
using GenericList.Runtime.Listrante.Exceptions;
using GenericList.Runtime.Listrante.Model.Input;
using GenericList.Runtime.Listrante.UserReport;
using GenericList.Runtime.Reporting.Taltavio.Common;

namespace GenericList.Runtime.Reporting.Taltavio.UserReport
{
    /// <summary>
    /// エクセルデータの設定ファイル基底クラス
    /// </summary>
    public abstract class BaseExcelConfigFileObject : BaseConfigFileObject
    {
        /// <summary>
        /// Protected so that subclasses log through the same logger, which is named after this base
        /// type rather than the concrete subclass.
        /// </summary>
        protected ILogger logger = LoggerFactory.GetLogger(typeof(BaseExcelConfigFileObject).FullName, false);

        /// <summary>
        /// 保存するか
        /// </summary>
        private bool saveFlag;

        #region 初期化

        /// <summary>
        /// The base constructor calls this, so it runs before any subclass constructor body;
        /// overrides must not depend on state that those bodies set.
        /// </summary>
        protected abstract void Init();

        /// <summary>
        /// ストリームモードの指定
        /// </summary>
        public abstract StreamMode StreamMode { set; }

        /// <summary>
        /// 一時ファイルの指定
        /// </summary>
        public abstract string TemporaryPath { set; get; }

        /// <summary>
        /// 書込み対象シート名
        /// </summary>
        public abstract string SheetName { set; get; }

        /// <summary>
        /// シート数を返す
        /// </summary>
        public abstract int SheetCount { get; }

        /// <summary>
        /// 書込み対象シートのシート番号
        /// </summary>
        public abstract int SheetNo { set; }

        /// <summary>
        /// 書込み対象シートのシート番号
        /// </summary>
        public abstract int ActiveSheet { set; get; }

        /// <summary>
        /// サポートされている列数を取得する
        /// </summary>
        public abstract int SupportedMaxColumnCount { get; }

        /// <summary>
        /// 最終エリアを取得する
        /// </summary>
        public abstract System.Drawing.Point MaxArea { get; }

        /// <summary>
        /// Sheetを追加する
        /// </summary>
        /// <returns>シート番号</returns>
        public abstract int AddNewSheet();

        /// <summary>
        /// 新規エクセルブックを作る
        /// </summary>
        /// <param name="outputPath">New以外の方法でファイルを開きたい場合、ここにパスが必要</param>
        /// <returns>Input userrepor id</returns>
        public abstract int NewBook(string outputPath);

        /// <summary>
        /// 指定したエクセルブックを開く
        /// </summary>
        /// <returns>Input user report id</returns>
        public abstract int OpenBook(string outputPath, string tempPath);

        /// <summary>
        /// シート名からシート番号へ変換
        /// </summary>
        public abstract int SheetNo2(string sheetName);

        /// <summary>
        /// シートコピー
        /// </summary>
        /// <param name="sheetNo">元シート番号</param>
        /// <param name="insertPosition">挿入位置</param>
        /// <param name="sheetName">複製後のシート名</param>
        public abstract void CopySheet(int sheetNo, int insertPosition, string sheetName);

        /// <summary>
        /// シート削除
        /// </summary>
        /// <param name="sheetNo">元シート番号</param>
        /// <param name="deleteCount">削除数</param>
        public abstract void DeleteSheet(int sheetNo, int deleteCount);

        #endregion

        #region セル

        /// <summary>
        /// Excel表の位置オブジェクトを取得
        /// </summary>
        /// <param name="sx">列</param>
        /// <param name="sy">行</param>
        /// <returns>ExcelCellObject</returns>
        public abstract ExcelCellObject Pos(int sx, int sy);

        /// <summary>
        /// Excel表の位置オブジェクトを取得
        /// </summary>
        /// <param name="sx">列始点位置</param>
        /// <param name="sy">行始点位置</param>
        /// <param name="ex">列終端位置</param>
        /// <param name="ey">行終端位置</param>
        /// <returns>ExcelCellObject</returns>
        public abstract ExcelCellObject Pos(int sx, int sy, int ex, int ey);


        #endregion

        #region 行操作

        /// <summary>
        /// 行をコピーする。
        /// </summary>
        public abstract void RowCopy(int sy);

        /// <summary>
        /// 行を挿入する。
        /// </summary>
        public abstract void RowInsert(int sy);

        /// <summary>
        /// 行を挿入する。
        /// </summary>
        public abstract void RowInsert(int sy, int rowCount);

        /// <summary>
        /// 行を貼り付ける
        /// </summary>
        public abstract void RowPaste(int dy);

        /// <summary>
        /// 行を削除する
        /// </summary>
        public abstract void RowDelete(int sy);

        /// <summary>
        /// 行区間を削除する
        /// </summary>
        public abstract void RowDelete(int sy, int rowCount);

        #endregion

        #region "対象エクセルブック"
        /// <summary>
        /// 指定したエクセルブックを閉める   ※メインではClose()を使ってください。
        /// </summary>
        public abstract void CloseBook(bool saveEdit);

        #endregion

        #region "今回作ったReportのオーバーライド処理"
        public BaseExcelConfigFileObject()
        {
            // Every subclass is initialised through Init here before any lifecycle method can be
            // called.
            Init();
        }

        
        /// <summary>
        /// Creates a new config workbook from the shared template, and marks it to be saved when
        /// Close runs.
        /// </summary>
        public override void New()
        {
            // 生成するのでセーブする
            saveFlag = true;

            // The output name comes from the report id alone, so a ReportId of 42 gives
            // "42_Config.xlsx" inside OutputDir, and each report has one config file per output
            // directory.
            string fileName = string.Format("{0}_Config.xlsx", this.UserReportInfo.ReportId);

            string outputPath = Path.Combine(
                    this.UserReportInfo.OutputDir,
                    fileName);
            // The template folder is resolved under the project path, so New depends on
            // ProjectConfigManager.ProjectPath being set.
            string serverPath = Path.Combine(
                    ProjectConfigManager.ProjectPath,
                    PJPath.PROJECT_SERVER_USER_REPORT_TEMPLATE);

            string templatePath = Path.Combine(serverPath, PJPath.USER_CUSTOMIZE_CONFIG_TEMPLATE_FILE);
            // The template is passed as the second argument and the new output path as the first;
            // the returned id is discarded.
            this.OpenBook(outputPath, templatePath);
        }

        /// <summary>
        /// Opens an existing uploaded config workbook for reading only, since saveFlag is cleared
        /// so Close does not save edits.
        /// </summary>
        public override void Open()
        {
            // 既存のものを開くので保存しない

            this.saveFlag = false;
            // The source file is the uploaded template registered under the CONFIG key of the
            // report info.
            string configFilePath = GetConfigFilePath();

            // テンプレートの準備、原本を一時パスにコピー
            string tempPath = Path.Combine(Path.GetTempPath(), Path.GetTempFileName());

            // Unlike New, the first argument here is a fresh temporary path and the uploaded
            // config file is the second argument.
            this.OpenBook(tempPath, configFilePath);
        }

        /// <summary>
        /// Whether the book is saved depends only on whether New or Open last set saveFlag.
        /// </summary>
        public override void Close(bool editErrorOccurred = false)
        {
            try
            {
                // Saving happens inside CloseBook, so a failure there surfaces to the caller after
                // cleanup has run.
                this.CloseBook(this.saveFlag);
            }
            finally
            {
                // The finally block makes DisposeCreator run even when CloseBook throws, so the
                // creator is released in both cases.
                this.DisposeCreator();
            }
        }

        /// <summary>
        /// 設定ファイルのパス取得
        /// </summary>
        private string GetConfigFilePath()
        {
            // The lookup uses the CONFIG constant from UserReportInfo as its key.
            return this.UserReportInfo.UploadTemplatePath[UserReportInfo.CONFIG];
        }

        #endregion

        #region "バックエンド側"

        /// <summary>
        /// Never returns normally: it logs the sender, error number and message, then always
        /// throws.
        /// </summary>
        protected void OccuredEcError(object sender, string errorNo, string errorMessage)
        {
            // Throwing error code E99008 marked as RuntimeError classifies backend output failures
            // as runtime errors, and the original message is kept in DetailErrorMessage.
            this.logger.Error(string.Format("OccuredEcError:{0} ErrorNo={1} ErrorMeaage={2}", sender.ToString(), errorNo, errorMessage));
            // エラーは出力系のエラーなので、Runtime由来のエラーにする
            throw new ReportingSystemException("E99008")
            { RuntimeMode = RuntimeMode.RuntimeError, DetailErrorMessage = errorMessage };
        }

        /// <summary>
        /// Called by Close only after CloseBook has been attempted, so implementations must
        /// tolerate a book that failed to close.
        /// </summary>
        protected abstract void DisposeCreator();
        #endregion
      }
}
