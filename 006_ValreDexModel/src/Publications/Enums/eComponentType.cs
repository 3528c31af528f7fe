/*
 * Component types numbered 1 to 10; 0, which the reply class yields for a missing type, has no
 * name.
 */
namespace ValreDex.Model.Publications.Enums
{
    public enum eComponentType
    {
        Program = 1,
        System = 2,
        Installer = 3,
        Plugin = 4,
        Library = 5,
        AuthRequiredLibrary = 6,
        InvisibleComponent = 7,
        Catalog = 8,
        Tool = 9,
        SystemCore = 10
    }
}
