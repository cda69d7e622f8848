using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PrivaLix.helper
{
    /// <summary>
    /// A button that can show that it is busy: between ButtonClickStart and ButtonClickEnd the
    /// button is hidden and disabled and a running activity indicator takes its place, so it can't
    /// be tapped twice. A tap raises ButtonClicked (sender is this control, not the inner button)
    /// and then runs ButtonCommand; neither starts the busy state by itself.
    /// The inner button takes the app's "Button_With_Busy_Indicator_Button" style.
    /// </summary>
    public class ButtonWithBusyIndicator : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ButtonWithBusyIndicator), "",
            propertyChanged: (bindable, oldValue, newValue) => ((ButtonWithBusyIndicator)bindable).Button_View.Text = (string)newValue);

        public static readonly BindableProperty ButtonCommandProperty = BindableProperty.Create(nameof(ButtonCommand), typeof(ICommand), typeof(ButtonWithBusyIndicator), null);

        /// <summary>
        /// Color.Default keeps the background of the style.
        /// </summary>
        public static readonly BindableProperty ButtonBgColorProperty = BindableProperty.Create(nameof(ButtonBgColor), typeof(Color), typeof(ButtonWithBusyIndicator), Color.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((ButtonWithBusyIndicator)bindable).Set_Button_Bg_Color());

        public event EventHandler ButtonClicked;

        private readonly Button Button_View;
        private readonly ActivityIndicator Busy_Indicator;

        public ButtonWithBusyIndicator()
        {
            Button_View = new Button { HorizontalOptions = LayoutOptions.FillAndExpand };
            Button_View.SetDynamicResource(StyleProperty, "Button_With_Busy_Indicator_Button");
            Button_View.Clicked += Button_View_Clicked;

            Busy_Indicator = new ActivityIndicator { IsRunning = false, IsVisible = false, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            Busy_Indicator.SetDynamicResource(ActivityIndicator.ColorProperty, "AppHighlight");

            // Both sit in the same cell, so the indicator takes the button's place while busy.
            Content = new Grid
            {
                Padding = 0,
                Children = { Button_View, Busy_Indicator }
            };
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public ICommand ButtonCommand
        {
            get { return (ICommand)GetValue(ButtonCommandProperty); }
            set { SetValue(ButtonCommandProperty, value); }
        }

        public Color ButtonBgColor
        {
            get { return (Color)GetValue(ButtonBgColorProperty); }
            set { SetValue(ButtonBgColorProperty, value); }
        }

        /// <summary>
        /// Shows the busy state: the button is disabled and hidden, the indicator runs.
        /// </summary>
        public void ButtonClickStart()
        {
            Button_View.IsEnabled = false;
            Button_View.IsVisible = false;
            Busy_Indicator.IsVisible = true;
            Busy_Indicator.IsRunning = true;
        }

        /// <summary>
        /// Ends the busy state: the indicator stops and the button is back and tappable.
        /// </summary>
        public void ButtonClickEnd()
        {
            Busy_Indicator.IsRunning = false;
            Busy_Indicator.IsVisible = false;
            Button_View.IsVisible = true;
            Button_View.IsEnabled = true;
        }

        private void Set_Button_Bg_Color()
        {
            if (ButtonBgColor == Color.Default)
            {
                Button_View.ClearValue(BackgroundColorProperty);
            }
            else
            {
                Button_View.BackgroundColor = ButtonBgColor;
            }
        }

        private void Button_View_Clicked(object sender, EventArgs e)
        {
            ButtonClicked?.Invoke(this, e);

            ICommand command = ButtonCommand;
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
    }
}
