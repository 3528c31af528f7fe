using ValreDex.Model.Products.Enums;
using ValreDex.Model.Products.Models;

namespace ValreDex.Application.Extensions
{
    internal static class ProductExtensions
    {
        public static bool IsIndustry(this LicenseProduct licenseProduct)
        {
            return licenseProduct?.ProductType == eProductType.Industry;
        }

        public static bool IsZentato6(this LicenseProduct linceseProduct)
        {
            return linceseProduct?.ProductType == eProductType.Zentato6;
        }

        /// <summary>
        /// Any non-Industry product, Zentato6 included, reports the "Zentato 5" volume.
        /// </summary>
        public static string Volume(this LicenseProduct licenseProduct)
        {
            if (licenseProduct.IsIndustry())
                return "Industry";
            else
                return "Zentato 5";
        }

        /// <summary>
        /// Industry is checked first, so a product is never treated as both Industry and Zentato6.
        /// </summary>
        public static string ChooseExecutable(this LicenseProduct licenseProduct)
        {
            if (licenseProduct.IsIndustry())
                return "Zentato.Production.exe";
            else if (licenseProduct.IsZentato6())
                return "ZentatoDesign.exe";
            else
                return "Zentato5.exe";
        }

        /// <summary>
        /// Industry products also count as Zentato 5 installations, since only Zentato6 is
        /// excluded.
        /// </summary>
        public static bool IsZentato5Installation(this LicenseProduct licenseProduct) =>
            licenseProduct.IsZentato6() == false;
    }
}
