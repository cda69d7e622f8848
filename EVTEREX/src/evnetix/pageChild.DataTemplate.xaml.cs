/*
 * Builds the per-item view for a list of children: LoadDataTemplate returns a DataTemplate whose
 * factory lambda assembles a fresh StackLayout tree each time the template is instantiated. Item
 * fields such as name, birthday, zodiac, case, validity, benefit amounts and supplement dates come
 * from bindings against the item's BindingContext. Fixed captions instead bind to the
 * Translator.Instance indexer. Several sections are shown or hidden through IsVisible bindings to
 * boolean item properties, and every tap on an item is routed to the page's OnChildSelected
 * handler.
 */
using PrivaLix.helper;
using EVTEREX.ic_helper;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EVTEREX.evnetix
{
    public partial class pageChild : ContentPage
    {
        public DataTemplate LoadDataTemplate()
        {
            // The lambda runs once per instantiated item, not when LoadDataTemplate is called, so
            // resource lookups and casts below fail only at item creation if a key is missing or
            // holds another type.
            return new DataTemplate(() =>
            {
                // Each item gets its own recognizer, but all of them share the page's single
                // OnChildSelected handler.
                var tapGestureRecognizer = new TapGestureRecognizer();
                // Tap handling goes through the page's OnChildSelected; the tapped StackLayout carries
                // the item's BindingContext, which is what identifies the selected child.
                tapGestureRecognizer.Tapped += OnChildSelected;

                // Root of the item; sections are stacked vertically in the order they are added:
                // name, birthday/zodiac grid, case, count note, valid, not valid, supplement,
                // expired, separator.
                var childBox = new StackLayout();

                childBox.GestureRecognizers.Add(tapGestureRecognizer);

                // The "colorGreen" resource must be a Color and "BaseFontSize" an OnIdiom<double>;
                // the double cast then picks the value for the current device idiom.
                var lblChildName = new Label { TextColor = (Color) Application.Current.Resources["colorGreen"], FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"), HorizontalOptions = LayoutOptions.FillAndExpand, FontSize = (double)(OnIdiom<double>)Application.Current.Resources["BaseFontSize"] };
                lblChildName.SetBinding (Label.TextProperty, "Child_Name");
                childBox.Children.Add(lblChildName);

                // Two-column grid: "40*" and "60*" are star widths, so a 300-unit-wide item gives
                // columns of 120 and 180; the two "Auto" rows size to their content.
                var gridInfo = new Grid { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
                gridInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("40*") });
                gridInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("60*") });
                gridInfo.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                gridInfo.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                var lblBirthday = new Label { TextColor = (Color) Application.Current.Resources["TextColor"], FontSize = (double)(OnIdiom<double>)Application.Current.Resources["BaseFontSize"] };
                // The explicit source makes this caption read the "Birthday" entry of the
                // translator's indexer instead of a property of the item, so it follows the
                // translator rather than the item data.
                lblBirthday.SetBinding(Label.TextProperty, new Binding("[Birthday]", source: PrivaLix.helper.Translator.Instance));
                // Grid.Children.Add(view, column, row): caption in column 0, row 0, with the bound
                // date placed beside it in column 1.
                gridInfo.Children.Add(lblBirthday, 0, 0);
                var lblBirthdayDate = new Label { TextColor = (Color)Application.Current.Resources["TextColor"], FontSize = (double)(OnIdiom<double>)Application.Current.Resources["BaseFontSize"], HorizontalOptions=LayoutOptions.EndAndExpand };
                lblBirthdayDate.SetBinding(Label.TextProperty, "Child_Birth_Text");
                gridInfo.Children.Add(lblBirthdayDate, 1, 0);

                var lblZodiac = new Label { TextColor = (Color)Application.Current.Resources["TextColor"], FontSize = (double)(OnIdiom<double>)Application.Current.Resources["BaseFontSize"] };
                lblZodiac.SetBinding(Label.TextProperty, new Binding("[Zodiac]", source: PrivaLix.helper.Translator.Instance));
                gridInfo.Children.Add(lblZodiac, 0, 1);

                // The zodiac badge uses fixed RGB colors rather than theme resources, so it keeps
                // the same red background with light text whatever the app resources contain.
                var zodiacBoxView = new Frame { BackgroundColor = Color.FromRgb(242, 73, 73), HasShadow = false, CornerRadius = 3, Padding=4, HorizontalOptions = LayoutOptions.EndAndExpand };
                
                var zodiacStack = new StackLayout { Orientation=StackOrientation.Horizontal, Padding = new Thickness(0) };
                // Icon size comes from the idiom-dependent "IconWidthHeightZodiac" resource,
                // applied to both height and width so the icon stays square.
                var zodiacView = new Plugin.Iconize.IconImage { HeightRequest = (double)(OnIdiom<double>)Application.Current.Resources["IconWidthHeightZodiac"], WidthRequest = (double)(OnIdiom<double>)Application.Current.Resources["IconWidthHeightZodiac"], IconColor = Color.FromRgb(242, 242, 242), VerticalOptions = LayoutOptions.CenterAndExpand };
                // The icon shown is whatever the item's Child_Birthday_Zodiac_Icon yields, set
                // through the Iconize IconProperty.
                zodiacView.SetBinding(Plugin.Iconize.IconImage.IconProperty, "Child_Birthday_Zodiac_Icon");
                zodiacStack.Children.Add(zodiacView);
                // This reads the resource key "BaseFontSize---" as written; a missing key throws
                // KeyNotFoundException and the cast requires an OnIdiom<double>, so the resource must exist
                // with that exact name.
                var lblZodiacViewName = new Label { FontSize = (double)(OnIdiom<double>)Application.Current.Resources["BaseFontSize---"], TextColor = Color.FromRgb(242, 242, 242), FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"), VerticalOptions = LayoutOptions.CenterAndExpand };
                lblZodiacViewName.SetBinding(Label.TextProperty, "Child_Birthday_Zodiac");
                zodiacStack.Children.Add(lblZodiacViewName);
                // Frame holds one child, so the icon and zodiac name are first grouped in the
                // horizontal stack and that stack becomes the frame content.
                zodiacBoxView.Content = zodiacStack;

                gridInfo.Children.Add(zodiacBoxView, 1, 1);

                childBox.Children.Add(gridInfo);

                // IsVisibleProperty here resolves to the static bindable property inherited by the
                // page, which is the same one every VisualElement uses, so binding it on the grid
                // controls the grid's own visibility.
                var caseGrid = new Grid();
                caseGrid.SetBinding(IsVisibleProperty, "Child_Case_Visible");
                caseGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("40*") });
                caseGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("60*") });
                caseGrid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                var lblCase = new Label { TextColor = (Color)Application.Current.Resources["TextColor"], FontSize = (double)(OnIdiom<double>)Application.Current.Resources["BaseFontSize"] };
                lblCase.SetBinding(Label.TextProperty, new Binding("[Case]", source: PrivaLix.helper.Translator.Instance));
                caseGrid.Children.Add(lblCase,0,0);
                // Caption and case text share one row; this label is limited to two wrapped lines,
                // with AutoFit by width used to fit long case text into the 60* column.
                var lblCaseText = new Forms9Patch.Label { Lines = 2, AutoFit = Forms9Patch.AutoFit.Width, LineBreakMode = LineBreakMode.WordWrap, TextColor = (Color)Application.Current.Resources["TextColor"], HorizontalTextAlignment=(TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"), FontSize = (double)(OnIdiom<double>)Application.Current.Resources["BaseFontSize"] };
                lblCaseText.SetBinding(Label.TextProperty, "Child_Case_Text");
                caseGrid.Children.Add(lblCaseText, 1, 0);

                childBox.Children.Add(caseGrid);

                var onlyCountStack = new StackLayout();
                // Shows only a translated fixed text; the item contributes nothing here except the
                // Child_Only_Count_Visible flag.
                onlyCountStack.SetBinding(IsVisibleProperty, "Child_Only_Count_Visible");
                var lblOnlyCount = new Label { TextColor = (Color)Application.Current.Resources["TextColor"], HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"), FontSize = (double)(OnIdiom<double>)Application.Current.Resources["BaseFontSize"] };
                lblOnlyCount.SetBinding(Label.TextProperty, new Binding("[Page_Child_Only_Count]", source: PrivaLix.helper.Translator.Instance));
                onlyCountStack.Children.Add(lblOnlyCount);

                childBox.Children.Add(onlyCountStack);

                var validStackCount = new StackLayout { Orientation = StackOrientation.Horizontal };
                // The horizontal stack wraps a single grid, so the visibility flag toggles the
                // whole valid row at once.
                validStackCount.SetBinding(IsVisibleProperty, "Child_Show_Valid_Text");
                var validGridInfo = new Grid { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
                validGridInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("80*") });
                validGridInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("20*") });

                var lblValidText = new Forms9Patch.Label { Lines = 1, AutoFit = Forms9Patch.AutoFit.Width, TextColor = (Color)Application.Current.Resources["colorGreen"], FontSize = (double)(OnIdiom<double>)Application.Current.Resources["BaseFontSize"] };
                // Both this green label and the red one below bind the same Child_Valid_Text;
                // which one appears depends on Child_Show_Valid_Text versus
                // Child_Show_Not_Valid_Text, so the item's flags decide the color of the message.
                lblValidText.SetBinding(Label.TextProperty, "Child_Valid_Text");
                validGridInfo.Children.Add(lblValidText, 0, 0);

                var lblBenefitAmountValidText = new Label { TextColor = (Color)Application.Current.Resources["TextColor"], FontSize = (double)(OnIdiom<double>)Application.Current.Resources["BaseFontSize"], FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("Bold"), HorizontalTextAlignment= (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End") };
                lblBenefitAmountValidText.SetBinding(Label.TextProperty, "Child_Benefit_Amount_Text");
                validGridInfo.Children.Add(lblBenefitAmountValidText, 1, 0);
                validStackCount.Children.Add(validGridInfo);

                childBox.Children.Add(validStackCount);

                var notValidStackCount = new StackLayout();
                notValidStackCount.SetBinding(IsVisibleProperty, "Child_Show_Not_Valid_Text");

                var lblValidNotText = new Label { TextColor = (Color)Application.Current.Resources["colorRed"], FontSize = (double)(OnIdiom<double>)Application.Current.Resources["BaseFontSize"] };
                lblValidNotText.SetBinding(Label.TextProperty, "Child_Valid_Text");
                notValidStackCount.Children.Add(lblValidNotText);

                childBox.Children.Add(notValidStackCount);

                var supplementStackCount = new StackLayout();
                // The supplement section stacks three rows: supplement amount, granted-until date
                // and remember date, all hidden together by Child_Show_Supplement_Text.
                supplementStackCount.SetBinding(IsVisibleProperty, "Child_Show_Supplement_Text");

                var suppGridInfo = new Grid { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
                suppGridInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("70*") });
                suppGridInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("30*") });
                var lblBenefitSupplement = new Forms9Patch.Label { Lines = 1, AutoFit = Forms9Patch.AutoFit.Width, TextColor = (Color)Application.Current.Resources["colorGreen"], FontSize = (double)(OnIdiom<double>)Application.Current.Resources["BaseFontSize"] };
                lblBenefitSupplement.SetBinding(Label.TextProperty, new Binding("[Child_Benefit_Supplement]", source: PrivaLix.helper.Translator.Instance));
                // Each label is wrapped in its own StackLayout before being placed in a grid cell.
                suppGridInfo.Children.Add(new StackLayout { Children = { lblBenefitSupplement } }, 0, 0);
                var lblSupplementAmount = new Forms9Patch.Label { Lines = 0, AutoFit = Forms9Patch.AutoFit.Width, TextColor = (Color)Application.Current.Resources["TextColor"], HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"), FontSize = (double)(OnIdiom<double>)Application.Current.Resources["BaseFontSize"] };
                lblSupplementAmount.SetBinding(Label.TextProperty, "Child_Supplement_Amount_Text");
                suppGridInfo.Children.Add(new StackLayout { Children = { lblSupplementAmount } }, 1, 0);

                supplementStackCount.Children.Add(suppGridInfo);

                var validTillGridInfo = new Grid { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
                validTillGridInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("70*") });
                validTillGridInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("30*") });
                var lblGrantedUntil = new Forms9Patch.Label { Lines = 0, AutoFit = Forms9Patch.AutoFit.Width, TextColor = (Color)Application.Current.Resources["TextColor"], FontSize = (double)(OnIdiom<double>)Application.Current.Resources["BaseFontSize"] };
                lblGrantedUntil.SetBinding(Label.TextProperty, new Binding("[Granted_Until]", source: PrivaLix.helper.Translator.Instance));
                validTillGridInfo.Children.Add(new StackLayout { Children = { lblGrantedUntil } }, 0, 0);
                var lblValidTillDate = new Forms9Patch.Label { Lines = 0, AutoFit = Forms9Patch.AutoFit.Width, TextColor = (Color)Application.Current.Resources["TextColor"], HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"), FontSize = (double)(OnIdiom<double>)Application.Current.Resources["BaseFontSize"] };
                // The date comes from the item's Child_Supplement_Valid_Till_Date_DE property as
                // bound here; the template does no formatting of its own.
                lblValidTillDate.SetBinding(Label.TextProperty, "Child_Supplement_Valid_Till_Date_DE");
                validTillGridInfo.Children.Add(new StackLayout { Children = { lblValidTillDate } }, 1, 0);
                supplementStackCount.Children.Add(validTillGridInfo);
                
                // Despite the name this is a horizontal StackLayout, not a Grid; StartAndExpand on
                // the caption and EndAndExpand on the date push them to opposite edges.
                var rememberTextGrid = new StackLayout { Orientation = StackOrientation.Horizontal};
                var lblRememberText = new Label { FontSize = (double)(OnIdiom<double>)Application.Current.Resources["BaseFontSize"], TextColor = (Color)Application.Current.Resources["TextColor"] };
                lblRememberText.SetBinding(Label.TextProperty, new Binding("[Remember_Me_In]", source: PrivaLix.helper.Translator.Instance));
                lblRememberText.HorizontalOptions = LayoutOptions.StartAndExpand;
                rememberTextGrid.Children.Add(lblRememberText);
                var lblRememberDate = new Label { TextColor = (Color)Application.Current.Resources["TextColor"], HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"), FontSize = (double)(OnIdiom<double>)Application.Current.Resources["BaseFontSize"], HorizontalOptions= LayoutOptions.EndAndExpand};
                lblRememberDate.SetBinding(Label.TextProperty, "Child_Supplement_Valid_Remember_Date_DE");
                rememberTextGrid.Children.Add(lblRememberDate);

                supplementStackCount.Children.Add(rememberTextGrid);

                childBox.Children.Add(supplementStackCount);

                var expiredStackCount = new StackLayout();
                // The binding path is matched by name against the item's property, so it must be
                // spelled exactly as the item class declares it or the section keeps its default
                // visibility.
                expiredStackCount.SetBinding(IsVisibleProperty, "Child_Show_Supplement_Expericed_Text");
                
                // Red text marks the expired state; the message itself comes from the item's
                // Child_Benefit_Supplement_Expired_Text.
                var lblBenefitSuppExpired = new Label { TextColor = (Color)Application.Current.Resources["colorRed"], FontSize = (double)(OnIdiom<double>)Application.Current.Resources["BaseFontSize"] };
                lblBenefitSuppExpired.SetBinding(Label.TextProperty, "Child_Benefit_Supplement_Expired_Text");
                expiredStackCount.Children.Add(lblBenefitSuppExpired);

                childBox.Children.Add(expiredStackCount);

                // A one-unit-high black BoxView added last, so it draws a divider beneath every
                // item whatever sections are visible.
                var lineSep = new BoxView { HeightRequest=1, BackgroundColor=Color.Black, VerticalOptions=LayoutOptions.End };

                childBox.Children.Add(lineSep);

                // The StackLayout itself is the template's content; its BindingContext is set by
                // whatever instantiates the template, and all path bindings above resolve against
                // it.
                return childBox;

            });
        }
    }
}
