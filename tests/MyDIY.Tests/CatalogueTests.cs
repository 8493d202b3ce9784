namespace MyDIY.Tests;

public class CatalogueTests
{
    static string Unique(string nom) => nom + Guid.NewGuid().ToString("N")[..6];

    static string[] AjouterFabricant(string nom) =>
        ["tap Ajouter", $"type currentFabricantEntry {nom}", "tap LblConfirm"];

    [Fact]
    public void Un_fabricant_et_une_recette_Mixo_ajoutes_sont_listes()
    {
        var (marque, produit) = (Unique("Marque"), Unique("Mojito"));
        var d = TestApp.Show(new FabricantsPage());
        var shown = d.RunAll([.. AjouterFabricant(marque), "tap Ajouter", "tap 🍹  MIXO", "type EntryPseudo Bob",
            $"type Open {produit}", "tap LblConfirm", "tap LblMixoTab", "show"]);
        Assert.Contains($"Label - {marque}\n", shown);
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
}
