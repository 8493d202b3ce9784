// Stand-in for the app maker's web server (news, versions, update manifest, community recipes, licence activation).
// Every answer comes from one JSON data file (--data <path>, else server-data.json here); it is created with a small seed when missing.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;

var builder = WebApplication.CreateBuilder(args);
var dataPath = Path.GetFullPath(builder.Configuration["data"] ?? "server-data.json");
var store = Store.Load(dataPath);
// Default address unless --urls / ASPNETCORE_URLS / DOTNET_URLS says otherwise.
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://localhost:5080");
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = null;   // keep the names as declared (the app's DTO names)
    o.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping;
});
var app = builder.Build();
app.Logger.LogInformation("Fichier de données : {Path}", dataPath);

static IResult Error(int status, string message) => Results.Json(new { error = message }, statusCode: status);

// ---- Update manifest (MainPage, src/Data/UpdateInfo.cs) ----
app.MapGet("/api_mydiy/version.json", (HttpRequest req) =>
{
    var v = store.Read(d => d.Latest());
    if (v == null) return Error(404, "Aucune version enregistrée.");
    return Results.Json(new
    {
        latest_version = v.Version,
        v.release_date,
        v.release_notes,
        download_url = $"{req.Scheme}://{req.Host}/downloads/MyDIY-{v.Version}.apk",
    });
});

app.MapGet("/downloads/{file}", (string file) =>
{
    var m = Regex.Match(file, @"^MyDIY-(\d+(?:\.\d+){0,3})\.apk$");
    var v = m.Success ? store.Read(d => d.Find(m.Groups[1].Value)) : null;
    if (v == null) return Error(404, $"Fichier inconnu : {file}");
    var body = $"MyDIY {v.Version} (build {v.build_number}, {v.release_date})\n" +
               "Paquet de démonstration servi par le serveur de remplacement.\n" + v.release_notes + "\n";
    return Results.File(System.Text.Encoding.UTF8.GetBytes(body), "application/vnd.android.package-archive", file);
});

// ---- REST API used by SystemePage: /api/v{version}/... ----
var api = app.MapGroup("/api/v{version}");

api.MapGet("/news/", () => store.Read(d =>
{
    var news = d.news.OrderByDescending(n => n.UploadDateTime).ThenByDescending(n => n.article_dealer_iD).ToList();
    return Results.Json(new { news, count = news.Count });
}));

api.MapGet("/versions/latest", () => store.Read(d =>
{
    var versions = d.versions.OrderByDescending(v => v.build_number).Take(10)
        .Select(v => new { v.build_number, v.Version, v.release_date, v.release_notes }).ToList();
    return Results.Json(new { versions, count = versions.Count });
}));

api.MapGet("/versions/whats-new", (string version) =>
{
    var v = store.Read(d => d.Find(version));
    if (v == null) return Error(404, $"Version inconnue : {version}");
    return Results.Json(new { v.build_number, version = v.Version, v.release_date, v.whats_new });
});

// ---- Community recipes (RecettePartage, default System.Text.Json names) ----
app.MapGet("/api/recettes", () => store.Read(d => Results.Json(d.recettes.OrderBy(r => r.Id).ToList())));

app.MapPost("/api/recettes", async (HttpRequest req) =>
{
    Recette? r;
    try { r = await JsonSerializer.DeserializeAsync<Recette>(req.Body, Store.Json); }
    catch (JsonException e) { return Error(400, $"JSON invalide : {e.Message}"); }
    if (r == null) return Error(400, "Recette manquante.");
    if (string.IsNullOrWhiteSpace(r.Nom)) return Error(400, "La recette doit avoir un nom (Nom).");
    if (string.IsNullOrWhiteSpace(r.auteur)) return Error(400, "La recette doit avoir un auteur (auteur).");
    store.Write(d =>
    {
        r.Id = d.recettes.Count == 0 ? 1 : d.recettes.Max(x => x.Id) + 1;
        d.recettes.Add(r);
    });
    return Results.Json(r, statusCode: 201);
});

// ---- Licence activation: this stand-in knows no key, so it always refuses ----
app.MapPost("/api/licence/activate", () =>
    Results.Json(new { success = false, message = "Licence refusée : clé inconnue ou invalide." }, statusCode: 403));

app.Run();

class ServerData
{
    public List<NewsItem> news { get; set; } = new();
    public List<VersionEntry> versions { get; set; } = new();
    public List<Recette> recettes { get; set; } = new();

    public VersionEntry? Latest() => versions.OrderByDescending(v => v.build_number).FirstOrDefault();
    public VersionEntry? Find(string version) => versions.FirstOrDefault(v => v.Version == version);
}

class NewsItem
{
    public int article_dealer_iD { get; set; }
    public string? ArticleTitle { get; set; }
    public string? ArticleContent { get; set; }
    public string? UploadDateTime { get; set; }
    public string? ImageName { get; set; }
}

class VersionEntry
{
    public int build_number { get; set; }
    public string? Version { get; set; }
    public string? release_date { get; set; }
    public string? release_notes { get; set; }
    public List<WhatsNewItem> whats_new { get; set; } = new();
}

class WhatsNewItem
{
    public string? title { get; set; }
    public string? description { get; set; }
}

class Recette
{
    public int Id { get; set; }
    public string? Nom { get; set; }
    public string? Image { get; set; }
    public string? auteur { get; set; }
    public string? Description { get; set; }
    public string? Categorie { get; set; }
    public string? Composition { get; set; }
    public string? Type { get; set; }
    public double moyenne_note { get; set; }
    public int nb_avis { get; set; }
}

class Store
{
    public static readonly JsonSerializerOptions Json = new()
    {
        PropertyNameCaseInsensitive = true,
        WriteIndented = true,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    readonly string _path;
    readonly ServerData _data;
    readonly object _lock = new();

    Store(string path, ServerData data) { _path = path; _data = data; }

    public static Store Load(string path)
    {
        if (File.Exists(path))
            return new Store(path, JsonSerializer.Deserialize<ServerData>(File.ReadAllText(path), Json) ?? new ServerData());
        var store = new Store(path, Seed());
        store.Save();
        return store;
    }

    public T Read<T>(Func<ServerData, T> f) { lock (_lock) return f(_data); }

    public void Write(Action<ServerData> f)
    {
        lock (_lock) { f(_data); Save(); }
    }

    void Save() => File.WriteAllText(_path, JsonSerializer.Serialize(_data, Json));

    static ServerData Seed() => new()
    {
        news =
        {
            new() { article_dealer_iD = 1, ArticleTitle = "Bienvenue sur MyDIY", UploadDateTime = "2025-01-15 09:00:00",
                    ArticleContent = "Retrouvez vos recettes, vos arômes et plus de trente outils pour le DIY." },
            new() { article_dealer_iD = 2, ArticleTitle = "Recettes de la communauté", UploadDateTime = "2025-03-02 18:30:00",
                    ArticleContent = "Partagez vos meilleures recettes et découvrez celles des autres membres." },
            new() { article_dealer_iD = 3, ArticleTitle = "Rappel sécurité", UploadDateTime = "2025-04-10 12:00:00",
                    ArticleContent = "Manipulez la nicotine avec des gants et rangez vos bases hors de portée des enfants." },
        },
        versions =
        {
            new() { build_number = 100, Version = "1.0.0", release_date = "2025-01-15", release_notes = "Première version publique.",
                    whats_new = { new() { title = "Formulation", description = "Calcul des recettes en ml et en gouttes." } } },
            new() { build_number = 101, Version = "1.0.1", release_date = "2025-02-20", release_notes = "Corrections et stabilité.",
                    whats_new = { new() { title = "Corrections", description = "Calcul du taux de nicotine corrigé." },
                                  new() { title = "Arômes", description = "Recherche plus rapide dans la liste des arômes." } } },
            new() { build_number = 110, Version = "1.1.0", release_date = "2025-04-10", release_notes = "Partage de recettes communautaires.",
                    whats_new = { new() { title = "Communauté", description = "Publiez et consultez les recettes partagées." } } },
        },
        recettes =
        {
            new() { Id = 1, Nom = "Tarte citron meringuée", auteur = "Marie", Categorie = "Gourmand", Type = "Recette",
                    Description = "Citron acidulé et meringue légère.", Composition = "Citron 4 %, Meringue 2 %, Biscuit 1 %",
                    moyenne_note = 4.5, nb_avis = 12 },
            new() { Id = 2, Nom = "Menthe glaciale", auteur = "Lucas", Categorie = "Frais", Type = "Recette",
                    Description = "Menthe poivrée bien fraîche.", Composition = "Menthe poivrée 5 %, Koolada 1 %",
                    moyenne_note = 0, nb_avis = 0 },
        },
    };
}
