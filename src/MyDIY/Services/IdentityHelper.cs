using System.Net.Http.Json;

namespace MyDIY;

// Réponse du serveur de licences
public class LicenceResult
{
    public bool success { get; set; }
    public string message { get; set; }
    public LicencePrivileges privileges { get; set; }

    public string SecurityState => success ? "Valid" : "Refused";
}

public static class IdentityHelper
{
    // Demande au serveur d'activer la clé pour cet appareil
    public static async Task TryActivateLicence(string key, Action<LicenceResult> onResult, Action<string> onError)
    {
        try
        {
            using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
            var response = await client.PostAsJsonAsync($"{MauiProgram.DevUrl.TrimEnd('/')}/api/licence/activate".FixSpacesAndBackslashes().FixDoubleSlashes(),
                new { key, hardware_id = HardwareSecurityService.Instance.HardwareID });
            var result = await response.Content.ReadFromJsonAsync<LicenceResult>();
            LicenceDecoderService.Instance.Decode(result);
            onResult(result);
        }
        catch (Exception ex)
        {
            onError(ex.Message);
        }
    }
}
