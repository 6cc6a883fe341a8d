// The phone stand-in: draws the live Xamarin.Forms views of a page as text and numbers what can be acted on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace PhoneHost
{
    internal enum TargetKind
    {
        Toolbar,
        Button,
        ImageButton,
        Tap,
        Row,
        Entry,
        Editor,
        SearchBar,
        Switch,
        CheckBox,
        Picker,
        DatePicker,
        TimePicker
    }

    /// <summary>
    /// One numbered thing on the screen.
    /// </summary>
    internal sealed class Target
    {
        public TargetKind Kind;
        public Element Element;
        public View TapView;
        public ListView List;
        public int Group;
        public int Index;
    }

    /// <summary>
    /// What the phone remembers of a list between screens: the rows that have appeared and how far
    /// the user has scrolled.
    /// </summary>
    internal sealed class ListState
    {
        public readonly HashSet<Cell> Appeared = new HashSet<Cell>();
        public int ScrolledTo;
    }

    /// <summary>
    /// Writes one screen. Runs on the phone's main thread.
    /// </summary>
    internal sealed class ScreenWriter
    {
        /// <summary>
        /// Rows a list shows before the user scrolls.
        /// </summary>
        public const int RowsInView = 6;

        private const int WebTextLength = 600;
        private readonly StringBuilder text = new StringBuilder();
        private readonly Phone phone;
        private readonly HashSet<TapGestureRecognizer> groupTaps = new HashSet<TapGestureRecognizer>();
        private int indent;
        private int quiet;

        public ScreenWriter(Phone phone)
        {
            this.phone = phone;
        }

        public List<Target> Targets { get; } = new List<Target>();

        public List<ListView> Lists { get; } = new List<ListView>();

        /// <summary>
        /// True when drawing made rows appear or a web view start loading, so the app has new work.
        /// </summary>
        public bool CausedWork { get; private set; }

        public string Text
        {
            get { return text.ToString(); }
        }

        public void WriteToolbar(Page page)
        {
            for (Element element = page; element is Page owner; element = element.Parent)
            {
                foreach (var item in owner.ToolbarItems)
                {
                    string name = Clean(item.Text);
                    if (name.Length == 0)
                    {
                        name = SourceText(item.IconImageSource) ?? Icon(item);
                    }
                    string order = item.Order == ToolbarItemOrder.Secondary ? " (overflow menu)" : "";
                    Line(Number(TargetKind.Toolbar, item) + "toolbar: " + name + order + Disabled(item.IsEnabled), true);
                }
            }
        }

        public void WritePage(Page page)
        {
            foreach (var child in Children(page))
            {
                WriteView(child, null);
            }
        }

        public void WriteView(Element element, string hint)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            switch (element)
            {
                case ListView list:
                    WriteList(list);
                    return;
                case Label label:
                    WriteLabel(label);
                    return;
                case Button button:
                    Line(Number(TargetKind.Button, button) + "button: " + ButtonText(button) + Disabled(button.IsEnabled), true);
                    return;
                case ImageButton imageButton:
                    Line(Number(TargetKind.ImageButton, imageButton) + "image button: " + (SourceText(imageButton.Source) ?? Icon(imageButton)) + Disabled(imageButton.IsEnabled), true);
                    return;
                case Entry entry:
                    WriteEntry(entry);
                    return;
                case Editor editor:
                    Line(Number(TargetKind.Editor, editor) + "editor" + Parens(Clean(editor.Placeholder)) + ": " + Clean(editor.Text) + InputFlags(editor), true);
                    return;
                case SearchBar search:
                    Line(Number(TargetKind.SearchBar, search) + "search" + Parens(Clean(search.Placeholder)) + ": " + Clean(search.Text) + InputFlags(search), true);
                    return;
                case Switch toggle:
                    Line(Number(TargetKind.Switch, toggle) + "switch " + (toggle.IsToggled ? "on" : "off") + Disabled(toggle.IsEnabled), true);
                    return;
                case CheckBox check:
                    Line(Number(TargetKind.CheckBox, check) + "checkbox " + (check.IsChecked ? "on" : "off") + Disabled(check.IsEnabled), true);
                    return;
                case Picker picker:
                    WritePicker(picker);
                    return;
                case DatePicker date:
                    Line(Number(TargetKind.DatePicker, date) + "date: " + date.Date.ToString("yyyy-MM-dd") + Disabled(date.IsEnabled), true);
                    return;
                case TimePicker time:
                    Line(Number(TargetKind.TimePicker, time) + "time: " + time.Time.ToString(@"hh\:mm") + Disabled(time.IsEnabled), true);
                    return;
                case WebView web:
                    WriteWeb(web);
                    return;
                case Image image:
                    WriteImage(image);
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                    {
                        // A running indicator becomes one text line and a stopped one nothing.
                        // Just below, BoxView and ProgressBar are not drawn at all, while a phone
                        // would show them.
                        Line("loading…", false);
                    }
                    return;
                case BoxView _:
                case ProgressBar _:
                    return;
            }
            if (element is View view && HasTaps(view))
            {
                WriteTapGroup(view, hint);
                return;
            }
            var children = Children(element);
            string childHint = children.Count == 1 ? (CustomName(element) ?? hint) : null;
            foreach (var child in children)
            {
                WriteView(child, childHint);
            }
        }

        private void WriteLabel(Label label)
        {
            string value = LabelText(label);
            if (HasTaps(label))
            {
                Line(Number(TargetKind.Tap, label, label) + "label: " + (value.Length > 0 ? value : Icon(label)), true);
                return;
            }
            if (value.Length > 0)
            {
                Line("label: " + value, false);
            }
        }

        private void WriteEntry(Entry entry)
        {
            string placeholder = Clean(entry.Placeholder);
            if (entry.IsPassword)
            {
                placeholder = placeholder.Length > 0 ? placeholder + ", password" : "password";
            }
            string value = entry.IsPassword ? new string('•', (entry.Text ?? "").Length) : Clean(entry.Text);
            Line(Number(TargetKind.Entry, entry) + "entry" + Parens(placeholder) + ": " + value + InputFlags(entry), true);
        }

        private void WritePicker(Picker picker)
        {
            var items = picker.Items;
            string chosen = picker.SelectedIndex >= 0 && picker.SelectedIndex < items.Count ? Clean(items[picker.SelectedIndex]) : "-";
            string all = string.Join(" / ", items.Select(Clean));
            Line(Number(TargetKind.Picker, picker) + "picker" + Parens(Clean(picker.Title)) + ": " + chosen + " | items " + all + Disabled(picker.IsEnabled), true);
        }

        private void WriteWeb(WebView web)
        {
            string page = phone.SeeWebView(web, out bool started);
            if (started)
            {
                CausedWork = true;
            }
            // A phone's web view renders the page. Here, HTML is reduced to text by StripHtml, and
            // any page text is cut after WebTextLength (600) characters, with " …" added.
            switch (web.Source)
            {
                case HtmlWebViewSource html:
                    Line("web: " + Trim(Clean(StripHtml(html.Html)), WebTextLength), false);
                    break;
                case UrlWebViewSource url:
                    Line("web: " + url.Url + (page == null ? " (loading)" : ""), false);
                    if (!string.IsNullOrEmpty(page))
                    {
                        indent++;
                        Line(Trim(page, WebTextLength), false);
                        indent--;
                    }
                    break;
            }
        }

        private void WriteImage(Image image)
        {
            string source = SourceText(image.Source);
            if (HasTaps(image))
            {
                Line(Number(TargetKind.Tap, image, image) + "image: " + (source ?? "(none)"), true);
                return;
            }
            if (source != null)
            {
                Line("image: " + source, false);
            }
        }

        /// <summary>
        /// A layout or user control with a tap gesture: one numbered line with the texts inside it,
        /// then whatever inside it can be acted on by itself.
        /// </summary>
        private void WriteTapGroup(View view, string hint)
        {
            string kind = CustomName(view) ?? hint ?? "layout";
            var taps = Tap(view);
            Line(Number(TargetKind.Tap, view, view) + kind + ": " + Summary(view), true);
            Inside(taps, () =>
            {
                foreach (var child in Children(view))
                {
                    WriteView(child, null);
                }
            });
        }

        private void WriteList(ListView list)
        {
            Lists.Add(list);
            var controller = (IListViewController)list;
            if (controller.HeaderElement is View header)
            {
                WriteView(header, null);
            }
            var state = phone.ListStateOf(list);
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            int row = 0;
            if (list.IsGroupingEnabled)
            {
                for (int g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    if (group.HeaderContent != null)
                    {
                        Line("group: " + CellText(group.HeaderContent), false);
                    }
                    for (int i = 0; i < group.Count; i++)
                    {
                        WriteRow(list, state, g, i, group[i], row++);
                    }
                }
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                {
                    WriteRow(list, state, 0, i, items[i], row++);
                }
            }
            if (list.IsRefreshing)
            {
                Line("refreshing…", false);
            }
            if (controller.FooterElement is View footer)
            {
                WriteView(footer, null);
            }
        }

        private void WriteRow(ListView list, ListState state, int group, int index, Cell cell, int row)
        {
            // A row counts as on screen when its position is below the larger of RowsInView and
            // state.ScrolledTo. For example, with ScrolledTo at 10, rows 0 to 9 qualify and row 10
            // does not. Appeared makes each cell get SendAppearing only the first time. Every row
            // is still written below, however far down, while a phone draws only the rows in view.
            if (row < Math.Max(RowsInView, state.ScrolledTo) && state.Appeared.Add(cell))
            {
                CausedWork = true;
                try
                {
                    cell.SendAppearing();
                }
                catch (Exception e)
                {
                    phone.ReportError(e);
                }
            }
            var target = new Target { Kind = TargetKind.Row, Element = cell, List = list, Group = group, Index = index };
            var viewCell = cell as ViewCell;
            var content = viewCell?.View;
            if (content != null && content.IsVisible)
            {
                target.TapView = RowTapView(content);
            }
            Targets.Add(target);
            string value = content != null ? (content.IsVisible ? Summary(content) : "") : CellText(cell);
            Line("[" + Targets.Count + "] row: " + value + Disabled(cell.IsEnabled), true);
            indent++;
            if (cell.HasContextActions && cell.ContextActions.Count > 0)
            {
                Line("actions: " + string.Join(" / ", cell.ContextActions.Select(a => Clean(a.Text) + Disabled(a.IsEnabled))), true);
            }
            if (content != null && content.IsVisible)
            {
                var taps = target.TapView != null ? Tap(target.TapView) : new List<TapGestureRecognizer>();
                Inside(taps, () => WriteView(content, null));
            }
            indent--;
        }

        /// <summary>
        /// The view a finger on the row lands on when it carries a tap gesture: the row's content or
        /// the single view it wraps.
        /// </summary>
        private View RowTapView(View content)
        {
            View view = content;
            while (view != null)
            {
                if (HasTaps(view))
                {
                    return view;
                }
                var children = Children(view).OfType<View>().Where(v => v.IsVisible).ToList();
                view = children.Count == 1 ? children[0] : null;
            }
            return null;
        }

        /// <summary>
        /// Draws only what can be acted on by itself, leaving out views whose taps are those of the
        /// enclosing row or layout.
        /// </summary>
        private void Inside(List<TapGestureRecognizer> taps, Action write)
        {
            var added = taps.Where(t => groupTaps.Add(t)).ToList();
            quiet++;
            indent++;
            write();
            indent--;
            quiet--;
            foreach (var tap in added)
            {
                groupTaps.Remove(tap);
            }
        }

        private string Number(TargetKind kind, Element element, View tapView = null)
        {
            Targets.Add(new Target { Kind = kind, Element = element, TapView = tapView });
            return "[" + Targets.Count + "] ";
        }

        private void Line(string value, bool interactive)
        {
            if (quiet > 0 && !interactive)
            {
                return;
            }
            text.Append(' ', indent * 2).AppendLine(value.TrimEnd());
        }

        private bool HasTaps(View view)
        {
            return view.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => !groupTaps.Contains(t));
        }

        private List<TapGestureRecognizer> Tap(View view)
        {
            return view.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => !groupTaps.Contains(t)).ToList();
        }

        /// <summary>
        /// The texts of the labels inside view, then its visible pictures.
        /// </summary>
        private static string Summary(View view)
        {
            var texts = new List<string>();
            Collect(view, texts, false);
            Collect(view, texts, true);
            return texts.Count == 0 ? Icon(view) : string.Join(" | ", texts);
        }

        private static void Collect(Element element, List<string> texts, bool pictures)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            switch (element)
            {
                case Label label:
                    if (!pictures && LabelText(label).Length > 0)
                    {
                        texts.Add(LabelText(label));
                    }
                    return;
                case Image image:
                    if (pictures && SourceText(image.Source) != null)
                    {
                        texts.Add("image: " + SourceText(image.Source));
                    }
                    return;
                case ListView _:
                case InputView _:
                case Button _:
                case WebView _:
                    return;
            }
            foreach (var child in Children(element))
            {
                Collect(child, texts, pictures);
            }
        }

        private static string CellText(Cell cell)
        {
            switch (cell)
            {
                case ImageCell image:
                    return Join(Clean(image.Text), Clean(image.Detail), SourceText(image.ImageSource) == null ? "" : "image: " + SourceText(image.ImageSource));
                case TextCell textCell:
                    return Join(Clean(textCell.Text), Clean(textCell.Detail));
                case SwitchCell switchCell:
                    return Join(Clean(switchCell.Text), switchCell.On ? "on" : "off");
                case EntryCell entryCell:
                    return Join(Clean(entryCell.Label), Clean(entryCell.Text).Length > 0 ? Clean(entryCell.Text) : Clean(entryCell.Placeholder));
                case ViewCell viewCell:
                    return viewCell.View == null ? "" : Summary(viewCell.View);
                default:
                    return "";
            }
        }

        private static string Join(params string[] parts)
        {
            return string.Join(" | ", parts.Where(p => !string.IsNullOrEmpty(p)));
        }

        internal static IReadOnlyList<Element> Children(Element element)
        {
            switch (element)
            {
                case ContentPage page:
                    return page.Content == null ? new Element[0] : new Element[] { page.Content };
                case ScrollView scroll:
                    return scroll.Content == null ? new Element[0] : new Element[] { scroll.Content };
                case ListView _:
                    return new Element[0];
            }
            return ((IElementController)element).LogicalChildren.Where(c => c is View).ToList();
        }

        /// <summary>
        /// The class name of a view that is not one of Xamarin.Forms' own, such as the app's user controls.
        /// </summary>
        private static string CustomName(Element element)
        {
            var type = element.GetType();
            if (!(element is View) || type.Namespace == null || type.Namespace.StartsWith("Xamarin.Forms"))
            {
                return null;
            }
            return type.Name;
        }

        internal static string LabelText(Label label)
        {
            string value = label.FormattedText != null
                ? string.Concat(label.FormattedText.Spans.Select(s => s.Text))
                : label.Text;
            if (label.TextType == TextType.Html)
            {
                value = StripHtml(value);
            }
            return Clean(value);
        }

        /// <summary>
        /// The button's text, or its picture; a button with neither that lies over other views
        /// (a transparent button covering a card) is named by the texts it covers.
        /// </summary>
        private static string ButtonText(Button button)
        {
            string value = Clean(button.Text);
            if (value.Length > 0)
            {
                return value;
            }
            string source = SourceText(button.ImageSource);
            if (source != null)
            {
                return "(image: " + source + ")";
            }
            if (button.Text == null || button.Text.Length == 0)
            {
                var texts = new List<string>();
                if (button.Parent is View parent)
                {
                    Collect(parent, texts, false);
                }
                if (texts.Count > 0)
                {
                    return "(over: " + string.Join(" | ", texts) + ")";
                }
            }
            return Icon(button);
        }

        /// <summary>
        /// What a view without text shows: an icon, named by its x:Name when it has one.
        /// </summary>
        private static string Icon(Element element)
        {
            return string.IsNullOrEmpty(element.StyleId) ? "(icon)" : "(icon " + element.StyleId + ")";
        }

        internal static string SourceText(ImageSource source)
        {
            switch (source)
            {
                case null:
                    return null;
                case FileImageSource file:
                    return string.IsNullOrEmpty(file.File) ? null : file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                case FontImageSource _:
                    return "(icon)";
                case StreamImageSource _:
                    return "(picture)";
                default:
                    return source.ToString();
            }
        }

        private static string Parens(string value)
        {
            return value.Length > 0 ? " (" + value + ")" : "";
        }

        private static string Disabled(bool enabled)
        {
            return enabled ? "" : " (disabled)";
        }

        private static string InputFlags(InputView input)
        {
            string flags = Disabled(input.IsEnabled);
            if (input.IsReadOnly)
            {
                flags += " (read-only)";
            }
            return flags;
        }

        /// <summary>
        /// One line of plain text: icon-font glyphs (private use characters) dropped, white space joined.
        /// </summary>
        internal static string Clean(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return "";
            }
            var kept = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                // Characters from U+E000 to U+F8FF are dropped. Icon-font glyphs that a phone
                // would draw as pictures therefore leave no trace in the text.
                if (c < '\uE000' || c > '\uF8FF')
                {
                    kept.Append(c);
                }
            }
            return Regex.Replace(kept.ToString(), @"\s+", " ").Trim();
        }

        internal static string StripHtml(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return "";
            }
            string value = Regex.Replace(html, @"<(script|style|head)[^>]*>.*?</\1\s*>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            value = Regex.Replace(value, @"<br\s*/?>|</p\s*>|</div\s*>|</h\d\s*>|</li\s*>", " ", RegexOptions.IgnoreCase);
            value = Regex.Replace(value, @"<[^>]*>", "");
            return Clean(System.Net.WebUtility.HtmlDecode(value));
        }

        internal static string Trim(string value, int length)
        {
            return value.Length <= length ? value : value.Substring(0, length) + " …";
        }
    }
}
