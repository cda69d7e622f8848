/*
 * Keeps calendar markers in a dictionary keyed by each item's Date_US string, so at most one
 * marker per day is stored. Add keeps the first marker for a day, AddOrReplace lets the newest
 * win, and Contains and Delete match by day rather than by object. GetByDate looks a day up by its
 * yyyy-MM-dd key.
 */
using System.Collections.Generic;

namespace EasyCalendarControl
{
    public class Calendar_Date_Marker_List
    {
        /// <summary>
        /// Internal, so code in this assembly can read it directly. Each key must equal its item's
        /// Date_US, or GetByDate and Contains will miss it.
        /// </summary>
        internal Dictionary<string,Calendar_Date_Marker_Item > Calendar_Date_Marker_List_Origin = new Dictionary<string, Calendar_Date_Marker_Item>();

        public int Count
        {
            get { return Calendar_Date_Marker_List_Origin.Count; }
        }
        /// <summary>
        /// For a duplicate day the stored marker stays and the new one is silently dropped. An item
        /// whose Date was never set has a null Date_US, and ContainsKey then throws
        /// ArgumentNullException.
        /// </summary>
        public void Add(Calendar_Date_Marker_Item Date_Marker_Item_In)
        {
            if (!Calendar_Date_Marker_List_Origin.ContainsKey(Date_Marker_Item_In.Date_US))
            {
                Calendar_Date_Marker_List_Origin.Add(Date_Marker_Item_In.Date_US, Date_Marker_Item_In);
            }
        }
        /// <summary>
        /// Items go in list order, so if the list holds two markers for one day, the first wins. An
        /// empty list does nothing.
        /// </summary>
        public void Add(List<Calendar_Date_Marker_Item> Date_Marker_Item_List_In)
        {
            if (Date_Marker_Item_List_In.Count > 0)
            {
                foreach (Calendar_Date_Marker_Item x in Date_Marker_Item_List_In)
                {
                    if (!Calendar_Date_Marker_List_Origin.ContainsKey(x.Date_US))
                    {
                        Calendar_Date_Marker_List_Origin.Add(x.Date_US, x);
                    }
                }
            }
        }
        public void AddOrReplace(Calendar_Date_Marker_Item Date_Marker_Item_In)
        {
            if (!Calendar_Date_Marker_List_Origin.ContainsKey(Date_Marker_Item_In.Date_US))
            {
                Calendar_Date_Marker_List_Origin.Add(Date_Marker_Item_In.Date_US, Date_Marker_Item_In);
            }
            else
            {
                Calendar_Date_Marker_List_Origin[Date_Marker_Item_In.Date_US] = Date_Marker_Item_In;
            } 
        }
        /// <summary>
        /// If the list holds two markers for one day, the later one overwrites the earlier and is
        /// the one kept.
        /// </summary>
        public void AddOrReplace(List<Calendar_Date_Marker_Item> Date_Marker_Item_List_In)
        {
            if (Date_Marker_Item_List_In.Count > 0)
            {
                foreach (Calendar_Date_Marker_Item x in Date_Marker_Item_List_In)
                {
                    if (!Calendar_Date_Marker_List_Origin.ContainsKey(x.Date_US))
                    {
                        Calendar_Date_Marker_List_Origin.Add(x.Date_US, x);
                    }
                    else
                    {
                        Calendar_Date_Marker_List_Origin[x.Date_US] = x;
                    }
                }
            }
        }

        /// <summary>
        /// Matches on day only, so a different item with the same Date counts as contained.
        /// </summary>
        public bool Contains(Calendar_Date_Marker_Item Date_Marker_Item_List_In)
        {
            return Calendar_Date_Marker_List_Origin.ContainsKey(Date_Marker_Item_List_In.Date_US);
        }

        /// <summary>
        /// Removes whatever marker is stored for that day, even if it is a different object. A day
        /// with no marker is ignored.
        /// </summary>
        public void Delete(Calendar_Date_Marker_Item Date_Marker_Item_In)
        {
            if (Calendar_Date_Marker_List_Origin.ContainsKey(Date_Marker_Item_In.Date_US))
            {
                Calendar_Date_Marker_List_Origin.Remove(Date_Marker_Item_In.Date_US);
            }
        }
        public void Delete(List<Calendar_Date_Marker_Item> Date_Marker_Item_List_In)
        {
            if (Date_Marker_Item_List_In.Count > 0)
            {
                foreach (Calendar_Date_Marker_Item x in Date_Marker_Item_List_In)
                {
                    if (Calendar_Date_Marker_List_Origin.ContainsKey(x.Date_US))
                    {
                        Calendar_Date_Marker_List_Origin.Remove(x.Date_US);
                    }
                }
            }
        }

        /// <summary>
        /// The key must be in yyyy-MM-dd form, as the item's Date setter builds it. An unknown or
        /// differently formatted string returns null instead of throwing.
        /// </summary>
        public Calendar_Date_Marker_Item GetByDate(string Date_US_In)
        {
            if (Calendar_Date_Marker_List_Origin.ContainsKey(Date_US_In))
            {
                return Calendar_Date_Marker_List_Origin[Date_US_In];
            }
            else
            {
                return null;
            }
        }

        public void Clear()
        {
            Calendar_Date_Marker_List_Origin.Clear();
        }
    }
}
