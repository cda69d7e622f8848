/*
 * Schedules local notifications and keeps a record of them in the notification_list table. Send
 * takes one NotificationB7, gets an ID from Get_New_ID, stores a row once the database has
 * finished initializing, and hands a request to the local-notification plugin. Refresh rebuilds
 * requests from the stored rows of one type and shows them again under their stored IDs.
 * First_By_Type_And_Interval reads the next upcoming row. The stored preference
 * Notification_List_ID_Highest holds the ID counter, so the row and the request of one
 * notification share the same ID.
 */
using PrivaLix.config;
using PrivaLix.db;
using PrivaLix.viewmodel;
using Plugin.LocalNotification;
using Plugin.LocalNotification.AndroidOption;
using System;
using System.Collections.Generic;
using static PrivaLix.CoreDB;
using static PrivaLix.CoreRun;
namespace PrivaLix
{
    public class CoreNotification
    {
        /// <summary>
        /// Async void, so callers cannot await it, and an exception inside is only reported through
        /// the catch below. The row insert and the plugin request use one UID, so a stored row can
        /// later be matched to the scheduled notification with the same ID.
        /// </summary>
        public static async void Send(NotificationB7 NotificationB7_Data)
        {

            PrivaLix.debug.CoreLog.debugJSON("PushB7 CoreNotification Send", NotificationB7_Data);
            try
            {

                int UID = 0;
                Dictionary<string, string> DictStore = new Dictionary<string, string>();
                // Only a non-empty Type and Link go into the dictionary. It is serialized into
                // ReturningData and read back by CoreNotification_Open.Delegate when the
                // notification is opened, which launches Link if one is present.
                if (!string.IsNullOrEmpty(NotificationB7_Data.Notification_Type))
                {
                    DictStore.Add("Type", NotificationB7_Data.Notification_Type);
                }
                if (!string.IsNullOrEmpty(NotificationB7_Data.Notification_Url))
                {
                    DictStore.Add("Link", NotificationB7_Data.Notification_Url);
                }

                // The ID is taken before the database check, so the counter advances even when no
                // row is inserted.
                UID = Get_New_ID();

                // No row is written before initialization finishes, but the notification is still
                // shown below.
                if (CoreDB_Property.Initialize_Finish)
                {
                    Insert(new table_notification_list()
                    {
                        Notification_List_ID = UID,
                        Notification_List_Type = NotificationB7_Data.Notification_Type,
                        Notification_List_Key = NotificationB7_Data.Notification_Key,
                        Notification_List_Interval = NotificationB7_Data.Notification_Interval,
                        Notification_List_Title = NotificationB7_Data.Title,
                        Notification_List_Message = NotificationB7_Data.Message,
                        Notification_List_Vibration = (NotificationB7_Data.Vibrate ? 1 : 0),
                        Notification_List_DateTime_Local = NotificationB7_Data.SendTime,
                        Notification_List_Android_Channel_ID = NotificationB7_Data.Channel_ID,
                        Notification_List_Android_Color = NotificationB7_Data.Color,
                        Notification_List_Android_LED_Color = NotificationB7_Data.LED_Color,
                        Notification_List_Android_Icon_Name = NotificationB7_Data.Icon,
                    });
                }

                // The pattern is empty when vibration is off; when it is on, a one-entry pattern
                // is passed to the Android builder.
                long[] vibratePattern = new long[] { };
                if (NotificationB7_Data.Vibrate)
                {
                    vibratePattern = new long[] { 500 };
                }

                var request = new NotificationRequest
                {
                    NotificationId = UID,
                    Description = NotificationB7_Data.Message,
                    Title = NotificationB7_Data.Title,
                    ReturningData = CoreCoding.SerializeToJson(DictStore),
                    Schedule = new NotificationRequestSchedule
                    {
                        NotifyTime = NotificationB7_Data.SendTime
                    }
                };



                // Channel, colors, icon and vibration only apply on Android; on other systems the
                // request carries just the ID, text, data and time.
                if (CoreConfig.Operation_System == CoreDevice.Android)
                {
                    request.Android = new AndroidOptionsBuilder()
                        .WithChannelId(NotificationB7_Data.Channel_ID)
                        .WithColor(NotificationB7_Data.Color)
                        .WithLedColor(NotificationB7_Data.LED_Color)
                        .WithIconSmallName(new AndroidIcon(NotificationB7_Data.Icon))
                        .WithVibrationPattern(vibratePattern)
                        .Build();
                }


                await NotificationCenter.Current.Show(request);
                PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification Send show right");
            }
            catch (Exception ex)
            {
                PrivaLix.debug.CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

        }

        /// <summary>
        /// Shows again every stored row of the given type, in ascending time order, and reuses each
        /// row's stored ID rather than a new one. Its ReturningData holds only Type, so
        /// notifications rebuilt here carry no Link for CoreNotification_Open to launch. The Track
        /// calls with true and false bracket the whole run.
        /// </summary>
        public static async void Refresh(string Notification_Type_In)
        {
            PrivaLix.debug.CorePerformance.Track("CoreNotification Refresh " + Notification_Type_In, true);
            try
            {

                int UID = 0;


                UID = Get_New_ID();
                List<table_notification_list> MemberList = Query<table_notification_list>("select * from notification_list where Notification_List_Type=? order by Notification_List_DateTime_Local ASC", Notification_Type_In);
                foreach (var Ref in MemberList)
                {

                    long[] vibratePattern = new long[] { };
                    // Send stores vibration as 1 or 0; only exactly 1 turns the pattern on.
                    if (Ref.Notification_List_Vibration == 1)
                    {
                        vibratePattern = new long[] { 500 };
                    }

                    var request = new NotificationRequest
                    {
                        NotificationId = Ref.Notification_List_ID,
                        Description = Ref.Notification_List_Message,
                        Title = Ref.Notification_List_Title,
                        ReturningData = CoreCoding.SerializeToJson(new Dictionary<string, string> { { "Type", Ref.Notification_List_Type } }),
                        Schedule = new NotificationRequestSchedule
                        {
                            NotifyTime = Ref.Notification_List_DateTime_Local
                        }
                    };



                    if (CoreConfig.Operation_System == CoreDevice.Android)
                    {
                        request.Android = new AndroidOptionsBuilder()
                            .WithChannelId(Ref.Notification_List_Android_Channel_ID)
                            .WithColor(Ref.Notification_List_Android_Color)
                            .WithLedColor(Ref.Notification_List_Android_LED_Color)
                            .WithIconSmallName(new AndroidIcon(Ref.Notification_List_Android_Icon_Name))
                            .WithVibrationPattern(vibratePattern)
                            .Build();
                    }


                    NotificationCenter.Current.Show(request);

                }
            }
            catch (Exception ex)
            {
                PrivaLix.debug.CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            PrivaLix.debug.CorePerformance.Track("CoreNotification Refresh " + Notification_Type_In, false);
        }

        /// <summary>
        /// Get the next notification of the selected type and interval
        /// </summary>
        /// <param name="Notification_Type_In"></param>
        /// <param name="Notification_Interval_In"></param>
        /// <returns></returns>
        public static table_notification_list First_By_Type_And_Interval(string Notification_Type_In, string Notification_Interval_In)
        {
            PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification First_By_Type_And_Interval " + Notification_Type_In + " " + Notification_Interval_In);
            
            try
            {
                // An empty interval returns null without a query. Otherwise the query returns at
                // most one row: the earliest of this type and interval whose local time is at or
                // after now, so past rows are skipped. Null comes back when nothing matches or the
                // query throws.
                if (string.IsNullOrEmpty(Notification_Interval_In))
                {
                    // no interval - return nothing
                    return null;
                }
                else
                {
                    // search db
                    List<table_notification_list> MemberList = Query<table_notification_list>("select * from notification_list where Notification_List_Type=? and Notification_List_Interval=? and Notification_List_DateTime_Local>=? order by Notification_List_DateTime_Local ASC limit 1", Notification_Type_In, Notification_Interval_In, CoreClock.DateTimeNow(CoreClock.Clock_Format_Local));
                    if (MemberList.Count > 0)
                    {
                        PrivaLix.debug.CoreLog.debugJSON("PushB7 CoreNotification First_By_Type_And_Interval Found",MemberList[0]);
                        return MemberList[0];
                    }
                    else
                    {
                        PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification First_By_Type_And_Interval empty");
                        return null;
                    }
                }

               

            }
            catch (Exception ex)
            {
                PrivaLix.debug.CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            return null;
        }

        /// <summary>
        /// Returns the next notification ID by trying three paths in order. First, the stored
        /// counter Notification_List_ID_Highest plus one, when the counter is above zero. Next,
        /// once the database is initialized, the highest stored row ID plus one. Last, a random
        /// base plus one. Every path saves the returned value as the counter, so later calls count
        /// up from it. Example: a counter of 42 yields 43 and stores 43.
        /// </summary>
        private static int Get_New_ID()
        {
            PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification Get_New_ID start");
            Random rnd = new Random();
            // Next excludes its upper bound, so the base lies in 10000 to 999998 and the fallback
            // ID, after adding one, lies in 10001 to 999999.
            int Random_NUID = rnd.Next(10000, 999999);
            int NUID_out = 0;
            try
            {

                if (Get< int>("Notification_List_ID_Highest") > 0)
                {
                    NUID_out = Get< int>("Notification_List_ID_Highest") + 1;
                    Save<int>("Notification_List_ID_Highest", NUID_out);
                    return NUID_out;
                }

                // Reached only when the counter is zero or below; an empty table falls through to
                // the random ID.
                if (CoreDB_Property.Initialize_Finish)
                {
                    List<table_notification_list> MemberList = Query<table_notification_list>("select * from notification_list where 1 order by Notification_List_ID DESC limit 1");
                    if (MemberList.Count > 0)
                    {
                        NUID_out = MemberList[0].Notification_List_ID + 1;
                        PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification Get_New_ID return " + NUID_out.ToString());
                        Save<int>("Notification_List_ID_Highest", NUID_out);
                        return NUID_out;
                    }
                }
                PrivaLix.debug.CoreLog.debug("PushB7 CoreNotification Get_New_ID last " + Random_NUID.ToString());

            }
            catch (Exception ex)
            {
                // An error in the lookups falls through to the random fallback instead of leaving
                // the method.
                PrivaLix.debug.CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
            NUID_out = Random_NUID + 1;
            Save<int>("Notification_List_ID_Highest", NUID_out);
            return NUID_out;

        }

    }
}
