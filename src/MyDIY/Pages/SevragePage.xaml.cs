/*
 * Builds a nicotine tapering plan from four entry fields and redraws it each time the page appears
 * or any input changes. Recalc reads the current level, target level, total duration in weeks and
 * step length, splits the reduction evenly across steps, fills the summary labels, then rebuilds
 * PlanPanel with one row per step. Each row shows its week range, a progress bar scaled to the
 * starting level, and the step's mg values, with color chosen by level. Parse supplies a default
 * whenever a field is empty, unparsable or negative.
 */
using System.Globalization;

namespace MyDIY;

public partial class SevragePage : ContentPage
{
    public SevragePage()
    {
        InitializeComponent();
    }

    private async void OnBackClicked(object s, TappedEventArgs e) =>
        await Shell.Current.GoToAsync("..");

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Running Recalc here means the default plan is already shown before the user types
        // anything.
        Recalc();
    }

    /// <summary>
    /// Every keystroke in any entry rebuilds the whole plan.
    /// </summary>
    private void OnInputChanged(object s, TextChangedEventArgs e) => Recalc();

    private void Recalc()
    {
        // The fallbacks apply when a field is empty, unparsable or negative.
        double actuelle = Parse(EntryNicActuelle.Text, 12);
        double objectif = Parse(EntryNicObjectif.Text, 0);
        double dureeTotal = Parse(EntryDureeTotal.Text, 16);
        double palier = Parse(EntryPalier.Text, 4);
        // Zero is also replaced, so the division below never divides by zero.
        if (palier <= 0) palier = 4;
        if (dureeTotal <= 0) dureeTotal = 16;

        // Example: 16 weeks with 4-week steps gives 4 steps, while 10 weeks with 4-week steps
        // gives Ceiling(2.5) = 3, so a final short step covers the leftover weeks.
        int nbPaliers = (int)Math.Ceiling(dureeTotal / palier);
        if (nbPaliers < 1) nbPaliers = 1;
        double reductionTotale = actuelle - objectif;
        double perPalier = nbPaliers > 0 ? reductionTotale / nbPaliers : 0;

        LblNbPaliers.Text = nbPaliers.ToString();
        LblReductionParPalier.Text = $"{perPalier:F1} mg";
        LblDureeTotal.Text = $"{dureeTotal:F0} sem.";

        // === Plan semaine par semaine ===
        PlanPanel.Children.Clear();

        for (int i = 0; i < nbPaliers; i++)
        {
            // Example: 12 to 0 mg over 4 steps gives 3 mg per step, so i=0 runs 12→9 for S1→S4 and
            // i=3 runs 3→0 for S13→S16.
            double debut = actuelle - i * perPalier;
            double fin = Math.Max(objectif, actuelle - (i + 1) * perPalier);
            int semaineDeb = (int)(i * palier) + 1;
            // The Min trims the last step to the total duration, so 10 weeks with 4-week steps
            // ends with S9→S10 rather than S9→S12.
            int semaineFin = (int)Math.Min((i + 1) * palier, dureeTotal);

            string cPalier;
            // The color depends only on the step's starting level, from high (15 and up) down to
            // below 1.
            if (debut >= 15) cPalier = "#F43F5E";
            else if (debut >= 9) cPalier = "#F59E0B";
            else if (debut >= 4) cPalier = "#3B82F6";
            else if (debut >= 1) cPalier = "#10B981";
            else cPalier = "#8B5CF6";

            bool isLast = (i == nbPaliers - 1);

            var row = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(70) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(60) }
                },
                ColumnSpacing = 12,
            };

            // Semaines range
            var semaineBadge = new Border
            {
                BackgroundColor = Color.FromArgb("#F8FAFC"),
                Stroke = Color.FromArgb("#E2E8F0"),
                StrokeThickness = 1,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 8 },
                Padding = new Thickness(6, 4),
            };
            semaineBadge.Content = new Label
            {
                Text = $"S{semaineDeb}→S{semaineFin}",
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromArgb("#64748B"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            row.Add(semaineBadge, 0, 0);

            // Barre de progression
            double progress = actuelle > 0 ? debut / actuelle : 0;
            var progressBar = new ProgressBar
            {
                Progress = progress,
                ProgressColor = Color.FromArgb(cPalier),
                BackgroundColor = Color.FromArgb("#F1F5F9"),
                HeightRequest = 8,
                VerticalOptions = LayoutOptions.Center
            };

            // For smooth color-coded bar we use a solid-color ProgressBar
            row.Add(progressBar, 1, 0);

            // Valeurs
            var valuesLbl = new Label
            {
                Text = isLast ? $"{fin:F1} mg" : $"{debut:F1}→{fin:F1}",
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromArgb(cPalier),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
            };
            row.Add(valuesLbl, 2, 0);

            PlanPanel.Children.Add(row);

            // Separators go only between rows, never after the last one.
            if (!isLast)
            {
                PlanPanel.Children.Add(new BoxView
                {
                    Color = Color.FromArgb("#F1F5F9"),
                    HeightRequest = 1,
                });
            }
        }

        // Ligne d'arrivée
        if (Math.Abs(objectif) < 0.1)
        {
            var endBanner = new Border
            {
                BackgroundColor = Color.FromArgb("#F0FDF4"),
                StrokeThickness = 0,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 8 },
                Padding = new Thickness(12, 8),
                Margin = new Thickness(0, 4, 0, 0),
            };
            endBanner.Content = new Label
            {
                Text = $"🎉 Semaine {(int)dureeTotal + 1}+ : 0 mg/ml — Objectif atteint !",
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromArgb("#065F46"),
                LineBreakMode = LineBreakMode.WordWrap,
            };
            PlanPanel.Children.Add(endBanner);
        }
    }

    private static double Parse(string? text, double fallback)
    {
        double v;
        // Commas are turned into dots so that "1,5" reads as 1.5 under the invariant culture.
        return double.TryParse((text ?? "").Replace(",", "."), NumberStyles.Any,
            CultureInfo.InvariantCulture, out v) && v >= 0 ? v : fallback;
    }
}
