using System;
using System.Configuration;

namespace GenericList.Runtime.Listrante.Util {
    /// <summary>
    /// 呼び出し側プログラムの appSettings を読むユーティリティ
    /// </summary>
    public static class AppSettingsUtil {

        /// <summary>Azure上で動作するかを示す appSettings のキー（値: true/false）</summary>
        public const string KEY_IS_AZURE_PLATFORM = "IsAzurePlatform";

        /// <summary>
        /// Azure上で動作しているか
        /// </summary>
        /// <remarks>キーが無い場合はfalse。</remarks>
        /// <returns>Azure上の場合はtrue</returns>
        public static bool IsAzurePlatfrom() {
            return string.Equals(GetAppSetting(KEY_IS_AZURE_PLATFORM), bool.TrueString, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// appSettings の値を構成ファイルから読む（無い場合はnull）
        /// </summary>
        /// <remarks>
        /// 実行中に保存された変更も反映されるよう、呼び出しごとにアプリケーションの構成ファイルを読み直す
        /// （Mono では RefreshSection 後も ConfigurationManager.AppSettings が更新されないため）。
        /// </remarks>
        /// <param name="key">キー</param>
        /// <returns>値</returns>
        internal static string GetAppSetting(string key) {
            var map = new ExeConfigurationFileMap {
                ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile
            };
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            KeyValueConfigurationElement element = config.AppSettings.Settings[key];
            return element == null ? null : element.Value;
        }
    }
}
