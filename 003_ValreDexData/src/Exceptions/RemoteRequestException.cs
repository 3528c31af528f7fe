/*
 * Carries the HTTP status of a failed remote call plus optional detail text.
 */
using System;
using System.Net;

namespace ValreDex.Data.Exceptions
{
    public class RemoteRequestException : Exception
    {
        public HttpStatusCode HttpStatusCode { get; }
        public string MessageErro { get; }

        /// <summary>
        /// The message embeds the enum name, so NotFound yields "...Status code: NotFound";
        /// messageErro defaults to empty.
        /// </summary>
        public RemoteRequestException(HttpStatusCode httpStatusCode, string messageErro = "")
            : base($"Error to complete request. Status code: {httpStatusCode}")
        {
            HttpStatusCode = httpStatusCode;
            MessageErro = messageErro;
        }
    }
}
