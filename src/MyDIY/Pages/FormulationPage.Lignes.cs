/*
 * Builds the rows of the formulation screen: a stock list whose selection adds an ingredient line,
 * and formula rows with percentage, volume and weight fields plus complete and remove buttons.
 * Each edited field goes through Saisir, which passes the value to Dispatch and then recomputes
 * totals with _recalculEnCours set. While that flag is set, the TextChanged handlers ignore text
 * rewritten by the recalculation. The header and the rows share the column layout from
 * ColonnesFormule.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MyDIY;

public partial class FormulationPage : ContentPage, INotifyPropertyChanged
{
    // ── Saisie en cours ──────────────────────────────────────
    private Entry? editFieldGrams, editFieldMl, editFieldPercent;
    private int LastLoadedRecipeId { get; set; }

    private Color ColorLab(string cle) => (Color)Resources[cle];

    // ── Stock → formule ──────────────────────────────────────
    private View ArticleStock()
    {
        var nom = new Label { FontSize = 13, TextColor = ColorLab("LabText"), Padding = new Thickness(16, 10) };
        nom.SetBinding(Label.TextProperty, nameof(Ingredient.Nom));
        return nom;
    }
    private void OnStockSelected(object? sender, SelectionChangedEventArgs e)
    {
        // Clearing the selection below raises this handler again with an empty selection, which
        // this check ends. It also lets the same ingredient be picked twice in a row.
        if (e.CurrentSelection.FirstOrDefault() is not Ingredient i) return;
        RecipeLines.Add(new RecipeLine { Nom = i.Nom });
        ((CollectionView)sender!).SelectedItem = null;
    }

    // Colonnes de la formule, communes à l'en-tête et aux lignes : nom, %, ml, g, ⇡, ×
    private static ColumnDefinitionCollection ColonnesFormule() => new(
        new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(76)), new ColumnDefinition(new GridLength(76)),
        new ColumnDefinition(new GridLength(80)), new ColumnDefinition(new GridLength(34)), new ColumnDefinition(new GridLength(34)));

    // ── Ligne de formule : nom, %, ml, g, ⇡, × ───────────────
    private View LigneRecette()
    {
        var ligne = new Grid
        {
            ColumnDefinitions = ColonnesFormule(),
            Padding = new Thickness(16, 6),
            ColumnSpacing = 6
        };
        var nom = new Label { FontSize = 13, FontAttributes = FontAttributes.Bold, TextColor = ColorLab("LabText"), VerticalOptions = LayoutOptions.Center };
        nom.SetBinding(Label.TextProperty, nameof(RecipeLine.Nom));
        ligne.Add(nom, 0);
        ligne.Add(ChampLigne("PCT", nameof(RecipeLine.PourcentageIngredient), "{0:0.#}"), 1);
        ligne.Add(ChampLigne("ML", nameof(RecipeLine.VolumeDispenseMl), "{0:0.#}"), 2);
        ligne.Add(ChampLigne("G", nameof(RecipeLine.GramsRequis), "{0:0.##}"), 3);

        // ⇡ : la ligne complète la formule à 100 %, × : la ligne est retirée
        var completer = new Button { Text = "⇡", FontSize = 11, FontAttributes = FontAttributes.Bold, TextColor = ColorLab("LabGreen"), BackgroundColor = Colors.Transparent, Padding = 0 };
        completer.Clicked += (s, e) =>
        {
            // The row's BindingContext is its RecipeLine, read at click time rather than captured
            // when the row is built.
            var line = (RecipeLine)ligne.BindingContext;
            // The target is 100 minus the other lines' percentages: with others at 30 and 45, this
            // line gets 25. If they already pass 100, the value is negative.
            Saisir("PCT", 100 - RecipeLines.Where(l => l != line).Sum(l => l.PourcentageIngredient), line);
        };
        var retirer = new Button { Text = "×", FontSize = 11, FontAttributes = FontAttributes.Bold, TextColor = Color.FromArgb("#F43F5E"), BackgroundColor = Colors.Transparent, Padding = 0 };
        retirer.Clicked += (s, e) =>
        {
            RecipeLines.Remove((RecipeLine)ligne.BindingContext);
            // Totals are recomputed here directly because removal does not go through Saisir.
            MettreAJourTotaux();
        };
        ligne.Add(completer, 4);
        ligne.Add(retirer, 5);
        return ligne;
    }
    private Entry ChampLigne(string field, string chemin, string format)
    {
        var champ = new Entry { Style = (Style)Resources["FieldEntry"] };
        // OneWay, so typed text reaches the line only through Saisir, never through the binding.
        champ.SetBinding(Entry.TextProperty, chemin, BindingMode.OneWay, stringFormat: format);
        champ.TextChanged += (s, e) =>
        {
            // Seule la saisie compte : ni la création de la ligne, ni les recalculs
            if (_recalculEnCours || e.OldTextValue == null || !double.TryParse(e.NewTextValue, out var v)) return;
            Saisir(field, v, (RecipeLine)champ.BindingContext);
        };
        return champ;
    }
    private void Saisir(string field, double v, RecipeLine line)
    {
        Dispatch(field, v, line);
        // The flag is reset in finally so an exception in the totals cannot leave every field
        // ignoring input.
        _recalculEnCours = true;
        try { MettreAJourTotaux(); }
        finally { _recalculEnCours = false; }
    }
}
