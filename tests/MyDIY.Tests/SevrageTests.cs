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
}
