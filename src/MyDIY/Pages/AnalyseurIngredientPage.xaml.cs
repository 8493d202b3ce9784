namespace MyDIY;

public partial class AnalyseurIngredientPage : ContentPage
{
    private readonly List<DangerousAroma> _dangers = DangerousAromasPage.Charger();

    public AnalyseurIngredientPage()
    {
        InitializeComponent();
    }

    private async void OnBackClicked(object s, TappedEventArgs e) => await Shell.Current.GoToAsync("..");

    private void OnAnalyserClicked(object s, EventArgs e)
    {
        var ingredients = (EditorIngredients.Text ?? "")
            .Split(["\n", ";", ", "], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        ResultsPanel.Children.Clear();
        if (ingredients.Length == 0)
        {
            LblResume.Text = "Saisissez au moins un ingrédient.";
            return;
        }

        int listes = 0;
        foreach (string ing in ingredients)
        {
            // Recherche par nom ou par alias dans la liste des substances à éviter
            var a = _dangers.FirstOrDefault(d => d.Nom.Equals(ing, StringComparison.OrdinalIgnoreCase)
                || d.Aliases.Split(';').Any(x => x.Trim().Equals(ing, StringComparison.OrdinalIgnoreCase)));
            if (a != null) listes++;
            ResultsPanel.Children.Add(new Label
            {
                Text      = a == null ? $"⚪ {ing} — non listé" : $"{a.DangerIcon} {ing} — {a.Nom} ({a.Niveau}) : {a.Raison}",
                FontSize  = 12,
                TextColor = Color.FromArgb(a?.DangerColor ?? "#475569"),
            });
        }
        LblResume.Text = $"{ingredients.Length} ingrédient(s) · {listes} à éviter";
    }
}
