using Microsoft.Maui.Controls;

namespace MyDIY.Tests;

public class RecettesTests
{
    static RecettesTests()
    {
        Routing.RegisterRoute("formulation", typeof(FormulationPage));
        Routing.RegisterRoute("share", typeof(FauxPartage));
    }

    [Fact]
    public void Une_recette_creee_est_listee_comptee_puis_rouverte_avec_ses_lignes()
    {
        using (var db = DatabaseService.Ouvrir())
            db.InsertAll(new[] { new Ingredient { Nom = "Fraise R1", Type = "Arôme", IsDiy = true }, new Ingredient { Nom = "Menthe R1", Type = "Arôme" } });
        var avant = Nombre(new DatabaseService().GetRecettesAsync());
        var d = TestApp.Show(new RecettesPage(new DatabaseService()));
        d.RunAll("tap Nouvelle recette", "type EntryNomRecette Givrée R1", "tap BtnCatMixo", "tap BtnStatutBrouillon",
            "type TotalVolumeEntry 50", "tap Fraise R1", "tap Menthe R1");
        Saisir(d, "Fraise R1", "10");
        Saisir(d, "Menthe R1", "5");
        var lignes = Lignes(d.Run("show"));
        Assert.DoesNotContain("Entry - 0\n", lignes);

        var liste = d.RunAll("tap SAUVEGARDER", "show");
        Assert.Contains("ALERT Sauvegardé | 'Givrée R1' enregistré ! | OK -> OK", d.Alerts);
        Assert.Contains("Label - 🍹\n    Label - Givrée R1\n    Label - 50 ml\n    Label - Brouillon\n", liste);
        Assert.Equal(avant + 1, Nombre(new DatabaseService().GetRecettesAsync()));
        Assert.True(Nombre(new DatabaseService().GetStockAromesAsync()) >= 2);

        var rouverte = d.RunAll("tap Givrée R1", "show");
        Assert.Contains("Entry EntryNomRecette Givrée R1\n", rouverte);
        Assert.Equal(lignes, Lignes(rouverte));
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
        Tous(d.CurrentPage!).OfType<Button>().First(b => (b.BindingContext as RecetteLocal)?.Nom == "Partage R3").SendClicked();
        d.Run("wait 0");
        var page = Assert.IsType<FauxPartage>(d.CurrentPage);
        Assert.Equal(("Partage R3", "Fraise : 60 %\nMenthe : 40 %", ""), (page.Nom, page.Composition, page.Desc));
    }

    static int Nombre<T>(Task<List<T>> liste) => liste.Result.Count;

    static IEnumerable<Element> Tous(Element e) => e.LogicalChildren.SelectMany(c => Tous(c).Prepend(c));

    // Tape le pourcentage d'une ligne de formule
    static void Saisir(Driver d, string nom, string pct)
    {
        Tous(d.CurrentPage!).OfType<Entry>().First(e => (e.BindingContext as RecipeLine)?.Nom == nom).Text = pct;
        d.Run("wait 0");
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
