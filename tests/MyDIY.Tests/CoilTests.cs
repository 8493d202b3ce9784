using System.Globalization;
using Microsoft.Maui.Controls;

namespace MyDIY.Tests;

/// <summary>CoilProPage et CoilCalculatorPage, sur un téléphone français (virgule décimale).</summary>
public class CoilTests
{
    public CoilTests() => CultureInfo.CurrentCulture = new CultureInfo("fr-FR");

    [Fact]
    public void CoilPro_la_resistance_d_un_coil_Kanthal_26_AWG_suit_la_formule()
    {
        var shown = TestApp.Show(new CoilProPage()).RunAll("tap Coil", "type EntryWraps 6",
            "type EntryDiamInterne 2,5", "type EntryLegs 4", "type EntryNbCoils 2", "tap Parallel", "show");
        // R = ρ × (wraps × π(Ø + d) + 2 jambes) / section du fil
        double longueur = 6 * Math.PI * (2.5 + 0.405) / 1000 + 2 * 4 / 1000.0;
        double r = 1.39e-6 * longueur / (Math.PI * Math.Pow(0.405e-3 / 2, 2));
        Assert.Contains($"Label LblRes1 {r:F3}\n", shown);
        Assert.Contains($"Label LblResParallel {r / 2:F3}\n", shown);
        Assert.Contains($"Label LblResSerie {r * 2:F3}\n", shown);
    }

    [Fact]
    public void CoilPro_un_calibre_SWG_donne_l_AWG_le_plus_proche()
    {
        var shown = TestApp.Show(new CoilProPage()).RunAll("type EntrySWG 32", "show");
        Assert.Contains("Entry EntryAWG 30\n", shown);
        Assert.Contains("Label LblDiametre 0,274 mm\n", shown);
    }

    [Fact]
    public void CoilPro_la_plage_de_wattage_suit_la_resistance_et_la_surface()
    {
        var shown = TestApp.Show(new CoilProPage()).RunAll("tap Wattage", "type EntryResWatt 0,1",
            "type EntrySurface 200", "tap Cotton Bacon", "show");
        // optimal = 0,0035 × 200 × 1,15 / 0,1 = 8,05 W ; plage 65 % – 145 %
        Assert.Contains("Label LblWattMin 5\n", shown);
        Assert.Contains("Label LblWattOpt 8\n", shown);
        Assert.Contains("Label LblWattMax 12\n", shown);
        Assert.Contains("Label LblAmpere 8,97 A\n", shown);
        Assert.Contains("Résistance < 0.15Ω", shown);
    }

    [Fact]
    public void CoilCalculator_onglet_Ohm_avec_virgule_decimale()
    {
        var shown = TestApp.Show(new CoilCalculatorPage()).RunAll("type EntryWireDiameter 0,32",
            "type EntryInnerDiameter 2,5", "type EntryWrapsOhm 8", "type EntryVoltage 4,2", "tap Ni80", "tap Dual", "show");
        // 8 × π × 2,82 mm × 1,10e-6 / (π × 0,16² mm²) = 0,969 Ω, ÷ 2 en dual
        Assert.Contains("Label LblResistance 0,485\n", shown);
        Assert.Contains("Label LblWatts 36\n", shown);
        Assert.Contains("Label LblAmpere 8,7\n", shown);
        Assert.Contains("Label LblConfigInfo ⚡ Dual Coil (Parallèle)\n", shown);
    }

    [Fact]
    public void CoilCalculator_onglet_Wraps_depuis_une_resistance_cible()
    {
        var d = TestApp.Show(new CoilCalculatorPage());
        // Kanthal 0,4 mm sur 3 mm : 0,1233 Ω par spire
        var shown = d.RunAll("tap Wraps", "type EntryTargetOhm 0,5", "show");
        Assert.Contains("Label LblWrapsResult 4\n", shown);
        Assert.Contains("Label LblOhmFromWraps 0,493\n", shown);
        Assert.Contains("Slider SliderTargetOhm 0.5\n", shown);
        shown = d.RunAll("set SliderTargetOhm 0.75", "show");
        Assert.Contains("Label LblWrapsResult 6\n", shown);
        Assert.Contains("Slider SliderTargetOhm 0.75\n", shown);
        Assert.Contains("Entry EntryTargetOhm 0.75\n", shown);
    }

    [Fact]
    public void CoilPro_la_fiche_materiau_et_les_conseils_ont_un_fond_teinte_de_leur_couleur()
    {
        var page = new CoilProPage();
        TestApp.Show(page).RunAll("tap Wattage", "type EntryResWatt 0,1");
        // "#RRGGBB" + "22" : la couleur d'accent avec une faible opacité
        Border Carte(string texte)
        {
            Element? e = TestApp.Tree(page).OfType<Label>().First(l => l.Text.StartsWith(texte));
            while (e is not Border) e = e!.Parent;
            return (Border)e;
        }
        Assert.Equal("#EF444422", Carte("Alliage FeCrAl").BackgroundColor.ToRgbaHex(true));
        Assert.Equal("#F43F5E22", Carte("⚠️ Résistance < 0.15Ω").BackgroundColor.ToRgbaHex(true));
    }

    [Fact]
    public void LearningTracker_le_wattage_recommande_donne_le_score_optimal()
    {
        var tracker = LearningTracker.Instance;
        double score = tracker.ComputeEfficiencyScore(1, "KANTHAL", 27, 0.5, 60);
        Assert.Equal(100, score);
        Assert.StartsWith("🎯 Optimal", tracker.AdvisoryMessage(score, "KANTHAL", 60).message);
    }

    [Fact]
    public void CoilCalculator_onglet_Fil_suit_la_resistance_cible_et_compte_les_deux_coils_en_serie()
    {
        var d = TestApp.Show(new CoilCalculatorPage());
        // Kanthal 0,4 mm : 11,54 Ω/m ; 0,5 Ω → 43,3 mm + 10 mm de pattes
        var shown = d.RunAll("tap Fil", "type EntryTargetOhmWire 0,5", "show");
        Assert.Contains("Label LblWireLength 53\n", shown);
        // en série, chaque coil fait 0,25 Ω : 21,7 + 10 mm, deux coils
        shown = d.RunAll("tap Série", "show");
        Assert.Contains("Label LblWireLengthPerCoil 32\n", shown);
        Assert.Contains("Label LblWireLength 63\n", shown);
    }

    [Fact]
    public void CoilCalculator_onglet_Surface_suit_le_diametre_et_la_longueur_de_fil()
    {
        var shown = TestApp.Show(new CoilCalculatorPage()).RunAll("type EntryInnerDiameter 2,5", "tap Surface", "show");
        // π × 0,4 × (7 × π × 2,9) = 80 mm²
        Assert.Contains("Label LblSurface 80\n", shown);
    }

    [Fact]
    public void CoilCalculator_entre_25_et_30_A_conseille_une_batterie_d_au_moins_30_A()
    {
        var shown = TestApp.Show(new CoilCalculatorPage()).RunAll("type EntryKnownOhm 0,15", "type EntryVoltage 4,2", "show");
        Assert.Contains("Label LblBatteryInfo 28,0A — Utilisez une batterie ≥ 30A CDR\n", shown);
    }
}
