/*
 * Gives static, lazily created access to a single instance of each page model. Each instance is
 * built on the first read of its property, so its constructor work (database queries in
 * Pagemodel_Main, news loading in Pagemodel_News) happens then and not at start-up. Reset_All
 * disposes and clears every instance except the global one, so the next read builds a fresh model.
 * The shared global state and its subscribers therefore outlive a reset.
 */
using PrivaLix.debug;
using PrivaLix;
using PrivaLix.helper;
using PrivaLix.layer;
using PrivaLix.config;
using EVTEREX.ic_db;
using Newtonsoft.Json.Linq;
using Forms9Patch;
using EVTEREX.evnetix;
using System.Collections.Generic;
using Xamarin.Essentials;
using SQLite;

namespace EVTEREX.evnetixmodel
{
    public class Pagemodel_Holder
    {
        // Global start
        private static Pagemodel_Global pagemodel_Global_Instance;
        public static Pagemodel_Global Pagemodel_Global_Instance
        {
            get
            {
                // The constructor runs on first access, and later reads return the same object
                // until a reset; this property itself is never reset.
                if (pagemodel_Global_Instance == null)
                {
                    pagemodel_Global_Instance = new Pagemodel_Global();
                }
                return pagemodel_Global_Instance;
            }
        }
        // Global end

        // Calendar list
        // Month Detail
        private static Pagemodel_Calender_Month_Detail pagemodel_Calender_Month_Detail_Instance;
        /// <summary>
        /// Change_List reads this instance's Tab_Page_List when the detail view is chosen.
        /// </summary>
        public static Pagemodel_Calender_Month_Detail Pagemodel_Calender_Month_Detail_Instance
        {
            get
            {
                if (pagemodel_Calender_Month_Detail_Instance == null)
                {
                    pagemodel_Calender_Month_Detail_Instance = new Pagemodel_Calender_Month_Detail();
                }
                return pagemodel_Calender_Month_Detail_Instance;
            }
        }
        // Month List
        private static Pagemodel_Calender_Month pagemodel_Calender_Month_Instance;
        public static Pagemodel_Calender_Month Pagemodel_Calender_Month_Instance
        {
            get
            {
                if (pagemodel_Calender_Month_Instance == null)
                {
                    pagemodel_Calender_Month_Instance = new Pagemodel_Calender_Month();
                }
                return pagemodel_Calender_Month_Instance;
            }
        }
        // Year List
        private static Pagemodel_Calender_Year pagemodel_Calender_Year_Instance;
        public static Pagemodel_Calender_Year Pagemodel_Calender_Year_Instance
        {
            get
            {
                if (pagemodel_Calender_Year_Instance == null)
                {
                    pagemodel_Calender_Year_Instance = new Pagemodel_Calender_Year();
                }
                return pagemodel_Calender_Year_Instance;
            }
        }
        // Calendar list
        // Others
        private static Pagemodel_First_Start pagemodel_First_Start_Instance;
        public static Pagemodel_First_Start Pagemodel_First_Start_Instance
        {
            get
            {
                if (pagemodel_First_Start_Instance == null)
                {
                    pagemodel_First_Start_Instance = new Pagemodel_First_Start();
                }
                return pagemodel_First_Start_Instance;
            }
        }

        private static Pagemodel_Main pagemodel_Main_Instance;
        public static Pagemodel_Main Pagemodel_Main_Instance
        {
            get
            {
                if (pagemodel_Main_Instance == null)
                {
                    pagemodel_Main_Instance = new Pagemodel_Main();
                }
                return pagemodel_Main_Instance;
            }
        }

        private static Pagemodel_News pagemodel_News_Instance;
        public static Pagemodel_News Pagemodel_News_Instance
        {
            get
            {
                if (pagemodel_News_Instance == null)
                {
                    pagemodel_News_Instance = new Pagemodel_News();
                }
                return pagemodel_News_Instance;
            }
        }

        private static Pagemodel_News_Detail pagemodel_News_Detail_Instance;
        public static Pagemodel_News_Detail Pagemodel_News_Detail_Instance
        {
            get
            {
                if (pagemodel_News_Detail_Instance == null)
                {
                    pagemodel_News_Detail_Instance = new Pagemodel_News_Detail();
                }
                return pagemodel_News_Detail_Instance;
            }
        }

        private static Pagemodel_Child pagemodel_Child_Instance;
        public static Pagemodel_Child Pagemodel_Child_Instance
        {
            get
            {
                if (pagemodel_Child_Instance == null)
                {
                    pagemodel_Child_Instance = new Pagemodel_Child();
                }
                return pagemodel_Child_Instance;
            }
        }

        /// <summary>
        /// Reads the backing fields directly instead of the properties, so models that were never
        /// created are not built just to be disposed. After a field is cleared, the next property
        /// read constructs a new model.
        /// </summary>
        public static void Reset_All()
        {
            if (pagemodel_Calender_Month_Detail_Instance != null)
            {
                pagemodel_Calender_Month_Detail_Instance.Dispose();
                pagemodel_Calender_Month_Detail_Instance = null;
            }

            if (pagemodel_Calender_Month_Instance != null)
            {
                pagemodel_Calender_Month_Instance.Dispose();
                pagemodel_Calender_Month_Instance = null;
            }

            if (pagemodel_Calender_Year_Instance != null)
            {
                pagemodel_Calender_Year_Instance.Dispose();
                pagemodel_Calender_Year_Instance = null;
            }

            // Its Dispose is empty, so this only drops the instance; the next one starts with an
            // empty entry.
            if (pagemodel_First_Start_Instance != null)
            {
                pagemodel_First_Start_Instance.Dispose();
                pagemodel_First_Start_Instance = null;
            }

            if (pagemodel_News_Instance != null)
            {
                pagemodel_News_Instance.Dispose();
                pagemodel_News_Instance = null;
            }

            if (pagemodel_News_Detail_Instance != null)
            {
                pagemodel_News_Detail_Instance.Dispose();
                pagemodel_News_Detail_Instance = null;
            }

            if (pagemodel_Child_Instance != null)
            {
                pagemodel_Child_Instance.Dispose();
                pagemodel_Child_Instance = null;
            }

            if (pagemodel_Main_Instance != null)
            {
                // This Dispose unsubscribes from the global model's PropertyChanged. Without it,
                // the discarded instance would keep getting global events and would stay
                // referenced by the global event.
                pagemodel_Main_Instance.Dispose();
                pagemodel_Main_Instance = null;
            }
        }
    }
}
