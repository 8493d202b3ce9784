using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyDIY.Tests;

/// <summary>One app-data folder for the whole run, and a driver showing a page.</summary>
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
}
