/*
 * Holds a Facebook user's name, email, access token and picture source as plain settable
 * properties for data binding.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace PrivaLix.viewmodel
{
    public class FacebookProfile : INotifyPropertyChanged
    {
        public String FullName { get; set; }
        public String Email { get; set; }
        public String Token { get; set; }
        public UriImageSource Picture { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
