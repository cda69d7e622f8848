// Stands in for AiForms.Renderers.CellBase (package AiForms.SettingsView): the common part of the
// SettingsView cells — a row with the Title label (and the Description label below it, hidden when
// empty) on the left and the cell's own value view on the right. A cell disabled through IsEnabled
// disables all its views.
using Xamarin.Forms;

namespace AiForms.Renderers
{
    public abstract class CellBase : ContentView
    {
        protected readonly Label Title_Label = new Label { VerticalTextAlignment = TextAlignment.Center };
        protected readonly Label Description_Label = new Label { IsVisible = false };

        /// <summary>
        /// Lays out the row; value_view (may be null) is the cell's own part on the right, or the
        /// whole row when value_is_row (then the cell shows its title in that view itself).
        /// </summary>
        protected CellBase(View value_view, bool value_is_row = false)
        {
            var grid = new Grid
            {
                Padding = new Thickness(10, 6),
                ColumnSpacing = 8,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                },
            };
            if (value_is_row)
            {
                grid.Children.Add(value_view, 0, 2, 0, 1);
            }
            else
            {
                grid.Children.Add(new StackLayout { Spacing = 2, VerticalOptions = LayoutOptions.Center, Children = { Title_Label, Description_Label } }, 0, 0);
                if (value_view != null)
                {
                    value_view.VerticalOptions = LayoutOptions.Center;
                    grid.Children.Add(value_view, 1, 0);
                }
            }
            Content = grid;
        }

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(CellBase), null,
            propertyChanged: (b, o, n) => ((CellBase)b).OnTitleChanged((string)n));
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        protected virtual void OnTitleChanged(string title)
        {
            Title_Label.Text = title;
        }

        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(CellBase), null,
            propertyChanged: (b, o, n) =>
            {
                var cell = (CellBase)b;
                cell.Description_Label.Text = (string)n;
                cell.Description_Label.IsVisible = !string.IsNullOrEmpty((string)n);
            });
        public string Description { get => (string)GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == IsEnabledProperty.PropertyName)
            {
                Set_Enabled(Content, IsEnabled);
            }
        }

        /// <summary>Forms does not pass IsEnabled down to children, so the row's views take it here.</summary>
        static void Set_Enabled(Element element, bool enabled)
        {
            if (element is VisualElement visual)
            {
                visual.IsEnabled = enabled;
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                Set_Enabled(child, enabled);
            }
        }

        /// <summary>Takes the SettingsView's cell look: background, title, description and value.</summary>
        internal void Apply_Look(SettingsView view)
        {
            BackgroundColor = view.CellBackgroundColor;
            SettingsView.Style_Label(Title_Label, view.CellTitleColor, view.CellTitleFontSize);
            SettingsView.Style_Label(Description_Label, view.CellDescriptionColor, view.CellDescriptionFontSize);
            Apply_Value_Look(view);
        }

        /// <summary>Styles the cell's own value view.</summary>
        protected abstract void Apply_Value_Look(SettingsView view);
    }
}
