/*
 * Event data holding an ad's optional error code, message, domain, reward amount and type.
 */
using System;
namespace PrivaLix
{
    public class AdsEventArgs : EventArgs
    {
        public int? ErrorCode = null;
        public string ErrorMessage;
        public string ErrorDomain;
        public int RewardAmount;
        public string RewardType;
    }
}
