namespace PrivaLix.Localization {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class LangResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LangResources() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PrivaLix.Localization.LangResources", typeof(LangResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Accept_Newsletter {
            get {
                return ResourceManager.GetString("Accept_Newsletter", resourceCulture);
            }
        }
        
        public static string Accept_Terms_And_Conditions {
            get {
                return ResourceManager.GetString("Accept_Terms_And_Conditions", resourceCulture);
            }
        }
        
        public static string Advertice {
            get {
                return ResourceManager.GetString("Advertice", resourceCulture);
            }
        }
        
        public static string Advertice_Text {
            get {
                return ResourceManager.GetString("Advertice_Text", resourceCulture);
            }
        }
        
        public static string Advice {
            get {
                return ResourceManager.GetString("Advice", resourceCulture);
            }
        }
        
        public static string API_Problem_Request {
            get {
                return ResourceManager.GetString("API_Problem_Request", resourceCulture);
            }
        }
        
        public static string App_Recommendations_Hide {
            get {
                return ResourceManager.GetString("App_Recommendations_Hide", resourceCulture);
            }
        }
        
        public static string App_Recommendations_Show {
            get {
                return ResourceManager.GetString("App_Recommendations_Show", resourceCulture);
            }
        }
        
        public static string App_Recommendations_Text {
            get {
                return ResourceManager.GetString("App_Recommendations_Text", resourceCulture);
            }
        }
        
        public static string App_Recommentation_Visit_In_Store {
            get {
                return ResourceManager.GetString("App_Recommentation_Visit_In_Store", resourceCulture);
            }
        }
        
        public static string App_Share_With_Store {
            get {
                return ResourceManager.GetString("App_Share_With_Store", resourceCulture);
            }
        }
        
        public static string App_Share_With_Website {
            get {
                return ResourceManager.GetString("App_Share_With_Website", resourceCulture);
            }
        }
        
        public static string Are_You_Sure {
            get {
                return ResourceManager.GetString("Are_You_Sure", resourceCulture);
            }
        }
        
        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        public static string Create_A_User_Account {
            get {
                return ResourceManager.GetString("Create_A_User_Account", resourceCulture);
            }
        }
        
        public static string Create_A_User_Account_Now {
            get {
                return ResourceManager.GetString("Create_A_User_Account_Now", resourceCulture);
            }
        }
        
        public static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        public static string Day {
            get {
                return ResourceManager.GetString("Day", resourceCulture);
            }
        }
        
        public static string Email_Address {
            get {
                return ResourceManager.GetString("Email_Address", resourceCulture);
            }
        }
        
        public static string Error_Conditions_No_Accepted {
            get {
                return ResourceManager.GetString("Error_Conditions_No_Accepted", resourceCulture);
            }
        }
        
        public static string Error_User_Is_Active {
            get {
                return ResourceManager.GetString("Error_User_Is_Active", resourceCulture);
            }
        }
        
        public static string Error_User_Is_Not_Logged_In {
            get {
                return ResourceManager.GetString("Error_User_Is_Not_Logged_In", resourceCulture);
            }
        }
        
        public static string Error_User_Login_Missing {
            get {
                return ResourceManager.GetString("Error_User_Login_Missing", resourceCulture);
            }
        }
        
        public static string Error_User_Login_Password_Combination_Unknown {
            get {
                return ResourceManager.GetString("Error_User_Login_Password_Combination_Unknown", resourceCulture);
            }
        }
        
        public static string Error_User_Login_To_Short {
            get {
                return ResourceManager.GetString("Error_User_Login_To_Short", resourceCulture);
            }
        }
        
        public static string Error_User_Login_Unknown {
            get {
                return ResourceManager.GetString("Error_User_Login_Unknown", resourceCulture);
            }
        }
        
        public static string Error_User_Login_Used {
            get {
                return ResourceManager.GetString("Error_User_Login_Used", resourceCulture);
            }
        }
        
        public static string Error_User_Login_Wrong_Letters {
            get {
                return ResourceManager.GetString("Error_User_Login_Wrong_Letters", resourceCulture);
            }
        }
        
        public static string Error_User_Mail_Missing {
            get {
                return ResourceManager.GetString("Error_User_Mail_Missing", resourceCulture);
            }
        }
        
        public static string Error_User_Mail_Used {
            get {
                return ResourceManager.GetString("Error_User_Mail_Used", resourceCulture);
            }
        }
        
        public static string Error_User_Mail_Wrong_Format {
            get {
                return ResourceManager.GetString("Error_User_Mail_Wrong_Format", resourceCulture);
            }
        }
        
        public static string Error_User_Password_Missing {
            get {
                return ResourceManager.GetString("Error_User_Password_Missing", resourceCulture);
            }
        }
        
        public static string Error_User_Password_Not_The_Same {
            get {
                return ResourceManager.GetString("Error_User_Password_Not_The_Same", resourceCulture);
            }
        }
        
        public static string Error_User_Password_To_Short {
            get {
                return ResourceManager.GetString("Error_User_Password_To_Short", resourceCulture);
            }
        }
        
        public static string Female {
            get {
                return ResourceManager.GetString("Female", resourceCulture);
            }
        }
        
        public static string Has_Account_Want_Login {
            get {
                return ResourceManager.GetString("Has_Account_Want_Login", resourceCulture);
            }
        }
        
        public static string Has_No_Account_Want_Register {
            get {
                return ResourceManager.GetString("Has_No_Account_Want_Register", resourceCulture);
            }
        }
        
        public static string Hide {
            get {
                return ResourceManager.GetString("Hide", resourceCulture);
            }
        }
        
        public static string Is_Creating_DB_Right_Now {
            get {
                return ResourceManager.GetString("Is_Creating_DB_Right_Now", resourceCulture);
            }
        }
        
        public static string Join_Now {
            get {
                return ResourceManager.GetString("Join_Now", resourceCulture);
            }
        }
        
        public static string Language {
            get {
                return ResourceManager.GetString("Language", resourceCulture);
            }
        }
        
        public static string Layer_App_Rating_Content1 {
            get {
                return ResourceManager.GetString("Layer_App_Rating_Content1", resourceCulture);
            }
        }
        
        public static string Layer_App_Rating_Content2 {
            get {
                return ResourceManager.GetString("Layer_App_Rating_Content2", resourceCulture);
            }
        }
        
        public static string Layer_App_Rating_Has_Rating_Advice {
            get {
                return ResourceManager.GetString("Layer_App_Rating_Has_Rating_Advice", resourceCulture);
            }
        }
        
        public static string Layer_App_Rating_Rating_Advice {
            get {
                return ResourceManager.GetString("Layer_App_Rating_Rating_Advice", resourceCulture);
            }
        }
        
        public static string Layer_Facebook_Content1 {
            get {
                return ResourceManager.GetString("Layer_Facebook_Content1", resourceCulture);
            }
        }
        
        public static string Layer_Facebook_Content2 {
            get {
                return ResourceManager.GetString("Layer_Facebook_Content2", resourceCulture);
            }
        }
        
        public static string Layer_Facebook_get_fan {
            get {
                return ResourceManager.GetString("Layer_Facebook_get_fan", resourceCulture);
            }
        }
        
        public static string Layer_Facebook_is_fan {
            get {
                return ResourceManager.GetString("Layer_Facebook_is_fan", resourceCulture);
            }
        }
        
        public static string Layer_Need_To_User_Reg {
            get {
                return ResourceManager.GetString("Layer_Need_To_User_Reg", resourceCulture);
            }
        }
        
        public static string Layer_No_Ads_Content1 {
            get {
                return ResourceManager.GetString("Layer_No_Ads_Content1", resourceCulture);
            }
        }
        
        public static string Layer_No_Ads_Content2 {
            get {
                return ResourceManager.GetString("Layer_No_Ads_Content2", resourceCulture);
            }
        }
        
        public static string Layer_No_Ads_Let_It {
            get {
                return ResourceManager.GetString("Layer_No_Ads_Let_It", resourceCulture);
            }
        }
        
        public static string Layer_No_Ads_Remove_It {
            get {
                return ResourceManager.GetString("Layer_No_Ads_Remove_It", resourceCulture);
            }
        }
        
        public static string Layer_User_Reg_Content1 {
            get {
                return ResourceManager.GetString("Layer_User_Reg_Content1", resourceCulture);
            }
        }
        
        public static string Layer_User_Reg_Content2 {
            get {
                return ResourceManager.GetString("Layer_User_Reg_Content2", resourceCulture);
            }
        }
        
        public static string Layer_User_Reg_Do_It {
            get {
                return ResourceManager.GetString("Layer_User_Reg_Do_It", resourceCulture);
            }
        }
        
        public static string Layer_User_Reg_Dont_Want_To {
            get {
                return ResourceManager.GetString("Layer_User_Reg_Dont_Want_To", resourceCulture);
            }
        }
        
        public static string Log_In_User {
            get {
                return ResourceManager.GetString("Log_In_User", resourceCulture);
            }
        }
        
        public static string Login_User_Now {
            get {
                return ResourceManager.GetString("Login_User_Now", resourceCulture);
            }
        }
        
        public static string Loginname {
            get {
                return ResourceManager.GetString("Loginname", resourceCulture);
            }
        }
        
        public static string Male {
            get {
                return ResourceManager.GetString("Male", resourceCulture);
            }
        }
        
        public static string Menu {
            get {
                return ResourceManager.GetString("Menu", resourceCulture);
            }
        }
        
        public static string Month {
            get {
                return ResourceManager.GetString("Month", resourceCulture);
            }
        }
        
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        public static string Nav_App_Rating {
            get {
                return ResourceManager.GetString("Nav_App_Rating", resourceCulture);
            }
        }
        
        public static string Nav_App_Recommendations {
            get {
                return ResourceManager.GetString("Nav_App_Recommendations", resourceCulture);
            }
        }
        
        public static string Nav_App_Recommentation {
            get {
                return ResourceManager.GetString("Nav_App_Recommentation", resourceCulture);
            }
        }
        
        public static string Nav_Contact {
            get {
                return ResourceManager.GetString("Nav_Contact", resourceCulture);
            }
        }
        
        public static string Nav_Facebook {
            get {
                return ResourceManager.GetString("Nav_Facebook", resourceCulture);
            }
        }
        
        public static string Nav_Home {
            get {
                return ResourceManager.GetString("Nav_Home", resourceCulture);
            }
        }
        
        public static string Nav_Impress {
            get {
                return ResourceManager.GetString("Nav_Impress", resourceCulture);
            }
        }
        
        public static string Nav_Settings {
            get {
                return ResourceManager.GetString("Nav_Settings", resourceCulture);
            }
        }
        
        public static string Nav_Settings_About_Us {
            get {
                return ResourceManager.GetString("Nav_Settings_About_Us", resourceCulture);
            }
        }
        
        public static string Nav_Settings_General {
            get {
                return ResourceManager.GetString("Nav_Settings_General", resourceCulture);
            }
        }
        
        public static string Nav_Settings_Notification {
            get {
                return ResourceManager.GetString("Nav_Settings_Notification", resourceCulture);
            }
        }
        
        public static string Nav_Settings_User {
            get {
                return ResourceManager.GetString("Nav_Settings_User", resourceCulture);
            }
        }
        
        public static string Nav_User_Login {
            get {
                return ResourceManager.GetString("Nav_User_Login", resourceCulture);
            }
        }
        
        public static string Nav_Website {
            get {
                return ResourceManager.GetString("Nav_Website", resourceCulture);
            }
        }
        
        public static string New_Password {
            get {
                return ResourceManager.GetString("New_Password", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string Not_Connected {
            get {
                return ResourceManager.GetString("Not_Connected", resourceCulture);
            }
        }
        
        public static string Notification_Hour {
            get {
                return ResourceManager.GetString("Notification_Hour", resourceCulture);
            }
        }
        
        public static string Notification_Interval {
            get {
                return ResourceManager.GetString("Notification_Interval", resourceCulture);
            }
        }
        
        public static string Notification_Interval_1D {
            get {
                return ResourceManager.GetString("Notification_Interval_1D", resourceCulture);
            }
        }
        
        public static string Notification_Interval_1M {
            get {
                return ResourceManager.GetString("Notification_Interval_1M", resourceCulture);
            }
        }
        
        public static string Notification_Interval_1W {
            get {
                return ResourceManager.GetString("Notification_Interval_1W", resourceCulture);
            }
        }
        
        public static string Notification_Interval_2D {
            get {
                return ResourceManager.GetString("Notification_Interval_2D", resourceCulture);
            }
        }
        
        public static string Notification_Interval_2W {
            get {
                return ResourceManager.GetString("Notification_Interval_2W", resourceCulture);
            }
        }
        
        public static string Notification_Interval_3D {
            get {
                return ResourceManager.GetString("Notification_Interval_3D", resourceCulture);
            }
        }
        
        public static string Notification_Interval_3W {
            get {
                return ResourceManager.GetString("Notification_Interval_3W", resourceCulture);
            }
        }
        
        public static string Notification_Interval_4D {
            get {
                return ResourceManager.GetString("Notification_Interval_4D", resourceCulture);
            }
        }
        
        public static string Notification_Interval_4W {
            get {
                return ResourceManager.GetString("Notification_Interval_4W", resourceCulture);
            }
        }
        
        public static string Notification_Interval_5D {
            get {
                return ResourceManager.GetString("Notification_Interval_5D", resourceCulture);
            }
        }
        
        public static string Notification_Interval_6D {
            get {
                return ResourceManager.GetString("Notification_Interval_6D", resourceCulture);
            }
        }
        
        public static string Notification_Interval_Before_1M {
            get {
                return ResourceManager.GetString("Notification_Interval_Before_1M", resourceCulture);
            }
        }
        
        public static string Notification_Interval_Before_1W {
            get {
                return ResourceManager.GetString("Notification_Interval_Before_1W", resourceCulture);
            }
        }
        
        public static string Notification_Interval_Before_2D {
            get {
                return ResourceManager.GetString("Notification_Interval_Before_2D", resourceCulture);
            }
        }
        
        public static string Notification_Interval_Before_2W {
            get {
                return ResourceManager.GetString("Notification_Interval_Before_2W", resourceCulture);
            }
        }
        
        public static string Notification_Interval_Before_3D {
            get {
                return ResourceManager.GetString("Notification_Interval_Before_3D", resourceCulture);
            }
        }
        
        public static string Notification_Interval_Before_3W {
            get {
                return ResourceManager.GetString("Notification_Interval_Before_3W", resourceCulture);
            }
        }
        
        public static string Notification_Interval_Before_Today {
            get {
                return ResourceManager.GetString("Notification_Interval_Before_Today", resourceCulture);
            }
        }
        
        public static string Notification_Light {
            get {
                return ResourceManager.GetString("Notification_Light", resourceCulture);
            }
        }
        
        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        public static string Old_Password {
            get {
                return ResourceManager.GetString("Old_Password", resourceCulture);
            }
        }
        
        public static string Or {
            get {
                return ResourceManager.GetString("Or", resourceCulture);
            }
        }
        
        public static string Or_ {
            get {
                return ResourceManager.GetString("Or_", resourceCulture);
            }
        }
        
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        public static string Please_Select {
            get {
                return ResourceManager.GetString("Please_Select", resourceCulture);
            }
        }
        
        public static string Profil_Picture {
            get {
                return ResourceManager.GetString("Profil_Picture", resourceCulture);
            }
        }
        
        public static string Push_Notification {
            get {
                return ResourceManager.GetString("Push_Notification", resourceCulture);
            }
        }
        
        public static string Push_Notification_Description {
            get {
                return ResourceManager.GetString("Push_Notification_Description", resourceCulture);
            }
        }
        
        public static string Read_Terms_And_Conditions {
            get {
                return ResourceManager.GetString("Read_Terms_And_Conditions", resourceCulture);
            }
        }
        
        public static string Registerie_100_Free {
            get {
                return ResourceManager.GetString("Registerie_100_Free", resourceCulture);
            }
        }
        
        public static string Remove_Ads {
            get {
                return ResourceManager.GetString("Remove_Ads", resourceCulture);
            }
        }
        
        public static string Repeat_New_Password {
            get {
                return ResourceManager.GetString("Repeat_New_Password", resourceCulture);
            }
        }
        
        public static string Select_Picture {
            get {
                return ResourceManager.GetString("Select_Picture", resourceCulture);
            }
        }
        
        public static string Send_Diagnostic_Data_To_Developers {
            get {
                return ResourceManager.GetString("Send_Diagnostic_Data_To_Developers", resourceCulture);
            }
        }
        
        public static string Send_Diagnostic_Data_To_Developers_Description {
            get {
                return ResourceManager.GetString("Send_Diagnostic_Data_To_Developers_Description", resourceCulture);
            }
        }
        
        public static string Send_Now {
            get {
                return ResourceManager.GetString("Send_Now", resourceCulture);
            }
        }
        
        public static string Send_To {
            get {
                return ResourceManager.GetString("Send_To", resourceCulture);
            }
        }
        
        public static string Setting_Send_Error_Protocol {
            get {
                return ResourceManager.GetString("Setting_Send_Error_Protocol", resourceCulture);
            }
        }
        
        public static string Setting_Send_Error_Protocol_Info {
            get {
                return ResourceManager.GetString("Setting_Send_Error_Protocol_Info", resourceCulture);
            }
        }
        
        public static string Setting_Send_Error_Protocol_Sended {
            get {
                return ResourceManager.GetString("Setting_Send_Error_Protocol_Sended", resourceCulture);
            }
        }
        
        public static string Setting_Send_Error_Protocol_Title {
            get {
                return ResourceManager.GetString("Setting_Send_Error_Protocol_Title", resourceCulture);
            }
        }
        
        public static string Settings_Advertising {
            get {
                return ResourceManager.GetString("Settings_Advertising", resourceCulture);
            }
        }
        
        public static string Sex {
            get {
                return ResourceManager.GetString("Sex", resourceCulture);
            }
        }
        
        public static string Share {
            get {
                return ResourceManager.GetString("Share", resourceCulture);
            }
        }
        
        public static string Silence {
            get {
                return ResourceManager.GetString("Silence", resourceCulture);
            }
        }
        
        public static string Silent {
            get {
                return ResourceManager.GetString("Silent", resourceCulture);
            }
        }
        
        public static string Successfully {
            get {
                return ResourceManager.GetString("Successfully", resourceCulture);
            }
        }
        
        public static string Successfully_Forgotten_User_Confirmation_Link_Send {
            get {
                return ResourceManager.GetString("Successfully_Forgotten_User_Confirmation_Link_Send", resourceCulture);
            }
        }
        
        public static string Successfully_Forgotten_User_Login_Send {
            get {
                return ResourceManager.GetString("Successfully_Forgotten_User_Login_Send", resourceCulture);
            }
        }
        
        public static string Successfully_Forgotten_User_Password_Send {
            get {
                return ResourceManager.GetString("Successfully_Forgotten_User_Password_Send", resourceCulture);
            }
        }
        
        public static string Successfully_User_Add_Send {
            get {
                return ResourceManager.GetString("Successfully_User_Add_Send", resourceCulture);
            }
        }
        
        public static string Successfully_User_Confirmation_Link_Send {
            get {
                return ResourceManager.GetString("Successfully_User_Confirmation_Link_Send", resourceCulture);
            }
        }
        
        public static string Successfully_User_Data_Edited {
            get {
                return ResourceManager.GetString("Successfully_User_Data_Edited", resourceCulture);
            }
        }
        
        public static string Successfully_User_Login_Send {
            get {
                return ResourceManager.GetString("Successfully_User_Login_Send", resourceCulture);
            }
        }
        
        public static string Successfully_User_Password_Edit_Send {
            get {
                return ResourceManager.GetString("Successfully_User_Password_Edit_Send", resourceCulture);
            }
        }
        
        public static string Successfully_User_Password_Send {
            get {
                return ResourceManager.GetString("Successfully_User_Password_Send", resourceCulture);
            }
        }
        
        public static string Today {
            get {
                return ResourceManager.GetString("Today", resourceCulture);
            }
        }
        
        public static string User_Account_Delete {
            get {
                return ResourceManager.GetString("User_Account_Delete", resourceCulture);
            }
        }
        
        public static string User_Account_Logout {
            get {
                return ResourceManager.GetString("User_Account_Logout", resourceCulture);
            }
        }
        
        public static string User_Apply_For_A_New_Password_Now {
            get {
                return ResourceManager.GetString("User_Apply_For_A_New_Password_Now", resourceCulture);
            }
        }
        
        public static string User_Apply_For_Login_Now {
            get {
                return ResourceManager.GetString("User_Apply_For_Login_Now", resourceCulture);
            }
        }
        
        public static string User_Confirmation_Link_Lost {
            get {
                return ResourceManager.GetString("User_Confirmation_Link_Lost", resourceCulture);
            }
        }
        
        public static string User_Confirmation_Link_Lost_Text {
            get {
                return ResourceManager.GetString("User_Confirmation_Link_Lost_Text", resourceCulture);
            }
        }
        
        public static string User_Data_Change {
            get {
                return ResourceManager.GetString("User_Data_Change", resourceCulture);
            }
        }
        
        public static string User_Data_Change_Button {
            get {
                return ResourceManager.GetString("User_Data_Change_Button", resourceCulture);
            }
        }
        
        public static string User_Delete_Sure_Text {
            get {
                return ResourceManager.GetString("User_Delete_Sure_Text", resourceCulture);
            }
        }
        
        public static string User_Forgot_Login {
            get {
                return ResourceManager.GetString("User_Forgot_Login", resourceCulture);
            }
        }
        
        public static string User_Forgot_Login_Text {
            get {
                return ResourceManager.GetString("User_Forgot_Login_Text", resourceCulture);
            }
        }
        
        public static string User_Forgot_Password {
            get {
                return ResourceManager.GetString("User_Forgot_Password", resourceCulture);
            }
        }
        
        public static string User_Forgot_Password_Text {
            get {
                return ResourceManager.GetString("User_Forgot_Password_Text", resourceCulture);
            }
        }
        
        public static string User_Password_Change {
            get {
                return ResourceManager.GetString("User_Password_Change", resourceCulture);
            }
        }
        
        public static string User_Password_Change_Button {
            get {
                return ResourceManager.GetString("User_Password_Change_Button", resourceCulture);
            }
        }
        
        public static string User_Request_A_Confirmation_Link_Now {
            get {
                return ResourceManager.GetString("User_Request_A_Confirmation_Link_Now", resourceCulture);
            }
        }
        
        public static string Vibration {
            get {
                return ResourceManager.GetString("Vibration", resourceCulture);
            }
        }
        
        public static string Year {
            get {
                return ResourceManager.GetString("Year", resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
