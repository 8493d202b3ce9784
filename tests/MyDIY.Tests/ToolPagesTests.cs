using System.Globalization;
using System.Text;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;

namespace MyDIY.Tests;

public class ToolPagesTests
{
    /// <summary>Shows the page, runs the commands, returns what the last "show" printed.</summary>
    static string Shown(Page page, params string[] commands) => TestApp.Show(page).RunAll(commands.Append("show").ToArray());

    [Fact]
    public void Dilution_donne_les_ml_d_arome_et_de_base()
    {
        var shown = Shown(new DilutionPage(), "type EntryVolume 50", "type EntryPercent 10");
        Assert.Contains("Label LblAromaMl 5\n", shown);
        Assert.Contains("Label LblBaseMl 45\n", shown);
    }

    [Fact]
    public void Nicotine_donne_les_boosters_et_la_base()
    {
        var shown = Shown(new NicotinePage(), "type EntryVolume 50", "type EntryRate 6");
        Assert.Contains("Label LblBoosterCount 1.5\n", shown);
        Assert.Contains("Label LblBaseMl 35\n", shown);
    }

    [Fact]
    public void Convert_passe_des_gouttes_aux_ml_selon_le_ratio()
    {
        var shown = Shown(new ConvertPage(), "type EntryDrops 60", "show", "tap Btn50");
        Assert.Contains("Entry EntryMl 2\n", shown);
        Assert.Contains("Entry EntryDrops 100\n", shown);
    }

    [Fact]
    public void PgVgPro_donne_volumes_et_viscosite()
    {
        var shown = Shown(new PgVgProPage(), "type EntryVolume 30", "type EntryPg 30");
        Assert.Contains("Label LblPgMl 9.0 ml\n", shown);
        Assert.Contains("Label LblVgMl 21.0 ml\n", shown);
        Assert.Contains("Label LblViscosite Visqueux\n", shown);
    }

    [Fact]
    public void ScoreSante_note_le_liquide()
    {
        var shown = Shown(new ScoreSantePage(), "type EntryNic 18", "type EntryWatts 90");
        Assert.Contains("Label LblScore 60\n", shown);
        Assert.Contains("Label LblGrade C — Correct\n", shown);
    }

    [Fact]
    public void AccuPro_donne_courant_et_CDR_requise()
    {
        var shown = Shown(new AccuProPage(), "type EntryResBuild 0.15", "type EntryWattBuild 100");
        Assert.Contains("Label LblCourant 25.8\n", shown);
        Assert.Contains("Label LblCdrRequis 32\n", shown);
    }

    [Fact]
    public void Labels_met_a_jour_l_apercu()
    {
        var shown = Shown(new LabelsPage(), "type EntryName Fraise", "type EntrySteep 7", "set EntryDate 2025-03-04", "type EntryWidth 80");
        Assert.Contains("Label PreviewName Fraise\n", shown);
        Assert.Contains("Label PreviewSteep 7j\n", shown);
        Assert.Contains("Label PreviewDate 04/03/2025\n", shown);
        Assert.Contains("Label LblDimensions APERÇU (80mm x 30mm)\n", shown);
    }

    [Fact]
    public void Labels_imprime_un_pdf_a_la_taille_de_l_etiquette()
    {
        var d = TestApp.Show(new LabelsPage());
        d.RunAll("type EntryName Fraise (test)", "type EntryWidth abc", "type EntryHeight 40", "tap IMPRIMER");
        Assert.Equal("ALERT Impression | Génération du PDF au format 60mm x 40mm... | OK -> OK", Assert.Single(d.Alerts));
        var pdf = File.ReadAllText(Path.Combine(FileSystem.CacheDirectory, "etiquette.pdf"), Encoding.Latin1);
        Assert.Contains("/MediaBox [0 0 170.08 113.39]", pdf);
        Assert.Contains("(Fraise \\(test\\)) Tj", pdf);
    }

    [Fact]
    public void SafetyChecker_calcule_courant_et_puissance()
    {
        var shown = Shown(new SafetyCheckerPage(), "type EntryBuildOhm 0.5");
        Assert.Contains("Label LblCurrentDraw 8.4 A\n", shown);
        Assert.Contains("Label LblActualWatts 35 W\n", shown);
    }

    [Fact]
    public void SafetyChecker_regule_suit_la_puissance_du_build()
    {
        // 20 W sur 0,5 Ω : V = √(20 × 0,5) = 3,16 V, I = 6,3 A
        var shown = Shown(new SafetyCheckerPage(), "type EntryBuildOhm 0.5", "type EntryBuildWatts 20");
        Assert.Contains("Label LblVoltageDrop 3.16 V\n", shown);
        Assert.Contains("Label LblCurrentDraw 6.3 A\n", shown);
        Assert.Contains("Label LblActualWatts 20 W\n", shown);
    }

    [Fact]
    public void SafetyChecker_en_serie_la_CDR_ne_s_additionne_pas()
    {
        // 8,4 V sur 0,3 Ω = 28 A, au-delà des 20 A que porte chaque batterie en série
        var shown = Shown(new SafetyCheckerPage(), "tap Méca Série", "tap 3+");
        Assert.Contains("Label LblVoltageDrop 8.40 V\n", shown);
        Assert.Contains("Label LblGlobalStatus Build DANGEREUX\n", shown);
        Assert.Contains("Label LblMinOhm 0.42 Ω\n", shown);
        Assert.Contains("Label LblBattLife ~11 min\n", shown);
    }

    [Fact]
    public void SafetyChecker_lit_les_decimales_sur_un_telephone_francais()
    {
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        try { Assert.Contains("Label LblCurrentDraw 8,4 A\n", Shown(new SafetyCheckerPage(), "type EntryBuildOhm 0,5")); }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void Ventilation_calcule_volume_et_vapeur()
    {
        var shown = Shown(new VentilationPage(), "tap Salon", "type EntryVapers 3");
        Assert.Contains("Label LblVolume 50.0 m³\n", shown);
        Assert.Contains("Label LblVaporHour 90 L\n", shown);
    }

    [Fact]
    public void Entretien_coche_une_etape_du_materiel_choisi()
    {
        var shown = Shown(new EntretienPage(), "tap Box Mod", "tap Retirer les batteries");
        Assert.Contains("Label - ✓\nLabel - Retirer les batteries\n", shown);
    }

    [Fact]
    public void ComparateurMateriel_recommande_selon_style_et_budget()
    {
        var shown = Shown(new ComparateurMaterielPage(), "type EntryBudget 5", "tap DTL");
        Assert.Contains("Label LblReco ⚙\uFE0F RDA (Rebuildable)\n", shown);
        Assert.Contains("budget de 5 €/mois", shown);
    }

    [Fact]
    public void AntiContrefacon_filtre_et_montre_la_marque()
    {
        var shown = Shown(new AntiContrefaconPage(), "type SearchMarque vap", "tap Vaporesso");
        Assert.DoesNotContain("Innokin", shown);
        Assert.Contains("Label LblMarqueNom Vaporesso\n", shown);
        Assert.Contains("Vérification en ligne", shown);
    }

    [Fact]
    public void Sevrage_planifie_les_paliers()
    {
        var shown = Shown(new SevragePage(), "type EntryNicActuelle 18", "type EntryDureeTotal 12", "type EntryPalier 3");
        Assert.Contains("Label LblNbPaliers 4\n", shown);
        Assert.Contains("Label LblReductionParPalier 4.5 mg\n", shown);

        // Une durée qui n'est pas un multiple du palier : le dernier palier s'arrête à la durée totale
        shown = Shown(new SevragePage(), "type EntryDureeTotal 10");
        Assert.Contains("Label - S9→S10\n", shown);
        Assert.Contains("Label - 🎉 Semaine 11+ : 0 mg/ml — Objectif atteint !\n", shown);
    }

    [Fact]
    public void GlossaireMoleculaire_cherche_les_molecules()
    {
        var shown = Shown(new GlossaireMoleculairePage(), "type SearchMol vanill");
        Assert.Contains("Label LblCount 2 mol.\n", shown);
        Assert.Contains("Label - Vanilline\n", shown);
    }

    [Fact]
    public void AccuPro_le_badge_de_format_et_la_piste_des_courbes_sont_teintes_de_leur_couleur()
    {
        var page = new AccuProPage();
        TestApp.Show(page).RunAll("tap Courbes");
        // "#RRGGBB" + "33" : la couleur de l'accu ou du courant avec une faible opacité
        var ligne = TestApp.Tree(page).OfType<HorizontalStackLayout>().First(h => h.Children.OfType<Label>().Any(l => l.Text == "Samsung 30Q"));
        Assert.Equal("#10B98133", ligne.Children.OfType<Border>().Single().BackgroundColor.ToRgbaHex(true));
        var piste = TestApp.Tree(page).OfType<Border>().First(b => b.Content is Border && b.HeightRequest == 50);
        Assert.Equal("#10B98133", piste.BackgroundColor.ToRgbaHex(true));
    }

    [Fact]
    public void GlossaireMoleculaire_fiche_en_teintes_legeres_et_seuil_a_sa_vraie_valeur()
    {
        var page = new GlossaireMoleculairePage();
        var shown = Shown(page, "type SearchMol vanilline");
        Assert.Contains("Label - SEUIL OLF.\nLabel - 2.2E-4\n", shown);

        string Fond(string texte) => TestApp.Tree(page).OfType<Border>() // la dernière : celle de la fiche, après les filtres
            .Last(b => b.Content is Label l && l.Text == texte).BackgroundColor.ToRgbaHex(true);
        Assert.Equal("#8B5CF622", Fond("Aldéhyde"));
        Assert.Equal("#8B5CF614", Fond("✅ Sûr aux concentrations standard < 5%. À haute dose peut jaunir les coils SS316L."));
    }
}
