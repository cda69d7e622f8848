/*
 * Drives EVTEREX's App in-process to check PrivaLix's timed prompt layers, its layer queue, its
 * menu targets and the debug password page. Each test first calls Start_App, which builds a new
 * App on a fresh temporary data folder and empties the navigation statics that would otherwise
 * carry over from earlier tests. Actions run on the main thread through FormsFixture.OnMainThread,
 * and each is followed by Settle before Top_Layer or Top_Page reads the result, because much of
 * the work is posted back from background tasks. Prompt timing is faked by back-dating stored
 * timestamps with Days_Ago; the clock itself is never moved.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using EVTEREX;
using PrivaLix;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.layer;
using PrivaLix.manager;
using PrivaLix.page;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace EVTEREX.Tests
{
    /// <summary>
    /// PrivaLix's screens in EVTEREX's App: the timed prompt layers, the menu navigation and the
    /// debug gate.
    /// </summary>
    [Collection("Forms")]
    public class ScreensTests
    {
        /// <summary>A fresh data folder and a started App (first-start page, no flyout yet).</summary>
        private static App Start_App()
        {
            // The App and the static settings it reads are built on the same thread that the tests
            // use afterwards.
            return FormsFixture.OnMainThread(() =>
            {
                // A new GUID folder on each call means settings saved by an earlier test, such as
                // First_Start_DateTime, are never found.
                FileSystem.AppDataDirectory = Path.Combine(Path.GetTempPath(), "evterex-screens-" + Guid.NewGuid().ToString("N"));
                CoreConfig.Config_Is_Overwriten = false;
                Config.OverwriteMaster();
                // A loopback address keeps any backend call from these screens on the local
                // machine.
                CoreConfig.API_URL = "http://127.0.0.1:9/";
                // Cached values from earlier tests are dropped after the config has been
                // rewritten.
                CoreRun.Clear_All_Cache();
                // The navigation statics outlive an App: start them empty, as in a new process.
                CoreViewmodel.CoreNavigation_Instance.FlyoutPage_Navigation = null;
                CoreMenu.Menu_Page_List.Clear();
                // ToList copies the layers first, since RemovePopupFromStack changes LayerStack
                // while the loop would still be enumerating it.
                foreach (var Layer in CoreViewmodel.CoreLayerNavigation_Instance.LayerStack.Values.ToList())
                    CoreViewmodel.CoreLayerNavigation_Instance.RemovePopupFromStack(Layer);
                return new App();
            });
        }

        /// <summary>
        /// Five rounds of a 100 ms sleep and a queue drain allow roughly half a second, so work
        /// that hops between the pool and the main thread several times can finish; a longer chain
        /// would still be pending when the asserts run.
        /// </summary>
        private static void Settle()
        {
            // Let Task.Run work post its main-thread part, then run that part.
            for (int i = 0; i < 5; i++)
            {
                Thread.Sleep(100);
                MainThreadQueue.RunUntilIdle();
            }
        }

        private static Page Top_Layer()
        {
            // LastOrDefault yields null when no modal is open, which is what the tests check with
            // Assert.Null after a layer closes.
            return FormsFixture.OnMainThread(() => Application.Current.MainPage.Navigation.ModalStack.LastOrDefault());
        }

        private static Page Top_Page()
        {
            // Last is used here, so an empty navigation stack fails the test with an exception
            // instead of returning null.
            return FormsFixture.OnMainThread(() => Application.Current.MainPage.Navigation.NavigationStack.Last());
        }

        private static void Days_Ago(string Key, int Days)
        {
            // The extra hour puts the stamp just past the whole-day boundary: Days 3 stores now
            // minus 3 days 1 hour, which is over 3 days, while Days 2 stays under a 3-day limit.
            CoreRun.Save<DateTime>(Key, CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC).AddDays(-Days).AddHours(-1));
        }

        [Fact]
        public void Rating_prompt_shows_first_after_its_days_then_again_after_its_reshow_days()
        {
            Start_App();
            // The rating prompt is first due 3 days after the first start, then again 30 days
            // after it was last shown.
            var Manager = new CoreLayer_Manager { Layer_Rating_Show_First_Days = 3, Layer_Rating_Reshow_After_Days = 30 };

            Days_Ago("First_Start_DateTime", 2);
            // 2 days and 1 hour is short of the 3 days, so nothing is due.
            Assert.False(Manager.Check_Layer_Rating());

            Days_Ago("First_Start_DateTime", 3);
            Assert.True(Manager.Check_Layer_Rating());
            Settle();
            // A successful check also opens the layer, so it appears without any further call.
            Assert.IsType<layerApp_Rating>(Top_Layer());
            // A background click dismisses the prompt, and the test expects that to leave no
            // modal.
            FormsFixture.OnMainThread(() => ((layerApp_Rating)Top_Layer()).SendBackgroundClick());
            Settle();
            Assert.Null(Top_Layer());

            // Shown just now: not again until the reshow days have passed since then.
            Days_Ago("App_Rating_Layer_Last_DateTime", 29);
            // 29 days and 1 hour is still short of the 30 reshow days.
            Assert.False(Manager.Check_Layer_Rating());
            Days_Ago("App_Rating_Layer_Last_DateTime", 30);
            Assert.True(Manager.Check_Layer_Rating());
        }

        [Fact]
        public void A_start_shows_one_due_prompt_and_none_while_one_was_just_shown()
        {
            Start_App();
            // 400 days is past every prompt's first-show delay, so all three enabled prompts are
            // due at the same time.
            Days_Ago("First_Start_DateTime", 400);
            var Manager = new CoreLayer_Manager { Layer_Rating_Show = true, Layer_Facebook_Show = true, Layer_App_Recommendations_Show = true };

            Manager.Init();
            Settle();
            Assert.IsType<layerApp_Rating>(Top_Layer());
            // Only one layer is opened even though three are due.
            Assert.Single(CoreViewmodel.CoreLayerNavigation_Instance.LayerStack);

            // The next start within two hours of a prompt shows nothing, though Facebook is due.
            FormsFixture.OnMainThread(() => CoreViewmodel.CoreLayerNavigation_Instance.Close());
            Settle();
            // A new manager stands for the next app start.
            new CoreLayer_Manager { Layer_Facebook_Show = true }.Init();
            Settle();
            Assert.Null(Top_Layer());
        }

        [Fact]
        public void A_second_layer_waits_until_the_open_one_is_closed()
        {
            Start_App();
            FormsFixture.OnMainThread(() =>
            {
                CoreViewmodel.CoreLayerNavigation_Instance.Open(new layerFacebook());
                // This second Open arrives while Facebook is shown, so it is held instead of
                // covering it.
                CoreViewmodel.CoreLayerNavigation_Instance.Open(new layerNo_Ads());
            });
            Settle();
            Assert.IsType<layerFacebook>(Top_Layer());

            // SendBackPressed returns true when an open layer took the back press; closing
            // Facebook lets the held No_Ads layer come up.
            FormsFixture.OnMainThread(() => Assert.True(CoreLayer.SendBackPressed()));
            Settle();
            Assert.IsType<layerNo_Ads>(Top_Layer());

            FormsFixture.OnMainThread(() => Assert.True(CoreLayer.SendBackPressed()));
            Settle();
            Assert.Null(Top_Layer());
            // The held layer was counted in LayerStack too, so the stack is empty only once both
            // have closed.
            Assert.Empty(CoreViewmodel.CoreLayerNavigation_Instance.LayerStack);
        }

        [Fact]
        public void A_held_layer_that_closes_itself_leaves_the_shown_one_open()
        {
            Start_App();
            var Held = new layerNo_Ads();
            FormsFixture.OnMainThread(() =>
            {
                CoreViewmodel.CoreLayerNavigation_Instance.Open(new layerFacebook());
                CoreViewmodel.CoreLayerNavigation_Instance.Open(Held);
            });
            Settle();

            // Closing the held layer by reference takes it off the stack without touching the
            // Facebook layer that is on screen.
            FormsFixture.OnMainThread(() => CoreViewmodel.CoreLayerNavigation_Instance.Close(Held));
            Settle();
            Assert.IsType<layerFacebook>(Top_Layer());
            Assert.Single(CoreViewmodel.CoreLayerNavigation_Instance.LayerStack);
        }

        [Fact]
        public void Menu_sends_a_project_id_to_the_apps_page_manager_and_opens_a_core_id_itself()
        {
            Start_App();

            // A navigation that fails leaves the menu working.
            FormsFixture.OnMainThread(() => CoreMenu.Navigate_To(null));
            Settle();
            // A core id is opened by the menu itself, while "menu_documents" below is handed to
            // the app's own page manager and ends on an EVTEREX page.
            FormsFixture.OnMainThread(() => CoreMenu.Navigate_To("settingAboutus"));
            Settle();
            Assert.IsType<pageSettingsAboutUs>(Top_Page());

            FormsFixture.OnMainThread(() => CoreMenu.Navigate_To("menu_documents"));
            Settle();
            Assert.IsType<EVTEREX.evnetix.pageDocuments>(Top_Page());
        }

        [Fact]
        public void Menu_actions_show_on_the_device_output()
        {
            Start_App();
            // Only lines written after this count are compared, so output from earlier tests is
            // ignored.
            int Before = DeviceOutput.Lines.Count;

            foreach (string Id in new[] { "menu_app_share", "menu_contact", "menu_website", "menu_impress", "menu_app_rating", "menu_facebook" })
            {
                // Each iteration gets a fresh foreach variable, so every lambda sees its own Id.
                FormsFixture.OnMainThread(() => CoreMenu.Navigate_To(Id));
                Settle();
            }

            string[] Lines = DeviceOutput.Lines.Skip(Before).ToArray();
            // One output line per menu action, in the same order as the id array.
            Assert.Equal(6, Lines.Length);
            // The share text names the stores the app has: no AppGallery entry without its name.
            Assert.StartsWith("[share]", Lines[0]);
            Assert.Contains("Google-Play-Store", Lines[0]);
            Assert.DoesNotContain("AppGallary", Lines[0]);
            Assert.Contains("[mail] to " + CoreConfig.Project_Contact_Mail, Lines[1]);
            Assert.Equal("[open] " + CoreConfig.Project_Url, Lines[2]);
            Assert.Equal("[open] " + CoreConfig.Project_Impress_Url, Lines[3]);
            Assert.Contains(CoreConfig.Play_Store_Name, Lines[4]);
            // No Facebook app on the phone: its web page opens.
            Assert.Equal("[open] " + CoreConfig.Facebook_Page_Url, Lines[5]);
        }

        [Fact]
        public void Debug_gate_refuses_a_wrong_password()
        {
            Start_App();
            FormsFixture.OnMainThread(() => CoreMenu.Navigate_To("menu_debug"));
            Settle();
            var Gate = Assert.IsType<pageDebug>(Top_Page());

            FormsFixture.OnMainThread(() =>
            {
                // The tree is walked once, and the found controls are used both before and after
                // the click.
                var Views = All(Gate).ToList();
                var Password = Views.OfType<Entry>().Single();
                // "debug" is the wrong password this test enters.
                Password.Text = "debug";
                ((IButtonController)Views.OfType<Button>().First(b => b.Text == "Zeige Info")).SendClicked();
                // The password stays asked for and the debug buttons stay hidden.
                var Password_Area = (View)Password.Parent.Parent.Parent;
                // Climbing three parents reaches each control's surrounding area, so the page's
                // layout nesting has to stay that deep.
                var Debug_Area = (View)Views.OfType<Button>().First(b => b.Text == "Cache list").Parent.Parent.Parent;
                Assert.True(Password_Area.IsVisible);
                Assert.False(Debug_Area.IsVisible);
            });
        }

        private static System.Collections.Generic.IEnumerable<Element> All(Element Root)
        {
            // Depth-first and root first, through LogicalChildren, so controls nested inside
            // layouts are found too.
            yield return Root;
            foreach (Element Child in ((IElementController)Root).LogicalChildren)
                foreach (Element Each in All(Child))
                    yield return Each;
        }
    }
}
