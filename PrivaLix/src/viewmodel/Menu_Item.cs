/*
 * Describes menu entries and groups them under a heading. An entry's text colour comes from its
 * own hex string or, when that is null, from the app's menu text colour resource.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PrivaLix.viewmodel
{
    public class Menu_Item
    {
        public String Id { get; set; }
        public String Title { get; set; }

        public String Text_Color { get; set; }
        public Color Text_Color_Set {
            get
            {
                if (Text_Color != null)
                {
                    return Color.FromHex(Text_Color);
                }
                else
                {
                    Color menu_background = (Color)Application.Current.Resources["colorMenuText"];
                    return menu_background;
                }
            }
        }

        public String Icon { get; set; }

    }

    public class Menu_List :List<Menu_Item>
    {
        public String Heading { get; set; }

        /// <summary>
        /// Returns the group itself, so a binding can reach a grouped list's items through a named
        /// property.
        /// </summary>
        public List<Menu_Item> Menu_Items { get { return this; } }
    }

}
