/*
 * Validation failure codes with implicit values counting from 0, so DivergentCustomer is both 0
 * and the default. Members are numbered by position, so inserting or reordering any of them
 * changes the numbers of all that follow.
 */
namespace ValreDex.Model.Results.Enums
{
    public enum ValidationErrors
    {
        DivergentCustomer,
        InvalidComponent,
        InvalidComponentType,
        MissingAccountAddress,
        MissingAccount,
        MissingActiveContract,
        MissingComponent,
        MissingComponentType,
        MissingLicense,
        MissingLicenseProduct,
        MissingProductUseRight,
        MissingProgramPublication,
        MissingProgramPublicationId,
        MissingPublicationPackageItem,
        NotInternalUser,
        ParametersNotInformedCorrectly,
        DivergentClient,
        MissingClient,
        MissingClientContract,
        MissingContract,
        MissingProgramPuiblication,
        ParametersNotInformedCorrect
    }
}
