// Stand-in for .NET MAUI: value types and enums (Thickness, CornerRadius, GridLength, LayoutOptions …).
using System.Globalization;

namespace Microsoft.Maui
{
    public readonly record struct Thickness(double Left, double Top, double Right, double Bottom)
    {
        public Thickness(double uniform) : this(uniform, uniform, uniform, uniform) { }
        public Thickness(double horizontal, double vertical) : this(horizontal, vertical, horizontal, vertical) { }
        public static Thickness Zero => new(0);
        public static implicit operator Thickness(double uniform) => new(uniform);
    }

    public readonly record struct CornerRadius(double TopLeft, double TopRight, double BottomLeft, double BottomRight)
    {
        public CornerRadius(double uniform) : this(uniform, uniform, uniform, uniform) { }
        public static implicit operator CornerRadius(double uniform) => new(uniform);
    }

    public enum GridUnitType { Absolute, Star, Auto }

    public readonly record struct GridLength(double Value, GridUnitType GridUnitType)
    {
        public GridLength(double value) : this(value, GridUnitType.Absolute) { }
        public static GridLength Auto => new(1, GridUnitType.Auto);
        public static GridLength Star => new(1, GridUnitType.Star);
        public static implicit operator GridLength(double value) => new(value);

        public static GridLength Parse(string s)
        {
            s = s.Trim();
            if (s.Equals("Auto", StringComparison.OrdinalIgnoreCase)) return Auto;
            if (s.EndsWith('*')) return new(s.Length == 1 ? 1 : double.Parse(s[..^1], CultureInfo.InvariantCulture), GridUnitType.Star);
            return new(double.Parse(s, CultureInfo.InvariantCulture));
        }
    }

    public enum TextAlignment { Start, Center, End, Justify }
    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
    [Flags] public enum TextDecorations { None = 0, Underline = 1, Strikethrough = 2 }
    public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
}

namespace Microsoft.Maui.Controls
{
    public enum LayoutAlignment { Start, Center, End, Fill }

    public readonly record struct LayoutOptions(LayoutAlignment Alignment)
    {
        public static LayoutOptions Start => new(LayoutAlignment.Start);
        public static LayoutOptions Center => new(LayoutAlignment.Center);
        public static LayoutOptions End => new(LayoutAlignment.End);
        public static LayoutOptions Fill => new(LayoutAlignment.Fill);
    }

    [Flags] public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
    public enum ScrollBarVisibility { Default, Always, Never }
    public enum SelectionMode { None, Single, Multiple }
    public enum ItemsLayoutOrientation { Vertical, Horizontal }

    public class Keyboard
    {
        readonly string _name;
        Keyboard(string name) => _name = name;
        public static Keyboard Default { get; } = new("Default");
        public static Keyboard Numeric { get; } = new("Numeric");
        public override string ToString() => _name;
    }
}

namespace Microsoft.Maui.Layouts
{
    public enum FlexWrap { NoWrap, Wrap, Reverse }
    public enum FlexDirection { Row, RowReverse, Column, ColumnReverse }
    public enum FlexJustify { Start = 1, Center, End, SpaceBetween, SpaceAround, SpaceEvenly }
    public enum FlexAlignItems { Stretch, Center, Start, End }
}
