// Stand-in for .NET MAUI: resources, styles, visual states, brushes, shadows and shapes.
using System.Collections;
using Microsoft.Maui.Controls.Shapes;

namespace Microsoft.Maui.Controls
{
    public class ResourceDictionary : IEnumerable<KeyValuePair<string, object>>
    {
        readonly Dictionary<string, object> _items = new();

        public ICollection<ResourceDictionary> MergedDictionaries { get; } = new List<ResourceDictionary>();
        /// <summary>A XAML file of the app to merge, loaded by the XAML loader.</summary>
        public Uri? Source { get; set; }

        public object this[string key]
        {
            get => TryGetValue(key, out var v) ? v! : throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
            set => _items[key] = value;
        }

        public void Add(string key, object value) => _items[key] = value;

        public bool ContainsKey(string key) => TryGetValue(key, out _);

        public bool TryGetValue(string key, out object? value)
        {
            if (_items.TryGetValue(key, out value)) return true;
            foreach (var m in MergedDictionaries.Reverse())
                if (m.TryGetValue(key, out value)) return true;
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Setter
    {
        public BindableProperty? Property { get; set; }
        /// <summary>A property named in XAML ("TextColor", "Grid.Row").</summary>
        public string? PropertyName { get; set; }
        public object? Value { get; set; }

        internal void Apply(BindableObject target)
        {
            if (Property != null) target.SetValue(Property, Value);
            else target.SetNamed(PropertyName!, Value);
        }
    }

    public class Style
    {
        public Style(Type targetType) { TargetType = targetType; }
        public Type TargetType { get; }
        public Style? BasedOn { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();

        internal void ApplyTo(BindableObject target)
        {
            BasedOn?.ApplyTo(target);
            foreach (var s in Setters) s.Apply(target);
        }
    }

    public class VisualState
    {
        public string Name { get; set; } = "";
        public IList<Setter> Setters { get; } = new List<Setter>();
    }

    public class VisualStateGroup
    {
        public string Name { get; set; } = "";
        public IList<VisualState> States { get; } = new List<VisualState>();
    }

    public class VisualStateGroupList : List<VisualStateGroup> { }

    public static class VisualStateManager
    {
        public static readonly BindableProperty VisualStateGroupsProperty =
            BindableProperty.Attached(typeof(VisualStateManager), "VisualStateGroups", typeof(VisualStateGroupList));

        public static class CommonStates
        {
            public const string Normal = "Normal";
            public const string Disabled = "Disabled";
            public const string Focused = "Focused";
            public const string PointerOver = "PointerOver";
            public const string Selected = "Selected";
        }

        public static IList<VisualStateGroup> GetVisualStateGroups(VisualElement element)
            => element.GetValue(VisualStateGroupsProperty) as VisualStateGroupList ?? new VisualStateGroupList();

        /// <summary>Applies the setters of the named state; false when no group has it.</summary>
        public static bool GoToState(VisualElement element, string name)
        {
            foreach (var g in GetVisualStateGroups(element))
            {
                var state = g.States.FirstOrDefault(s => s.Name == name);
                if (state == null) continue;
                foreach (var setter in state.Setters) setter.Apply(element);
                return true;
            }
            return false;
        }
    }

    public abstract class Brush : Element
    {
        public static Brush Transparent => new SolidColorBrush(Colors.Transparent);
        public static implicit operator Brush(Color color) => new SolidColorBrush(color);
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get => Get<Color>(null!); set => Set(value); }
        public override string ToString() => Color?.ToArgbHex() ?? "";
    }

    public class GradientStop : Element
    {
        public GradientStop() { }
        public GradientStop(Color color, float offset) { Color = color; Offset = offset; }
        public Color Color { get => Get<Color>(null!); set => Set(value); }
        public float Offset { get => Get(0f); set => Set(value); }
    }

    public class GradientStopCollection : List<GradientStop> { }

    public abstract class GradientBrush : Brush
    {
        public GradientStopCollection GradientStops { get; set; } = new();
    }

    public class LinearGradientBrush : GradientBrush
    {
        public LinearGradientBrush() { }
        public LinearGradientBrush(GradientStopCollection stops, Point startPoint, Point endPoint) { GradientStops = stops; StartPoint = startPoint; EndPoint = endPoint; }
        public Point StartPoint { get => Get(new Point(0, 0)); set => Set(value); }
        public Point EndPoint { get => Get(new Point(1, 1)); set => Set(value); }
    }

    public class RadialGradientBrush : GradientBrush
    {
        public Point Center { get => Get(new Point(0.5, 0.5)); set => Set(value); }
        public double Radius { get => Get(0.5); set => Set(value); }
    }

    public class Shadow : Element
    {
        public Brush Brush { get => Get<Brush>(null!); set => Set(value); }
        public Point Offset { get => Get(new Point(0, 0)); set => Set(value); }
        public float Radius { get => Get(10f); set => Set(value); }
        public float Opacity { get => Get(1f); set => Set(value); }
    }
}

namespace Microsoft.Maui.Controls.Shapes
{
    public interface IShape { }

    public abstract class Shape : View, IShape
    {
        public Brush Fill { get => Get<Brush>(null!); set => Set(value); }
        public Brush Stroke { get => Get<Brush>(null!); set => Set(value); }
        public double StrokeThickness { get => Get(1.0); set => Set(value); }
    }

    public class RoundRectangle : Shape
    {
        public CornerRadius CornerRadius { get => Get(new CornerRadius(0)); set => Set(value); }
    }

    public class Rectangle : Shape { }
    public class Ellipse : Shape { }
}
