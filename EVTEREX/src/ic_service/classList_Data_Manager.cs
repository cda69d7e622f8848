/*
 * Handles a list of changed table names. It first syncs user data when asked to, then acts on each
 * "child_list" entry when that step reports success: it refreshes child content and resyncs the
 * Child_Birthday and KGZAlarm notifications. Other names are ignored.
 */
using PrivaLix;
using PrivaLix.debug;
using PrivaLix.interfaces;
using PrivaLix.manager;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(EVTEREX.ic_service.classList_Data_Manager))]

namespace EVTEREX.ic_service
{
    class classList_Data_Manager : IList_Data_Manager
    {
        public void Content_Updated(List<string> What_Has_Changed_List, bool Sync_Change = true)
        {
            var Sync_Succeed = true;
            try
            {
                // An empty list does nothing. A null list throws inside the try block and is only
                // reported.
                if (What_Has_Changed_List.Count > 0)
                {
                    if (Sync_Change && CoreRun.Get<int>("User_ID") > 0)
                    {
                        // The result of Sync_User_Data is inverted, so processing goes on only
                        // when that call returns false. When no sync is made (Sync_Change is false
                        // or User_ID is not above 0), processing always goes on.
                        Sync_Succeed = CoreValue.InvertBool(DependencyService.Get<IUser_Manager>().Sync_User_Data(true));
                    }

                    if (Sync_Succeed)
                    {
                        // Duplicate "child_list" entries repeat the refresh and the notification
                        // resync.
                        foreach (string Change in What_Has_Changed_List)
                        {
                            if (Change == "child_list")
                            {
                                App.Refresh_Child_Content();
                                CoreNotification_Manager.Resync_Type_Notification("Child_Birthday");
                                CoreNotification_Manager.Resync_Type_Notification("KGZAlarm");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryException(ex);
            }
        }
    }
}
