/*
 * Runs the report code's Azure branches against the local storage emulator, addressed through the
 * "UseDevelopmentStorage=true" connection string. The first instance uploads a template workbook
 * and a PNG to a blob container shared by every test. Each constructor then writes the Azure
 * appSettings and points TemporaryFileDir and ReportOutputDir at per-test folders, and Dispose
 * undoes this, so tests that need another output or image folder overwrite the static config
 * inside the test. Each test opens an XlsxReportFileObject through Open, closes it, and checks
 * where the workbook was written and what it contains.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Azure.Storage.Blobs;
using GenericList.Common.Configuration;
using GenericList.Common.Configuration.Server.Azure;
using GenericList.Common.Consts.Enums;
using GenericList.Runtime.Listrante.Model;
using GenericList.Runtime.Listrante.Model.Input;
using GenericList.Runtime.Reporting.Taltavio.Edit;
using GenericList.Runtime.Reporting.Taltavio.Edit.ReportBuilder;
using NPOI.SS.UserModel;
using Xunit;

namespace Tests {
    /// <summary>
    /// The Azure branches against Azurite: appSettings are written into the test process's config
    /// file for each test and IsAzurePlatform is set back to false afterwards.
    /// </summary>
    [Collection("Settings")]
    public class AzureTests : IDisposable {
        /// <summary>
        /// This name is used twice in Settings: as the value of ProjectBlobConnectionKey, and as
        /// the key that holds the connection string. The code under test therefore finds the
        /// connection string through one level of indirection.
        /// </summary>
        private const string ConnectionKey = "AzureTestsBlob";
        /// <summary>
        /// Gives one container per test run. The GUID in "N" form is 32 lowercase hex digits, so
        /// the name is 40 lowercase letters, digits and hyphens, as blob container names require.
        /// </summary>
        private static readonly string Container = "t-azure-" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// Static, so the upload in the constructor happens only once per process, although xUnit
        /// builds a new instance for every test.
        /// </summary>
        private static bool uploaded;

        /// <summary>
        /// Every test instance gets its own empty folders, so files left by one test never satisfy
        /// another test's asserts.
        /// </summary>
        private readonly string project = TestFiles.NewDir(), temp = TestFiles.NewDir();
        private readonly string outStorage = TestFiles.NewDir(), inStorage = TestFiles.NewDir(), imageStorage = TestFiles.NewDir();
        /// <summary>
        /// Read before the constructor changes it, so Dispose can put it back.
        /// </summary>
        private readonly string savedTemp = SystemConfig.ServerLibConfig.TemporaryFileDir;

        public AzureTests() {
            if (!uploaded) {
                BlobContainerClient container = new BlobContainerClient("UseDevelopmentStorage=true", Container);
                container.CreateIfNotExists();
                string dir = TestFiles.NewDir();
                // The template sits under the blob path Layout/Sales.xlsx. Its first row holds
                // "FromBlob" in its third cell, which the first test reads back to prove the
                // output came from this blob. The true argument lets an existing blob be
                // overwritten.
                container.GetBlobClient("Layout/Sales.xlsx").Upload(TestFiles.Book(Path.Combine(dir, "Sales.xlsx"), "Sheet1",
                    new object[] { null, null, "FromBlob" }, new object[0], new object[0], new object[] { "odd" }, new object[] { "even" }), true);
                // Uploaded under the same name the image test later copies into the image
                // LocalStorage folder. The blob case can only pass through the download path,
                // because Open is then given the blob container.
                container.GetBlobClient("logo.png").Upload(Png(Path.Combine(dir, "logo.png")), true);
                uploaded = true;
            }
            // Settings last: a constructor that throws gets no Dispose.
            Settings(true);
            // Downloads and the fallback output location land in this per-test folder, so tests
            // can assert paths and an empty folder after Close.
            SystemConfig.ServerLibConfig.TemporaryFileDir = temp;
            // The default output target for every test is LocalStorage "AzOut", which Settings
            // maps to outStorage; the first test overrides it.
            ServerLibAzureConfig.Common.ReportOutputDir = new AzureDirectoryConfig { DirectoryType = AzureDirectoryType.LocalStorage, LocalStorageId = "AzOut" };
        }

        public void Dispose() {
            Settings(false);
            SystemConfig.ServerLibConfig.TemporaryFileDir = savedTemp;
            ServerLibAzureConfig.Common.ReportOutputDir = new AzureDirectoryConfig();
            // Reset as well, because the image test sets ImageDir and the constructor does not.
            ServerLibAzureConfig.Common.ImageDir = new AzureDirectoryConfig();
        }

        /// <summary>Writes the Azure settings (azure false: removes them and sets IsAzurePlatform=false) into the process's config file.</summary>
        private void Settings(bool azure) {
            // Opens the running test process's own config file for writing, so the appSettings the
            // code under test reads come from this file.
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap {
                ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile
            }, ConfigurationUserLevel.None);
            KeyValueConfigurationCollection settings = config.AppSettings.Settings;
            // Holds flat key/value pairs, read two at a time by the loop. The LocalStorage.* keys
            // map the storage ids used by the tests onto the per-test folders.
            string[] pairs = { "ProjectBlobConnectionKey", ConnectionKey, "ProjectBlobContainer", Container, ConnectionKey, "UseDevelopmentStorage=true",
                "LocalStorage.AzOut", outStorage, "LocalStorage.AzIn", inStorage, "LocalStorage.AzImg", imageStorage };
            for (int i = 0; i < pairs.Length; i += 2) {
                // Removes the key before adding it, so the key ends up holding only the new value.
                // When azure is false, removing is all that happens.
                settings.Remove(pairs[i]);
                if (azure) {
                    settings.Add(pairs[i], pairs[i + 1]);
                }
            }
            // Unlike the other keys, this one is always rewritten, with "false" when restoring,
            // rather than left absent.
            settings.Remove("IsAzurePlatform");
            settings.Add("IsAzurePlatform", azure ? "true" : "false");
            config.Save();
        }

        /// <summary>
        /// Draws a 4x4 image with one red pixel and returns the path, so the result can be handed
        /// straight to Upload.
        /// </summary>
        private static string Png(string path) {
            using (Bitmap bitmap = new Bitmap(4, 4)) {
                bitmap.SetPixel(1, 1, Color.Red);
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        /// <summary>As example/Program.cs: the creation config read, no local template, the file object opened.</summary>
        private BaseExcelReportFileObject Open(AzureStorageInfo output = null, AzureStorageInfo images = null) {
            CommonData data = new CommonData { RepositoryData = UserReportTests.Read(UserReportTests.CreateConfig(".xlsx")).RepoData };
            // The project folder is a new empty folder, so a template can only come from the blob
            // container named in the settings.
            ProjectConfigManager.ProjectPath = project;
            // The request id becomes the prefix of the output name, as in R01SALES.xlsx.
            data.InputData.RequestId = "R01";
            data.InputData.AzReportOutuptDir = output;
            data.InputData.AzImageDir = images;
            data.InputData.PrintInfoList.Add(new PrintInfo { PrintDiv = PrintDiv.EX });
            BaseExcelReportFileObject file = new XlsxReportFileObject { CommonData = data };
            file.Open();
            return file;
        }

        private static IWorkbook Load(string path) {
            using (FileStream stream = File.OpenRead(path)) {
                // The file stream is closed as soon as the workbook is built, so the output file
                // is not held open by the asserts.
                return WorkbookFactory.Create(stream);
            }
        }

        /// <summary>
        /// The output folder follows these cases. "config" uses LocalStorage AzOut with
        /// RelativePath conf, giving outStorage/conf. "input" uses the request's LocalStorage AzIn,
        /// which wins over config and drops RelativePath. "input blob" and "neither" (config of
        /// Blob type) have no local folder, so both fall back to the temp folder. In every case the
        /// template comes from the blob.
        /// </summary>
        [Theory]
        [InlineData("config")]
        [InlineData("input")]
        [InlineData("input blob")]
        [InlineData("neither")]
        public void OpenDownloadsTemplateAndPicksOutputFolder(string target) {
            ServerLibAzureConfig.Common.ReportOutputDir = new AzureDirectoryConfig {
                DirectoryType = target == "neither" ? AzureDirectoryType.Blob : AzureDirectoryType.LocalStorage,
                LocalStorageId = "AzOut", RelativePath = "conf"
            };
            AzureStorageInfo input = target == "input" ? new AzureStorageInfo { AzureDirectoryType = AzureDirectoryType.LocalStorage, LocalStorageId = "AzIn" }
                : target == "input blob" ? new AzureStorageInfo { AzureDirectoryType = AzureDirectoryType.Blob, BlobContainer = Container }
                : null;
            BaseExcelReportFileObject file = Open(input);
            file.Close(false);
            string expected = target == "config" ? Path.Combine(outStorage, "conf", "R01SALES.xlsx")
                : target == "input" ? Path.Combine(inStorage, "R01SALES.xlsx")
                : Path.Combine(temp, "R01SALES.xlsx");
            Assert.Equal(expected, file.FilePath);
            Assert.Equal("FromBlob", Load(expected).GetSheet("Sheet1").GetRow(0).GetCell(2).StringCellValue);
        }

        /// <summary>
        /// The image is looked up in three ways. "local" passes no image storage, so ImageDir's
        /// LocalStorage AzImg folder is used and no download is recorded. "blob" downloads from the
        /// container. "missing" names an image found in neither place, and the test asserts it adds
        /// no picture and does not throw.
        /// </summary>
        [Theory]
        [InlineData("local", 1)]
        [InlineData("blob", 2)]
        [InlineData("missing", 0)]
        public void PutImageFromLocalStorageOrBlobOnceOrSkipped(string source, int pictures) {
            Png(Path.Combine(imageStorage, "logo.png"));
            ServerLibAzureConfig.Common.ImageDir = new AzureDirectoryConfig { DirectoryType = AzureDirectoryType.LocalStorage, LocalStorageId = "AzImg" };
            AzureStorageInfo images = source == "local" ? null
                : new AzureStorageInfo { AzureDirectoryType = AzureDirectoryType.Blob, BlobConnectionKey = ConnectionKey, BlobContainer = Container };
            string name = source == "missing" ? "absent.png" : "logo.png";
            BaseExcelReportFileObject file = Open(null, images);
            ExcelReportBuilder b = new ExcelReportBuilder { CommonData = file.CommonData, FileObject = file, ReportId = "SALES" };
            b.Init();
            b.Context.IsFirstEvent = true;
            b.AddNewPage();
            b.PutImage("DETAILS", "NAME", name, true);
            if (source == "blob") {
                b.PutImage("DETAILS", "AMOUNT", name, false);
                // Two placements of the same name record one download. The dictionary maps the
                // image name to a file name inside the temp folder.
                Assert.Single(file.AzImageFileDict);
                Assert.True(File.Exists(Path.Combine(temp, file.AzImageFileDict[name])));
            } else {
                Assert.Empty(file.AzImageFileDict);
            }
            b.Terminate();
            file.Close(false);
            // Close removes the downloaded images from the temp folder. The output itself went to
            // outStorage through the constructor's ReportOutputDir.
            Assert.Empty(Directory.GetFiles(temp));
            // The blob case places the image twice, so the workbook holds two pictures.
            Assert.Equal(pictures, Load(file.FilePath).GetAllPictures().Count);
        }
    }
}
