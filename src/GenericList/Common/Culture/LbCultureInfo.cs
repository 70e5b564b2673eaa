namespace GenericList.Common.Culture {
    /// <summary>
    /// 帳票の言語（カルチャ名）の設定。呼び出し側のプログラムが設定する。
    /// 言語別レイアウトでは RuntimeCulture、空なら DefaultCulture のカルチャ名（"ja-JP" 等）でテンプレートを探す。
    /// </summary>
    public static class LbCultureInfo {

        /// <summary>既定のカルチャ名（既定: 空 = 言語なし）</summary>
        public static string DefaultCulture { get; set; } = string.Empty;

        /// <summary>実行時のカルチャ名（既定: 空 = DefaultCulture を使う）</summary>
        public static string RuntimeCulture { get; set; } = string.Empty;
    }
}
