using System.Net.Http.Json;

namespace MyDIY;

// Partie distante : les recettes de la communauté sur le serveur MyDIY
public partial class DataService
{
    private static readonly HttpClient _cloud = new() { Timeout = TimeSpan.FromSeconds(15) };

    private static string RecettesUrl => $"{MauiProgram.DevUrl.TrimEnd('/')}/api/recettes";

    public async Task<List<RecettePartage>> GetRemoteRecipesAsync()
    {
        return await _cloud.GetFromJsonAsync<List<RecettePartage>>(RecettesUrl) ?? new List<RecettePartage>();
    }

    // Publie la recette ; false si le serveur la refuse ou ne répond pas
    public async Task<bool> ShareRecipeAsync(RecettePartage recette)
    {
        try
        {
            var response = await _cloud.PostAsJsonAsync(RecettesUrl, recette);
            return response.IsSuccessStatusCode;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
