// Stand-in for .NET MAUI: pages, Shell navigation, Window and Application (no platform behind them).
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Maui.Controls;

public class Page : VisualElement
{
    public string Title { get => Get<string>(null!); set => Set(value); }
    public Thickness Padding { get => Get(Thickness.Zero); set => Set(value); }
    public bool IsBusy { get => Get(false); set => Set(value); }

    public INavigation Navigation => Shell.Current != null ? Shell.Current.NavigationProxy : NavigationProxy.None;

    protected virtual void OnAppearing() { }
    protected virtual void OnDisappearing() { }
    protected virtual void OnNavigatedTo(NavigatedToEventArgs args) { }

    internal void SendAppearing() => OnAppearing();
    internal void SendDisappearing() => OnDisappearing();
    internal void SendNavigatedTo() => OnNavigatedTo(new NavigatedToEventArgs());

    public Task DisplayAlert(string title, string message, string cancel) => DisplayAlertAsync(title, message, cancel);
    public Task<bool> DisplayAlert(string title, string message, string accept, string cancel) => DisplayAlertAsync(title, message, accept, cancel);
    public Task DisplayAlertAsync(string title, string message, string cancel) => HostUi.Current.AlertAsync(title, message, null, cancel);
    public Task<bool> DisplayAlertAsync(string title, string message, string accept, string cancel) => HostUi.Current.AlertAsync(title, message, accept, cancel);
    public Task<string?> DisplayActionSheet(string title, string? cancel, string? destruction, params string[] buttons)
        => HostUi.Current.ActionSheetAsync(title, cancel, destruction, buttons);
    public Task<string?> DisplayActionSheetAsync(string title, string? cancel, string? destruction, params string[] buttons)
        => HostUi.Current.ActionSheetAsync(title, cancel, destruction, buttons);
    public Task<string?> DisplayPromptAsync(string title, string message, string accept = "OK", string cancel = "Cancel",
        string? placeholder = null, int maxLength = -1, Keyboard? keyboard = null, string initialValue = "")
        => HostUi.Current.PromptAsync(title, message, accept, cancel, placeholder, initialValue);
}

public class NavigatedToEventArgs : EventArgs { }

public class ContentPage : Page
{
    public View Content
    {
        get => Get<View>(null!);
        set { Release(Content); if (Set(value)) Adopt(value); }
    }

    public override IEnumerable<Element> LogicalChildren =>
        Content != null ? new Element[] { Content } : Array.Empty<Element>();
}

public class NavigationPage : Page
{
    public NavigationPage() { }
    public NavigationPage(Page root) { CurrentPage = root; Adopt(root); }
    public Page? CurrentPage { get; private set; }
    public override IEnumerable<Element> LogicalChildren => CurrentPage != null ? new Element[] { CurrentPage } : Array.Empty<Element>();
}

public interface INavigation
{
    Task<Page?> PopAsync();
    IReadOnlyList<Page> NavigationStack { get; }
}

internal class NavigationProxy : INavigation
{
    public static readonly NavigationProxy None = new(null);
    readonly Shell? _shell;
    public NavigationProxy(Shell? shell) => _shell = shell;
    public async Task<Page?> PopAsync() => _shell == null ? null : await _shell.PopAsync();
    public IReadOnlyList<Page> NavigationStack => _shell?.Stack ?? Array.Empty<Page>();
}

/// <summary>Maps a query key to a property of the page it is given to.</summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class QueryPropertyAttribute : Attribute
{
    public QueryPropertyAttribute(string name, string queryId) { Name = name; QueryId = queryId; }
    public string Name { get; }
    public string QueryId { get; }
}

public static class Routing
{
    internal static readonly Dictionary<string, Type> Routes = new(StringComparer.Ordinal);
    public static void RegisterRoute(string route, Type type) => Routes[route] = type;
}

public enum FlyoutBehavior { Disabled, Flyout, Locked }

public class BaseShellItem : Element
{
    public string Route { get => Get<string>(null!); set => Set(value); }
    public string Title { get => Get<string>(null!); set => Set(value); }
}

public class ShellContent : BaseShellItem
{
    public DataTemplate ContentTemplate { get => Get<DataTemplate>(null!); set => Set(value); }
    public Page? Content { get; set; }
}

/// <summary>Shell: top-level ShellContents reached by "//route", a stack of pushed pages reached by relative routes.</summary>
public class Shell : Page
{
    public static readonly BindableProperty NavBarIsVisibleProperty = BindableProperty.Attached(typeof(Shell), "NavBarIsVisible", typeof(bool), true);
    public static readonly BindableProperty FlyoutBehaviorProperty = BindableProperty.Attached(typeof(Shell), "FlyoutBehavior", typeof(FlyoutBehavior), FlyoutBehavior.Flyout);

    readonly List<Page> _stack = new();
    ShellContent? _currentItem;
    internal readonly NavigationProxy NavigationProxy;

    public Shell()
    {
        Items = new ElementCollection<ShellContent>(this);
        NavigationProxy = new NavigationProxy(this);
    }

    public static Shell? Current => Application.Current?.Windows.FirstOrDefault()?.Page as Shell;

    public IList<ShellContent> Items { get; }
    public Page? CurrentPage => _stack.Count > 0 ? _stack[^1] : _currentItem?.Content;
    internal IReadOnlyList<Page> Stack => (_currentItem?.Content is Page root ? new[] { root } : Array.Empty<Page>()).Concat(_stack).ToList();

    public static void SetNavBarIsVisible(BindableObject obj, bool value) => obj.SetValue(NavBarIsVisibleProperty, value);

    public override IEnumerable<Element> LogicalChildren => Items.Cast<Element>().Concat(_stack);

    static string? RouteOf(Page p) => Routing.Routes.FirstOrDefault(r => r.Value == p.GetType()).Key;

    /// <summary>Shows the first item, as a phone does when the window opens.</summary>
    internal void Start()
    {
        if (_currentItem == null && Items.Count > 0) ShowItem(Items[0], new Dictionary<string, string>());
    }

    public Task GoToAsync(string state) => GoToAsync(state, true);
    public Task GoToAsync(string state, bool animate) => GoToAsync(state, animate, new Dictionary<string, object>());
    public Task GoToAsync(string state, IDictionary<string, object> parameters) => GoToAsync(state, true, parameters);

    public Task GoToAsync(string state, bool animate, IDictionary<string, object> parameters)
    {
        var (path, query) = Split(state);
        foreach (var kv in parameters) query[kv.Key] = kv.Value?.ToString() ?? "";

        if (path.StartsWith("//"))
        {
            var parts = path[2..].Split('/', StringSplitOptions.RemoveEmptyEntries);
            var item = Items.FirstOrDefault(i => i.Route == parts.FirstOrDefault())
                ?? throw new ArgumentException($"unable to figure out route for: {state}", nameof(state));
            var pages = parts.Skip(1).Select(Create).ToList();
            PopAll();
            ShowItem(item, parts.Length == 1 ? query : new Dictionary<string, string>());
            foreach (var p in pages) Push(p, p == pages[^1] ? query : new Dictionary<string, string>());
            return Task.CompletedTask;
        }

        var segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        var newPages = new List<Page>();
        int pops = 0;
        foreach (var seg in segments)
        {
            if (seg == "..") { if (newPages.Count > 0) newPages.RemoveAt(newPages.Count - 1); else pops++; }
            else newPages.Add(Create(seg));
        }
        for (int i = 0; i < pops; i++) Pop(newPages.Count == 0 && i == pops - 1 ? query : null);
        for (int i = 0; i < newPages.Count; i++) Push(newPages[i], i == newPages.Count - 1 ? query : new Dictionary<string, string>());
        return Task.CompletedTask;
    }

    static (string, Dictionary<string, string>) Split(string state)
    {
        var q = new Dictionary<string, string>();
        var i = state.IndexOf('?');
        if (i < 0) return (state, q);
        foreach (var pair in state[(i + 1)..].Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            var kv = pair.Split('=', 2);
            q[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
        }
        return (state[..i], q);
    }

    static Page Create(string route)
    {
        if (!Routing.Routes.TryGetValue(route, out var type))
            throw new ArgumentException($"unable to figure out route for: {route}", nameof(route));
        return (Page)Application.CreateWithServices(type);
    }

    void ShowItem(ShellContent item, Dictionary<string, string> query)
    {
        CurrentPage?.SendDisappearing();
        _currentItem = item;
        if (item.Content == null)
        {
            item.Content = item.ContentTemplate != null ? (Page)item.ContentTemplate.CreateContent() : throw new InvalidOperationException("ShellContent without page");
            item.Adopt(item.Content);
        }
        ApplyQuery(item.Content, query);
        item.Content.SendNavigatedTo();
        item.Content.SendAppearing();
    }

    void Push(Page page, Dictionary<string, string> query)
    {
        var previous = CurrentPage;
        ApplyQuery(page, query);
        _stack.Add(page);
        Adopt(page);
        previous?.SendDisappearing();
        page.SendNavigatedTo();
        page.SendAppearing();
    }

    /// <summary>Takes the top pushed page off the stack; null when nothing is pushed.</summary>
    Page? RemoveTop()
    {
        if (_stack.Count == 0) return null;
        var page = _stack[^1];
        _stack.RemoveAt(_stack.Count - 1);
        page.SendDisappearing();
        Release(page);
        return page;
    }

    Page? Pop(Dictionary<string, string>? query)
    {
        var page = RemoveTop();
        if (page != null && CurrentPage is Page now)
        {
            if (query != null) ApplyQuery(now, query);
            now.SendNavigatedTo();
            now.SendAppearing();
        }
        return page;
    }

    void PopAll() { while (RemoveTop() != null) { } }

    internal Task<Page?> PopAsync() => Task.FromResult(Pop(null));

    static void ApplyQuery(Page page, Dictionary<string, string> query)
    {
        if (query.Count == 0) return;
        foreach (var attr in page.GetType().GetCustomAttributes<QueryPropertyAttribute>(true))
        {
            if (!query.TryGetValue(attr.QueryId, out var value)) continue;
            var prop = page.GetType().GetProperty(attr.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                ?? throw new InvalidOperationException($"{page.GetType().Name} has no property {attr.Name}");
            prop.SetValue(page, BindableObject.Convert(value, prop.PropertyType));
        }
    }
}

public interface IActivationState { }

public class Window : Element
{
    public Window() { }
    public Window(Page page) { Page = page; }

    public Page? Page
    {
        get => Get<Page?>(null);
        set { Release(Page); if (Set(value)) Adopt(value); }
    }

    public string Title { get => Get<string>(null!); set => Set(value); }
    public override IEnumerable<Element> LogicalChildren => Page != null ? new Element[] { Page } : Array.Empty<Element>();
}

public class Application : Element
{
    readonly List<Window> _windows = new();
    ResourceDictionary? _resources;

    public Application() { Current = this; }

    public static Application? Current { get; set; }

    /// <summary>The app's services, given by MauiApp when it is built.</summary>
    public static IServiceProvider? Services { get; internal set; }

    public IReadOnlyList<Window> Windows => _windows;

    public Page? MainPage
    {
        get => _windows.FirstOrDefault()?.Page;
        set { if (_windows.Count == 0) Show(new Window(value!)); else _windows[0].Page = value; }
    }

    public ResourceDictionary Resources
    {
        get => _resources ??= new ResourceDictionary();
        set => _resources = value;
    }


    protected virtual Window CreateWindow(IActivationState? activationState) => new(MainPage!);

    /// <summary>What the platform does at start: asks the app for its window and shows the first page.</summary>
    public Window OpenWindow(IActivationState? activationState = null) => Show(CreateWindow(activationState));

    Window Show(Window window)
    {
        _windows.Add(window);
        Adopt(window);
        if (window.Page is Shell shell) shell.Start();
        else window.Page?.SendAppearing();
        return window;
    }

    public override IEnumerable<Element> LogicalChildren => _windows;

    /// <summary>Creates a page or view through the app's services, as MAUI does for Shell routes.</summary>
    internal static object CreateWithServices(Type type)
        => Services != null ? ActivatorUtilities.CreateInstance(Services, type) : Activator.CreateInstance(type)!;
}

