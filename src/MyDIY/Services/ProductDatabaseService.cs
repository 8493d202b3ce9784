namespace MyDIY;

// Les produits du stock (arômes DIY et Mixologie) pour l'aromathèque, dans la base locale
public class ProductDatabaseService
{
    public List<Ingredient> DbIngredients { get; } = new();

    // Relit les produits du fichier
    public async Task InitAsync()
    {
        using var db = DatabaseService.Ouvrir();
        DbIngredients.Clear();
        DbIngredients.AddRange(db.Table<Ingredient>().ToList());
    }

    // Arômes de démonstration quand la table est vide
    public async Task SeedMeldavoDemoDataAsync()
    {
        using (var db = DatabaseService.Ouvrir())
            if (db.Table<Ingredient>().Count() > 0) return;

        foreach (var (nom, marque, famille, stock, dosage, diy) in new[]
        {
            ("Fraise des bois", "Capella",     "Fruité",   30, 5.0, true),
            ("Custard vanille", "TPA",         "Gourmand",  8, 6.0, true),
            ("Menthe glaciale", "Inawera",     "Frais",     0, 3.0, true),
            ("Blond classique", "Flavour Art", "Tabac",    25, 8.0, true),
            ("Mojito",          "Meldavo",     "Alcool",   20, 2.0, false),
            ("Pêche blanche",   "Meldavo",     "Fruité",    5, 2.0, false),
        })
            await AddAromeAsync(new Ingredient
            {
                Nom = nom, Type = "Arôme", Marque = marque, FamilleArome = famille,
                QuantiteStock = stock, StockAlerteSeuil = 10, DosageRecommande = dosage, IsDiy = diy,
            });
    }

    // Enregistré et ajouté à DbIngredients avant de rendre la main
    public async Task AddAromeAsync(Ingredient arome)
    {
        using var db = DatabaseService.Ouvrir();
        db.Insert(arome);
        DbIngredients.Add(arome);
    }
}
