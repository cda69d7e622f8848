/*
 * Exposes one bindable command that takes a page name as its string parameter. Running it logs the
 * name and passes it to CoreMenu.Navigate_To. The handler named NotifyPropertyChanged raises no
 * property change.
 */
using Xamarin.Forms;
using PrivaLix;
using System.Windows.Input;
using Xamarin.Forms.Xaml;
using PrivaLix.debug;
using PrivaLix.config;
using Xamarin.Essentials;
using Forms9Patch;

namespace EVTEREX.ic_event
{
    public class onClickPageChange
    {
        public ICommand OnClickPageChange { get; private set; }
        public onClickPageChange()
        {
            OnClickPageChange = new Command<string>(this.NotifyPropertyChanged);
        }
        void NotifyPropertyChanged(string pageName)
        {
            CoreLog.debug("onClickPageChange click on " + pageName, false);
            CoreMenu.Navigate_To(pageName);
        }
    }
}
