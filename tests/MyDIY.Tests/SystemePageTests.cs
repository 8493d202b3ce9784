
namespace MyDIY.Tests;

[Collection("server")]
public class SystemePageTests
{
    [Fact]
    public void Les_actualites_les_versions_et_les_nouveautes_viennent_du_serveur()
    {
        var d = TestApp.Show(new SystemePage());
        Assert.Contains("Label - Bienvenue sur MyDIY — Retrouvez vos recettes", d.RunAll("wait 1000", "tap BtnNews", "show"));
        var about = d.RunAll("tap BtnAbout", "show");
        Assert.Contains("Label - v1.1.0 (Build 110) — 📅 2025-04-10 • Partage de recettes communautaires.", about);
        Assert.Contains("Label - Arômes — Recherche plus rapide dans la liste des arômes.", about);
    }

    [Fact]
    public void La_cle_est_refusee_et_la_mise_a_jour_trouvee_reste_bloquee_par_la_licence()
    {
        var d = TestApp.Show(new SystemePage());
        var shown = d.RunAll("tap BtnLicence", "type EntryLicenceKey ABCD-1234-EFGH", "tap BtnActivate", "wait 1000", "show");
        Assert.Contains("LICENCE INACTIVE", shown);
        Assert.DoesNotContain("LICENCE ACTIVE", shown);
        Assert.Null(LicenceDecoderService.Instance.Privileges);

        shown = d.RunAll("tap BtnUpdate", "tap BtnCheckUpdate", "wait 1000", "show");
        Assert.Contains("Version trouvée : v1.1.0", shown);
        Assert.Equal("ALERT Mise à jour | Votre licence ne permet pas les mises à jour. | OK -> OK", Assert.Single(d.Alerts));
    }

    [Fact]
    public void Le_pseudo_du_membre_est_enregistre_relu_et_signe_les_partages()
    {
        var pseudo = "Vapoteur" + Guid.NewGuid().ToString("N")[..6];
        var d = TestApp.Show(new SystemePage());
        d.RunAll($"type EntryUsername {pseudo}", "tap ENREGISTRER");
        Assert.Contains($"Entry EntryUsername {pseudo}\n", TestApp.Show(new SystemePage()).Run("show"));
        Assert.Contains($"Entry EntryAuthor {pseudo}\n", TestApp.Show(new SharePage()).Run("show"));
    }
}
