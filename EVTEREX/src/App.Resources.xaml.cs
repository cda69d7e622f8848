/*
 * Builds the app-wide resource dictionary of sizes, colors and styles.
 */
using Xamarin.Forms;

namespace EVTEREX
{
    public partial class App : Application
    {
        #region AppResources常用到的
        /// <summary>
        /// Styles read earlier keys by index, so entries must be added first.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();

            #region Xamarin.Forms默認尺寸不夠的時候可以確實這裡
            Resources.Add("BaseFontSize---", new OnIdiom<double> { Phone = 15, Tablet = 26 });
            Resources.Add("BaseFontSize--", new OnIdiom<double> { Phone = 16, Tablet = 28 });
            Resources.Add("BaseFontSize-", new OnIdiom<double> { Phone = 17, Tablet = 30 });
            Resources.Add("BaseFontSize", new OnIdiom<double> { Phone = 18, Tablet = 32 });
            Resources.Add("BaseFontSize+", new OnIdiom<double> { Phone = 19, Tablet = 34 });
            Resources.Add("BaseFontSize++", new OnIdiom<double> { Phone = 20, Tablet = 36 });
            Resources.Add("BaseFontSize+++", new OnIdiom<double> { Phone = 21, Tablet = 38 });
            Resources.Add("BaseFontSize++++", new OnIdiom<double> { Phone = 22, Tablet = 40 });
            Resources.Add("FontSizeMenuHeight", new OnIdiom<double> { Phone = 25, Tablet = 42 });
            Resources.Add("FontSizeMenu", new OnIdiom<double> { Phone = 18, Tablet = 32 });
            Resources.Add("FontSizeMenuIcon", new OnIdiom<double> { Phone = 21, Tablet = 36 });
            Resources.Add("MenuIconWidth", new OnIdiom<double> { Phone = 30, Tablet = 45 });
            Resources.Add("FontSizeMenuHeader", new OnIdiom<double> { Phone = 19, Tablet = 32 });
            Resources.Add("FontSizeMenuHeaderLoginIcon", new OnIdiom<double> { Phone = 30, Tablet = 45 });
            Resources.Add("MenuHeaderIconWidthHeight", new OnIdiom<double> { Phone = 40, Tablet = 80 });
            Resources.Add("FontSizeCalendar", new OnIdiom<double> { Phone = 12, Tablet = 20 });
            Resources.Add("IconWidthHeightZodiac", new OnIdiom<double> { Phone = 10, Tablet = 16 });
            Resources.Add("FontSizeTextAdsAdvice", new OnIdiom<double> { Phone = 13, Tablet = 22 });
            Resources.Add("FontSizeTextAdvice", new OnIdiom<double> { Phone = 24, Tablet = 44 });
            #endregion

            #region AppColor
            Resources.Add("AppBackground", Xamarin.Forms.Color.FromRgba(255, 255, 255, 255));
            Resources.Add("EntryBackground", Xamarin.Forms.Color.FromRgba(242, 242, 242, 255));
            Resources.Add("EntryTextColor", Xamarin.Forms.Color.FromRgba(38, 38, 38, 255));
            Resources.Add("EntryPlaceholderColor", Xamarin.Forms.Color.FromRgba(115, 115, 115, 255));

            Resources.Add("AppHighlight", Xamarin.Forms.Color.FromRgba(158, 208, 52, 255));
            Resources.Add("AppHighlightTextColor", Xamarin.Forms.Color.FromRgba(255, 255, 255, 255));

            Resources.Add("AppUserBackground1", Xamarin.Forms.Color.FromRgba(158, 208, 52, 255));
            Resources.Add("AppUserBackground2", Xamarin.Forms.Color.FromRgba(188, 209, 35, 255));
            Resources.Add("AppUserRLButtonBackground", Xamarin.Forms.Color.FromRgba(191, 4, 38, 255));

            Resources.Add("AccentColor", Xamarin.Forms.Color.FromRgba(158, 208, 52, 255));

            Resources.Add("DisabledColor", Xamarin.Forms.Color.FromRgba(85, 85, 85, 255));
            Resources.Add("TitleTextColor", Xamarin.Forms.Color.FromRgba(158, 208, 52, 255));
            Resources.Add("PaleBackColorPrimary", Xamarin.Forms.Color.FromRgba(242, 239, 230, 255));
            Resources.Add("PaleBackColorSecondary", Xamarin.Forms.Color.FromRgba(242, 237, 218, 255));
            Resources.Add("DeepTextColor", Xamarin.Forms.Color.FromRgba(85, 85, 85, 255));
            Resources.Add("NormalTextColor", Xamarin.Forms.Color.FromRgba(102, 102, 102, 255));
            Resources.Add("PaleTextColor", Xamarin.Forms.Color.FromRgba(153, 153, 153, 255));
            Resources.Add("TextColor", Xamarin.Forms.Color.FromRgba(38, 38, 38, 255));
            Resources.Add("colorHeader", Xamarin.Forms.Color.FromRgba(158, 208, 52, 255));
            Resources.Add("colorMenuText", Xamarin.Forms.Color.FromRgba(64, 64, 64, 255));
            Resources.Add("colorGreen", Xamarin.Forms.Color.FromRgba(158, 208, 52, 255));
            Resources.Add("colorOrange", Xamarin.Forms.Color.FromRgba(255, 165, 0, 255));
            Resources.Add("colorRed", Xamarin.Forms.Color.FromRgba(202, 2, 13, 255));
            Resources.Add("colorButtonBorder", Xamarin.Forms.Color.FromRgba(47, 80, 56, 255));
            Resources.Add("colorButton", Xamarin.Forms.Color.FromRgba(153, 167, 173, 255));
            Resources.Add("colorButtonActive", Xamarin.Forms.Color.FromRgba(47, 80, 56, 255));
            Resources.Add("colorButtonActive2", Xamarin.Forms.Color.FromRgba(56, 118, 162, 255));
            Resources.Add("colorButtonText", Xamarin.Forms.Color.FromRgba(255, 255, 255, 255));
            Resources.Add("calendar_payout_1", Xamarin.Forms.Color.FromRgba(35, 61, 77, 255));
            Resources.Add("colorTitle", Xamarin.Forms.Color.FromRgba(153, 167, 173, 255));
            #endregion

            #region 配置樣式 - 自定義 Style

            Style SourceStyleSettingsView = new Style(typeof(AiForms.Renderers.SettingsView))
            {
                Setters =
                {
                    new Setter {
                        Property = AiForms.Renderers.SettingsView.SeparatorColorProperty,
                        Value = Resources["DisabledColor"]
                    },
                    new Setter {
                        Property = AiForms.Renderers.SettingsView.BackgroundColorProperty,
                        Value = Resources["PaleBackColorPrimary"]
                    },
                    new Setter {
                        Property = AiForms.Renderers.SettingsView.HeaderBackgroundColorProperty,
                        Value = Resources["PaleBackColorPrimary"]
                    },
                    new Setter {
                        Property = AiForms.Renderers.SettingsView.CellBackgroundColorProperty,
                        Value = Resources["PaleBackColorPrimary"]
                    },
                    new Setter {
                        Property = AiForms.Renderers.SettingsView.CellTitleColorProperty,
                        Value = Resources["DeepTextColor"]
                    },
                    new Setter {
                        Property = AiForms.Renderers.SettingsView.CellValueTextColorProperty,
                        Value = Resources["NormalTextColor"]
                    },
                    new Setter {
                        Property = AiForms.Renderers.SettingsView.CellTitleFontSizeProperty,
                        Value = Resources["BaseFontSize++"]
                    },
                    new Setter {
                        Property = AiForms.Renderers.SettingsView.CellValueTextFontSizeProperty,
                        Value = Resources["BaseFontSize"]
                    },
                    new Setter {
                        Property = AiForms.Renderers.SettingsView.CellDescriptionColorProperty,
                        Value = Resources["NormalTextColor"]
                    },
                    new Setter {
                        Property = AiForms.Renderers.SettingsView.CellDescriptionFontSizeProperty,
                        Value = Resources["BaseFontSize-"]
                    },
                    new Setter {
                        Property = AiForms.Renderers.SettingsView.CellAccentColorProperty,
                        Value = Resources["AccentColor"]
                    },
                    new Setter {
                        Property = AiForms.Renderers.SettingsView.SelectedColorProperty,
                        Value = Resources["AccentColor"]
                    },
                    new Setter {
                        Property = AiForms.Renderers.SettingsView.HeaderTextColorProperty,
                        Value = Resources["DeepTextColor"]
                    },
                    new Setter {
                        Property = AiForms.Renderers.SettingsView.HeaderFontSizeProperty,
                        Value = Resources["BaseFontSize"]
                    },
                    new Setter {
                        Property = AiForms.Renderers.SettingsView.FooterFontSizeProperty,
                        Value = Resources["BaseFontSize-"]
                    },
                    new Setter {
                        Property = AiForms.Renderers.SettingsView.FooterTextColorProperty,
                        Value = Resources["PaleTextColor"]
                    },
                }
            };
            Resources.Add(SourceStyleSettingsView);

            Style SourceStyleDfFrame = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter { Property = Frame.BackgroundColorProperty, Value = "White" },
                    new Setter { Property = Frame.CornerRadiusProperty, Value = 7f },
                    new Setter { Property = Frame.PaddingProperty, Value = new Thickness(10) },
                    new Setter { Property = Frame.MarginProperty, Value = new Thickness(10, 3) },
                    new Setter { Property = Frame.BorderColorProperty, Value = "#C4CDE0" },
                    new Setter { Property = Frame.HasShadowProperty, Value = false },
                }
            };
            Resources.Add("Frame_Element", SourceStyleDfFrame);

            Style SourceDfLabel = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {
                        Property = Label.TextColorProperty,
                        Value = Resources["TextColor"]
                    },
                    new Setter {
                        Property = Label.FontSizeProperty,
                        Value = Resources["BaseFontSize++++"]
                    },
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                }
            };
            Resources.Add("Frame_Label_Title", SourceDfLabel);

            Style SourceStyleLabel = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {
                        Property = Label.FontSizeProperty,
                        Value = Resources["BaseFontSize"]
                    },
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                    new Setter {
                        Property = Label.TextColorProperty,
                        Value = Resources["TextColor"]
                    }
                }
            };
            Resources.Add("Form_Label_Title", SourceStyleLabel);

            Style SourceStyleLabelBefore = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {
                        Property = Label.FontSizeProperty,
                        Value = Resources["BaseFontSize-"]
                    },
                    new Setter {
                        Property = Label.FontAttributesProperty,
                        Value = FontAttributes.Bold
                    },
                    new Setter {
                        Property = Label.TextColorProperty,
                        Value = Resources["TextColor"]
                    }
                }
            };
            Resources.Add("Form_Label_Before_Entry", SourceStyleLabelBefore);

            Style SourceStyleLabelLeftEntry = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {
                        Property = Label.FontSizeProperty,
                        Value = Resources["BaseFontSize-"]
                    },
                    new Setter {
                        Property = Label.TextColorProperty,
                        Value = Resources["TextColor"]
                    }
                }
            };
            Resources.Add("Form_Label_Left_Entry", SourceStyleLabelLeftEntry);

            Style SourceStyleEntry = new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter {
                        Property = Entry.FontSizeProperty,
                        Value = Resources["BaseFontSize"]
                    },
                    new Setter { Property = Entry.BackgroundColorProperty, Value = "#F2F2F2" },
                    new Setter { Property = Entry.TextColorProperty, Value = "#262626" },
                    new Setter { Property = Entry.PlaceholderColorProperty, Value = "#737373" }
                }
            };
            Resources.Add("Form_Entry", SourceStyleEntry);

            Style SourceStyleDfList = new Style(typeof(ListView))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = "Transparent" },
                    new Setter { Property = ListView.SeparatorColorProperty, Value = "Gray" },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(0)},
                }
            };
            Resources.Add("List_Element", SourceStyleDfList);

            Style SourceStyleDfButton = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = Button.TextColorProperty, Value = "#FFFFFF" },
                    new Setter { Property = Button.BackgroundColorProperty, Value = "#777978" },
                    new Setter { Property = Button.TextColorProperty, Value = "#FFFFFF" },
                    new Setter { Property = Button.BorderColorProperty, Value = "#F2EDDA" },
                    new Setter { Property = Button.BorderWidthProperty, Value = 1d },
                    new Setter { Property = Button.CornerRadiusProperty, Value = 7 },
                    new Setter {
                        Property = Button.FontSizeProperty,
                        Value = Resources["BaseFontSize"]
                    },
                    new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold },
                    new Setter { Property = Button.PaddingProperty, Value = new Thickness(10) },
                }
            };
            Resources.Add("Button_With_Busy_Indicator_Button", SourceStyleDfButton);

            Style SourceStyleCalenderMain = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter { Property = Frame.MarginProperty, Value = new Thickness(5) },
                    new Setter { Property = Frame.PaddingProperty, Value = new Thickness(0) },
                    new Setter { Property = Frame.BackgroundColorProperty, Value = "White" },
                    new Setter { Property = Frame.HasShadowProperty, Value = false },
                    new Setter { Property = Frame.CornerRadiusProperty, Value = 5f },
                    new Setter { Property = Frame.IsClippedToBoundsProperty, Value = true}
                }
            };
            Resources.Add("Calender_Main", SourceStyleCalenderMain);

            Resources.Add("Calender_Day_Title_Default_BackgroundColor", Color.FromRgba(158, 208, 52, 255));
            Resources.Add("Calender_Day_Text_Title_Default_TextColor", Color.FromRgba(69, 69, 69, 255));

            Style SourceStyleCalenderDayTitle = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter { Property = Frame.CornerRadiusProperty, Value = 3f },
                    new Setter { Property = Frame.BackgroundColorProperty, Value =
                        Resources["Calender_Day_Title_Default_BackgroundColor"]
                    },
                    new Setter { Property = Frame.MarginProperty, Value = new Thickness(1) },
                    new Setter { Property = Frame.PaddingProperty, Value = new Thickness(3) },
                    new Setter { Property = Frame.HasShadowProperty, Value = false },
                    new Setter { Property = Frame.IsClippedToBoundsProperty, Value = true}
                }
            };
            Resources.Add("Calender_Day_Title", SourceStyleCalenderDayTitle);

            Style SourceStyleCalenderDayTitleHeight = new Style(typeof(Grid))
            {
                Setters =
                {
                    new Setter { Property = Grid.HeightRequestProperty, Value = 0d },
                }
            };
            Resources.Add("Calender_Day_Title_Height", SourceStyleCalenderDayTitleHeight);

            Style SourceStyleCalenderDayTitleText = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {
                        Property = Label.FontSizeProperty,
                        Value = Resources["FontSizeCalendar"]
                    },
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                    new Setter { Property = Label.TextColorProperty, Value =
                        Resources["Calender_Day_Text_Title_Default_TextColor"]
                    },
                    new Setter { Property = Label.MarginProperty, Value = new Thickness(0) },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter { Property = Label.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand},
                    new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter { Property = Label.LineBreakModeProperty , Value = LineBreakMode.NoWrap}
                }
            };
            Resources.Add("Calender_Day_Title_Text", SourceStyleCalenderDayTitleText);

            Resources.Add("Calender_Day_Default_BackgroundColor", Color.White);
            Resources.Add("Calender_Day_Text_Default_TextColor", Color.Black);

            Style SourceStyleCalenderDay = new Style(typeof(Frame))
            {
                Setters =
                {
                    new Setter { Property = Frame.CornerRadiusProperty, Value = 3f },
                    new Setter { Property = Frame.MarginProperty, Value = new Thickness(1) },
                    new Setter { Property = Frame.PaddingProperty, Value = new Thickness(3) },
                    new Setter { Property = Frame.HasShadowProperty, Value = false },
                    new Setter { Property = Frame.IsClippedToBoundsProperty, Value = true}
                }
            };
            Resources.Add("Calender_Day", SourceStyleCalenderDay);

            Style SourceStyleCalenderText = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {
                        Property = Label.FontSizeProperty,
                        Value = Resources["FontSizeCalendar"]
                    },
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                    new Setter { Property = Label.TextColorProperty, Value = "Black" },
                    new Setter { Property = Label.MarginProperty, Value = new Thickness(0) },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter { Property = Label.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand},
                    new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter { Property = Label.LineBreakModeProperty , Value = LineBreakMode.NoWrap}
                }
            };
            Resources.Add("Calender_Day_Text", SourceStyleCalenderText);

            Resources.Add("NavigationPrimary", Color.FromRgba(158, 208, 52, 255));
            Style SourceStyleDfNavigation = new Style(typeof(NavigationPage))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = "Transparent" },
                    new Setter { Property = NavigationPage.BarBackgroundColorProperty, Value =
                        Resources["NavigationPrimary"]
                    },
                    new Setter { Property = NavigationPage.BarTextColorProperty, Value = "White" },
                }
            };
            Resources.Add(SourceStyleDfNavigation);
            #endregion
        }
        #endregion
    }
}
