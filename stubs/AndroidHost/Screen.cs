// What the stand-in phone shows: an open dialog, else the visible page as text (the top modal page or
// layer, else the app's MainPage through flyout, navigation, tabbed and carousel pages) down to each
// visible label, button, entry, switch, picker, date/time picker, list item and cell, with a number per
// element the user can act on. Each page and view shown gets its renderer, as on a phone, so the app's
// renderers run and the pages are on the platform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Activity = Android.App.Activity;
using Application = Xamarin.Forms.Application;

namespace AndroidHost
{
    public sealed class Screen
    {
        /// <summary>One element the commands can act on.</summary>
        public sealed class Target
        {
            internal Target(int number, string text, Func<string, string, string> act)
            {
                Number = number;
                Text = text;
                this.act = act;
            }

            readonly Func<string, string, string> act;

            public int Number { get; }

            /// <summary>What the element shows (its line without the number).</summary>
            public string Text { get; }

            /// <summary>Runs verb (tap, type, enter, pick, date, time, toggle) on it; an error text, or null.</summary>
            internal string Act(string verb, string argument) => act(verb, argument);
        }

        readonly StringBuilder text = new StringBuilder();
        readonly List<Target> targets = new List<Target>();
        readonly Activity activity;
        readonly Phone phone;

        Screen(Phone phone, Activity activity)
        {
            this.phone = phone;
            this.activity = activity;
        }

        public string Text => text.ToString().TrimEnd();

        public IReadOnlyList<Target> Targets => targets;

        public Target Find(string search)
        {
            search = search.Trim().Trim('"');
            return targets.FirstOrDefault(t => string.Equals(t.Text, search, StringComparison.OrdinalIgnoreCase))
                ?? targets.FirstOrDefault(t => t.Text.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>Reads the screen (on the main thread).</summary>
        internal static Screen Capture(Phone phone)
        {
            Activity top = phone.TopActivity;
            var screen = new Screen(phone, top);
            if (top == null)
            {
                screen.Line(0, "(home screen: the app is closed; 'launch' starts it)");
                return screen;
            }
            Application app = Application.Current;
            if (!(top is FormsAppCompatActivity) || app?.MainPage == null)
            {
                ActivityAttribute attribute = top.GetType().GetCustomAttributes(typeof(ActivityAttribute), false).OfType<ActivityAttribute>().FirstOrDefault();
                screen.Line(0, "(" + top.GetType().Name + (attribute?.Label != null ? ": " + attribute.Label : "") + ")");
                return screen;
            }
            PopupDialog dialog = PopupManager.Top;
            if (dialog != null)
            {
                screen.ShowDialog(dialog);
                return screen;
            }
            IReadOnlyList<Page> modals = app.MainPage.Navigation.ModalStack;
            if (modals.Count > 0)
            {
                Page modal = modals[modals.Count - 1];
                screen.Line(0, "── on top: " + modal.GetType().Name + " ──");
                screen.ShowPage(modal, 0);
            }
            else
            {
                screen.ShowPage(app.MainPage, 0);
            }
            return screen;
        }

        // ---------------------------------------------------------------- output

        void Line(int indent, string line)
        {
            text.Append(' ', indent * 2).AppendLine(line);
        }

        int AddTarget(string shown, Func<string, string, string> act)
        {
            int number = targets.Count + 1;
            targets.Add(new Target(number, shown, act));
            return number;
        }

        void TargetLine(int indent, string shown, Func<string, string, string> act)
        {
            int number = AddTarget(shown, act);
            Line(indent, "[" + number + "] " + shown);
        }

        static string Only(string verb, string wanted, Action action, string what)
        {
            if (!wanted.Split('|').Contains(verb))
                return "can't " + verb + " " + what;
            action();
            return null;
        }

        // ---------------------------------------------------------------- dialogs

        /// <summary>A dialog covers the page and takes every touch until it is answered.</summary>
        void ShowDialog(PopupDialog dialog)
        {
            Line(0, "┌── " + dialog.Kind + " ──");
            if (!string.IsNullOrEmpty(dialog.Title))
                Line(0, "│ " + dialog.Title);
            if (!string.IsNullOrEmpty(dialog.Message))
                Line(0, "│ " + dialog.Message.Replace("\n", "\n│ "));
            if (dialog.Input != null)
            {
                int number = AddTarget("Entry: " + InputText(dialog.Input, dialog.Placeholder, false),
                    (verb, arg) => verb == "type" ? Do(() => dialog.Input = arg) : "can't " + verb + " the dialog's field (type N TEXT)");
                Line(0, "│ [" + number + "] Entry: " + InputText(dialog.Input, dialog.Placeholder, false));
            }
            foreach (string button in dialog.Buttons)
            {
                string b = button;
                int number = AddTarget("[ " + b + " ]", (verb, arg) => Only(verb, "tap", () => dialog.Choose(b), "a dialog button"));
                Line(0, "│ [" + number + "] [ " + b + " ]");
            }
            Line(0, "└── ('back' cancels)");
        }

        // ---------------------------------------------------------------- pages

        void ShowPage(Page page, int indent)
        {
            AttachRenderer(page);
            switch (page)
            {
                // MasterDetailPage is a FlyoutPage in Xamarin.Forms 5.
                case FlyoutPage flyout:
                    // Both parts are on the phone; only one is in view.
                    if (flyout.Flyout != null)
                        AttachRenderer(flyout.Flyout);
                    if (flyout.Detail != null)
                        AttachRenderer(flyout.Detail);
                    if (flyout.IsPresented)
                    {
                        Line(indent, "── menu (open; 'menu' closes it) ──");
                        ShowPage(flyout.Flyout, indent);
                    }
                    else
                        ShowPage(flyout.Detail, indent);
                    return;
                case NavigationPage navigation:
                    foreach (Page below in navigation.Navigation.NavigationStack)
                        AttachRenderer(below);
                    ShowToolbar(navigation, indent);
                    if (navigation.Navigation.NavigationStack.Count > 1 && NavigationPage.GetHasBackButton(navigation.CurrentPage))
                        Line(indent, "(◀ 'back' goes back)");
                    if (navigation.CurrentPage != null)
                        ShowPage(navigation.CurrentPage, indent);
                    return;
                case TabbedPage tabbed:
                    foreach (Page child in tabbed.Children)
                        AttachRenderer(child);
                    ShowToolbar(tabbed, indent);
                    foreach (Page child in tabbed.Children)
                    {
                        Page tab = child;
                        TargetLine(indent, "tab " + (tab.Title ?? tab.GetType().Name) + (tab == tabbed.CurrentPage ? " *" : ""),
                            (verb, arg) => Only(verb, "tap", () => tabbed.CurrentPage = tab, "a tab"));
                    }
                    if (tabbed.CurrentPage != null)
                        ShowPage(tabbed.CurrentPage, indent);
                    return;
                case CarouselPage carousel:
                    ShowToolbar(carousel, indent);
                    if (carousel.CurrentPage != null)
                    {
                        Line(indent, "(page " + (carousel.Children.IndexOf(carousel.CurrentPage) + 1) + " of " + carousel.Children.Count + ")");
                        ShowPage(carousel.CurrentPage, indent);
                    }
                    return;
                case ContentPage content:
                    if (!string.IsNullOrEmpty(content.Title))
                        Line(indent, "=== " + content.Title + " ===");
                    ShowToolbar(content, indent);
                    if (content.Content != null)
                        ShowView(content.Content, indent, false);
                    return;
                default:
                    Line(indent, "(" + page.GetType().Name + ")");
                    return;
            }
        }

        void ShowToolbar(Page page, int indent)
        {
            foreach (ToolbarItem item in page.ToolbarItems)
            {
                ToolbarItem toolbarItem = item;
                if (!toolbarItem.IsEnabled)
                    continue;
                TargetLine(indent, "toolbar " + (toolbarItem.Text ?? toolbarItem.IconImageSource?.ToString() ?? "item"),
                    (verb, arg) => Only(verb, "tap", () => ((IMenuItemController)toolbarItem).Activate(), "a toolbar item"));
            }
        }

        // ---------------------------------------------------------------- views

        /// <summary>
        /// Shows a view and what it holds. In summary mode (inside a tappable row already shown on
        /// one line) only the elements one can act on are shown.
        /// </summary>
        void ShowView(View view, int indent, bool summary)
        {
            if (view == null || !view.IsVisible)
                return;
            AttachRenderer(view);

            List<TapGestureRecognizer> taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            if (taps.Count > 0 && !(view is Button) && !(view is ImageButton))
            {
                string shown = Summary(view);
                TargetLine(indent, (shown.Length > 0 ? shown : "(tap area)") + (view.IsEnabled ? "" : " (disabled)"),
                    (verb, arg) => Only(verb, "tap", () => Tap(view, taps), "this"));
                ShowChildren(view, indent + 1, true);
                return;
            }

            switch (view)
            {
                case Label label:
                    if (!summary)
                    {
                        string t = LabelText(label);
                        if (t.Length > 0)
                            Line(indent, t);
                    }
                    return;
                case Button button:
                    TargetLine(indent, "[ " + (button.Text ?? button.ImageSource?.ToString() ?? "button") + " ]" + (button.IsEnabled ? "" : " (disabled)"),
                        (verb, arg) => Only(verb, "tap", () => Press(button, button.IsEnabled), "a button"));
                    return;
                case ImageButton imageButton:
                    TargetLine(indent, "[ (image) " + imageButton.Source + " ]" + (imageButton.IsEnabled ? "" : " (disabled)"),
                        (verb, arg) => Only(verb, "tap", () => Press(imageButton, imageButton.IsEnabled), "an image button"));
                    return;
                case Entry entry:
                    TargetLine(indent, "Entry: " + InputText(entry.Text, entry.Placeholder, entry.IsPassword),
                        (verb, arg) => verb == "tap" ? Do(() => entry.Focus()) : verb == "type" ? Type(entry, arg) : verb == "enter" ? Do(() => ((IEntryController)entry).SendCompleted()) : "can't " + verb + " an entry (tap N / type N TEXT / enter N)");
                    return;
                case Editor editor:
                    TargetLine(indent, "Editor: " + InputText(editor.Text, editor.Placeholder, false),
                        (verb, arg) => verb == "tap" ? Do(() => editor.Focus()) : verb == "type" ? Type(editor, arg) : verb == "enter" ? Do(() => editor.SendCompleted()) : "can't " + verb + " an editor (tap N / type N TEXT)");
                    return;
                case SearchBar search:
                    TargetLine(indent, "Search: " + InputText(search.Text, search.Placeholder, false),
                        (verb, arg) => verb == "type" ? Type(search, arg) : verb == "enter" ? Do(() => search.OnSearchButtonPressed()) : "can't " + verb + " a search bar (type N TEXT / enter N)");
                    return;
                case Switch toggle:
                    TargetLine(indent, "Switch: " + (toggle.IsToggled ? "on" : "off") + (toggle.IsEnabled ? "" : " (disabled)"),
                        (verb, arg) => Only(verb, "tap|toggle", () => { if (toggle.IsEnabled) toggle.IsToggled = !toggle.IsToggled; }, "a switch"));
                    return;
                case CheckBox check:
                    TargetLine(indent, "CheckBox: " + (check.IsChecked ? "[x]" : "[ ]"),
                        (verb, arg) => Only(verb, "tap|toggle", () => { if (check.IsEnabled) check.IsChecked = !check.IsChecked; }, "a checkbox"));
                    return;
                case Picker picker:
                    ShowPicker(picker, indent);
                    return;
                case DatePicker date:
                    // The date is shown as yyyy-MM-dd whatever the picker's Format is, unlike
                    // Xamarin.Forms on Android, where the field shows the date in its Format,
                    // which defaults to "d", the culture's short date.
                    TargetLine(indent, "Date: " + date.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + (date.IsEnabled ? "" : " (disabled)"),
                        (verb, arg) => verb == "date" ? SetDate(date, arg) : "can't " + verb + " a date picker (date N yyyy-MM-dd)");
                    return;
                case TimePicker time:
                    // The time is shown as HH:mm whatever the picker's Format is, unlike
                    // Xamarin.Forms on Android, where the field shows the time in its Format,
                    // which defaults to "t", the culture's short time.
                    TargetLine(indent, "Time: " + DateTime.Today.Add(time.Time).ToString("HH:mm", CultureInfo.InvariantCulture) + (time.IsEnabled ? "" : " (disabled)"),
                        (verb, arg) => verb == "time" ? SetTime(time, arg) : "can't " + verb + " a time picker (time N HH:mm)");
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning && !summary)
                        Line(indent, "(busy…)");
                    return;
                case WebView web:
                    if (!summary)
                        Line(indent, "(web page) " + WebText(web));
                    return;
                case ListView list:
                    ShowListView(list, indent);
                    return;
                case CarouselView carousel:
                    ShowCarousel(carousel, indent);
                    return;
                case ItemsView items:
                    ShowItemsView(items, indent);
                    return;
                case TableView table:
                    ShowTableView(table, indent);
                    return;
                default:
                    if (!ShowNativeContent(view, indent, summary))
                        ShowChildren(view, indent, summary);
                    return;
            }
        }

        /// <summary>
        /// What a view's renderer draws in place of Forms content (its native control): an ad
        /// network's banner as one line, an in-house banner through the Forms view it was made of.
        /// </summary>
        bool ShowNativeContent(View view, int indent, bool summary)
        {
            object control = Platform.GetRenderer(view)?.GetType().GetProperty("Control")?.GetValue(Platform.GetRenderer(view));
            switch (control)
            {
                case Android.Gms.Ads.AdView _:
                    if (!summary)
                        Line(indent, "(ad banner)");
                    return true;
                case IVisualElementRenderer drawn when drawn.Element is View content && content != view:
                    ShowView(content, indent, summary);
                    return true;
                default:
                    return false;
            }
        }

        void ShowChildren(View view, int indent, bool summary)
        {
            switch (view)
            {
                case ScrollView scroll:
                    ShowView(scroll.Content, indent, summary);
                    return;
                case ContentView content:
                    ShowView(content.Content, indent, summary);
                    return;
                case Layout layout:
                    foreach (Element child in ((ILayoutController)layout).Children)
                    {
                        if (child is View childView)
                            ShowView(childView, indent, summary);
                    }
                    return;
            }
        }

        void AttachRenderer(VisualElement element)
        {
            HookFocus(element);
            if (Platform.GetRenderer(element) != null)
                return;
            Android.Content.Context context = (Android.Content.Context)activity ?? Android.App.Application.Context;
            try
            {
                Platform.CreateRendererWithContext(element, context);
            }
            catch (Exception e)
            {
                // As a crashing renderer would: reported once, and the view stays without its own renderer.
                phone.Report("» the renderer of " + element.GetType().Name + " failed: " + e);
                var fallback = new DefaultRenderer(context);
                fallback.SetElement(element);
                Platform.SetRenderer(element, fallback);
            }
        }

        // ---------------------------------------------------------------- focus

        // The elements whose focus requests the phone answers, and the one that has the focus.
        static readonly ConditionalWeakTable<VisualElement, object> focusHooked = new ConditionalWeakTable<VisualElement, object>();
        static readonly WeakReference<VisualElement> focused = new WeakReference<VisualElement>(null);

        /// <summary>
        /// Answers the element's Focus() / Unfocus() as the platform's renderer does: in touch mode
        /// only the fields one types or picks in take the focus, and one element has it at a time.
        /// </summary>
        static void HookFocus(VisualElement element)
        {
            if (focusHooked.TryGetValue(element, out object _))
                return;
            focusHooked.Add(element, null);
            element.FocusChangeRequested += (sender, e) =>
            {
                var requester = (VisualElement)sender;
                if (!e.Focus)
                {
                    SetFocused(requester, false);
                    e.Result = true;
                    return;
                }
                if (!requester.IsEnabled || !(requester is InputView || requester is Picker || requester is DatePicker || requester is TimePicker))
                    return;
                if (focused.TryGetTarget(out VisualElement before) && before != requester)
                    SetFocused(before, false);
                focused.SetTarget(requester);
                SetFocused(requester, true);
                e.Result = true;
            };
        }

        // IsFocused is read-only for the app; the renderer sets it, which raises Focused / Unfocused.
        static void SetFocused(VisualElement element, bool value)
        {
            if (element.IsFocused != value)
                ((IElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, value);
        }

        // ---------------------------------------------------------------- texts

        static string LabelText(Label label)
        {
            string t = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
            if (label.TextType == TextType.Html && t != null)
                t = System.Net.WebUtility.HtmlDecode(Tags.Replace(t, " "));
            return (t ?? "").Trim();
        }

        static string InputText(string value, string placeholder, bool password)
        {
            if (string.IsNullOrEmpty(value))
                return "(" + (placeholder ?? "") + ")";
            return password ? new string('•', value.Length) : value;
        }

        static readonly Regex Tags = new Regex("<[^>]*>");

        static string WebText(WebView web)
        {
            switch (web.Source)
            {
                case UrlWebViewSource url:
                    return url.Url;
                case HtmlWebViewSource html:
                    string plain = Regex.Replace(System.Net.WebUtility.HtmlDecode(Tags.Replace(html.Html ?? "", " ")), @"\s+", " ").Trim();
                    return plain.Length > 300 ? plain.Substring(0, 300) + "…" : plain;
                default:
                    return "";
            }
        }

        /// <summary>The texts a row shows (labels and input values), on one line.</summary>
        static string Summary(View view)
        {
            var parts = new List<string>();
            CollectTexts(view, parts);
            return string.Join(" ", parts.Where(p => p.Length > 0));
        }

        static void CollectTexts(View view, List<string> parts)
        {
            if (view == null || !view.IsVisible)
                return;
            switch (view)
            {
                case Label label:
                    parts.Add(LabelText(label));
                    return;
                case Button button:
                    parts.Add(button.Text ?? "");
                    return;
                case Entry entry:
                    parts.Add(entry.Text ?? "");
                    return;
                case ScrollView scroll:
                    CollectTexts(scroll.Content, parts);
                    return;
                case ContentView content:
                    CollectTexts(content.Content, parts);
                    return;
                case Layout layout:
                    foreach (Element child in ((ILayoutController)layout).Children)
                        CollectTexts(child as View, parts);
                    return;
            }
        }

        static string CellText(Cell cell)
        {
            switch (cell)
            {
                case TextCell textCell:
                    return string.Join(" — ", new[] { textCell.Text, textCell.Detail }.Where(s => !string.IsNullOrEmpty(s)));
                case SwitchCell switchCell:
                    return (switchCell.Text ?? "") + ": " + (switchCell.On ? "on" : "off");
                case EntryCell entryCell:
                    return (entryCell.Label ?? "") + ": " + InputText(entryCell.Text, entryCell.Placeholder, false);
                case ViewCell viewCell:
                    return Summary(viewCell.View);
                default:
                    return cell?.GetType().Name ?? "";
            }
        }

        // ---------------------------------------------------------------- pickers

        void ShowPicker(Picker picker, int indent)
        {
            string selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "(" + (picker.Title ?? "") + ")";
            string options = string.Join(" | ", picker.Items.Select((item, i) => i + ":" + item));
            TargetLine(indent, "Picker: " + selected + (picker.IsEnabled ? "" : " (disabled)") + "  {" + options + "}",
                (verb, arg) => verb == "pick" ? Pick(picker, arg) : "can't " + verb + " a picker (pick N INDEX|TEXT)");
        }

        static string Pick(Picker picker, string choice)
        {
            if (!picker.IsEnabled)
                return "the picker is disabled";
            choice = choice.Trim().Trim('"');
            int index;
            if (!int.TryParse(choice, out index))
            {
                index = picker.Items.IndexOf(picker.Items.FirstOrDefault(i => string.Equals(i, choice, StringComparison.OrdinalIgnoreCase))
                    ?? picker.Items.FirstOrDefault(i => i.IndexOf(choice, StringComparison.OrdinalIgnoreCase) >= 0));
            }
            if (index < 0 || index >= picker.Items.Count)
                return "the picker has no item " + choice;
            picker.SelectedIndex = index;
            return null;
        }

        static string SetDate(DatePicker picker, string value)
        {
            if (!DateTime.TryParseExact(value.Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                return "date takes yyyy-MM-dd";
            if (!picker.IsEnabled)
                return "the date picker is disabled";
            picker.Date = date;
            return null;
        }

        static string SetTime(TimePicker picker, string value)
        {
            if (!TimeSpan.TryParseExact(value.Trim(), @"hh\:mm", CultureInfo.InvariantCulture, out TimeSpan time))
                return "time takes HH:mm";
            if (!picker.IsEnabled)
                return "the time picker is disabled";
            picker.Time = time;
            return null;
        }

        /// <summary>As on a phone, the field takes the focus (the keyboard opens) before it gets the text.</summary>
        static string Type(InputView input, string value)
        {
            if (!input.IsEnabled || input.IsReadOnly)
                return "this field takes no input";
            input.Focus();
            input.Text = value;
            return null;
        }

        static string Do(Action action)
        {
            action();
            return null;
        }

        // ---------------------------------------------------------------- taps

        static void Press(IButtonController button, bool enabled)
        {
            if (!enabled)
                return;
            button.SendPressed();
            button.SendReleased();
            button.SendClicked();
        }

        static void Tap(View view, List<TapGestureRecognizer> taps)
        {
            if (!view.IsEnabled)
                return;
            // Only recognizers that need a single tap fire here, so a recognizer with
            // NumberOfTapsRequired of 2 or more never fires in this stub. On a phone, tapping that
            // many times in a row fires it.
            foreach (TapGestureRecognizer tap in taps.Where(t => t.NumberOfTapsRequired <= 1))
                tap.SendTapped(view);
        }

        // ---------------------------------------------------------------- lists

        void ShowListView(ListView list, int indent)
        {
            ITemplatedItemsList<Cell> items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (int g = 0; g < items.Count; g++)
                {
                    ITemplatedItemsList<Cell> group = items.GetGroup(g);
                    if (group.HeaderContent != null)
                        Line(indent, "— " + CellText(group.HeaderContent) + " —");
                    for (int i = 0; i < group.Count; i++)
                        ShowListCell(list, group[i], g, i, indent + 1);
                }
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                    ShowListCell(list, items[i], -1, i, indent);
            }
        }

        void ShowListCell(ListView list, Cell cell, int group, int index, int indent)
        {
            if (cell == null || (cell is ViewCell vc && vc.View != null && !vc.View.IsVisible))
                return;
            Func<string, string, string> act = (verb, arg) =>
            {
                if (verb == "toggle" && cell is SwitchCell sc)
                    return Do(() => sc.On = !sc.On);
                if (verb == "type" && cell is EntryCell ec)
                    return Do(() => ec.Text = arg);
                if (verb != "tap")
                    return "can't " + verb + " a list item";
                if (!cell.IsEnabled)
                    return null;
                if (group >= 0)
                    list.NotifyRowTapped(group, index, cell);
                else
                    list.NotifyRowTapped(index, cell);
                return null;
            };
            TargetLine(indent, "• " + CellText(cell), act);
            if (cell is ViewCell viewCell && viewCell.View != null)
            {
                AttachRenderer(viewCell.View);
                ShowChildren(viewCell.View, indent + 1, true);
            }
        }

        void ShowTableView(TableView table, int indent)
        {
            ITableModel model = ((ITableViewController)table).Model;
            for (int s = 0; s < model.GetSectionCount(); s++)
            {
                string title = model.GetSectionTitle(s);
                if (!string.IsNullOrEmpty(title))
                    Line(indent, "— " + title + " —");
                for (int r = 0; r < model.GetRowCount(s); r++)
                {
                    Cell cell = model.GetCell(s, r);
                    int section = s, row = r;
                    TargetLine(indent + 1, "• " + CellText(cell), (verb, arg) =>
                    {
                        if (verb == "toggle" && cell is SwitchCell sc)
                            return Do(() => sc.On = !sc.On);
                        if (verb == "type" && cell is EntryCell ec)
                            return Do(() => ec.Text = arg);
                        if (verb != "tap")
                            return "can't " + verb + " a cell";
                        if (cell.IsEnabled)
                            model.RowSelected(section, row);
                        return null;
                    });
                    if (cell is ViewCell viewCell && viewCell.View != null)
                    {
                        AttachRenderer(viewCell.View);
                        ShowChildren(viewCell.View, indent + 2, true);
                    }
                }
            }
        }

        // Item views made from an ItemsView's templates, kept per item so they keep their state.
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        static readonly object NullItem = new object();

        static View ItemView(ItemsView owner, DataTemplate template, object item, bool header)
        {
            Dictionary<object, View> views = itemViews.GetOrCreateValue(owner);
            object key = header ? Tuple.Create("header", item ?? NullItem) : item ?? NullItem;
            if (views.TryGetValue(key, out View view))
                return view;
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, owner);
            object content = template?.CreateContent();
            view = content as View ?? (content as ViewCell)?.View;
            if (view == null)
                view = new Label { Text = item?.ToString() ?? "" };
            view.BindingContext = item;
            view.Parent = owner;
            views[key] = view;
            return view;
        }

        void ShowItemsView(ItemsView items, int indent)
        {
            var structured = items as StructuredItemsView;
            ShowHeaderFooter(structured?.Header, structured?.HeaderTemplate, items, indent);
            List<object> source = (items.ItemsSource ?? Array.Empty<object>()).Cast<object>().ToList();
            if (source.Count == 0)
            {
                ShowHeaderFooter(items.EmptyView, items.EmptyViewTemplate, items, indent);
            }
            else if (items is GroupableItemsView groupable && groupable.IsGrouped)
            {
                foreach (object group in source)
                {
                    if (groupable.GroupHeaderTemplate != null)
                        ShowView(ItemView(items, groupable.GroupHeaderTemplate, group, true), indent, false);
                    foreach (object item in (group as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>())
                        ShowItem(items, item, indent + 1);
                }
            }
            else
            {
                foreach (object item in source)
                    ShowItem(items, item, indent);
            }
            ShowHeaderFooter(structured?.Footer, structured?.FooterTemplate, items, indent);
        }

        void ShowHeaderFooter(object content, DataTemplate template, ItemsView owner, int indent)
        {
            if (content == null)
                return;
            if (content is View view)
            {
                if (view.Parent == null)
                    view.Parent = owner;
                ShowView(view, indent, false);
            }
            else if (template != null)
                ShowView(ItemView(owner, template, content, true), indent, false);
            else
                Line(indent, content.ToString());
        }

        void ShowItem(ItemsView items, object item, int indent)
        {
            View view = ItemView(items, items.ItemTemplate, item, false);
            var selectable = items as SelectableItemsView;
            bool selects = selectable != null && selectable.SelectionMode != SelectionMode.None;
            if (!selects || view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                ShowView(view, indent, false);
                return;
            }
            if (!view.IsVisible)
                return;
            AttachRenderer(view);
            bool isSelected = selectable.SelectionMode == SelectionMode.Single ? Equals(selectable.SelectedItem, item) : selectable.SelectedItems?.Contains(item) == true;
            TargetLine(indent, "• " + Summary(view) + (isSelected ? " (selected)" : ""), (verb, arg) => Only(verb, "tap", () => Select(selectable, item), "a list item"));
            ShowChildren(view, indent + 1, true);
        }

        static void Select(SelectableItemsView items, object item)
        {
            if (items.SelectionMode == SelectionMode.Single)
                items.SelectedItem = item;
            else if (items.SelectedItems.Contains(item))
                items.SelectedItems.Remove(item);
            else
                items.SelectedItems.Add(item);
        }

        void ShowCarousel(CarouselView carousel, int indent)
        {
            List<object> source = (carousel.ItemsSource ?? Array.Empty<object>()).Cast<object>().ToList();
            if (source.Count == 0)
                return;
            int position = Math.Max(0, Math.Min(carousel.Position, source.Count - 1));
            Line(indent, "(item " + (position + 1) + " of " + source.Count + ")");
            ShowView(ItemView(carousel, carousel.ItemTemplate, source[position], false), indent, false);
        }
    }
}
