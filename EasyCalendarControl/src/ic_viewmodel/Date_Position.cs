namespace EasyCalendarControl.ic_viewmodel
{
    /// <summary>
    /// Where one drawn day stands: its yyyy-MM-dd key, the index of its week item in
    /// Calendar_Week_List_OC and its column (0 = Monday … 6 = Sunday).
    /// </summary>
    public class Date_Position
    {
        public Date_Position(string Calendar_Date_US_In, int Calendar_Viewmodel_Position_In, int Calendar_Day_Position_In)
        {
            Calendar_Date_US = Calendar_Date_US_In;
            Calendar_Viewmodel_Position = Calendar_Viewmodel_Position_In;
            Calendar_Day_Position = Calendar_Day_Position_In;
        }

        public string Calendar_Date_US { get; }
        public int Calendar_Viewmodel_Position { get; }
        public int Calendar_Day_Position { get; }
    }
}
