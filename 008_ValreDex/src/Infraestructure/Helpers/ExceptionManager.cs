/*
 * Turns an exception into text for the user. For a CustomException, the message is used as a
 * resource key into DownloaderResources, falling back to the raw message when no entry exists. Any
 * other exception gets the generic error text.
 */
using ValreDex.Application.Exceptions;
using ValreDex.Resources.DownloaderResources;

using System;
using System.Resources;

namespace ValreDex.Infraestructure.Helpers
{
    public class ExceptionManager
    {
        public static string GetErrorMessage(Exception ex)
        {
            string retorno;

            if (ex is CustomException)
            {
                var rManager = new ResourceManager(typeof(DownloaderResources));
                retorno = rManager.GetString(ex.Message);
                if (retorno == null) retorno = ex.Message;
            }
            else
                retorno = DownloaderResources.AnErrorHasOcurred;

            return retorno;
        }
    }
}
