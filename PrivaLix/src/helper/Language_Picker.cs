/*
 * Builds a tappable, rounded grey bar that shows a globe icon, the translated word for language
 * and, in a highlighted pill on the right, the currently selected language. Tapping it opens the
 * language change layer through the shared layer navigation. The constructor keeps references to
 * both labels and then subscribes to the shared run view model's property changes. When the
 * selected language changes, both texts are re-read and updated on the main thread.
 */
using System;
using System.Reflection;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix.helper {
    /// <summary>
    /// language picker button and label
    /// </summary>
    public class Language_Picker : Frame {

        #region labels

        /// <summary>
        /// These fields belong to each picker, so every instance refreshes its own labels.
        /// </summary>
        private Label _title_label;
        private Label _lang_label;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public Language_Picker ( ) {

            // Clipping to bounds together with the corner radius keeps the children inside the
            // rounded corners, and zero padding lets the image and the inner pill reach the edge.
            BackgroundColor = Color.FromHex("#bfbfbf");
            CornerRadius = 20;
            Padding = 0;
            Margin = new Thickness ( 0 , 0 , 0 , 15 );
            HasShadow = false;
            IsClippedToBounds = true;
            TapGestureRecognizer tap = new TapGestureRecognizer ( );
            tap.Tapped += ( sender , e ) => {
                // Each tap creates a new language change layer; the picker itself changes no
                // language.
                CoreViewmodel.CoreLayerNavigation_Instance.Open ( new layer.layerLanguage_Change ( ) );
            };
            GestureRecognizers.Add ( tap );

            Content = new StackLayout {
                Orientation = StackOrientation.Horizontal ,
                Spacing = 0 ,
                Children = {
                    new Image {
                        // The image is an embedded resource looked up by its manifest name in the
                        // assembly that contains ImageResourceExtension, so the name must match
                        // that resource's embedded name exactly.
                        Source = ImageSource.FromResource("PrivaLix.images.language_globel.png",typeof(ImageResourceExtension).GetTypeInfo().Assembly),
                        HeightRequest=30,
                        Margin=new Thickness( 5 , 5 , 0 , 5 )
                    },
                    ( _title_label = new Label {
                        Text = Translator.Instance["Language"],
                        TextColor = Color.FromHex("#4c4c4c") ,
                        FontSize = ( double ) ( OnIdiom<double> ) Application.Current.Resources["BaseFontSize++"] ,
                        Margin = 5 ,
                        VerticalOptions = LayoutOptions.Center
                    } ) ,
                    new Frame {
                        BackgroundColor=( Color ) Application.Current.Resources["AppHighlight"],
                        CornerRadius=20,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        Padding=new Thickness( 10 , 0 ),
                        HasShadow=false,
                        IsClippedToBounds=true,
                        Content = (_lang_label = new Label {
                            Text = CoreViewmodel.CoreRun_Instance.App_Cache_Data_Language_Selected,
                            TextColor= (Color)Application.Current.Resources["AppHighlightTextColor"],
                            FontSize = ( double ) ( OnIdiom<double> ) Application.Current.Resources["BaseFontSize++++"] ,
                            HorizontalOptions = LayoutOptions.EndAndExpand,
                            LineBreakMode = LineBreakMode.NoWrap,
                            FontAttributes = FontAttributes.Bold,
                            VerticalOptions = LayoutOptions.Center,
                        })
                    },
                }
            };
            // Subscribing comes last so both labels are assigned before the handler can touch
            // them.
            CoreViewmodel.CoreRun_Instance.PropertyChanged += CoreRun_Instance_PropertyChanged;

        }
        #region methods

        /// <summary>
        /// updates the title and the current language in the labels
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void CoreRun_Instance_PropertyChanged ( object sender , System.ComponentModel.PropertyChangedEventArgs e ) {
            debug.CoreLog.debug ( $"Language_Picker CoreRun_Instance_PropertyChanged {e.PropertyName}" );
            try {
                // Only the Language_Selected notification triggers a refresh; every other property
                // name is just logged.
                if ( e.PropertyName == "Language_Selected" ) {
                    // Posting to the main thread lets the notification come from any thread, since
                    // views may only be changed on the UI thread.
                    MainThread.BeginInvokeOnMainThread ( ( ) => {
                        _title_label.Text = Translator.Instance["Language"];
                        _lang_label.Text = CoreViewmodel.CoreRun_Instance.App_Cache_Data_Language_Selected;
                    } );
                }
            } catch ( Exception ex ) {
                debug.CoreExceptionHandler.SentryException ( ex , true );
            }

        }

        #endregion
    }
}
