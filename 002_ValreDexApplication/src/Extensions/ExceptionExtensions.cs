/*
 * Returns true only when the exception's inner exception is a WebException with a protocol error
 * and an HTTP 403 Forbidden response. A missing inner exception, or any other inner exception,
 * gives false.
 */
using System;
using System.Net;

namespace ValreDex.Application.Extensions
{
    internal static class ExceptionExtensions
    {
        public static bool IsSasExpiredException(this Exception exception)
        {
            if (exception.InnerException is WebException)
            {
                var webException = exception.InnerException as WebException;

                if (webException.Status == WebExceptionStatus.ProtocolError &&
                    (webException.Response as HttpWebResponse).StatusCode == HttpStatusCode.Forbidden)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
