using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace MyDIY.Tests;

public class CatalogueTests
{
    static string Unique(string nom) => nom + Guid.NewGuid().ToString("N")[..6];

    static string[] AjouterFabricant(string nom) =>
        ["tap Ajouter", $"type currentFabricantEntry {nom}", "tap LblConfirm"];

    [Fact]
    public void Un_fabricant_ajoute_puis_renomme_et_une_recette_Mixo_ajoutee_sont_listes()
    {
        var (marque, renommee, produit) = (Unique("Marque"), Unique("Renommee"), Unique("Mojito"));
        var d = TestApp.Show(new FabricantsPage());
        var shown = d.RunAll([.. AjouterFabricant(marque), $"tap {marque}", $"type currentFabricantEntry {renommee}", "tap LblConfirm",
            "tap Ajouter", "tap 🍹  MIXO", "type EntryPseudo Bob", $"type Open {produit}", "tap LblConfirm", "tap LblMixoTab", "show"]);
        Assert.Contains($"Label - {renommee}\n", shown);
        Assert.DoesNotContain($"Label - {marque}\n", shown);
        Assert.Contains($"Label - {produit}\n", shown);
        Assert.Contains("par Bob", shown);
        Assert.Empty(d.Alerts);
    }

    [Fact]
    public void Un_second_fabricant_du_meme_nom_est_refuse()
    {
        var marque = Unique("TPA");
        var d = TestApp.Show(new FabricantsPage());
        d.RunAll([.. AjouterFabricant(marque), .. AjouterFabricant(marque)]);
        Assert.Equal(["ALERT Erreur | Impossible d'enregistrer la marque. | OK -> OK"], d.Alerts);
        Assert.Single(Database.Instance.GetAllBrands(), f => f.Nom == marque);
    }

    [Fact]
    public void La_recherche_et_la_bascule_DIY_Mixo_filtrent_les_produits()
    {
        var (mixo, diy) = (Unique("Fraise"), Unique("Citron"));
        Database.Instance.TryAddProduct(mixo, "Bob", 9.90m, 5, 10m, 30, famille: "Arôme", isMixo: true);
        Database.Instance.TryAddProduct(diy, "Bob", 9.90m, 5, 10m, 30, famille: "Arôme", isMixo: false);
        var d = TestApp.Show(new FabricantsPage());
        var shown = d.Run("show");
        Assert.Contains(diy, shown);
        Assert.DoesNotContain(mixo, shown);
        shown = d.RunAll("tap LblMixoTab", $"type SearchProducts {mixo[^6..]}", "show");
        Assert.Contains("LblCatalogueCount 1 produit(s)", shown);
        Assert.Contains(mixo, shown);
        Assert.DoesNotContain(diy, shown);
    }

    [Fact]
    public void Une_fiche_modifiee_garde_ses_valeurs_et_montre_son_nom()
    {
        var (nom, renomme) = (Unique("Base"), Unique("Booster"));
        Database.Instance.TryAddProduct(nom, "Zoe", 12.50m, 20, 30m, 14, famille: "Nicotine", isMixo: false);
        var d = TestApp.Show(new FabricantsPage());
        d.RunAll($"tap {nom}", $"type {nom} {renomme}", "tap LblConfirm");
        var p = Database.Instance.GetAllProducts().Single(x => x.Nom == renomme);
        Assert.Equal((12.50m, 20, 30m, 14, "Nicotine", false), (p.Prix, p.Dosage, p.Contenance, p.Maturation, p.Famille, p.IsMixo));

        // La ligne du nom (et des badges) de la fiche a une hauteur
        var nomLabel = TestApp.Tree(d.CurrentPage!).OfType<Label>().Single(l => l.Text == renomme);
        Assert.Equal(GridLength.Star, ((Grid)nomLabel.Parent!).RowDefinitions[(int)nomLabel.GetValue(Grid.RowProperty)!].Height);
    }

    [Fact]
    public void Une_fiche_modifiee_garde_son_type_et_n_ecrase_aucune_autre_fiche()
    {
        var (marque, produit) = (Unique("Marque"), Unique("Mojito"));
        Database.Instance.TryAddBrand(marque);
        Database.Instance.TryAddProduct(produit, "Bob", 9.90m, 5, 10m, 30, famille: "Arôme", isMixo: true);
        static string Fiches() => string.Join(";", Database.Instance.GetAllProducts().Select(p => $"{p.Id} {p.Nom}")
            .Concat(Database.Instance.GetAllBrands().Select(f => $"{f.Id} {f.Nom}")));
        var avant = Fiches();
        var d = TestApp.Show(new FabricantsPage());
        d.RunAll($"tap {marque}", "tap 🍹  MIXO", "tap LblConfirm",
            "tap LblMixoTab", $"tap {produit}", "tap 🧪  MODE DIY", "type currentFabricantEntry Pirate", "tap LblConfirm");
        Assert.Equal(avant, Fiches());
        Assert.Empty(d.Alerts);
    }

    static Ingredient Arome(string nom, string famille, int stock) =>
        new() { Nom = nom, Type = "Arôme", FamilleArome = famille, QuantiteStock = stock, StockAlerteSeuil = 10, IsDiy = true };

    [Fact]
    public async Task Un_arome_ajoute_est_liste_et_compte_dans_le_stock()
    {
        var nom = Unique("Rose");
        var d = TestApp.Show(new AromesPage(new ProductDatabaseService()));
        var avant = (await new DatabaseService().GetStockAromesAsync()).Count;
        var shown = d.RunAll("tap BtnAjouter", $"type EntryNom {nom}", "type EntryMarque Flavo", "tap 🌸 Floral",
            "type EntryQuantite 40", "type EntryDosage 3", "tap BtnConfirmAdd", "show");
        Assert.Contains($"Label - {nom}\n    Label - Flavo\n    Label - Floral\n    Label - 3%\n    Label - 40\n    Label - Idéal\n", shown);
        Assert.Equal(avant + 1, (await new DatabaseService().GetStockAromesAsync()).Count);
    }

    [Fact]
    public void L_ajout_refuse_un_arome_sans_nom()
    {
        var service = new ProductDatabaseService();
        var d = TestApp.Show(new AromesPage(service));
        var avant = service.DbIngredients.Count;
        d.RunAll("tap BtnAjouter", "tap BtnConfirmAdd");
        Assert.Equal(["ALERT Erreur | Veuillez saisir le nom de l'arôme. | OK -> OK"], d.Alerts);
        Assert.Equal(avant, service.DbIngredients.Count);
    }

    [Fact]
    public async Task Les_aromes_se_filtrent_par_famille_etat_et_recherche()
    {
        var (tabac, vide) = (Unique("Tabac"), Unique("Vide"));
        var service = new ProductDatabaseService();
        await service.AddAromeAsync(Arome(tabac, "Tabac", 50));
        await service.AddAromeAsync(Arome(vide, "Gourmand", 0));
        var d = TestApp.Show(new AromesPage(service));
        foreach (var (commandes, montre, cache) in new[]
        {
            (new[] { "tap 🍂 Tabac" }, tabac, vide),
            (new[] { "tap Tous", "tap Solde" }, vide, tabac),
            (new[] { "tap Effacer", $"type SearchTerminal {tabac[^6..]}" }, tabac, vide),
        })
        {
            var shown = d.RunAll([.. commandes, "show"]);
            Assert.Contains(montre, shown);
            Assert.DoesNotContain(cache, shown);
        }
    }
}
