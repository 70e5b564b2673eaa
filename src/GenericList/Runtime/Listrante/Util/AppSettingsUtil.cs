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
        /// <remarks>呼び出しごとに appSettings を読む。キーが無い場合はfalse。</remarks>
        /// <returns>Azure上の場合はtrue</returns>
        public static bool IsAzurePlatfrom() {
            string value = ConfigurationManager.AppSettings[KEY_IS_AZURE_PLATFORM];
            return string.Equals(value, bool.TrueString, StringComparison.OrdinalIgnoreCase);
        }
    }
}
