/*
 * Builds a compiled-XAML layer page, logging when construction starts and passing any failure from
 * loading its markup to the exception handler instead of throwing.
 */
using System;
using PrivaLix.debug;
using PrivaLix.helper;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Grid = Xamarin.Forms.Grid;

namespace PrivaLix.layer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class layerDB_Is_Initaling_Right_Now : LayerPage
    {
        public layerDB_Is_Initaling_Right_Now()
        {
            CoreLog.debug("layerDB_Is_Initaling_Right_Now start");
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // Because the exception is caught here, the page is still constructed even when
                // its markup failed to load.
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }
    }
}
