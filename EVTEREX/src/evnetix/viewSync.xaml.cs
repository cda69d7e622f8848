/*
 * Code-behind for a XAML content view that adds no behaviour of its own; the constructor only
 * builds the compiled layout.
 */
using Xamarin.Forms;
using EVTEREX.ic_class;
using EVTEREX.ic_db;
using EVTEREX.evnetixmodel;
using static EVTEREX.evnetixmodel.Pagemodel_Holder;
using PrivaLix.debug;
using Xamarin.Essentials;
using System.Net.NetworkInformation;


using Permissions = Xamarin.Essentials.Permissions;



using static SQLite.SQLite3;
using Xamarin.Forms.Xaml;
using PrivaLix.debug;
using Xamarin.Forms;
using EVTEREX.evnetixmodel;
using EVTEREX.ic_class;
using PrivaLix.helper;

namespace EVTEREX.evnetix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class viewSync : ContentView
	{
		public viewSync ()
		{
            // InitializeComponent loads the XAML-declared elements, so it must run before any of
            // them are used.
            InitializeComponent();
        }
    }
}
