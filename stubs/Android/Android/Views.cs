// Stand-in for Mono.Android's Android.Views, Android.Widget, Android.Text, Android.Util,
// Android.Graphics, Android.Provider, Android.Net and Android.Webkit: the members the renderers and
// PrivaLix call. Nothing is drawn; views keep the state set on them.
using System;
using Android.Content;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Android.Content.Res.Resources Resources => Context != null ? Context.Resources : Android.Content.Res.Resources.System;

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }

        public void Layout(int l, int t, int r, int b)
        {
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }

        public class LayoutParams : Java.Lang.Object
        {
            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }
    }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        public TextView(Context context) : base(context)
        {
        }

        public int MaxLines { get; private set; } = int.MaxValue;
        public bool SingleLine { get; private set; }
        public float TextSize { get; private set; } = 14;
        public Android.Text.TextUtils.TruncateAt Ellipsize { get; set; }
        public Android.Graphics.Drawables.Drawable[] CompoundDrawablesRelative { get; private set; } = new Android.Graphics.Drawables.Drawable[4];

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;

        public void SetSingleLine(bool singleLine) => SingleLine = singleLine;

        /// <summary>The size in the given unit; the stand-in keeps it as given (one sp is one unit).</summary>
        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) => TextSize = size;

        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Android.Graphics.Drawables.Drawable start, Android.Graphics.Drawables.Drawable top, Android.Graphics.Drawables.Drawable end, Android.Graphics.Drawables.Drawable bottom)
        {
            CompoundDrawablesRelative = new[] { start, top, end, bottom };
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class LinearLayout : Android.Views.ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public new class LayoutParams : Android.Views.ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }
}

namespace Android.Text
{
    public static class TextUtils
    {
        public enum TruncateAt
        {
            End = 3,
        }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Sp = 2,
    }
}

namespace Android.Graphics
{
    /// <summary>An ARGB colour.</summary>
    public struct Color
    {
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public int BoundsLeft { get; private set; }
        public int BoundsTop { get; private set; }
        public int BoundsRight { get; private set; }
        public int BoundsBottom { get; private set; }

        public void SetBounds(int left, int top, int right, int bottom)
        {
            BoundsLeft = left;
            BoundsTop = top;
            BoundsRight = right;
            BoundsBottom = bottom;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class System
        {
            /// <summary>A system setting, or null when the phone has none of that name.</summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                return resolver.GetSystemSetting(name);
            }
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly global::System.Uri uri;

        Uri(global::System.Uri uri)
        {
            this.uri = uri;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(new global::System.Uri(uriString, UriKind.RelativeOrAbsolute));
        }

        /// <summary>The path part, decoded (a file Uri gives its local path).</summary>
        public string Path => uri.IsAbsoluteUri ? global::System.Uri.UnescapeDataString(uri.AbsolutePath) : uri.OriginalString;

        public override string ToString() => uri.IsAbsoluteUri ? uri.AbsoluteUri : uri.OriginalString;
    }
}

namespace Android.Webkit
{
    /// <summary>Keeps the namespace present; the head imports it without using a member.</summary>
    internal static class NamespaceMarker
    {
    }
}
