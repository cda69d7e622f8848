using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using EVTEREX.Converters;
using Xamarin.Forms;

namespace EVTEREX.ic_helper
{
    /// <summary>
    /// One tab: the title shown in the header and the view shown below it while the tab is
    /// selected. IsCurrent is true for the selected tab only.
    /// </summary>
    public class TabItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public TabItem(string headerText, View content)
        {
            HeaderText = headerText;
            Content = content;
        }

        string headerText;
        public string HeaderText
        {
            get { return headerText; }
            set { headerText = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("HeaderText")); }
        }

        public View Content { get; set; }

        bool isCurrent;
        public bool IsCurrent
        {
            get { return isCurrent; }
            set
            {
                if (isCurrent != value)
                {
                    isCurrent = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsCurrent"));
                }
            }
        }
    }

    /// <summary>
    /// The argument of PositionChangingEventHandler (TabViewControlInterfaces.cs); nothing raises it.
    /// </summary>
    public class PositionChangingEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The argument of PositionChangedEventHandler (TabViewControlInterfaces.cs); nothing raises it.
    /// </summary>
    public class PositionChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Tab strip: a horizontally scrolling header row with one tappable title per tab (the
    /// selected one underlined) and the selected tab's content below it. Tabs come from
    /// ItemSource; the first tab added to an empty strip is selected. SelectedTabIndex is -1
    /// while there is no tab.
    /// </summary>
    public class TabViewControl : ContentView
    {
        public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create(nameof(ItemSource), typeof(ObservableCollection<TabItem>), typeof(TabViewControl), null,
            propertyChanged: (bindable, oldValue, newValue) => ((TabViewControl)bindable).ItemSource_Changed((ObservableCollection<TabItem>)oldValue, (ObservableCollection<TabItem>)newValue));

        public static readonly BindableProperty SelectedTabIndexProperty = BindableProperty.Create(nameof(SelectedTabIndex), typeof(int), typeof(TabViewControl), -1,
            propertyChanged: (bindable, oldValue, newValue) => ((TabViewControl)bindable).Show_Selected_Tab());

        public static readonly BindableProperty HeaderBackgroundColorProperty = BindableProperty.Create(nameof(HeaderBackgroundColor), typeof(Color), typeof(TabViewControl), Color.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((TabViewControl)bindable).Header_Scroll.BackgroundColor = (Color)newValue);

        public static readonly BindableProperty HeaderTabTextFontSizeProperty = BindableProperty.Create(nameof(HeaderTabTextFontSize), typeof(double), typeof(TabViewControl), 14d,
            propertyChanged: (bindable, oldValue, newValue) => ((TabViewControl)bindable).Build_Header());

        public static readonly BindableProperty HeaderSelectionUnderlineColorProperty = BindableProperty.Create(nameof(HeaderSelectionUnderlineColor), typeof(Color), typeof(TabViewControl), Color.White,
            propertyChanged: (bindable, oldValue, newValue) => ((TabViewControl)bindable).Build_Header());

        /// <summary>
        /// Width of each header column: Auto sizes a title to its text, an absolute value gives
        /// every title that width, Star shares the row.
        /// </summary>
        public static readonly BindableProperty TabSizeOptionProperty = BindableProperty.Create(nameof(TabSizeOption), typeof(GridLength), typeof(TabViewControl), GridLength.Auto,
            propertyChanged: (bindable, oldValue, newValue) => ((TabViewControl)bindable).Build_Header());

        private readonly ScrollView Header_Scroll;
        private readonly Grid Header_Grid;
        private readonly ContentView Content_Holder;

        public TabViewControl()
        {
            Header_Grid = new Grid { ColumnSpacing = 0, RowSpacing = 0, Padding = 0 };
            Header_Scroll = new ScrollView { Orientation = ScrollOrientation.Horizontal, HorizontalScrollBarVisibility = ScrollBarVisibility.Never, Content = Header_Grid };
            Content_Holder = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };

            var main_Grid = new Grid { RowSpacing = 0, ColumnSpacing = 0, Padding = 0 };
            main_Grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            main_Grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            main_Grid.Children.Add(Header_Scroll, 0, 0);
            main_Grid.Children.Add(Content_Holder, 0, 1);
            Content = main_Grid;

            ItemSource = new ObservableCollection<TabItem>();
        }

        public ObservableCollection<TabItem> ItemSource
        {
            get { return (ObservableCollection<TabItem>)GetValue(ItemSourceProperty); }
            set { SetValue(ItemSourceProperty, value); }
        }

        public int SelectedTabIndex
        {
            get { return (int)GetValue(SelectedTabIndexProperty); }
            set { SetValue(SelectedTabIndexProperty, value); }
        }

        public Color HeaderBackgroundColor
        {
            get { return (Color)GetValue(HeaderBackgroundColorProperty); }
            set { SetValue(HeaderBackgroundColorProperty, value); }
        }

        public double HeaderTabTextFontSize
        {
            get { return (double)GetValue(HeaderTabTextFontSizeProperty); }
            set { SetValue(HeaderTabTextFontSizeProperty, value); }
        }

        public Color HeaderSelectionUnderlineColor
        {
            get { return (Color)GetValue(HeaderSelectionUnderlineColorProperty); }
            set { SetValue(HeaderSelectionUnderlineColorProperty, value); }
        }

        public GridLength TabSizeOption
        {
            get { return (GridLength)GetValue(TabSizeOptionProperty); }
            set { SetValue(TabSizeOptionProperty, value); }
        }

        public void AddTab(TabItem tab)
        {
            ItemSource.Add(tab);
        }

        /// <summary>
        /// Removes every tab from the strip; the TabItems themselves stay usable.
        /// </summary>
        public void RemoveAllTab()
        {
            ItemSource.Clear();
        }

        /// <summary>
        /// Selects the tab at position. A position outside the tabs is ignored. Animated scrolls
        /// the header to the new title with animation.
        /// </summary>
        public void SetPosition(int position, bool Animated)
        {
            if (position < 0 || position >= ItemSource.Count)
            {
                return;
            }
            SelectedTabIndex = position;
            Scroll_To_Selected(Animated);
        }

        /// <summary>
        /// Scrolls the header so the selected title is in view again (after a size change).
        /// </summary>
        public void Rescroll()
        {
            Scroll_To_Selected(false);
        }

        private void Scroll_To_Selected(bool Animated)
        {
            int index = SelectedTabIndex;
            if (index < 0 || index >= Header_Grid.Children.Count)
            {
                return;
            }
            // Measuring and scrolling need a platform; without one (or before layout) the header
            // just stays where it is.
            try
            {
                Header_Scroll.ScrollToAsync(Header_Grid.Children[index], ScrollToPosition.Center, Animated);
            }
            catch (Exception)
            {
            }
        }

        private void ItemSource_Changed(ObservableCollection<TabItem> oldValue, ObservableCollection<TabItem> newValue)
        {
            if (oldValue != null)
            {
                oldValue.CollectionChanged -= Tabs_CollectionChanged;
            }
            if (newValue != null)
            {
                newValue.CollectionChanged += Tabs_CollectionChanged;
            }
            Tabs_Changed();
        }

        private void Tabs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Tabs_Changed();
        }

        /// <summary>
        /// Keeps the selection on a tab that exists: an empty strip has -1, a strip that gets its
        /// first tab selects it, a strip that shrank below the selection selects its last tab.
        /// </summary>
        private void Tabs_Changed()
        {
            Build_Header();
            int count = ItemSource == null ? 0 : ItemSource.Count;
            if (count == 0)
            {
                SelectedTabIndex = -1;
            }
            else if (SelectedTabIndex < 0)
            {
                SelectedTabIndex = 0;
            }
            else if (SelectedTabIndex >= count)
            {
                SelectedTabIndex = count - 1;
            }
            Show_Selected_Tab();
        }

        private void Build_Header()
        {
            if (Header_Grid == null)
            {
                return;
            }
            Header_Grid.Children.Clear();
            Header_Grid.ColumnDefinitions.Clear();
            if (ItemSource == null)
            {
                return;
            }
            var underline_Converter = new SelectedTabHeaderToTabBackgroundColorConverter();
            for (int i = 0; i < ItemSource.Count; i++)
            {
                TabItem tab = ItemSource[i];
                int position = i;

                var title = new Label
                {
                    FontSize = HeaderTabTextFontSize,
                    TextColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.NoWrap,
                    Padding = new Thickness(12, 10),
                    BindingContext = tab
                };
                title.SetBinding(Label.TextProperty, "HeaderText");

                var underline = new BoxView { HeightRequest = 3, BindingContext = tab };
                underline.SetBinding(BoxView.ColorProperty, new Binding("IsCurrent", converter: underline_Converter, converterParameter: this));

                var header_Tab = new StackLayout { Spacing = 0, Padding = 0, Children = { title, underline } };
                var tap = new TapGestureRecognizer();
                tap.Tapped += (sender, e) => SetPosition(position, true);
                header_Tab.GestureRecognizers.Add(tap);
                // The title itself is tappable too, so a tap on the text selects the tab.
                var tap_Title = new TapGestureRecognizer();
                tap_Title.Tapped += (sender, e) => SetPosition(position, true);
                title.GestureRecognizers.Add(tap_Title);

                Header_Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = TabSizeOption });
                Header_Grid.Children.Add(header_Tab, i, 0);
            }
        }

        private void Show_Selected_Tab()
        {
            if (Content_Holder == null)
            {
                return;
            }
            int index = SelectedTabIndex;
            View selected_View = null;
            if (ItemSource != null)
            {
                for (int i = 0; i < ItemSource.Count; i++)
                {
                    ItemSource[i].IsCurrent = (i == index);
                }
                if (index >= 0 && index < ItemSource.Count)
                {
                    selected_View = ItemSource[index].Content;
                }
            }
            if (Content_Holder.Content != selected_View)
            {
                Content_Holder.Content = selected_View;
                // A hosted page that wants to know it is shown gets told.
                if (selected_View is ITabViewControlTabItem focus_Item)
                {
                    focus_Item.TabViewControlTabItemFocus();
                }
            }
        }
    }
}
