/*
 * Builds this page from its compiled XAML and binds it to a page model held by
 * Pagemodel_CoreHolder, with timing and error reporting around the work.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PrivaLix.helper;
using PrivaLix.pagemodel;
using PrivaLix.debug;

namespace PrivaLix.page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageUser_Self_Edit : ContentPage
    {
        
        public pageUser_Self_Edit()
        {
            var MethodName = "UserB7 " + nameof(pageUser_Self_Edit);
            CorePerformance.Track(MethodName, true);
            try
            {
                InitializeComponent();
                this.BindingContext = Pagemodel_CoreHolder.Pagemodel_User_Self_Edit_Instance;
            }
            catch (Exception ex)
            {
                // The exception is reported and swallowed, so the page is still created, possibly
                // without content or a binding context.
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
            // This call sits outside the try, so timing ends even when construction fails.
            CorePerformance.Track(MethodName, false);
        }
    }
}
