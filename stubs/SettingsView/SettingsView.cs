// Stands in for AiForms.Renderers.SettingsView (package AiForms.SettingsView, assembly SettingsView):
// a settings list built from plain Xamarin.Forms views. Its XAML children are Sections, shown one below
// the other; the look properties (colours and font sizes) are bindable so a Style can set them, and are
// passed on to the sections' headers, footers and cells.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace AiForms.Renderers
{
    [ContentProperty(nameof(Root))]
    public class SettingsView : ContentView
    {
        readonly StackLayout Section_Stack = new StackLayout { Spacing = 0 };

        /// <summary>The sections, in the order shown.</summary>
        public ObservableCollection<Section> Root { get; } = new ObservableCollection<Section>();

        public SettingsView()
        {
            Content = Section_Stack;
            Root.CollectionChanged += Root_CollectionChanged;
        }

        void Root_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The shown stack follows the collection; every section gets this view's look.
            Section_Stack.Children.Clear();
            foreach (Section section in Root)
            {
                section.Settings_View = this;
                Section_Stack.Children.Add(section);
                section.Apply_Look();
            }
        }

        /// <summary>Passes the look properties on to every section and cell.</summary>
        void Apply_Look()
        {
            foreach (Section section in Root)
            {
                section.Apply_Look();
            }
        }

        static BindableProperty Look_Property<T>(string name, T default_value) =>
            BindableProperty.Create(name, typeof(T), typeof(SettingsView), default_value,
                propertyChanged: (b, o, n) => ((SettingsView)b).Apply_Look());

        /// <summary>Rows take the height of their content (always so in this stack of views).</summary>
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(SettingsView), false);
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }

        /// <summary>The colour of the one-unit line between cells.</summary>
        public static readonly BindableProperty SeparatorColorProperty = Look_Property(nameof(SeparatorColor), Color.Default);
        public Color SeparatorColor { get => (Color)GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }

        public static readonly BindableProperty HeaderBackgroundColorProperty = Look_Property(nameof(HeaderBackgroundColor), Color.Default);
        public Color HeaderBackgroundColor { get => (Color)GetValue(HeaderBackgroundColorProperty); set => SetValue(HeaderBackgroundColorProperty, value); }

        public static readonly BindableProperty HeaderTextColorProperty = Look_Property(nameof(HeaderTextColor), Color.Default);
        public Color HeaderTextColor { get => (Color)GetValue(HeaderTextColorProperty); set => SetValue(HeaderTextColorProperty, value); }

        /// <summary>Font sizes of -1 (the default) leave the label's own size.</summary>
        public static readonly BindableProperty HeaderFontSizeProperty = Look_Property(nameof(HeaderFontSize), -1.0);
        public double HeaderFontSize { get => (double)GetValue(HeaderFontSizeProperty); set => SetValue(HeaderFontSizeProperty, value); }

        public static readonly BindableProperty FooterTextColorProperty = Look_Property(nameof(FooterTextColor), Color.Default);
        public Color FooterTextColor { get => (Color)GetValue(FooterTextColorProperty); set => SetValue(FooterTextColorProperty, value); }

        public static readonly BindableProperty FooterFontSizeProperty = Look_Property(nameof(FooterFontSize), -1.0);
        public double FooterFontSize { get => (double)GetValue(FooterFontSizeProperty); set => SetValue(FooterFontSizeProperty, value); }

        public static readonly BindableProperty CellBackgroundColorProperty = Look_Property(nameof(CellBackgroundColor), Color.Default);
        public Color CellBackgroundColor { get => (Color)GetValue(CellBackgroundColorProperty); set => SetValue(CellBackgroundColorProperty, value); }

        public static readonly BindableProperty CellTitleColorProperty = Look_Property(nameof(CellTitleColor), Color.Default);
        public Color CellTitleColor { get => (Color)GetValue(CellTitleColorProperty); set => SetValue(CellTitleColorProperty, value); }

        public static readonly BindableProperty CellTitleFontSizeProperty = Look_Property(nameof(CellTitleFontSize), -1.0);
        public double CellTitleFontSize { get => (double)GetValue(CellTitleFontSizeProperty); set => SetValue(CellTitleFontSizeProperty, value); }

        public static readonly BindableProperty CellValueTextColorProperty = Look_Property(nameof(CellValueTextColor), Color.Default);
        public Color CellValueTextColor { get => (Color)GetValue(CellValueTextColorProperty); set => SetValue(CellValueTextColorProperty, value); }

        public static readonly BindableProperty CellValueTextFontSizeProperty = Look_Property(nameof(CellValueTextFontSize), -1.0);
        public double CellValueTextFontSize { get => (double)GetValue(CellValueTextFontSizeProperty); set => SetValue(CellValueTextFontSizeProperty, value); }

        public static readonly BindableProperty CellDescriptionColorProperty = Look_Property(nameof(CellDescriptionColor), Color.Default);
        public Color CellDescriptionColor { get => (Color)GetValue(CellDescriptionColorProperty); set => SetValue(CellDescriptionColorProperty, value); }

        public static readonly BindableProperty CellDescriptionFontSizeProperty = Look_Property(nameof(CellDescriptionFontSize), -1.0);
        public double CellDescriptionFontSize { get => (double)GetValue(CellDescriptionFontSizeProperty); set => SetValue(CellDescriptionFontSizeProperty, value); }

        /// <summary>The colour of the cells' switches when on.</summary>
        public static readonly BindableProperty CellAccentColorProperty = Look_Property(nameof(CellAccentColor), Color.Default);
        public Color CellAccentColor { get => (Color)GetValue(CellAccentColorProperty); set => SetValue(CellAccentColorProperty, value); }

        /// <summary>The background of a pressed cell; kept as set, a console tap has no pressed state.</summary>
        public static readonly BindableProperty SelectedColorProperty = Look_Property(nameof(SelectedColor), Color.Default);
        public Color SelectedColor { get => (Color)GetValue(SelectedColorProperty); set => SetValue(SelectedColorProperty, value); }

        /// <summary>Sets a label's colour, and its font size when one is given (above 0).</summary>
        internal static void Style_Label(Label label, Color color, double font_size)
        {
            label.TextColor = color;
            if (font_size > 0)
            {
                label.FontSize = font_size;
            }
        }
    }
}
