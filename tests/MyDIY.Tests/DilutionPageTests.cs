namespace MyDIY.Tests;

public class DilutionPageTests
{
    [Fact]
    public void Le_volume_et_le_dosage_donnent_les_ml_d_arome_et_de_base()
    {
        var d = TestApp.Show(new DilutionPage());
        var shown = d.RunAll("type EntryVolume 50", "type EntryPercent 10", "show");
        Assert.Contains("Label LblAromaMl 5\n", shown);
        Assert.Contains("Label LblBaseMl 45\n", shown);
    }
}
