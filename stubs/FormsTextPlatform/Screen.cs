// Stand-in for the Xamarin.Forms Android platform (renderer): the screen drawn as text (top alert, popup,
// modal or page) and the typed commands type/tap/back/show/quit that act on it as a finger would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsTextPlatform
{
    public static partial class TextPlatform
    {
        static readonly List<object> dialogs = new List<object>();
        static readonly ConditionalWeakTable<Element, Dictionary<object, View>> itemViews = new ConditionalWeakTable<Element, Dictionary<object, View>>();
        static readonly FieldInfo nameScopeValues = typeof(NameScope).GetField("_values", BindingFlags.NonPublic | BindingFlags.Instance);

        // Raised on the UI thread before each type/tap/back, as the activity's OnUserInteraction.
        public static event Action UserInteraction;

        static object TopDialog()
        {
            lock (dialogs)
            {
                dialogs.RemoveAll(x => x is AlertArguments a ? a.Result.Task.IsCompleted : ((ActionSheetArguments)x).Result.Task.IsCompleted);
                return dialogs.LastOrDefault();
            }
        }

        sealed class Node
        {
            public Element E;
            public string Name, Text, Hint;
            public Action Tap;
            public Action<string> Input;
        }

        sealed class Drawing
        {
            public readonly List<Node> Nodes = new List<Node>();
            public readonly StringBuilder Text = new StringBuilder();
            public readonly Dictionary<object, string> Names = new Dictionary<object, string>();
            public string Indent = "";

            public void Add(Node n, string line)
            {
                Nodes.Add(n);
                if (line != null) Text.Append(Indent).AppendLine(line + (n.Tap != null && (n.E is Label || n.E is Image || n.E is Cell) ? " [tap]" : ""));
            }
        }

        public static string Screen() => TakeMessages() + Invoke(() => Draw().Text.ToString());

        public static string Execute(string command)
        {
            command = command.Trim();
            var verb = command.Split(' ')[0].ToLowerInvariant();
            var rest = command.Substring(verb.Length).Trim();
            if (verb == "quit") return "bye" + Environment.NewLine;
            try
            {
                var error = verb switch
                {
                    "show" or "" => null,
                    "tap" => Invoke(() => { UserInteraction?.Invoke(); return Tap(Unquote(rest)); }),
                    "type" => Invoke(() => { UserInteraction?.Invoke(); return Type(rest); }),
                    "back" => Invoke(() => { UserInteraction?.Invoke(); return Back(); }),
                    _ => "unknown command; use: type <target> <text> | tap <target> | back | show | quit"
                };
                if (error != null) Log("? " + error);
            }
            catch (Exception e) { Report(e); }
            WaitIdle();
            return Screen();
        }

        public static void RunLoop(TextReader input, TextWriter output, bool echo = false)
        {
            output.Write(Screen());
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (echo) output.WriteLine("> " + line);
                output.Write(Execute(line));
                output.Flush();
                if (line.Trim() == "quit") break;
            }
        }

        static string Unquote(string s) => s.Length > 1 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;

        static string Tap(string target)
        {
            var n = Find(Draw().Nodes, target, null);
            if (n == null) return "nothing named or showing '" + target + "'";
            if (n.Tap == null) return "'" + target + "' is not tappable";
            // On Android a disabled view ignores touches without any message. This stub refuses
            // the tap and reports that the target is disabled.
            if (n.E is VisualElement v && !v.IsEnabled) return "'" + target + "' is disabled";
            n.Tap();
            return null;
        }

        static string Type(string rest)
        {
            var nodes = Draw().Nodes;
            if (rest.StartsWith("\""))
            {
                var end = rest.IndexOf('"', 1);
                if (end < 0) return "missing closing quote";
                return TypeInto(nodes, rest.Substring(1, end - 1), rest.Substring(end + 1).Trim());
            }
            var words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int k = words.Length; k > 1; k--)
            {
                var target = string.Join(" ", words.Take(k));
                if (nodes.Any(n => n.Input != null && (Same(n.Name, target) || Same(n.Hint, target))))
                    return TypeInto(nodes, target, string.Join(" ", words.Skip(k)));
            }
            return words.Length == 0 ? "type what where?" : TypeInto(nodes, words[0], rest.Substring(words[0].Length).Trim());
        }

        static string TypeInto(List<Node> nodes, string target, string text)
        {
            var n = Find(nodes, target, x => x.Input != null);
            if (n == null && Find(nodes, target, null) is Node label)
                n = nodes.Skip(nodes.IndexOf(label) + 1).FirstOrDefault(x => x.Input != null);
            if (n == null) return "no input named or showing '" + target + "'";
            n.Input(text);
            return null;
        }

        static bool Same(string a, string b) => a != null && string.Equals(a.Trim(), b, StringComparison.OrdinalIgnoreCase);

        static Node Find(List<Node> nodes, string t, Func<Node, bool> ok)
        {
            var all = nodes.Where(n => ok == null || ok(n)).ToList();
            bool Has(string s) => s != null && s.IndexOf(t, StringComparison.OrdinalIgnoreCase) >= 0;
            var tiers = new Func<Node, bool>[]
            {
                n => n.Name == t, n => Same(n.Name, t), n => n.Text?.Trim() == t, n => n.Hint?.Trim() == t,
                n => Same(n.Text, t), n => Same(n.Hint, t), n => Has(n.Text), n => Has(n.Hint)
            };
            foreach (var tier in tiers)
            {
                var found = all.Where(tier).ToList();
                if (found.Count > 0) return found.FirstOrDefault(n => n.Tap != null) ?? found[0];
            }
            return null;
        }

        static string Back()
        {
            // On Android, pressing back with no page or modal that handles it finishes the
            // activity and closes the app. This stub keeps the app running and returns a message
            // instead.
            switch (TopDialog())
            {
                case AlertArguments a: a.SetResult(false); return null;
                case ActionSheetArguments s: s.SetResult(s.Cancel); return null;
            }
            string result = null;
            Popup.SendBackPressed(() =>
            {
                var main = Application.Current?.MainPage;
                var modal = main?.Navigation.ModalStack.LastOrDefault();
                if (modal != null) { if (!modal.SendBackButtonPressed()) main.Navigation.PopModalAsync(); }
                else if (main == null || !main.SendBackButtonPressed()) result = "nothing to go back to (the app would close)";
            });
            return result;
        }

        static Drawing Draw()
        {
            var d = new Drawing();
            // On Android, an alert or action sheet is drawn over the page, which stays visible
            // behind it. This stub draws only the topmost open dialog, so only that dialog's
            // buttons can be found and tapped until it gets a result.
            switch (TopDialog())
            {
                case AlertArguments a:
                    d.Text.AppendLine("== alert: " + a.Title);
                    if (!string.IsNullOrEmpty(a.Message)) d.Text.AppendLine(a.Message);
                    if (a.Accept != null) d.Add(new Node { Text = a.Accept, Tap = () => a.SetResult(true) }, "Button: " + a.Accept);
                    if (a.Cancel != null) d.Add(new Node { Text = a.Cancel, Tap = () => a.SetResult(false) }, "Button: " + a.Cancel);
                    return d;
                case ActionSheetArguments s:
                    d.Text.AppendLine("== action sheet: " + s.Title);
                    foreach (var b in (s.Buttons ?? Enumerable.Empty<string>()).Append(s.Destruction).Append(s.Cancel).Where(b => b != null))
                        d.Add(new Node { Text = b, Tap = () => s.SetResult(b) }, "Button: " + b);
                    return d;
            }
            var page = (Page)PopupNavigation.Instance.PopupStack.LastOrDefault() ?? shown.LastOrDefault();
            if (page == null) { d.Text.AppendLine("== (no page)"); return d; }
            d.Text.AppendLine("== " + (page is PopupPage ? "popup " : "") + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : ": " + page.Title));
            Walk(page, null, d);
            foreach (var t in page is PopupPage ? Enumerable.Empty<ToolbarItem>() : shown.SelectMany(p => p.ToolbarItems))
                d.Add(new Node { E = t, Text = t.Text, Tap = ((IMenuItemController)t).Activate }, "Toolbar: " + t.Text);
            return d;
        }

        static void Walk(Element e, Action tap, Drawing d)
        {
            if (e == null || e is VisualElement ve && !ve.IsVisible) return;
            if (NameScope.GetNameScope(e) is NameScope scope && nameScopeValues?.GetValue(scope) is Dictionary<object, string> names)
                foreach (var kv in names) d.Names.TryAdd(kv.Key, kv.Value);
            d.Names.TryGetValue(e, out var name);
            var tag = name == null ? "" : " #" + name;
            var off = e is VisualElement { IsEnabled: false } ? " (disabled)" : "";
            if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() is { Count: > 0 } taps)
            {
                tap = () => taps.ForEach(g => g.SendTapped(view));
                if (name != null && !(e is Label || e is Image)) d.Add(new Node { E = e, Name = name, Tap = tap }, "Tap" + tag);
            }
            var node = new Node { E = e, Name = name, Tap = tap };
            switch (e)
            {
                case Label l:
                    node.Text = l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text))
                        : l.TextType == TextType.Html && l.Text != null ? WebUtility.HtmlDecode(Regex.Replace(l.Text, "<[^>]*>", "")) : l.Text;
                    if (string.IsNullOrWhiteSpace(node.Text) && name == null) return;
                    d.Add(node, "Label" + tag + ": " + node.Text);
                    foreach (var span in l.FormattedText?.Spans ?? Enumerable.Empty<Span>())
                        if (span.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() is { Count: > 0 } st)
                            d.Add(new Node { E = l, Text = span.Text, Tap = () => st.ForEach(g => g.SendTapped(l)) }, "Link: " + span.Text);
                    return;
                case Entry or Editor or SearchBar:
                    var input = (InputView)e;
                    node.Hint = input.Placeholder;
                    node.Text = input.Text;
                    node.Input = text => { Focus(input, true); input.Text = text; Focus(input, false); };
                    if (e is SearchBar sb) node.Tap = () => ((ISearchBarController)sb).OnSearchButtonPressed();
                    // Android shows a password Entry's characters as dots, one per character. This
                    // stub prints any non-empty password as four asterisks, whatever its length.
                    var shownText = e is Entry { IsPassword: true } && !string.IsNullOrEmpty(input.Text) ? "****" : input.Text;
                    d.Add(node, e.GetType().Name + tag + (string.IsNullOrEmpty(node.Hint) ? "" : " \"" + node.Hint + "\"") + ": " + shownText + off);
                    return;
                case Button b:
                    node.Text = b.Text;
                    node.Tap = ((IButtonController)b).SendClicked;
                    d.Add(node, "Button" + tag + ": " + b.Text + off);
                    return;
                case ImageButton ib:
                    node.Text = Source(ib.Source);
                    node.Tap = ((IButtonController)ib).SendClicked;
                    d.Add(node, "Button" + tag + ": " + node.Text + off);
                    return;
                case Switch sw:
                    node.Tap = () => sw.IsToggled = !sw.IsToggled;
                    d.Add(node, "Switch" + tag + ": " + (sw.IsToggled ? "on" : "off") + off);
                    return;
                case CheckBox cb:
                    node.Tap = () => cb.IsChecked = !cb.IsChecked;
                    d.Add(node, "CheckBox" + tag + ": " + (cb.IsChecked ? "[x]" : "[ ]") + off);
                    return;
                case Picker p:
                    node.Hint = p.Title;
                    node.Text = p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : null;
                    // On Android a Picker opens a dialog of options to tap. This stub takes typed
                    // text instead and tries three matches in turn: an exact match, then an option
                    // whose trimmed text equals the input ignoring case, then the first option
                    // containing the input ignoring case. If none of these match, it throws
                    // ArgumentException rather than leaving the selection unchanged.
                    node.Input = text =>
                    {
                        var i = p.Items.IndexOf(text);
                        if (i < 0) i = p.Items.ToList().FindIndex(x => Same(x, text));
                        if (i < 0) i = p.Items.ToList().FindIndex(x => x.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
                        if (i < 0) throw new ArgumentException("no option '" + text + "' in " + (name ?? p.Title));
                        p.SelectedIndex = i;
                    };
                    d.Add(node, "Picker" + tag + (p.Title == null ? "" : " \"" + p.Title + "\"") + ": " + node.Text + off
                        + "  (options: " + string.Join(" | ", p.Items.Take(8)) + (p.Items.Count > 8 ? " | ..." : "") + ")");
                    return;
                case DatePicker dp:
                    node.Text = dp.Date.ToString(string.IsNullOrEmpty(dp.Format) ? "yyyy-MM-dd" : dp.Format);
                    // On Android a DatePicker opens a calendar dialog. This stub parses the typed
                    // text with the invariant culture instead, so text that cannot be parsed
                    // throws a FormatException.
                    node.Input = text => dp.Date = DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                    d.Add(node, "DatePicker" + tag + ": " + node.Text + off);
                    return;
                case Image img:
                    node.Text = Source(img.Source);
                    if (name != null || tap != null) d.Add(node, "Image" + tag + ": " + node.Text);
                    return;
                case ActivityIndicator ai:
                    if (ai.IsRunning) d.Add(node, "ActivityIndicator" + tag + ": running");
                    return;
                case WebView wv:
                    node.Text = wv.Source is UrlWebViewSource u ? u.Url : (wv.Source as HtmlWebViewSource)?.Html;
                    d.Add(node, "WebView" + tag + ": " + node.Text);
                    return;
                case ListView lv:
                    WalkObject(lv.Header, lv.HeaderTemplate, lv, tap, d);
                    var cells = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
                    for (int i = 0; i < cells.Count; i++)
                    {
                        var cell = cells[i];
                        var index = i;
                        WalkItem(() => lv.NotifyRowTapped(index, cell), d, t => WalkCell(cell, t, d));
                    }
                    WalkObject(lv.Footer, lv.FooterTemplate, lv, tap, d);
                    return;
                case ItemsView iv:
                    var header = iv as StructuredItemsView;
                    WalkObject(header?.Header, header?.HeaderTemplate, iv, tap, d);
                    var items = iv.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                    if (items.Count == 0) WalkObject(iv.EmptyView, iv.EmptyViewTemplate, iv, tap, d);
                    foreach (var item in items)
                    {
                        Action select = iv is SelectableItemsView s && s.SelectionMode != SelectionMode.None
                            ? () => { if (s.SelectionMode == SelectionMode.Single) s.SelectedItem = item; else s.SelectedItems.Add(item); }
                            : tap;
                        WalkItem(select, d, t => Walk(ItemView(iv, item, iv.ItemTemplate), t, d));
                    }
                    WalkObject(header?.Footer, header?.FooterTemplate, iv, tap, d);
                    return;
            }
            var children = e.LogicalChildren;
            if (children.Count == 0 && e.GetType().GetProperty("ItemsSource")?.GetValue(e) is IEnumerable source
                && e.GetType().GetProperty("ItemTemplate")?.GetValue(e) is DataTemplate template)
            {
                foreach (var item in source)
                    WalkItem(tap, d, t => Walk(ItemView(e, item, template), t, d));
                return;
            }
            foreach (var child in children.ToList()) Walk(child, tap, d);
        }

        static void WalkItem(Action tap, Drawing d, Action<Action> walk)
        {
            var indent = d.Indent;
            d.Text.Append(indent).AppendLine("-");
            d.Indent += "  ";
            walk(tap);
            d.Indent = indent;
        }

        static void WalkCell(Cell cell, Action tap, Drawing d)
        {
            if (cell is ViewCell vc) Walk(vc.View, tap, d);
            else if (cell is TextCell tc)
            {
                d.Add(new Node { E = cell, Text = tc.Text, Tap = tap }, "Label: " + tc.Text);
                if (!string.IsNullOrEmpty(tc.Detail)) d.Add(new Node { E = cell, Text = tc.Detail, Tap = tap }, "Label: " + tc.Detail);
            }
        }

        static void WalkObject(object content, DataTemplate template, Element owner, Action tap, Drawing d)
        {
            if (content is View v) Walk(v, tap, d);
            else if (template != null && content != null) Walk(ItemView(owner, content, template), tap, d);
            else if (content is string s) d.Add(new Node { Text = s, Tap = tap }, "Label: " + s);
        }

        // A list item drawn through its template, kept so that its bindings and taps stay alive between commands.
        static View ItemView(Element owner, object item, DataTemplate template)
        {
            var views = itemViews.GetOrCreateValue(owner);
            if (item != null && views.TryGetValue(item, out var view)) return view;
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, owner);
            var content = template?.CreateContent();
            view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
            view.Parent = owner;
            view.BindingContext = item;
            if (item != null) views[item] = view;
            return view;
        }

        static string Source(ImageSource source) => source switch
        {
            FileImageSource f => f.File,
            UriImageSource u => u.Uri?.ToString(),
            null => "",
            _ => source.GetType().Name
        };

        static void Focus(VisualElement v, bool focused) => v.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focused);
    }
}
