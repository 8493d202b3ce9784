using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;

namespace MyDIY.Tests;

[Collection("server")]
public class StartTests
{
    static Driver Start() => new Driver().Start(MauiProgram.CreateMauiApp);

    [Fact]
    public async Task Le_demarrage_charge_puis_montre_les_compteurs_de_l_accueil()
    {
        DataService.Instance.SauvegarderRecette(new Recipe { Nom = "Départ", VolumeTotal = 30 },
            new ObservableCollection<RecipeLine> { new() { Nom = "Fraise", PourcentageIngredient = 10 } });
        await new ProductDatabaseService().AddAromeAsync(new Ingredient { Nom = "Vanille départ", Type = "Arôme" });
        var db = new DatabaseService();
        var recettes = (await db.GetRecettesAsync()).Count;
        var aromes = (await db.GetStockAromesAsync()).Count;
        var enLigne = (await new DataService().GetRemoteRecipesAsync()).Count;

        var shown = Start().RunAll("show", "wait 12000", "show");

        Assert.Contains("PAGE LoadingPage\n", shown);
        Assert.EndsWith("PAGE MainPage", shown[..shown.IndexOf("\nLabel - MyDIY", shown.LastIndexOf("> show"))]);
        Assert.Contains($"Label LblHeaderRecettesCount {recettes}\n", shown);
        Assert.Contains($"Label LblCardAromesCount {aromes} Arômes\n", shown);
        Assert.Contains($"Label LblCardCloudCount {enLigne} en ligne\n", shown);
    }

    [Fact]
    public void Chaque_carte_de_l_accueil_ouvre_sa_page()
    {
        var d = Start();
        d.Run("wait 12000");
        foreach (var (carte, page) in new[] { ("ARÔMES", "AromesPage"), ("RECETTES", "RecettesPage"), ("PARTAGE", "PartagePage"),
                     ("Fabricants", "FabricantsPage"), ("Outils", "OutilsPage"), ("Modules", "ModulesPage"), ("Système", "SystemePage") })
        {
            Assert.DoesNotContain("ERROR", d.Run("tap " + carte));
            Assert.Equal(page, d.CurrentPage!.GetType().Name);
            d.Run("back");
        }
    }

    [Fact]
    public void Outils_ouvre_chaque_outil_installe_par_sa_route()
    {
        var d = Start();
        d.RunAll("wait 12000", "tap Outils");
        var ids = ((OutilsPage)d.CurrentPage!).VisibleTools.Select(t => t.Id).ToList();
        var tous = new[] { "dilution", "pgvg", "nicotine", "convert", "labels", "coil", "safety", "ventilation", "danger", "comparateur",
                     "sevrage", "pgvgpro", "autonomie", "toxicomp", "encyclopedie", "analyseur", "scoresante", "entretien", "comparmat",
                     "anticontref", "sevragecomplet", "coilpro", "accupro", "glossairemol" };
        foreach (var id in tous) Preferences.Set($"module_{id}_installed", true);
        d.RunAll("back", "tap Outils");
        var outils = d.CurrentPage!;
        var boutons = TestApp.Tree(outils).OfType<Button>().Where(b => b.Text == "OUVRIR").ToList();
        Assert.Equal(24, boutons.Count);
        foreach (var b in boutons)
        {
            b.SendClicked();
            var printed = d.Run("wait 50");
            Assert.DoesNotContain("EXCEPTION", printed);
            Assert.NotSame(outils, d.CurrentPage);
            d.Run("back");
        }
        foreach (var id in tous.Except(ids)) Preferences.Set($"module_{id}_installed", false);
    }

    [Fact]
    public void L_etat_de_mise_a_jour_suit_le_manifeste_du_serveur()
    {
        var url = Environment.GetEnvironmentVariable("MYDIY_DEV_URL");
        try
        {
            Assert.Contains("Label LblUpdateStatus État du logiciel : N'est pas à jour\n", Start().RunAll("go //main", "wait 1000", "show"));
            using (new TestServer("""{"versions":[{"build_number":101,"Version":"1.0.1"}]}"""))
                Assert.Contains("Label LblUpdateStatus État du logiciel : À jour\n", Start().RunAll("go //main", "wait 1000", "show"));
            Environment.SetEnvironmentVariable("MYDIY_DEV_URL", TestServer.FreeUrl());
            Assert.Contains("Label LblUpdateStatus État du logiciel : Inconnu\n", Start().RunAll("go //main", "wait 1000", "show"));
        }
        finally { Environment.SetEnvironmentVariable("MYDIY_DEV_URL", url); }
    }
}
