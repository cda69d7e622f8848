using System;
using PrivaLix;
using PrivaLix.helper;
using EVTEREX.ic_db;

namespace EVTEREX.ic_viewmodel
{
    /// <summary>
    /// One child of child_list as the app shows and counts it. The stored values are copied at
    /// construction; Table_Child_Data keeps the row for updates. Child_Number and the benefit
    /// amounts are written by classCalculateChildBenefit.Child_List_Enrich for the month it
    /// works out, so they hold the values of the last month worked out.
    /// </summary>
    public class viewmodelChild_List_Row
    {
        /// <summary>
        /// Age from which the benefit ends for each case (ConfigProject.Child_Case_List): school,
        /// first training or study, voluntary service and further training until 25; looking for
        /// a training place and looking for work (registered) until 21; 9 has no age limit; 8 and
        /// the unset 0 end at 18.
        /// </summary>
        private static int Child_Case_Age_Limit(int Case_ID)
        {
            switch (Case_ID)
            {
                case 1:
                case 2:
                case 3:
                case 5:
                case 6:
                    return 25;
                case 4:
                case 7:
                    return 21;
                case 9:
                    return int.MaxValue;
                default:
                    return 18;
            }
        }

        public viewmodelChild_List_Row(table_child_list Table_Child_Data_In)
        {
            Table_Child_Data = Table_Child_Data_In;
            Child_ID = Table_Child_Data_In.Child_ID;
            Child_Name = Table_Child_Data_In.Child_Name;
            Child_Birth_Date = Table_Child_Data_In.Child_Birth_Date;
            Child_Case = Table_Child_Data_In.Child_Case;
            Child_Only_Count = Table_Child_Data_In.Child_Only_Count;
            Child_Supplement_Amount = Table_Child_Data_In.Child_Supplement_Amount;
            Child_Supplement_Valid_Till_DateTime = Table_Child_Data_In.Child_Supplement_Valid_Till_DateTime;
            Child_Supplement_Valid_Remember_DateTime = Table_Child_Data_In.Child_Supplement_Valid_Remember_DateTime;
        }

        public table_child_list Table_Child_Data { get; set; }

        public int Child_ID { get; set; }
        public string Child_Name { get; set; }
        public DateTime Child_Birth_Date { get; set; }
        public int Child_Case { get; set; }
        /// <summary>
        /// 1: the child only counts (another person gets its benefit); 0: it gets its own.
        /// </summary>
        public int Child_Only_Count { get; set; }
        public decimal Child_Supplement_Amount { get; set; }
        public DateTime Child_Supplement_Valid_Till_DateTime { get; set; }
        public DateTime Child_Supplement_Valid_Remember_DateTime { get; set; }

        // Written by classCalculateChildBenefit ----------------------------------------------
        /// <summary>
        /// Place by birth among the children born before the payout day (1 = oldest).
        /// </summary>
        public int Child_Number { get; set; }
        public decimal Child_Benefit_Amount { get; set; }
        public decimal Child_Benefit_Bonus_Amount { get; set; }
        /// <summary>
        /// Benefit plus a supplement still valid on the payout day.
        /// </summary>
        public decimal Child_Benefit_Amount_Sum { get; set; }

        // Computed ------------------------------------------------------------------------------
        public int Child_Age
        {
            get { return CoreClock.getAge(Child_Birth_Date, CoreClock.Clock_Format_Local); }
        }

        /// <summary>
        /// The coming birthday (the one at which the child turns Child_Age + 1).
        /// </summary>
        public DateTime Child_Birthday_Next_Local
        {
            get { return Child_Birth_Date.Date.AddYears(Child_Age + 1); }
        }

        /// <summary>
        /// The child counts for the numbering of the benefit (first, second, third child …):
        /// under 18 always, from 18 while its case allows (see Child_Case_Age_Limit). An
        /// "only count" child counts too.
        /// </summary>
        public bool Child_Is_Countable
        {
            get { return Child_Age < Child_Case_Age_Limit(Child_Case); }
        }

        /// <summary>
        /// The child gets its own benefit: it counts and is not an "only count" child.
        /// </summary>
        public bool Child_Is_Valid
        {
            get { return Child_Is_Countable && !CoreValue.ConvertIntToBool(Child_Only_Count); }
        }

        public string Child_Supplement_Valid_Till_Date_DE
        {
            get { return CoreClock.getDate(Child_Supplement_Valid_Till_DateTime, CoreClock.Clock_Format_Local, App.CultureInfoDE); }
        }

        // Shown in the child list (pageChild) ---------------------------------------------------
        /// <summary>
        /// "birth date (age)".
        /// </summary>
        public string Child_Birth_Text
        {
            get { return String.Format(Translator.Instance["Page_Child_Birth_Text"], CoreClock.getDate(Child_Birth_Date, CoreClock.Clock_Format_Local, App.CultureInfoDE), Child_Age); }
        }

        public string Child_Birthday_Zodiac
        {
            get { return CoreClock.GetZodiac(Child_Birth_Date, CoreClock.Clock_Format_Local); }
        }

        public string Child_Birthday_Zodiac_Icon
        {
            get { return CoreClock.GetZodiacIcon(Child_Birth_Date, CoreClock.Clock_Format_Local); }
        }

        /// <summary>
        /// The case matters from 18 only.
        /// </summary>
        public bool Child_Case_Visible
        {
            get { return Child_Age >= 18; }
        }

        /// <summary>
        /// The case's text; an unset (0) or unknown case says that the case is missing.
        /// </summary>
        public string Child_Case_Text
        {
            get
            {
                Case child_Case = ConfigProject.Child_Case_List.Find(x => x.ID == Child_Case);
                if (child_Case == null || child_Case.ID == 0)
                {
                    return Translator.Instance["Error_Child_Missing_Case"];
                }
                return Translator.Instance[child_Case.Name_Lang];
            }
        }

        public bool Child_Only_Count_Visible
        {
            get { return CoreValue.ConvertIntToBool(Child_Only_Count); }
        }

        /// <summary>
        /// Green line with the amount: the child gets its own benefit.
        /// </summary>
        public bool Child_Show_Valid_Text
        {
            get { return Child_Is_Valid; }
        }

        /// <summary>
        /// Red line: the child neither gets a benefit nor counts (an "only count" child shows
        /// its own notice instead).
        /// </summary>
        public bool Child_Show_Not_Valid_Text
        {
            get { return !Child_Is_Countable; }
        }

        public string Child_Valid_Text
        {
            get
            {
                if (Child_Is_Valid)
                {
                    return Translator.Instance["Page_Child_Valid_Text"];
                }
                return Translator.Instance["Page_Child_Not_Valid_Text"];
            }
        }

        public string Child_Benefit_Amount_Text
        {
            get { return Child_Benefit_Amount.ToString() + " Euro"; }
        }

        /// <summary>
        /// A supplement that is still valid (same rule as the payout sum).
        /// </summary>
        public bool Child_Show_Supplement_Text
        {
            get { return Child_Supplement_Amount > 0 && Child_Supplement_Valid_Till_DateTime >= DateTime.Now; }
        }

        public string Child_Supplement_Amount_Text
        {
            get { return Child_Supplement_Amount.ToString() + " Euro"; }
        }

        public string Child_Supplement_Valid_Remember_Date_DE
        {
            get { return CoreClock.getDate(Child_Supplement_Valid_Remember_DateTime, CoreClock.Clock_Format_Local, App.CultureInfoDE); }
        }

        /// <summary>
        /// A supplement whose valid-till month has passed.
        /// </summary>
        public bool Child_Show_Supplement_Expericed_Text
        {
            get { return Child_Supplement_Amount > 0 && Child_Supplement_Valid_Till_DateTime < DateTime.Now; }
        }

        public string Child_Benefit_Supplement_Expired_Text
        {
            get { return String.Format(Translator.Instance["Child_Benefit_Supplement_Expired"], Child_Name, Child_Supplement_Valid_Till_Date_DE); }
        }
    }
}
