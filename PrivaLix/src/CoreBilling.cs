/*
 * Decides whether ads should show by asking the store, through Plugin.InAppBilling, whether any
 * platform-specific "no ads" product ID was bought, and offers to buy the preferred ID when none
 * was. The stored flag "Ads_Allowed_Show", CrossCoreAds.MOn_NoAds_Change and Hide_All_Ads carry
 * the result to the rest of the app. Every public method queries the store through
 * APIWasItemPurchased, and the buying paths use APIPurchaseItem. Each of these two helpers
 * connects to the store and disconnects in its finally block, so every ID check opens its own
 * connection.
 */
using Android.Content;
using Android.Runtime;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using PrivaLix.interfaces;
using Plugin.InAppBilling;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Plugin.InAppBilling.CrossInAppBilling;

namespace PrivaLix
{
	public class CoreBilling
	{
		/// <summary>
		/// Returns true at the first listed ID found as purchased; otherwise returns the outcome of
		/// buying the preferred ID. Exceptions are reported and give false.
		/// </summary>
		public static async Task<bool> Purchase_No_Ads()
		{
			CoreLog.debug("CoreBilling Purchase_No_Ads start");
			try
			{
				// Check if List was already bought
				List<string> List_No_Ads_Billing_IDs = new List<string>();

				// Any platform other than "iOS" uses the Android lists and IDs.
				if (Device.RuntimePlatform == "iOS")
				{
					List_No_Ads_Billing_IDs = CoreBillingConfig.No_Ads_Billing_ID_iOS_List;
				}
				else
				{
					List_No_Ads_Billing_IDs = CoreBillingConfig.No_Ads_Billing_ID_Android_List;
				}


				foreach (string currID in List_No_Ads_Billing_IDs)
				{
					CoreLog.debug("CoreBilling Purchase_No_Ads check " + currID);
					if (await APIWasItemPurchased(currID) == true)
					{
						CoreLog.debug("CoreBilling Purchase_No_Ads send Hide_All_Ads");
						// The queued work runs on the main thread, and the method returns true
						// without waiting for it.
						MainThread.BeginInvokeOnMainThread(() =>
						{
							CoreRun.Save<bool>("Ads_Allowed_Show", false);
							CrossCoreAds.MOn_NoAds_Change();
							DependencyService.Get<IPage_Manager>().Hide_All_Ads(true);
						});

						return true;
					}
				}

				// Check prefered ID only for "buy option"
				string Preferred_ID = "";

				if (Device.RuntimePlatform == "iOS")
				{
					Preferred_ID = CoreBillingConfig.No_Ads_Billing_ID_iOS_Preferred;
				}
				else
				{
					Preferred_ID = CoreBillingConfig.No_Ads_Billing_ID_Android_Preferred;
				}

				// Not purchased yet
				bool result = await APIPurchaseItem(Preferred_ID, "");
				return result;
			}
			catch (Exception ex)
			{
				CoreExceptionHandler.SentryCoreB7Exception(ex);
			}

			return false;
		}

		/// <summary>
		/// Checks every ID without stopping at a match, and writes the flag in both branches, so a
		/// run that finds nothing sets "Ads_Allowed_Show" back to true.
		/// </summary>
		public static async Task<bool> Check_No_Ads(bool With_Alert = false)
		{
			CoreLog.debug("CoreBilling Check_No_Ads start");
			try
			{
				// Check if List was already bought
				bool Hash_Purchased_No_Ads = false;

				List<string> List_No_Ads_Billing_IDs = new List<string>();

				if (Device.RuntimePlatform == "iOS")
				{
					List_No_Ads_Billing_IDs = CoreBillingConfig.No_Ads_Billing_ID_iOS_List;
				}
				else
				{
					List_No_Ads_Billing_IDs = CoreBillingConfig.No_Ads_Billing_ID_Android_List;
				}


				foreach (string currID in List_No_Ads_Billing_IDs)
				{
					CoreLog.debug("CoreBilling Check_No_Ads check " + currID);
					if (await APIWasItemPurchased(currID) == true)
					{
						CoreLog.debug("CoreBilling Check_No_Ads send Hide_All_Ads");
						Hash_Purchased_No_Ads = true;
					}
				}

				if (Hash_Purchased_No_Ads == true)
				{

					if (With_Alert == true)
					{
						CoreAlert.Dialog(Translator.Instance["Restore_Inapp_Purchases"], Translator.Instance["Restore_Inapp_Purchases_Successful"]);
						// The flag is read before the save below sets it false, so Hide_All_Ads
						// runs only when ads were still enabled and only on the alert path.
						if (CoreRun.Get<bool>("Ads_Allowed_Show", null, false) == true)
						{
							DependencyService.Get<IPage_Manager>().Hide_All_Ads(true);
						}
					}

					CoreRun.Save<bool>("Ads_Allowed_Show", false);
					CrossCoreAds.MOn_NoAds_Change();
				}
				else
				{

					CoreRun.Save<bool>("Ads_Allowed_Show", true);
					CrossCoreAds.MOn_NoAds_Change();

					if (With_Alert == true)
					{
						CoreAlert.Dialog(Translator.Instance["Restore_Inapp_Purchases"], Translator.Instance["Restore_Inapp_Purchases_Failed"]);
					}
				}

				return Hash_Purchased_No_Ads;
			}
			catch (Exception ex)
			{
				CoreExceptionHandler.SentryCoreB7Exception(ex);
			}

			return false;
		}

		/// <summary>
		/// Returns true without buying when the store already lists the product.
		/// </summary>
		public static async Task<bool> PurchaseItem(string productId, string payload)
		{
			CoreLog.debug("CoreBilling PurchaseItem start");
			if (await APIWasItemPurchased(productId))
				return true;

			return await APIPurchaseItem(productId, payload);
		}

		static async Task<bool> APIPurchaseItem(string productId, string payload)
		{
			CoreLog.debug("CoreBilling APIPurchaseItem start " + productId);
			var billing = CrossInAppBilling.Current;
			try
			{
				var connected = await billing.ConnectAsync(true);
				if (!connected)
				{
					CoreAlert.Dialog(PrivaLix.helper.Translator.Instance["Not_Connected"], PrivaLix.helper.Translator.Instance["Not_Connected_To_Store"]);
					return false;
				}

				// States other than Purchased fall through to the finally block and return false.
				var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase);

				//possibility that a null came through.
				if (purchase == null)
				{
					CoreAlert.Dialog(PrivaLix.helper.Translator.Instance["Not_Purchased"], PrivaLix.helper.Translator.Instance["Not_Purchased_Cant_Perform"]);
					return false;
				}
				else if (purchase.State == PurchaseState.Purchased)
				{
					CoreLog.debug("CoreBilling APIPurchaseItem finish " + productId);

					List<string> List_No_Ads_Billing_IDs = new List<string>();

					if (Device.RuntimePlatform == "iOS")
					{
						List_No_Ads_Billing_IDs = CoreBillingConfig.No_Ads_Billing_ID_iOS_List;
					}
					else
					{
						List_No_Ads_Billing_IDs = CoreBillingConfig.No_Ads_Billing_ID_Android_List;
					}

					// Only IDs in the no-ads list change the ad state; other products skip this
					// block.
					if (List_No_Ads_Billing_IDs.Contains(productId))
					{
						CoreRun.Save<bool>("Ads_Allowed_Show", false);
						CoreRun.Call_Stats("New_App_Purchase_No_Ads");
						CrossCoreAds.MOn_NoAds_Change();
						DependencyService.Get<IPage_Manager>().Hide_All_Ads(true);
					}


					// The purchase is acknowledged after the local ad state is updated, and true
					// is returned even if acknowledging throws.
					try
					{
						await Plugin.InAppBilling.CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);
					}
					catch (Exception ex)
					{
					}
					return true;
				}
			}
			catch (InAppBillingPurchaseException purchaseEx)
			{
				CoreLog.debug("Error: " + purchaseEx);
			}
			catch (Exception ex)
			{
				CoreExceptionHandler.SentryCoreB7Exception(ex);
				//General error, other API issue
				CoreLog.debug("Issue connecting: " + ex);
			}
			finally
			{
				// Runs on every path, including the early returns.
				await billing.DisconnectAsync();
			}

			return false;
		}


		/// <summary>
		/// Returns true only when the store's purchase list holds this exact product ID. A failed
		/// connection shows a dialog and returns false, so false can mean either "not owned" or
		/// "store unreachable".
		/// </summary>
		static async Task<bool> APIWasItemPurchased(string productId)
		{
			var billing = CrossInAppBilling.Current;
			try
			{

				var connected = await billing.ConnectAsync(true);
				if (!connected)
				{
					CoreAlert.Dialog(Translator.Instance["Not_Connected"], Translator.Instance["Not_Connected_To_Store"]);
					return false;
				}

				// Get Current Product Info
				var items = await billing.GetPurchasesAsync(ItemType.InAppPurchase);

				// The null check treats a null purchase list as not purchased.
				if (items?.Any(p => p.ProductId == productId) == true)
				{
					return true;
				}
			}
			catch (InAppBillingPurchaseException purchaseEx)
			{
				CoreLog.debug("Error: " + purchaseEx);
			}
			catch (Exception ex)
			{
			}
			finally
			{
				await billing.DisconnectAsync();
			}

			return false;
		}

	}
}
