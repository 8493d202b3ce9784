using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyDIY.Tests;

/// <summary>One app-data folder for the whole run, a driver showing a page, and the elements of a page.</summary>
static class TestApp
{
    [ModuleInitializer]
    internal static void Init()
    {
        var dir = Path.Combine(Path.GetTempPath(), "mydiy-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("MYDIY_APPDATA", dir);
    }

    public static Driver Show(Page page) => new Driver().Show(page);

    /// <summary>Every element under <paramref name="e"/>, hidden ones too.</summary>
    public static IEnumerable<Element> Tree(Element e) => e.LogicalChildren.SelectMany(c => Tree(c).Prepend(c));
}
