// Stands in for AiForms.Renderers.Section (package AiForms.SettingsView): one group of a SettingsView —
// a header label (Title), its cells one below the other, and a footer label (FooterText). Its XAML
// children are the cells. Empty header and footer labels are hidden.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace AiForms.Renderers
{
    [ContentProperty(nameof(Cells))]
    public class Section : ContentView
    {
        readonly Label Header_Label = new Label { IsVisible = false, Padding = new Thickness(10, 12, 10, 4) };
        readonly StackLayout Cell_Stack = new StackLayout { Spacing = 1 };
        readonly Label Footer_Label = new Label { IsVisible = false, Padding = new Thickness(10, 4, 10, 12) };

        /// <summary>The SettingsView this section is shown in; null until it is added to one.</summary>
        internal SettingsView Settings_View;

        /// <summary>The cells, in the order shown.</summary>
        public ObservableCollection<CellBase> Cells { get; } = new ObservableCollection<CellBase>();

        public Section()
        {
            Content = new StackLayout { Spacing = 0, Children = { Header_Label, Cell_Stack, Footer_Label } };
            Cells.CollectionChanged += Cells_CollectionChanged;
        }

        void Cells_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Cell_Stack.Children.Clear();
            foreach (CellBase cell in Cells)
            {
                Cell_Stack.Children.Add(cell);
            }
            Apply_Look();
        }

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Section), null,
            propertyChanged: (b, o, n) => Show_Text(((Section)b).Header_Label, (string)n));
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public static readonly BindableProperty FooterTextProperty = BindableProperty.Create(nameof(FooterText), typeof(string), typeof(Section), null,
            propertyChanged: (b, o, n) => Show_Text(((Section)b).Footer_Label, (string)n));
        public string FooterText { get => (string)GetValue(FooterTextProperty); set => SetValue(FooterTextProperty, value); }

        static void Show_Text(Label label, string text)
        {
            label.Text = text;
            label.IsVisible = !string.IsNullOrEmpty(text);
        }

        /// <summary>Takes the look of the SettingsView it is in, for itself and its cells.</summary>
        internal void Apply_Look()
        {
            SettingsView view = Settings_View;
            if (view == null)
            {
                return;
            }
            Header_Label.BackgroundColor = view.HeaderBackgroundColor;
            SettingsView.Style_Label(Header_Label, view.HeaderTextColor, view.HeaderFontSize);
            SettingsView.Style_Label(Footer_Label, view.FooterTextColor, view.FooterFontSize);
            // The one-unit gaps between the cells show this colour as their separator lines.
            Cell_Stack.BackgroundColor = view.SeparatorColor;
            foreach (CellBase cell in Cells)
            {
                cell.Apply_Look(view);
            }
        }
    }
}
