/*
 * Holds each country's name in its own language as public static fields that are not readonly, so
 * any code may reassign them.
 */
namespace PrivaLix
{
    public static class CoreCountry
    {
        public static string Country_Name_de = "Deutschland";
        public static string Country_Name_es = "España";
        public static string Country_Name_fr = "France";
        public static string Country_Name_nl = "Nederland";
        public static string Country_Name_pl = "Polska";
    }
}
