/*
 * Draws a month calendar as a grid of framed day cells, Monday first, with an optional header that
 * shows the month name between back and forward buttons. Setting Date runs three steps in order:
 * CreateDate works out the first shown date, the month's last day and its weekday; Calendar_Redraw
 * rebuilds the week rows; and Calendar_Redraw_Marker puts items from Date_Marker_List on matching
 * days. Each grid cell is a Frame bound to one set of fields of a Calendar_Date_Week_Item. These
 * items live in the shared CalendarControlModelMe, whose Calendar_Week_List_OC keeps the day-name
 * row at index 0 and whose position lists tie yyyy-MM-dd dates to list indexes and columns. The
 * change callback of each bindable property hands the new value to its CLR setter, which then
 * redraws or raises PropertyChanged.
 */
namespace EasyCalendarControl
{
    //B: using
    using EasyCalendarControl.ic_viewmodel;
    using Xamarin.Forms;
    using Plugin.Iconize;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;


    //C: Control
    public class CalendarControl : ContentView, INotifyPropertyChanged
    {
        //D: Field in Code
        //D: Views
        private Label Month_Name_Label;
        /// <summary>
        /// Holds the day cells: row 0 is the day-name row and rows 1 and below are the weeks. Its
        /// instance is settled by the end of the constructor, and later methods only add and remove
        /// children.
        /// </summary>
        private Grid Content_Grid;

        //D: Data
        private DateTime Start_Date_DateTime;
        /// <summary>
        /// Last day of Date's month, set by CreateDate together with Start_Date_DateTime.
        /// Calendar_Redraw compares against its Day to stop filling cells outside range mode.
        /// </summary>
        private DateTime endOfMonth;
        /// <summary>
        /// Weekday of Start_Date_DateTime as a DayOfWeek number, Sunday 0 to Saturday 6.
        /// Calendar_Redraw turns it into a Monday-first column.
        /// </summary>
        private int Calendar_Start_Day;

        private static readonly Dictionary<ListView, Dictionary<VisualElement, int>> _listViewHeightDictionary =
            new Dictionary<ListView, Dictionary<VisualElement, int>>();


        //D: Event on Date Changed
        public event EventHandler DateChanged;
        /// <summary>
        /// Raises DateChanged with empty arguments. The Date setter calls it last, after the grid,
        /// markers and month label are updated, so handlers see the redrawn calendar.
        /// </summary>
        public virtual void MOn_Date_Changed()
        {
            DateChanged?.Invoke(this, EventArgs.Empty);
        }

        //D: Get Month Name
        private string Month_Name
        {
            get
            {
                // GetMonthName takes 1 to 12. While Date still holds its default MinValue, this
                // gives the January name, which is what the constructor shows.
                string monthName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(this.Date.Month);
                // A culture with a blank name for this month falls back to the invariant name.
                if (string.IsNullOrWhiteSpace(monthName))
                {
                    monthName = CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(this.Date.Month);
                }
                return monthName;
            }
        }

        //D: Date in Properties
        public static readonly BindableProperty DateProperty = BindableProperty.Create(
                                                                propertyName: "Date",
                                                                returnType: typeof(DateTime),
                                                                declaringType: typeof(CalendarControl),
                                                                defaultValue: System.DateTime.MinValue,
                                                                defaultBindingMode: BindingMode.TwoWay,
                                                                propertyChanged: DTPropertyChanged
                                                                );

        /// <summary>
        /// The setter works in two steps. A new value is only stored, and the redraw happens when
        /// DTPropertyChanged re-enters the setter, where the value now matches. Assigning the value
        /// it already holds skips SetValue and redraws directly.
        /// </summary>
        public DateTime Date
        {
            get { return (DateTime)GetValue(DateProperty); }
            set
            {
                if (!value.Equals(Date))
                {
                    // A changed value raises DTPropertyChanged, which runs this setter again to redraw.
                    SetValue(DateProperty, value);
                    return;
                }
                // Order matters: CreateDate rebuilds the week rows and Day_Position_Dictonary, and
                // Calendar_Redraw_Marker then reads that list to place markers.
                CreateDate();
                Calendar_Redraw_Marker();
                OnPropertyChanged("Date");
                // Updates the header text to the new month, e.g. to February after the back button
                // is tapped in March.
                Month_Name_Label.Text = Month_Name;
                MOn_Date_Changed();
            }

        }

        /// <summary>
        /// Runs after DateProperty changes, also when a binding writes it without going through the
        /// setter. It passes the new value to the setter, which now sees an equal value and
        /// redraws.
        /// </summary>
        private static void DTPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as CalendarControl;
            if (control == null)
            {
                return;
            }
            else
            {
                // Values that are not a DateTime are ignored and cause no redraw.
                if (newValue is DateTime)
                {
                    control.Date = (DateTime)newValue;
                }
            }
        }


        //D: Date Marker in Properties
        public static readonly BindableProperty Date_Marker_ListProperty = BindableProperty.Create(
                                                                            propertyName: "Date_Marker_List",
                                                                            returnType: typeof(Calendar_Date_Marker_List),
                                                                            declaringType: typeof(CalendarControl),
                                                                            defaultValue: null,
                                                                            defaultBindingMode: BindingMode.TwoWay,
                                                                            propertyChanged: DMLPropertyChanged
                                                                            );

        /// <summary>
        /// A direct assignment reaches Calendar_Redraw_Marker twice: once through
        /// DMLPropertyChanged re-entering this setter, and again after SetValue returns. A binding
        /// update reaches it once, through the callback.
        /// </summary>
        public Calendar_Date_Marker_List Date_Marker_List
        {
            get { return (Calendar_Date_Marker_List)GetValue(Date_Marker_ListProperty); }
            set
            {
                SetValue(Date_Marker_ListProperty, value);
                Calendar_Redraw_Marker();
            }

        }

        /// <summary>
        /// Routes a new list, including one written by a binding, to the setter so the markers are
        /// redrawn. A null value fails the type check, so a binding that writes null triggers no
        /// marker redraw.
        /// </summary>
        private static void DMLPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as CalendarControl;
            if (control == null)
            {
                return;
            }
            else
            {
                if (newValue is Calendar_Date_Marker_List)
                {
                    control.Date_Marker_List = (Calendar_Date_Marker_List)newValue;
                }
            }
        }

        //D: Show Month Header in Properties
        public static BindableProperty ShowMonthHeader_Property = BindableProperty.Create(
                                                                        propertyName: "ShowMonthHeader",
                                                                        returnType: typeof(bool),
                                                                        declaringType: typeof(CalendarControl),
                                                                        defaultValue: true,
                                                                        defaultBindingMode: BindingMode.TwoWay,
                                                                        propertyChanged: SHHPropertyChanged
                                                                        );

        /// <summary>
        /// The constructor reads this once to decide whether the header is built. After that, it
        /// only drives Month_Grid.IsVisible through that grid's binding.
        /// </summary>
        public bool ShowMonthHeader
        {
            get { return (bool)GetValue(ShowMonthHeader_Property); }
            set
            {
                SetValue(ShowMonthHeader_Property, value);
                OnPropertyChanged("ShowMonthHeader");
            }
        }

        /// <summary>
        /// Forwards to the setter so that PropertyChanged reaches the Month_Grid visibility
        /// binding.
        /// </summary>
        private static void SHHPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as CalendarControl;
            if (control == null)
            {
                return;
            }
            else
            {
                if (newValue is bool)
                {
                    control.ShowMonthHeader = (bool)newValue;
                }
            }
        }

        //D: Month Can Change in Properties True Minus Plus Button will displayed False not
        public static BindableProperty MonthCanChange_Property = BindableProperty.Create(
                                                                    propertyName: "MonthCanChange",
                                                                    returnType: typeof(bool),
                                                                    declaringType: typeof(CalendarControl),
                                                                    defaultValue: false,
                                                                    defaultBindingMode: BindingMode.TwoWay,
                                                                    propertyChanged: MCCPropertyChanged
                                                                    );

        /// <summary>
        /// Drives IsVisible of both arrow labels through their bindings. The default false hides
        /// them, so the month then changes only when Date is set from outside.
        /// </summary>
        public bool MonthCanChange
        {
            get { return (bool)GetValue(MonthCanChange_Property); }
            set
            {
                SetValue(MonthCanChange_Property, value);
                OnPropertyChanged("MonthCanChange");
            }
        }

        /// <summary>
        /// Forwards to the setter so that PropertyChanged reaches both arrow bindings.
        /// </summary>
        private static void MCCPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as CalendarControl;
            if (control == null)
            {
                return;
            }
            else
            {
                if (newValue is bool)
                {
                    control.MonthCanChange = (bool)newValue;
                }
            }
        }

        //D: With Icons in Day Cells?
        public static BindableProperty WithIcon_Property = BindableProperty.Create(
                                                            propertyName: "WithIcon",
                                                            returnType: typeof(bool),
                                                            declaringType: typeof(CalendarControl),
                                                            defaultValue: false,
                                                            defaultBindingMode: BindingMode.TwoWay,
                                                            propertyChanged: WIPropertyChanged
                                                            );

        /// <summary>
        /// BindContent reads this when it creates cells, so a change rebuilds the week rows through
        /// Calendar_Redraw. The day-name row built in the constructor keeps the form it had then.
        /// </summary>
        public bool WithIcon
        {
            get { return (bool)GetValue(WithIcon_Property); }
            set
            {
                SetValue(WithIcon_Property, value);
                Calendar_Redraw();
            }
        }

        /// <summary>
        /// Hands the new value to the setter, which rebuilds the week cells.
        /// </summary>
        private static void WIPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as CalendarControl;
            if (control == null)
            {
                return;
            }
            else
            {
                if (newValue is bool)
                {
                    control.WithIcon = (bool)newValue;
                }
            }
        }

        //D: Is Range
        public static BindableProperty IsRange_Property = BindableProperty.Create(
                                                            propertyName: "IsRange",
                                                            returnType: typeof(bool),
                                                            declaringType: typeof(CalendarControl),
                                                            defaultValue: false,
                                                            defaultBindingMode: BindingMode.TwoWay,
                                                            propertyChanged: IRPropertyChanged
                                                            );

        /// <summary>
        /// When true, the grid starts at Date itself rather than day 1, fills every cell, and runs
        /// for all DrawLines weeks. Calendar_Redraw runs here without CreateDate, so it reuses the
        /// start date computed at the last Date change.
        /// </summary>
        public bool IsRange
        {
            get { return (bool)GetValue(IsRange_Property); }
            set
            {
                SetValue(IsRange_Property, value);
                Calendar_Redraw();
            }
        }

        /// <summary>
        /// Hands the new value to the setter, which redraws with the new mode.
        /// </summary>
        private static void IRPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as CalendarControl;
            if (control == null)
            {
                return;
            }
            else
            {
                if (newValue is bool)
                {
                    control.IsRange = (bool)newValue;
                }
            }
        }

        //D: Draw Lines
        public static BindableProperty DrawLines_Property = BindableProperty.Create(
                                                                            propertyName: "DrawLines",
                                                                            returnType: typeof(int),
                                                                            declaringType: typeof(CalendarControl),
                                                                            defaultValue: 6,
                                                                            defaultBindingMode: BindingMode.TwoWay,
                                                                            propertyChanged: DLPropertyChanged
                                                                            );

        /// <summary>
        /// Maximum number of week rows Calendar_Redraw draws, default 6. Six rows fit any month in
        /// month mode, since a 31-day month starting on Sunday needs exactly six. With 5, a 31-day
        /// month starting on Saturday loses day 31. Zero or a negative value draws no week rows.
        /// </summary>
        public int DrawLines
        {
            get { return (int)GetValue(DrawLines_Property); }
            set
            {
                SetValue(DrawLines_Property, value);
                Calendar_Redraw();
            }
        }

        /// <summary>
        /// Hands the new row count to the setter, which redraws.
        /// </summary>
        private static void DLPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as CalendarControl;
            if (control == null)
            {
                return;
            }
            else
            {
                if (newValue is int)
                {
                    control.DrawLines = (int)newValue;
                }
            }
        }


        //D: Model holding the calendar weeks
        CalendarControlModel CalendarControlModelMe = new CalendarControlModel();

        #region Constructor

        //D: Constructor
        public CalendarControl()
        {
            // Runs before any bindable property is set, so Date is still MinValue here. No week
            // rows are drawn until Date is given a real value later.
            Console.WriteLine("CalendarControl start CalendarDate " + this.Date.ToString());

            Frame FrameMain = new Frame();
            // Styles and colours are fetched from Application.Current.Resources by key. The app
            // has to define Calender_Main, Calender_Day_Text_Default_TextColor and
            // Calender_Day_Icon, or the indexer throws when the control is built.
            FrameMain.Style = (Style)Application.Current.Resources["Calender_Main"];
            FrameMain.IsClippedToBounds = true;

            Content_Grid = new Grid
            {
                BackgroundColor = Color.Transparent,
                Margin = (Thickness)0,
                Padding = (Thickness)0,
                ColumnSpacing = 0,
                RowSpacing = 0,
            };

            // Fixed heights: 25 for the day-name row and 60 for the first week row.
            Content_Grid.RowDefinitions = new RowDefinitionCollection
                                            {
                                                new RowDefinition {Height = (GridLength)25},
                                                new RowDefinition {Height = (GridLength)60}
                                            };

            // Seven equal star columns, one per weekday, with Monday in column 0.
            Content_Grid.ColumnDefinitions = new ColumnDefinitionCollection
                                                                    {
                                                                        new ColumnDefinition {Width = new GridLength(14, GridUnitType.Star)},
                                                                        new ColumnDefinition {Width = new GridLength(14, GridUnitType.Star)},
                                                                        new ColumnDefinition {Width = new GridLength(14, GridUnitType.Star)},
                                                                        new ColumnDefinition {Width = new GridLength(14, GridUnitType.Star)},
                                                                        new ColumnDefinition {Width = new GridLength(14, GridUnitType.Star)},
                                                                        new ColumnDefinition {Width = new GridLength(14, GridUnitType.Star)},
                                                                        new ColumnDefinition {Width = new GridLength(14, GridUnitType.Star)},
                                                                    };

            // During construction ShowMonthHeader still has its default of true, so this branch
            // builds the header.
            if (ShowMonthHeader)
            {
                Console.WriteLine("CalendarControl start CalendarDate " + this.Date.ToString() + " show month header " + this.MonthCanChange.ToString());

                StackLayout StackLayoutMain = new StackLayout();

                Grid Month_Grid = new Grid
                {
                    BackgroundColor = Color.Transparent,
                    Margin = (Thickness)0,
                    Padding = (Thickness)0,
                    ColumnSpacing = 0,
                    RowSpacing = 0,

                };

                // This binding resolves against the control because Month_Grid's BindingContext is
                // set to this further below.
                Month_Grid.SetBinding(
                            IsVisibleProperty,
                            new Binding
                            {
                                Path = "ShowMonthHeader",
                            }
                        );

                // Two 50-wide columns for the arrows, around a star column for the month name.
                Month_Grid.ColumnDefinitions = new ColumnDefinitionCollection
                                                                {
                                                                    new ColumnDefinition {Width = (GridLength)50},
                                                                    new ColumnDefinition(),
                                                                    new ColumnDefinition {Width = (GridLength)50},
                                                                };

                // Iconize icon label for the previous-month button; its text is an icon name, not
                // display text.
                IconLabel IconLabelM = new IconLabel
                {
                    Text = "fas-backward",
                    TextColor = (Color)Application.Current.Resources["Calender_Day_Text_Default_TextColor"],
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                };

                IconLabelM.SetBinding(
                            IsVisibleProperty,
                            new Binding
                            {
                                Path = "MonthCanChange",
                            }
                        );

                TapGestureRecognizer TapGestureRecognizerM = new TapGestureRecognizer();
                // AddMonths keeps the day where it can and clamps it to the shorter month, so 31
                // March becomes 28 or 29 February. The Date setter then redraws everything.
                TapGestureRecognizerM.Tapped += (sender, e) =>
                {
                    this.Date = this.Date.AddMonths(-1);
                };
                IconLabelM.GestureRecognizers.Add(TapGestureRecognizerM);

                Month_Grid.Children.Add(IconLabelM, 0, 0);

                Month_Name_Label = new Label
                {
                    Text = this.Month_Name,
                    TextColor = (Color)Application.Current.Resources["Calender_Day_Text_Default_TextColor"],
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,

                };


                Month_Grid.Children.Add(Month_Name_Label, 1, 0);

                IconLabel IconLabelP = new IconLabel
                {
                    Text = "fas-forward",
                    TextColor = (Color)Application.Current.Resources["Calender_Day_Text_Default_TextColor"],
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                };

                IconLabelP.SetBinding(
                        IsVisibleProperty,
                        new Binding
                        {
                            Path = "MonthCanChange",
                        }
                     );

                TapGestureRecognizer TapGestureRecognizerP = new TapGestureRecognizer();
                // Next month, clamped the same way, so 31 January becomes 28 or 29 February.
                TapGestureRecognizerP.Tapped += (sender, e) =>
                {
                    this.Date = this.Date.AddMonths(1);
                };
                IconLabelP.GestureRecognizers.Add(TapGestureRecognizerP);

                Month_Grid.Children.Add(IconLabelP, 2, 0);
                // Makes the ShowMonthHeader and MonthCanChange bindings on the grid and both
                // arrows resolve against this control.
                Month_Grid.BindingContext = this;
                StackLayoutMain.Children.Add(Month_Grid);


                // With a header, the day cells go into this grid, which sits under Month_Grid in
                // the stack.
                Content_Grid = new Grid
                {
                    BackgroundColor = Color.Transparent,
                    Margin = (Thickness)0,
                    Padding = (Thickness)0,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                };
                StackLayoutMain.Children.Add(Content_Grid);

                FrameMain.Content = StackLayoutMain;
            }
            else
            {
                // Without a header, the day grid is the frame's whole content.
                FrameMain.Content = Content_Grid;
            }

            this.Content = FrameMain;
            // The day-name row is built last, once Content_Grid holds its final instance, because
            // BindContent adds cells to whichever grid that field refers to.
            CreateGridCalander();
        }

        //D: Create Grid for Calender
        private void CreateGridCalander()
        {

            // Builds row 0 of the grid, the day names, from one header week item that stays at
            // index 0 of Calendar_Week_List_OC.
            Console.WriteLine("CalendarControl CalendarDate " + this.Date.ToString() + " CreateGridCalander");


            // AbbreviatedDayNames runs from Sunday to Saturday, so index 0 is Sunday.
            string[] DayNameAbb = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;
            // A blank Sunday name is taken to mean the culture has no usable names, and the
            // invariant set is used.
            if (string.IsNullOrWhiteSpace(DayNameAbb[0]))
            {
                DayNameAbb = CultureInfo.InvariantCulture.DateTimeFormat.AbbreviatedDayNames;
            }

            // Starting from an empty list makes the day-name item index 0, which Calendar_Redraw
            // keeps and every Date_Position index counts past.
            CalendarControlModelMe.Calendar_Week_List_OC.Clear();
            // Fields 1 to 6 take Monday to Saturday and field 7 takes Sunday, matching the
            // Monday-first columns of Calendar_Redraw.
            var Week_Day_Item = new Calendar_Date_Week_Item(true)
            {
                Week_Field_1_Text = DayNameAbb[1],
                Week_Field_2_Text = DayNameAbb[2],
                Week_Field_3_Text = DayNameAbb[3],
                Week_Field_4_Text = DayNameAbb[4],
                Week_Field_5_Text = DayNameAbb[5],
                Week_Field_6_Text = DayNameAbb[6],
                Week_Field_7_Text = DayNameAbb[0]
            };

            // One cell per column in row 0, each bound to field From_Left + 1 of the same header
            // item.
            BindContent(Week_Day_Item, 0, 0);
            BindContent(Week_Day_Item, 1, 0);
            BindContent(Week_Day_Item, 2, 0);
            BindContent(Week_Day_Item, 3, 0);
            BindContent(Week_Day_Item, 4, 0);
            BindContent(Week_Day_Item, 5, 0);
            BindContent(Week_Day_Item, 6, 0);

            CalendarControlModelMe.Calendar_Week_List_OC.Add(Week_Day_Item);
        }

        //D: Determining the Date in Manager
        private void CreateDate()
        {

            // Derives the drawing range from Date and then redraws the week rows.
            Console.WriteLine("CalendarControl CalendarDate " + this.Date.ToString() + " CreateDate");


            // Nothing happens while Date is at its default MinValue, so the grid stays empty until
            // a real date is set.
            DateTime ?themonth = this.Date;
            if (themonth != null && themonth > DateTime.MinValue)
            {
                // In range mode the first drawn date is Date itself, time of day included;
                // otherwise it is day 1 of Date's month.
                if (this.IsRange)
                {
                    this.Start_Date_DateTime = Date;
                }
                else
                {
                    this.Start_Date_DateTime = new DateTime(Date.Year, Date.Month, 1);
                }
                // Last day of Date's month in both modes, e.g. 29 February 2024 for any date in
                // that month.
                this.endOfMonth = new DateTime(Date.Year, Date.Month, DateTime.DaysInMonth(Date.Year, Date.Month));

                // Sunday gives 0, Monday 1, and so on up to Saturday 6.
                this.Calendar_Start_Day = (int)this.Start_Date_DateTime.DayOfWeek;

                Console.WriteLine("CalendarControl CalendarDate " + this.Date.ToString() + " CreateDate startOfMonth DayOfWeek " + this.Calendar_Start_Day.ToString());


                Calendar_Redraw();
            }
        }

        private void Calendar_Redraw()
        {

            // Uses Start_Date_DateTime, endOfMonth and Calendar_Start_Day as left by the last
            // CreateDate. This lets the WithIcon, IsRange and DrawLines setters redraw without
            // recomputing them.
            DateTime? themonth = this.Date;
            if (themonth != null && themonth > DateTime.MinValue)
            {

                // A fresh empty list: the old week items are dropped below, so there are no
                // earlier markers left for Calendar_Redraw_Marker to clear.
                CalendarControlModelMe.Marked_Day_Position_Dictonary = new List<Date_Position>();

                var dayOfweek = 0;
                // Turns the Sunday-first weekday into a Monday-first column. Monday 1 maps to 0
                // and Saturday 6 to 5, while Sunday 0 falls to the else branch and maps to 6.
                if (this.Calendar_Start_Day == 1)
                {
                    dayOfweek = 0;
                }
                else if (this.Calendar_Start_Day == 2)
                {
                    dayOfweek = 1;
                }
                else if (this.Calendar_Start_Day == 3)
                {
                    dayOfweek = 2;
                }
                else if (this.Calendar_Start_Day == 4)
                {
                    dayOfweek = 3;
                }
                else if (this.Calendar_Start_Day == 5)
                {
                    dayOfweek = 4;
                }
                else if (this.Calendar_Start_Day == 6)
                {
                    dayOfweek = 5;
                }
                else
                {
                    dayOfweek = 6;
                }

                string Remove_Last_Line = "";
                // dayOfMonth counts days from the start date and begins at or below 1, so the
                // cells before the first day come out blank. A month starting on Wednesday gets
                // column 2, so counting starts at -1 and columns 0 and 1 hold -1 and 0.
                var dayOfMonth = 1 - dayOfweek;


                Console.WriteLine("CalendarControl CalendarDate " + this.Date.ToString() + " CreateDate dayOfMonth " + dayOfMonth.ToString());


                // The week cells of the previous draw (grid rows 1 and below) go first, so a month
                // with fewer rows shows no stale row of the month before.
                foreach (View Old_Cell in Content_Grid.Children.Where(c => Grid.GetRow(c) > 0).ToList())
                {
                    Content_Grid.Children.Remove(Old_Cell);
                }
                // Trims the week list back to the day-name item at index 0.
                while (CalendarControlModelMe.Calendar_Week_List_OC.Count > 1)
                {
                    CalendarControlModelMe.Calendar_Week_List_OC.RemoveAt(CalendarControlModelMe.Calendar_Week_List_OC.Count - 1);
                }
                // Day positions are rebuilt from scratch, so markers only see the dates drawn now.
                CalendarControlModelMe.Day_Position_Dictonary.Clear();
                // Week runs from 1 to DrawLines and doubles as the grid row, since row 0 holds the
                // day names.
                for (var Week = 1; Week <= this.DrawLines; Week++)
                {
                    var Week_Day_Item = new Calendar_Date_Week_Item(false);
                    // Collects this week's seven cell texts in column order.
                    List<string> List_Day = new List<string>();


                    for (int Week_Day_While = 0; Week_Day_While <= 6; Week_Day_While++)
                    {
                        Console.WriteLine("CalendarControl CalendarDate " + this.Date.ToString() + " CreateDate while Week_Day_While " + Week_Day_While.ToString() + " Week_While " + Week.ToString() + " dayOfMonth " + dayOfMonth.ToString());


                        // In range mode every cell gets a date; otherwise only dayOfMonth values
                        // from 1 to the month's last day do.
                        var DayIsExist = this.IsRange;
                        if (!this.IsRange && dayOfMonth > 0 && dayOfMonth <= this.endOfMonth.Day)
                        {
                            DayIsExist = true;
                        }

                        if (DayIsExist)
                        {
                            Console.WriteLine("CalendarControl CalendarDate " + this.Date.ToString() + " CreateDate while is day Week_Day_While " + Week_Day_While.ToString());

                            // Counts from the start date: with a start of 1 March, dayOfMonth 5
                            // gives 5 March. In range mode a value below 1 reaches back to days
                            // before Date.
                            var Day_of_Month = this.Start_Date_DateTime.AddDays(dayOfMonth - 1);
                            List_Day.Add(Day_of_Month.Day.ToString());

                            // The invariant yyyy-MM-dd string is the key that
                            // Calendar_Redraw_Marker passes to Date_Marker_List.GetByDate.
                            string dateUsed = Day_of_Month.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                            // The view-model index is the list count before this column's add
                            // below, which is exactly the slot that add fills with this week's
                            // item. The column is List_Day.Count - 1. For the first week, Monday
                            // gets index 1 and Sunday index 7.
                            CalendarControlModelMe.Day_Position_Dictonary.Add(new Date_Position(dateUsed, CalendarControlModelMe.Calendar_Week_List_OC.Count, List_Day.Count - 1));
                        }
                        else
                        {
                            // Blank text for cells before day 1 or after the month's last day.
                            List_Day.Add("");
                        }

                        // Reaching the last day marks this week as the final one; its remaining
                        // columns are still filled with blanks.
                        if (dayOfMonth >= this.endOfMonth.Day && !this.IsRange)
                        {
                            Console.WriteLine("CalendarControl CalendarDate " + this.Date.ToString() + " CreateDate while Remove_Last_Line to true");

                            // Any non-empty value works as the flag.
                            Remove_Last_Line = "test";
                        }
                        dayOfMonth++;

                        // Each column also adds the same week item to the list, so a week takes
                        // seven list slots, all referring to that one item.
                        BindContent(Week_Day_Item, Week_Day_While, Week);
                        CalendarControlModelMe.Calendar_Week_List_OC.Add(Week_Day_Item);
                    }

                    // The texts are set once the whole week has been walked, after its cells were
                    // already bound to the item.
                    Week_Day_Item.Week_Field_1_Text = List_Day[0];
                    Week_Day_Item.Week_Field_2_Text = List_Day[1];
                    Week_Day_Item.Week_Field_3_Text = List_Day[2];
                    Week_Day_Item.Week_Field_4_Text = List_Day[3];
                    Week_Day_Item.Week_Field_5_Text = List_Day[4];
                    Week_Day_Item.Week_Field_6_Text = List_Day[5];
                    Week_Day_Item.Week_Field_7_Text = List_Day[6];

                    // Stops after the week that holds the last day, so a 28-day month starting on
                    // Monday draws four rows even with DrawLines 6. Range mode never sets the flag
                    // and draws all DrawLines rows.
                    if (Remove_Last_Line != "")
                    {
                        break;
                    }
                }


            }
        }

        //D: Binding Date from Manager to View
        internal void BindContent(Calendar_Date_Week_Item CalendarDate_Week_Item_In, int From_Left, int From_Top)
        {
            // Builds one cell at column From_Left, row From_Top. Each binding names a field on the
            // week item with the number From_Left + 1, so column 2 binds Week_Field_3_Text,
            // Week_Field_3_TextColor and Week_Field_3_BackgroundColor.
            Frame FrameMain = new Frame();
            // The frame style comes from the item's Week_Frame_Style, so it can differ between the
            // day-name item and the week items.
            FrameMain.SetBinding(
                                    StyleProperty,
                                    new Binding
                                    {
                                        Path = "Week_Frame_Style"
                                    }
                                );

            FrameMain.SetBinding(
                    BackgroundColorProperty,
                    new Binding
                    {
                        Path = "Week_Field_" + (From_Left + 1) + "_BackgroundColor"
                    }
                );

            Label LabelMain = new Label();
            LabelMain.SetBinding(
                    StyleProperty,
                    new Binding
                    {
                        Path = "Week_Label_Style"
                    }
                );

            LabelMain.SetBinding(
                    Label.TextColorProperty,
                    new Binding
                    {
                        Path = "Week_Field_" + (From_Left + 1) + "_TextColor"
                    }
                );

            LabelMain.SetBinding(
                    Label.TextProperty,
                    new Binding
                    {
                        Path = "Week_Field_" + (From_Left + 1) + "_Text"
                    }
                );

            // WithIcon is read at the moment the cell is created. The icon label sits under the
            // day text and shares its text colour.
            if (WithIcon)
            {
                StackLayout StackLayoutLW = new StackLayout();

                IconLabel IconLabelse = new IconLabel
                {
                    Style = (Style)Application.Current.Resources["Calender_Day_Icon"]
                };

                IconLabelse.SetBinding(
                        Label.TextProperty,
                        new Binding
                        {
                            Path = "Week_Field_" + (From_Left + 1) + "_Icon"
                        }
                    );

                IconLabelse.SetBinding(
                        Label.TextColorProperty,
                        new Binding
                        {
                            Path = "Week_Field_" + (From_Left + 1) + "_TextColor"
                        }
                    );

                StackLayoutLW.Children.Add(LabelMain);
                StackLayoutLW.Children.Add(IconLabelse);
                FrameMain.Content = StackLayoutLW;
            }
            else
            {
                FrameMain.Content = LabelMain;
            }

            // BindingContext is set after all bindings are in place; every path above resolves
            // against this week item.
            FrameMain.BindingContext = CalendarDate_Week_Item_In;
            // The cell is added to the grid at column From_Left and row From_Top.
            Content_Grid.Children.Add(FrameMain, From_Left, From_Top);
        }


        private void Calendar_Redraw_Marker()
        {
            // Works in two passes: it first clears Marker on every cell that the last call marked,
            // then sets Marker on each drawn day whose date Date_Marker_List returns an item for.
            Console.WriteLine("CalendarControl CalendarDate " + this.Date.ToString() + " Calendar_Redraw_Marker start");
            bool ItemIsChanged = false;

            if (CalendarControlModelMe.Marked_Day_Position_Dictonary.Count > 0)
            {
                ItemIsChanged = true;

                foreach (Date_Position position in CalendarControlModelMe.Marked_Day_Position_Dictonary)
                {
                    Console.WriteLine("CalendarControl CalendarDate " + this.Date.ToString() + " Calendar_Redraw_Marker remove line " + position.Calendar_Viewmodel_Position.ToString() + " Position " + position.Calendar_Day_Position.ToString());


                    // Calendar_Day_Position is the column 0 to 6 and selects Week_Field_1 to
                    // Week_Field_7. Calendar_Viewmodel_Position is the index into
                    // Calendar_Week_List_OC.
                    if (position.Calendar_Day_Position == 0)
                    {
                        CalendarControlModelMe.Calendar_Week_List_OC[position.Calendar_Viewmodel_Position].Week_Field_1_Marker = null;
                    }
                    else if (position.Calendar_Day_Position == 1)
                    {
                        CalendarControlModelMe.Calendar_Week_List_OC[position.Calendar_Viewmodel_Position].Week_Field_2_Marker = null;
                    }
                    else if (position.Calendar_Day_Position == 2)
                    {
                        CalendarControlModelMe.Calendar_Week_List_OC[position.Calendar_Viewmodel_Position].Week_Field_3_Marker = null;
                    }
                    else if (position.Calendar_Day_Position == 3)
                    {
                        CalendarControlModelMe.Calendar_Week_List_OC[position.Calendar_Viewmodel_Position].Week_Field_4_Marker = null;
                    }
                    else if (position.Calendar_Day_Position == 4)
                    {
                        CalendarControlModelMe.Calendar_Week_List_OC[position.Calendar_Viewmodel_Position].Week_Field_5_Marker = null;
                    }
                    else if (position.Calendar_Day_Position == 5)
                    {
                        CalendarControlModelMe.Calendar_Week_List_OC[position.Calendar_Viewmodel_Position].Week_Field_6_Marker = null;
                    }
                    else if (position.Calendar_Day_Position == 6)
                    {
                        CalendarControlModelMe.Calendar_Week_List_OC[position.Calendar_Viewmodel_Position].Week_Field_7_Marker = null;
                    }
                }
            }

            // Markers can only be placed after Calendar_Redraw has filled Day_Position_Dictonary.
            // A marker list set before any date is drawn marks nothing until the Date setter
            // redraws the markers.
            if (CalendarControlModelMe.Day_Position_Dictonary.Count > 0)
            {
                foreach (Date_Position position in CalendarControlModelMe.Day_Position_Dictonary)
                {
                    // With no list or an empty one, no day is marked in this pass.
                    if (Date_Marker_List != null && Date_Marker_List.Count > 0)
                    {
                        // Looks the day up by the yyyy-MM-dd key that Calendar_Redraw recorded for
                        // it.
                        Calendar_Date_Marker_Item Date_Marker_Item = Date_Marker_List.GetByDate(position.Calendar_Date_US);
                        if (Date_Marker_Item != null)
                        {
                            ItemIsChanged = true;

                            Console.WriteLine("CalendarControl CalendarDate " + this.Date.ToString() + " Calendar_Redraw_Marker Mark_Days_Dictonary contains " + position.Calendar_Date_US);

                            if (position.Calendar_Day_Position == 0)
                            {
                                CalendarControlModelMe.Calendar_Week_List_OC[position.Calendar_Viewmodel_Position].Week_Field_1_Marker = Date_Marker_Item;
                            }
                            else if (position.Calendar_Day_Position == 1)
                            {
                                CalendarControlModelMe.Calendar_Week_List_OC[position.Calendar_Viewmodel_Position].Week_Field_2_Marker = Date_Marker_Item;
                            }
                            else if (position.Calendar_Day_Position == 2)
                            {
                                CalendarControlModelMe.Calendar_Week_List_OC[position.Calendar_Viewmodel_Position].Week_Field_3_Marker = Date_Marker_Item;
                            }
                            else if (position.Calendar_Day_Position == 3)
                            {
                                CalendarControlModelMe.Calendar_Week_List_OC[position.Calendar_Viewmodel_Position].Week_Field_4_Marker = Date_Marker_Item;
                            }
                            else if (position.Calendar_Day_Position == 4)
                            {
                                CalendarControlModelMe.Calendar_Week_List_OC[position.Calendar_Viewmodel_Position].Week_Field_5_Marker = Date_Marker_Item;
                            }
                            else if (position.Calendar_Day_Position == 5)
                            {
                                CalendarControlModelMe.Calendar_Week_List_OC[position.Calendar_Viewmodel_Position].Week_Field_6_Marker = Date_Marker_Item;
                            }
                            else if (position.Calendar_Day_Position == 6)
                            {
                                CalendarControlModelMe.Calendar_Week_List_OC[position.Calendar_Viewmodel_Position].Week_Field_7_Marker = Date_Marker_Item;
                            }

                            // Remembered so that the next call can clear this marker before
                            // placing new ones.
                            CalendarControlModelMe.Marked_Day_Position_Dictonary.Add(position);

                        }
                    }
                }

                if (ItemIsChanged)
                {
                    Console.WriteLine("CalendarControl CalendarDate " + this.Date.ToString() + " Calendar_Redraw_Marker clear ItemsSource");
                    Console.WriteLine("CalendarControl CalendarDate " + this.Date.ToString() + " Calendar_Redraw_Marker clear ItemsSource finish");
                }
                Console.WriteLine("CalendarControl CalendarDate " + this.Date.ToString() + " Calendar_Redraw_Marker finish");


            }
        }

        #endregion
    }
}
