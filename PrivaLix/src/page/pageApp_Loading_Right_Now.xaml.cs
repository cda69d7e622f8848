/*
 * Xamarin.Forms page whose content comes from its compiled XAML, with no logic of its own.
 */
using PrivaLix.helper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace PrivaLix.page {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageApp_Loading_Right_Now : ContentPage {
        public pageApp_Loading_Right_Now() {
            // Builds the controls declared in XAML, which must happen before any of them is
            // touched.
            InitializeComponent();
        }
    }
}
