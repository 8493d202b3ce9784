// Stand-in for .NET MAUI: bindable objects, bindable properties and bindings (no rendering).
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Microsoft.Maui.Controls;

public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);

public sealed class BindableProperty
{
    public string PropertyName { get; }
    public Type ReturnType { get; }
    public Type DeclaringType { get; }
    public object? DefaultValue { get; }
    public BindingMode DefaultBindingMode { get; }
    internal BindingPropertyChangedDelegate? Changed;
    internal bool IsAttached;

    BindableProperty(string name, Type type, Type declaring, object? def, BindingMode mode, BindingPropertyChangedDelegate? changed, bool attached)
    {
        PropertyName = name; ReturnType = type; DeclaringType = declaring; DefaultValue = def;
        DefaultBindingMode = mode; Changed = changed; IsAttached = attached;
    }

    /// <summary>Key under which the value is kept: "Grid.Row" for an attached property, else the name.</summary>
    internal string Key => IsAttached ? DeclaringType.Name + "." + PropertyName : PropertyName;

    public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object? defaultValue = null,
        BindingMode defaultBindingMode = BindingMode.OneWay, object? validateValue = null, BindingPropertyChangedDelegate? propertyChanged = null)
        => new(propertyName, returnType, declaringType, defaultValue ?? DefaultOf(returnType), defaultBindingMode, propertyChanged, false);

    internal static BindableProperty Of(Type declaring, string name, Type type, object? def = null)
        => new(name, type, declaring, def ?? DefaultOf(type), BindingMode.OneWay, null, false);

    internal static BindableProperty Attached(Type declaring, string name, Type type, object? def = null)
        => new(name, type, declaring, def ?? DefaultOf(type), BindingMode.OneWay, null, true);

    static object? DefaultOf(Type t) => t.IsValueType && Nullable.GetUnderlyingType(t) == null ? Activator.CreateInstance(t) : null;
}

public abstract class BindableObject : INotifyPropertyChanged
{
    readonly Dictionary<string, object?> _values = new();
    readonly Dictionary<string, BindingBase> _bindings = new();
    object? _bindingContext;
    bool _contextSet;

    public event PropertyChangedEventHandler? PropertyChanged;

    public object? BindingContext
    {
        get => _contextSet ? _bindingContext : InheritedContext();
        set { _bindingContext = value; _contextSet = true; ContextChanged(); }
    }

    internal virtual object? InheritedContext() => null;

    internal void ContextChanged()
    {
        foreach (var b in _bindings.Values.ToList()) b.Apply(this);
        OnPropertyChanged(nameof(BindingContext));
        foreach (var child in InheritingChildren()) child.ContextChanged();
    }

    internal virtual IEnumerable<BindableObject> InheritingChildren() => Enumerable.Empty<BindableObject>();
    internal bool HasOwnContext => _contextSet;

    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    /// <summary>Value of a stand-in property, kept under its name.</summary>
    protected T Get<T>(T fallback = default!, [CallerMemberName] string name = "")
        => _values.TryGetValue(name, out var v) ? (T)v! : fallback;

    protected bool Set<T>(T value, [CallerMemberName] string name = "")
    {
        var had = _values.TryGetValue(name, out var old);
        if (had && Equals(old, value)) return false;
        _values[name] = value;
        OnPropertyChanged(name);
        PushBack(name, value);
        return true;
    }

    public object? GetValue(BindableProperty property)
        => _values.TryGetValue(property.Key, out var v) ? v : property.DefaultValue;

    public void SetValue(BindableProperty property, object? value)
    {
        var clr = property.IsAttached ? null : GetType().GetProperty(property.PropertyName, BindingFlags.Public | BindingFlags.Instance);
        if (clr != null && clr.CanWrite && clr.DeclaringType!.Assembly == typeof(BindableObject).Assembly)
        {
            clr.SetValue(this, Convert(value, clr.PropertyType));
            return;
        }
        var old = GetValue(property);
        value = Convert(value, property.ReturnType);
        if (_values.ContainsKey(property.Key) && Equals(old, value)) return;
        _values[property.Key] = value;
        OnPropertyChanged(property.Key);
        property.Changed?.Invoke(this, old!, value!);
        PushBack(property.Key, value);
    }

    public void SetBinding(BindableProperty targetProperty, BindingBase binding) => SetBinding(targetProperty.Key, binding);

    internal void SetBinding(string targetProperty, BindingBase binding)
    {
        binding.TargetProperty = targetProperty;
        _bindings[targetProperty] = binding;
        binding.Apply(this);
    }

    void PushBack(string name, object? value)
    {
        if (_bindings.TryGetValue(name, out var b) && !b.Applying) b.WriteBack(this, value);
    }

    /// <summary>Sets a property by name: the public CLR property if there is one, else the stored value.</summary>
    internal void SetNamed(string name, object? value)
    {
        var p = GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
        if (p != null && p.CanWrite) p.SetValue(this, Convert(value, p.PropertyType));
        else if (name.Contains('.'))
        {
            _values[name] = value;
            OnPropertyChanged(name);
        }
        else throw new InvalidOperationException($"{GetType().Name} has no property {name}");
    }

    internal object? GetNamed(string name)
    {
        var p = GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
        if (p != null) return p.GetValue(this);
        return _values.TryGetValue(name, out var v) ? v : null;
    }

    internal static object? Convert(object? value, Type type)
    {
        if (value == null) return null;
        if (type.IsInstanceOfType(value)) return value;
        var under = Nullable.GetUnderlyingType(type) ?? type;
        if (under == typeof(string)) return System.Convert.ToString(value, CultureInfo.CurrentCulture);
        if (value is string s) return Xaml.XamlConvert.FromString(s, under);
        if (under.IsEnum) return Enum.ToObject(under, value);
        if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(under)) return System.Convert.ChangeType(value, under, CultureInfo.CurrentCulture);
        if (under == typeof(Brush) && value is Color c) return new SolidColorBrush(c);
        return value;
    }
}

public interface IValueConverter
{
    object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture);
    object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture);
}

public interface IMultiValueConverter
{
    object? Convert(object[] values, Type targetType, object? parameter, CultureInfo culture);
    object[]? ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture);
}

public abstract class BindingBase
{
    public BindingMode Mode { get; set; }
    public string? StringFormat { get; set; }
    internal string TargetProperty = "";
    internal bool Applying;

    internal abstract object? Evaluate(BindableObject target, Action changed);
    internal virtual void WriteBack(BindableObject target, object? value) { }

    readonly List<(INotifyPropertyChanged, PropertyChangedEventHandler)> _subs = new();

    internal void Apply(BindableObject target)
    {
        foreach (var (src, h) in _subs) src.PropertyChanged -= h;
        _subs.Clear();
        object? value;
        try { value = Evaluate(target, () => Apply(target)); }
        catch { value = null; }
        if (StringFormat != null && value != null && this is not MultiBinding) value = string.Format(CultureInfo.CurrentCulture, StringFormat, value);
        Applying = true;
        try { target.SetNamed(TargetProperty, value); }
        catch (Exception) when (value == null) { }
        finally { Applying = false; }
    }

    internal void Watch(object? source, string member, Action changed)
    {
        if (source is not INotifyPropertyChanged npc) return;
        PropertyChangedEventHandler h = (_, e) =>
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == member) changed();
        };
        npc.PropertyChanged += h;
        _subs.Add((npc, h));
    }

    /// <summary>Reads a dotted path ("A.B", "." or "") from a source, watching each step.</summary>
    internal object? ReadPath(object? source, string? path, Action changed)
    {
        if (string.IsNullOrWhiteSpace(path) || path.Trim() == ".") return source;
        foreach (var part in path.Split('.'))
        {
            if (source == null) return null;
            var name = part.Trim();
            Watch(source, name, changed);
            var idx = name.IndexOf('[');
            if (idx >= 0)
            {
                var key = name[(idx + 1)..^1];
                if (idx > 0) source = Member(source, name[..idx]);
                source = source switch
                {
                    IDictionary d => d[key],
                    IList l => l[int.Parse(key, CultureInfo.InvariantCulture)],
                    _ => null
                };
            }
            else source = Member(source, name);
        }
        return source;
    }

    internal static object? Member(object source, string name)
    {
        if (source is BindableObject bo) return bo.GetNamed(name);
        var p = source.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
        if (p != null) return p.GetValue(source);
        var f = source.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
        return f?.GetValue(source);
    }
}

public class Binding : BindingBase
{
    public Binding() { }
    public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter? converter = null,
        object? converterParameter = null, string? stringFormat = null, object? source = null)
    {
        Path = path; Mode = mode; Converter = converter; ConverterParameter = converterParameter;
        StringFormat = stringFormat; Source = source;
    }

    public string? Path { get; set; }
    public IValueConverter? Converter { get; set; }
    public object? ConverterParameter { get; set; }
    public object? Source { get; set; }

    object? SourceFor(BindableObject target) => Source ?? target.BindingContext;

    internal override object? Evaluate(BindableObject target, Action changed)
    {
        var v = ReadPath(SourceFor(target), Path, changed);
        if (Converter != null) v = Converter.Convert(v, typeof(object), ConverterParameter, CultureInfo.CurrentCulture);
        return v;
    }

    internal override void WriteBack(BindableObject target, object? value)
    {
        var mode = Mode == BindingMode.Default ? DefaultMode(target) : Mode;
        if (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource) return;
        if (string.IsNullOrWhiteSpace(Path) || Path == ".") return;
        var src = SourceFor(target);
        var parts = Path.Split('.');
        for (int i = 0; i < parts.Length - 1 && src != null; i++) src = Member(src, parts[i]);
        if (src == null) return;
        if (Converter != null) value = Converter.ConvertBack(value, typeof(object), ConverterParameter, CultureInfo.CurrentCulture);
        var last = parts[^1];
        if (src is BindableObject bo) { bo.SetNamed(last, value); return; }
        var p = src.GetType().GetProperty(last);
        if (p != null && p.CanWrite)
        {
            try { p.SetValue(src, BindableObject.Convert(value, p.PropertyType)); } catch (FormatException) { }
        }
    }

    BindingMode DefaultMode(BindableObject target) => (target, TargetProperty) switch
    {
        (InputView, "Text") or (Slider, "Value") or (Switch, "IsToggled") or (CheckBox, "IsChecked")
            or (Picker, "SelectedIndex") or (Picker, "SelectedItem") or (DatePicker, "Date") => BindingMode.TwoWay,
        _ => BindingMode.OneWay
    };
}

public class MultiBinding : BindingBase
{
    public IList<BindingBase> Bindings { get; } = new List<BindingBase>();
    public IMultiValueConverter? Converter { get; set; }
    public object? ConverterParameter { get; set; }

    internal override object? Evaluate(BindableObject target, Action changed)
    {
        var values = Bindings.Select(b => b.Evaluate(target, changed)).ToArray();
        if (Converter != null) return Converter.Convert(values!, typeof(object), ConverterParameter, CultureInfo.CurrentCulture);
        return StringFormat != null ? string.Format(CultureInfo.CurrentCulture, StringFormat, values) : values.FirstOrDefault();
    }
}

public static class BindableObjectExtensions
{
    public static void SetBinding(this BindableObject self, BindableProperty property, string path,
        BindingMode mode = BindingMode.Default, IValueConverter? converter = null, string? stringFormat = null)
        => self.SetBinding(property, new Binding(path, mode, converter, null, stringFormat));
}
