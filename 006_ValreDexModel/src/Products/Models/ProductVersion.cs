/*
 * Read-only name, version string and year; the version stays text and is never parsed or compared
 * here.
 */
namespace ValreDex.Model.Products.Models
{
    public class ProductVersion
    {
        public string Name { get; }
        public string Version { get; }
        public int Year { get; }

        public ProductVersion(string name, string version, int year)
        {
            Name = name;
            Version = version;
            Year = year;
        }
    }
}
