/*
 * Checks EVTEREX's App and calendar tabs against a new data folder in each test. Start_App, which
 * ChildTests uses too, makes that folder through ChildTests.New_App_Data and then builds the App
 * on the main thread. The tests seed payout rows with CoreDB and settings with CoreRun before
 * building the pages. They read labels and visibility on the main thread, and they check the
 * Child_Benefit_ cache keys that App.Reset_Child_Payout_Cache clears.
 */
using System;
using EVTEREX.evnetix;
using EVTEREX.ic_db;
using PrivaLix;
using Xamarin.Forms;
using Xunit;

namespace EVTEREX.Tests
{
    /// <summary>
    /// EVTEREX's App on the stand-in phone: its start, the payout dates of a month and the
    /// payout cache.
    /// </summary>
    [Collection("Forms")]
    public class AppTests
    {
        /// <summary>
        /// New data comes first, so the App starts with no database or settings from earlier tests;
        /// the App is returned so callers can check its MainPage.
        /// </summary>
        internal static App Start_App()
        {
            ChildTests.New_App_Data();
            return FormsFixture.OnMainThread(() => new App());
        }

        [Fact]
        public void App_starts_with_its_database_and_a_main_page()
        {
            App Started = Start_App();

            Assert.NotNull(Started.MainPage);
            Assert.True(CoreDB.CoreDB_Property.DB_Is_Perfect);
            Assert.True(CoreDB.TableExists("child_list") && CoreDB.TableExists("pay_date_list"));
        }

        [Fact]
        public void First_start_keeps_the_last_digit_of_a_number_typed_with_a_trailing_space()
        {
            Start_App();

            FormsFixture.OnMainThread(() =>
            {
                var First_Start = EVTEREX.evnetixmodel.Pagemodel_Holder.Pagemodel_First_Start_Instance;
                // A trailing space after 12345 must still save the last digit, 5, not the space.
                First_Start.Child_Benefit_End_Number_Entry = "12345 ";
                First_Start.Child_Benefit_End_Number_Set_Command.Execute(null);
            });

            Assert.Equal("5", CoreRun.Get<string>("Child_Benefit_End_Number"));
        }

        [Fact]
        public void Month_shows_the_payout_day_of_the_digit_and_the_account_day_after_on_a_working_day()
        {
            Start_App();
            // Empties the payout table so only the three rows below can match the month.
            CoreDB.Execute("DELETE FROM pay_date_list");
            // January 2027: digit 3 is paid on Friday the 8th, so the money is on the account on
            // Monday the 11th; digit 4 and February are other rows.
            CoreDB.Insert(new table_pay_date_list { Pay_Date = "2027-01-08", Child_Pay_Number = 3, Pay_Date_Day = 8 });
            CoreDB.Insert(new table_pay_date_list { Pay_Date = "2027-01-12", Child_Pay_Number = 4, Pay_Date_Day = 12 });
            CoreDB.Insert(new table_pay_date_list { Pay_Date = "2027-02-05", Child_Pay_Number = 3, Pay_Date_Day = 5 });
            CoreRun.Save<string>("Child_Benefit_End_Number", "3");

            // The rows and digit 3 are saved before the month tab is built on the main thread; its
            // two labels are read there too.
            string[] Dates = FormsFixture.OnMainThread(() =>
            {
                var Month = new tabCalender_Detail("2027-01");
                return new[] { Month.FindByName<Label>("Child_Pay_Date_Text").Text, Month.FindByName<Label>("Child_Pay_Date_Account").Text };
            });

            Assert.Equal("08.01.2027", Dates[0]);
            Assert.Equal("11.01.2027", Dates[1]);
        }

        [Fact]
        public void Cached_tabs_and_the_missing_case_rule_follow_a_changed_number_and_changed_children()
        {
            Start_App();
            // The current month as yyyy-MM, the form used inside the Child_Benefit_ keys below.
            string Month = DateTime.Today.ToString("yyyy-MM");
            CoreDB.Insert(new table_pay_date_list { Pay_Date = Month + "-08", Child_Pay_Number = 3, Pay_Date_Day = 8 });
            // Digit 50 matches no payout row, since only digit 3 is inserted, so the change box is
            // expected to show.
            CoreRun.Save<string>("Child_Benefit_End_Number", "50");
            // 19 years old with no case set, past 18, so the refresh should raise the missing-case
            // layer.
            var Adult = new table_child_list { Child_Name = "Lea", Child_Birth_Date = DateTime.Today.AddYears(-19), Child_Status_For_Server = "Active" };
            CoreDB.Insert(Adult);
            App.Refresh_Child_List().Wait();
            Assert.True(App.Show_Child_Missing_Case_Layer);
            // The month as cached with a bonus; tabs of earlier apps may have worked it out.
            CoreRun.Save<string>("Child_Benefit_" + Month + "_Sum", "");
            // An empty sum beside a bonus sum of 100 is the cached state under which the detail
            // tab shows Childbonus.
            CoreRun.Save<string>("Child_Benefit_" + Month + "_Bonus_Sum", "100");

            var Tabs = FormsFixture.OnMainThread(() => (Detail: new tabCalender_Detail(Month), List: new tabCalender_List(Month)));
            // Reads both visibilities on the main thread at each call, so they can be checked
            // again after the number changes.
            Func<bool[]> Shown = () => FormsFixture.OnMainThread(() => new[] { Tabs.Detail.FindByName<View>("Childbonus").IsVisible, Tabs.List.FindByName<View>("Child_Benefit_End_Number_Change_Box").IsVisible });
            Assert.Equal(new[] { true, true }, Shown());

            // Digit 3 finds the month's payout row, and the bonus of a month without a paid
            // child is worked out as 0; the child gets its case.
            FormsFixture.OnMainThread(() => CoreViewmodel.CoreRun_Instance.App_Cache_Data_Child_Benefit_End_Number = "3");
            // Drains queued main-thread work, such as the tabs' updates after the number change,
            // before the visibility is read.
            Xamarin.Forms.Platform.Android.MainThreadQueue.RunUntilIdle();
            Assert.Equal(new[] { false, false }, Shown());
            // Case 2 gives the 19-year-old a case, so after the next refresh no missing-case layer
            // is due.
            Adult.Child_Case = 2;
            CoreDB.Update(Adult);
            App.Refresh_Child_List().Wait();
            Assert.False(App.Show_Child_Missing_Case_Layer);
        }

        [Fact]
        public void Payout_cache_reset_clears_every_month_of_this_and_next_year_only()
        {
            ChildTests.New_App_Data();
            // The local year decides which keys are cleared. For year Y, the Y-01 and (Y+1)-12
            // keys are emptied and the (Y+2)-01 key keeps 700.
            int Year = CoreClock.DateTimeNow(CoreClock.Clock_Format_Local).Year;
            CoreRun.Save<int>("Child_Payout_Cache_Version", 1);
            CoreRun.Save<string>("Child_Benefit_" + Year + "-01_Sum", "694");
            CoreRun.Save<string>("Child_Benefit_" + (Year + 1) + "-12_Bonus_Sum", "450");
            CoreRun.Save<string>("Child_Benefit_" + (Year + 2) + "-01_Sum", "700");

            App.Reset_Child_Payout_Cache();

            // The version falls back to 0, and cleared keys read as an empty string.
            Assert.Equal(0, CoreRun.Get<int>("Child_Payout_Cache_Version"));
            Assert.Equal("", CoreRun.Get<string>("Child_Benefit_" + Year + "-01_Sum"));
            Assert.Equal("", CoreRun.Get<string>("Child_Benefit_" + (Year + 1) + "-12_Bonus_Sum"));
            Assert.Equal("700", CoreRun.Get<string>("Child_Benefit_" + (Year + 2) + "-01_Sum"));
        }
    }
}
