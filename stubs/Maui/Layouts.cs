// Stand-in for .NET MAUI: layouts and content holders (no measuring or drawing).
using System.Collections;
using Microsoft.Maui.Layouts;

namespace Microsoft.Maui.Controls;

public abstract class Layout : View, IEnumerable<IView>
{
    protected Layout() { Children = new ElementCollection<IView>(this); }

    public IList<IView> Children { get; }
    public Thickness Padding { get => Get(Thickness.Zero); set => Set(value); }

    public int Count => Children.Count;
    public IView this[int index] { get => Children[index]; set => Children[index] = value; }
    public void Add(IView child) => Children.Add(child);
    public void Insert(int index, IView child) => Children.Insert(index, child);
    public bool Remove(IView child) => Children.Remove(child);
    public void RemoveAt(int index) => Children.RemoveAt(index);
    public void Clear() => Children.Clear();
    public bool Contains(IView child) => Children.Contains(child);
    public int IndexOf(IView child) => Children.IndexOf(child);

    public IEnumerator<IView> GetEnumerator() => Children.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public override IEnumerable<Element> LogicalChildren => Children.OfType<Element>().Concat(base.LogicalChildren);
}

public class StackBase : Layout
{
    public double Spacing { get => Get(0.0); set => Set(value); }
}

public class VerticalStackLayout : StackBase { }
public class HorizontalStackLayout : StackBase { }

public class RowDefinition : BindableObject
{
    public RowDefinition() { }
    public RowDefinition(GridLength height) { Height = height; }
    public GridLength Height { get => Get(GridLength.Star); set => Set(value); }
}

public class ColumnDefinition : BindableObject
{
    public ColumnDefinition() { }
    public ColumnDefinition(GridLength width) { Width = width; }
    public GridLength Width { get => Get(GridLength.Star); set => Set(value); }
}

public class RowDefinitionCollection : List<RowDefinition>
{
    public RowDefinitionCollection() { }
    public RowDefinitionCollection(params RowDefinition[] definitions) : base(definitions) { }
}

public class ColumnDefinitionCollection : List<ColumnDefinition>
{
    public ColumnDefinitionCollection() { }
    public ColumnDefinitionCollection(params ColumnDefinition[] definitions) : base(definitions) { }
}

public class Grid : Layout
{
    public static readonly BindableProperty RowProperty = BindableProperty.Attached(typeof(Grid), "Row", typeof(int));
    public static readonly BindableProperty ColumnProperty = BindableProperty.Attached(typeof(Grid), "Column", typeof(int));
    public static readonly BindableProperty ColumnSpanProperty = BindableProperty.Attached(typeof(Grid), "ColumnSpan", typeof(int), 1);

    public RowDefinitionCollection RowDefinitions { get => Get(new RowDefinitionCollection()); set => Set(value); }
    public ColumnDefinitionCollection ColumnDefinitions { get => Get(new ColumnDefinitionCollection()); set => Set(value); }
    public double RowSpacing { get => Get(0.0); set => Set(value); }
    public double ColumnSpacing { get => Get(0.0); set => Set(value); }

    public Grid()
    {
        RowDefinitions = new RowDefinitionCollection();
        ColumnDefinitions = new ColumnDefinitionCollection();
    }

    public void Add(IView view, int column = 0, int row = 0)
    {
        if (view is BindableObject b) { SetColumn(b, column); SetRow(b, row); }
        Children.Add(view);
    }

    public static void SetRow(BindableObject view, int value) => view.SetValue(RowProperty, value);
    public static void SetColumn(BindableObject view, int value) => view.SetValue(ColumnProperty, value);
    public static void SetColumnSpan(BindableObject view, int value) => view.SetValue(ColumnSpanProperty, value);
}

public class FlexLayout : Layout
{
    public FlexWrap Wrap { get => Get(FlexWrap.NoWrap); set => Set(value); }
    public FlexDirection Direction { get => Get(FlexDirection.Row); set => Set(value); }
    public FlexJustify JustifyContent { get => Get(FlexJustify.Start); set => Set(value); }
    public FlexAlignItems AlignItems { get => Get(FlexAlignItems.Stretch); set => Set(value); }
}

/// <summary>A view holding one child view.</summary>
public class ContentView : View
{
    public View Content
    {
        get => Get<View>(null!);
        set { Release(Content); if (Set(value)) Adopt(value); }
    }

    public Thickness Padding { get => Get(Thickness.Zero); set => Set(value); }

    public override IEnumerable<Element> LogicalChildren =>
        (Content != null ? new Element[] { Content } : Array.Empty<Element>()).Concat(base.LogicalChildren);
}

public class ScrollView : ContentView
{
    public ScrollOrientation Orientation { get => Get(ScrollOrientation.Vertical); set => Set(value); }
    public ScrollBarVisibility HorizontalScrollBarVisibility { get => Get(ScrollBarVisibility.Default); set => Set(value); }
}

public class Border : ContentView
{
    public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Of(typeof(Border), nameof(StrokeThickness), typeof(double));
    public static readonly BindableProperty StrokeShapeProperty = BindableProperty.Of(typeof(Border), nameof(StrokeShape), typeof(Shapes.IShape));
    public static readonly BindableProperty StrokeProperty = BindableProperty.Of(typeof(Border), nameof(Stroke), typeof(Brush));
    public static readonly BindableProperty PaddingProperty = BindableProperty.Of(typeof(Border), nameof(Padding), typeof(Thickness));

    public Brush Stroke { get => Get<Brush>(null!); set => Set(value); }
    public double StrokeThickness { get => Get(1.0); set => Set(value); }
    public Shapes.IShape StrokeShape { get => Get<Shapes.IShape>(null!); set => Set(value); }
}

public class Frame : ContentView
{
    public Frame() { Padding = new Thickness(20); }
    public bool HasShadow { get => Get(true); set => Set(value); }
    public float CornerRadius { get => Get(-1f); set => Set(value); }
    public Color BorderColor { get => Get<Color>(null!); set => Set(value); }
}
