/*
 * Keeps the native display names of languages in public static string fields named with the prefix
 * Lang_Name_ plus a code, and a dictionary of European Union languages built from those fields.
 * The checking methods ask the project's resource manager and Translator's global resource manager
 * for a resource set per culture and log each code that has none. Two of them also gather those
 * codes into one alert dialog. Three methods find the codes by reflecting over the public static
 * string fields and cutting the prefix off each field name. Language_Missing walks
 * CoreConfig.Language_Possible instead, so a new field only takes part in the reflection checks if
 * its name keeps that prefix.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;

namespace PrivaLix
{
    public static class CoreLanguage
    {
        /// <summary>
        /// The reflection methods below read each field name, after its ten-character Lang_Name_
        /// prefix, as a culture name. Renaming a field changes the culture they test, and a name
        /// that is not a valid culture makes the CultureInfo constructor throw.
        /// </summary>
        public static string Lang_Name_af = "Afrikaans";
        public static string Lang_Name_am = "አማርኛ";
        public static string Lang_Name_ar = "العربية";
        public static string Lang_Name_az = "azərbaycan dili";
        public static string Lang_Name_be = "беларуская мова";
        public static string Lang_Name_bg = "български език";
        public static string Lang_Name_bn = "বাংলা";
        public static string Lang_Name_bs = "bosanski jezik";
        public static string Lang_Name_ca = "català";
        public static string Lang_Name_cs = "čeština";
        public static string Lang_Name_da = "dansk";
        public static string Lang_Name_de = "Deutsch";
        public static string Lang_Name_el = "ελληνικά";
        public static string Lang_Name_en = "English";
        public static string Lang_Name_es = "Español";
        public static string Lang_Name_et = "eesti";
        public static string Lang_Name_eu = "euskara";
        public static string Lang_Name_fi = "suomi";
        public static string Lang_Name_fr = "français";
        public static string Lang_Name_ga = "Gaeilge";
        public static string Lang_Name_gd = "Gàidhlig";
        public static string Lang_Name_gl = "Galego";
        public static string Lang_Name_gu = "ગુજરાતી";
        public static string Lang_Name_ha = "هَوُسَ";
        public static string Lang_Name_he = "עברית";
        public static string Lang_Name_hi = "हिन्दी, हिंदी";
        public static string Lang_Name_hr = "hrvatski jezik";
        public static string Lang_Name_hu = "magyar";
        public static string Lang_Name_hy = "Հայերեն";
        public static string Lang_Name_id = "Bahasa Indonesia";
        public static string Lang_Name_is = "Íslenska";
        public static string Lang_Name_it = "Italiano";
        public static string Lang_Name_ja = "日本語";
        public static string Lang_Name_ka = "ქართული";
        public static string Lang_Name_kk = "қазақ тілі";
        public static string Lang_Name_km = "ខ្មែរ, ខេមរភាសា";
        public static string Lang_Name_kn = "ಕನ್ನಡ";
        public static string Lang_Name_ko = "한국어";
        public static string Lang_Name_ky = "Кыргызча";
        public static string Lang_Name_lo = "ພາສາລາວ";
        public static string Lang_Name_lt = "lietuvių kalba";
        public static string Lang_Name_lv = "latviešu valoda";
        public static string Lang_Name_mk = "македонски јазик";
        public static string Lang_Name_ml = "മലയാളം";
        public static string Lang_Name_mn = "Монгол хэл";
        public static string Lang_Name_mr = "मराठी";
        public static string Lang_Name_ms = "Bahasa Melayu";
        public static string Lang_Name_mt = "Malti";
        public static string Lang_Name_my = "ဗမာစာ";
        public static string Lang_Name_ne = "नेपाली";
        public static string Lang_Name_nl = "Nederlands";
        public static string Lang_Name_no = "Norsk";
        public static string Lang_Name_pa = "ਪੰਜਾਬੀ";
        public static string Lang_Name_pl = "język polski";
        public static string Lang_Name_pt = "Português";
        public static string Lang_Name_ro = "Română";
        public static string Lang_Name_ru = "русский";
        public static string Lang_Name_si = "සිංහල";
        public static string Lang_Name_sk = "slovenčina";
        public static string Lang_Name_sl = "slovenski jezik";
        public static string Lang_Name_sq = "Shqip";
        public static string Lang_Name_sr = "српски језик";
        public static string Lang_Name_sv = "Svenska";
        public static string Lang_Name_sw = "Kiswahili";
        public static string Lang_Name_ta = "தமிழ்";
        public static string Lang_Name_te = "తెలుగు";
        public static string Lang_Name_th = "ไทย";
        public static string Lang_Name_tr = "Türkçe";
        public static string Lang_Name_uk = "Українська";
        public static string Lang_Name_ur = "اردو";
        public static string Lang_Name_vi = "Tiếng Việt";
        public static string Lang_Name_zh = "中文";
        public static string Lang_Name_zu = "isiZulu";

         /// <summary>
         /// Keys are culture codes and values are the display names from the fields above. Static
         /// initializers run in textual order, so those fields are already set when this one runs.
         /// Being a Dictionary rather than a string, it is skipped by the reflection loops.
         /// </summary>
         public static Dictionary<string,string> Language_Possible_EU = new Dictionary<string, string>()
         {
            {"bg", CoreLanguage.Lang_Name_bg}
            ,{"es", CoreLanguage.Lang_Name_es}
            ,{"cs", CoreLanguage.Lang_Name_cs}
            ,{"da", CoreLanguage.Lang_Name_da}
            ,{"de", CoreLanguage.Lang_Name_de}
            ,{"et", CoreLanguage.Lang_Name_et}
            ,{"el", CoreLanguage.Lang_Name_el}
            ,{"en", CoreLanguage.Lang_Name_en}
            ,{"fr", CoreLanguage.Lang_Name_fr}
            ,{"ga", CoreLanguage.Lang_Name_ga}
            ,{"hr", CoreLanguage.Lang_Name_hr}
            ,{"it", CoreLanguage.Lang_Name_it}
            ,{"lv", CoreLanguage.Lang_Name_lv}
            ,{"lt", CoreLanguage.Lang_Name_lt}
            ,{"hu", CoreLanguage.Lang_Name_hu}
            ,{"mt", CoreLanguage.Lang_Name_mt}
            ,{"nl", CoreLanguage.Lang_Name_nl}
            ,{"pl", CoreLanguage.Lang_Name_pl}
            ,{"pt", CoreLanguage.Lang_Name_pt}
            ,{"ro", CoreLanguage.Lang_Name_ro}
            ,{"sk", CoreLanguage.Lang_Name_sk}
            ,{"sl", CoreLanguage.Lang_Name_sl}
            ,{"fi", CoreLanguage.Lang_Name_fi}
            ,{"sv", CoreLanguage.Lang_Name_sv},
         };


       /// <summary>
       /// Runs two checks for every code in CoreConfig.Language_Possible: one against the project
       /// resources and one against Translator's global resources. A single code can therefore be
       /// reported and counted twice; for example, if fr has neither, the list gets "Project fr0"
       /// and "Core fr1" and the dialog reports 2.
       /// </summary>
       internal static void Language_Missing()
        {
            bool Missing = false;
            int Count_Missing = 0;
            string Missing_String = "";
            foreach (var lang in CoreConfig.Language_Possible)
            {
                var lcode = lang.Key;
                // With createIfNotExists true and tryParents false, the lookup loads a set for
                // exactly this culture and does not fall back to a parent or neutral culture, so
                // null means this culture has no resources of its own.
                var rs = CoreConfig.ResourceManagerProject.Value.GetResourceSet(new CultureInfo(lcode), true, false);
                // de and en are never reported as missing, whatever the lookup returns.
                if (rs == null && lcode != "de" && lcode != "en")
                {
                    // The running count is appended before it is incremented, so entries are
                    // numbered from zero and written directly after the code with no separator.
                    Missing_String = Missing_String + "Project " + lcode + Count_Missing + System.Environment.NewLine;
                    CoreLog.debug("Language " + lcode + " can be added to main project",false);
                    Count_Missing = Count_Missing + 1;
                    Missing = true;
                }
                var finfo = Translator.RESMRGlobal.Value.GetResourceSet(new CultureInfo(lcode), true, false);
                if (finfo == null && lcode != "de" && lcode != "en")
                {
                    Missing_String = Missing_String + "Core " + lcode + Count_Missing + System.Environment.NewLine;
                    CoreLog.debug("Language " + lcode + " can be added to core project", false);
                    Count_Missing = Count_Missing + 1;
                    Missing = true;
                }
            }
            // When no lookup failed, no dialog is shown.
            if (Missing)
            {
                CoreAlert.Dialog("Some Language are missing " + Count_Missing + System.Environment.NewLine + Missing_String);
            }
        }

        /// <summary>
        /// Checks every culture named by this class's string fields against the project resources
        /// only, unlike Language_Missing, which uses the configured list. It shows one dialog
        /// listing the cultures without a resource set.
        /// </summary>
        private static void Get_All_Language_All_Missing()
        {
            BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.Static;
            bool Missing = false;
            int Count_Missing = 0;
            string Missing_String = "";
            // GetFields with Public and Static returns the Lang_Name_ fields and
            // Language_Possible_EU; the type test below keeps only the strings.
            foreach (FieldInfo finfo in typeof(CoreLanguage).GetFields(bindingFlags))
            {
                if (finfo.FieldType == typeof(string))
                {
                    // Substring(10) drops the Lang_Name_ prefix, so Lang_Name_af yields af.
                    var cname = finfo.Name.Substring(10);
                    var rs = CoreConfig.ResourceManagerProject.Value.GetResourceSet(new CultureInfo(cname), true, false);
                    if (rs == null && cname != "de" && cname != "en")
                    {
                        // Entries here carry no Project or Core label, only the code followed by
                        // its zero-based count.
                        Missing_String = Missing_String + cname + Count_Missing + System.Environment.NewLine;
                        CoreLog.debug("Language " + cname + " can be added to main project", false);
                        Count_Missing = Count_Missing + 1;
                        Missing = true;
                    }
                }
            }
            if (Missing)
            {
                CoreAlert.Dialog("Some Language are missing " + Count_Missing + System.Environment.NewLine + Missing_String);
            }
        }

        /// <summary>
        /// Reports each field-named culture that lacks a resource set in Translator's global
        /// resources, only through the debug log, with no dialog or count.
        /// </summary>
        private static void Get_All_CoreLanguage_All_Missing()
        {
            BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.Static;
            foreach (FieldInfo finfo in typeof(CoreLanguage).GetFields(bindingFlags))
            {
                if (finfo.FieldType == typeof(string))
                {
                    var cname = finfo.Name.Substring(10);
                    var rs = Translator.RESMRGlobal.Value.GetResourceSet(new CultureInfo(cname), true, false);
                    // Unlike the other checks, this one does not exclude de and en.
                    if (rs == null)
                    {
                        CoreLog.debug("CoreLanguage " + cname + " can be added to main project", false);
                    }
                }
            }
        }

       /// <summary>
       /// Builds one line of dictionary-initializer text from all Lang_Name_ fields and writes it
       /// to the debug log.
       /// </summary>
       public static void Get_All_CoreLanguage_String()
        {
            BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.Static;
            string sout = "";
             foreach (FieldInfo finfo in typeof(CoreLanguage).GetFields(bindingFlags))
            {
                if (finfo.FieldType == typeof(string))
                {
                    var cname = finfo.Name.Substring(10);
                    var rs = Translator.RESMRGlobal.Value.GetResourceSet(new CultureInfo(cname), true, false);
                    // For example, the field Lang_Name_af adds {'af', CoreLanguage.Lang_Name_af},
                    // and every entry, including the last, ends with a comma.
                    sout = sout + "{'" + cname + "', CoreLanguage.Lang_Name_" + cname + "},";
                }
            }
            CoreLog.debug("CoreLanguage Get_All_CoreLanguage_String " + sout, false);
        }
    }
}
