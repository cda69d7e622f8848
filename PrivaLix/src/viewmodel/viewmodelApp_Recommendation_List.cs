/*
 * Describes one recommended app with its icon, text, and store and Facebook links for display in a
 * list.
 */
using System;
using Xamarin.Forms;

namespace PrivaLix.viewmodel
{
    public class viewmodelApp_Recommendation_List
    {
        public String Icon { get; set; }

        public ImageSource IconSource
        {
            get
            {
                // Icon must hold an absolute URI string; the Uri then converts implicitly to a
                // URI-based ImageSource.
                Uri icon = new Uri(Icon);
                return icon;
            }
        }

        public String Title { get; set; }
        public String Description { get; set; }
        public String Facebook_ID { get; set; }
        public String Facebook_Page_Url { get; set; }
        public String Play_Store_Name { get; set; }
        public String Play_Store_Url { get; set; }
        public String APP_Store_Name { get; set; }
        public String APP_Store_Url { get; set; }
    }
}
