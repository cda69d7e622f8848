/*
 * Shows alert dialogs on the UI thread through the application's main page. If a one-button dialog
 * is asked for before any main page exists, its text is queued in CoreDialog_Show_After_List.
 * Show_Stored_Dialog later shows the queued texts under the Advice title. The two-button dialog
 * blocks its caller until the user picks a button, and the Snackbar overloads have empty bodies
 * and do nothing.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Threading.Tasks;
using PrivaLix.debug;
using PrivaLix.helper;

namespace PrivaLix
{
    public class CoreAlert
    {
        public static void Snackbar(string Snackbar_Text, int Snackbar_Time)
        {
        }
        public static void Snackbar(string Snackbar_Text, string Button_Action, int Snackbar_Timeout)
        {
        }
        /// <summary>
        /// Fire-and-forget: DisplayAlert is posted to the main thread and not awaited. An empty
        /// text throws, but since the method is async void, the exception doesn't reach a try/catch
        /// around the call.
        /// </summary>
        public async static void Dialog(string Dialog_Title, string Dialog_Text)
        {
            if (Dialog_Text != "")
            {
                try
                {
                    if (Application.Current.MainPage != null)
                    {
                        MainThread.BeginInvokeOnMainThread(
                        () => {
                            Application.Current.MainPage.DisplayAlert(Dialog_Title, Dialog_Text, Translator.Instance["OK"]);
                        });
                    }
                    else
                    {
                        // Only the text is kept; the title is dropped, and Show_Stored_Dialog uses
                        // the Advice title instead.
                        CoreLog.debug("CoreAlert Dialog store for later " + Dialog_Text);
                        CoreDialog_Show_After_List.Add(Dialog_Text);
                    }
                }
                catch (Exception ex)
                {
                    CoreExceptionHandler.SentryCoreB7Exception(ex);
                }
            }
            else
            {
                throw new System.Exception("Missing Dialog_Text");
            }
        }
        /// <summary>
        /// Returns true when the user picks Dialog_Accept, and false for Dialog_Cancel or when
        /// showing the alert fails. An empty text throws straight to the caller, because this
        /// overload isn't async.
        /// </summary>
        public static bool Dialog(string Dialog_Title, string Dialog_Text, string Dialog_Accept, string Dialog_Cancel)
        {
            if (Dialog_Text != "")
            {
                try
                {
                    var doneSource = new TaskCompletionSource<bool>();
                    MainThread.BeginInvokeOnMainThread(
                    async () => {
                        try
                        {
                            bool done = await Application.Current.MainPage.DisplayAlert(Dialog_Title, Dialog_Text, Dialog_Accept, Dialog_Cancel);
                            doneSource.SetResult(done);
                        }
                        catch (Exception ex)
                        {
                            CoreExceptionHandler.SentryCoreB7Exception(ex);
                            doneSource.SetException(ex);
                        }
                    });
                    // Blocks the calling thread until the main-thread lambda sets the result; an
                    // exception set there makes Result throw, which the outer catch turns into
                    // false.
                    return doneSource.Task.Result;
                }
                catch (Exception ex)
                {
                    CoreExceptionHandler.SentryCoreB7Exception(ex);
                }
            }
            else
            {
                throw new System.Exception("Missing Dialog_Text");
            }
            return false;
        }
        /// <summary>
        /// Shows the text under the translated Advice title through the one-button overload.
        /// </summary>
        public async static void Dialog(string Dialog_Text)
        {
            Dialog(Translator.Instance["Advice"], Dialog_Text);
        }
        public static List<string> CoreDialog_Show_After_List { get; set; } = new List<string>();
        /// <summary>
        /// The list is cleared once its dialogs are shown, so calling this again shows each stored
        /// dialog only once; while MainPage is still null the entries are kept for a later call.
        /// </summary>
        public async static void Show_Stored_Dialog()
        {
            foreach (string Dialog_Text in CoreDialog_Show_After_List)
            {
                if (Application.Current.MainPage != null)
                {
                    // The foreach variable is fresh on each pass, so every posted lambda shows its
                    // own text even though the list is cleared before the lambdas run.
                    MainThread.BeginInvokeOnMainThread(
                    () => {
                        Application.Current.MainPage.DisplayAlert(Translator.Instance["Advice"], Dialog_Text, Translator.Instance["OK"]);
                    });
                }
            }
            if (Application.Current.MainPage != null) { CoreDialog_Show_After_List.Clear(); }
        }

    }
}
