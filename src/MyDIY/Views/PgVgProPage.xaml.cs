/*
 * Computes a PG/VG mix from a total volume and a PG percentage, deriving each part's volume and
 * approximate mass, the mix density and a viscosity label, then writing them to labels. Recalc
 * runs when the page appears and on each input change, reading the entries fresh every time.
 */
using System.Globalization;

namespace MyDIY;

public partial class PgVgProPage : ContentPage
{
    public PgVgProPage()
    {
        InitializeComponent();
    }

    // ── Navigation ──
    private async void OnBackClicked(object s, TappedEventArgs e)
        => await Shell.Current.GoToAsync("..");

    // ── Recalcul auto ──
    protected override void OnAppearing()
    {
        base.OnAppearing();
        Recalc();
    }

    private void OnInputChanged(object s, TextChangedEventArgs e) => Recalc();

    private void Recalc()
    {
        double total = Parse(EntryVolume.Text, 100);
        double pctPg = Parse(EntryPg.Text, 50);

        // Parse already rejects negatives, so this only caps at 100; 150 becomes 100 and VG
        // becomes 0.
        pctPg = Math.Max(0, Math.Min(100, pctPg));
        double pctVg = 100 - pctPg;

        double volPg = total * pctPg / 100.0;
        double volVg = total * pctVg / 100.0;

        // Masses à partir des densités PG/VG
        double massPg = volPg * 1.038;
        // Example: 100 ml at 50% gives 51.9 g PG plus 63.05 g VG, 114.95 g in total.
        double massVg = volVg * 1.261;
        double massTotal = massPg + massVg;

        // Parse accepts a total of 0, so this guard avoids dividing by zero.
        double densiteMelange = total > 0 ? massTotal / total : 0;

        // Viscosité indicative (interpolée entre référence PG et VG)
        double visc = (pctPg / 100.0) * 40 + (pctVg / 100.0) * 1490;
        // At 50% PG the value is 20 + 745 = 765, which gives "Moyen".
        string viscoLabel = visc < 100 ? "Très fluide"
                          : visc < 400 ? "Fluide"
                          : visc < 800 ? "Moyen"
                          : visc < 1200 ? "Visqueux"
                          : "Très visqueux";

        // Affichage
        LblPgPct.Text = $"{pctPg:F0}%";
        LblVgPct.Text = $"{pctVg:F0}%";
        LblPgMl.Text = $"{volPg:F1} ml";
        LblPgG.Text = $"≈ {massPg:F1} g";
        LblVgMl.Text = $"{volVg:F1} ml";
        LblVgG.Text = $"≈ {massVg:F1} g";
        LblMasseTotal.Text = $"{massTotal:F1} g";
        LblDensite.Text = $"{densiteMelange:F3}";
        LblViscosite.Text = viscoLabel;
    }

    private static double Parse(string? text, double fallback)
    {
        string clean = (text ?? "").Replace(",", ".");
        // The comma swap lets "1,5" parse under the invariant culture; empty, unparsable or
        // negative text returns the fallback.
        if (double.TryParse(clean, NumberStyles.Any, CultureInfo.InvariantCulture, out double v) && v >= 0)
            return v;
        return fallback;
    }
}
