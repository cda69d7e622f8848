/*
 * Carries one local notification's content and timing. It fills its title, sound, icon and colours
 * from shared defaults when created, and works out whether and when it should fire.
 */
using System;
using PrivaLix.config;

namespace PrivaLix.viewmodel
{
    public class NotificationB7
    {

        public static String DefaultTitle { get; set; }
        public static String DefaultSound { get; set; }

        public Int32 Id { get; set; }
        public String Channel_ID { get; set; }
        /// <summary>
        /// Initializers run at construction, so changing DefaultTitle or DefaultSound later leaves
        /// existing instances unchanged.
        /// </summary>
        public String Title { get; set; } = DefaultTitle;
        public String Message { get; set; }
        public String Notification_Type { get; set; }
        public String Notification_Key { get; set; }
        public String Notification_Interval { get; set; }
        public String Notification_Url { get; set; }
        public String Icon { get; set; } = CorePushConfig.Notification_Icon;
        public Boolean Vibrate { get; set; }
        public Int32 Color { get; set; } = CorePushConfig.Notification_Color;
        public Int32 LED_Color { get; set; } = CorePushConfig.Notification_LED_Color;
        public String Sound { get; set; } = DefaultSound;
        public DateTime? Notify_DateTime_Local { get; set; }
        public DateTime? Date { get; set; }

        /// <summary>
        /// True when either date is set, which matches the cases where SendTime uses a stored time.
        /// </summary>
        public Boolean IsScheduled
        {
            get
            {
                if (Date.HasValue || Notify_DateTime_Local.HasValue)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Date wins over Notify_DateTime_Local when both are set. With neither set, the result is
        /// five seconds after the moment the property is read, so each read gives a later value.
        /// </summary>
        public DateTime SendTime
        {
            get
            {
                DateTime result = DateTime.Now.AddSeconds(5);

                if (Date.HasValue)
                {
                    result = Date.Value;
                }
                else if (Notify_DateTime_Local.HasValue)
                {
                    result = Notify_DateTime_Local.Value;
                }

                return result;
            }
        }
    }
}
