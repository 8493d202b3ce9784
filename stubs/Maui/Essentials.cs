// Stand-in for .NET MAUI Essentials: Preferences (a JSON file), FileSystem, MainThread and the dispatcher (the host's UI loop).
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Microsoft.Maui.Storage
{
    public static class FileSystem
    {
        /// <summary>MYDIY_APPDATA, else ~/.local/share/MyDIY.</summary>
        public static string AppDataDirectory
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("MYDIY_APPDATA");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "MyDIY");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string CacheDirectory
        {
            get
            {
                var dir = Path.Combine(AppDataDirectory, "cache");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }

    /// <summary>Key/value settings kept in preferences.json in the app-data folder.</summary>
    public static class Preferences
    {
        static readonly object Gate = new();
        static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        static JsonObject Load() =>
            File.Exists(FilePath) ? JsonNode.Parse(File.ReadAllText(FilePath)) as JsonObject ?? new JsonObject() : new JsonObject();

        public static T Get<T>(string key, T defaultValue)
        {
            lock (Gate)
            {
                var node = Load()[key];
                if (node == null) return defaultValue;
                try { return node.Deserialize<T>()!; } catch (JsonException) { return defaultValue; }
            }
        }

        public static void Set<T>(string key, T value)
        {
            lock (Gate)
            {
                var all = Load();
                all[key] = JsonSerializer.SerializeToNode(value);
                File.WriteAllText(FilePath, all.ToJsonString());
            }
        }

    }

    public class ReadOnlyFile
    {
        public ReadOnlyFile(string fullPath) => FullPath = fullPath;
        public string FullPath { get; }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) => Controls.Dispatcher.Main.Dispatch(action);
    }

    public class OpenFileRequest
    {
        public OpenFileRequest(string title, Storage.ReadOnlyFile file) { Title = title; File = file; }
        public string Title { get; }
        public Storage.ReadOnlyFile File { get; }
    }

    /// <summary>The host has no other app to open files with: opening succeeds when the file is there.</summary>
    public static class Launcher
    {
        public static Task<bool> OpenAsync(OpenFileRequest request) => Task.FromResult(System.IO.File.Exists(request.File.FullPath));
    }
}

namespace Microsoft.Maui.Controls
{
    /// <summary>
    /// The UI loop: one thread runs what is posted to it, in order. The host (or a test's driver) pumps it;
    /// async continuations of the app come back to it through its SynchronizationContext.
    /// </summary>
    public sealed class Dispatcher : SynchronizationContext
    {
        public static Dispatcher Main { get; } = new();

        readonly BlockingCollection<Action> _queue = new();
        int _busy;

        public void Dispatch(Action action) => _queue.Add(action);

        public override void Post(SendOrPostCallback d, object? state) => Dispatch(() => d(state));

        /// <summary>Makes the calling thread the UI thread.</summary>
        public void Attach() => SetSynchronizationContext(this);

        /// <summary>Async void handlers running on the loop (their awaits count as pending work).</summary>
        public override void OperationStarted() => Interlocked.Increment(ref _busy);
        public override void OperationCompleted() => Interlocked.Decrement(ref _busy);

        /// <summary>
        /// Runs posted work for at least <paramref name="duration"/>, then while async handlers are still
        /// running (ten seconds at most) and until nothing has come for a short while.
        /// </summary>
        public void Run(TimeSpan duration)
        {
            var quiet = TimeSpan.FromMilliseconds(50);
            var end = DateTime.UtcNow + duration;
            var cap = end + TimeSpan.FromSeconds(10);
            var lastWork = DateTime.UtcNow;
            while (true)
            {
                var now = DateTime.UtcNow;
                if (now >= cap) break;
                if (now >= end && now - lastWork >= quiet && Volatile.Read(ref _busy) <= 0) break;
                if (_queue.TryTake(out var action, 5))
                {
                    lastWork = DateTime.UtcNow;
                    try { action(); }
                    catch (Exception e) { UnhandledException?.Invoke(e); }
                }
            }
        }

        /// <summary>What the host does with an exception a posted action lets out (an async void handler's).</summary>
        public Action<Exception>? UnhandledException { get; set; }
    }

    /// <summary>Where alerts, action sheets and prompts go: the host prints and answers them.</summary>
    public interface IHostUi
    {
        Task<bool> AlertAsync(string title, string message, string? accept, string cancel);
        Task<string?> ActionSheetAsync(string title, string? cancel, string? destruction, string[] buttons);
        Task<string?> PromptAsync(string title, string message, string accept, string cancel, string? placeholder, string? initialValue);
    }

    public static class HostUi
    {
        /// <summary>Set by the host; until then every alert is accepted and every prompt gets its initial value.</summary>
        public static IHostUi Current { get; set; } = new AcceptAll();

        sealed class AcceptAll : IHostUi
        {
            public Task<bool> AlertAsync(string title, string message, string? accept, string cancel) => Task.FromResult(accept != null);
            public Task<string?> ActionSheetAsync(string title, string? cancel, string? destruction, string[] buttons) => Task.FromResult(buttons.FirstOrDefault());
            public Task<string?> PromptAsync(string title, string message, string accept, string cancel, string? placeholder, string? initialValue) => Task.FromResult(initialValue);
        }
    }

    /// <summary>The curves the app names; animations draw no frames, so none is evaluated.</summary>
    public class Easing
    {
        public static readonly Easing Linear = new(), CubicIn = new(), CubicOut = new(), CubicInOut = new();
    }

    /// <summary>Animations set their end value and complete (no frames are drawn).</summary>
    public static class ViewExtensions
    {
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing? easing = null) { view.Opacity = opacity; return Done(); }
        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing? easing = null) { view.Scale = scale; return Done(); }
        public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length = 250, Easing? easing = null)
        { view.TranslationX = x; view.TranslationY = y; return Done(); }
        static Task<bool> Done() => Task.FromResult(false);
    }
}
