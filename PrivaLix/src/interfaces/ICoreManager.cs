using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PrivaLix.interfaces
{
    /// <summary>
    /// Database lifecycle hooks. The names suggest the migration checks run before and after the
    /// database file is renewed.
    /// </summary>
    public interface IDB_Manager
    {
        void Migrate_DB_Check_Before_Renew();
        void Migrate_DB_Check_After_Renew();
        void Fill_Empty_DB_By_User();
        void Fill_Empty_DB_Force();
        void DB_Is_Hardcopy();
        void DB_Is_Startet();
    }

    /// <summary>
    /// Stack of layer pages drawn over the current page. LayerStack is read-only, so changes go
    /// through the push, pop and remove methods.
    /// </summary>
    public interface ILayer_Navigation
    {
        System.Collections.Generic.IReadOnlyList<PrivaLix.helper.LayerPage> LayerStack { get; }
        Task PushAsync(PrivaLix.helper.LayerPage page);
        Task PopAsync();
        Task PopAllAsync();
        Task RemovePageAsync(PrivaLix.helper.LayerPage page);
    }

    /// <summary>
    /// A view whose Content is built by LoadView. IsLoaded tells whether that has already happened.
    /// </summary>
    public interface ILazyView
    {
        Xamarin.Forms.View Content { get; set; }
        Xamarin.Forms.Color AccentColor { get; }
        bool IsLoaded { get; }
        void LoadView();
    }

    public interface IList_Data_Manager
    {
        /// <summary>
        /// Receives the names of changed lists. Sync_Change defaults to true.
        /// </summary>
        void Content_Updated(List<string> What_Has_Changed_List, Boolean Sync_Change = true);
    }

    public interface INotification_Manager
    {
        void Check_All_Notification();
        void Create_Type_Notification(string Notification_Type_In, viewmodelCoreNotification_Interval viewmodelCoreNotification_Interval_In);
    }
    
    public interface IPage_Manager
    {
        bool Open_Project_Page(string Page_Navigation_Name);
        void Create_Menu();
        /// <summary>
        /// First_Purchased is passed so the implementation can treat the first purchase
        /// differently.
        /// </summary>
        void Hide_All_Ads(bool First_Purchased);
        void Check_Flyout_Default_Page(bool Reset_All_Content = false);
        void Lang_Changed_Before();
    }

    public interface IPictureService
    {
        Task<string> Crop(CropSettings settings, string imageFilePath);
        /// <summary>
        /// Best_Fit receives max_width and max_height as upper bounds, while Resize takes the exact
        /// target width and height.
        /// </summary>
        byte[] Best_Fit(byte[] imageData, float max_width, float max_height);
        byte[] Resize(byte[] imageData, float width, float height);

    }

    public interface IScreenshot
    {
        /// <summary>
        /// Despite the Async suffix, both methods return bytes synchronously.
        /// </summary>
        byte[] CaptureAsync();
        byte[] CaptureFromViewAsync(Xamarin.Forms.VisualElement element, Xamarin.Forms.Rectangle rectangle);
    }

    public interface IShareFile
    {
        /// <summary>
        /// speichert die Datei temporär unabhängig im Share Ordner ab und öffnet die Systemseite zum Teilen
        /// </summary>
        /// <param name="Image_File">Image_File</param>
        /// <param name="File_Name">File_Name Endung mit der die datei gespeichert werden soll</param>
        /// <param name="Title_Text">Title_Text text der gesendet wird wenn es methoden untersützt in die Zwischenablage</param>
        void ShareLocalFile(string Image_File, string File_Name, string Title_Text);

        /// <summary>
        /// lädt eine Datei von URL temporär unabhängig im Share Ordner ab und öffnet die Systemseite zum Teilen
        /// </summary>
        /// <param name="Image_Url">Image_Url  Link der File runter geladen werden soll</param>
        /// <param name="File_Name">File_Name Endung mit der die datei gespeichert werden soll</param>
        /// <param name="Title_Text">Title_Text text der gesendet wird wenn es methoden untersützt in die Zwischenablage</param>
        void ShareRemoteFile(string Image_Url, string File_Name, string Title_Text);

        /// <summary>
        ///speichert die Datei temporär unabhängig im Share Ordner ab und öffnet die Systemseite zum Teilen
        /// </summary>
        /// <param name="Image_Byte">Image_Byte byte Datei</param>
        /// <param name="File_Name">File_Name Endung mit der die datei gespeichert werden soll</param>
        /// <param name="Title_Text">Title_Text text der gesendet wird wenn es methoden untersützt in die Zwischenablage</param>
        void ShareByteFile(byte[] Image_Byte, string File_Name, string Title_Text);
    }

    public interface ITranslate
    {
        void Translate(string Translate_Var);
    }

    public interface IUser_Manager
    {
        Boolean Sync_User_Data(Boolean Send_User_Content_To_API = true);
        void User_Has_Login();
        void User_Has_Logout();
    }
}
