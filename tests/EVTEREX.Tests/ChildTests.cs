using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using EVTEREX.evnetix;
using EVTEREX.evnetixmodel;
using EVTEREX.ic_class;
using EVTEREX.ic_db;
using EVTEREX.ic_viewmodel;
using PrivaLix;
using PrivaLix.config;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace EVTEREX.Tests
{
    /// <summary>
    /// The rules the child list and the payout calendar rest on: the child's validity by age and
    /// case, and the month's benefit sum (classCalculateChildBenefit).
    /// </summary>
    [Collection("Forms")]
    public class ChildTests
    {
        /// <summary>
        /// A fresh data folder with EVTEREX's own configuration (Config.OverwriteMaster, as the
        /// head runs it) and a backend address that answers nothing.
        /// </summary>
        internal static void New_App_Data()
        {
            FormsFixture.OnMainThread(() =>
            {
                FileSystem.AppDataDirectory = Path.Combine(Path.GetTempPath(), "evterex-app-" + Guid.NewGuid().ToString("N"));
                CoreConfig.Config_Is_Overwriten = false;
                Config.OverwriteMaster();
                CoreConfig.API_URL = "http://127.0.0.1:9/";
                CoreRun.Clear_All_Cache();
            });
        }

        internal static viewmodelChild_List_Row Child(string Name, int Age, int Case = 0, int Only_Count = 0, decimal Supplement = 0)
        {
            // Born Age years and a month ago, so the age is Age all through the test.
            return new viewmodelChild_List_Row(new table_child_list
            {
                Child_Name = Name,
                Child_Birth_Date = DateTime.Today.AddMonths(-1).AddYears(-Age),
                Child_Case = Case,
                Child_Only_Count = Only_Count,
                Child_Supplement_Amount = Supplement,
                Child_Supplement_Valid_Till_DateTime = Supplement > 0 ? DateTime.Today.AddYears(1) : DateTime.MinValue,
            });
        }

        [Fact]
        public void Validity_ends_at_the_age_the_case_allows()
        {
            Assert.True(Child("school", 17).Child_Is_Valid);
            Assert.False(Child("no case yet", 18).Child_Is_Countable);

            // Looking for a training place: until 21; first training or study: until 25.
            Assert.True(Child("a", 20, Case: 4).Child_Is_Valid);
            Assert.False(Child("b", 21, Case: 4).Child_Is_Countable);
            Assert.True(Child("c", 24, Case: 2).Child_Is_Valid);
            Assert.False(Child("d", 25, Case: 2).Child_Is_Countable);
            // No entitlement ends at 18; permanent entitlement has no age limit.
            Assert.False(Child("e", 19, Case: 8).Child_Is_Countable);
            Assert.True(Child("f", 40, Case: 9).Child_Is_Valid);
        }

        [Fact]
        public void Month_sum_counts_only_count_children_without_their_amount_and_adds_bonus_and_supplement()
        {
            New_App_Data();
            DateTime Today = DateTime.Today;
            CoreRun.Save<string>("Month_Bonus_1", Today.ToString("yyyy-MM"));
            CoreRun.Save<int>("Month_Bonus_1_Amount", 150);
            CoreRun.Save<string>("Month_Bonus_2", "2020-09");

            var Children = new ObservableCollection<viewmodelChild_List_Row>
            {
                Child("youngest", 2),
                Child("only counts", 10, Only_Count: 1),
                Child("studies", 20, Case: 2),
                Child("no entitlement", 19, Case: 8),
                Child("third", 5, Supplement: 100),
            };

            Dictionary<string, object> Result = classCalculateChildBenefit.Child_List_Enrich(Children, Today.Year, Today.Month, Today.AddDays(1));

            // Oldest first: studies (1st, 219), no entitlement (not counted), only counts (2nd,
            // no amount), third (3rd, 225 + 100 supplement), youngest (4th, 250); each paid child
            // gets the month's bonus of 150.
            var Sorted = (ObservableCollection<viewmodelChild_List_Row>)Result["Child_List"];
            Assert.Equal(new[] { "studies", "no entitlement", "only counts", "third", "youngest" }, new[] { Sorted[0].Child_Name, Sorted[1].Child_Name, Sorted[2].Child_Name, Sorted[3].Child_Name, Sorted[4].Child_Name });
            Assert.Equal(0m, Sorted[2].Child_Benefit_Amount_Sum);
            Assert.Equal(225m + 150m + 100m, Sorted[3].Child_Benefit_Amount_Sum);
            Assert.Equal(219m + 225m + 250m + 3 * 150m + 100m, (decimal)Result["Child_Benefit_Sum"]);
            Assert.Equal(3 * 150m, (decimal)Result["Child_Benefit_Bonus_Sum"]);

            // A bonus month in the third place counts as the first two do.
            DateTime Next = Today.AddMonths(1);
            CoreRun.Save<string>("Month_Bonus_3", Next.ToString("yyyy-MM"));
            CoreRun.Save<int>("Month_Bonus_3_Amount", 100);
            Result = classCalculateChildBenefit.Child_List_Enrich(Children, Next.Year, Next.Month, Next.AddDays(1));
            Assert.Equal(3 * 100m, (decimal)Result["Child_Benefit_Bonus_Sum"]);
        }

        [Fact]
        public void A_first_child_brought_by_a_background_refresh_is_counted_after_the_list_is_swapped()
        {
            AppTests.Start_App();
            CoreDB.Insert(new table_child_list { Child_Name = "Mia", Child_Birth_Date = DateTime.Today.AddYears(-4), Child_Status_For_Server = "Active" });

            // A sync refreshes the children from a worker thread, as CoreUserSync does.
            Task.Run(() => App.Refresh_Child_Content()).Wait();
            for (int i = 0; i < 20 && !CoreRun.Get<bool>("Hash_Child_In_List"); i++)
            {
                Thread.Sleep(100);
                MainThreadQueue.RunUntilIdle();
            }

            Assert.True(CoreRun.Get<bool>("Hash_Child_In_List"));
        }

        [Fact]
        public void A_child_added_in_the_form_is_listed_with_its_benefit()
        {
            AppTests.Start_App();
            pageChild Page = FormsFixture.OnMainThread(() =>
            {
                var Child_Page = new pageChild();
                Pagemodel_Child Form = Pagemodel_Holder.Pagemodel_Child_Instance;
                Form.Child_Add_Show_Command.Execute(null);
                Form.Child_Name_Entry = "Mia";
                Form.Child_Birthday_Entry = DateTime.Today.AddYears(-4);
                Form.Child_Add_Do_Command.Execute(null);
                return Child_Page;
            });
            // The refreshed list reaches the page through the main thread's queue.
            Layout<View> List = FormsFixture.OnMainThread(() => Page.FindByName<StackLayout>("Child_List_Layout"));

            Assert.Equal("Mia", Assert.Single(CoreDB.Query<table_child_list>("select * from child_list where Child_Status_For_Server=?", "Active")).Child_Name);
            var Row = (StackLayout)Assert.Single(List.Children);
            Assert.Equal("Mia", ((Label)Row.Children[0]).Text);
            Assert.Equal("219 Euro", FormsFixture.OnMainThread(() => ((viewmodelChild_List_Row)Row.BindingContext).Child_Benefit_Amount_Text));
        }
    }
}
