/*
 * Logs unhandled exceptions after unwrapping their wrappers, and uses a flag to skip any exception
 * that arrives while another is being logged.
 */
using Mitator.OutlookClient.Common;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Mitator.OutlookClient.Core
{
    /// <summary>
    /// Catches the un-catched exceptions and handle it
    /// </summary>
    public static class ExceptionHandler
    {
        internal static bool AlreadyHandlingException { get; set; }

        internal static void HandleException(Exception exception)
        {
            if (AlreadyHandlingException)
            {
                return;
            }

            AlreadyHandlingException = true;
            try
            {
                var target = exception as TargetInvocationException;

                // For example, a TargetInvocationException that wraps an
                // InvalidOperationException, which in turn wraps an IOException, logs the
                // IOException: one wrapper is removed here and one more below.
                var exceptionToHandle = target != null ? target.InnerException : exception;

                var exc = exceptionToHandle.InnerException ?? exceptionToHandle;

                Logger.Write(exc, exc.Message);
            }
            finally
            {
                // Resetting in finally means a throwing Logger.Write does not suppress every later
                // exception.
                AlreadyHandlingException = false;
            }
        }
    }
}
