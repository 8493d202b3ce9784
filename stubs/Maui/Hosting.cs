// Stand-in for .NET MAUI hosting: MauiApp, its builder and its services.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;

namespace Microsoft.Maui.Hosting
{
    public interface IFontCollection
    {
        IFontCollection AddFont(string filename, string? alias = null);
    }

    public sealed class MauiAppBuilder
    {
        internal Type? AppType;
        internal readonly FontCollection Fonts = new();

        public IServiceCollection Services { get; } = new ServiceCollection();

        public MauiApp Build()
        {
            if (AppType != null) Services.AddSingleton(AppType);
            return new MauiApp(Services.BuildServiceProvider(), AppType);
        }

        internal sealed class FontCollection : IFontCollection
        {
            public readonly Dictionary<string, string> Fonts = new();
            public IFontCollection AddFont(string filename, string? alias = null) { Fonts[alias ?? filename] = filename; return this; }
        }
    }

    public sealed class MauiApp
    {
        readonly Type? _appType;

        internal MauiApp(IServiceProvider services, Type? appType) { Services = services; _appType = appType; }

        public IServiceProvider Services { get; }

        public static MauiAppBuilder CreateBuilder() => new();

        /// <summary>What the platform does next: creates the Application through the services.</summary>
        public Application CreateApplication()
        {
            Application.Services = Services;
            return (Application)Services.GetRequiredService(_appType ?? throw new InvalidOperationException("UseMauiApp was not called"));
        }
    }

    public static class FontsMauiAppBuilderExtensions
    {
        public static MauiAppBuilder ConfigureFonts(this MauiAppBuilder builder, Action<IFontCollection> configureDelegate)
        {
            configureDelegate(builder.Fonts);
            return builder;
        }
    }
}

namespace Microsoft.Maui.Controls.Hosting
{
    public static class AppHostBuilderExtensions
    {
        public static Microsoft.Maui.Hosting.MauiAppBuilder UseMauiApp<TApp>(this Microsoft.Maui.Hosting.MauiAppBuilder builder) where TApp : Application
        {
            builder.AppType = typeof(TApp);
            return builder;
        }
    }
}
