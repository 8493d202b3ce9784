// Stand-in for .NET MAUI's XAML inflater: reads a page's embedded XAML at run time and builds the stand-in objects.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Maui.Controls.Shapes;

namespace Microsoft.Maui.Controls.Xaml;

public static class XamlLoader
{
    const string MauiNs = "http://schemas.microsoft.com/dotnet/2021/maui";
    const string XNs = "http://schemas.microsoft.com/winfx/2009/xaml";
    static readonly string[] MauiNamespaces = { "Microsoft.Maui.Controls", "Microsoft.Maui.Controls.Shapes", "Microsoft.Maui.Graphics", "Microsoft.Maui" };
    static readonly Dictionary<Assembly, Dictionary<string, string>> ClassToResource = new();

    /// <summary>Builds the XAML whose x:Class is <paramref name="type"/> onto <paramref name="root"/>.</summary>
    public static void Load(object root, Type type)
    {
        var asm = type.Assembly;
        Dictionary<string, string> map;
        lock (ClassToResource)
        {
            if (!ClassToResource.TryGetValue(asm, out map!))
            {
                map = new();
                foreach (var name in asm.GetManifestResourceNames().Where(n => n.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)))
                {
                    var cls = Read(asm, name).Root?.Attribute(XName.Get("Class", XNs))?.Value;
                    if (cls != null) map.TryAdd(cls, name);
                }
                ClassToResource[asm] = map;
            }
        }
        if (!map.TryGetValue(type.FullName!, out var resource))
            throw new InvalidOperationException($"No XAML resource with x:Class=\"{type.FullName}\"");
        var builder = new Builder(root, asm, resource);
        if (root is Element e) e.NameScope = builder._names;
        builder.Fill(root, Read(asm, resource).Root!);
        builder.Finish();
    }

    public static T FindName<T>(object root, string name) => (T)((Element)root).FindByName(name)!;

    static XDocument Read(Assembly asm, string name)
    {
        using var s = asm.GetManifestResourceStream(name)!;
        return XDocument.Load(s, LoadOptions.SetLineInfo);
    }

    sealed class Builder
    {
        readonly object _root;
        readonly Assembly _asm;
        readonly string _resource;
        readonly List<(object target, EventInfo ev, string handler)> _events = new();
        readonly List<object> _ancestors = new();
        internal readonly Dictionary<string, object> _names = new();

        public Builder(object root, Assembly asm, string resource)
        {
            _root = root; _asm = asm; _resource = resource;
        }

        /// <summary>Wires the events last, so that setting Text raises nothing while the page is built.</summary>
        public void Finish()
        {
            foreach (var (target, ev, handler) in _events)
            {
                var method = _root.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? throw new InvalidOperationException($"{_root.GetType().Name} has no handler {handler}");
                ev.AddEventHandler(target, method.IsStatic ? Delegate.CreateDelegate(ev.EventHandlerType!, method) : Delegate.CreateDelegate(ev.EventHandlerType!, _root, method));
            }
            _events.Clear();
        }

        public void Fill(object target, XElement el)
        {
            _ancestors.Add(target);
            var name = el.Attribute(XName.Get("Name", XNs))?.Value;
            if (name != null) _names[name] = target;
            foreach (var a in el.Attributes())
            {
                if (a.IsNamespaceDeclaration || a.Name.NamespaceName == XNs) continue;
                SetAttribute(target, a.Name.LocalName, a.Value, el);
            }
            foreach (var node in el.Nodes())
            {
                if (node is XText text && text.Value.Trim().Length > 0) SetContent(target, text.Value.Trim());
                else if (node is XElement child) AddChild(target, child);
            }
            _ancestors.RemoveAt(_ancestors.Count - 1);
        }

        void AddChild(object target, XElement child)
        {
            var local = child.Name.LocalName;
            var dot = local.IndexOf('.');
            if (dot > 0)
            {
                var owner = ResolveType(child.Name.NamespaceName, local[..dot], child);
                var prop = local[(dot + 1)..];
                if (owner.IsInstanceOfType(target) || target is Setter && owner == typeof(Setter)) SetPropertyElement(target, prop, child);
                else SetAttachedElement(target, owner, prop, child);
                return;
            }
            if (target is DataTemplate dt) { MakeTemplate(dt, child); return; }
            var obj = Create(child);
            AddContent(target, obj, child);
        }

        void MakeTemplate(ElementTemplate template, XElement content)
        {
            var ancestors = _ancestors.ToList();
            template.XamlContent = () =>
            {
                var b = new Builder(_root, _asm, _resource);
                b._ancestors.AddRange(ancestors);
                var obj = b.Create(content);
                if (obj is Element e) e.NameScope = b._names;
                b.Finish();
                return obj;
            };
        }

        object Create(XElement el)
        {
            var type = ResolveType(el.Name.NamespaceName, el.Name.LocalName, el);
            if (el.Name.NamespaceName == XNs) return XamlConvert.FromString(el.Value.Trim(), type);
            if (type == typeof(Color)) return XamlConvert.FromString(el.Value.Trim(), type);
            object obj;
            if (type == typeof(Style))
                obj = new Style(ResolveTypeName(el.Attribute("TargetType")!.Value, el));
            else if (type.GetConstructor(Type.EmptyTypes) != null) obj = Activator.CreateInstance(type)!;
            else
            {
                var ctor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).First(c =>
                    c.GetParameters().All(p => el.Attribute(Cap(p.Name!)) != null || p.IsOptional));
                obj = ctor.Invoke(ctor.GetParameters().Select(p =>
                    el.Attribute(Cap(p.Name!)) is { } at ? XamlConvert.FromString(at.Value, p.ParameterType) : p.DefaultValue).ToArray());
            }
            Fill(obj, el);
            return obj;
        }

        static string Cap(string s) => char.ToUpperInvariant(s[0]) + s[1..];

        void SetAttribute(object target, string name, string value, XElement el)
        {
            if (target is Style && name == "TargetType") return;
            if (target is Setter setter && name is "Property" or "Value")
            {
                if (name == "Property") setter.PropertyName = value;
                else setter.Value = value;
                if (setter.PropertyName != null && setter.Value is string raw) setter.Value = ConvertSetterValue(setter.PropertyName, raw, el);
                return;
            }
            var dot = name.IndexOf('.');
            if (dot > 0)
            {
                var owner = ResolveType(el.GetDefaultNamespace().NamespaceName, name[..dot], el, prefixed: name[..dot]);
                SetAttached(target, owner, name[(dot + 1)..], value, el);
                return;
            }
            var type = target.GetType();
            var ev = type.GetEvent(name);
            if (ev != null) { _events.Add((target, ev, value)); return; }
            var prop = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance)
                ?? throw new InvalidOperationException($"{type.Name} has no property {name} (line {Line(el)})");
            if (!prop.CanWrite && type.GetConstructors().Any(c => c.GetParameters().Any(p => Cap(p.Name!) == name))) return; // given to the constructor
            if (value.StartsWith('{') && !value.StartsWith("{}"))
            {
                var ext = Markup(value, el, prop.PropertyType);
                if (ext is BindingBase binding) { ((BindableObject)target).SetBinding(name, binding); return; }
                prop.SetValue(target, BindableObject.Convert(ext, prop.PropertyType));
                return;
            }
            if (value.StartsWith("{}")) value = value[2..];
            prop.SetValue(target, prop.PropertyType == typeof(Type) ? ResolveTypeName(value, el) : XamlConvert.FromString(value, prop.PropertyType));
        }

        object? ConvertSetterValue(string property, string raw, XElement el)
        {
            if (raw.StartsWith('{')) return Markup(raw, el, typeof(object));
            var targetType = SetterTargetType();
            Type? propType;
            var dot = property.IndexOf('.');
            if (dot > 0)
            {
                var owner = ResolveType(el.GetDefaultNamespace().NamespaceName, property[..dot], el, prefixed: property[..dot]);
                propType = AttachedProperty(owner, property[(dot + 1)..])?.ReturnType;
            }
            else propType = targetType?.GetProperty(property)?.PropertyType;
            return propType == null ? raw : XamlConvert.FromString(raw, propType);
        }

        Type? SetterTargetType()
        {
            for (int i = _ancestors.Count - 1; i >= 0; i--)
            {
                if (_ancestors[i] is Style s) return s.TargetType;
                if (_ancestors[i] is VisualElement ve) return ve.GetType();
            }
            return null;
        }

        static BindableProperty? AttachedProperty(Type owner, string prop)
            => owner.GetField(prop + "Property", BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as BindableProperty;

        void SetAttached(object target, Type owner, string prop, string value, XElement el)
        {
            var bp = AttachedProperty(owner, prop) ?? throw new InvalidOperationException($"No attached property {owner.Name}.{prop}");
            object? v = value.StartsWith('{') ? Markup(value, el, bp.ReturnType) : XamlConvert.FromString(value, bp.ReturnType);
            ((BindableObject)target).SetValue(bp, v);
        }

        void SetAttachedElement(object target, Type owner, string prop, XElement el)
        {
            var bp = AttachedProperty(owner, prop) ?? throw new InvalidOperationException($"No attached property {owner.Name}.{prop}");
            object? value;
            if (typeof(IList).IsAssignableFrom(bp.ReturnType) && el.Elements().FirstOrDefault()?.Name.LocalName != bp.ReturnType.Name)
            {
                var list = (IList)Activator.CreateInstance(bp.ReturnType)!;
                _ancestors.Add(target);
                foreach (var c in el.Elements()) list.Add(Create(c));
                _ancestors.RemoveAt(_ancestors.Count - 1);
                value = list;
            }
            else
            {
                _ancestors.Add(target);
                value = Create(el.Elements().Single());
                _ancestors.RemoveAt(_ancestors.Count - 1);
            }
            ((BindableObject)target).SetValue(bp, value);
        }

        void SetPropertyElement(object target, string prop, XElement el)
        {
            var pi = target.GetType().GetProperty(prop, BindingFlags.Public | BindingFlags.Instance)
                ?? throw new InvalidOperationException($"{target.GetType().Name} has no property {prop}");
            var children = el.Elements().ToList();
            var current = pi.GetValue(target);
            bool single = children.Count == 1 && pi.PropertyType.IsAssignableFrom(ResolveType(children[0].Name.NamespaceName, children[0].Name.LocalName, children[0]));
            if (current != null && !single && (current is IList || current is ResourceDictionary || pi.PropertyType.GetMethod("Add") != null))
            {
                _ancestors.Add(target);
                foreach (var c in children) AddContent(current, Create(c), c);
                _ancestors.RemoveAt(_ancestors.Count - 1);
                return;
            }
            _ancestors.Add(target);
            var value = children.Count == 0 ? el.Value.Trim() : Create(children.Single());
            _ancestors.RemoveAt(_ancestors.Count - 1);
            if (value is BindingBase b) ((BindableObject)target).SetBinding(prop, b);
            else if (target is Setter s && prop == "Value") s.Value = value;
            else pi.SetValue(target, value is string str ? XamlConvert.FromString(str, pi.PropertyType) : BindableObject.Convert(value, pi.PropertyType));
        }

        void SetContent(object target, string text)
        {
            switch (target)
            {
                case Label l: l.Text = text; break;
                case Span sp: sp.Text = text; break;
                case Setter s: s.Value = text; break;
            }
        }

        /// <summary>Puts a child where its parent's content goes.</summary>
        void AddContent(object parent, object child, XElement el)
        {
            switch (parent)
            {
                case ResourceDictionary rd:
                    var key = el.Attribute(XName.Get("Key", XNs))?.Value;
                    if (key != null) rd.Add(key, child);
                    else if (child is ResourceDictionary merged) rd.MergedDictionaries.Add(merged);
                    break;
                case Layout layout: layout.Add((IView)child); break;
                case ContentPage page: page.Content = (View)child; break;
                case ContentView cv: cv.Content = (View)child; break;
                case Style style: style.Setters.Add((Setter)child); break;
                case VisualState vs: vs.Setters.Add((Setter)child); break;
                case VisualStateGroup vg: vg.States.Add((VisualState)child); break;
                case Shell shell: shell.Items.Add((ShellContent)child); break;
                case GradientBrush gb: gb.GradientStops.Add((GradientStop)child); break;
                case MultiBinding mb: mb.Bindings.Add((BindingBase)child); break;
                case FormattedString fs: fs.Spans.Add((Span)child); break;
                case Setter setter: setter.Value = child; break;
                case Application app when child is ResourceDictionary r: app.Resources = r; break;
                case IList list: list.Add(child); break;
                case ICollection<ResourceDictionary> dicts: dicts.Add((ResourceDictionary)child); break;
                default: throw new InvalidOperationException($"{parent.GetType().Name} takes no content ({el.Name.LocalName}, line {Line(el)})");
            }
            if (child is ResourceDictionary { Source: not null } withSource) LoadSource(withSource);
        }

        void LoadSource(ResourceDictionary rd)
        {
            var src = rd.Source!.OriginalString.Replace('\\', '/').TrimStart('/');
            var dir = Path.GetDirectoryName(_resource)?.Replace('\\', '/');
            var names = _asm.GetManifestResourceNames();
            var name = names.FirstOrDefault(n => n == (string.IsNullOrEmpty(dir) ? src : dir + "/" + src))
                ?? names.FirstOrDefault(n => n == src || n.EndsWith("/" + src))
                ?? throw new InvalidOperationException($"ResourceDictionary Source not found: {src}");
            using var s = _asm.GetManifestResourceStream(name)!;
            var doc = XDocument.Load(s, LoadOptions.SetLineInfo);
            var b = new Builder(_root, _asm, name);
            b._ancestors.AddRange(_ancestors);
            b.Fill(rd, doc.Root!);
            b.Finish();
        }

        /// <summary>{StaticResource K}, {Binding …}, {DataTemplate T}, {x:Static …}, {x:Null}, {x:Type T}, {x:Reference N}.</summary>
        object? Markup(string text, XElement el, Type targetType)
        {
            var (name, positional, named) = ParseMarkup(text);
            switch (name)
            {
                case "StaticResource":
                case "DynamicResource":
                    return FindResource(positional ?? named["Key"], el);
                case "Binding":
                    var b = new Binding(named.GetValueOrDefault("Path") ?? positional ?? ".");
                    if (named.TryGetValue("StringFormat", out var f)) b.StringFormat = f.StartsWith("{}") ? f[2..] : f;
                    if (named.TryGetValue("Mode", out var m)) b.Mode = Enum.Parse<BindingMode>(m);
                    if (named.TryGetValue("Converter", out var c)) b.Converter = (IValueConverter?)MarkupOrResource(c, el);
                    if (named.TryGetValue("ConverterParameter", out var cp)) b.ConverterParameter = cp;
                    if (named.TryGetValue("Source", out var src)) b.Source = MarkupOrResource(src, el);
                    return b;
                case "DataTemplate":
                    return new DataTemplate(ResolveTypeName(positional!, el));
                case "x:Null":
                    return null;
                case "x:Type":
                    return ResolveTypeName(positional!, el);
                case "x:Reference":
                    return _names[positional!];
                case "x:Static":
                    var dot = positional!.LastIndexOf('.');
                    var owner = ResolveTypeName(positional[..dot], el);
                    var member = positional[(dot + 1)..];
                    return owner.GetField(member, BindingFlags.Public | BindingFlags.Static)?.GetValue(null)
                        ?? owner.GetProperty(member, BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
                default:
                    throw new InvalidOperationException($"Unknown markup extension {name} (line {Line(el)})");
            }
        }

        object? MarkupOrResource(string value, XElement el) => value.StartsWith('{') ? Markup(value, el, typeof(object)) : value;

        object FindResource(string key, XElement el)
        {
            for (int i = _ancestors.Count - 1; i >= 0; i--)
            {
                var a = _ancestors[i];
                if (a is ResourceDictionary rd && rd.TryGetValue(key, out var v)) return v!;
                if (a is VisualElement ve && ve.HasResources && ve.Resources.TryGetValue(key, out v)) return v!;
                if (a is Application app && app.Resources.TryGetValue(key, out v)) return v!;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var found)) return found!;
            throw new InvalidOperationException($"StaticResource not found for key {key} (line {Line(el)})");
        }

        static (string name, string? positional, Dictionary<string, string> named) ParseMarkup(string text)
        {
            var body = text.Trim()[1..^1].Trim();
            var sp = body.IndexOfAny(new[] { ' ', '\t' });
            var name = sp < 0 ? body : body[..sp];
            var rest = sp < 0 ? "" : body[(sp + 1)..];
            var parts = new List<string>();
            int depth = 0; bool quoted = false; var cur = new System.Text.StringBuilder();
            foreach (var ch in rest)
            {
                if (ch == '\'' && depth == 0) { quoted = !quoted; continue; }
                if (!quoted && ch == '{') depth++;
                if (!quoted && ch == '}') depth--;
                if (ch == ',' && depth == 0 && !quoted) { parts.Add(cur.ToString().Trim()); cur.Clear(); continue; }
                cur.Append(ch);
            }
            if (cur.ToString().Trim().Length > 0) parts.Add(cur.ToString().Trim());
            string? positional = null;
            var named = new Dictionary<string, string>();
            foreach (var p in parts)
            {
                var eq = p.IndexOf('=');
                if (eq > 0 && !p[..eq].Contains('{')) named[p[..eq].Trim()] = p[(eq + 1)..].Trim();
                else positional = p;
            }
            return (name, positional, named);
        }

        Type ResolveTypeName(string qualified, XElement el)
        {
            var colon = qualified.IndexOf(':');
            var ns = colon < 0 ? el.GetDefaultNamespace() : el.GetNamespaceOfPrefix(qualified[..colon]);
            return ResolveType(ns?.NamespaceName ?? MauiNs, colon < 0 ? qualified : qualified[(colon + 1)..], el);
        }

        Type ResolveType(string xmlns, string local, XElement el, string? prefixed = null)
        {
            if (prefixed != null && prefixed.Contains(':')) return ResolveTypeName(prefixed, el);
            if (xmlns == XNs)
                return local switch
                {
                    "String" => typeof(string), "Double" => typeof(double), "Int32" => typeof(int), "Boolean" => typeof(bool),
                    _ => throw new InvalidOperationException($"x:{local} is not supported")
                };
            if (xmlns.StartsWith("clr-namespace:"))
            {
                var ns = xmlns[(xmlns.IndexOf(':') + 1)..].Split(';')[0];
                var t = _asm.GetType(ns + "." + local) ?? typeof(XamlLoader).Assembly.GetType(ns + "." + local);
                if (t != null) return t;
            }
            else
            {
                foreach (var ns in MauiNamespaces)
                {
                    var t = typeof(XamlLoader).Assembly.GetType(ns + "." + local) ?? typeof(Color).Assembly.GetType(ns + "." + local);
                    if (t != null) return t;
                }
            }
            throw new InvalidOperationException($"Unknown XAML type {local} in {xmlns} (line {Line(el)})");
        }

        static int Line(XElement el) => ((System.Xml.IXmlLineInfo)el).LineNumber;
    }
}

/// <summary>The string conversions of XAML attributes.</summary>
public static class XamlConvert
{
    public static object? FromString(string s, Type type)
    {
        var t = Nullable.GetUnderlyingType(type) ?? type;
        var inv = CultureInfo.InvariantCulture;
        if (t == typeof(string) || t == typeof(object)) return s;
        if (t == typeof(double)) return double.Parse(s, inv);
        if (t == typeof(float)) return float.Parse(s, inv);
        if (t == typeof(int)) return int.Parse(s, inv);
        if (t == typeof(bool)) return bool.Parse(s);
        if (t.IsEnum) return Enum.Parse(t, s.Replace('|', ','), true);
        if (t == typeof(Color)) return ParseColor(s);
        if (t == typeof(Brush)) return new SolidColorBrush(ParseColor(s));
        if (t == typeof(Thickness)) { var n = Numbers(s); return n.Length switch { 1 => new Thickness(n[0]), 2 => new Thickness(n[0], n[1]), _ => new Thickness(n[0], n[1], n[2], n[3]) }; }
        if (t == typeof(CornerRadius)) { var n = Numbers(s); return n.Length == 1 ? new CornerRadius(n[0]) : new CornerRadius(n[0], n[1], n[2], n[3]); }
        if (t == typeof(Point)) { var n = Numbers(s); return new Point(n[0], n[1]); }
        if (t == typeof(GridLength)) return GridLength.Parse(s);
        if (t == typeof(RowDefinitionCollection)) return new RowDefinitionCollection(s.Split(',').Select(p => new RowDefinition(GridLength.Parse(p))).ToArray());
        if (t == typeof(ColumnDefinitionCollection)) return new ColumnDefinitionCollection(s.Split(',').Select(p => new ColumnDefinition(GridLength.Parse(p))).ToArray());
        if (t == typeof(LayoutOptions)) return typeof(LayoutOptions).GetProperty(s.Trim())!.GetValue(null);
        if (t == typeof(Keyboard)) return typeof(Keyboard).GetProperty(s.Trim())!.GetValue(null);
        if (t == typeof(ImageSource)) return ImageSource.FromFile(s);
        if (t == typeof(Uri)) return new Uri(s, UriKind.RelativeOrAbsolute);
        if (t == typeof(DateTime)) return DateTime.Parse(s, inv);
        if (t == typeof(TimeSpan)) return TimeSpan.Parse(s, inv);
        if (t == typeof(IShape) || t == typeof(Shape) || t == typeof(RoundRectangle))
        {
            var parts = s.Trim().Split(' ', 2);
            return parts[0] switch
            {
                "RoundRectangle" => new RoundRectangle { CornerRadius = (CornerRadius)FromString(parts.Length > 1 ? parts[1] : "0", typeof(CornerRadius))! },
                "Ellipse" => new Ellipse(),
                _ => new Rectangle()
            };
        }
        if (t == typeof(Shadow)) return new Shadow();
        throw new InvalidOperationException($"No XAML conversion from \"{s}\" to {t.Name}");
    }

    static double[] Numbers(string s) => s.Split(',', StringSplitOptions.TrimEntries).Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();

    public static Color ParseColor(string s)
    {
        s = s.Trim();
        if (s.StartsWith('#')) return Color.FromArgb(s);
        var named = typeof(Colors).GetField(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
        if (named != null) return (Color)named.GetValue(null)!;
        return Color.Parse(s);
    }
}
