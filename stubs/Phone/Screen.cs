// Part of the phone stand-in (stubs/Phone): the screen as text, in tree order, and the finger that
// finds what it taps, types into, picks, checks or dates by the text shown on the screen.
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using CommunityToolkit.Maui.Views;
using ZXing.Net.Maui.Controls;

namespace Phone;

internal sealed class Screen(Phone phone)
{
    private static readonly Dictionary<Shell, View> footers = new();

    private Page Page => phone.CurrentPage;

    private Shell Shell => phone.Shell;

    // ---- drawing ----

    public string Draw(string question)
    {
        var lines = new List<string>();
        if (Page is not Page page)
            return "(the screen is black)\n";
        lines.Add($"== {page.Title} ==");
        foreach (var item in page.ToolbarItems)
            lines.Add($"[toolbar: {Name(item.IconImageSource) ?? item.Text}]");
        Render(page, lines);
        foreach (var popup in Popup.OpenPopups)
            lines.Add($"(( {string.Join(" ", Leaves(popup).Select(TextOf).Where(t => t != ""))} ))");
        var tabs = Tabs().ToList();
        if (tabs.Count > 1 && Shell.GetTabBarIsVisible(page))
            lines.Add("tabs: " + string.Join(" | ", tabs.Select(t => t == Shell.CurrentItem.CurrentItem ? $"*{t.Title}*" : t.Title)));
        if (Shell?.FlyoutIsPresented == true)
        {
            lines.Add("menu:");
            lines.AddRange(MenuRows().Select(r => $"  - {r.Text}"));
        }
        if (question != null)
            lines.Add(question);
        return string.Join("\n", lines) + "\n";
    }

    private void Render(Element element, List<string> lines)
    {
        if (element is VisualElement { IsVisible: false })
            return;
        if (element is Grid grid && !IsLeaf(grid))
        {
            foreach (var row in grid.Children.OfType<View>().Where(v => v.IsVisible).GroupBy(Grid.GetRow))
            {
                if (row.Count() > 1 && row.All(IsLeaf))
                    AddLine(lines, string.Join("  ", row.Select(TextOf).Where(t => t != "")));
                else
                    foreach (var child in row)
                        Render(child, lines);
            }
            return;
        }
        if (element is HorizontalStackLayout stack && stack.Children.OfType<View>().All(IsLeaf))
        {
            AddLine(lines, string.Join("  ", stack.Children.OfType<View>().Where(v => v.IsVisible).Select(TextOf).Where(t => t != "")));
            return;
        }
        if (element is ListView list)
        {
            foreach (var cell in Rows(list))
                AddLine(lines, "- " + string.Join(" | ", Leaves(cell).Select(TextOf).Where(t => t != "")));
            return;
        }
        if (element is Frame frame && ColourName(frame.BackgroundColor) is string colour)
            lines.Add($"{{colour {colour}}}");
        if (IsLeaf(element))
        {
            AddLine(lines, TextOf(element));
            return;
        }
        foreach (var child in Children(element))
            Render(child, lines);
    }

    private static void AddLine(List<string> lines, string line)
    {
        if (!string.IsNullOrWhiteSpace(line))
            lines.Add(line);
    }

    private static bool IsLeaf(Element element) =>
        element is Label or Button or ImageButton or Image or Entry or Picker or CheckBox or DatePicker or Microsoft.Maui.Controls.Maps.Map or BarcodeGeneratorView
        || element is Grid g && !g.Children.Any() || element is BoxView or ActivityIndicator or IndicatorView;

    private static IEnumerable<Element> Children(Element element)
    {
        if (element is VisualElement { IsVisible: false })
            return [];
        if (element is ListView list)
            return Rows(list).Select(c => c.View);
        if (element is CarouselView carousel)
            return (carousel.ItemsSource?.Cast<object>() ?? []).Select(item =>
            {
                // Each call builds a new view from the template for every item, so all items are
                // listed and can be read together, unlike a carousel on Android, which shows one
                // item at a time; anything set on these views is lost at the next call.
                var view = (View)carousel.ItemTemplate.CreateContent();
                view.BindingContext = item;
                return view;
            }).ToList();
        // The title view is drawn in the navigation bar, not in the page.
        return ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>().Where(c => element is not Page page || c != Shell.GetTitleView(page));
    }

    private static IEnumerable<ViewCell> Rows(ListView list) =>
        list.TemplatedItems.OfType<ViewCell>().Where(c => c.View?.IsVisible != false);

    /// <summary>
    /// The visible leaves under an element, in tree order.
    /// </summary>
    private static IEnumerable<Element> Leaves(Element element)
    {
        if (element is VisualElement { IsVisible: false })
            yield break;
        if (element is ViewCell cell)
        {
            foreach (var leaf in Leaves(cell.View))
                yield return leaf;
            yield break;
        }
        if (IsLeaf(element))
        {
            yield return element;
            yield break;
        }
        foreach (var child in Children(element))
            foreach (var leaf in Leaves(child))
                yield return leaf;
    }

    private static string TextOf(Element element) => element switch
    {
        Label label => LabelText(label) is string t && label.GestureRecognizers.OfType<TapGestureRecognizer>().Any() ? $"<{t}>" : LabelText(label),
        Button button => string.IsNullOrEmpty(button.Text) ? "" : $"[ {button.Text} ]",
        ImageButton button => $"[ {Name(button.Source)} ]",
        Image image => image.Source == null ? "" : $"(img {Name(image.Source)})",
        Entry entry => $"[{entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}]",
        Picker picker => $"[{picker.Title}: {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")} v]",
        CheckBox box => box.IsChecked ? "[x]" : "[ ]",
        DatePicker date => $"[date {date.Date:yyyy-MM-dd}]",
        Microsoft.Maui.Controls.Maps.Map map => "[map: " + string.Join(", ", map.Pins.Select(p => FormattableString.Invariant($"pin \"{p.Label}\" at {p.Location.Latitude:0.####},{p.Location.Longitude:0.####}"))) + "]",
        BarcodeGeneratorView barcode => $"[barcode {barcode.Format} {barcode.Value}]\n" + string.Concat(barcode.Bars.Select(b => b ? '█' : ' ')),
        _ => ""
    };

    private static string LabelText(Label label)
    {
        string text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => Transform(s.Text, s.TextTransform))) : label.Text ?? "";
        if (label.TextType == TextType.Html)
            text = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(text, "</p>|<br ?/?>", "\n"), "<[^>]+>", "")).Trim();
        return Transform(text, label.TextTransform);
    }

    private static string Transform(string text, TextTransform transform) => transform switch
    {
        TextTransform.Uppercase => text?.ToUpper(),
        TextTransform.Lowercase => text?.ToLower(),
        _ => text
    };

    private static string Name(ImageSource source) => source switch
    {
        FileImageSource file => file.File,
        UriImageSource uri => uri.Uri?.ToString(),
        _ => null
    };

    /// <summary>
    /// The name of a colour in the app's resources, for colours that tell something (not the
    /// usual grey, black and white).
    /// </summary>
    private static string ColourName(Color colour)
    {
        if (colour == null || colour.Alpha == 0)
            return null;
        var name = Application.Current.Resources.MergedDictionaries.SelectMany(d => d.Keys.Where(k => d[k] is Color c && c.ToArgbHex() == colour.ToArgbHex())).FirstOrDefault();
        return name is null or "ColorGray" or "White" or "Black" or "ColorNavBackground" or "ColorTabUnselected" ? null : name;
    }

    private IEnumerable<ShellSection> Tabs() =>
        Shell?.CurrentItem is ShellItem item ? ((IShellItemController)item).GetItems() : [];

    private List<(string Text, Action Tap)> MenuRows()
    {
        var rows = new List<(string, Action)>();
        var controller = (IShellController)Shell;
        foreach (var element in controller.GenerateFlyoutGrouping().SelectMany(g => g))
        {
            string text = element is BaseShellItem b ? b.Title : (element as MenuItem)?.Text;
            rows.Add((text, () => controller.OnFlyoutItemSelected(element)));
        }
        if (Shell.FlyoutFooterTemplate != null)
        {
            if (!footers.TryGetValue(Shell, out var footer))
                footers[Shell] = footer = (View)Shell.FlyoutFooterTemplate.CreateContent();
            rows.Add((string.Join(" ", Leaves(footer).Select(TextOf).Where(t => t != "")), TapTarget(Leaves(footer).OfType<Label>().First())));
        }
        return rows;
    }

    public string OpenMenu()
    {
        if (Shell == null || Shell.GetFlyoutBehavior(Page) == FlyoutBehavior.Disabled)
            return "there is no menu on this screen";
        Shell.FlyoutIsPresented = true;
        return null;
    }

    // ---- the finger ----

    private static bool Matches(string shown, string wanted, bool exact)
    {
        shown = shown?.Trim().Trim('<', '>', '[', ']', ' ');
        if (string.IsNullOrEmpty(shown))
            return false;
        return exact ? string.Equals(shown, wanted, StringComparison.OrdinalIgnoreCase) : shown.Contains(wanted, StringComparison.OrdinalIgnoreCase);
    }

    private static T Find<T>(IEnumerable<(string Text, T Target)> candidates, string wanted)
    {
        var list = candidates.ToList();
        foreach (bool exact in new[] { true, false })
            foreach (var (text, target) in list)
                if (Matches(text, wanted, exact))
                    return target;
        return default;
    }

    private IEnumerable<Element> PageLeaves() =>
        Popup.OpenPopups.Count > 0 ? [] : Leaves(Page);

    public string Tap(string wanted)
    {
        var candidates = new List<(string, Action)>();
        if (Shell?.FlyoutIsPresented == true)
            candidates.AddRange(MenuRows().Select(r => (r.Text, (Action)(() => { Shell.FlyoutIsPresented = false; r.Tap(); }))));
        foreach (var leaf in PageLeaves())
        {
            if (leaf is Microsoft.Maui.Controls.Maps.Map map)
                candidates.AddRange(map.Pins.Select(p => (p.Label, (Action)(() => map.Clicked(p.Location)))));
            if (TapTarget(leaf) is not Action reach)
                continue;
            candidates.Add((leaf is Button { Text: null or "" } ? leaf.StyleId : TextOf(leaf), reach));
            if (leaf.StyleId != null)
                candidates.Add((leaf.StyleId, reach));
        }
        foreach (var list in Page is Page p ? p.GetVisualTreeDescendants().OfType<ListView>() : [])
            candidates.AddRange(Rows(list).Select(cell => (string.Join(" | ", Leaves(cell).Select(TextOf)), TapTarget(cell.View))));
        foreach (var item in Page?.ToolbarItems ?? [])
            candidates.Add((Name(item.IconImageSource) ?? item.Text, () => ((IMenuItemController)item).Activate()));
        foreach (var tab in Tabs())
            candidates.Add((tab.Title, () => Shell.CurrentItem.CurrentItem = tab));
        var tap = Find(candidates, wanted);
        if (tap == null)
            return $"nothing to tap shows \"{wanted}\"";
        tap();
        return null;
    }

    /// <summary>
    /// What a tap on an element reaches: the first thing under the finger that takes it (a button,
    /// a view with a tap gesture, a list row, or a transparent button laid over it), or null.
    /// </summary>
    private static Action TapTarget(Element element)
    {
        for (var e = element; e != null; e = e.Parent)
        {
            if (e is Button or ImageButton)
                return ((IButton)e).Clicked;
            if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() is { Count: > 0 } taps)
                return () => taps.ForEach(t => Phone.SendTapped(t, view, null));
            if (e is Cell cell && cell.Parent is ListView list)
                return () => list.NotifyRowTapped(list.TemplatedItems.IndexOf(cell), cell);
            if (e is View child && e.Parent is Grid grid && grid.Children.OfType<View>().FirstOrDefault(v => v != e && v.IsVisible && Covers(v, child)
                && (v is Button { Text: null or "" } || v.GestureRecognizers.OfType<TapGestureRecognizer>().Any())) is View over)
                return TapTarget(over);
        }
        return null;
    }

    private static bool Covers(View over, View under) =>
        Grid.GetRow(over) <= Grid.GetRow(under) && Grid.GetRow(under) < Grid.GetRow(over) + Grid.GetRowSpan(over)
        && Grid.GetColumn(over) <= Grid.GetColumn(under) && Grid.GetColumn(under) < Grid.GetColumn(over) + Grid.GetColumnSpan(over);

    /// <summary>
    /// A control is named by its placeholder or title, or else by the label beside it.
    /// </summary>
    private IEnumerable<(string, T)> Named<T>(Func<T, string> ownName) where T : View =>
        PageLeaves().OfType<T>().SelectMany(control =>
        {
            var names = new List<(string, T)> { (ownName(control), control) };
            if (control.Parent is Layout parent)
                names.AddRange(parent.Children.OfType<Label>().Select(l => (LabelText(l), control)));
            return names;
        });

    public string Type(string field, string value)
    {
        var entry = Find(Named<Entry>(e => e.Placeholder), field);
        if (entry == null)
            return $"no field \"{field}\"";
        // The whole value is set in one step, so the entry's TextChanged is raised once, not once
        // per keystroke as it would be with an Android keyboard.
        entry.Text = value;
        return null;
    }

    public string Pick(string field, string item)
    {
        var picker = Find(Named<Picker>(p => p.Title), field);
        if (picker == null)
            return $"no list \"{field}\"";
        int index = Find(picker.Items.Select((text, i) => (text, i + 1)), item) - 1;
        if (index < 0)
            return $"\"{field}\" has no \"{item}\"";
        // No list dialog opens as it does on Android; the picker's selected index is set at once.
        picker.SelectedIndex = index;
        return null;
    }

    public string Check(string text)
    {
        var box = Find(Named<CheckBox>(_ => null), text);
        if (box == null)
            return $"no check box \"{text}\"";
        box.IsChecked = !box.IsChecked;
        return null;
    }

    public string Date(string field, string value)
    {
        var picker = Find(Named<DatePicker>(_ => null), field);
        if (picker == null)
            return $"no date \"{field}\"";
        if (!DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            return "dates are written yyyy-MM-dd";
        // No calendar dialog opens as it does on Android; the picker's date is set at once.
        picker.Date = date;
        return null;
    }
}
