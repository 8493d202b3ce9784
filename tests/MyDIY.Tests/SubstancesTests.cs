namespace MyDIY.Tests;

public class SubstancesTests
{
    [Fact]
    public void L_encyclopedie_se_filtre_par_recherche_et_par_categorie()
    {
        var d = TestApp.Show(new EncyclopedieSubstancesPage());
        var shown = d.RunAll("type SearchBox nitrosonornicotine", "show");
        Assert.Contains("Label LblFiltered 1\n", shown);
        Assert.Contains("Label - NNN\n", shown);

        shown = d.RunAll("type SearchBox ", "tap Métaux", "show");
        Assert.Contains("Label LblFiltered 16\n", shown);
        Assert.Contains("Label - Mercure\n", shown);
        Assert.DoesNotContain("Label - Benzène\n", shown);
    }

    [Fact]
    public void La_liste_des_aromes_dangereux_se_filtre_et_une_fiche_se_deplie()
    {
        var d = TestApp.Show(new DangerousAromasPage());
        var shown = d.RunAll("type SearchBox pentanedione", "show");
        Assert.Contains("Label LblCount 1 substance(s) sur 12\n", shown);
        Assert.Contains("Label - Acétyl propionyl\n", shown);
        Assert.DoesNotContain("Aussi appelé", shown);

        shown = d.RunAll("tap Acétyl propionyl", "show");
        Assert.Contains("Label - Aussi appelé : 2,3-pentanedione; pentanedione", shown);
    }

    [Fact]
    public void L_analyseur_reconnait_nom_et_alias_et_signale_l_inconnu_ou_l_entree_vide()
    {
        var d = TestApp.Show(new AnalyseurIngredientPage());
        Assert.Contains("Label LblResume Saisissez au moins un ingrédient.\n", d.RunAll("tap Analyser", "show"));

        var shown = d.RunAll("type EditorIngredients Coumarine, 2,3-butanedione; glycérine végétale", "tap Analyser", "show");
        Assert.Contains("Label LblResume 3 ingrédient(s) · 2 à éviter\n", shown);
        Assert.Contains("Label - 🟠 Coumarine — Coumarine (Élevée) : ", shown);
        Assert.Contains("Label - 🔴 2,3-butanedione — Diacétyle (Critique) : ", shown);
        Assert.Contains("Label - ⚪ glycérine végétale — non listé\n", shown);
    }
}
