/*
 * Drives the EasyCalendarControl on the main thread, with its styles and default colours held in a
 * new Application. The test builds September 2024 with one marked day and lays it out 350 wide.
 * Part, DayGrid, Cell and Tap then find day cells by label text and header arrows by grid column,
 * following the control's Frame, StackLayout and Grid layout. Tapping an arrow goes through its
 * TapGestureRecognizer, so Date, the rebuilt day grid and DateChanged are checked as after a user
 * tap.
 */
using System;
using System.Linq;
using EasyCalendarControl;
using Plugin.Iconize;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace EVTEREX.Tests
{
    [Collection("Forms")]
    public class CalendarControlTests
    {
        /// <summary>
        /// Colours that no default resource uses, so a cell in them can only have come from the
        /// marker.
        /// </summary>
        private static readonly Color MarkerBackground = Color.FromRgb(200, 30, 30);
        private static readonly Color MarkerText = Color.FromRgb(250, 250, 0);

        [Fact]
        public void Month_shows_marker_first_day_column_and_header_taps_move_month()
        {
            FormsFixture.OnMainThread(() =>
            {
                // Set up before the control is built, so every key it reads already exists.
                NewAppWithCalendarResources();
                var markers = new Calendar_Date_Marker_List();
                markers.Add(new Calendar_Date_Marker_Item { Date = new DateTime(2024, 9, 18), BackgroundColor = MarkerBackground, TextColor = MarkerText });
                var control = new CalendarControl { MonthCanChange = true, Date = new DateTime(2024, 9, 1), Date_Marker_List = markers };
                // Attached and laid out at 350 by 500 so the cells get bounds; first.Bounds.X is
                // checked below.
                NativeViews.Attach(control);
                control.Layout(new Rectangle(0, 0, 350, 500));

                // September 2024 begins on a Sunday (last column, Monday first) and takes six rows;
                // the 18th is a Wednesday.
                Frame first = Cell(control, "1");
                Assert.Equal((1, 6), (Grid.GetRow(first), Grid.GetColumn(first)));
                // The last of seven equal columns starts at 6/7 of the grid's width, for example
                // 300 for a width of 350; the check allows three decimal places.
                Assert.Equal(6 * DayGrid(control).Width / 7, first.Bounds.X, 3);
                Frame marked = Cell(control, "18");
                // Row 4, column 2: rows 2 and 3 hold the 2nd to the 15th, so row 4 begins with
                // Monday the 16th and the 18th falls in the third column.
                Assert.Equal((4, 2), (Grid.GetRow(marked), Grid.GetColumn(marked)));
                Assert.Equal(MarkerBackground, marked.BackgroundColor);
                Assert.Equal(MarkerText, ((Label)marked.Content).TextColor);
                // The unmarked next day takes the White default from the
                // Calender_Day_Default_BackgroundColor resource.
                Assert.Equal(Color.White, Cell(control, "19").BackgroundColor);

                Tap(control, 2);
                Assert.Equal(new DateTime(2024, 10, 1), control.Date);
                Assert.Equal(1, Grid.GetColumn(Cell(control, "1")));   // October 2024: a Tuesday
                // October 1 is in row 1, then 7-13, 14-20, 21-27 and 28-31 reach row 5. A sixth
                // row would mean September's cells were left in the grid.
                Assert.Equal(5, DayGrid(control).Children.Max(Grid.GetRow));   // five rows, none left over
                int Date_Changes = 0;
                // Subscribed after the forward tap, so only the two back taps are counted.
                control.DateChanged += (s, e) => Date_Changes++;
                Tap(control, 0);
                Tap(control, 0);
                Assert.Equal(new DateTime(2024, 8, 1), control.Date);
                Assert.Equal(3, Grid.GetColumn(Cell(control, "1")));   // August 2024: a Thursday
                // Two back taps give two DateChanged raises, one for each month moved.
                Assert.Equal(2, Date_Changes);

                // Back in September the marker shows again.
                Tap(control, 2);
                // The marker list survives month changes, so September's 18th is coloured again.
                Assert.Equal(MarkerBackground, Cell(control, "18").BackgroundColor);
            });
        }

        /// <summary>
        /// Keyed styles for the calendar's frames and labels and the default colours for day titles
        /// and day cells.
        /// </summary>
        private static void NewAppWithCalendarResources()
        {
            var app = new Application();
            app.Resources.Add("Calender_Main", new Style(typeof(Frame)));
            app.Resources.Add("Calender_Day_Title", new Style(typeof(Frame)));
            app.Resources.Add("Calender_Day", new Style(typeof(Frame)));
            app.Resources.Add("Calender_Day_Title_Text", new Style(typeof(Label)));
            app.Resources.Add("Calender_Day_Text", new Style(typeof(Label)));
            app.Resources.Add("Calender_Day_Title_Default_BackgroundColor", Color.LightGreen);
            app.Resources.Add("Calender_Day_Text_Title_Default_TextColor", Color.DarkGray);
            app.Resources.Add("Calender_Day_Default_BackgroundColor", Color.White);
            app.Resources.Add("Calender_Day_Text_Default_TextColor", Color.Black);
        }

        // The control's frame holds the month header grid (arrows in columns 0 and 2) and the day
        // grid, where each day is a Frame whose Label shows the day number (row 0: day names).
        private static Grid Part(CalendarControl control, int index)
        {
            // Index 0 is the header grid and index 1 the day grid; the casts throw if the
            // control's layout differs.
            return (Grid)((StackLayout)((Frame)control.Content).Content).Children[index];
        }

        private static Grid DayGrid(CalendarControl control)
        {
            return Part(control, 1);
        }

        private static Frame Cell(CalendarControl control, string day)
        {
            // Row 0 is skipped because it holds the day names; Single fails if the day number is
            // missing or shows twice.
            return DayGrid(control).Children.OfType<Frame>().Single(f => Grid.GetRow(f) > 0 && ((Label)f.Content).Text == day);
        }

        private static void Tap(CalendarControl control, int column)
        {
            IconLabel arrow = Part(control, 0).Children.OfType<IconLabel>().Single(l => Grid.GetColumn(l) == column);
            // A hidden arrow fails the test instead of being tapped.
            Assert.True(arrow.IsVisible);
            // SendTapped runs the recognizer's tap handling on this arrow, as a user tap would.
            arrow.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(arrow);
        }
    }
}
