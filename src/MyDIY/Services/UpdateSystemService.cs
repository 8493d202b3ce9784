using System.Text.Json;

namespace MyDIY;

// Vérification et téléchargement des mises à jour sur le serveur MyDIY
public class UpdateSystemService
{
    public static UpdateSystemService Instance { get; } = new();

    private HttpClient _client;

    // Version installée (la même que CURRENT_VERSION de MainPage)
    public string CurrentVersion { get; } = "1.0.1";

    public void Initialize()
    {
        _client ??= new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
    }

    // Lit le manifeste {DevUrl}/api_mydiy/version.json et le compare à la version installée
    public async Task<UpdateCheckResult> CheckForUpdatesAsync()
    {
        try
        {
            var json = await _client.GetStringAsync($"{MauiProgram.DevUrl.TrimEnd('/')}/api_mydiy/version.json".FixSpacesAndBackslashes().FixDoubleSlashes());
            var manifest = JsonSerializer.Deserialize<UpdateInfo>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            if (Version.Parse(manifest.Latest_Version) > Version.Parse(CurrentVersion))
                return new UpdateCheckResult { HasUpdate = true, Manifest = manifest, Message = $"Version {manifest.Latest_Version} disponible" };
            return new UpdateCheckResult { Manifest = manifest, Message = "MyDIY est à jour" };
        }
        catch (Exception ex)
        {
            return new UpdateCheckResult { Message = $"Vérification impossible : {ex.Message}" };
        }
    }

    // Télécharge le paquet dans le cache puis le confie au système pour l'installation
    public async Task DownloadAndInstallUpdateAsync(UpdateInfo manifest)
    {
        var url = manifest.download_url.FixSpacesAndBackslashes().FixDoubleSlashes();
        var path = Path.Combine(FileSystem.CacheDirectory, Path.GetFileName(new Uri(url).LocalPath));
        await File.WriteAllBytesAsync(path, await _client.GetByteArrayAsync(url));
        await Launcher.OpenAsync(new OpenFileRequest($"MyDIY v{manifest.Latest_Version}", new ReadOnlyFile(path)));
    }
}

public class UpdateCheckResult
{
    public bool HasUpdate { get; set; }
    public UpdateInfo Manifest { get; set; }
    public string Message { get; set; }
}
