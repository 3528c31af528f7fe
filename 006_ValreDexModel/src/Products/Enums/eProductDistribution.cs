/*
 * Product distributions numbered 1 to 24; 0, the default, matches none of them. The numbers are
 * explicit, so members can be reordered without changing values.
 */
namespace ValreDex.Model.Products.Enums
{
    public enum eProductDistribution
    {
        Studio = 1,
        Lite = 2,
        Premium = 3,
        Arch = 4,
        Plus = 5,
        Home = 6,
        Express = 7,
        Catalog = 8,
        Start = 9,
        Plugin = 10,
        Manager = 11,
        Trial = 12,
        Base = 13,
        Master = 14,
        Academic = 15,
        Planner = 16,
        NewExpress = 17,
        Design = 18,
        ERP = 19,
        SisModular = 20,
        Mooble = 21,
        Maker = 22,
        MakerConfiguration = 23,
        Overweighted = 24
    }
}
