/*
 * Twelve product types numbered 1 to 12; the default 0 is unnamed.
 */
namespace ValreDex.Model.Products.Enums
{
    public enum eProductType
    {
        Zentato4 = 1,
        Zentato5 = 2,
        Plugin = 3,
        ZentatoSW = 4,
        ZentatoExpress = 5,
        ZentatoHome = 6,
        Manager = 7,
        Other = 8,
        Library = 9,
        Industry = 10,
        Zentato6 = 11,
        MakerConfiguration = 12
    }
}
