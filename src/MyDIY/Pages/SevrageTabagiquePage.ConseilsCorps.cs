/*
 * Builds the advice and body-effects sections of the quit-smoking page from code, each builder
 * first clearing its target layout and then appending Border cards or Grid rows. Device
 * suggestions depend on the daily cigarette count held in `_cigJour`, and a nicotine card based on
 * `nicReco` is added after them. The switch timeline is chosen by `depScore`. The body tab runs
 * several section builders in sequence. The chronology compares whole days since `_dateDebut` with
 * each benefit's delay label, using `IsDelaiAtteint`.
 */
using Microsoft.Maui.Controls.Shapes;

namespace MyDIY;

public partial class SevrageTabagiquePage : ContentPage
{
    /// <summary>
    /// Chooses one or two `MaterielReco` entries from the `_cigJour` tier and renders each as a
    /// card. It then always appends the nicotine card last, so that card follows the device cards.
    /// For example, `_cigJour` = 20 skips the first two tests and lands in the `&lt;= 25` branch,
    /// which gives the clearomiser/box mod card and then the high-performance pod card. `depScore`
    /// is not read in this method.
    /// </summary>
    void BuildMaterielConseille(int nicReco, int depScore)
    {
        // Clearing first means a repeated call replaces the cards instead of stacking a second set
        // under the first.
        MaterielConseille.Children.Clear();

        var reco = new List<MaterielReco>();

        // The tiers are tested in order with inclusive bounds: 0–5 gives one card, 6–15 two, 16–25
        // two, and anything above 25 the last pair. A count of 15 therefore stays in the second
        // tier, and 16 moves to the third. A zero or negative count falls into the first tier.
        if (_cigJour <= 5)
        {
            reco.Add(new MaterielReco(
                "📱", "Pod AIO compact", "Petit fumeur / Occasionnel",
                "Discret, simple, toujours dans la poche. Sensation proche cigarette.",
                "Capacité batterie limitée.",
                "#F0FDF4", "#065F46"
            ));
        }
        else if (_cigJour <= 15)
        {
            reco.Add(new MaterielReco(
                "💎", "Pod Open System", "Fumeur modéré",
                "Rechargeable avec vos propres liquides DIY. Économique. Serrage en gorge MTL idéal.",
                "Changement de coil régulier.",
                "#EFF6FF", "#1E40AF"
            ));
            reco.Add(new MaterielReco(
                "🔧", "Clearomiseur MTL", "Alternative classique",
                "Serrage en gorge authentique, grande capacité, autonomie batterie élevée.",
                "Un peu plus encombrant.",
                "#F5F3FF", "#4C1D95"
            ));
        }
        else if (_cigJour <= 25)
        {
            reco.Add(new MaterielReco(
                "🔧", "Clearomiseur + Box Mod 40–80W", "Fumeur régulier",
                "Vapeur conséquente, autonomie longue, satisfaction nicotine optimale.",
                "Courbe d'apprentissage, 2 pièces.",
                "#EFF6FF", "#1E40AF"
            ));
            reco.Add(new MaterielReco(
                "💎", "Pod haute performance (Vinci, Caliburn G3 Pro)", "Option polyvalente",
                "Format compact mais puissant. Idéal pour commencer.",
                "Moins personnalisable.",
                "#F0FDF4", "#065F46"
            ));
        }
        else
        {
            reco.Add(new MaterielReco(
                "⚙️", "Box Mod 60–120W + Sub-ohm Tank", "Grand fumeur",
                "Vapeur dense, hit intense, satisfaction immédiate. Nicotine bien délivrée.",
                "Consommation de liquide plus élevée.",
                "#FFF7ED", "#92400E"
            ));
            reco.Add(new MaterielReco(
                "🔧", "Kit all-in-one robuste (Geekvape Aegis)", "Pour usage intensif",
                "Résistant chocs et eau, idéal si usage quotidien intense.",
                "Moins adapté au vrai MTL.",
                "#F0FDF4", "#065F46"
            ));
        }

        // Each record becomes a rounded card laid out as a two-column grid. The emoji sits in a
        // fixed 34-unit column and the text stack takes the remaining width. `Bg` and `Fg` are hex
        // strings parsed with `Color.FromArgb`. `Fg` tints all four text lines so each card keeps
        // a single accent colour.
        foreach (var m in reco)
        {
            var card = new Border
            {
                BackgroundColor = Color.FromArgb(m.Bg),
                StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = 12 },
                Padding = new Thickness(16, 12)
            };
            var cg = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition(34), new ColumnDefinition(GridLength.Star) },
                ColumnSpacing = 12
            };
            cg.Add(new Label { Text = m.Emoji, FontSize = 22, VerticalOptions = LayoutOptions.Start }, 0, 0);

            var text = new VerticalStackLayout { Spacing = 4 };
            text.Children.Add(new Label
            {
                Text = m.Nom,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromArgb(m.Fg)
            });
            // The "Pour" line is italic and prefixed with "Pour : ", which sets the target smoker
            // profile apart from the pros and cons shown below it.
            text.Children.Add(new Label
            {
                Text = "Pour : " + m.Pour,
                FontSize = 11,
                TextColor = Color.FromArgb(m.Fg),
                FontAttributes = FontAttributes.Italic
            });
            text.Children.Add(new Label
            {
                Text = "✅ " + m.Avantages,
                FontSize = 11,
                TextColor = Color.FromArgb(m.Fg),
                LineBreakMode = LineBreakMode.WordWrap
            });
            text.Children.Add(new Label
            {
                Text = "⚠️ " + m.Inconvenients,
                FontSize = 11,
                TextColor = Color.FromArgb(m.Fg),
                LineBreakMode = LineBreakMode.WordWrap
            });

            cg.Add(text, 1, 0);
            card.Content = cg;
            MaterielConseille.Children.Add(card);
        }

        // Nicotine recommandée
        var nicCard = new Border
        {
            BackgroundColor = Color.FromArgb("#F5F3FF"),
            StrokeThickness = 0,
            StrokeShape = new RoundRectangle { CornerRadius = 12 },
            Padding = new Thickness(16, 12)
        };
        // The message is chosen by `nicReco` thresholds: 12 or more suggests nicotine salts, 6 to
        // 11 accepts either type, and below 6 suggests freebase. For example, `nicReco` = 9 fails
        // the first test, passes `>= 6` and shows the middle message.
        var nicMsg = nicReco >= 12
            ? "Sel de nicotine (Nic Salt) pour absorption rapide et gorge douce à haute concentration."
            : nicReco >= 6
                ? "Freebase ou Sel de nic. Les deux fonctionnent à ce dosage."
                : "Freebase nicotine — standard et accessible en DIY.";

        var nicStack = new VerticalStackLayout { Spacing = 4 };
        // The mg/ml value is interpolated straight from `nicReco`, so the heading and the message
        // above always refer to the same figure.
        nicStack.Children.Add(new Label
        {
            Text = $"⚡ Nicotine recommandée : {nicReco} mg/ml",
            FontSize = 14,
            FontAttributes = FontAttributes.Bold,
            TextColor = Color.FromArgb("#6D28D9")
        });
        nicStack.Children.Add(new Label
        {
            Text = nicMsg,
            FontSize = 12,
            TextColor = Color.FromArgb("#4C1D95"),
            LineBreakMode = LineBreakMode.WordWrap
        });
        nicCard.Content = nicStack;
        MaterielConseille.Children.Add(nicCard);
    }

    /// <summary>
    /// Selects one of three phased plans from `depScore`: 8 or more gives five phases over about
    /// three months, 5 to 7 gives four phases, and below 5 gives three short phases. Every entry is
    /// a (phase, emoji, message) string tuple. Because the three arrays share that element type,
    /// the nested conditional yields one array type that the loop can deconstruct.
    /// </summary>
    void BuildStrategieSwitch(int depScore)
    {
        // Cleared before rebuilding, for the same reason as the device list, so switching score
        // does not append a second timeline.
        StrategiePanel.Children.Clear();

        var steps = depScore >= 8
            ? new[]
            {
                ("Semaine 1–2","🟡",
                    "Continuez à fumer mais introduisez la vape en parallèle. Vapez avant chaque cigarette. L'objectif n'est pas d'arrêter brutalement."),
                ("Semaine 3–4","🟡",
                    "Réduisez de 30–40% vos cigarettes. Remplacez les cigarettes « de confort » (café, voiture) par la vape en priorité."),
                ("Semaine 5–6","🟠",
                    "Passez sous 5 cigarettes/jour. Baissez la nicotine vape de 1–2 mg. Notez vos envies dans le journal."),
                ("Semaine 7–8","🟢",
                    "Dernières cigarettes. Gardez la vape constamment accessible. C'est la phase critique."),
                ("Mois 2–3","🟢",
                    "Zéro tabac. Réduisez progressivement la nicotine vape (-3mg tous les 3 mois).")
            }
            : depScore >= 5
                ? new[]
                {
                    ("Semaine 1","🟡",
                        "Introduisez la vape. Vapez en remplacement des cigarettes les moins nécessaires (après repas, soirée)."),
                    ("Semaine 2–3","🟠",
                        "Passez à 50% vape / 50% tabac. Choisissez vos moments de vape plutôt que tabac."),
                    ("Semaine 4","🟢",
                        "Dernières cigarettes. L'habitude vape est installée."),
                    ("Mois 2","🟢",
                        "Réduction de la nicotine. Descendez de -3mg par mois si vous le souhaitez.")
                }
                : new[]
                {
                    ("Jour 1–3","🟡",
                        "Switch direct ou presque. Testez la vape une journée complète sans tabac."),
                    ("Semaine 1","🟢",
                        "Première semaine sans tabac. Gardez la vape à portée à chaque envie."),
                    ("Mois 1","🟢",
                        "Réduisez la nicotine si vous vous sentez bien. Votre dépendance est faible.")
                };

        // The tuple is deconstructed by position, so the array literals must keep phase, marker
        // emoji and message in that order.
        foreach (var (phase, color, msg) in steps)
        {
            // Three columns form a vertical timeline: a 10-unit dot column, a 1-unit connector
            // column and a star-sized text column.
            var grid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition(10), new ColumnDefinition(1), new ColumnDefinition(GridLength.Star) },
                ColumnSpacing = 12,
                Padding = new Thickness(0, 4)
            };

            // The dot colour is derived from the marker emoji, with yellow and orange mapped
            // explicitly. Every other value, including 🟢, falls through to green. The phase label
            // reuses the same colour so the label and the dot match.
            var dotColor = color == "🟡" ? "#F59E0B" : color == "🟠" ? "#F97316" : "#10B981";
            var dot = new Border
            {
                WidthRequest = 10,
                HeightRequest = 10,
                BackgroundColor = Color.FromArgb(dotColor),
                StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = 5 },
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 4, 0, 0)
            };
            grid.Add(dot, 0, 0);

            // The 1-wide `BoxView` fills its row vertically. Stacked rows therefore draw what
            // looks like a continuous line between the dots.
            var line = new BoxView
            {
                WidthRequest = 1,
                BackgroundColor = Color.FromArgb("#E2E8F0"),
                VerticalOptions = LayoutOptions.Fill
            };
            grid.Add(line, 1, 0);

            // The bottom margin of 8 on the text stack adds the gap between consecutive phases,
            // since the grid itself only has 4 units of vertical padding.
            var content = new VerticalStackLayout { Spacing = 2, Margin = new Thickness(0, 0, 0, 8) };
            content.Children.Add(new Label
            {
                Text = phase,
                FontSize = 11,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromArgb(dotColor)
            });
            content.Children.Add(new Label
            {
                Text = msg,
                FontSize = 12,
                TextColor = Color.FromArgb("#475569"),
                LineBreakMode = LineBreakMode.WordWrap
            });
            grid.Add(content, 2, 0);
            StrategiePanel.Children.Add(grid);
        }
    }

    /// <summary>
    /// Runs the body-tab section builders one after another, each filling its own panel.
    /// </summary>
    void BuildCorpsTab()
    {
        BuildChronologie();
        BuildCerveau();
        BuildSymptomes();
        BuildChangements();
    }

    void BuildChronologie()
    {
        ChronologiePanel.Children.Clear();
        // `.Days` counts whole elapsed days between `_dateDebut` and today's date, and `Math.Max`
        // clamps the result to zero. A start date in the future therefore reads as day 0 instead
        // of a negative count. For example, a start three days before today gives `jours` = 3.
        int jours = Math.Max(0, (DateTime.Today - _dateDebut).Days);

        foreach (var b in Bienfaits)
        {
            // `atteint` drives the row background, the badge fill and text colour, the title and
            // detail colours, and whether the "✅ Atteint" label is added.
            bool atteint = IsDelaiAtteint(b.Delai, jours);
            var grid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition(70), new ColumnDefinition(36), new ColumnDefinition(GridLength.Star) },
                ColumnSpacing = 12,
                Padding = new Thickness(0, 8),
                BackgroundColor = atteint ? Color.FromArgb("#F0FDF4") : Colors.White
            };

            // A reached badge is filled with the benefit's own `Color` and shows white text. An
            // unreached badge uses a neutral grey fill with muted text.
            var delaiBadge = new Border
            {
                BackgroundColor = atteint ? Color.FromArgb(b.Color) : Color.FromArgb("#F1F5F9"),
                StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = 8 },
                Padding = new Thickness(6, 4),
                VerticalOptions = LayoutOptions.Center,
                Content = new Label
                {
                    Text = b.Delai,
                    FontSize = 9,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = atteint ? Colors.White : Color.FromArgb("#94A3B8"),
                    HorizontalOptions = LayoutOptions.Center
                }
            };
            grid.Add(delaiBadge, 0, 0);

            grid.Add(new Label
            {
                Text = b.Emoji,
                FontSize = 22,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            }, 1, 0);

            var text = new VerticalStackLayout { Spacing = 2, VerticalOptions = LayoutOptions.Center };
            text.Children.Add(new Label
            {
                Text = b.Titre,
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                TextColor = atteint ? Color.FromArgb("#065F46") : Color.FromArgb("#1E293B")
            });
            text.Children.Add(new Label
            {
                Text = b.Detail,
                FontSize = 11,
                TextColor = atteint ? Color.FromArgb("#047857") : Color.FromArgb("#64748B"),
                LineBreakMode = LineBreakMode.WordWrap
            });

            // The confirmation label is added only for reached rows, so unreached rows keep just
            // the title and detail lines.
            if (atteint)
            {
                text.Children.Add(new Label
                {
                    Text = "✅ Atteint",
                    FontSize = 10,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromArgb("#10B981")
                });
            }

            grid.Add(text, 2, 0);
            ChronologiePanel.Children.Add(grid);
            // A thin separator follows every row, including the last one.
            ChronologiePanel.Children.Add(new BoxView { HeightRequest = 1, Color = Color.FromArgb("#F1F5F9") });
        }
    }

    /// <summary>
    /// Maps a delay label to the number of whole days required. Sub-day labels ("20 min", "8 h")
    /// count as reached from day 0. Matching is exact on the string, spaces included. Any label not
    /// listed returns false, so that benefit never shows as reached. For example, "72 h" with
    /// `jours` = 2 gives false, and with `jours` = 3 gives true.
    /// </summary>
    static bool IsDelaiAtteint(string delai, int jours) => delai switch
    {
        "20 min" => jours >= 0,
        "8 h" => jours >= 0,
        "24 h" => jours >= 1,
        "48 h" => jours >= 2,
        "72 h" => jours >= 3,
        "2 semaines" => jours >= 14,
        "1 mois" => jours >= 30,
        "3 mois" => jours >= 90,
        "1 an" => jours >= 365,
        "5 ans" => jours >= 1825,
        "10 ans" => jours >= 3650,
        "15 ans" => jours >= 5475,
        _ => false
    };

    void BuildCerveau()
    {
        CerveauPanel.Children.Clear();

        // Each tuple holds icon, title, accent colour, background colour and body text, in the
        // order the loop below deconstructs them.
        var explications = new[]
        {
            ("🔄","Le circuit de récompense","#8B5CF6","#F5F3FF",
                "Chaque cigarette inonde le cerveau de dopamine en 7–10 secondes. Après 15–20 ans, votre cerveau a calibré ses récepteurs nicotiniques pour dépendre de cet afflux. Sans nicotine, il produit moins de dopamine naturellement, créant l'état de « manque »."),
            ("⚡","Les récepteurs nicotiniques","#3B82F6","#EFF6FF",
                "La nicotine se lie aux récepteurs nAChR (nicotinic acetylcholine receptors). Chez un fumeur régulier, le cerveau en crée davantage pour compenser. À l'arrêt, ces récepteurs surnuméraires restent activés et « demandent » de la nicotine. Bonne nouvelle : ils reviennent à la normale en 4–12 semaines."),
            ("🌿","Ce que fait la vape","#10B981","#F0FDF4",
                "La vape apporte de la nicotine sans les 7000+ substances de combustion. Le cerveau reçoit toujours sa dopamine, mais de manière plus propre. L'important : maintenir un taux de nicotine suffisant les 4 premières semaines pour éviter le manque. Réduire trop vite = risque de rechute."),
            ("📉","La réadaptation progressive","#F59E0B","#FFFBEB",
                "Semaine 1–2 : irritabilité, légère anxiété, difficultés de concentration. C'est normal — votre cerveau reconfigure ses circuits. Semaine 3–6 : stabilisation. Les envies durent 3–5 min et s'espacent. Mois 2+ : les envies deviennent rares et brèves. Le cerveau apprend à produire sa dopamine naturellement."),
            ("🏆","Les bonnes nouvelles","#EC4899","#FDF2F8",
                "L'hippocampe (mémoire) et le cortex préfrontal (prise de décision) se régénèrent. Des études IRM montrent une augmentation de la densité de matière grise dès 3 mois d'arrêt. Votre cerveau récupère littéralement."),
        };

        // The card background comes from the background entry, the title is tinted with the accent
        // colour, and the body text uses a fixed slate tone across all cards.
        foreach (var (icon, titre, color, bgColor, contenu) in explications)
        {
            var card = new Border
            {
                BackgroundColor = Color.FromArgb(bgColor),
                StrokeThickness = 0,
                StrokeShape = new RoundRectangle { CornerRadius = 12 },
                Padding = new Thickness(16, 12)
            };
            // This uses the same two-column card layout as the device list, with a 32-unit icon
            // column here instead of 34.
            var cg = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition(32), new ColumnDefinition(GridLength.Star) },
                ColumnSpacing = 12
            };
            cg.Add(new Label { Text = icon, FontSize = 20, VerticalOptions = LayoutOptions.Start }, 0, 0);
            var t = new VerticalStackLayout { Spacing = 4 };
            t.Children.Add(new Label
            {
                Text = titre,
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromArgb(color)
            });
            t.Children.Add(new Label
            {
                Text = contenu,
                FontSize = 12,
                TextColor = Color.FromArgb("#475569"),
                LineBreakMode = LineBreakMode.WordWrap
            });
            cg.Add(t, 1, 0);
            card.Content = cg;
            CerveauPanel.Children.Add(card);
        }
    }
}
