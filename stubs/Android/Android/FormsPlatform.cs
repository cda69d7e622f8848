// Stand-in for the renderer and activity side of Xamarin.Forms' Android platform assembly
// (Xamarin.Forms.Platform.Android): FormsAppCompatActivity.LoadApplication, the renderer classes the
// app's renderers derive from (VisualElementRenderer, ViewRenderer, PickerRenderer), their
// ElementChangedEventArgs, RendererFactory / Platform.CreateRendererWithContext and
// ExportRendererAttribute. Nothing is drawn: a renderer holds its element and its native control
// stand-in, and the phone (stubs/AndroidHost) attaches one to each view it shows, so the renderers'
// own code runs as on a phone. The activity also shows the pages' dialogs (DisplayAlert,
// DisplayActionSheet, DisplayPromptAsync) as PopupManager's open dialogs, which the phone shows and answers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.OS;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        // As in Xamarin.Forms, the first type is the view and the second its renderer.
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
            ViewType = handler;
            RendererType = target;
        }

        internal Type ViewType { get; }
        internal Type RendererType { get; }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        VisualElementTracker Tracker { get; }
        global::Android.Views.ViewGroup ViewGroup { get; }
        global::Android.Views.View View { get; }
        void SetElement(VisualElement element);
    }

    /// <summary>Keeps a renderer's native view at its element's bounds.</summary>
    public class VisualElementTracker
    {
        readonly IVisualElementRenderer renderer;

        public VisualElementTracker(IVisualElementRenderer renderer)
        {
            this.renderer = renderer ?? throw new ArgumentNullException(nameof(renderer));
        }

        public void UpdateLayout()
        {
            VisualElement element = renderer.Element;
            if (element == null)
                return;
            Rectangle bounds = element.Bounds;
            renderer.View.Layout((int)bounds.X, (int)bounds.Y, (int)(bounds.X + bounds.Width), (int)(bounds.Y + bounds.Height));
        }
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context)
        {
            Tracker = new VisualElementTracker(this);
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public VisualElementTracker Tracker { get; }

        public global::Android.Views.ViewGroup ViewGroup => this;

        public global::Android.Views.View View => this;

        void IVisualElementRenderer.SetElement(VisualElement element)
        {
            if (element != null && !(element is TElement))
                throw new ArgumentException("Element is not of type " + typeof(TElement), nameof(element));
            SetElement((TElement)element);
        }

        public void SetElement(TElement element)
        {
            TElement oldElement = Element;
            if (oldElement != null)
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null)
                element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected virtual TNativeView CreateNativeControl()
        {
            return default(TNativeView);
        }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
        }
    }

    public abstract class ViewRenderer : ViewRenderer<View, global::Android.Views.View>
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }
    }

    /// <summary>The renderer of a view that has none of its own.</summary>
    public class DefaultRenderer : VisualElementRenderer<VisualElement>
    {
        public DefaultRenderer(Context context) : base(context)
        {
        }
    }

    /// <summary>A Picker shown in an EditText.</summary>
    public class PickerRenderer : ViewRenderer<Picker, global::Android.Widget.EditText>
    {
        public PickerRenderer(Context context) : base(context)
        {
        }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use PickerRenderer(Context) instead.")]
        public PickerRenderer() : base(global::Android.App.Application.Context)
        {
        }

        protected override global::Android.Widget.EditText CreateNativeControl()
        {
            return new global::Android.Widget.EditText(Context);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            if (e.NewElement != null && Control == null)
                SetNativeControl(CreateNativeControl());
            base.OnElementChanged(e);
        }
    }

    /// <summary>Finds the renderer an element's type is exported with ([assembly: ExportRenderer]).</summary>
    public sealed class Platform
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        static readonly object gate = new object();
        static Dictionary<Type, Type> exported;
        static readonly HashSet<string> scanned = new HashSet<string>();

        Platform()
        {
        }

        public static IVisualElementRenderer GetRenderer(VisualElement bindable)
        {
            return bindable != null && renderers.TryGetValue(bindable, out IVisualElementRenderer r) ? r : null;
        }

        /// <summary>An element with a renderer is on the platform (IsPlatformEnabled), as on a phone.</summary>
        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value)
        {
            if (value == null)
                renderers.Remove(bindable);
            else
                renderers.AddOrUpdate(bindable, value);
            bindable.IsPlatformEnabled = value != null;
        }

        /// <summary>Creates the element's renderer (its exported one, else a default one) and gives it the element.</summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            if (element == null)
                throw new ArgumentNullException(nameof(element));
            Type handler = ExportedRendererFor(element.GetType());
            IVisualElementRenderer renderer = handler != null
                ? Instantiate(handler, context)
                : new DefaultRenderer(context);
            renderer.SetElement(element);
            SetRenderer(element, renderer);
            return renderer;
        }

        static IVisualElementRenderer Instantiate(Type handler, Context context)
        {
            ConstructorInfo withContext = handler.GetConstructor(new[] { typeof(Context) });
            if (withContext != null)
                return (IVisualElementRenderer)withContext.Invoke(new object[] { context });
            return (IVisualElementRenderer)Activator.CreateInstance(handler, true);
        }

        /// <summary>The renderer exported for the type or its nearest base type; null when there is none.</summary>
        static Type ExportedRendererFor(Type elementType)
        {
            lock (gate)
            {
                exported ??= new Dictionary<Type, Type>();
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (assembly.IsDynamic || !scanned.Add(assembly.FullName))
                        continue;
                    foreach (ExportRendererAttribute a in assembly.GetCustomAttributes<ExportRendererAttribute>())
                        exported[a.ViewType] = a.RendererType;
                }
                for (Type t = elementType; t != null; t = t.BaseType)
                {
                    if (exported.TryGetValue(t, out Type handler))
                        return handler;
                }
                return null;
            }
        }
    }

    public static class RendererFactory
    {
        [Obsolete("GetRenderer is obsolete as of version 2.5. Please use Platform.CreateRendererWithContext instead.")]
        public static IVisualElementRenderer GetRenderer(VisualElement element)
        {
            return Platform.CreateRendererWithContext(element, global::Android.App.Application.Context);
        }
    }

    /// <summary>
    /// The activity that hosts a Xamarin.Forms application. LoadApplication makes the app current;
    /// the activity's start, stop and restart become the app's OnStart, OnSleep and OnResume, and
    /// Back goes to the top modal page or the main page first.
    /// </summary>
    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        Application application;
        bool started;
        bool stopped;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            PopupManager.Subscribe(this);
        }

        protected override void OnDestroy()
        {
            PopupManager.Unsubscribe(this);
            base.OnDestroy();
        }

        /// <summary>True when the app this activity loaded is the running one (its dialogs show here).</summary>
        internal bool ShowsCurrentApplication => application != null && application == Application.Current;

        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Application.Current = application;
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application == null)
                return;
            if (!started)
            {
                started = true;
                application.SendStart();
            }
            else if (stopped)
            {
                application.SendResume();
            }
            stopped = false;
        }

        protected override void OnStop()
        {
            base.OnStop();
            if (application != null && started && !stopped)
            {
                stopped = true;
                application.SendSleep();
            }
        }

        public override void OnBackPressed()
        {
            // An open dialog takes the Back key: it is cancelled.
            PopupDialog dialog = PopupManager.Top;
            if (dialog != null)
            {
                dialog.Cancel();
                return;
            }
            Page mainPage = application?.MainPage;
            if (mainPage != null)
            {
                IReadOnlyList<Page> modals = mainPage.Navigation.ModalStack;
                if (modals.Count > 0)
                {
                    Page top = modals[modals.Count - 1];
                    if (!top.SendBackButtonPressed())
                        mainPage.Navigation.PopModalAsync();
                    return;
                }
                if (mainPage.SendBackButtonPressed())
                    return;
            }
            base.OnBackPressed();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>A dialog a page opened: an alert, an action sheet or a prompt.</summary>
    public sealed class PopupDialog
    {
        readonly Action<string> choose;
        readonly Action cancel;

        internal PopupDialog(string kind, string title, string message, IReadOnlyList<string> buttons, Action<string> choose, Action cancel)
        {
            Kind = kind;
            Title = title;
            Message = message;
            Buttons = buttons;
            this.choose = choose;
            this.cancel = cancel;
        }

        /// <summary>"alert", "action sheet" or "prompt".</summary>
        public string Kind { get; }
        public string Title { get; }
        public string Message { get; }

        /// <summary>The buttons (and, for an action sheet, its items) in the order shown.</summary>
        public IReadOnlyList<string> Buttons { get; }

        /// <summary>A prompt's text field; null for other dialogs.</summary>
        public string Input { get; set; }

        public string Placeholder { get; internal set; }

        /// <summary>Presses the button (or item) with this text; the dialog closes.</summary>
        public void Choose(string button)
        {
            if (!Buttons.Contains(button))
                throw new ArgumentException("The dialog has no button " + button, nameof(button));
            PopupManager.Close(this);
            choose(button);
        }

        /// <summary>Dismisses the dialog (Back key), as its cancel does.</summary>
        public void Cancel()
        {
            PopupManager.Close(this);
            cancel();
        }
    }

    /// <summary>
    /// Shows the dialogs the pages ask for (Page.DisplayAlert, DisplayActionSheet,
    /// DisplayPromptAsync): each waits among the open dialogs until a button answers it.
    /// </summary>
    public static class PopupManager
    {
        static readonly object gate = new object();
        static readonly List<PopupDialog> open = new List<PopupDialog>();

        /// <summary>The dialog in front; null when none is open.</summary>
        public static PopupDialog Top
        {
            get { lock (gate) return open.Count > 0 ? open[open.Count - 1] : null; }
        }

        internal static void Subscribe(FormsAppCompatActivity activity)
        {
            MessagingCenter.Subscribe<Page, Internals.AlertArguments>(activity, Page.AlertSignalName, (page, a) =>
            {
                if (!activity.ShowsCurrentApplication)
                    return;
                var buttons = new List<string>();
                if (a.Accept != null)
                    buttons.Add(a.Accept);
                if (a.Cancel != null)
                    buttons.Add(a.Cancel);
                Show(new PopupDialog("alert", a.Title, a.Message, buttons, b => a.SetResult(a.Accept != null && b == a.Accept), () => a.SetResult(false)));
            });
            MessagingCenter.Subscribe<Page, Internals.ActionSheetArguments>(activity, Page.ActionSheetSignalName, (page, a) =>
            {
                if (!activity.ShowsCurrentApplication)
                    return;
                var buttons = new List<string>();
                if (a.Destruction != null)
                    buttons.Add(a.Destruction);
                buttons.AddRange(a.Buttons ?? Enumerable.Empty<string>());
                if (a.Cancel != null)
                    buttons.Add(a.Cancel);
                Show(new PopupDialog("action sheet", a.Title, null, buttons, b => a.SetResult(b), () => a.SetResult(a.Cancel)));
            });
            MessagingCenter.Subscribe<Page, Internals.PromptArguments>(activity, Page.PromptSignalName, (page, a) =>
            {
                if (!activity.ShowsCurrentApplication)
                    return;
                var buttons = new List<string> { a.Accept, a.Cancel }.Where(b => b != null).ToList();
                PopupDialog dialog = null;
                dialog = new PopupDialog("prompt", a.Title, a.Message, buttons, b => a.SetResult(b == a.Accept ? dialog.Input ?? "" : null), () => a.SetResult(null))
                {
                    Input = a.InitialValue ?? "",
                    Placeholder = a.Placeholder,
                };
                Show(dialog);
            });
        }

        internal static void Unsubscribe(FormsAppCompatActivity activity)
        {
            MessagingCenter.Unsubscribe<Page, Internals.AlertArguments>(activity, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, Internals.ActionSheetArguments>(activity, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, Internals.PromptArguments>(activity, Page.PromptSignalName);
        }

        static void Show(PopupDialog dialog)
        {
            lock (gate)
                open.Add(dialog);
        }

        internal static void Close(PopupDialog dialog)
        {
            lock (gate)
                open.Remove(dialog);
        }
    }
}

namespace Xamarin.Forms.Platform.Android.Material
{
    /// <summary>Keeps the namespace present; the head imports it without using a member.</summary>
    internal static class NamespaceMarker
    {
    }
}
