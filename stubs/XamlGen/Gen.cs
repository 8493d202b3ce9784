// Stand-in for .NET MAUI's XAML build step: gives each x:Class XAML file its InitializeComponent() and one field per x:Name.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Text;

namespace XamlGen
{
    [Generator(LanguageNames.CSharp)]
    public sealed class XamlGenerator : IIncrementalGenerator
    {
        const string XNs = "http://schemas.microsoft.com/winfx/2009/xaml";
        const string MauiNs = "http://schemas.microsoft.com/dotnet/2021/maui";
        static readonly string[] MauiClrNamespaces =
        {
            "Microsoft.Maui.Controls", "Microsoft.Maui.Controls.Shapes", "Microsoft.Maui.Layouts",
            "Microsoft.Maui.Graphics", "Microsoft.Maui",
        };

#pragma warning disable RS2008 // no release tracking for a stand-in
        static readonly DiagnosticDescriptor BadXaml = new DiagnosticDescriptor(
            "XG0001", "Malformed XAML", "XAML file '{0}' could not be read: {1}",
            "XamlGen", DiagnosticSeverity.Warning, isEnabledByDefault: true);
#pragma warning restore RS2008

        /// <summary>One x:Name found in a file: the element's XML namespace and local tag.</summary>
        sealed class NamedElement
        {
            public string Name, XmlNs, Tag;
        }

        /// <summary>What one XAML file yields; compared by content so the parse step caches.</summary>
        sealed class XamlFile : IEquatable<XamlFile>
        {
            public string Path, ClassName, Error;
            public int ErrorLine, ErrorColumn;
            public List<NamedElement> Names = new List<NamedElement>();

            string Key => Path + "|" + ClassName + "|" + Error + "|" + ErrorLine + "|" + ErrorColumn + "|" +
                string.Join(";", Names.Select(n => n.Name + "," + n.XmlNs + "," + n.Tag));
            public bool Equals(XamlFile other) => other != null && Key == other.Key;
            public override bool Equals(object obj) => Equals(obj as XamlFile);
            public override int GetHashCode() => Key.GetHashCode();
        }

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var files = context.AdditionalTextsProvider
                .Where(t => t.Path.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                .Select((t, ct) => Parse(t.Path, t.GetText(ct)?.ToString()))
                .Where(f => f != null)
                .Collect();
            context.RegisterSourceOutput(files.Combine(context.CompilationProvider),
                (spc, pair) => Emit(spc, pair.Left, pair.Right));
        }

        static XamlFile Parse(string path, string text)
        {
            var file = new XamlFile { Path = path };
            if (text == null) return null;
            XDocument doc;
            try
            {
                doc = XDocument.Parse(text, LoadOptions.SetLineInfo);
            }
            catch (XmlException e)
            {
                file.Error = e.Message;
                file.ErrorLine = e.LineNumber;
                file.ErrorColumn = e.LinePosition;
                return file;
            }
            var cls = doc.Root?.Attribute(XName.Get("Class", XNs))?.Value?.Trim();
            if (string.IsNullOrEmpty(cls)) return null;
            file.ClassName = cls;
            Collect(doc.Root, file.Names);
            return file;
        }

        /// <summary>Elements whose names get no field, as in MAUI: templates (per item), styles and visual states.</summary>
        static bool IsSkipped(string tag) =>
            tag == "DataTemplate" || tag == "ControlTemplate" || tag.EndsWith(".ItemTemplate", StringComparison.Ordinal) ||
            tag == "Style" || tag == "VisualStateManager.VisualStateGroups";

        /// <summary>Walks the tree in document order; does not enter skipped elements.</summary>
        static void Collect(XElement element, List<NamedElement> names)
        {
            if (IsSkipped(element.Name.LocalName)) return;
            var name = element.Attribute(XName.Get("Name", XNs))?.Value?.Trim();
            if (!string.IsNullOrEmpty(name))
                names.Add(new NamedElement
                {
                    Name = name,
                    XmlNs = element.Name.NamespaceName,
                    Tag = element.Name.LocalName,
                });
            foreach (var child in element.Elements()) Collect(child, names);
        }

        static void Emit(SourceProductionContext spc, ImmutableArray<XamlFile> files, Compilation compilation)
        {
            var seenClasses = new HashSet<string>(StringComparer.Ordinal);
            foreach (var file in files)
            {
                spc.CancellationToken.ThrowIfCancellationRequested();
                if (file.Error != null)
                {
                    var pos = new LinePosition(Math.Max(0, file.ErrorLine - 1), Math.Max(0, file.ErrorColumn - 1));
                    var location = Location.Create(file.Path, default(TextSpan), new LinePositionSpan(pos, pos));
                    spc.ReportDiagnostic(Diagnostic.Create(BadXaml, location, file.Path, file.Error));
                    continue;
                }
                if (!seenClasses.Add(file.ClassName)) continue;
                spc.AddSource(file.ClassName + ".g.cs", SourceText.From(Generate(file, compilation), Encoding.UTF8));
            }
        }

        static string Generate(XamlFile file, Compilation compilation)
        {
            int dot = file.ClassName.LastIndexOf('.');
            string ns = dot > 0 ? file.ClassName.Substring(0, dot) : null;
            string name = file.ClassName.Substring(dot + 1);
            var existing = compilation.GetTypeByMetadataName(file.ClassName);

            var fields = new List<KeyValuePair<NamedElement, string>>();
            var seen = new HashSet<string>(StringComparer.Ordinal);
            foreach (var n in file.Names)
            {
                if (!SyntaxFacts.IsValidIdentifier(n.Name) || SyntaxFacts.GetKeywordKind(n.Name) != SyntaxKind.None) continue;
                if (!seen.Add(n.Name)) continue;
                if (existing != null && !existing.GetMembers(n.Name).IsEmpty) continue;
                fields.Add(new KeyValuePair<NamedElement, string>(n, ResolveType(n, compilation)));
            }
            bool hasInit = existing != null && existing.GetMembers("InitializeComponent")
                .OfType<IMethodSymbol>().Any(m => m.Parameters.Length == 0);

            var sb = new StringBuilder();
            sb.AppendLine("// <auto-generated/>");
            sb.AppendLine("#nullable disable");
            string indent = "";
            if (ns != null)
            {
                sb.AppendLine("namespace " + ns).AppendLine("{");
                indent = "    ";
            }
            sb.AppendLine(indent + "partial class " + name).AppendLine(indent + "{");
            foreach (var f in fields)
                sb.AppendLine(indent + "    private " + f.Value + " " + f.Key.Name + ";");
            if (!hasInit)
            {
                if (fields.Count > 0) sb.AppendLine();
                sb.AppendLine(indent + "    private void InitializeComponent()").AppendLine(indent + "    {");
                sb.AppendLine(indent + "        global::Microsoft.Maui.Controls.Xaml.XamlLoader.Load(this, typeof(" + name + "));");
                foreach (var f in fields)
                    sb.AppendLine(indent + "        " + f.Key.Name + " = global::Microsoft.Maui.Controls.Xaml.XamlLoader.FindName<" +
                        f.Value + ">(this, \"" + f.Key.Name + "\");");
                sb.AppendLine(indent + "    }");
            }
            sb.AppendLine(indent + "}");
            if (ns != null) sb.AppendLine("}");
            return sb.ToString();
        }

        /// <summary>The element's CLR type, fully qualified; object when its XML namespace is unknown.</summary>
        static string ResolveType(NamedElement n, Compilation compilation)
        {
            if (n.XmlNs == MauiNs)
            {
                foreach (var clrNs in MauiClrNamespaces)
                    if (compilation.GetTypeByMetadataName(clrNs + "." + n.Tag) != null)
                        return "global::" + clrNs + "." + n.Tag;
                return "global::Microsoft.Maui.Controls." + n.Tag;
            }
            if (!n.XmlNs.StartsWith("clr-namespace:", StringComparison.Ordinal)) return "object";
            return "global::" + n.XmlNs.Substring("clr-namespace:".Length).Split(';')[0].Trim() + "." + n.Tag;
        }
    }
}
