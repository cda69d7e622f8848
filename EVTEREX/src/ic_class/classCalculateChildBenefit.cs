/*
 * Computes each child's monthly benefit for a given year and month, along with the household
 * totals. Child_List_Enrich reads three bonus month/amount pairs from CoreRun and picks one of
 * five fixed rate sets by year. It adds the bonus when the month matches, then walks the children
 * in birth order, using a running count of countable children to choose each rate tier. It returns
 * Child_Benefit_Sum, Child_Benefit_Bonus_Sum and the re-sorted Child_List in a dictionary.
 */
using System;
using Xamarin.Forms;
using SQLite;
using PrivaLix.debug;
using PrivaLix;
using Newtonsoft.Json;
using System.Collections.Generic;
using PrivaLix.config;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using EVTEREX.ic_viewmodel;
using System.Collections.ObjectModel;
using System.Linq;

namespace EVTEREX.ic_class
{
    /// <summary>
    /// Within each year's set, the _1 rate is paid for countable positions one and two, _3 for
    /// position three, and _after4 for four onward.
    /// </summary>
    class classCalculateChildBenefit
    {
        //https://de.wikipedia.org/wiki/Kindergeld_(Deutschland)#Erh%C3%B6hung_der_Kindergelds%C3%A4tze_seit_1955
        static int ChildBenefit2016_1 = 190;
        static int ChildBenefit2016_3 = 196;
        static int ChildBenefit2016_after4 = 221;
        static int ChildBenefit2017_1 = 192;
        static int ChildBenefit2017_3 = 198;
        static int ChildBenefit2017_after4 = 223;
        static int ChildBenefit2018_1 = 194;
        static int ChildBenefit2018_3 = 200;
        static int ChildBenefit2018_after4 = 225;
        static int ChildBenefit2019_u_2020_1 = 204;
        static int ChildBenefit2019_u_2020_3 = 210;
        static int ChildBenefit2019_u_2020_after4 = 235;
        static int ChildBenefit2021_1 = 219;
        static int ChildBenefit2021_3 = 225;
        static int ChildBenefit2021_after4 = 250;

        /// <summary>
        /// Year and Month select the rate set and the bonus key. Next_Pay_Timestamp excludes
        /// children born on or after it and decides whether a supplement still counts. The caller's
        /// collection keeps its order, because a sorted collection is built and returned.
        /// </summary>
        public static Dictionary<string, object> Child_List_Enrich(ObservableCollection<viewmodelChild_List_Row> Child_List, int Year, int Month,DateTime Next_Pay_Timestamp) {
            var return_values = new Dictionary<string, object>();

            Decimal Child_Benefit_Sum = 0;
            Decimal Child_Benefit_Bonus_Sum = 0;

            try
            {
                // Dictionary.Add throws if two of the three bonus keys hold the same month. The
                // catch below would then leave the result empty.
                Dictionary<string, int> Month_Bonus_Dictionary = new Dictionary<string, int>();
                // Each bonus key must be text in yyyy-MM form to match the lookup key built from
                // Year and Month below. An amount whose key never matches is ignored.
                string Month_Bonus1 = CoreRun.Get<string>("Month_Bonus_1");
                Int32 Month_Bonus1_Amount = CoreRun.Get<Int32>("Month_Bonus_1_Amount");
                Month_Bonus_Dictionary.Add(Month_Bonus1, Month_Bonus1_Amount);
                string Month_Bonus2 = CoreRun.Get<string>("Month_Bonus_2");
                Int32 Month_Bonus2_Amount = CoreRun.Get<Int32>("Month_Bonus_2_Amount");
                Month_Bonus_Dictionary.Add(Month_Bonus2, Month_Bonus2_Amount);
                string Month_Bonus3 = CoreRun.Get<string>("Month_Bonus_3");
                Int32 Month_Bonus3_Amount = CoreRun.Get<Int32>("Month_Bonus_3_Amount");
                Month_Bonus_Dictionary.Add(Month_Bonus3, Month_Bonus3_Amount);


                // The 2021 rates are the default, so any Year not matched below (before 2016 or
                // after 2020) uses them. The conditions never overlap. Example: Year 2019, Month 7
                // selects 204, 210 and 235, while Month 6 still selects 194, 200 and 225.
                int ChildBenefit_1 = ChildBenefit2021_1;
                int ChildBenefit_3 = ChildBenefit2021_3;
                int ChildBenefit_after4 = ChildBenefit2021_after4;
                int Month_Bonus_Amount = 0;
                //https://de.wikipedia.org/wiki/Kindergeld_(Deutschland)#Erh%C3%B6hung_der_Kindergelds%C3%A4tze_seit_1955
                if (Year == 2019 && Month <= 6)
                {
                    ChildBenefit_1 = ChildBenefit2018_1;
                    ChildBenefit_3 = ChildBenefit2018_3;
                    ChildBenefit_after4 = ChildBenefit2018_after4;
                }
                if ((Year == 2019 && Month > 6) || Year == 2020)
                {
                    ChildBenefit_1 = ChildBenefit2019_u_2020_1;
                    ChildBenefit_3 = ChildBenefit2019_u_2020_3;
                    ChildBenefit_after4 = ChildBenefit2019_u_2020_after4;
                }
                if (Year == 2018)
                {
                    ChildBenefit_1 = ChildBenefit2018_1;
                    ChildBenefit_3 = ChildBenefit2018_3;
                    ChildBenefit_after4 = ChildBenefit2018_after4;
                }
                if (Year == 2017)
                {
                    ChildBenefit_1 = ChildBenefit2017_1;
                    ChildBenefit_3 = ChildBenefit2017_3;
                    ChildBenefit_after4 = ChildBenefit2017_after4;
                }
                if (Year == 2016)
                {
                    ChildBenefit_1 = ChildBenefit2016_1;
                    ChildBenefit_3 = ChildBenefit2016_3;
                    ChildBenefit_after4 = ChildBenefit2016_after4;
                }
                // Month is zero-padded, so Year 2020 and Month 9 give "2020-09".
                string Current_Month_Bonus_Check = Year.ToString() + "-" + Month.ToString("00");
                CoreLog.debug("classCalculateChildBenefit Month_Bonus_Dictionary search " + Current_Month_Bonus_Check, false);
                // The bonus is added to all three rates and also kept alone in Month_Bonus_Amount.
                // For example, a first-tier rate of 219 with a bonus of 100 becomes 319, with 100
                // recorded as the bonus amount.
                if (Month_Bonus_Dictionary.ContainsKey(Current_Month_Bonus_Check))
                {
                    ChildBenefit_1 = ChildBenefit_1 + Month_Bonus_Dictionary[Current_Month_Bonus_Check];
                    ChildBenefit_3 = ChildBenefit_3 + Month_Bonus_Dictionary[Current_Month_Bonus_Check];
                    ChildBenefit_after4 = ChildBenefit_after4 + Month_Bonus_Dictionary[Current_Month_Bonus_Check];
                    Month_Bonus_Amount = Month_Bonus_Amount + Month_Bonus_Dictionary[Current_Month_Bonus_Check];
                }

                CoreLog.debug("classCalculateChildBenefit Child_List_OC count " + Child_List.Count.ToString(), false);

                int Child_Count_Valid_Countable = 0;
                if (Child_List.Count > 0) {
                    var to_sort = Child_List;
                    CoreLog.debug("classCalculateChildBenefit to_sort count " + to_sort.Count.ToString(), false);
                    foreach (var run in to_sort)
                    {
                        CoreLog.debug("classCalculateChildBenefit to_sort run " + run.Child_Birth_Date.ToString(), false);
                    }
                    // OrderBy is stable, so children with equal birth dates keep their input
                    // order. Child_List then points at a new collection, and that collection is
                    // the one returned.
                    var Child_List_sorted = to_sort.OrderBy(x => x.Child_Birth_Date);
                    Child_List = new ObservableCollection<viewmodelChild_List_Row>(Child_List_sorted);

                    foreach (var run in Child_List) {
                        CoreLog.debug("classCalculateChildBenefit Child_List_OC run " + run.Child_Birth_Date.ToString(), false);
                    }
                    for (int i = 0; i < Child_List.Count; i++)
                    {
                        var current_child = Child_List[i];
                        CoreLog.debug("classCalculateChildBenefit Child " + i.ToString() + " age is " + current_child.Child_Age.ToString(), false);
                        // Children born on or after Next_Pay_Timestamp get no number and no
                        // amounts here, so they keep whatever values they already carried and add
                        // nothing to the sums.
                        if (current_child.Child_Birth_Date < Next_Pay_Timestamp)
                        {
                            // Child_Number counts every sorted child, while the countable count
                            // picks the tier. Example: for four valid children where the third is
                            // not countable, the numbers run 1 to 4, the count runs 1, 2, 2, 3,
                            // and the tiers are _1, _1, _1, _3.
                            current_child.Child_Number = i + 1;
                            if (current_child.Child_Is_Countable)
                            {
                                Child_Count_Valid_Countable++;
                            }
                            CoreLog.debug("Child " + i.ToString() + " Case " + current_child.Child_Case.ToString() + " Child_Is_Valid " + current_child.Child_Is_Valid.ToString() + " Child_Is_Countable " + current_child.Child_Is_Countable.ToString() + " Child_Number " + Child_Count_Valid_Countable.ToString(), false);
                            if (current_child.Child_Is_Valid)
                            {
                                // The three branches are exclusive. A valid child reached while
                                // the count is still 0 falls into the first tier.
                                if (Child_Count_Valid_Countable <= 2)
                                {
                                    current_child.Child_Benefit_Amount = ChildBenefit_1;
                                    current_child.Child_Benefit_Bonus_Amount = Month_Bonus_Amount;
                                }
                                if (Child_Count_Valid_Countable == 3)
                                {
                                    current_child.Child_Benefit_Amount = ChildBenefit_3;
                                    current_child.Child_Benefit_Bonus_Amount = Month_Bonus_Amount;
                                }
                                if (Child_Count_Valid_Countable >= 4)
                                {
                                    current_child.Child_Benefit_Amount = ChildBenefit_after4;
                                    current_child.Child_Benefit_Bonus_Amount = Month_Bonus_Amount;
                                }
                                current_child.Child_Benefit_Amount_Sum = current_child.Child_Benefit_Amount;
                                // The supplement counts only while its valid-till date is not in
                                // the past and lies after Next_Pay_Timestamp; otherwise the sum is
                                // the tier rate plus the bonus.
                                if (current_child.Child_Supplement_Valid_Till_DateTime >= DateTime.Now && current_child.Child_Supplement_Valid_Till_DateTime > Next_Pay_Timestamp)
                                {
                                    current_child.Child_Benefit_Amount_Sum = current_child.Child_Benefit_Amount_Sum + current_child.Child_Supplement_Amount;
                                }
                                // Child_Benefit_Sum includes bonuses and supplements, and
                                // Child_Benefit_Bonus_Sum holds the bonus part alone, so adding
                                // the two counts the bonus twice.
                                Child_Benefit_Sum = Child_Benefit_Sum + current_child.Child_Benefit_Amount_Sum;
                                Child_Benefit_Bonus_Sum = Child_Benefit_Bonus_Sum + current_child.Child_Benefit_Bonus_Amount;
                            }
                        }
                    }
                }
                return_values.Add("Child_Benefit_Sum", Child_Benefit_Sum);
                return_values.Add("Child_Benefit_Bonus_Sum", Child_Benefit_Bonus_Sum);
                return_values.Add("Child_List", Child_List);

            }
            catch (Exception ex)
            {
                // The exception is reported and swallowed. If it came before the three Add calls,
                // the caller gets an empty dictionary and must check for the keys.
                CoreExceptionHandler.SentryException(ex);
            }


            return return_values;
        }
    }
}
