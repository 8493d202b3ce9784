// Stand-in for the phone: drives the app's pages from text commands (show, tap, type, set, go, back, answer, wait).
using System.Globalization;
using System.Reflection;
using System.Text;
using Microsoft.Maui.Controls;

namespace MyDIY.Host;

public sealed class Driver : IHostUi
{
    readonly Queue<string> _answers = new();
    readonly StringBuilder _out = new();

    public Driver()
    {
        Dispatcher.Main.Attach();
        Dispatcher.Main.UnhandledException = e => Print($"EXCEPTION {e.GetType().Name}: {e.Message}");
        HostUi.Current = this;
    }

    /// <summary>The alerts printed so far.</summary>
    public List<string> Alerts { get; } = new();

    public Page? CurrentPage => Shell.Current?.CurrentPage ?? Application.Current?.Windows.FirstOrDefault()?.Page;

    /// <summary>Starts the app as a phone does: MauiProgram, the Application, its window and the Shell's first item.</summary>
    public Driver Start(Func<Microsoft.Maui.Hosting.MauiApp> createMauiApp)
    {
        createMauiApp().CreateApplication().OpenWindow();
        Dispatcher.Main.Run(TimeSpan.Zero);
        return this;
    }

    /// <summary>Shows one page in a Shell of its own (for trying a page alone).</summary>
    public Driver Show(Page page)
    {
        var shell = new Shell();
        shell.Items.Add(new ShellContent { Route = "page", Content = page });
        shell.Items[0].Adopt(page);
        new Application().MainPage = shell;
        Dispatcher.Main.Run(TimeSpan.Zero);
        return this;
    }

    /// <summary>Runs one command line; returns what it printed.</summary>
    public string Run(string line)
    {
        _out.Clear();
        Print("> " + line);
        var parts = line.Trim().Split(' ', 2);
        var arg = parts.Length > 1 ? parts[1] : "";
        try
        {
            switch (parts[0])
            {
                case "show": ShowPage(); break;
                case "tap": Tap(arg); break;
                case "type": { var (name, text) = Two(arg); Find<InputView>(name).Text = text; break; }
                case "set": { var (name, value) = Two(arg); SetValue(Find<View>(name), value); break; }
                case "go": Shell.Current!.GoToAsync(arg).GetAwaiter().GetResult(); break;
                case "back": Shell.Current!.GoToAsync("..").GetAwaiter().GetResult(); break;
                case "answer": _answers.Enqueue(arg); break;
                case "wait": Dispatcher.Main.Run(TimeSpan.FromMilliseconds(int.Parse(arg, CultureInfo.InvariantCulture))); break;
                case "": break;
                default: Print("ERROR unknown command " + parts[0]); break;
            }
        }
        catch (Exception e) { Print($"ERROR {e.GetType().Name}: {e.Message}"); }
        Dispatcher.Main.Run(TimeSpan.Zero);
        return _out.ToString();
    }

    /// <summary>Runs several command lines; returns all they printed.</summary>
    public string RunAll(params string[] lines) => string.Concat(lines.Select(Run));

    void Print(string text) { _out.AppendLine(text); Output?.Invoke(text); }

    /// <summary>Where the host prints as it goes.</summary>
    public Action<string>? Output { get; set; }

    static (string, string) Two(string arg)
    {
        var p = arg.Split(' ', 2);
        return (p[0], p.Length > 1 ? p[1] : "");
    }

    // ── show ─────────────────────────────────────────────────────────────

    void ShowPage()
    {
        var page = CurrentPage ?? throw new InvalidOperationException("no page");
        Print("PAGE " + page.GetType().Name);
        var names = NamesOf(page);
        foreach (var child in page.LogicalChildren) ShowTree(child, names, "");
    }

    void ShowTree(Element e, Dictionary<object, string> names, string indent)
    {
        if (e is VisualElement { IsVisible: false }) return;
        var text = TextOf(e);
        if (text != null) Print($"{indent}{e.GetType().Name} {(names.TryGetValue(e, out var n) ? n : "-")} {text}");
        if (e is CollectionView cv)
        {
            foreach (var item in cv.ItemViews)
            {
                var itemNames = NamesOf(item);
                Print(indent + "  -");
                ShowTree(item, itemNames, indent + "    ");
            }
            if (cv.ItemViews.Count == 0 && cv.EmptyView is View empty) ShowTree(empty, names, indent + "  ");
            else if (cv.ItemViews.Count == 0 && cv.EmptyView is string s) Print($"{indent}  {s}");
            return;
        }
        foreach (var c in e.LogicalChildren) ShowTree(c, names, indent);
    }

    static string? TextOf(Element e) => e switch
    {
        Label l => l.Text ?? l.FormattedText?.ToString(),
        Button b => b.Text,
        InputView i => i.Text ?? "",
        Slider s => s.Value.ToString(CultureInfo.InvariantCulture),
        Switch s => s.IsToggled ? "on" : "off",
        CheckBox c => c.IsChecked ? "checked" : "unchecked",
        Picker p => p.SelectedItem?.ToString() ?? "",
        DatePicker d => d.Date?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? "",
        ProgressBar p => p.Progress.ToString("0.##", CultureInfo.InvariantCulture),
        _ => null
    };

    /// <summary>x:Names of a scope, then the page's fields that hold elements.</summary>
    static Dictionary<object, string> NamesOf(Element root)
    {
        var names = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
        for (var t = root.GetType(); t != null && t != typeof(Page) && t != typeof(View); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (typeof(Element).IsAssignableFrom(f.FieldType) && f.GetValue(root) is Element v) names.TryAdd(v, f.Name.TrimStart('_'));
        return names;
    }

    // ── finding ──────────────────────────────────────────────────────────

    IEnumerable<Element> Visible(Element e)
    {
        if (e is VisualElement { IsVisible: false }) yield break;
        yield return e;
        foreach (var c in e.LogicalChildren)
            foreach (var d in Visible(c)) yield return d;
    }

    /// <summary>By x:Name or page field (any depth, item views too), else the first visible element whose text contains it.
    /// "item>target" looks only in the CollectionView item that shows "item"; there "#n" is the n-th element.</summary>
    T Find<T>(string target) where T : Element
    {
        var page = CurrentPage ?? throw new InvalidOperationException("no page");
        Element root = page;
        if (target.IndexOf('>') is > 0 and var cut)
        {
            for (root = Find<Element>(target[..cut]); root.Parent is not CollectionView; root = root.Parent ?? throw new InvalidOperationException($"{target[..cut]} is in no list")) { }
            target = target[(cut + 1)..];
        }
        var all = Visible(root).OfType<T>().ToList();
        if (target.StartsWith('#')) return all[int.Parse(target[1..], CultureInfo.InvariantCulture) - 1];
        var fields = NamesOf(page);
        return all.FirstOrDefault(e => Named(e, target, page) || fields.TryGetValue(e, out var n) && n == target)
            ?? all.FirstOrDefault(e => TextOf(e)?.Contains(target, StringComparison.Ordinal) == true)
            ?? throw new InvalidOperationException($"no element {target}");
    }

    /// <summary>Whether the nearest name scope holding <paramref name="name"/> gives it to <paramref name="e"/>.</summary>
    static bool Named(Element e, string name, Page page)
    {
        for (Element? scope = e; scope != null; scope = scope.Parent)
        {
            if (scope.NameScope?.TryGetValue(name, out var v) == true) return ReferenceEquals(v, e);
            if (scope == page) break;
        }
        return false;
    }

    // ── tap and set ──────────────────────────────────────────────────────

    void Tap(string target)
    {
        for (Element? e = Find<Element>(target); e != null; e = e.Parent)
        {
            if (e is Button b) { b.SendClicked(); return; }
            if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() is { Count: > 0 } taps)
            {
                foreach (var t in taps) t.SendTapped(v);
                return;
            }
            if (e.Parent is CollectionView cv && cv.SelectionMode != SelectionMode.None) { cv.SelectedItem = e.BindingContext; return; }
            if (e is Page) break;
        }
        throw new InvalidOperationException($"nothing to tap at {target}");
    }

    static void SetValue(View view, string value)
    {
        var inv = CultureInfo.InvariantCulture;
        switch (view)
        {
            case Slider s: s.Value = double.Parse(value, inv); break;
            case DatePicker d: d.Date = DateTime.ParseExact(value, "yyyy-MM-dd", inv); break;
            case Picker p: p.SelectedIndex = int.Parse(value, inv); break;
            case CheckBox c: c.IsChecked = ParseBool(value); break;
            case Switch s: s.IsToggled = ParseBool(value); break;
            default: throw new InvalidOperationException($"{view.GetType().Name} takes no value");
        }
    }

    static bool ParseBool(string v) => v is "true" or "on" or "1" or "checked";

    // ── alerts ───────────────────────────────────────────────────────────

    string NextAnswer(string fallback) => _answers.Count > 0 ? _answers.Dequeue() : fallback;

    void Alert(string title, string message, string buttons, string answer)
    {
        var line = $"ALERT {title} | {message} | {buttons} -> {answer}";
        Alerts.Add(line);
        Print(line);
    }

    public Task<bool> AlertAsync(string title, string message, string? accept, string cancel)
    {
        var answer = NextAnswer(accept ?? cancel);
        Alert(title, message, accept == null ? cancel : $"{accept}/{cancel}", answer);
        return Task.FromResult(accept != null && answer == accept);
    }

    public Task<string?> ActionSheetAsync(string title, string? cancel, string? destruction, string[] buttons)
    {
        var all = buttons.Append(destruction).Append(cancel).Where(b => b != null).ToArray();
        var answer = NextAnswer(buttons.FirstOrDefault() ?? cancel ?? "");
        Alert(title, "", string.Join("/", all), answer);
        return Task.FromResult<string?>(answer);
    }

    public Task<string?> PromptAsync(string title, string message, string accept, string cancel, string? placeholder, string? initialValue)
    {
        var answer = NextAnswer(initialValue ?? "");
        Alert(title, message, $"{accept}/{cancel}", answer);
        return Task.FromResult<string?>(answer == cancel ? null : answer);
    }
}
