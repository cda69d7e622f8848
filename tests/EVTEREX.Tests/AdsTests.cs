using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Plugin.InAppBilling;
using PrivaLix;
using PrivaLix.ads;
using PrivaLix.config;
using PrivaLix.helper;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Platform = Xamarin.Forms.Platform.Android.Platform;

namespace EVTEREX.Tests
{
    /// <summary>
    /// PrivaLix's ads and the no-ads purchase with the app's own config: in-house ads from the
    /// backend stand-in, the store stand-in that answers "not purchased".
    /// </summary>
    [Collection("Forms")]
    public class AdsTests : IDisposable
    {
        /// <summary>
        /// Started anew for each test instance, with its api.json in that test's own temp folder.
        /// </summary>
        readonly StubServer.ApiServer Server;
        /// <summary>
        /// Alert messages in the order they were raised; the MessagingCenter callback and
        /// Wait_For's condition on the main thread both use it, so every access takes its lock.
        /// </summary>
        readonly List<string> Alerts = new List<string>();

        public AdsTests()
        {
            // A GUID-named folder, so each test starts with no saved settings, cache or api.json
            // from another test.
            string Folder = Path.Combine(Path.GetTempPath(), "evterex-ads-" + Guid.NewGuid().ToString("N"));
            Server = StubServer.ApiServer.Start(0, Path.Combine(Folder, "api.json"));
            FormsFixture.OnMainThread(() =>
            {
                FileSystem.AppDataDirectory = Folder;
                CoreConfig.Config_Is_Overwriten = false;
                Config.OverwriteMaster();
                CoreConfig.API_URL = Server.Url;
                CoreRun.Clear_All_Cache();
                CoreRun.Screenshot_Modus = false;
                Application.Current = new Application { MainPage = new ContentPage() };
                // On the platform, so its alerts are sent at once.
                Platform.CreateRendererWithContext(Application.Current.MainPage, Android.App.Application.Context);
            });
            // Records every alert a page raises;
            // Buying_and_restoring_end_not_purchased_and_ads_stay counts these and checks their
            // order.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) =>
            {
                lock (Alerts) Alerts.Add(a.Message);
            });
        }

        public void Dispose()
        {
            // Unsubscribed so alerts raised by later tests no longer reach this instance's list.
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            // Drops what Record_Test_Purchase added, so later tests see the store answer not
            // purchased again.
            CrossInAppBilling.Forget_Test_Purchases();
            CoreRun.Screenshot_Modus = false;
            Server.Stop();
        }

        /// <summary>
        /// Polls Condition on the main thread up to 600 times with 50 ms sleeps, about 30 s, and
        /// stops as soon as it holds; the closing Assert checks it once more, so a timeout fails
        /// the test.
        /// </summary>
        static void Wait_For(Func<bool> Condition)
        {
            for (int i = 0; i < 600 && !FormsFixture.OnMainThread(Condition); i++)
                Thread.Sleep(50);
            Assert.True(FormsFixture.OnMainThread(Condition));
        }

        /// <summary>
        /// All Label texts under Root joined with " | ", so Assert.Contains can find an ad's text
        /// anywhere in the view.
        /// </summary>
        static string Texts(Element Root)
        {
            return string.Join(" | ", Root.Descendants().OfType<Label>().Select(l => l.Text));
        }

        [Fact]
        public void Banner_text_link_and_interstitial_show_the_backend_ads_while_allowed()
        {
            // The app fetches banner pictures over https only; the stand-in serves http.
            Server.Change(d => d.Ad_List.First(a => a.Ads_Type == "Banner").Ad_Data["Image_Url"] = "");
            CoreAdsHelper.Start();
            // Waits until internal ads may load before any ad view is built below.
            Wait_For(() => CrossCoreAds.InternalAds_Loading_Allowed);

            // Banner: the renderer exported for AdsBanner loads the in-house banner as its control.
            var Renderer = FormsFixture.OnMainThread(() => (AdsBannerRenderer)Platform.CreateRendererWithContext(new AdsBanner(), Android.App.Application.Context));
            // Control can still be null right after the renderer is made, so the test waits for it
            // before reading its Element.
            Wait_For(() => Renderer.Control != null);
            // The control is itself a renderer; its Element is the Adview whose labels hold the
            // backend banner's text.
            var Banner = (Adview)((IVisualElementRenderer)Renderer.Control).Element;
            Assert.Contains("Alle Auszahlungstermine im Blick", FormsFixture.OnMainThread(() => Texts(Banner)));

            // A Textview with the Android text-link placement and a test SubCode; it is built and
            // loaded on the main thread, then polled until its Content is set.
            var Textlink = FormsFixture.OnMainThread(() => new Textview { Placement_ID = CoreAdsConfig.InternalAds_Textlink_Placement_ID_Android, SubCode = "Test" });
            FormsFixture.OnMainThread(() => Textlink.LoadAd());
            Wait_For(() => Textlink.Content != null);
            Assert.Contains("Tipps rund ums Kindergeld", FormsFixture.OnMainThread(() => Texts(Textlink)));

            // Interstitial: shown as a layer once loaded.
            FormsFixture.OnMainThread(() => CrossCoreAds.InternalAds.DisplayInterstitial(0));
            // Waits until a P_InterstitialAd_Install shows up among the layer stack's values.
            Wait_For(() => CoreViewmodel.CoreLayerNavigation_Instance.LayerStack.Values.OfType<P_InterstitialAd_Install>().Any());
            var Layer = FormsFixture.OnMainThread(() => CoreViewmodel.CoreLayerNavigation_Instance.LayerStack.Values.OfType<P_InterstitialAd_Install>().First());
            // Removed before the title is checked, so the layer leaves the shared stack even if
            // the assertion fails.
            CoreViewmodel.CoreLayerNavigation_Instance.RemovePopupFromStack(Layer);
            Assert.Equal("Example Planner", ((PM_Interstitial)Layer.BindingContext).Title_Text);
        }

        [Fact]
        public void HideAds_follows_the_flag_and_the_screenshot_mode()
        {
            // With the constructor's state, ads show. Each switch below then hides them on its
            // own, because screenshot mode is reset before the flag is saved.
            Assert.False(CrossCoreAds.HideAds());
            CoreRun.Screenshot_Modus = true;
            Assert.True(CrossCoreAds.HideAds());
            CoreRun.Screenshot_Modus = false;
            CoreRun.Save<bool>("Ads_Allowed_Show", false);
            Assert.True(CrossCoreAds.HideAds());
        }

        [Fact]
        public void Buying_and_restoring_end_not_purchased_and_ads_stay()
        {
            Assert.False(CoreBilling.Purchase_No_Ads().Result);
            Assert.False(CoreBilling.Check_No_Ads(true).Result);

            Assert.True(CoreRun.Get<bool>("Ads_Allowed_Show"));
            // The alerts come through MessagingCenter and may arrive after the Results, so the
            // count of two is polled; the order then shows the purchase alert before the restore
            // alert.
            Wait_For(() => { lock (Alerts) return Alerts.Count == 2; });
            Assert.Equal(new[] { Translator.Instance["Not_Purchased_Cant_Perform"], Translator.Instance["Restore_Inapp_Purchases_Failed"] }, Alerts);
        }

        [Fact]
        public void A_purchase_the_store_holds_hides_the_ads()
        {
            CrossInAppBilling.Record_Test_Purchase("noads1");
            int Changes = 0;
            // Counts On_NoAds_Change raises. The handler is removed in finally, so this static
            // event keeps no handler from this test even when the check throws.
            EventHandler Changed = (s, e) => Changes++;
            CrossCoreAds.On_NoAds_Change += Changed;
            try
            {
                Assert.True(CoreBilling.Check_No_Ads().Result);
            }
            finally
            {
                CrossCoreAds.On_NoAds_Change -= Changed;
            }
            Assert.False(CoreRun.Get<bool>("Ads_Allowed_Show"));
            // Exactly one raise for the single check that found the held purchase.
            Assert.Equal(1, Changes);
        }

        [Fact]
        public void A_bought_flag_is_checked_with_the_store_after_30_days()
        {
            // Saved as bought 29 days ago, under the 30-day limit, so MainPageStarted must leave
            // the flag false. There is nothing to wait for, so a fixed 500 ms sleep gives any
            // background check time to run before the assert.
            CoreRun.Save<bool>("Ads_Allowed_Show", false);
            CoreRun.Save<DateTime>("Ads_Allowed_Show_Last_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC).AddDays(-29));
            FormsFixture.OnMainThread(() => CoreMaster.MainPageStarted());
            Thread.Sleep(500);
            Assert.False(CoreRun.Get<bool>("Ads_Allowed_Show"));

            // Now 31 days ago, past the limit. The store's not purchased answer turns the flag
            // back to true, and the check date is saved as now, 0 days ago.
            CoreRun.Save<DateTime>("Ads_Allowed_Show_Last_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC).AddDays(-31));
            FormsFixture.OnMainThread(() => CoreMaster.MainPageStarted());
            // The store has no purchase: the ads come back.
            Wait_For(() => CoreRun.Get<bool>("Ads_Allowed_Show"));
            Assert.Equal(0, CoreClock.getDaysDiffs(CoreRun.Get<DateTime>("Ads_Allowed_Show_Last_DateTime"), CoreClock.Clock_Format_UTC));
        }
    }

    /// <summary>The ads on the phone, against the phone's backend stand-in.</summary>
    [Collection("Forms")]
    public class PhoneAdsTests : PhoneTest
    {
        /// <summary>
        /// Shows the interstitial with the given ID, lets the phone settle and returns the screen
        /// text, so the caller can check the ad's title.
        /// </summary>
        string Show_Interstitial(AndroidHost.Phone Phone, int Ads_ID)
        {
            FormsFixture.OnMainThread(() => CrossCoreAds.InternalAds.DisplayInterstitial(Ads_ID));
            Phone.Settle();
            return Phone.Screen();
        }

        [Fact]
        public void Text_ads_stay_single_and_an_interstitial_keeps_its_own_colour_link_header_and_close()
        {
            var Phone = Open(PhoneApp.Start_With_Digit("5"));
            // The backend's interstitial once more, without link and header picture.
            int Plain_ID = 0;
            PhoneApp.Backend().Change(d =>
            {
                // DeepClone copies the interstitial's Ad_Data, so editing the copy leaves the
                // original ad, shown as ID 2 below, unchanged.
                var Plain = (Newtonsoft.Json.Linq.JObject)d.Ad_List.First(a => a.Ads_Type == "Interstitial").Ad_Data.DeepClone();
                Plain["Title_Text"] = "Plain Planner";
                Plain["Page_Link"] = "";
                Plain.Remove("Header_Background_Image");
                d.Ad_List.Add(new StubServer.ApiAd { Ads_Type = "Interstitial", Ad_Data = Plain });
                // The list count right after the add, which is the new ad's position counted from
                // 1, matching ID 2 for the backend's second ad.
                Plain_ID = d.Ad_List.Count;
            });

            // Opens a page from the menu, leaves it again when the screen offers 'back', and
            // counts "Advertising " on that page's screen; one match means one text ad.
            Func<string, int> Text_Ads = Page =>
            {
                string Screen = Phone.Menu(Page);
                if (Screen.Contains("'back' goes back")) Phone.Run("back");
                return Regex.Matches(Screen, "Advertising ").Count;
            };
            string[] Pages = { "Documents", "Contact", "Year overview", "Payout dates" };
            // Each page is made and kept, and hears each NoAds change.
            Assert.All(Pages, Page => Assert.Equal(1, Text_Ads(Page)));
            Phone.Menu("Settings");
            // Restoring twice (the store answers "not purchased") changes NoAds twice.
            for (int i = 0; i < 2; i++) { Phone.Run("tap Restore purchases"); Phone.Run("tap OK"); }
            Phone.Run("back");
            // The same pages after the two NoAds changes must still show one text ad each, not one
            // more per change.
            Assert.All(Pages, Page => Assert.Equal(1, Text_Ads(Page)));

            // The backend's own interstitial (its second ad), then the plain one within 7 s.
            Show_Interstitial(Phone, 2);
            Phone.Run("tap Example Planner");
            Assert.Contains("Plain Planner", Show_Interstitial(Phone, Plain_ID));
            // The newest interstitial layer is the plain ad's. Its model keeps the cloned
            // description colour and hides the header picture that was removed.
            var Model = FormsFixture.OnMainThread(() => (PM_Interstitial)CoreViewmodel.CoreLayerNavigation_Instance.LayerStack.Values.OfType<P_InterstitialAd_Install>().Last().BindingContext);
            Assert.Equal(Color.FromHex("#000000"), Model.Description_TextColor);
            Assert.False(Model.Header_Background_Image_Visible);
            // Without a link the tap does nothing; after 7 s the close X comes next to the
            // background's tap area, as [2], and closes.
            Assert.Contains("Plain Planner", Phone.Run("tap Plain Planner"));
            // 7.5 s is past the 7 s the close X needs, with half a second to spare; "screen" then
            // refreshes the listing so that [2] is current.
            Thread.Sleep(7500);
            Phone.Run("screen");
            Assert.DoesNotContain("Plain Planner", Phone.Run("tap 2"));
        }
    }
}
