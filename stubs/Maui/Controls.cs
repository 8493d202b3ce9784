// Stand-in for .NET MAUI: the controls the app uses, as plain objects with their properties and events.
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;

namespace Microsoft.Maui.Controls;

public class Label : View
{
    public static readonly BindableProperty TextProperty = BindableProperty.Of(typeof(Label), nameof(Text), typeof(string));
    public static readonly BindableProperty TextColorProperty = BindableProperty.Of(typeof(Label), nameof(TextColor), typeof(Color));
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Of(typeof(Label), nameof(FontSize), typeof(double));
    public static readonly BindableProperty FontAttributesProperty = BindableProperty.Of(typeof(Label), nameof(FontAttributes), typeof(FontAttributes));
    public static readonly BindableProperty CharacterSpacingProperty = BindableProperty.Of(typeof(Label), nameof(CharacterSpacing), typeof(double));

    public string Text { get => Get<string>(null!); set => Set(value); }
    public FormattedString FormattedText { get => Get<FormattedString>(null!); set => Set(value); }
    public Color TextColor { get => Get<Color>(null!); set => Set(value); }
    public double FontSize { get => Get(14.0); set => Set(value); }
    public FontAttributes FontAttributes { get => Get(FontAttributes.None); set => Set(value); }
    public string FontFamily { get => Get<string>(null!); set => Set(value); }
    public TextAlignment HorizontalTextAlignment { get => Get(TextAlignment.Start); set => Set(value); }
    public TextAlignment VerticalTextAlignment { get => Get(TextAlignment.Start); set => Set(value); }
    public LineBreakMode LineBreakMode { get => Get(LineBreakMode.WordWrap); set => Set(value); }
    public TextDecorations TextDecorations { get => Get(TextDecorations.None); set => Set(value); }
    public int MaxLines { get => Get(-1); set => Set(value); }
    public double CharacterSpacing { get => Get(0.0); set => Set(value); }
    public Thickness Padding { get => Get(Thickness.Zero); set => Set(value); }
}

public class FormattedString : Element
{
    public IList<Span> Spans { get; } = new List<Span>();
    public override string ToString() => string.Concat(Spans.Select(s => s.Text));
}

public class Span : Element
{
    public string Text { get => Get<string>(null!); set => Set(value); }
    public Color TextColor { get => Get<Color>(null!); set => Set(value); }
    public double FontSize { get => Get(14.0); set => Set(value); }
    public FontAttributes FontAttributes { get => Get(FontAttributes.None); set => Set(value); }
}

public class Button : View
{
    public static readonly BindableProperty TextProperty = BindableProperty.Of(typeof(Button), nameof(Text), typeof(string));
    public static readonly BindableProperty TextColorProperty = BindableProperty.Of(typeof(Button), nameof(TextColor), typeof(Color));
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Of(typeof(Button), nameof(FontSize), typeof(double), 14.0);
    public static readonly BindableProperty FontAttributesProperty = BindableProperty.Of(typeof(Button), nameof(FontAttributes), typeof(FontAttributes));
    public static readonly BindableProperty BorderColorProperty = BindableProperty.Of(typeof(Button), nameof(BorderColor), typeof(Color));
    public static readonly BindableProperty BorderWidthProperty = BindableProperty.Of(typeof(Button), nameof(BorderWidth), typeof(double));
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Of(typeof(Button), nameof(CornerRadius), typeof(int), -1);
    public static readonly BindableProperty PaddingProperty = BindableProperty.Of(typeof(Button), nameof(Padding), typeof(Thickness));

    public string Text { get => Get<string>(null!); set => Set(value); }
    public Color TextColor { get => Get<Color>(null!); set => Set(value); }
    public double FontSize { get => Get(14.0); set => Set(value); }
    public FontAttributes FontAttributes { get => Get(FontAttributes.None); set => Set(value); }
    public string FontFamily { get => Get<string>(null!); set => Set(value); }
    public Color BorderColor { get => Get<Color>(null!); set => Set(value); }
    public double BorderWidth { get => Get(0.0); set => Set(value); }
    public int CornerRadius { get => Get(-1); set => Set(value); }
    public Thickness Padding { get => Get(Thickness.Zero); set => Set(value); }
    public double CharacterSpacing { get => Get(0.0); set => Set(value); }
    public LineBreakMode LineBreakMode { get => Get(LineBreakMode.NoWrap); set => Set(value); }
    public ICommand Command { get => Get<ICommand>(null!); set => Set(value); }
    public object CommandParameter { get => Get<object>(null!); set => Set(value); }

    public event EventHandler? Clicked;
    public event EventHandler? Pressed;

    /// <summary>What a click does: Pressed, Released, Clicked, then the command.</summary>
    public void SendClicked()
    {
        if (!IsEnabled) return;
        Pressed?.Invoke(this, EventArgs.Empty);
        Clicked?.Invoke(this, EventArgs.Empty);
        if (Command?.CanExecute(CommandParameter) == true) Command.Execute(CommandParameter);
    }
}

public class TextChangedEventArgs : EventArgs
{
    public TextChangedEventArgs(string? oldTextValue, string? newTextValue) { OldTextValue = oldTextValue; NewTextValue = newTextValue; }
    public string? OldTextValue { get; }
    public string? NewTextValue { get; }
}

/// <summary>Entry, Editor and SearchBar: text typed by the user raises TextChanged.</summary>
public abstract class InputView : View
{
    public static readonly BindableProperty TextProperty = BindableProperty.Of(typeof(InputView), nameof(Text), typeof(string));
    public static readonly BindableProperty TextColorProperty = BindableProperty.Of(typeof(InputView), nameof(TextColor), typeof(Color));
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Of(typeof(InputView), nameof(FontSize), typeof(double));
    public static readonly BindableProperty FontAttributesProperty = BindableProperty.Of(typeof(InputView), nameof(FontAttributes), typeof(FontAttributes));
    public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Of(typeof(InputView), nameof(HorizontalTextAlignment), typeof(TextAlignment));
    public static readonly BindableProperty KeyboardProperty = BindableProperty.Of(typeof(InputView), nameof(Keyboard), typeof(Keyboard));

    public string Text
    {
        get => Get<string>(null!);
        set
        {
            var old = Text;
            if (Set(value)) TextChanged?.Invoke(this, new TextChangedEventArgs(old, value));
        }
    }

    public string Placeholder { get => Get<string>(null!); set => Set(value); }
    public Color PlaceholderColor { get => Get<Color>(null!); set => Set(value); }
    public Color TextColor { get => Get<Color>(null!); set => Set(value); }
    public double FontSize { get => Get(14.0); set => Set(value); }
    public FontAttributes FontAttributes { get => Get(FontAttributes.None); set => Set(value); }
    public string FontFamily { get => Get<string>(null!); set => Set(value); }
    public Keyboard Keyboard { get => Get(Keyboard.Default); set => Set(value); }
    public double CharacterSpacing { get => Get(0.0); set => Set(value); }
    public TextAlignment HorizontalTextAlignment { get => Get(TextAlignment.Start); set => Set(value); }
    public TextAlignment VerticalTextAlignment { get => Get(TextAlignment.Center); set => Set(value); }

    public event EventHandler<TextChangedEventArgs>? TextChanged;
}

public class Entry : InputView { }

public enum EditorAutoSizeOption { Disabled, TextChanges }

public class Editor : InputView
{
    public EditorAutoSizeOption AutoSize { get => Get(EditorAutoSizeOption.Disabled); set => Set(value); }
}

public class SearchBar : InputView
{
    public Color CancelButtonColor { get => Get<Color>(null!); set => Set(value); }
}

public class ValueChangedEventArgs : EventArgs
{
    public ValueChangedEventArgs(double oldValue, double newValue) { OldValue = oldValue; NewValue = newValue; }
    public double OldValue { get; }
    public double NewValue { get; }
}

public class Slider : View
{
    public static readonly BindableProperty ValueProperty = BindableProperty.Of(typeof(Slider), nameof(Value), typeof(double));

    public Slider() { }
    public Slider(double min, double max, double val) { Maximum = max; Minimum = min; Value = val; }

    public double Minimum { get => Get(0.0); set => Set(value); }
    public double Maximum { get => Get(1.0); set => Set(value); }
    public double Value
    {
        get => Get(0.0);
        set
        {
            var old = Value;
            var v = Math.Clamp(value, Minimum, Math.Max(Minimum, Maximum));
            if (Set(v)) ValueChanged?.Invoke(this, new ValueChangedEventArgs(old, v));
        }
    }
    public Color MinimumTrackColor { get => Get<Color>(null!); set => Set(value); }
    public Color MaximumTrackColor { get => Get<Color>(null!); set => Set(value); }
    public Color ThumbColor { get => Get<Color>(null!); set => Set(value); }

    public event EventHandler<ValueChangedEventArgs>? ValueChanged;
}

public class ToggledEventArgs : EventArgs
{
    public ToggledEventArgs(bool value) { Value = value; }
    public bool Value { get; }
}

public class Switch : View
{
    public bool IsToggled { get => Get(false); set { if (Set(value)) Toggled?.Invoke(this, new ToggledEventArgs(value)); } }
    public Color ThumbColor { get => Get<Color>(null!); set => Set(value); }
    public event EventHandler<ToggledEventArgs>? Toggled;
}

public class CheckedChangedEventArgs : EventArgs
{
    public CheckedChangedEventArgs(bool value) { Value = value; }
    public bool Value { get; }
}

public class CheckBox : View
{
    public bool IsChecked { get => Get(false); set { if (Set(value)) CheckedChanged?.Invoke(this, new CheckedChangedEventArgs(value)); } }
    public Color Color { get => Get<Color>(null!); set => Set(value); }
    public event EventHandler<CheckedChangedEventArgs>? CheckedChanged;
}

public class Picker : View
{
    public string Title { get => Get<string>(null!); set => Set(value); }
    public IList<string> Items { get; } = new List<string>();
    public IList ItemsSource { get => Get<IList>(null!); set => Set(value); }
    public Color TextColor { get => Get<Color>(null!); set => Set(value); }
    public double FontSize { get => Get(14.0); set => Set(value); }
    public int SelectedIndex
    {
        get => Get(-1);
        set { if (Set(value)) { OnPropertyChanged(nameof(SelectedItem)); SelectedIndexChanged?.Invoke(this, EventArgs.Empty); } }
    }
    public object? SelectedItem
    {
        get
        {
            var list = ItemsSource ?? (IList)Items;
            return SelectedIndex >= 0 && SelectedIndex < list.Count ? list[SelectedIndex] : null;
        }
        set => SelectedIndex = (ItemsSource ?? (IList)Items).IndexOf(value);
    }
    public event EventHandler? SelectedIndexChanged;
}

/// <summary>MAUI 10 shape: Date is a DateTime?.</summary>
public class DateChangedEventArgs : EventArgs
{
    public DateChangedEventArgs(DateTime? oldDate, DateTime? newDate) { OldDate = oldDate; NewDate = newDate; }
    public DateTime? OldDate { get; }
    public DateTime? NewDate { get; }
}

public class DatePicker : View
{
    public DateTime? Date
    {
        get => Get<DateTime?>(DateTime.Today);
        set { var old = Date; if (Set(value)) DateSelected?.Invoke(this, new DateChangedEventArgs(old, value)); }
    }
    public string Format { get => Get("d"); set => Set(value); }
    public Color TextColor { get => Get<Color>(null!); set => Set(value); }
    public double FontSize { get => Get(14.0); set => Set(value); }
    public event EventHandler<DateChangedEventArgs>? DateSelected;
}

public class ActivityIndicator : View
{
    public bool IsRunning { get => Get(false); set => Set(value); }
    public Color Color { get => Get<Color>(null!); set => Set(value); }
}

public class ProgressBar : View
{
    public double Progress { get => Get(0.0); set => Set(value); }
    public Color ProgressColor { get => Get<Color>(null!); set => Set(value); }
}

public class BoxView : View
{
    public Color Color { get => Get<Color>(null!); set => Set(value); }
    public CornerRadius CornerRadius { get => Get(new CornerRadius(0)); set => Set(value); }
}

public class Image : View
{
    public ImageSource Source { get => Get<ImageSource>(null!); set => Set(value); }
}

public class ImageSource
{
    public string? File { get; init; }
    public static ImageSource FromFile(string file) => new() { File = file };
    public static implicit operator ImageSource(string file) => FromFile(file);
}

/// <summary>Makes views from a type or a function; an item's view gets the item as BindingContext.</summary>
public class DataTemplate : ElementTemplate
{
    public DataTemplate() { }
    public DataTemplate(Type type) : base(type) { }
    public DataTemplate(Func<object> loadTemplate) : base(loadTemplate) { }
}

public class ElementTemplate
{
    readonly Func<object>? _load;
    public ElementTemplate() { }
    public ElementTemplate(Type type) { Type = type; }
    public ElementTemplate(Func<object> loadTemplate) { _load = loadTemplate; }

    public Type? Type { get; }
    /// <summary>The XAML loader fills this with the template's content builder.</summary>
    internal Func<object>? XamlContent;

    public object CreateContent() =>
        _load?.Invoke() ?? XamlContent?.Invoke()
        ?? (Type != null ? Application.CreateWithServices(Type) : throw new InvalidOperationException("Empty template"));
}

public abstract class ItemsLayout : BindableObject, IItemsLayout { }

public class LinearItemsLayout : ItemsLayout
{
    public LinearItemsLayout(ItemsLayoutOrientation orientation) { Orientation = orientation; }
    public ItemsLayoutOrientation Orientation { get; }
    public static LinearItemsLayout Vertical => new(ItemsLayoutOrientation.Vertical);
    public static LinearItemsLayout Horizontal => new(ItemsLayoutOrientation.Horizontal);
}

public class GridItemsLayout : ItemsLayout
{
    public GridItemsLayout(ItemsLayoutOrientation orientation) { Orientation = orientation; }
    public GridItemsLayout(int span, ItemsLayoutOrientation orientation) { Span = span; Orientation = orientation; }
    public ItemsLayoutOrientation Orientation { get; }
    public int Span { get => Get(1); set => Set(value); }
    public double VerticalItemSpacing { get => Get(0.0); set => Set(value); }
    public double HorizontalItemSpacing { get => Get(0.0); set => Set(value); }
}

public class SelectionChangedEventArgs : EventArgs
{
    public SelectionChangedEventArgs(IReadOnlyList<object> previous, IReadOnlyList<object> current) { PreviousSelection = previous; CurrentSelection = current; }
    public IReadOnlyList<object> PreviousSelection { get; }
    public IReadOnlyList<object> CurrentSelection { get; }
}

public class ItemsView : View
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Of(typeof(ItemsView), "ItemsSource", typeof(IEnumerable));
}

/// <summary>Shows each item through its template; the item views are kept as children and rebuilt when the source changes.</summary>
public class CollectionView : ItemsView
{
    readonly List<View> _itemViews = new();
    INotifyCollectionChanged? _watched;

    public IEnumerable ItemsSource
    {
        get => Get<IEnumerable>(null!);
        set
        {
            if (_watched != null) _watched.CollectionChanged -= OnItemsChanged;
            Set(value);
            _watched = value as INotifyCollectionChanged;
            if (_watched != null) _watched.CollectionChanged += OnItemsChanged;
            Rebuild();
        }
    }

    public DataTemplate ItemTemplate { get => Get<DataTemplate>(null!); set { Set(value); Rebuild(); } }
    public object EmptyView { get => Get<object>(null!); set { Release(EmptyView as Element); Set(value); Adopt(value as Element); } }
    public IItemsLayout ItemsLayout { get => Get<IItemsLayout>(null!); set => Set(value); }
    public SelectionMode SelectionMode { get => Get(SelectionMode.None); set => Set(value); }
    public object? Header { get => Get<object?>(null); set => Set(value); }
    public object? Footer { get => Get<object?>(null); set => Set(value); }
    public object? SelectedItem
    {
        get => Get<object?>(null);
        set
        {
            var old = SelectedItem;
            if (Set(value))
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(
                    old == null ? Array.Empty<object>() : new[] { old }, value == null ? Array.Empty<object>() : new[] { value }));
        }
    }

    public event EventHandler<SelectionChangedEventArgs>? SelectionChanged;

    /// <summary>One view per item, in order.</summary>
    public IReadOnlyList<View> ItemViews => _itemViews;

    /// <summary>The item views, or the empty view when there is no item.</summary>
    public override IEnumerable<Element> LogicalChildren =>
        (_itemViews.Count == 0 && EmptyView is View empty ? new Element[] { empty } : (IEnumerable<Element>)_itemViews).Concat(base.LogicalChildren);

    void OnItemsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // An item added at the end only adds its own view
        if (e.Action == NotifyCollectionChangedAction.Add && e.NewStartingIndex == _itemViews.Count)
            foreach (var item in e.NewItems!) AddView(item);
        else Rebuild();
    }

    void Rebuild()
    {
        foreach (var v in _itemViews) Release(v);
        _itemViews.Clear();
        if (ItemsSource == null) return;
        foreach (var item in ItemsSource.Cast<object>().ToList()) AddView(item);
    }

    void AddView(object? item)
    {
        var view = ItemTemplate?.CreateContent() as View ?? new Label { Text = item?.ToString() };
        view.BindingContext = item;
        _itemViews.Add(view);
        Adopt(view);
    }
}

public interface IItemsLayout { }

public class Command : ICommand
{
    readonly Action<object?> _execute;
    readonly Func<object?, bool>? _canExecute;
    public Command(Action execute) : this(_ => execute()) { }
    public Command(Action<object?> execute, Func<object?, bool>? canExecute = null) { _execute = execute; _canExecute = canExecute; }
    public Command(Action execute, Func<bool> canExecute) : this(_ => execute(), _ => canExecute()) { }
    public event EventHandler? CanExecuteChanged;
    public bool CanExecute(object? parameter) => _canExecute?.Invoke(parameter) ?? true;
    public void Execute(object? parameter) => _execute(parameter);
}
