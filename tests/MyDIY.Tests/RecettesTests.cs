using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace MyDIY.Tests;

public class RecettesTests
{
    static RecettesTests()
    {
        Routing.RegisterRoute("formulation", typeof(FormulationPage));
        Routing.RegisterRoute("share", typeof(FauxPartage));
    }

    [Fact]
    public void Une_formule_adapte_pourcentages_ml_et_grammes_puis_se_rouvre_avec_ses_lignes_et_ses_puces()
    {
        using (var db = DatabaseService.Ouvrir())
            db.InsertAll(new[] { new Ingredient { Nom = "Fraise R1", Type = "Arôme", IsDiy = true }, new Ingredient { Nom = "Menthe R1", Type = "Arôme" } });
        var avant = Nombre(new DatabaseService().GetRecettesAsync());
        var d = TestApp.Show(new RecettesPage(new DatabaseService()));
        d.RunAll("tap Nouvelle recette", "type EntryNomRecette Givrée R1", "tap BtnCatMixo",
            "type TotalVolumeEntry 25", "tap Fraise R1", "tap Menthe R1", "type Fraise>#2 8", "type Menthe>#1 12");
        Assert.Equal("Fraise R1 32 8 7.36 Menthe R1 12 3 2.76 TOTAL 44 % 44 11 10.12", Formule(d));
        d.Run("type Fraise>#3 4.6");
        Assert.Equal("Fraise R1 20 5 4.6 Menthe R1 12 3 2.76 TOTAL 32 % 32 8 7.36", Formule(d));
        d.Run("tap Menthe>⇡");
        Assert.Equal("Menthe R1 80 20 18.4 Fraise R1 20 5 4.6 TOTAL 100 % 100 25 23", Formule(d));
        d.Run("type TotalVolumeEntry 50");
        Assert.Equal("Menthe R1 80 40 36.8 Fraise R1 20 10 9.2 TOTAL 100 % 100 50 46", Formule(d));
        d.Run("tap Fraise>×");
        Assert.Equal("Menthe R1 80 40 36.8 TOTAL 80 % 80 40 36.8", Formule(d));
        var lignes = Lignes(d.Run("show"));

        // Le statut n'est pas touché : la recette reste un brouillon
        var liste = d.RunAll("tap SAUVEGARDER", "show");
        Assert.Contains("ALERT Sauvegardé | 'Givrée R1' enregistré ! | OK -> OK", d.Alerts);
        Assert.Contains("Label - 🍹\n    Label - Givrée R1\n    Label - 50 ml\n    Label - Brouillon\n", liste);
        Assert.Equal(avant + 1, Nombre(new DatabaseService().GetRecettesAsync()));
        Assert.True(Nombre(new DatabaseService().GetStockAromesAsync()) >= 2);

        var rouverte = d.RunAll("tap Givrée R1", "show");
        Assert.Contains("Entry EntryNomRecette Givrée R1\n", rouverte);
        Assert.Equal(lignes, Lignes(rouverte));
        var puces = TestApp.Tree(d.CurrentPage!).OfType<Button>().ToList();
        Assert.Equal((Colors.White, Color.FromArgb("#EC4899")), (puces.First(b => b.Text == "🧪 DIY").BackgroundColor, puces.First(b => b.Text == "🍹 Mixo").BackgroundColor));
        Assert.Equal((Color.FromArgb("#F59E0B"), Colors.White), (puces.First(b => b.Text == "🟠 Brouillon").BackgroundColor, puces.First(b => b.Text == "✅ Validé").BackgroundColor));
        Assert.DoesNotContain("EXCEPTION", string.Join("", d.Alerts) + liste + rouverte);
    }

    [Fact]
    public void La_sauvegarde_refuse_un_nom_vide_puis_une_recette_sans_ligne()
    {
        var d = TestApp.Show(new RecettesPage(new DatabaseService()));
        d.RunAll("tap Nouvelle recette", "tap SAUVEGARDER", "type EntryNomRecette Vide R2", "tap SAUVEGARDER");
        Assert.Equal(new[] { "ALERT Validation | Le nom est obligatoire. | OK -> OK",
            "ALERT Stock | Ajoutez au moins un ingrédient. | OK -> OK" }, d.Alerts);
    }

    [Fact]
    public void Le_partage_envoie_nom_composition_et_description()
    {
        DataService.Instance.SauvegarderRecette(new Recipe { Nom = "Partage R3", VolumeTotal = 30 },
            new() { new RecipeLine { Nom = "Fraise", PourcentageIngredient = 60 }, new RecipeLine { Nom = "Menthe", PourcentageIngredient = 40 } });
        var d = TestApp.Show(new RecettesPage(new DatabaseService()));
        TestApp.Tree(d.CurrentPage!).OfType<Button>().First(b => (b.BindingContext as RecetteLocal)?.Nom == "Partage R3").SendClicked();
        d.Run("wait 0");
        var page = Assert.IsType<FauxPartage>(d.CurrentPage);
        Assert.Equal(("Partage R3", "Fraise : 60 %\nMenthe : 40 %", ""), (page.Nom, page.Composition, page.Desc));
    }

    [Fact]
    public void Le_filtre_de_categorie_du_stock_garde_la_recherche()
    {
        using (var db = DatabaseService.Ouvrir())
            db.InsertAll(new[] { new Ingredient { Nom = "Cerise R4", Type = "Arôme", IsDiy = true }, new Ingredient { Nom = "Poire R4", Type = "Arôme", IsDiy = true } });
        var vu = TestApp.Show(new FormulationPage()).RunAll("type SearchStock cerise r4", "tap BtnStockDiy", "show");
        Assert.Contains("Cerise R4", vu);
        Assert.DoesNotContain("Poire R4", vu);
    }

    static int Nombre<T>(Task<List<T>> liste) => liste.Result.Count;

    // Ce que montre la formule : nom, %, ml et g de chaque ligne, puis les totaux
    static string Formule(Driver d)
    {
        var vu = d.Run("show");
        return string.Join(" ", vu[vu.IndexOf("  -")..vu.IndexOf("Label LblTotalHint")].Split('\n').Select(l => l.Trim().Split(' ', 3))
            .Where(p => p.Length == 3 && p[0] is "Label" or "Entry").Select(p => p[2]));
    }

    static string Lignes(string shown) => shown[shown.IndexOf("  -")..shown.IndexOf("Label LblTotalPercent")];

    [QueryProperty(nameof(Nom), "name"), QueryProperty(nameof(Composition), "composition"), QueryProperty(nameof(Desc), "desc")]
    public class FauxPartage : ContentPage
    {
        public string? Nom { get; set; }
        public string? Composition { get; set; }
        public string? Desc { get; set; }
    }
}
