/*
 * Writes exception details to a Windows event log under a source named after the product. The
 * constructor makes sure the source exists, registering it under the given log if needed. It also
 * sets the log to a 2048 KB cap that overwrites old entries as needed, then keeps the opened
 * EventLog until Dispose. LogApplicationError reads a level from the local-machine registry on
 * every call to pick the entry type. DeleteLog removes the source and the log using the same
 * naming rule as the constructor.
 */
using System;
using System.Diagnostics;
using System.Management;
using Microsoft.Win32;
using System.Runtime.InteropServices;

using apsError;

namespace ixlaDor
{
    public class CLogApplicationError : ILogApplicationError, IDisposable
    {
        /// <summary>
        /// Created in the constructor and kept open until Dispose; LogApplicationError returns 1
        /// without writing when it is null.
        /// </summary>
        private EventLog m_objEventLog;

        public CLogApplicationError(string productName, string logName)
        {
            // A source named exactly like its log gets a leading underscore, e.g. product "App" in
            // log "App" becomes source "_App". DeleteLog repeats this rule so it targets the same
            // source.
            if (productName == logName)
            {
                productName = "_" + productName;
            }

            // A missing source is registered first so the EventLog below can write under it; the
            // size cap and overflow policy are set in both branches.
            if (!System.Diagnostics.EventLog.SourceExists(productName))
            {
                System.Diagnostics.EventLog.CreateEventSource(productName, logName);
                m_objEventLog = new EventLog(logName);
                m_objEventLog.Source = productName;
                m_objEventLog.MaximumKilobytes = 2048;
                m_objEventLog.ModifyOverflowPolicy(OverflowAction.OverwriteAsNeeded, 0);
            }
            else
            {
                m_objEventLog = new EventLog(logName);
                m_objEventLog.Source = productName;
                // For an existing source the settings are written only when they differ, so an
                // already configured log is left as it is.
                if (m_objEventLog.MaximumKilobytes != 2048)
                    m_objEventLog.MaximumKilobytes = 2048;
                if (m_objEventLog.OverflowAction != OverflowAction.OverwriteAsNeeded)
                    m_objEventLog.ModifyOverflowPolicy(OverflowAction.OverwriteAsNeeded, 0);
            }
        }

        /// <summary>
        /// 删除指定的EventLog与Source
        /// </summary>
        /// <param name="productName">Product Name</param>
        /// <param name="logName">EventLog Name</param>
        public static void DeleteLog(string productName, string logName)
        {
            if (productName == logName)
            {
                productName = "_" + productName;
            }

            // Each deletion is attempted only if the target exists, and its failure is swallowed,
            // so a failed source deletion does not stop the log deletion.
            if (System.Diagnostics.EventLog.SourceExists(productName))
            {
                try
                {
                    System.Diagnostics.EventLog.DeleteEventSource(productName);
                }
                catch
                {
                }
            }

            if (System.Diagnostics.EventLog.Exists(logName))
            {
                try
                {
                    System.Diagnostics.EventLog.Delete(logName);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Logs the application error.
        /// </summary>
        /// <param name="errorId">指定的错误ID.</param>
        /// <param name="exception">异常对象.</param>
        /// <returns></returns>
        public uint LogApplicationError(UInt32 errorId, Exception exception)
        {
            // 1 signals that nothing was logged; every other path returns 0.
            if (m_objEventLog == null || exception == null)
                return 1u;

            UInt32 logLevel;
            try
            {
                // The level is read again on each call, so a changed registry value takes effect
                // at once. A missing key leaves key null and GetValue throws, and a value that is
                // not a DWORD fails the int cast; both fall back to the error level.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Constant.STRREGPATHERRORLEVEL))
                {
                    object value = key.GetValue(Constant.STRERRORLOGLEVEL);
                    logLevel = (UInt32)(int)value;
                }
            }
            catch
            {
                logLevel = (UInt32)enumLogEventType.EVENTLOG_ERROR_TYPE;
            }
            
            try
            {
                EventLogEntryType eventType;
                // Levels with no matching case are written as warnings.
                switch (logLevel)
                {
                    case (UInt32)enumLogEventType.EVENTLOG_ERROR_TYPE:
                        eventType = EventLogEntryType.Error;
                        break;
                    case (UInt32)enumLogEventType.EVENTLOG_AUDIT_FAILURE:
                        eventType = EventLogEntryType.FailureAudit;
                        break;
                    case (UInt32)enumLogEventType.EVENTLOG_INFORMATION_TYPE:
                        eventType = EventLogEntryType.Information;
                        break;
                    case (UInt32)enumLogEventType.EVENTLOG_AUDIT_SUCCESS:
                        eventType = EventLogEntryType.SuccessAudit;
                        break;
                    case (UInt32)enumLogEventType.EVENTLOG_WARNING_TYPE:
                        eventType = EventLogEntryType.Warning;
                        break;
                    default:
                        eventType = EventLogEntryType.Warning;
                        break;
                }

                // The entry holds four lines: the error ID formatted through HRESULT, the
                // exception source, its message and the stack trace, which is empty for an
                // exception never thrown.
                string eventMessage = "Error ID:" + ((HRESULT)errorId).ToString() + "\r\n" +
                        "Exception Source:" + exception.Source + "\r\n" +
                        "Message:" + exception.Message + "\r\n" +
                        exception.StackTrace;                

                // errorId is also passed as the event ID. Any failure here is swallowed, so the
                // method still returns 0 when no entry was written.
                m_objEventLog.WriteEntry(eventMessage, eventType, (int)errorId);
            }
            catch
            {
            }

            return 0u;
        }
        
        #region IDisposable 成员

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the EventLog is released, and only on the Dispose path; the class has no finalizer.
        /// </summary>
        protected virtual void Dispose(bool IsDisposing)
        {
            if (IsDisposing)
            {
                m_objEventLog.Dispose();
            }
        }

        #endregion

    }

}
