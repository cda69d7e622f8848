/*
 * Provides a base page for overlay layers: a transparent page with a dimmed, tappable backdrop and
 * a content area placed on top of it. Callers set ContentToPrepare, the positions, FullScreen and
 * an optional binding context before the page first appears. The first OnAppearing then puts the
 * content either into a scroll view with a 20 margin or, in full screen, directly into the stack.
 * A backdrop tap goes through SendBackgroundClick, which asks the overridable OnBackgroundClicked
 * whether to close and, if so, closes the page via the shared layer navigation.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Essentials;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using System.Threading.Tasks;
using ScrollView = Xamarin.Forms.ScrollView;

namespace PrivaLix.helper
{
    /// <summary>
    /// LayerPage
    /// </summary>
    public class LayerPage : ContentPage
    {

        #region props
        /// <summary>
        /// position prop
        /// </summary>
        public static readonly BindableProperty HorizontalPositionProperty = BindableProperty.Create("HorizontalPosition", typeof(LayoutOptions), typeof(LayerPage), LayoutOptions.FillAndExpand);
        /// <summary>
        /// position prop
        /// </summary>
        public static readonly BindableProperty VerticalPositionProperty = BindableProperty.Create("VerticalPosition", typeof(LayoutOptions), typeof(LayerPage), LayoutOptions.FillAndExpand);
        /// <summary>
        /// fullscreen
        /// </summary>
        public static readonly BindableProperty FullScreenProperty = BindableProperty.Create("FullScreen", typeof(bool), typeof(LayerPage), false);
        /// <summary>
        /// content prop
        /// </summary>
        public static readonly BindableProperty ContentToPrepareProperty = BindableProperty.Create("ContentToPrepare", typeof(View), typeof(LayerPage));
        /// <summary>
        /// binding context prop
        /// </summary>
        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create("BindingContext", typeof(object), typeof(LayerPage));
        /// <summary>
        /// Defaults to true, so a layer closes on a backdrop tap unless this is set to false or
        /// OnBackgroundClicked is overridden.
        /// </summary>
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create("CloseWhenBackgroundIsClicked", typeof(bool), typeof(LayerPage), true);
        #endregion
        #region fields
        /// <summary>
        /// prop
        /// </summary>
        bool Layer_Added_Content;
        /// <summary>
        /// relative layout
        /// </summary>
        RelativeLayout Relative_Layout;
        /// <summary>
        /// stack
        /// </summary>
        StackLayout Stack_Layout;
        /// <summary>
        /// scroll view
        /// </summary>
        ScrollView Scroll_View;
        #endregion
        #region  properties
        /// <summary>
        /// popup position on screen
        /// </summary>
        public LayoutOptions HorizontalPosition {
            set { SetValue ( HorizontalPositionProperty , value ); }
            get { return ( LayoutOptions ) GetValue ( HorizontalPositionProperty ); }
        }
        /// <summary>
        /// popup position on screen
        /// </summary>
        public LayoutOptions VerticalPosition {
            set { SetValue ( VerticalPositionProperty , value ); }
            get { return ( LayoutOptions ) GetValue ( VerticalPositionProperty ); }
        }
        /// <summary>
        /// fullscreen mode
        /// </summary>
        public bool FullScreen {
            set { SetValue ( FullScreenProperty , value ); }
            get { return ( bool ) GetValue ( FullScreenProperty ); }
        }
        /// <summary>
        /// content to show
        /// </summary>
        public View ContentToPrepare {
            set { SetValue ( ContentToPrepareProperty , value ); }
            get { return ( View ) GetValue ( ContentToPrepareProperty ); }
        }
        /// <summary>
        /// BindingContext to Bind on Layer
        /// </summary>
        public object BindingContext {
            set { SetValue ( BindingContextProperty , value ); }
            // This property hides the page's inherited BindingContext; its value only reaches the
            // content when OnAppearing copies it to the base property.
            get { return ( object ) GetValue ( BindingContextProperty ); }
        }

        /// <summary>
        /// close layer on background click
        /// </summary>
        public bool CloseWhenBackgroundIsClicked {
            set { SetValue ( CloseWhenBackgroundIsClickedProperty , value ); }
            get { return ( bool ) GetValue ( CloseWhenBackgroundIsClickedProperty ); }
        }

        /// <summary>
        /// Subclasses can override this to decide on each tap whether the backdrop closes the
        /// layer, for example by running their own handling and returning false; the default just
        /// returns CloseWhenBackgroundIsClicked.
        /// </summary>
        protected virtual bool OnBackgroundClicked ( ) {
            return CloseWhenBackgroundIsClicked;
        }
        #endregion
        /// <summary>
        /// constructor
        /// </summary>
        public LayerPage ( ) {

            // On iOS the page is presented over full screen so the page underneath stays visible
            // through the transparent background and the dim backdrop.
            On<Xamarin.Forms.PlatformConfiguration.iOS> ( ).SetModalPresentationStyle ( UIModalPresentationStyle.OverFullScreen );

            debug.CoreLog.debug ( "LayerPage start" );

            BackgroundColor = Color.Transparent;

            //root
            AbsoluteLayout aborlute_layout = new AbsoluteLayout ( );
            //background
            Relative_Layout = new RelativeLayout {
                VerticalOptions = LayoutOptions.FillAndExpand ,
                HorizontalOptions = LayoutOptions.FillAndExpand ,
                BackgroundColor = Color.Black ,
                Opacity = .4
            };

            TapGestureRecognizer background_tap = new TapGestureRecognizer ( );
            background_tap.Tapped += ( sender , e ) => {
                SendBackgroundClick ( );
            };
            Relative_Layout.GestureRecognizers.Add ( background_tap );
            // With AbsoluteLayoutFlags.All the rectangle is proportional, so 0, 0, 1, 1 makes the
            // backdrop cover the whole page.
            aborlute_layout.Children.Add ( Relative_Layout , new Rectangle ( 0 , 0 , 1 , 1 ) , AbsoluteLayoutFlags.All );

            //content area
            //stack
            Stack_Layout = new StackLayout ( ) { Margin = new Thickness ( 0 ) };
            //scroll
            Scroll_View = new ScrollView {
                VerticalScrollBarVisibility = ScrollBarVisibility.Always,
            };
            // The scroll view is the stack's default child; content that is not full screen goes
            // inside it so tall content can scroll.
            Stack_Layout.Children.Add ( Scroll_View );

            debug.CoreLog.debug ( "LayerPage content before" );

            // Added after the backdrop, the stack is drawn above it with the same full-page
            // proportional bounds.
            aborlute_layout.Children.Add (
                Stack_Layout ,
                    new Rectangle ( 0 , 0 , 1 , 1 ) ,
                    AbsoluteLayoutFlags.All );

            Content = aborlute_layout;
        }

        /// <summary>
        /// on appearing
        /// </summary>
        protected override void OnAppearing ( ) {
            debug.CoreLog.debug ( "LayerPage OnAppearing" );
            base.OnAppearing ( );
            //should only add once to prevent filling stack 2x
            if ( !Layer_Added_Content ) {
                // The flag is set first, so later appearances, such as returning to this page,
                // skip the insertion entirely, and changes to these properties after the first
                // appearance are not applied.
                Layer_Added_Content = true;

                if ( FullScreen ) {
                    Stack_Layout.Margin = new Thickness ( 0 );
                    // Full screen removes the scroll view from the stack, so the content sits
                    // directly in the stack with no margin or scrolling.
                    Stack_Layout.Children.Clear ( );
                    Stack_Layout.Children.Add ( ContentToPrepare );
                    debug.CoreLog.debug ( "LayerPage is FullScreen" );
                } else {
                    // The 20 margin leaves a band of backdrop visible around the layer content.
                    Stack_Layout.Margin = new Thickness ( 20 );
                    Scroll_View.Content = ContentToPrepare;
                }

                // The positions are applied to the stack, so with the default FillAndExpand the
                // content area fills the page inside its margin.
                Stack_Layout.HorizontalOptions = HorizontalPosition;
                Stack_Layout.VerticalOptions = VerticalPosition;

                //bind content
                if ( BindingContext != null ) {
                    debug.CoreLog.debug ( "LayerPage Binding Parent Context" );
                    // Assigning the base property is what passes the context on to the inserted
                    // content; a null value leaves the inherited context unchanged.
                    base.BindingContext = BindingContext;
                }
            }
            debug.CoreLog.debug ( "LayerPage content now" );
        }

        public async Task SendBackgroundClick ( ) {
            debug.CoreLog.debug ( "LayerPage SendBackgroundClick" );
            if ( OnBackgroundClicked ( ) ) {
                // The close is awaited, so callers that await this method resume only after the
                // navigation has closed the layer.
                await CoreViewmodel.CoreLayerNavigation_Instance.Close ( this );
            }
        }
    }
}
