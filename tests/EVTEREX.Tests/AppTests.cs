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
                First_Start.Child_Benefit_End_Number_Entry = "12345 ";
                First_Start.Child_Benefit_End_Number_Set_Command.Execute(null);
            });

            Assert.Equal("5", CoreRun.Get<string>("Child_Benefit_End_Number"));
        }

        [Fact]
        public void Month_shows_the_payout_day_of_the_digit_and_the_account_day_after_on_a_working_day()
        {
            Start_App();
            CoreDB.Execute("DELETE FROM pay_date_list");
            // January 2027: digit 3 is paid on Friday the 8th, so the money is on the account on
            // Monday the 11th; digit 4 and February are other rows.
            CoreDB.Insert(new table_pay_date_list { Pay_Date = "2027-01-08", Child_Pay_Number = 3, Pay_Date_Day = 8 });
            CoreDB.Insert(new table_pay_date_list { Pay_Date = "2027-01-12", Child_Pay_Number = 4, Pay_Date_Day = 12 });
            CoreDB.Insert(new table_pay_date_list { Pay_Date = "2027-02-05", Child_Pay_Number = 3, Pay_Date_Day = 5 });
            CoreRun.Save<string>("Child_Benefit_End_Number", "3");

            string[] Dates = FormsFixture.OnMainThread(() =>
            {
                var Month = new tabCalender_Detail("2027-01");
                return new[] { Month.FindByName<Label>("Child_Pay_Date_Text").Text, Month.FindByName<Label>("Child_Pay_Date_Account").Text };
            });

            Assert.Equal(CoreClock.getDate(new DateTime(2027, 1, 8), CoreClock.Clock_Format_Local, App.CultureInfoDE), Dates[0]);
            Assert.Equal(CoreClock.getDate(new DateTime(2027, 1, 11), CoreClock.Clock_Format_Local, App.CultureInfoDE), Dates[1]);
        }

        [Fact]
        public void Payout_cache_reset_clears_every_month_of_this_and_next_year_only()
        {
            ChildTests.New_App_Data();
            int Year = CoreClock.DateTimeNow(CoreClock.Clock_Format_Local).Year;
            CoreRun.Save<int>("Child_Payout_Cache_Version", 1);
            CoreRun.Save<string>("Child_Benefit_" + Year + "-01_Sum", "694");
            CoreRun.Save<string>("Child_Benefit_" + (Year + 1) + "-12_Bonus_Sum", "450");
            CoreRun.Save<string>("Child_Benefit_" + (Year + 2) + "-01_Sum", "700");

            App.Reset_Child_Payout_Cache();

            Assert.Equal(0, CoreRun.Get<int>("Child_Payout_Cache_Version"));
            Assert.Equal("", CoreRun.Get<string>("Child_Benefit_" + Year + "-01_Sum"));
            Assert.Equal("", CoreRun.Get<string>("Child_Benefit_" + (Year + 1) + "-12_Bonus_Sum"));
            Assert.Equal("700", CoreRun.Get<string>("Child_Benefit_" + (Year + 2) + "-01_Sum"));
        }
    }
}
