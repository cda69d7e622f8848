// Stands in for Forms9Patch.Label (package Forms9Patch): a plain Xamarin.Forms Label with the members
// the app uses — Lines (the most lines shown), AutoFit and HtmlText (HTML markup shown as its plain text).
using System.Net;
using System.Text.RegularExpressions;

namespace Forms9Patch
{
    public class Label : Xamarin.Forms.Label
    {
        public static readonly Xamarin.Forms.BindableProperty LinesProperty = Xamarin.Forms.BindableProperty.Create(
            nameof(Lines), typeof(int), typeof(Label), 0,
            propertyChanged: (b, o, n) => ((Label)b).MaxLines = (int)n > 0 ? (int)n : -1);

        /// <summary>The most lines the text may take; 0 lets it take as many as it needs.</summary>
        public int Lines
        {
            get => (int)GetValue(LinesProperty);
            set => SetValue(LinesProperty, value);
        }

        public static readonly Xamarin.Forms.BindableProperty AutoFitProperty = Xamarin.Forms.BindableProperty.Create(
            nameof(AutoFit), typeof(AutoFit), typeof(Label), AutoFit.None);

        /// <summary>
        /// How the font is fitted to the label. Kept as set; the console phone has no font metrics,
        /// so the text keeps its FontSize.
        /// </summary>
        public AutoFit AutoFit
        {
            get => (AutoFit)GetValue(AutoFitProperty);
            set => SetValue(AutoFitProperty, value);
        }

        public static readonly Xamarin.Forms.BindableProperty HtmlTextProperty = Xamarin.Forms.BindableProperty.Create(
            nameof(HtmlText), typeof(string), typeof(Label), null,
            propertyChanged: (b, o, n) => ((Label)b).Text = Html_To_Plain_Text((string)n));

        /// <summary>HTML markup; the label shows its text without the tags.</summary>
        public string HtmlText
        {
            get => (string)GetValue(HtmlTextProperty);
            set => SetValue(HtmlTextProperty, value);
        }

        static readonly Regex Line_Break_Tags = new Regex(@"<\s*br\s*/?\s*>|<\s*/\s*(p|div|li|h[1-6])\s*>", RegexOptions.IgnoreCase);
        static readonly Regex Any_Tag = new Regex(@"<[^>]*>");

        /// <summary>Line-breaking tags become new lines, other tags are dropped, entities decoded.</summary>
        internal static string Html_To_Plain_Text(string html)
        {
            if (html == null)
            {
                return null;
            }
            string text = Line_Break_Tags.Replace(html, "\n");
            text = Any_Tag.Replace(text, "");
            return WebUtility.HtmlDecode(text).Trim();
        }
    }
}
