/*
 * Plain data record for one notification: numeric id, type string, title, message and a local
 * date-time, with no change notification.
 */
using System;
using System.Runtime.CompilerServices;
using PrivaLix.interfaces;
using PrivaLix.config;
using PrivaLix.helper;
using Xamarin.Forms;


namespace PrivaLix.viewmodel
{
    public class viewmodelNotification
    {
        public int Notification_ID { get; set; }
        public string Notification_Type { get; set; }
        public string Notify_Title { get; set; }
        public string Notify_Message { get; set; }
        public DateTime Notify_DateTime_Local { get; set; }
    }
}
