namespace GenericList.Runtime.Listrante.Model.Input {
    /// <summary>
    /// Excel帳票のPDF出力情報（null の項目は既定値のまま）
    /// </summary>
    public class ExPdfInfo {

        /// <summary>タイトル（null の場合はレポートID）</summary>
        public string Title { get; set; }

        /// <summary>作成者</summary>
        public string Author { get; set; }

        /// <summary>サブタイトル</summary>
        public string Subject { get; set; }

        /// <summary>アプリケーション</summary>
        public string Application { get; set; }

        /// <summary>PDF変換（null の場合は製品名とバージョン）</summary>
        public string Producer { get; set; }

        /// <summary>印刷範囲を適用するか</summary>
        public bool? ApplyPrintArea { get; set; }

        /// <summary>フォントを埋め込むか</summary>
        public bool? EmbedFonts { get; set; }

        /// <summary>権限パスワード</summary>
        public string OwnerPassword { get; set; }

        /// <summary>ユーザーパスワード</summary>
        public string UserPassword { get; set; }

        /// <summary>画像品質</summary>
        public int? Quality { get; set; }

        /// <summary>許可する操作</summary>
        public int? Permit { get; set; }

        /// <summary>暗号化方式</summary>
        public int? EncryptionType { get; set; }
    }
}
