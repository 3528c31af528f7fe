/*
 * Asks the publications repository to authenticate a downloader for an account and product, then
 * rewrites the message of the returned OperationResult into localized PublicationResources text.
 * Status codes are checked first. A non-empty message that remains is read as a ValidationErrors
 * name, and the result is forced to a failed 400. The same response object is changed in place and
 * returned.
 */
using System;
using System.Threading.Tasks;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Application.Exceptions.Errors;
using ValreDex.Application.Exceptions;
using ValreDex.Application.Resources;
using ValreDex.Data.Abstractions.Repositories;
using ValreDex.Model.Results.Enums;
using ValreDex.Model.Results.Models;

namespace ValreDex.Application.Services
{
    internal sealed class ValidationService : IValidationService
    {
        private readonly IPublicationsRepository _publicationsRepository;

        public ValidationService(IPublicationsRepository publicationsRepository)
        {
            _publicationsRepository = publicationsRepository;
        }

        public async Task<OperationResult> ValidateDownloaderAuthentication(int accountId, int productId)
        {
            if (productId <= 0) throw new CustomException<ProductsErrors>(ProductsErrors.InvalidProductId, new Exception());

            if (accountId <= 0) throw new CustomException<AccountsErrors>(AccountsErrors.InvalidAccountId, new Exception());

            try
            {
                var response = await _publicationsRepository.PostDownloaderAuthenticateAsync(accountId, productId);

                return ValidateResponse(response);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region private

        private OperationResult ValidateResponse(OperationResult response)
        {
            // Status checks take precedence over any message the service sent, so a 500 that
            // carries an error name still shows UnexpectedError.
            if (response.StatusCode == 500)
            {
                response.StatusMessage = PublicationResources.UnexpectedError;
                return response;
            }
            if (response.StatusCode == 412 || response.StatusCode == 404)
            {
                response.StatusMessage = PublicationResources.CouldNotConnectWithService;
                return response;
            }
            if (response.StatusCode == 401 || response.StatusCode == 403)
            {
                response.StatusMessage = PublicationResources.Unauthorized;
                return response;
            }
            // With no message, the response passes through: a 200 keeps its empty message, and any
            // other code gets UnexpectedError. Success is left as the service set it.
            if (string.IsNullOrEmpty(response.StatusMessage))
            {
                if (response.StatusCode != 200)
                    response.StatusMessage = PublicationResources.UnexpectedError;

                return response;
            }

            // A non-empty message on a status not listed above is turned into a failure. For
            // example, 200 with "MissingContract" becomes Success false, StatusCode 400 and the
            // MissingActiveContract text.
            response.Success = false;
            response.StatusCode = 400;
            response.StatusMessage = GetErrorMessage(response.StatusMessage);

            return response;
        }

        private string GetErrorMessage(string error)
        {
            // TryParse here is case-sensitive and also accepts numeric strings. Names outside the
            // enum, and numbers that parse but match no case, fall through to UnexpectedError.
            if (Enum.TryParse(error, out ValidationErrors appError))
            {
                switch (appError)
                {
                    case ValidationErrors.DivergentClient:
                        return PublicationResources.DivergentCustomer;
                    case ValidationErrors.InvalidComponent:
                        return PublicationResources.InvalidComponent;
                    case ValidationErrors.InvalidComponentType:
                        return PublicationResources.InvalidComponentType;
                    case ValidationErrors.MissingAccountAddress:
                        return PublicationResources.MissingAccountAddress;
                    case ValidationErrors.MissingClient:
                        return PublicationResources.MissingAccount;
                    case ValidationErrors.MissingClientContract:
                    // Both contract codes share the MissingActiveContract message.
                    case ValidationErrors.MissingContract:
                        return PublicationResources.MissingActiveContract;
                    case ValidationErrors.MissingComponent:
                        return PublicationResources.MissingComponent;
                    case ValidationErrors.MissingComponentType:
                        return PublicationResources.MissingComponentType;
                    case ValidationErrors.MissingLicenseProduct:
                        return PublicationResources.MissingLicenseProduct;
                    case ValidationErrors.MissingProductUseRight:
                        return PublicationResources.MissingProductUseRight;
                    // Both enum names map to the same MissingProgramPublication text.
                    case ValidationErrors.MissingProgramPuiblication:
                    case ValidationErrors.MissingProgramPublication:
                        return PublicationResources.MissingProgramPublication;
                    case ValidationErrors.MissingPublicationPackageItem:
                        return PublicationResources.MissingPublicationPackageItem;
                    case ValidationErrors.NotInternalUser:
                        return PublicationResources.NotInternalUser;
                    case ValidationErrors.ParametersNotInformedCorrect:
                        return PublicationResources.ParametersNotInformedCorrectly;
                }
            }

            return PublicationResources.UnexpectedError;
        }

        #endregion
    }
}
