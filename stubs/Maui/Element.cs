// Stand-in for .NET MAUI: the element tree (Element, VisualElement, View), name scopes and gestures.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Microsoft.Maui.Controls.Shapes;

namespace Microsoft.Maui.Controls;

public interface IView { }
public interface IElement { }

public class Element : BindableObject, IElement
{
    Element? _parent;

    public Element? Parent
    {
        get => _parent;
        set
        {
            if (_parent == value) return;
            _parent = value;
            OnParentSet();
            if (!HasOwnContext) ContextChanged();
        }
    }

    protected virtual void OnParentSet() { }

    internal override object? InheritedContext() => _parent?.BindingContext;
    internal override IEnumerable<BindableObject> InheritingChildren() => LogicalChildren.Where(c => !c.HasOwnContext);

    /// <summary>The children this element holds (content, layout children, items' views).</summary>
    public virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

    internal Dictionary<string, object>? NameScope;

    public T FindByName<T>(string name) where T : class => (FindByName(name) as T)!;

    public object? FindByName(string name)
    {
        for (Element? e = this; e != null; e = e.Parent)
            if (e.NameScope != null && e.NameScope.TryGetValue(name, out var found)) return found;
        return null;
    }

    internal void Adopt(Element? child) { if (child != null) child.Parent = this; }
    internal void Release(Element? child) { if (child != null && child.Parent == this) child.Parent = null; }
}

/// <summary>A list whose items become children of an owner element.</summary>
public class ElementCollection<T> : ObservableCollection<T>
{
    readonly Element _owner;
    internal ElementCollection(Element owner) => _owner = owner;

    protected override void InsertItem(int index, T item) { base.InsertItem(index, item); _owner.Adopt(item as Element); }
    protected override void SetItem(int index, T item) { _owner.Release(this[index] as Element); base.SetItem(index, item); _owner.Adopt(item as Element); }
    protected override void RemoveItem(int index) { _owner.Release(this[index] as Element); base.RemoveItem(index); }
    protected override void ClearItems() { foreach (var i in this) _owner.Release(i as Element); base.ClearItems(); }
}

public partial class VisualElement : Element, IView
{
    public static readonly BindableProperty IsVisibleProperty = BindableProperty.Of(typeof(VisualElement), nameof(IsVisible), typeof(bool), true);
    public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Of(typeof(VisualElement), nameof(BackgroundColor), typeof(Color));
    public static readonly BindableProperty ShadowProperty = BindableProperty.Of(typeof(VisualElement), nameof(Shadow), typeof(Shadow));
    public static readonly BindableProperty BackgroundProperty = BindableProperty.Of(typeof(VisualElement), nameof(Background), typeof(Brush));
    public static readonly BindableProperty WidthRequestProperty = BindableProperty.Of(typeof(VisualElement), nameof(WidthRequest), typeof(double), -1.0);
    public static readonly BindableProperty HeightRequestProperty = BindableProperty.Of(typeof(VisualElement), nameof(HeightRequest), typeof(double), -1.0);

    ResourceDictionary? _resources;
    Style? _style;

    public bool IsVisible { get => Get(true); set => Set(value); }
    public bool IsEnabled { get => Get(true); set => Set(value); }
    public bool InputTransparent { get => Get(false); set => Set(value); }
    public double Opacity { get => Get(1.0); set => Set(value); }
    public Color BackgroundColor { get => Get<Color>(null!); set => Set(value); }
    public Brush Background { get => Get<Brush>(null!); set => Set(value); }
    public double WidthRequest { get => Get(-1.0); set => Set(value); }
    public double HeightRequest { get => Get(-1.0); set => Set(value); }
    public double MinimumHeightRequest { get => Get(-1.0); set => Set(value); }
    public double MaximumHeightRequest { get => Get(double.PositiveInfinity); set => Set(value); }
    public double Width => Get(-1.0);
    public double Height => Get(-1.0);
    public double Scale { get => Get(1.0); set => Set(value); }
    public double TranslationX { get => Get(0.0); set => Set(value); }
    public double TranslationY { get => Get(0.0); set => Set(value); }
    public Shadow Shadow { get => Get<Shadow>(null!); set => Set(value); }

    public ResourceDictionary Resources
    {
        get => _resources ??= new ResourceDictionary();
        set => _resources = value;
    }

    internal bool HasResources => _resources != null;

    public Style? Style
    {
        get => _style;
        set { _style = value; value?.ApplyTo(this); OnPropertyChanged(); }
    }

    public event EventHandler? SizeChanged;
}

public class View : VisualElement
{
    public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Of(typeof(View), nameof(HorizontalOptions), typeof(LayoutOptions), LayoutOptions.Fill);
    public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Of(typeof(View), nameof(VerticalOptions), typeof(LayoutOptions), LayoutOptions.Fill);
    public static readonly BindableProperty MarginProperty = BindableProperty.Of(typeof(View), nameof(Margin), typeof(Thickness));

    public View() { GestureRecognizers = new ElementCollection<IGestureRecognizer>(this); }

    public LayoutOptions HorizontalOptions { get => Get(LayoutOptions.Fill); set => Set(value); }
    public LayoutOptions VerticalOptions { get => Get(LayoutOptions.Fill); set => Set(value); }
    public Thickness Margin { get => Get(Thickness.Zero); set => Set(value); }
    public IList<IGestureRecognizer> GestureRecognizers { get; }

    public override IEnumerable<Element> LogicalChildren => GestureRecognizers.OfType<Element>();
}

public interface IGestureRecognizer { }

public class GestureRecognizer : Element, IGestureRecognizer { }

public class TappedEventArgs : EventArgs
{
    public TappedEventArgs(object? parameter) { Parameter = parameter; }
    public object? Parameter { get; }
}

public class TapGestureRecognizer : GestureRecognizer
{
    public static readonly BindableProperty CommandProperty = BindableProperty.Of(typeof(TapGestureRecognizer), nameof(Command), typeof(System.Windows.Input.ICommand));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Of(typeof(TapGestureRecognizer), nameof(CommandParameter), typeof(object));

    public int NumberOfTapsRequired { get => Get(1); set => Set(value); }
    public System.Windows.Input.ICommand Command { get => Get<System.Windows.Input.ICommand>(null!); set => Set(value); }
    public object CommandParameter { get => Get<object>(null!); set => Set(value); }
    public event EventHandler<TappedEventArgs>? Tapped;

    /// <summary>What a tap on the view does: the Tapped event, then the command.</summary>
    public void SendTapped(View sender)
    {
        Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
        if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
    }
}

public class PointerEventArgs : EventArgs { }

public class PointerGestureRecognizer : GestureRecognizer
{
    public event EventHandler<PointerEventArgs>? PointerEntered;
    public event EventHandler<PointerEventArgs>? PointerExited;
}
