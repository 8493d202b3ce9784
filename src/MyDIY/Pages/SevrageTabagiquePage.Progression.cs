/*
 * Builds, in code, the progress part of the smoking-cessation page: static cards for withdrawal
 * symptoms and body changes, a progress view computed from _dateDebut, _cigJour and _prixPaquet, a
 * milestone list, a mood picker and the daily journal save. Each builder clears its panel before
 * adding children, so it can be called again to redraw from the current field values.
 * RefreshProgression derives the elapsed days and the savings, fills the labels and sizes the bar.
 * It then hands the same day count to BuildJalons. Mood chips rebuild their own panel on every
 * tap, and saving a journal entry replaces any entry already dated today.
 */
using System.Text.Json;
using Microsoft.Maui.Controls.Shapes;

namespace MyDIY;

public partial class SevrageTabagiquePage : ContentPage
{
    private void BuildSymptomes()
    {
        // Clearing first means a repeated call redraws the cards instead of stacking duplicates
        // under the old ones.
        SymptoPanel.Children.Clear();

        // Each tuple holds an emoji, a title, an accent colour, a card background, the cause and
        // duration text, and the advice. The accent colours both the title and the advice text,
        // and all colours are hex strings parsed by Color.FromArgb.
        var symptomes = new[]
        {
            ("😤","Irritabilité / Anxiété","#F59E0B","#FFFBEB",
             "Cause : Manque de dopamine et de l'effet calmant de la nicotine.\nDurée : 3–7 jours typiquement.",
             "💡 Conseil : Vapez légèrement, respirez profondément 4-7-8, faites une courte marche. L'anxiété du manque dure max 5 minutes."),
            ("🧠","Difficultés de concentration","#8B5CF6","#F5F3FF",
             "Cause : La nicotine stimulait l'acétylcholine (neurotransmetteur de l'attention). Sans elle, la concentration baisse temporairement.\nDurée : 1–3 semaines.",
             "💡 Conseil : Vapez avant les tâches importantes. La concentration revient mieux qu'avant après 1 mois."),
            ("😴","Fatigue / Somnolence","#3B82F6","#EFF6FF",
             "Cause : Le CO disparaît et le cerveau reçoit plus d'oxygène — il doit se réadapter. Paradoxalement, cela provoque une somnolence transitoire.\nDurée : 1–2 semaines.",
             "💡 Conseil : Hydratez-vous davantage. Courtes siestes acceptables. L'énergie sera bien supérieure dans 3 semaines."),
            ("🍽️","Augmentation de l'appétit","#EC4899","#FDF2F8",
             "Cause : La nicotine supprimait l'appétit et accélérait le métabolisme de 10%. Sans elle, vous avez faim. C'est normal.\nDurée : 2–4 semaines.",
             "💡 Conseil : Vapez avant les repas. Grignotez des fruits / légumes. La prise de poids moyenne est de 2–4 kg, souvent temporaire."),
            ("🤧","Toux augmentée","#10B981","#F0FDF4",
             "Cause : BONNE NOUVELLE. Les cils bronchiques qui nettoyaient vos poumons (paralysés par le tabac) se réactivent et expulsent le mucus accumulé.\nDurée : 2–6 semaines.",
             "💡 Conseil : C'est un signe de guérison. Buvez beaucoup d'eau. Consultez si ça dure > 8 semaines."),
            ("💤","Insomnies légères","#F97316","#FFF7ED",
             "Cause : La nicotine affectait le cycle REM. Son retrait perturbe temporairement le sommeil.\nDurée : 1–2 semaines.",
             "💡 Conseil : Évitez de vaper dans les 2h avant de dormir. L'exercice en journée aide. Le sommeil sera plus profond après 3 semaines.")
        };

        foreach (var (emoji, titre, color, bg, details, conseil) in symptomes)
        {
            // Card layout: a header row with the emoji and the coloured title, then the details,
            // then the advice in a white rounded inner box.
            var border = new Border { BackgroundColor = Color.FromArgb(bg), StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = 12 }, Padding = new Thickness(16, 12) };
            var vsl = new VerticalStackLayout { Spacing = 6 };
            var hdr = new HorizontalStackLayout { Spacing = 8 };
            hdr.Add(new Label { Text = emoji, FontSize = 18 });
            hdr.Add(new Label { Text = titre, FontSize = 13, FontAttributes = FontAttributes.Bold,
                                TextColor = Color.FromArgb(color), VerticalOptions = LayoutOptions.Center });
            vsl.Add(hdr);
            vsl.Add(new Label { Text = details, FontSize = 11, TextColor = Color.FromArgb("#475569"), LineBreakMode = LineBreakMode.WordWrap });
            vsl.Add(new Border { BackgroundColor = Colors.White, StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = 8 }, Padding = new Thickness(10, 8),
                Content = new Label { Text = conseil, FontSize = 11, TextColor = Color.FromArgb(color), LineBreakMode = LineBreakMode.WordWrap } });
            border.Content = vsl;
            SymptoPanel.Children.Add(border);
        }
    }

    private void BuildChangements()
    {
        // Cleared for the same reason as the symptom panel, so a redraw does not duplicate the
        // cards.
        ChangementsPanel.Children.Clear();
        // The last tuple interpolates _cigJour and _prixPaquet at the moment this method runs, so
        // its figures stay frozen until the method is called again. Example: 20 cigarettes a day
        // at 10 € a pack gives 10.00 €/jour and (10 − 1.2) × 365 = 3212 €/an. The 1.2 matches
        // vapParJour in RefreshProgression.
        var changements = new[]
        {
            ("🔥 → 💨","De la combustion à la vaporisation",
             "Tabac : combustion à 900°C → 4000+ composés dont 70 cancérigènes.",
             "Vape : chauffe à 180–230°C → vaporisation sans combustion. Les goudrons n'existent pas."),
            ("⚫ → 🫁","Les poumons se nettoient",
             "Tabac : les goudrons se déposent sur les alvéoles, bloquant les échanges gazeux.",
             "Vape : sans goudron. Les cils bronchiques se réactivent en 1–4 semaines et expulsent le mucus résiduel."),
            ("🩸 → ❤️","Le sang se réoxygène",
             "Tabac : le CO remplace l'O₂ sur l'hémoglobine. 10–15% de votre sang transporte du CO au lieu d'oxygène.",
             "Vape : le CO revient à zéro en 8–12h. Votre sang transporte à nouveau 100% d'oxygène."),
            ("👅 → 😋","Goût et odorat reviennent",
             "Tabac : les composés aromatiques du tabac saturent et endommagent les récepteurs gustatifs et olfactifs.",
             "Vape : sans ces composés, les récepteurs se régénèrent en 48–72h. Vous redécouvrez les saveurs."),
            ("💰 → 🏦","L'économie commence",
             $"Tabac : {_cigJour/20.0*_prixPaquet:F2} €/jour pour {_cigJour} cigarettes.",
             $"Vape DIY : environ 0,80–1,50 €/jour. Économie potentielle : {(_cigJour/20.0*_prixPaquet-1.2)*365:F0} €/an.")
        };

        foreach (var (avant, apres, tabac, vape) in changements)
        {
            var b = new Border { BackgroundColor = Color.FromArgb("#F8FAFF"), StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = 12 }, Padding = new Thickness(16, 12) };
            var vsl = new VerticalStackLayout { Spacing = 8 };
            vsl.Add(new Label { Text = avant + "  " + apres, FontSize = 13, FontAttributes = FontAttributes.Bold,
                                TextColor = Color.FromArgb("#4C1D95") });
            // Two equal star columns put the tobacco box in column 0 and the vape box in column 1,
            // so each pair reads side by side.
            var grid = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) }, ColumnSpacing = 10 };
            grid.Add(new Border { BackgroundColor = Color.FromArgb("#FEF2F2"), StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = 8 }, Padding = new Thickness(10, 8),
                Content = new Label { Text = "🚬 " + tabac, FontSize = 11, TextColor = Color.FromArgb("#991B1B"), LineBreakMode = LineBreakMode.WordWrap } }, 0, 0);
            grid.Add(new Border { BackgroundColor = Color.FromArgb("#F0FDF4"), StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = 8 }, Padding = new Thickness(10, 8),
                Content = new Label { Text = "💨 " + vape, FontSize = 11, TextColor = Color.FromArgb("#065F46"), LineBreakMode = LineBreakMode.WordWrap } }, 1, 0);
            vsl.Add(grid);
            b.Content = vsl;
            ChangementsPanel.Children.Add(b);
        }
    }

    private void RefreshProgression()
    {
        // Whole days since _dateDebut, floored at zero so a start date in the future reads as day
        // 0 rather than a negative count.
        int joursActuels  = Math.Max(0, (DateTime.Today - _dateDebut).Days);
        // This is a cost, not a count: the daily cigarettes as a fraction of a 20-pack, times the
        // pack price.
        double cigParJour = _cigJour / 20.0 * _prixPaquet;
        double vapParJour = 1.2;
        // Only the running total is clamped at zero; ecoMois and eco1An turn negative when the
        // daily tobacco cost is below 1.2. Example: 10 €/day over 30 days gives (10 − 1.2) × 30 =
        // 264.
        double ecoTotale  = Math.Max(0, (cigParJour - vapParJour) * joursActuels);
        double ecoMois    = (cigParJour - vapParJour) * 30;
        double eco1An     = (cigParJour - vapParJour) * 365;
        int cigEvitees    = _cigJour * joursActuels;

        LblEcoTotal.Text = $"{ecoTotale:F0}";
        LblEcoMois.Text  = $"{ecoMois:F0}";
        LblEco1An.Text   = $"{eco1An:F0}";

        // Tiers are tested from highest to lowest, so each total matches exactly one message.
        // Example: 8.8 €/day over 60 days is 528, which is at least 500 but under 1000, so the
        // smartphone line is shown.
        string bonus = ecoTotale >= 1000
            ? $"🏖️ Avec {ecoTotale:F0} € économisés, vous pouvez vous offrir un beau voyage !"
            : ecoTotale >= 500
            ? $"📱 {ecoTotale:F0} € économisés — de quoi vous offrir un bon smartphone."
            : ecoTotale >= 100
            ? $"🍽️ {ecoTotale:F0} € économisés — plusieurs bons repas au restaurant !"
            : $"💰 Vous avez commencé à économiser. Dans 1 an : {eco1An:F0} € de moins à dépenser en tabac.";
        LblEcoBonus.Text = bonus;

        LblCigEvitees.Text            = cigEvitees.ToString();
        // Multiplying by a long keeps the product from overflowing int. N0 adds group separators
        // and drops the decimals.
        LblSubstancesEvitees.Text      = $"{cigEvitees * 70L:N0}";

        // Share of one year elapsed, capped at 100. Example: 73 days gives 20%, and anything past
        // 365 days stays at 100%.
        double pct = Math.Min(100, (double)joursActuels / 365 * 100);
        LblProgPct.Text = $"{pct:F0}%";

        string status, msg;
        Color sColor;
        // Upper bounds are inclusive, so day 3 is still in the 72-hour band and day 4 moves to the
        // two-week band. The chosen colour is reused for the status label and the progress circle.
        if (joursActuels == 0)
        { status = "Prêt à commencer 🌱"; msg = "Définissez votre date de début dans l'onglet Profil pour voir votre progression."; sColor = Color.FromArgb("#94A3B8"); }
        else if (joursActuels <= 3)
        { status = "Les 72h critiques ⚡"; msg = "Ces 3 premiers jours sont les plus difficiles. La nicotine est encore active. Vous êtes en train de les surmonter."; sColor = Color.FromArgb("#F59E0B"); }
        else if (joursActuels <= 14)
        { status = "Cap des 2 semaines 💪"; msg = "Le cerveau commence à s'adapter. Les envies durent moins longtemps. Continuez, c'est le moment où ça devient réel."; sColor = Color.FromArgb("#F59E0B"); }
        else if (joursActuels <= 30)
        { status = "Le premier mois 🌟"; msg = "En atteignant le premier mois, vous avez franchi la barre que 70% des personnes n'atteignent pas au premier essai. Vous êtes extraordinaire."; sColor = Color.FromArgb("#10B981"); }
        else if (joursActuels <= 90)
        { status = "3 mois — Excellent ! 🏅"; msg = "Vos poumons ont regagné 30% de capacité. Votre risque cardio a chuté de 50%. Le cerveau a refait ses connexions sans tabac."; sColor = Color.FromArgb("#10B981"); }
        else if (joursActuels <= 365)
        { status = "En route vers 1 an 🎯"; msg = "Chaque semaine supplémentaire réduit votre risque de rechute. Vous êtes dans la zone de stabilisation."; sColor = Color.FromArgb("#3B82F6"); }
        else
        { status = "1 an ou plus 🏆🎉"; msg = "EXCEPTIONNEL. Votre risque d'infarctus a été réduit de moitié. Votre corps a effacé des années de dommages. Vous avez tout réussi."; sColor = Color.FromArgb("#8B5CF6"); }

        LblProgStatus.Text      = status;
        LblProgStatus.TextColor = sColor;
        LblProgMessage.Text     = msg;
        ProgressCircle.BackgroundColor = sColor;

        HeroProgBorder.BackgroundColor = joursActuels > 0
            ? Color.FromArgb("#F0FDF4")
            : Color.FromArgb("#F8FAFC");

        // The bar is only sized when BarProgression sits directly inside a Border, whose width
        // serves as the full track.
        var trackBorder = BarProgression.Parent as Border;
        if (trackBorder != null)
        {
            // Detaching the previous handler before replacing it keeps one subscription per track
            // across refreshes. The new lambda captures this call's pct.
            trackBorder.SizeChanged -= _barProgressionResize;
            _barProgressionResize = (_, _) => { BarProgression.WidthRequest = Math.Max(4, trackBorder.Width * pct / 100); };
            trackBorder.SizeChanged += _barProgressionResize;
            // Invoked at once, since SizeChanged only fires on later size changes. Math.Max(4, …)
            // keeps a 4-unit sliver visible at 0% and before the track has a positive width.
            _barProgressionResize(trackBorder, EventArgs.Empty);
        }

        // Milestones are rebuilt from the same clamped day count, so their chips agree with the
        // status shown above.
        BuildJalons(joursActuels);

        // Arms are checked in order: 1 is matched exactly, so "<= 3" covers days 2 and 3. Because
        // of the clamp above, no negative value reaches this switch.
        LblMotivation.Text = joursActuels switch
        {
            0         => "« Chaque grande aventure commence par une première étape. Aujourd'hui, c'est la vôtre. »",
            1         => "« 24 heures. Votre sang transporte déjà plus d'oxygène qu'hier. »",
            <= 3      => "« Le tabac mise sur ces 3 premiers jours. Vous êtes en train de lui prouver qu'il a perdu. »",
            <= 7      => "« Une semaine. Vos bronches commencent à se nettoyer. Votre corps travaille pour vous. »",
            <= 14     => "« Deux semaines. La moitié des gens rechutent ici. Pas vous. »",
            <= 30     => "« Un mois. Les statistiques disaient 30%. Vous êtes dans ce 30%. »",
            <= 90     => "« Trois mois. Chaque jour sans tabac est une victoire que personne ne peut vous retirer. »",
            <= 365    => "« Vous approchez d'un an. Ce que vous avez accompli mérite d'être célébré. »",
            _         => "« Un an ou plus. Vous avez prouvé que c'était possible. Peut-être l'inspiration de quelqu'un que vous connaissez. »"
        };
    }

    private void BuildJalons(int joursActuels)
    {
        // Cleared so each refresh redraws the milestone rows with their current reached state.
        JalonsPanel.Children.Clear();

        var jalons = new[]
        {
            (1,   "⚡","24 heures",    "CO éliminé, O₂ normalisé"),
            (3,   "🌬️","72 heures",   "Bronchioles dilatées, respiration facilitée"),
            (7,   "💪","1 semaine",    "Envies qui s'espacent"),
            (14,  "🏃","2 semaines",   "Circulation améliorée"),
            (30,  "🌱","1 mois",       "Cils bronchiques régénérés"),
            (90,  "🫀","3 mois",       "Risque cardio −50%"),
            (180, "💰","6 mois",       "Économies significatives"),
            (365, "🎉","1 an",         "Risque infarctus divisé par 2"),
        };

        foreach (var (jours, icon, titre, desc) in jalons)
        {
            // A milestone counts as reached on its threshold day itself. On day 7, for example,
            // the one-week row already shows the check mark.
            bool atteint  = joursActuels >= jours;

            // Fixed 36-unit column for the dot, a star column for the text, and a fixed 70-unit
            // column for the status chip.
            var grid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition(36), new ColumnDefinition(GridLength.Star), new ColumnDefinition(70) },
                ColumnSpacing = 12,
                Padding = new Thickness(0, 4)
            };

            var dotBorder = new Border
            {
                WidthRequest = 32, HeightRequest = 32,
                BackgroundColor = atteint ? Color.FromArgb("#10B981") : Color.FromArgb("#F1F5F9"),
                StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = 16 },
                VerticalOptions = LayoutOptions.Center,
                Content = new Label { Text = atteint ? "✓" : icon, FontSize = atteint ? 14 : 16,
                    TextColor = atteint ? Colors.White : Color.FromArgb("#94A3B8"),
                    HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center }
            };
            grid.Add(dotBorder, 0, 0);

            var vsl = new VerticalStackLayout { Spacing = 1, VerticalOptions = LayoutOptions.Center };
            vsl.Add(new Label { Text = titre, FontSize = 12, FontAttributes = FontAttributes.Bold,
                                TextColor = atteint ? Color.FromArgb("#10B981") : Color.FromArgb("#1E293B") });
            vsl.Add(new Label { Text = desc, FontSize = 11, TextColor = Color.FromArgb("#64748B") });
            grid.Add(vsl, 1, 0);

            // Days remaining shown on the chip. Example: on day 10 the 14-day milestone reads J−4.
            // The clamp only affects reached milestones, whose chip shows the reached text
            // instead.
            int dans = Math.Max(0, jours - joursActuels);
            string statut = atteint ? "✅ Atteint" : $"J−{dans}";
            string bg     = atteint ? "#D1FAE5" : "#F1F5F9";
            string fg     = atteint ? "#065F46" : "#64748B";
            var chip = new Border { BackgroundColor = Color.FromArgb(bg), StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = 8 }, Padding = new Thickness(8, 4),
                HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center,
                Content = new Label { Text = statut, FontSize = 10, FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromArgb(fg) } };
            grid.Add(chip, 2, 0);

            JalonsPanel.Children.Add(grid);
        }
    }

    private void BuildHumeurSelector()
    {
        HumeurPanel.Children.Clear();
        foreach (var h in Humeurs)
        {
            // The selected chip is the one whose value compares equal (==) to _humeurJour, and it
            // is drawn filled blue.
            bool sel   = h == _humeurJour;
            var chip = new Border
            {
                BackgroundColor = sel ? Color.FromArgb("#3B82F6") : Colors.White,
                Stroke          = sel ? Color.FromArgb("#3B82F6") : Color.FromArgb("#E2E8F0"),
                StrokeThickness = 1.5,
                StrokeShape     = new RoundRectangle { CornerRadius = 20 },
                Padding         = new Thickness(10, 6),
                Content         = new Label { Text = h, FontSize = 20 }
            };
            // A tap stores the chip's value and redraws the whole panel, which moves the
            // highlight. Each lambda captures its own h, because a foreach variable is fresh on
            // every iteration.
            chip.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => { _humeurJour = h; BuildHumeurSelector(); })
            });
            HumeurPanel.Children.Add(chip);
        }
    }

    private void OnSaveJournalEntry(object s, EventArgs e)
    {
        // The int cast truncates the slider value, so 6.8 is stored as 6. A null note becomes an
        // empty string, and any other note is trimmed.
        var entry = new JournalEntry
        {
            Date   = DateTime.Today,
            Humeur = _humeurJour,
            Envie  = (int)SliderEnvie.Value,
            Note   = EditorNote.Text?.Trim() ?? ""
        };
        // Today's existing entries are removed first, so a second save on the same day replaces
        // the earlier one instead of adding another.
        _journal.RemoveAll(j => j.Date.Date == DateTime.Today);
        _journal.Add(entry);
        // Sorting by date descending puts the newest entry first. _journal is reassigned to the
        // new sorted list.
        _journal = _journal.OrderByDescending(j => j.Date).ToList();
        // Persisting happens before the refresh, so the list redrawn on screen matches what was
        // just saved.
        SaveJournal();
        RefreshJournal();
        EditorNote.Text = "";
        // The alert is not awaited, so the handler returns without waiting for the user to dismiss
        // it.
        DisplayAlert("✅", "Entrée enregistrée !", "OK");
    }
}
