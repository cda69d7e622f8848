/*
 * Backs the side menu: it reads the signed-in user's name and picture from stored run values,
 * exposes the grouped menu entries, and turns a tapped entry into navigation. The login-dependent
 * properties are computed on each read and never raise notifications themselves. Code that changes
 * login state or the stored picture must therefore call User_Has_Login, User_Has_Logout or
 * User_Has_Picture_Change to refresh the bindings. Selection arrives through MenuItemClick, which
 * clears the list's selection before navigating.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Reflection;
using Xamarin.Essentials;
using Xamarin.Forms;
using PrivaLix.helper;
using PrivaLix.db;
using PrivaLix.layer;
using PrivaLix.config;
using PrivaLix.debug;
using System.Windows.Input;

namespace PrivaLix.viewmodel
{
    public class viewmodelCoreMenu : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public String User_Name
        {
            get
            {
                return PrivaLix.CoreRun.Get<String>("User_Login", null);
            }
        }

        public ImageSource Login_Cache_User_Picture_Path_Local_ImageSource
        {
            get
            {
                String path = PrivaLix.CoreRun.Get<String>("Login_Cache_User_Picture_Path_Local", null);

                // A missing or blank path falls back to the default picture embedded in the
                // assembly that holds ImageResourceExtension.
                if (String.IsNullOrWhiteSpace(path))
                {
                    ImageSource Default_User_Picture = ImageSource.FromResource("PrivaLix.images.Default_User_Pic.jpg", typeof(ImageResourceExtension).GetTypeInfo().Assembly);
                    return Default_User_Picture;
                }
                else
                {
                    return CorePictureHelper.ToImageSource(path);
                }
            }
        }

        public ICommand User_Login_Command
        {
            get
            {
                // A new command is built on each read. Its string parameter is ignored, and it
                // always opens the login menu entry.
                return new Command<String>((_ =>
                {
                    PrivaLix.CoreMenu.Navigate_To("menu_user_login");
                }));
            }
        }

        public ICommand User_Self_Edit_Command
        {
            get
            {
                return new Command<String>((_ =>
                {
                    PrivaLix.CoreMenu.Navigate_To("menu_user_self_edit");
                }));
            }
        }

        private List<Menu_List> menuList { get; set; }
        public ListView Menu_ListView { get; set; }
        public CollectionView Menu_CollectionView { get; set; }

        public List<Menu_List> MenuList
        {
            get
            {
                return menuList;
            }
            set
            {
                CoreLog.debug("viewmodelMenu change MenuList");

                menuList = value;
                OnPropertyChanged("MenuList");
            }
        }


        #pragma warning disable CA1822 // Mark members as static
        /// <summary>
        /// The getter always returns null, so a bound selection is never kept and the same entry
        /// can be tapped again.
        /// </summary>
        public Menu_Item MenuItemClick
        #pragma warning restore CA1822 // Mark members as static
        {
            get
            {
                return null;
            }
            set
            {
                // A null value, such as one pushed back when the selection is cleared, returns
                // without navigating.
                if (value == null)
                {
                    return;
                }

                String Menu_ID = value.Id;

                // The CollectionView is preferred when both views are set; otherwise the
                // ListView's selection is cleared.
                if (Menu_CollectionView != null)
                {
                    Menu_CollectionView.SelectedItem = null;
                }
                else
                {
                    Menu_ListView.SelectedItem = null;
                }

                CoreLog.debug("viewmodelMenu open " + Menu_ID);

                CoreMenu.Navigate_To(Menu_ID);
            }
        }

        private Boolean User_Is_Logged_In { get; set; }
        /// <summary>
        /// Both visibility flags come from User_Name alone. A null, empty or whitespace name shows
        /// the logged-out stack and any other name shows the logged-in one, so exactly one of the
        /// two is true.
        /// </summary>
        public Boolean User_Not_Login_Stack_Show
        {
            get
            {
                if(String.IsNullOrWhiteSpace(User_Name) == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public Boolean User_Is_Login_Stack_Show
        {
            get
            {
                if (String.IsNullOrWhiteSpace(User_Name) == true)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }


        /// <summary>
        /// Raises notifications for the computed properties so bindings re-read them after a login.
        /// </summary>
        public void User_Has_Login()
        {
            OnPropertyChanged("User_Is_Login_Stack_Show");
            OnPropertyChanged("User_Not_Login_Stack_Show");
            OnPropertyChanged("User_Name");
        }

        public void User_Has_Picture_Change()
        {
            OnPropertyChanged("Login_Cache_User_Picture_Path_Local_ImageSource");
        }

        public void User_Has_Logout()
        {
            OnPropertyChanged("User_Is_Login_Stack_Show");
            OnPropertyChanged("User_Not_Login_Stack_Show");
        }
    }
}
