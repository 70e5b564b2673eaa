using GenericList.Common.Log;
using GenericList.Common.Data;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Threading;

namespace GenericList.Runtime.Reporting.Taltavio.Edit.ReportBuilder
{
    /// <summary>
    /// EXCEL用のMutex
    /// </summary>
    public class ExMutex : BaseDisposable
    {
        /// <summary>
        /// Axel用Mutex名
        /// </summary>
        private const string _TALTAVIO_MUTEX_NAME = "__MUTEX_TALTAVIO_REPORTING_FRAMEWORK";
        /// <summary>
        /// ロガー内容
        /// </summary>
        protected ILogger logger = LoggerFactory.GetLogger(typeof(ExMutex).FullName, false);

        /// <summary>
        /// Mutex
        /// </summary>
        private Mutex mutex;

        /// <summary>
        /// コンストラクタ 
        /// </summary>
        public ExMutex()
            : this(_TALTAVIO_MUTEX_NAME)
        {

        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ExMutex(string name)
        {
            // Every user is granted full control so processes under different accounts can open
            // and wait on the same named mutex.
            bool globalMutexCreated;
            MutexSecurity mutexSecurity = new MutexSecurity();

            SecurityIdentifier securityIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            MutexAccessRule mutexAccessRule = new MutexAccessRule(securityIdentifier, MutexRights.FullControl, AccessControlType.Allow);
            mutexSecurity.AddAccessRule(mutexAccessRule);

            // The mutex is created unowned and the wait follows, so the constructor blocks until
            // no other holder of this name remains.
            mutex = new Mutex(false, name, out globalMutexCreated, mutexSecurity);
            // Ownership lasts until disposal; the ReleaseMutex call in UnManagedDispose must run
            // on the same thread that waited here. A mutex abandoned by a holder that ended
            // without releasing it is owned here all the same, so the wait goes on as usual.
            try
            {
                mutex.WaitOne();
            }
            catch (AbandonedMutexException)
            {
            }

            logger.Debug("Mutex Started.");
            logger.Debug(string.Format("Mutex name is [{0}].", name));
        }

        /// <summary>
        /// アンマネージ領域破棄
        /// </summary>
        protected override void UnManagedDispose()
        {
            base.UnManagedDispose();
            // The mutex is released before it is closed, since a closed handle can no longer
            // release ownership.
            mutex.ReleaseMutex();
            mutex.Close();
            mutex = null;

            logger.Debug("Mutex Released.");
        }
    }
}
