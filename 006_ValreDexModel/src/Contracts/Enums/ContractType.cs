/*
 * Four contract kinds numbered 1 to 4; value 0, the default, names no member.
 */
namespace ValreDex.Model.Contracts.Enums
{
    public enum ContractType
    {
        RenewableOptional = 1,
        RenewableRequired = 2,
        UndeterminedTime = 3,
        SAAS = 4
    }
}
