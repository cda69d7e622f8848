using System.Collections.Generic;
using EVTEREX.ic_viewmodel;


namespace EVTEREX
{
    /// <summary>
    /// Codebased Project Specific Standards Configs 
    /// </summary>
    public class ConfigProject
    {
        /// <summary>
        /// Config.App_Cache_Default starts Child_Payout_Cache_Version at 0, so a fresh cache
        /// differs from this value.
        /// </summary>
        public static readonly int Child_Payout_Cache_Version = 1;

        /// <summary>
        /// Likewise Termin_Version defaults to 0 there, below 1021.
        /// </summary>
        public static readonly int Termin_Version = 1021;

        /// <summary>
        /// Each ID equals its position in the list, starting with the placeholder 0; keep IDs and
        /// positions equal when adding entries.
        /// </summary>
        public static readonly List<Case> Child_Case_List = new List<Case>()
        {
            new Case() {ID = 0, Name_Old = "", Name_Lang = "Please_Select"},

            // 1 is with Condition stays in school until graduation
            new Case() {ID = 1, Name_Old = "Schulausbildung", Name_Lang = "Case_Name_1"},
            new Case() {ID = 2, Name_Old = "In erster Berufsausbildung / Studium", Name_Lang = "Case_Name_2"},
            // 3 is with Condition until 25 
            new Case() {ID = 3, Name_Old = "Im Freiwilligendienst", Name_Lang = "Case_Name_3"},

            // 4 is with Condition over 18 (Age of Majority) until 21 (age limit for education search)
            new Case() {ID = 4, Name_Old = "Ausbildungssuchend", Name_Lang = "Case_Name_4"},

            // stays in school/education not until graduation
            // but still in enough education
            // but 5 is without "not working"
            new Case() {ID = 5, Name_Old = "In weiterer Ausbildung & nicht erwerbstätig", Name_Lang = "Case_Name_5"},
            // never not working or working
            new Case() {ID = 6, Name_Old = "In weiterer Ausbildung", Name_Lang = "Case_Name_6"},


            // On Induction full with Condition of unavailbility
            new Case() {ID = 7, Name_Old = "Arbeitssuchend & bei Jobagentur gemeldet", Name_Lang = "Case_Name_7"},
            
            // 8-9 have Condition enddate in appcache
            new Case() {ID = 8, Name_Old = "Keine Kindergeldberechtigung", Name_Lang = "Case_Name_8"},
            
            // has no enddate in app cache but permanent to 21-25 or >= 27
            new Case() {ID = 9, Name_Old = "Dauerhafte & altersunabhängige Kindergeldberechtigung", Name_Lang = "Case_Name_9"},

        };


        /// <summary>
        /// Outer keys are yyyy-MM months; each holds ten entries keyed 0 to 9, each with a
        /// yyyy-MM-dd date. Under "2020-09", key 5 gives "2020-09-14".
        /// </summary>
        public static readonly Dictionary<string, Dictionary<int, string>> Child_Bonus_Payout_List = new Dictionary<string, Dictionary<int, string>>()
        {
            {"2020-09", new Dictionary<int, string>() { { 0, "2020-09-07" }, { 1, "2020-09-08" }, { 2, "2020-09-09" }, { 3, "2020-09-10" }, { 4, "2020-09-11" }, { 5, "2020-09-14" }, { 6, "2020-09-16" }, { 7, "2020-09-18" }, { 8, "2020-09-21" }, { 9, "2020-09-22" }} },
            {"2020-10", new Dictionary<int, string>() { { 0, "2020-10-07" }, { 1, "2020-10-08" }, { 2, "2020-10-09" }, { 3, "2020-10-12" }, { 4, "2020-10-14" }, { 5, "2020-10-15" }, { 6, "2020-10-16" }, { 7, "2020-10-19" }, { 8, "2020-10-21" }, { 9, "2020-10-22" }} }

        };
    }
}
