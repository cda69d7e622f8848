/*
 * Keeps scheduled local notifications in step with the notification types listed in
 * CorePushConfig. Each resync method follows the same steps for a type: build an optional interval
 * from a stored run setting, cancel every notification recorded for that type in the
 * notification_list table, ask the platform INotification_Manager to create new ones, and store a
 * UTC last-sync timestamp. The cancel methods remove a notification from the plugin's notification
 * center by its row ID and also delete its row, because the table is what they read to find what
 * to remove. A static flag lets only one of the two guarded resync methods run at a time.
 */
using System;
using System.Collections.Generic;
using PrivaLix.config;
using PrivaLix.db;
using PrivaLix.debug;
using PrivaLix.interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix.manager
{
    public class CoreNotification_Manager
    {
        /// <summary>
        /// Shared by Resync_All_Notification and Resync_Type_Notification. A call that finds it
        /// true returns without doing anything, so a request made during a sync is dropped, not
        /// queued. It is cleared on both the normal path and the exception path so later syncs are
        /// not blocked.
        /// </summary>
        private static bool Notification_Sync_Is_Running = false;
        private static List<string> Notification_Must_Sync_After_Run = new List<string>();

        /// <summary>
        /// Hands the check to the platform implementation found through DependencyService; no state
        /// here is read or changed.
        /// </summary>
        public static void Check_All_Notification()
        {
            DependencyService.Get<INotification_Manager>().Check_All_Notification();
        }

        public static void Resync_All_Notification()
        {
            CoreLog.debug("CoreNotification_Manager Resync_All_Notification");
            try
            {
                if (!Notification_Sync_Is_Running)
                {
                    Notification_Sync_Is_Running = true;

                    // Types are handled in list order, and an exception in any step ends the loop,
                    // so later types are neither cancelled nor recreated on that run.
                    if (CorePushConfig.Notification_Type_Possible_List.Count > 0)
                    {
                        foreach (string Notification_Type_In in CorePushConfig.Notification_Type_Possible_List)
                        {
                            // Stays null for types not in Notification_Type_With_Interval_List.
                            // For listed types, the interval text is read from the run setting
                            // Notification_Interval_<type>, for example Notification_Interval_X
                            // for type X, with null as the default when nothing is stored.
                            viewmodelCoreNotification_Interval Notification_Interval = null;

                            // Add the Notification_Interval if set in codebase
                            if (CorePushConfig.Notification_Type_With_Interval_List.Count > 0 && CorePushConfig.Notification_Type_With_Interval_List.Contains(Notification_Type_In))
                            {
                                Notification_Interval = new viewmodelCoreNotification_Interval(Notification_Type_In, CoreRun.Get<string>("Notification_Interval_" + Notification_Type_In, null, false));
                            }

                            // Cancel out Notifications already sent/not exists anymore
                            Cancel_Type_Notification(Notification_Type_In);

                            // Create new Notifications
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                // BeginInvokeOnMainThread only queues this call. Creation can
                                // therefore run after the timestamp below is saved and after the
                                // flag is cleared, and its exceptions are not caught by this try.
                                // The cancel for this type has already finished, because
                                // Cancel_Type_Notification contains no await and runs to
                                // completion before returning. The captured foreach variables are
                                // new on each iteration, so each queued call keeps its own type
                                // and interval.
                                DependencyService.Get<INotification_Manager>().Create_Type_Notification(Notification_Type_In, Notification_Interval);
                            });

                            // Records the sync time in UTC under
                            // Notification_<type>_Last_Sync_DateTime; Cancel_All_Notification
                            // resets the same key.
                            CoreRun.Save<DateTime>("Notification_" + Notification_Type_In + "_Last_Sync_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
                        }
                    }
                    Notification_Sync_Is_Running = false;
                }
            }
            catch (Exception ex)
            {
                Notification_Sync_Is_Running = false;
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        public static void Resync_Type_Notification(string Notification_Type_In)
        {
            CoreLog.debug("CoreNotification_Manager Resync_Type_Notification " + Notification_Type_In);
            try
            {
                if (!Notification_Sync_Is_Running)
                {
                    Notification_Sync_Is_Running = true;

                    // A type outside Notification_Type_Possible_List is ignored: nothing is
                    // cancelled, nothing is created and no timestamp is written, though the flag
                    // is still set and cleared.
                    if (CorePushConfig.Notification_Type_Possible_List.Contains(Notification_Type_In))
                    {

                        viewmodelCoreNotification_Interval Notification_Interval = null;

                        // Add the Notification_Interval if set in codebase
                        if (CorePushConfig.Notification_Type_With_Interval_List.Count > 0 && CorePushConfig.Notification_Type_With_Interval_List.Contains(Notification_Type_In))
                        {
                            Notification_Interval = new viewmodelCoreNotification_Interval(Notification_Type_In, CoreRun.Get<string>("Notification_Interval_" + Notification_Type_In, null, false));
                        }

                        Cancel_Type_Notification(Notification_Type_In);

                        // Unlike Resync_All_Notification, creation runs directly on the calling
                        // thread. It finishes before the timestamp is saved and before the flag is
                        // cleared, and any exception it throws is caught below.
                        DependencyService.Get<INotification_Manager>().Create_Type_Notification(Notification_Type_In, Notification_Interval);

                        CoreRun.Save<DateTime>("Notification_" + Notification_Type_In + "_Last_Sync_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
                    }

                    Notification_Sync_Is_Running = false;
                }
            }
            catch (Exception ex)
            {
                Notification_Sync_Is_Running = false;
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        /// <summary>
        /// Applies the same per-type steps to Notification_Type_Prefilled_List but never checks or
        /// sets the running flag. It can therefore run while a guarded resync is running and does
        /// not block one. Creation is called directly, as in Resync_Type_Notification.
        /// </summary>
        public static void Resync_Prefilled_Notification()
        {
            CoreLog.debug("CoreNotification_Manager Resync_Prefilled_Notification");
            try
            {
                if (CorePushConfig.Notification_Type_Prefilled_List.Count > 0)
                {
                    foreach (string Notification_Type_In in CorePushConfig.Notification_Type_Prefilled_List)
                    {
                        viewmodelCoreNotification_Interval Notification_Interval = null;

                        // Add the Notification_Interval if set in codebase
                        if (CorePushConfig.Notification_Type_With_Interval_List.Count > 0 && CorePushConfig.Notification_Type_With_Interval_List.Contains(Notification_Type_In))
                        {
                            Notification_Interval = new viewmodelCoreNotification_Interval(Notification_Type_In, CoreRun.Get<string>("Notification_Interval_" + Notification_Type_In, null, false));
                        }

                        // Cancel out Notifications already sent/not exists anymore
                        Cancel_Type_Notification(Notification_Type_In);

                        // Create new Notifications
                        DependencyService.Get<INotification_Manager>().Create_Type_Notification(Notification_Type_In, Notification_Interval);

                        CoreRun.Save<DateTime>("Notification_" + Notification_Type_In + "_Last_Sync_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
                    }
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        public static void Cancel_All_Notification()
        {
            CoreLog.debug("CoreNotification_Manager Cancel_All_Notification");

            try
            {
                // Remove Notification_Type_Possible_List Notification_Type_Last_Sync_DateTime
                if (CorePushConfig.Notification_Type_Possible_List.Count > 0)
                {
                    foreach (string Notification_Type_In in CorePushConfig.Notification_Type_Possible_List)
                    {
                        // The key is set to DateTime.MinValue instead of being removed, so it
                        // keeps a value earlier than any real sync time.
                        CoreRun.Save<DateTime>("Notification_" + Notification_Type_In + "_Last_Sync_DateTime", DateTime.MinValue);
                    }
                }

                // The always-true condition makes this delete every row, which drops the record of
                // scheduled notifications for all types, including types missing from the possible
                // list.
                CoreDB.Execute("delete from notification_list where 1");

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // CancelAll is queued to the main thread, so it may run after this method
                    // returns, and a failure inside it is not caught by this try.
                    Plugin.LocalNotification.NotificationCenter.Current.CancelAll();
                });
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        /// <summary>
        /// Finds each recorded notification of the type, earliest local time first, then cancels it
        /// by row ID in the notification center and deletes its row. Although the method is
        /// declared async, it contains no await, so the query and deletes finish before the caller
        /// continues; only the main-thread cancel calls are deferred.
        /// </summary>
        public static async void Cancel_Type_Notification(string Notification_Type_In)
        {
            CoreLog.debug("CoreNotification_Manager Cancel_Type_Notification " + Notification_Type_In);
            try
            {
                foreach (table_notification_list Notification_List_Data in CoreDB.Query<table_notification_list>("select * from notification_list where Notification_List_Type=? order by Notification_List_DateTime_Local ASC", Notification_Type_In))
                {
                    bool Cancel_Type = true;

                    CoreLog.debug("PushB7 CoreNotification Cancel_Type found notification " + Notification_List_Data.Notification_List_ID.ToString() + " Notification_List_Type " + Notification_List_Data.Notification_List_Type + " Notification_List_DateTime_Local " + Notification_List_Data.Notification_List_DateTime_Local.ToString());

                    // Cancel the local Notification
                    if (Cancel_Type)
                    {
                        CoreLog.debug("PushB7 CoreNotification Cancel_Type delete notification " + Notification_List_Data.Notification_List_ID.ToString());
                        // Cancel
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            // The row is deleted from the table before this queued cancel runs.
                            // This is safe here because the lambda captured the row object, not a
                            // database lookup.
                            Plugin.LocalNotification.NotificationCenter.Current.Cancel(Notification_List_Data.Notification_List_ID);
                        });

                        // Cleanup DB
                        CoreDB.Delete(Notification_List_Data);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure on one row ends the loop. Rows already handled stay cancelled and
                // deleted, and later rows stay both scheduled and recorded.
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        /// <summary>
        /// Works like Cancel_Type_Notification but matches only rows whose Notification_List_Key
        /// also equals the given key, so other notifications of the same type stay scheduled. When
        /// no row matches, nothing is cancelled or deleted.
        /// </summary>
        public static async void Cancel_Type_Key_Notification(string Notification_Type_In, string Notification_List_Key_In)
        {
            CoreLog.debug("CoreNotification_Manager Cancel_Type_Key_Notification " + Notification_List_Key_In + " " + Notification_List_Key_In);
            try
            {
                foreach (table_notification_list Notification_List_Data in CoreDB.Query<table_notification_list>("select * from notification_list where Notification_List_Type=? and Notification_List_Key=? order by Notification_List_DateTime_Local ASC", Notification_Type_In, Notification_List_Key_In))
                {
                    bool Cancel_Type = true;

                    CoreLog.debug("CoreNotification_Manager Cancel_Type_Key_Notification found notification " + Notification_List_Data.Notification_List_ID.ToString() + " Notification_List_Type " + Notification_List_Data.Notification_List_Type + " Notification_List_DateTime_Local " + Notification_List_Data.Notification_List_DateTime_Local.ToString());

                    // Cancel the local Notification
                    if (Cancel_Type)
                    {
                        CoreLog.debug("CoreNotification_Manager Cancel_Type_Key_Notification delete notification " + Notification_List_Data.Notification_List_ID.ToString());
                        // Cancel
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            // The foreach variable is new on each iteration, so every queued
                            // lambda cancels its own row's ID even when the lambdas run after the
                            // loop has finished.
                            Plugin.LocalNotification.NotificationCenter.Current.Cancel(Notification_List_Data.Notification_List_ID);
                        });

                        // Cleanup DB
                        CoreDB.Delete(Notification_List_Data);
                    }
                }
            }
            catch (Exception ex)
            {
                // As in Cancel_Type_Notification, an exception stops the loop after the rows
                // already processed, and it is only reported, never rethrown to the caller.
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }
    }
}
