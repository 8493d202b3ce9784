/*
 * Builds the MAUI host. It registers App as the root, adds two bundled fonts under short aliases,
 * registers the two database services as singletons and four pages as transient services, and then
 * builds the host.
 */
using Microsoft.Maui;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace MyDIY;

public static partial class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
            });

        // Services
        builder.Services.AddSingleton<DatabaseService>();
        // Singletons give one shared instance per app, so every consumer resolved from this
        // container gets the same database service.
        builder.Services.AddSingleton<ProductDatabaseService>();
        
        // Pages
        builder.Services.AddTransient<RecettesPage>();
        // Transient means each resolution constructs a fresh page instance.
        builder.Services.AddTransient<FormulationPage>();
        builder.Services.AddTransient<FabricantsPage>();
        builder.Services.AddTransient<AromesPage>();

        return builder.Build();
    }
}
