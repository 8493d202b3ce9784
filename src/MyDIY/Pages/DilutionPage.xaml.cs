/*
 * Splits a mix volume into aroma and base millilitres from an aroma percentage, and sizes a gauge
 * bar to match. The split is recomputed at construction and whenever the calculate handler fires,
 * while the quick buttons only write their parameter into an entry.
 */
namespace MyDIY;

public partial class DilutionPage : ContentPage
{
    public DilutionPage()
    {
        InitializeComponent();
        // Fills the labels and gauge from the entries' starting text.
        PerformCalculation();
    }

    private void OnCalculate(object sender, TextChangedEventArgs e) => PerformCalculation();

    private void OnQuickVolumeClicked(object sender, EventArgs e)
    {
        if (sender is Button b) EntryVolume.Text = b.CommandParameter.ToString();
    }

    private void OnQuickPercentClicked(object sender, EventArgs e)
    {
        if (sender is Button b) EntryPercent.Text = b.CommandParameter.ToString();
    }

    private void PerformCalculation()
    {
        // Guards against a call before the named controls exist.
        if (EntryVolume == null || EntryPercent == null) return;

        // Unparsable or non-positive input returns early, so the last results stay on screen.
        if (!double.TryParse(EntryVolume.Text, out double volume) || volume <= 0) return;
        if (!double.TryParse(EntryPercent.Text, out double percent) || percent < 0) return;
        if (percent > 100) percent = 100;

        // Calcul
        double aromaMl = volume * (percent / 100.0);
        // Example: 50 ml at 10% gives 5 ml of aroma and 45 ml of base.
        double baseMl = volume - aromaMl;

        // Mise à jour Texte
        LblAromaMl.Text = aromaMl.ToString("0.#");
        LblBaseMl.Text = baseMl.ToString("0.#");
        LblGaugeText.Text = $"{percent}% Arôme";

        // Mise à jour Graphique
        double totalWidth = 300; // Largeur de référence du parent
        // The fill is in proportion to a fixed 300-unit width, so 25% gives 75.
        double fillWidth = (percent / 100.0) * totalWidth;
        
        GaugeFill.WidthRequest = fillWidth;
    }

    private async void OnBackClicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("..");
    }
}
