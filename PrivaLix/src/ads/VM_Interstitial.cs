/*
 * Data holder for one interstitial ad: hash and type, banner image URL, colours for the
 * background, header and footer, header and app icon images, title and description text with their
 * colours, optional WebView HTML and a page link. It carries no Last_DateTime.
 */
using System;

namespace PrivaLix.ads
{
    class VM_Interstitial
    {
        public string Hash { get; set; }
        public string Type { get; set; }
        public string Banner_Url { get; set; }
        public string Full_BackgroundColor { get; set; }
        //Turn recirect and webview
        public string Header_BackgroundColor { get; set; }
        public string Header_Background_Image { get; set; }
        public string App_Icon_Image { get; set; }
        public string Title_Text { get; set; }
        public string Title_TextColor { get; set; }
        public string Description_Text { get; set; }
        public string Description_TextColor { get; set; }
        public string WebView_Html { get; set; }
        public string Page_Link { get; set; }
        public string Footer_BackgroundColor { get; set; }
        public string Footer_Download_BackgroundColor { get; set; }
        public string Footer_Download_TextColor { get; set; }
    }
}
