/*
 * Renders a maintenance guide for three device types from a static table of data. The constructor
 * builds a row of type cards and then calls ApplyType. ApplyType is also wired to each card's tap,
 * so it is the single path for switching types: it records the type, clears the checklist ticks,
 * redraws the selector so the highlight moves, and then rebuilds the checklist, frequency, alert
 * and lifetime panels from the matching Data entry. Checklist ticks live only in _done and are
 * lost on every type switch. Each Build method clears its panel before adding to it, so rebuilding
 * replaces the content rather than appending to it.
 */
using Microsoft.Maui.Controls.Shapes;

namespace MyDIY;

public partial class EntretienPage : ContentPage
{
    /// <summary>
    /// The selected type key. BuildTypeSelector compares each card's text against it to decide
    /// which card is highlighted, and ApplyType overwrites it before any redraw.
    /// </summary>
    private string _type = "Clearomiseur";
    /// <summary>
    /// Tick state for the checklist, keyed by the item's text. A missing key counts as unticked, so
    /// two identical item strings would share one state. ApplyType empties it on every call.
    /// </summary>
    private readonly Dictionary<string, bool> _done = new();

    public EntretienPage()
    {
        // The XAML-generated panels are assigned here, so this must run before any Build method
        // touches them.
        InitializeComponent();
        BuildTypeSelector();
        // The argument must be one of the Data keys, or the four content panels stay empty.
        // ApplyType also redraws the selector, so the cards built on the previous line are
        // replaced at once.
        ApplyType("Clearomiseur");
    }

    /// <summary>
    /// In Shell routing, ".." navigates back one level. Event handlers return void, so the await is
    /// wrapped in async void.
    /// </summary>
    private async void OnBackClicked(object s, TappedEventArgs e) =>
        await Shell.Current.GoToAsync("..");

    // ── TYPE SELECTOR ────────────────────────────────────────
    private void BuildTypeSelector()
    {
        // This runs on every type change, and without the Clear the cards would pile up.
        TypePanel.Children.Clear();
        // These labels double as the Data keys. A label missing from Data would still get a card,
        // but tapping it would only redraw the selector and leave the previous type's panels on
        // screen.
        var types = new[] { "Clearomiseur", "Pod / AIO", "Box Mod" };
        foreach (var t in types)
        {
            // Exactly one card is active when _type holds one of these three strings.
            bool active = t == _type;
            var card = new Border
            {
                BackgroundColor = active
                    ? Color.FromArgb("#3B82F6")
                    : Colors.White,
                Stroke = active ? Color.FromArgb("#3B82F6") : Color.FromArgb("#E2E8F0"),
                StrokeThickness = 1.5,
                StrokeShape = new RoundRectangle { CornerRadius = 10 },
                Padding = new Microsoft.Maui.Thickness(14, 8)
            };
            card.Content = new Label
            {
                Text = t,
                FontSize = 12,
                FontAttributes = active ? FontAttributes.Bold : FontAttributes.None,
                TextColor = active ? Colors.White : Color.FromArgb("#475569")
            };
            var tap = new TapGestureRecognizer();
            // The foreach variable is scoped to each iteration, so each lambda captures its own
            // card's label and applies that type.
            tap.Tapped += (_, _) => ApplyType(t);
            card.GestureRecognizers.Add(tap);
            TypePanel.Children.Add(card);
        }
    }

    // ── APPLY TYPE ───────────────────────────────────────────
    private void ApplyType(string type)
    {
        // This is set before BuildTypeSelector so the redrawn cards highlight the new type.
        _type = type;
        // Clearing before BuildChecklist makes the new list start fully unticked. Tapping the
        // already active card also resets the ticks.
        _done.Clear();
        BuildTypeSelector();

        if (!Data.ContainsKey(type)) return;
        // The tuple is unpacked by position, so its element order in Data must stay frequencies,
        // alerts, lifetimes, checklist.
        var (freqs, alertes, durees, checklist) = Data[type];

        BuildChecklist(checklist);
        BuildFrequences(freqs);
        BuildAlertes(alertes);
        BuildDurees(durees);
    }

    // ── CHECKLIST ────────────────────────────────────────────
    private void BuildChecklist(string[] items)
    {
        ChecklistPanel.Children.Clear();
        foreach (var item in items)
        {
            // This reads false both when the item has never been tapped and when it was toggled
            // back off.
            bool done = _done.TryGetValue(item, out bool d) && d;

            // The first column is 28 wide and holds the 22-pixel tick box. The star column gives
            // the label the rest of the row.
            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new(28),
                    new(GridLength.Star),
                },
                ColumnSpacing = 10
            };

            var check = new Border
            {
                WidthRequest = 22,
                HeightRequest = 22,
                BackgroundColor = done ? Color.FromArgb("#10B981") : Colors.White,
                Stroke = done ? Color.FromArgb("#10B981") : Color.FromArgb("#CBD5E1"),
                StrokeThickness = 1.5,
                StrokeShape = new RoundRectangle { CornerRadius = 6 },
                VerticalOptions = LayoutOptions.Center
            };
            // When an item is not done the text is empty, so only the bordered white square shows.
            check.Content = new Label
            {
                Text = done ? "✓" : "",
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                TextColor = Colors.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            grid.Add(check, 0, 0);

            grid.Add(new Label
            {
                Text = item, FontSize = 12,
                TextColor = Color.FromArgb(done ? "#10B981" : "#1E293B"),
                VerticalOptions = LayoutOptions.Center,
                TextDecorations = done ? TextDecorations.Strikethrough : TextDecorations.None
            }, 1, 0);

            var tap = new TapGestureRecognizer();
            // This flips the state. A missing key gives TryGetValue false, so !false yields true
            // (ticked). A stored true gives !true || !true, which is false. A stored false gives
            // true. The whole list is then rebuilt from the captured items array, which replaces
            // every row, including the tapped one.
            tap.Tapped += (_, _) => { _done[item] = !_done.TryGetValue(item, out bool s) || !s; BuildChecklist(items); };
            grid.GestureRecognizers.Add(tap);
            ChecklistPanel.Children.Add(grid);
        }
    }

    // ── FRÉQUENCES ───────────────────────────────────────────
    private void BuildFrequences(FreqItem[] items)
    {
        FrequencesPanel.Children.Clear();

        for (int idx = 0; idx < items.Length; idx++)
        {
            // The values are unpacked by position from the record, in the order Action, Freq,
            // Prio, PrioBg, PrioFg.
            var (action, freq, prio, prioBg, prioFg) = items[idx];
            // Rows alternate in color: index 0 is white, index 1 is #FAFAFA, index 2 is white
            // again, and so on.
            bool even = idx % 2 == 0;
            // The action text takes the remaining width. The frequency, priority badge and box
            // columns are fixed at 80, 90 and 50.
            var row = new Grid
            {
                ColumnDefinitions =
                {
                    new(GridLength.Star),
                    new(80),
                    new(90),
                    new(50),
                },
                Padding = new Microsoft.Maui.Thickness(16, 10),
                BackgroundColor = even ? Colors.White : Color.FromArgb("#FAFAFA")
            };
            row.Add(new Label { Text = action, FontSize = 12, TextColor = Color.FromArgb("#1E293B"), VerticalOptions = LayoutOptions.Center }, 0, 0);
            row.Add(new Label { Text = freq, FontSize = 11, TextColor = Color.FromArgb("#64748B"), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center }, 1, 0);
            // The badge colors come from hex strings in Data, which Color.FromArgb parses. Each
            // priority level carries its own background and text pair.
            row.Add(new Border { BackgroundColor = Color.FromArgb(prioBg), StrokeThickness = 0, StrokeShape = new RoundRectangle { CornerRadius = 6 }, Padding = new Microsoft.Maui.Thickness(8, 3), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center,
                Content = new Label { Text = prio, FontSize = 9, FontAttributes = FontAttributes.Bold, TextColor = Color.FromArgb(prioFg) } }, 2, 0);
            // This box is a static glyph with no tap handler and is not linked to _done.
            row.Add(new Label { Text = "☐", FontSize = 16, TextColor = Color.FromArgb("#CBD5E1"), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center }, 3, 0);
            FrequencesPanel.Children.Add(row);
            // A one-pixel divider follows every row, including the last.
            FrequencesPanel.Children.Add(new BoxView { HeightRequest = 1, Color = Color.FromArgb("#F1F5F9") });
        }
    }

    // ── ALERTES ──────────────────────────────────────────────
    private void BuildAlertes(AlerteItem[] items)
    {
        AlertesPanel.Children.Clear();
        // Positional records supply the Deconstruct used here, in the order Emoji, Signal, Action.
        foreach (var (emoji, signal, action) in items)
        {
            var row = new HorizontalStackLayout { Spacing = 10 };
            row.Add(new Label { Text = emoji, FontSize = 18 });
            var text = new VerticalStackLayout { Spacing = 2 };
            text.Add(new Label { Text = signal, FontSize = 12, FontAttributes = FontAttributes.Bold, TextColor = Color.FromArgb("#991B1B") });
            // Word wrapping lets long advice span several lines inside the horizontal row.
            text.Add(new Label { Text = action, FontSize = 11, TextColor = Color.FromArgb("#7F1D1D"), LineBreakMode = LineBreakMode.WordWrap });
            row.Add(text);
            AlertesPanel.Children.Add(row);
        }
    }

    // ── DURÉE DE VIE ─────────────────────────────────────────
    private void BuildDurees(DureeItem[] items)
    {
        DureeViePanel.Children.Clear();
        foreach (var (piece, duree, condition) in items)
        {
            // The piece and duration columns are fixed at 110 and 100. The condition column fills
            // the rest and wraps.
            var grid = new Grid
            {
                ColumnDefinitions = { new(110), new(100), new(GridLength.Star) },
                ColumnSpacing = 10
            };
            grid.Add(new Label { Text = piece, FontSize = 12, FontAttributes = FontAttributes.Bold, TextColor = Color.FromArgb("#92400E") }, 0, 0);
            grid.Add(new Label { Text = duree, FontSize = 12, FontAttributes = FontAttributes.Bold, TextColor = Color.FromArgb("#F59E0B") }, 1, 0);
            grid.Add(new Label { Text = condition, FontSize = 11, TextColor = Color.FromArgb("#78350F"), LineBreakMode = LineBreakMode.WordWrap }, 2, 0);
            DureeViePanel.Children.Add(grid);
        }
    }

    // ── DATA ─────────────────────────────────────────────────
    record FreqItem(string Action, string Freq, string Prio, string PrioBg, string PrioFg);
    /// <summary>
    /// These positional records only carry display strings. Their parameter order sets the order
    /// the Build methods deconstruct in, so reordering a parameter silently swaps what each label
    /// shows.
    /// </summary>
    record AlerteItem(string Emoji, string Signal, string Action);
    record DureeItem(string Piece, string Duree, string Condition);

    /// <summary>
    /// This static table is shared by all page instances. Each key must match a selector label
    /// exactly, including the spaces and slash in "Pod / AIO". Each value is a tuple of
    /// frequencies, alerts, lifetimes and checklist steps, in the order ApplyType unpacks it. The
    /// array lengths differ per type and each panel simply shows as many rows as its array holds.
    /// </summary>
    static readonly Dictionary<string, (FreqItem[], AlerteItem[], DureeItem[], string[])> Data = new()
    {
        ["Clearomiseur"] = (
            new FreqItem[]
            {
                new("Remplir le réservoir", "Quand vide", "⚡ Urgente", "#FEF2F2", "#F43F5E"),
                new("Rincer le tank", "Chaque arôme", "🟡 Haute", "#FFFBEB", "#F59E0B"),
                new("Changer la résistance", "1–2 semaines", "🟡 Haute", "#FFFBEB", "#F59E0B"),
                new("Nettoyer le connector", "1 semaine", "🟢 Normale", "#F0FDF4", "#10B981"),
                new("Vérifier le joint", "1 mois", "🟢 Normale", "#F0FDF4", "#10B981"),
                new("Nettoyage complet", "1 mois", "🔵 Faible", "#EFF6FF", "#3B82F6"),
            },
            new AlerteItem[]
            {
                new("🔥", "Goût brûlé persistant", "Changez la résistance immédiatement."),
                new("💧", "Fuite de liquide au bas", "Vérifiez le joint et serrage des pièces."),
                new("⚫", "Résistance très noire/encrassée", "Remplacez. Ne nettoyez pas les résistances."),
                new("🔊", "Sifflement anormal", "Vérifiez l'étanchéité et la résistance."),
            },
            new DureeItem[]
            {
                new("Résistance", "1–2 semaines", "Usage modéré, liquides peu sucrés"),
                new("Joint silicone", "3–6 mois", "Remplacer si déformé ou fendu"),
                new("Tank/réservoir", "1–2 ans", "Remplacer si rayé ou fissuré"),
                new("Drip tip", "6 mois–2 ans", "Selon le matériau"),
            },
            new[] { "Vider complètement le tank", "Démonter toutes les pièces", "Rincer tank + drip tip à l'eau tiède", "Sécher 30 min à l'air", "Inspecter les joints", "Vérifier l'état de la résistance", "Remonter et amorcer 5 min avant usage" }
        ),
        ["Pod / AIO"] = (
            new FreqItem[]
            {
                new("Changer le pod/coil", "5–7 jours", "⚡ Urgente", "#FEF2F2", "#F43F5E"),
                new("Nettoyer les contacts", "1 semaine", "🟡 Haute", "#FFFBEB", "#F59E0B"),
                new("Recharger batterie", "Selon usage", "⚡ Urgente", "#FEF2F2", "#F43F5E"),
                new("Inspecter le port USB", "1 mois", "🟢 Normale", "#F0FDF4", "#10B981"),
            },
            new AlerteItem[]
            {
                new("🔥", "Goût brûlé", "Remplacez le pod/coil."),
                new("⚡", "Batterie qui chauffe", "Arrêtez immédiatement. Problème de charge."),
                new("💧", "Condensats dans le pod", "Videz et séchez les contacts."),
            },
            new DureeItem[]
            {
                new("Pod / coil", "5–10 jours", "Selon le liquide et l'usage"),
                new("Batterie", "6–18 mois", "Baisse de capacité progressive"),
                new("Appareil AIO", "1–3 ans", "Selon la qualité de fabrication"),
            },
            new[] { "Retirer le pod", "Essuyer les contacts magnétiques", "Vérifier le port de charge", "Inspecter le joint du pod", "Remettre un pod neuf si >7 jours", "Recharger entre 20% et 80% max" }
        ),
        ["Box Mod"] = (
            new FreqItem[]
            {
                new("Nettoyer connecteur 510", "1 semaine", "🟡 Haute", "#FFFBEB", "#F59E0B"),
                new("Vérifier l'isolant batteries", "1 semaine", "⚡ Urgente", "#FEF2F2", "#F43F5E"),
                new("Dépoussiérer ventilations", "2 semaines", "🟢 Normale", "#F0FDF4", "#10B981"),
                new("Recharger batteries", "Selon usage", "⚡ Urgente", "#FEF2F2", "#F43F5E"),
                new("Inspecter câbles internes", "3 mois", "🔵 Faible", "#EFF6FF", "#3B82F6"),
            },
            new AlerteItem[]
            {
                new("🔋", "Wrapper batterie abîmé", "Recouchez ou remplacez immédiatement."),
                new("⚡", "Mod qui chauffe anorm.", "Arrêt immédiat. Inspectez les batteries."),
                new("🔌", "Connecteur 510 desserré", "Ne pas forcer. Resserrez doucement."),
                new("💥", "Écran ou chip bug", "Mise à jour firmware ou SAV."),
            },
            new DureeItem[]
            {
                new("Batteries 18650", "6–12 mois intensif", "Selon CDR et cycles de charge"),
                new("Connecteur 510", "1–3 ans", "Selon fréquence de changement d'ato"),
                new("Box Mod", "2–5 ans", "Avec entretien régulier"),
            },
            new[] { "Retirer les batteries", "Nettoyer le connecteur 510 avec coton sec", "Inspecter le wrapper de chaque batterie", "Souffler les ventilations", "Vérifier les vis et panneaux", "Tester le chip (fire button, menu)", "Remettre les batteries vérifiées" }
        )
    };
}
