namespace MyDIY.Tests;

public class CalculateursVapeTests
{
    [Fact]
    public void Le_comparateur_donne_les_couts_l_economie_et_les_cigarettes_evitees()
    {
        var d = TestApp.Show(new ComparateurPage());
        var shown = d.RunAll("type EntryCigJour 20", "type EntryPrixPaquet 12", "type EntryVapeMois 50", "show");
        Assert.Contains("Label LblCoutCigarette 365 € / 4380 €\n", shown);
        Assert.Contains("Label LblCoutVape 50 € / 600 €\n", shown);
        Assert.Contains("Label LblEconomie 315 € / 3780 €\n", shown);
        Assert.Contains("Label LblCigEvitees 7300\n", shown);

        Assert.Contains("Label LblEconomie —\n", d.RunAll("type EntryPrixPaquet ", "show"));
    }

    [Fact]
    public void L_autonomie_donne_les_tirees_et_les_jours_par_charge()
    {
        var d = TestApp.Show(new AutonomiePage());
        var shown = d.RunAll("type EntryMah 2500", "type EntryWatts 37", "type EntryDuree 3", "type EntryTireesJour 150", "show");
        Assert.Contains("Label LblTirees 300\n", shown);
        Assert.Contains("Label LblJours 2\n", shown);
        Assert.Contains("Label LblTirees 360\n", d.RunAll("type EntryDuree 2,5", "show"));

        Assert.Contains("Label LblTirees —\n", d.RunAll("type EntryWatts ", "show"));
    }
}
