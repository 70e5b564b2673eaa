/*
 * Base for disposable types. Dispose marks the instance disposed and then calls the
 * UnManagedDispose hook, so the hook runs at most once. Derived classes override it to release
 * what they hold.
 */
using System;

namespace GenericList.Common.Data {
    /// <summary>
    /// 破棄処理を持つクラスの基底クラス
    /// </summary>
    public abstract class BaseDisposable : IDisposable {

        /// <summary>破棄済みか</summary>
        private bool disposed;

        /// <summary>
        /// 破棄する（2 回目以降の呼び出しは何もしない）
        /// </summary>
        public void Dispose() {
            if (disposed) {
                return;
            }
            // 解放処理が例外を投げても再実行しない
            disposed = true;
            UnManagedDispose();
        }

        /// <summary>
        /// アンマネージリソースの解放（派生クラスで解放対象を持つ場合にオーバーライドする）
        /// </summary>
        protected virtual void UnManagedDispose() {
            // 基底クラスは解放対象を持たない
        }
    }
}
