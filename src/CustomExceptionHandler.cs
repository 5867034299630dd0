/*
 * Logs exceptions through a CLogApplicationError and, on request, shows them in a CustomMessageBox
 * run on the application's dispatcher. A CCustomException is logged under its ErrorID and
 * displayed with resource text keyed by that ID's HRESULT name, filled in with its parameters. Any
 * other exception is logged as HRESULT.UNKNOWN and shows its own Message. Every failure inside
 * ProcessErrorMsg is swallowed, and Dispose, which the finalizer also calls, releases the logger.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Threading;
using System.Diagnostics.CodeAnalysis;

namespace ixlaDor
{
    public class CustomExceptionHandler : IDisposable
    {
        private ILogApplicationError logApplicationError;

        /// <summary>
        /// Matches CustomMessageBox.Show so it can be passed to Dispatcher.Invoke, which takes a
        /// delegate and its arguments.
        /// </summary>
        public delegate MessageBoxResult InvokeProxy(Window owner, string message, string title, MessageBoxButton buttons, MessageBoxImage image);

        public CustomExceptionHandler()
        {
            // The one name serves as both the product name and the log name here.
            logApplicationError = new CLogApplicationError(Constant.STREVENTRESOURCENAME, Constant.STREVENTRESOURCENAME);
        }

        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        ~CustomExceptionHandler()
        {
            Dispose();
        }

        public CustomExceptionHandler(string product, string logName)
        {
            logApplicationError = new CLogApplicationError(product, logName);
        }

        public void ProcessErrorMsg(Exception ex)
        {
            try
            {
                // Exceptions other than CCustomException are logged with ID UNKNOWN.
                UInt32 errorID = (UInt32)HRESULT.UNKNOWN;
                CCustomException cEx = ex as CCustomException;
                if (cEx != null)
                {
                    errorID = cEx.ErrorID;
                }
                logApplicationError.LogApplicationError(errorID, ex);
            }
            catch
            {
                //do nothing;
            }
        }

        public void ProcessErrorMsg(Exception ex, bool hasMessageBox, Window owner)
        {
            try
            {
            bool bFindErrorIDInResource = false;
            CCustomException cEx;
            UInt32 errorID = (UInt32)HRESULT.UNKNOWN;
            cEx = ex as CCustomException;
            if (cEx != null)
            {
                errorID = cEx.ErrorID;
                bFindErrorIDInResource = true;
            }

            logApplicationError.LogApplicationError(errorID, ex);

            if (hasMessageBox)
            {
                InvokeProxy handle = new InvokeProxy(CustomMessageBox.Show);

                string title = Utils.GetResourceString(Constant.MESSAGEBOX_TITLE);
                string message = string.Empty;
                if (bFindErrorIDInResource)
                {
                    //First try to get [Message] from Resource by errorid
                    message = Utils.GetResourceString(((HRESULT)errorID).ToString());
                    if (message == String.Empty)
                    {
                        //Resource has no errorid
                        //Get UNKNOWN message
                        message = Utils.GetResourceString(HRESULT.UNKNOWN.ToString());
                    }
                    else
                    {
                        // A default-built exception has five null parameters, which format as
                        // empty text; a placeholder such as {5} beyond the array throws
                        // FormatException and falls back to the UNKNOWN text.
                        if (cEx.exParameter.Length > 0)
                        {
                            //Get message and insert parameter value
                            try
                            {
                                // The string[] is taken as the params object[], so "{0} missing"
                                // with {"a.txt"} becomes "a.txt missing".
                                message = String.Format(CultureInfo.InvariantCulture, message, cEx.exParameter);
                            }
                            catch
                            {
                                message = Utils.GetResourceString(HRESULT.UNKNOWN.ToString());
                            }
                        }
                    }
                }
                else
                {
                    message = ex.Message;
                }

                // Invoke is synchronous, so the caller waits until the box is closed.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, handle, owner, message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            }
            catch
            {
                //do nothing;
            }
        }


        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize stops the finalizer from running Dispose a second time after an
            // explicit call.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool IsDisposing)
        {
            if (IsDisposing)
            {
                logApplicationError.Dispose();
            }
        }
    }
}
