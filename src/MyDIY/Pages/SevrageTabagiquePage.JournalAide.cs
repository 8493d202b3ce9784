/*
 * Builds the journal history and the help tab of the smoking-cessation page in code, and stores
 * the journal as JSON in the app data folder. RefreshJournal turns the _journal list into cards.
 * BuildAideTab fills three panels: crisis tools, an expandable FAQ and testimonials. Every builder
 * clears its target panel before adding views, so each one can be called again to rebuild without
 * duplicating content. LoadJournal fills _journal from disk and SaveJournal writes it back;
 * RefreshJournal only reads the list, so it must be called again after a load or change for the
 * cards to match.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using System.Text.Json;

namespace MyDIY;

public partial class SevrageTabagiquePage
{
    // ── ReconstruireHistorique ──────────────────────────────────────────
    private void RefreshJournal()
    {
        // Clearing first means each call shows the current _journal rather than old cards with new
        // ones appended after them.
        JournalHistorique.Children.Clear();
        // An empty list gets a single placeholder label and returns early, so no cards or grids
        // are built.
        if (!_journal.Any())
        {
            JournalHistorique.Children.Add(new Label
            {
                Text              = "Aucune entrée pour l'instant. Commencez aujourd'hui !",
                FontSize          = 13,
                TextColor         = Color.FromArgb("#94A3B8"),
                HorizontalOptions = LayoutOptions.Center,
                Margin            = new Thickness(0, 10)
            });
            return;
        }
        // Only the first 30 entries in list order are drawn, whatever their dates. A longer list
        // keeps the rest in memory and in the file, but they are not shown here.
        foreach (var e in _journal.Take(30))
        {
            // The craving score picks its color in three bands: 3 or less, 4 to 6, and above 6.
            // For example, Envie 3 takes the first color, 5 the second and 7 the third. Any value
            // above 6 falls into the last band, including values beyond 10.
            var hColor = e.Envie <= 3 ? "#10B981" : e.Envie <= 6 ? "#F59E0B" : "#F43F5E";
            var card = new Border
            {
                BackgroundColor = Color.FromArgb("#FAFBFF"),
                StrokeThickness = 1,
                Stroke          = Color.FromArgb("#EDE9FE"),
                StrokeShape     = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 12 },
                Padding         = new Thickness(14, 10)
            };
            // The star column takes the remaining width for the text. The fixed 80-unit column
            // holds the score block on the right.
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(80))
                },
                ColumnSpacing = 12
            };
            var infos = new VerticalStackLayout { Spacing = 3 };
            // The mood text comes first, then the date with the long month name, formatted in the
            // current culture.
            infos.Add(new Label { Text = $"{e.Humeur}  {e.Date:dd MMMM yyyy}", FontSize = 13,
                                  FontAttributes = FontAttributes.Bold, TextColor = Color.FromArgb("#1E293B") });
            // The note label is added only when there is text, so entries without a note give a
            // shorter card. Long notes are cut to two lines, with an ellipsis at the end.
            if (!string.IsNullOrEmpty(e.Note))
                infos.Add(new Label { Text = e.Note, FontSize = 11,
                                      TextColor = Color.FromArgb("#64748B"),
                                      LineBreakMode = LineBreakMode.TailTruncation,
                                      MaxLines = 2 });
            grid.Add(infos, 0, 0);
            // Shows Envie out of 10 in the band color chosen above, with a small caption under it,
            // aligned to the end of its fixed column.
            var score = new VerticalStackLayout { HorizontalOptions = LayoutOptions.End,
                VerticalOptions   = LayoutOptions.Center, Spacing = 2,
                Children =
                {
                    new Label { Text = $"{e.Envie}/10", FontSize = 13,
                                FontAttributes = FontAttributes.Bold,
                                TextColor = Color.FromArgb(hColor),
                                HorizontalOptions = LayoutOptions.Center },
                    new Label { Text = "envie", FontSize = 9,
                                TextColor = Color.FromArgb("#94A3B8"),
                                HorizontalOptions = LayoutOptions.Center }
                }
            };
            grid.Add(score, 1, 0);
            card.Content = grid;
            JournalHistorique.Children.Add(card);
        }
    }

    // ─────────────────────────────────────────────────────
    // TAB 3 : AIDE & URGENCE
    // ─────────────────────────────────────────────────────
    private void BuildAideTab()
    {
        // The three builders fill separate panels and share no state, so their order does not
        // change the result.
        BuildCrisePanel();
        BuildFaq();
        BuildTemoignages();
    }

    private void BuildCrisePanel()
    {
        CrisePanel.Children.Clear();
        // Each tool is a tuple of icon, title and description that the loop deconstructs. Adding a
        // row to this array adds one more card, with no other change needed.
        var outils = new[]
        {
            ("🌬️", "Respiration 4-7-8",
             "Inspirez 4s → Retenez 7s → Expirez 8s. Répétez 3 fois. Active le système parasympathique. L'envie disparaît dans 3 min."),
            ("🚶", "Mouvement immédiat",
             "Levez-vous et marchez 5 minutes. L'exercice déclenche une libération naturelle de dopamine, annulant le besoin de nicotine."),
            ("💧", "Boire de l'eau froide",
             "Un grand verre d'eau froide ralentit les signaux de manque. Occupez vos mains et votre bouche."),
            ("📱", "Vapez immédiatement",
             "Prenez 3–4 bouffées profondes sur votre vape. La nicotine arrive en 15–30 secondes et coupe l'envie de tabac."),
            ("🧠", "Reprogrammez la pensée",
             "Dites-vous : « Cette envie est un signal de guérison. Mon cerveau se reconfigure. Dans 5 minutes elle aura disparu. » La durée max d'une envie est 5 min."),
            ("🎮", "Distracteur rapide",
             "Jeu sur téléphone, appel à un ami, 20 pompes, un puzzle. L'envie n'attend pas : coupez-la par une activité absorbante.")
        };

        foreach (var (icon, titre, desc) in outils)
        {
            var card = new Border
            {
                BackgroundColor = Color.FromArgb("#FFFBEB"),
                StrokeThickness = 0,
                StrokeShape     = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 12 },
                Padding         = new Thickness(14, 10)
            };
            // A fixed 30-unit column holds the icon and the rest of the width holds the text. The
            // icon is aligned to the top so it stays next to the title when the description wraps
            // over several lines.
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition(new GridLength(30)),
                    new ColumnDefinition(GridLength.Star)
                },
                ColumnSpacing = 10
            };
            grid.Add(new Label { Text = icon, FontSize = 18, VerticalOptions = LayoutOptions.Start }, 0, 0);
            grid.Add(new VerticalStackLayout { Spacing = 3,
                Children =
                {
                    new Label { Text = titre, FontSize = 12,
                                FontAttributes = FontAttributes.Bold,
                                TextColor = Color.FromArgb("#92400E") },
                    new Label { Text = desc, FontSize = 11,
                                TextColor = Color.FromArgb("#78350F"),
                                LineBreakMode = LineBreakMode.WordWrap }
                }
            }, 1, 0);
            card.Content = grid;
            CrisePanel.Children.Add(card);
        }
    }

    private void BuildFaq()
    {
        FaqPanel.Children.Clear();
        // These are question and answer pairs. The nicotine-strength answer is an interpolated
        // string evaluated once, when BuildFaq runs, so a later change to _cigJour appears only
        // after the FAQ is rebuilt. Its tiers are tested from the top: 30 or more, 20, 10, 5, then
        // the lowest. For example, _cigJour = 25 fails the first test and gets the 16–18 mg/ml
        // text, while 4 falls through to 3–6 mg/ml.
        var faqItems = new[]
        {
            ("Est-ce que la vape aide vraiment à arrêter ?",
             "Oui. Une étude du NEJM (2019) montre que la vape est 2× plus efficace que les autres substituts nicotiniques sur 1 an. Public Health England confirme qu'elle est ~95% moins nocive que le tabac brûlé."),
            ("Combien de temps dure le manque physique ?",
             "La dépendance physique à la nicotine se dissipe en 72h. Les envies résiduelles sont à 90% psychologiques et comportementales. La durée d'une envie intense est 3–5 minutes."),
            ("Vais-je grossir en arrêtant ?",
             "La prise de poids moyenne est de 2–4 kg — souvent temporaire. La nicotine accélère le métabolisme de 10%. La vape maintient la nicotine et le geste, limitant cette prise de poids."),
            ("La vape est-elle sans risque ?",
             "Non, mais bien moindre risque. La vape n'est pas « saine » — elle contient de la nicotine et peut exposer à des irritants. Elle est cependant 95% moins nocive que le tabac. C'est un outil de transition, pas un mode de vie idéal."),
            ("Quel taux de nicotine choisir pour commencer ?",
             $"Pour {_cigJour} cigarettes/jour : {(_cigJour >= 30 ? "18–20 mg/ml (sel de nic)" : _cigJour >= 20 ? "16–18 mg/ml" : _cigJour >= 10 ? "9–12 mg/ml" : _cigJour >= 5 ? "6–9 mg/ml" : "3–6 mg/ml")}. Commencez plutôt plus haut et réduisez progressivement."),
            ("Comment réduire la nicotine progressivement ?",
             "Baissez de -3 mg/ml tous les 2–3 mois. Ne descendez pas trop vite — les rechutes arrivent souvent quand on réduit trop rapidement. Votre objectif final peut être 0 mg ou 1,5 mg."),
            ("Et si j'ai une rechute ?",
             "Une rechute n'est pas un échec — c'est une information. 80% des réussites longue durée ont eu plusieurs tentatives. Reprenez le lendemain, révisez votre stratégie, adaptez votre taux de nicotine.")
        };

        for (var i = 0; i < faqItems.Length; i++)
        {
            var (question, answer) = faqItems[i];

            // Each item stacks a header, a thin divider and then the answer, so an opened answer
            // appears directly below its own question.
            var item = new VerticalStackLayout { Spacing = 0 };
            var header = new Border
            {
                BackgroundColor = Colors.White, StrokeThickness = 0,
                Padding = new Thickness(16, 12)
            };
            // Answers start hidden. Only the tap handler below changes IsVisible.
            var answerBorder = new Border
            {
                BackgroundColor = Color.FromArgb("#EFF6FF"),
                StrokeThickness = 0,
                Padding         = new Thickness(16, 10),
                IsVisible       = false,
                Content = new Label { Text = answer, FontSize = 12,
                                      TextColor = Color.FromArgb("#1E40AF"),
                                      LineBreakMode = LineBreakMode.WordWrap }
            };
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(24))
                },
                ColumnSpacing = 8
            };
            var chevron = new Label { Text = "›", FontSize = 18,
                                      TextColor = Color.FromArgb("#94A3B8"),
                                      HorizontalOptions = LayoutOptions.End,
                                      VerticalOptions   = LayoutOptions.Center };
            grid.Add(new Label { Text = question, FontSize = 12,
                                 FontAttributes = FontAttributes.Bold,
                                 TextColor = Color.FromArgb("#1E293B"),
                                 LineBreakMode = LineBreakMode.WordWrap,
                                 VerticalOptions = LayoutOptions.Center }, 0, 0);
            grid.Add(chevron, 1, 0);
            header.Content = grid;

            // The handler captures answerBorder and chevron, which are declared inside the loop
            // body, so each header toggles only its own answer. Visibility is flipped first, and
            // the chevron glyph and color are then read from the new state, which keeps them in
            // step with the answer.
            var tgr = new TapGestureRecognizer();
            tgr.Tapped += (_, _) =>
            {
                answerBorder.IsVisible = !answerBorder.IsVisible;
                chevron.Text      = answerBorder.IsVisible ? "⌄" : "›";
                chevron.TextColor = answerBorder.IsVisible ? Color.FromArgb("#3B82F6") : Color.FromArgb("#94A3B8");
            };
            header.GestureRecognizers.Add(tgr);

            item.Children.Add(header);
            // This one-unit line separates the question from its answer, whether the answer is
            // open or closed.
            item.Children.Add(new BoxView { HeightRequest = 1, Color = Color.FromArgb("#F1F5F9") });
            item.Children.Add(answerBorder);
            FaqPanel.Children.Add(item);
        }
    }

    private void BuildTemoignages()
    {
        TemoignagesPanel.Children.Clear();
        // Each testimonial holds a name, a profile, a star string and a quote. The stars are shown
        // as literal text and are not computed from any rating.
        var temos = new[]
        {
            ("Marie, 38 ans", "Fumeuse 15 ans, 20 cig/j", "⭐⭐⭐⭐⭐",
             "« J'avais essayé patches et gommes sans succès. Avec la vape DIY j'ai switché en 3 semaines. 2 ans plus tard, je n'ai plus touché une cigarette. Mon médecin est surpris de mes résultats respiratoires. »"),
            ("Thomas, 52 ans", "Fumeur 30 ans, 30 cig/j", "⭐⭐⭐⭐⭐",
             "« À mon âge avec une dépendance aussi forte, personne n'y croyait. J'ai commencé avec 18 mg/ml sur une box mod 80W. La transition a duré 6 semaines. Aujourd'hui je suis à 3 mg/ml et je compte bien arrêter complètement. »"),
            ("Sophie, 29 ans", "Fumeuse 8 ans, 10 cig/j", "⭐⭐⭐⭐",
             "« Ce qui m'a aidée : comprendre ce que le cerveau vivait. Quand j'ai su que l'envie ne durait que 5 minutes, j'ai pu la « regarder passer ». Je n'ai fumé aucune cigarette depuis 8 mois. »"),
            ("Karim, 44 ans", "Fumeur 20 ans, 25 cig/j", "⭐⭐⭐⭐⭐",
             "« J'ai fait 4 tentatives avant de réussir. À chaque rechute j'apprenais quelque chose. La 4ème fois j'avais le bon matériel et le bon taux de nicotine. Il n'y a pas d'échec, seulement des ajustements. »")
        };

        foreach (var (nom, profil, étoiles, texte) in temos)
        {
            // Inside each card the order is stars, then the italic quote, then a row with the
            // name, a separator and the profile.
            TemoignagesPanel.Children.Add(new Border
            {
                BackgroundColor = Color.FromArgb("#FAFBFF"),
                Stroke          = Color.FromArgb("#EDE9FE"), StrokeThickness = 1,
                StrokeShape     = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 14 },
                Padding         = new Thickness(16, 14),
                Content = new VerticalStackLayout { Spacing = 6,
                    Children =
                    {
                        new Label { Text = étoiles, FontSize = 14,
                                    TextColor = Color.FromArgb("#F59E0B") },
                        new Label { Text = texte, FontSize = 12,
                                    TextColor = Color.FromArgb("#1E293B"),
                                    FontAttributes = FontAttributes.Italic,
                                    LineBreakMode = LineBreakMode.WordWrap },
                        new HorizontalStackLayout { Spacing = 6,
                            Children =
                            {
                                new Label { Text = nom, FontSize = 11,
                                            FontAttributes = FontAttributes.Bold,
                                            TextColor = Color.FromArgb("#8B5CF6") },
                                new Label { Text = "·", FontSize = 11,
                                            TextColor = Color.FromArgb("#94A3B8") },
                                new Label { Text = profil, FontSize = 11,
                                            TextColor = Color.FromArgb("#94A3B8") }
                            }
                        }
                    }
                }
            });
        }
    }

    // ─────────────────────────────────────────────────────
    // PERSISTANCE DU JOURNAL (fichier JSON séparé du runtime)
    // ─────────────────────────────────────────────────────
    private static string JournalPath =>
        Path.Combine(FileSystem.AppDataDirectory, "journal_sevrage.json");

    /// <summary>
    /// Serializes the whole list and overwrites the file each time. Any exception is swallowed, so
    /// callers get no sign when the data was not saved.
    /// </summary>
    private void SaveJournal()
    {
        try { File.WriteAllText(JournalPath, JsonSerializer.Serialize(_journal)); }
        catch { /* silently ignore write errors */ }
    }

    private void LoadJournal()
    {
        try
        {
            // A missing file leaves _journal as it was. A file containing JSON null gives an empty
            // list through the ?? fallback.
            if (File.Exists(JournalPath))
                _journal = JsonSerializer.Deserialize<List<JournalEntry>>(
                               File.ReadAllText(JournalPath)) ?? new();
        }
        catch
        {
            // Fichier illisible : mis de côté pour que le prochain enregistrement ne l'écrase pas
            _journal = new();
            // The move overwrites any earlier .illisible copy. If the move also fails, that error
            // is dropped and the unreadable file stays where it is.
            try { File.Move(JournalPath, JournalPath + ".illisible", true); } catch { }
        }
    }

    // ─────────────────────────────────────────────────────
    // UTILITIES
    // ─────────────────────────────────────────────────────
    private static int ParseInt(string s, int fb) =>
        int.TryParse(s, out var v) ? v : fb;

    /// <summary>
    /// Commas are turned into dots before parsing with the invariant culture, so "1,5" and "1.5"
    /// both give 1.5. A null input becomes an empty string and returns fb. Text with both
    /// separators, such as "1.234,5", becomes "1.234.5" and also returns fb.
    /// </summary>
    private static double ParseDbl(string s, double fb) =>
        double.TryParse(s?.Replace(",", ".") ?? "",
                        System.Globalization.NumberStyles.Any,
                        System.Globalization.CultureInfo.InvariantCulture,
                        out var v) ? v : fb;
}
