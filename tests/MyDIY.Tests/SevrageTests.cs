namespace MyDIY.Tests;

public class SevrageTests
{
    [Fact]
    public void Le_journal_enregistre_se_relit_a_la_reouverture()
    {
        var note = "note " + Guid.NewGuid().ToString("N")[..8];
        var saved = TestApp.Show(new SevrageTabagiquePage())
            .RunAll("tap Journal", "tap 😤", "set SliderEnvie 7", "type EditorNote " + note, "tap Enregistrer");
        Assert.Contains("ALERT ✅ | Entrée enregistrée !", saved);

        var shown = TestApp.Show(new SevrageTabagiquePage()).RunAll("tap Journal", "show");
        Assert.Contains($"Label - 😤  {DateTime.Today:dd MMMM yyyy}\nLabel - {note}\nLabel - 7/10\n", shown);
    }

    [Fact]
    public void Mon_corps_suit_le_profil_saisi()
    {
        var shown = TestApp.Show(new SevrageTabagiquePage()).RunAll("type EntryCigJour 25", "type EntryPrixPaquet 12",
            $"set DateDebutVape {DateTime.Today.AddDays(-40):yyyy-MM-dd}", "tap Mon Corps", "show");
        Assert.Contains("Label - 🚬 Tabac : 15.00 €/jour pour 25 cigarettes.\n", shown);
        Assert.Equal(7, shown.Split("✅ Atteint").Length - 1);
    }
}
