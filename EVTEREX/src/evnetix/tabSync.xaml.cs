/*
 * Code-behind for a XAML-compiled Xamarin.Forms page that does nothing beyond loading its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrivaLix.helper;
using System.Net.Http;
using CsvHelper;
using static PrivaLix.helper.Translator;


namespace EVTEREX.evnetix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class tabSync : ContentPage
    {
        public tabSync()
        {
            // Builds the controls declared in XAML; they stay null until this runs.
            InitializeComponent();
        }
    }
}
