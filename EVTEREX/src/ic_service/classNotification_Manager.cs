/*
 * Schedules local reminders for the children in the global child list and for the pay dates stored
 * in the database. Check_All_Notification runs on a background task and asks
 * CoreNotification_Manager to resync a type when CoreClock.checkDaysDiffs reports the 14-day span
 * for that type's last-sync time in CoreRun. Create_Type_Notification builds and sends the
 * NotificationB7 entries for the one type it is named with. The birthday and benefit types each
 * need their CoreRun flag to be on, while KGZAlarm has no flag. Every failure goes to
 * CoreExceptionHandler.SentryException and is not rethrown.
 */
using System.Drawing;
using PrivaLix.interfaces;
using System;
using System.Threading.Tasks;
using PrivaLix.helper;
using System.Collections.Generic;
using EVTEREX.ic_viewmodel;
using EVTEREX.evnetixmodel;
using PrivaLix.viewmodel;
using PrivaLix.manager;
using PrivaLix;
using PrivaLix.config;
using PrivaLix.debug;
using EVTEREX.ic_db;

[assembly: Xamarin.Forms.Dependency(typeof(EVTEREX.ic_service.classNotification_Manager))]

namespace EVTEREX.ic_service
{
    /// <summary>
    /// The assembly attribute above registers this class with Xamarin.Forms DependencyService, so
    /// callers resolve it through INotification_Manager.
    /// </summary>
    class classNotification_Manager : INotification_Manager
    {
        public void Check_All_Notification()
        {
            CoreLog.debug("classNotification_Manager Check_All_Notification start");

            // Fire-and-forget, so the method returns before any check has run. The try/catch sits
            // inside the task because an exception would otherwise stay in the unobserved task.
            Task.Run(async () =>
            {
                try
                {

                    // KGZAlarm is checked on every call, with no on/off setting, unlike the two
                    // types below.
                    if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("Notification_KGZAlarm_Last_Sync_DateTime"), CoreClock.Clock_Format_UTC, 14))
                    {
                        CoreNotification_Manager.Resync_Type_Notification("KGZAlarm");
                    }

                    // The birthday type is resynced only while the user has it switched on.
                    if (CoreRun.Get<bool>("Notification_Child_Birthday"))
                    {
                        if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("Notification_Child_Birthday_Last_Sync_DateTime"), CoreClock.Clock_Format_UTC, 14))
                        {
                            CoreNotification_Manager.Resync_Type_Notification("Child_Birthday");
                        }
                    }

                    if (CoreRun.Get<bool>("Notification_Child_Benefit"))
                    {
                        if (CoreClock.checkDaysDiffs(CoreRun.Get<DateTime>("Notification_Child_Benefit_Last_Sync_DateTime"), CoreClock.Clock_Format_UTC, 14))
                        {
                            CoreNotification_Manager.Resync_Type_Notification("Child_Benefit");
                        }
                    }

                }
                catch (Exception ex)
                {
                    CoreExceptionHandler.SentryException(ex);
                }
            });
        }

        public void Create_Type_Notification(string Notification_Type_In, viewmodelCoreNotification_Interval CoreNotification_Interval_In)
        {
            CoreLog.debug("classNotification_Manager Create_Type_Notification "+ Notification_Type_In + " start");

            try
            {
                // Default time of day: 10:00:00 is 36000 seconds, added later to each reminder
                // date. Math.Round changes nothing for a whole number of seconds.
                double Hour_In_Seconds = Math.Round((TimeSpan.Parse("10:00:00").TotalSeconds),0);

                if (Notification_Type_In == "Child_Benefit")
                {
                    // The setting is stored without seconds, so ":00" is appended. For example,
                    // "08:30" becomes "08:30:00", which is 30600 seconds. An unparsable setting
                    // throws, the catch below takes it, and nothing is sent for this call.
                    Hour_In_Seconds = Math.Round((TimeSpan.Parse(CoreRun.Get<String>("Notification_Hour_Child_Benefit") + ":00").TotalSeconds),0);
                }
                else if (Notification_Type_In == "Child_Birthday")
                {
                    Hour_In_Seconds = Math.Round((TimeSpan.Parse(CoreRun.Get<String>("Notification_Hour_Child_Birthday") + ":00").TotalSeconds),0);
                }

				CoreLog.debug("SyncNotification add seconds " + Hour_In_Seconds.ToString());

                if (Notification_Type_In == "KGZAlarm") {

					CoreLog.debug("SyncNotification Resync add KGZAlarm");

					// A copy of the observable collection is iterated, so later changes to
					// Child_List_OC do not affect this loop.
					List<viewmodelChild_List_Row> Child_List_OC_Here =
						new List<viewmodelChild_List_Row>(Pagemodel_Holder.Pagemodel_Global_Instance.Child_List_OC);

					for (int count = 0; count < Child_List_OC_Here.Count; count++)
					{
						viewmodelChild_List_Row CoreChild_List_Row_Here = Child_List_OC_Here[count];

						// Compared with local now, as the six month limit below.
						if (CoreChild_List_Row_Here.Child_Supplement_Valid_Remember_DateTime > CoreClock.DateTimeNow(CoreClock.Clock_Format_Local))
						{
							// Only supplement reminders whose date is still ahead of local now get
							// a notification.
							CoreLog.debug("SyncNotification Resync add KGZAlarm to notification list " + CoreChild_List_Row_Here.Child_Supplement_Valid_Remember_DateTime.ToString());

							DateTime Notification_DateTime = CoreChild_List_Row_Here.Child_Supplement_Valid_Remember_DateTime.AddSeconds(Hour_In_Seconds);

							CoreLog.debug("SyncNotification Resync add KGZAlarm notification in " + Notification_DateTime.ToString());

							// Reminders more than six months ahead are skipped on this pass. The
							// birthday and benefit branches apply the same limit.
							if (Notification_DateTime < CoreClock.DateTimeNow(CoreClock.Clock_Format_Local).AddMonths(6))
							{

								// Notification_Key carries the Child_ID, which ties each KGZAlarm
								// entry to one child.
								CoreNotification.Send(new NotificationB7()
								{
									Channel_ID = CorePushConfig.Notification_ID_Global,
									Color = Color.Green.ToArgb(),
									Icon = "notification_icon",
									Title = Translator.Instance["App_Name"],
									Message = String.Format(Translator.Instance["Child_Benefit_Supplement_Expired"], CoreChild_List_Row_Here.Child_Name, CoreChild_List_Row_Here.Child_Supplement_Valid_Till_Date_DE),
									Vibrate = CoreRun.Get<bool>("Notification_Vibrate"),
									Notify_DateTime_Local = Notification_DateTime,
									Notification_Type = Notification_Type_In,
									Notification_Key = CoreChild_List_Row_Here.Child_ID.ToString()
								});

							}

						}
					}
				}

				if (Notification_Type_In == "Child_Birthday")
				{

					if (CoreRun.Get<bool>("Notification_Child_Birthday"))
					{

						CoreLog.debug("SyncNotification Resync add Child_Birthday");

						List<viewmodelChild_List_Row> Child_List_OC_Here =
							new List<viewmodelChild_List_Row>(Pagemodel_Holder.Pagemodel_Global_Instance.Child_List_OC);

						for (int count = 0; count < Child_List_OC_Here.Count; count++)
						{

							viewmodelChild_List_Row CoreChild_List_Row_Here = Child_List_OC_Here[count];

							CoreLog.debug("SyncNotification Resync add Child_Birthday to notification list " + CoreChild_List_Row_Here.Child_Birthday_Next_Local.ToString());

							// subtractRange moves the next birthday back by the interval chosen in
							// the settings, then the time-of-day offset is added.
							DateTime Notification_DateTime = CoreClock.subtractRange(CoreChild_List_Row_Here.Child_Birthday_Next_Local, CoreRun.Get<String>("Notification_Interval_Before_Child_Birthday")).AddSeconds(Hour_In_Seconds);

							CoreLog.debug("SyncNotification Resync add Child_Birthday notification in " + Notification_DateTime.ToString());

							// A reminder is sent only if it lies after now and before now plus six
							// months. Both bounds are strict.
							if (Notification_DateTime >
								CoreClock.DateTimeNow(CoreClock.Clock_Format_Local))
							{

								if (Notification_DateTime < CoreClock.DateTimeNow(CoreClock.Clock_Format_Local).AddMonths(6))
								{

									// The last format argument is Child_Age + 1, the age the child
									// reaches on the coming birthday.
									CoreNotification.Send(new NotificationB7()
									{
										Channel_ID = CorePushConfig.Notification_ID_Global,
										Color = Color.Green.ToArgb(),
										Icon = "notification_icon",
										Title = Translator.Instance["Notification_Child_Birthday_Title"],
										Message = String.Format(Translator.Instance["Notification_Child_Birthday_Text"], CoreChild_List_Row_Here.Child_Name, CoreClock.getDate(CoreChild_List_Row_Here.Child_Birthday_Next_Local, CoreClock.Clock_Format_Local), CoreChild_List_Row_Here.Child_Age + 1),
										Vibrate = CoreRun.Get<bool>("Notification_Vibrate"),
										Notify_DateTime_Local = Notification_DateTime,
										Notification_Type = Notification_Type_In,
										Notification_Key = CoreChild_List_Row_Here.Child_ID.ToString()
									});

								}

							}

						}

					}

				}

				if (Notification_Type_In == "Child_Benefit")
				{

					// Benefit reminders need the setting to be on. No reminders are made when the
					// stored end number is "50".
					if (CoreRun.Get<bool>("Notification_Child_Benefit") && CoreRun.Get<String>("Child_Benefit_End_Number") != "50")
					{

						CoreLog.debug("SyncNotification Resync add Child_Benefit");

						// This is a parameterized query for pay dates of the user's end number
						// that lie strictly between now and four months ahead, in ascending order.
						List<table_pay_date_list> query_results_for_find = CoreDB.Query<table_pay_date_list>("select * from pay_date_list" + " where "
																	  + "Child_Pay_Number=?" + " and "
																	  + "Pay_Date>?" + " and "
																	  + "Pay_Date<?"
																	  + " order by Pay_Date ASC", CoreRun.Get<String>("Child_Benefit_End_Number"), CoreClock.DateTimeNow(CoreClock.Clock_Format_Local), CoreClock.DateTimeNow(CoreClock.Clock_Format_Local).AddMonths(4)
																	  );

						foreach (table_pay_date_list find_result in query_results_for_find)
						{
							
							CoreLog.debug("SyncNotification Resync add Child_Benefit to notification list " + find_result.Pay_Date);

							// Pay_Date is stored as text in yyyy-MM-dd form and parses to midnight
							// of that day. Any other form throws, which ends the loop through the
							// outer catch, but entries sent before that stay sent.
							DateTime Notification_DateTime_Orginal = DateTime.ParseExact(find_result.Pay_Date, "yyyy-MM-dd",
											System.Globalization.CultureInfo.InvariantCulture);

							// Midnight plus the offset, for example 36000 seconds, gives 10:00 on
							// the pay day.
							DateTime Notification_DateTime = Notification_DateTime_Orginal.AddSeconds(Hour_In_Seconds);

							CoreLog.debug("SyncNotification Resync add Child_Benefit notification in " + Notification_DateTime.ToString());

							if (Notification_DateTime < CoreClock.DateTimeNow(CoreClock.Clock_Format_Local).AddMonths(6))
							{

								// Unlike the other two types, no Notification_Key is set here.
								CoreNotification.Send(new NotificationB7()
								{
									Channel_ID = CorePushConfig.Notification_ID_Global,
									Color = Color.Green.ToArgb(),
									Icon = "notification_icon",
									Title = Translator.Instance["Notification_Child_Benefit_Transferred"],
									Message = Translator.Instance["Notification_Child_Benefit"],
									Vibrate = CoreRun.Get<bool>("Notification_Vibrate"),
									Notify_DateTime_Local = Notification_DateTime,
									Notification_Type = Notification_Type_In
								});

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
