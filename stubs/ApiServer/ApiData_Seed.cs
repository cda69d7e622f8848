// Stand-in for the app's backend (CoreConfig.API_URL): the content a new data file starts with.
// After the first start the data file is the only source; edit it to change what pages answer.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    public static class ApiData_Seed
    {
        public static ApiData Create(DateTime Now_UTC)
        {
            var Data = new ApiData();

            // Above the version the app ships with (ConfigProject.Termin_Version 1021), so the app
            // takes the server's plan.
            Data.Termine_Version = 1022;
            ApiPayDate_Plan.Fill_Years(Data.Pay_Date_List, new[] { Now_UTC.Year, Now_UTC.Year + 1 });

            Data.Translation_List["de"] = new Dictionary<string, string>();
            Data.Translation_List["en"] = new Dictionary<string, string>();

            Data.News_List.Add(new ApiNews
            {
                News_ID = 1,
                News_Title = "Willkommen",
                News_Text = "Hier erscheinen Neuigkeiten rund um Kindergeld und Auszahlungstermine.",
                News_DateTime = Now_UTC.AddDays(-1)
            });
            Data.News_List.Add(new ApiNews
            {
                News_ID = 2,
                News_Title = "Auszahlungstermine " + Now_UTC.Year + " und " + (Now_UTC.Year + 1),
                News_Text = "Die Auszahlungstermine nach Endziffer der Kindergeldnummer stehen im Kalender.",
                News_DateTime = Now_UTC
            });

            // The child bonus payouts the app knows (Config.App_Cache_Default): newest first.
            Data.Month_Bonus_List.Add(new ApiMonthBonus { Month = "2021-05", Amount = 150 });
            Data.Month_Bonus_List.Add(new ApiMonthBonus { Month = "2020-09", Amount = 200 });
            Data.Month_Bonus_List.Add(new ApiMonthBonus { Month = "2020-10", Amount = 100 });

            Data.Remote_Config["Admob_Is_Active"] = true;
            Data.Remote_Config["InternalAds_Is_Active"] = true;

            Data.App_Recommendation_List.Add(new JObject
            {
                ["Icon"] = "{SERVER_URL}image/app_recommendation_1.png",
                ["Title"] = "Example Planner",
                ["Description"] = "Plan the family's week.",
                ["Facebook_ID"] = "",
                ["Facebook_Page_Url"] = "https://facebook.com/ExamplePlanner",
                ["Play_Store_Name"] = "example.planner",
                ["Play_Store_Url"] = "https://play.google.com/store/apps/details?id=example.planner",
                ["APP_Store_Name"] = "0000000001",
                ["APP_Store_Url"] = "https://apps.apple.com/app/id0000000001"
            });

            Data.Ad_List.Add(new ApiAd
            {
                Ads_Type = "Banner",
                Target_Url = "https://www.product.example/",
                Ad_Data = new JObject
                {
                    ["Hash"] = "banner1",
                    ["Type"] = "Text",
                    ["Image_Url"] = "",
                    ["Full_BackgroundColor"] = "#FFFFFF",
                    ["Full_BorderColor"] = "#2E7D32",
                    ["Text"] = "Alle Auszahlungstermine im Blick",
                    ["TextColor"] = "#000000",
                    ["ButtonColor"] = "#2E7D32",
                    ["Button_Text"] = "Mehr",
                    ["Button_TextColor"] = "#FFFFFF",
                    ["WebView_Html"] = "",
                    ["Click_Url"] = "{SERVER_URL}ads_click/?Hash=banner1"
                }
            });
            Data.Ad_List.Add(new ApiAd
            {
                Ads_Type = "Interstitial",
                Target_Url = "https://play.google.com/store/apps/details?id=example.planner",
                Ad_Data = new JObject
                {
                    ["Hash"] = "interstitial1",
                    ["Type"] = "App_Install",
                    ["Banner_Url"] = "{SERVER_URL}image/interstitial_1.png",
                    ["Full_BackgroundColor"] = "#FFFFFF",
                    ["Header_BackgroundColor"] = "#2E7D32",
                    ["Header_Background_Image"] = "{SERVER_URL}image/interstitial_header_1.png",
                    ["App_Icon_Image"] = "{SERVER_URL}image/app_recommendation_1.png",
                    ["Title_Text"] = "Example Planner",
                    ["Title_TextColor"] = "#FFFFFF",
                    ["Description_Text"] = "Plan the family's week.",
                    ["Description_TextColor"] = "#000000",
                    ["WebView_Html"] = "",
                    ["Page_Link"] = "{SERVER_URL}ads_click/?Hash=interstitial1",
                    ["Footer_BackgroundColor"] = "#EEEEEE",
                    ["Footer_Download_BackgroundColor"] = "#2E7D32",
                    ["Footer_Download_TextColor"] = "#FFFFFF"
                }
            });
            Data.Ad_List.Add(new ApiAd
            {
                Ads_Type = "Textlink",
                Target_Url = "https://www.product.example/",
                Ad_Data = new JObject
                {
                    ["Hash"] = "textlink1",
                    ["Text"] = "Tipps rund ums Kindergeld",
                    ["Click_Url"] = "{SERVER_URL}ads_click/?Hash=textlink1"
                }
            });

            return Data;
        }
    }
}
