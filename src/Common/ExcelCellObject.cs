using System;
using System.Drawing;

namespace GenericList.Runtime.Reporting.Taltavio.Common {
    /// <summary>
    /// Excel のセルオブジェクト（抽象クラス）
    /// </summary>
    public abstract class ExcelCellObject {
        /// <summary>開始セル</summary>
        protected int sx, sy;

        /// <summary>終了セル</summary>
        protected int ex, ey;

        /// <summary>値</summary>
        public abstract object Value { get; set; }

        /// <summary>数式文字列（読み取り専用）</summary>
        public abstract string FormulaString { get; }

        /// <summary>改ページ（true 設定）</summary>
        public abstract bool Break { set; }

        /// <summary>数式</summary>
        public abstract string Func { set; }

        /// <summary>セル結合（true 設定）</summary>
        public abstract bool MergeCells { set; }

        /// <summary>列幅</summary>
        public abstract double ColWidth { set; }

        /// <summary>行の高さ</summary>
        public abstract double RowHeight { set; }

        /// <summary>
        /// コピペ用クリップボードにコピー
        /// </summary>
        public abstract void Copy();

        /// <summary>
        /// コピペ用クリップボードから貼り付け
        /// </summary>
        public abstract void Paste();

        /// <summary>
        /// セルクリア
        /// </summary>
        public abstract void Clear();

        /// <summary>
        /// 画像貼り付け
        /// </summary>
        /// <param name="image">System.Drawing.Image</param>
        public abstract void AddImage(Image image);

        /// <summary>
        /// 画像貼り付け
        /// </summary>
        /// <param name="image">System.Drawing.Image</param>
        /// <param name="width">画像を表示する幅</param>
        /// <param name="height">画像を表示する高さ</param>
        /// <param name="scaleMode">画像を width x height の矩形域にはめ込む際の伸縮処理</param>
        public abstract void AddImage(Image image, double width, double height, ScaleMode scaleMode);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sx">X節点</param>
        /// <param name="sy">Y節点</param>
        internal ExcelCellObject(int sx, int sy) {
            // The two-point constructor leaves ex and ey at 0, so subclasses built this way must
            // not treat ex, ey as a real end cell.
            this.sx = sx;
            this.sy = sy;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sx">始点X節点</param>
        /// <param name="sy">始点Y節点</param>
        /// <param name="ex">終点X節点</param>
        /// <param name="ey">終点Y節点</param>
        internal ExcelCellObject(int sx, int sy, int ex, int ey) {
            // Stores the start and end corners as given; nothing here orders them or checks that
            // the end is past the start.
            this.sx = sx;
            this.sy = sy;
            this.ex = ex;
            this.ey = ey;
        }
    }
}
