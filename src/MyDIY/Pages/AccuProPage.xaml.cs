using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace MyDIY;

public partial class AccuProPage : ContentPage
{
    record AccuData(
        string Nom, string Format, double Capacite,
        double CdrCont, double CdrPulse,
        double TensionNom, string Chimie,
        bool Authentic, string[] Chargeurs,
        string Notes, string Color);

    record ChargerData(string Nom, string Formats, string NbSlots, string CourantMax, string Fonctions);

    static readonly AccuData[] Accus =
    [
        new("Samsung 30Q", "18650", 3000,  15, 20,  3.6, "INR", true, ["Nitecore D4","XTAR VC4","Nitecore i4"],   "Référence absolue vaping. CDR réelle 15A confirmée par Mooch. Capacité stable après 300 cycles.", "#10B981"),
        new("Samsung 25R", "18650", 2500,  20, 35,  3.6, "INR", true, ["Nitecore D4","XTAR VC4","Efest LUC V4"],  "CDR 20A continue. Un des meilleurs pour les builds très basses résistances. Très souvent rewrappé.", "#3B82F6"),
        new("LG HG2",      "18650", 3000,  20, 30,  3.6, "INR", true, ["Nitecore D4","XTAR VC4","Nitecore i4"],   "Excellente capacité + CDR élevée. Standard du marché. Souvent copié.", "#8B5CF6"),
        new("Sony VTC5A",  "18650", 2600,  25, 35,  3.6, "INR", true, ["Nitecore D4","Sony BC-CX1","Efest LUC V4"],"CDR 25A record pour 18650. Pour les mods mécaniques basse résistance. Difficile à trouver authentique.", "#EC4899"),
        new("Molicel P26A","18650", 2600,  35, 45,  3.6, "INR", true, ["Nitecore D4","XTAR VC4","Nitecore i4"],   "CDR 35A continue — meilleure 18650 haute puissance. Faible résistance interne. Authentique difficile en Europe.", "#F59E0B"),
        new("Samsung 40T", "21700", 4000,  35, 45,  3.6, "INR", true, ["Nitecore Q4","XTAR VC8","Nitecore Gem2"],  "Meilleure 21700 haute puissance. 4000mAh + 35A CDR. Format nécessite une box compatible 21700.", "#10B981"),
        new("Molicel P42A","21700", 4200,  45, 60,  3.6, "INR", true, ["Nitecore Q4","XTAR VC8"],                 "Championne absolue 21700. 4200mAh + 45A CDR. Référence pour box DNA 75W et hauts wattages.", "#F43F5E"),
        new("Sony VTC6",   "18650", 3000,  15, 30,  3.6, "INR", true, ["Nitecore D4","Sony BC-CX1","XTAR VC4"],  "Capacité maximale 18650 Sony. CDR modeste mais capacité élevée. Idéal pour usage modéré.", "#6366F1"),
    ];

    static readonly ChargerData[] Chargeurs =
    [
        new("Nitecore D4",  "18650/21700/26650/AA/AAA", "4", "1.5A/slot", "CC/CV, LCD, détection automatique format"),
        new("XTAR VC4",    "18650/21700/26650",        "4", "1A/slot",   "Mesure capacité réelle, QC input"),
        new("Nitecore i4",  "18650/21700/AA/AAA",       "4", "1.5A/slot", "Économique, fiable, large compatibilité"),
        new("Efest LUC V4","18650/21700/26650",         "4", "2A/slot",   "Charge rapide, LED indicateur"),
        new("XTAR VC8",    "18650/21700/26650",         "8", "1A/slot",   "8 slots, mesure capacité, QC 3.0 input"),
        new("Nitecore Q4",  "18650/21700/26650",         "4", "2A/slot",   "Charge ultra-rapide 2A, format compact"),
    ];

    static readonly (string Nom, string Emoji, string Color)[] Tabs =
    [
        ("Comparateur", "📊", "#F59E0B"),
        ("Courbes", "📉", "#3B82F6"),
        ("Anti-Rewrap", "🚨", "#F43F5E"),
    ];

    private int _activeTab = 0;
    private string _accuSelected = "Samsung 30Q";

    public AccuProPage()
    {
        InitializeComponent();
        BuildTabs();
        BuildAccuTable();
        BuildAccuSelector();
        BuildRewrap();
        RefreshBuild();
    }

    private async void OnBackClicked(object s, TappedEventArgs e) => await Shell.Current.GoToAsync("..");

    // ── TABS ──────────────────────────────────────────────────────────────
    void BuildTabs()
    {
        TabsPanel.Children.Clear();
        for (int i = 0; i < Tabs.Length; i++)
        {
            var (nom, emoji, color) = Tabs[i];
            bool act = i == _activeTab;
            var chip = MakeChip(emoji + " " + nom, act, color);
            int cap = i;
            chip.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SwitchTab(cap)) });
            TabsPanel.Children.Add(chip);
        }
    }

    void SwitchTab(int idx)
    {
        _activeTab = idx;
        BuildTabs();
        TabCompar.IsVisible = idx == 0;
        TabCourbes.IsVisible = idx == 1;
        TabRewrap.IsVisible = idx == 2;
        if (idx == 1) RefreshDischargeCurve();
    }

    void OnBuildChanged(object s, TextChangedEventArgs e) { RefreshBuild(); BuildAccuTable(); }

    void RefreshBuild()
    {
        double resBuild = ParseDbl(EntryResBuild?.Text, 0.25);
        double wattBuild = ParseDbl(EntryWattBuild?.Text, 80);
        double courant = Math.Sqrt(wattBuild / Math.Max(0.01, resBuild));
        double tension = Math.Sqrt(wattBuild * Math.Max(0.01, resBuild));
        double cdrMin = courant * 1.25;
        if (LblCourant != null) LblCourant.Text = $"{courant:F1}";
        if (LblCdrRequis != null) LblCdrRequis.Text = $"{cdrMin:F0}";
        if (LblTensionBuild != null) LblTensionBuild.Text = $"{tension:F2}";
    }

    // ── TABLE ACCUS (TRIÉE PAR CDR) ──────────────────────────────────────
    void BuildAccuTable()
    {
        if (AccuTablePanel == null) return;
        AccuTablePanel.Children.Clear();
        double resBuild = ParseDbl(EntryResBuild?.Text, 0.25);
        double wattBuild = ParseDbl(EntryWattBuild?.Text, 80);
        double courant = Math.Sqrt(wattBuild / Math.Max(0.01, resBuild));
        double cdrMin = courant * 1.25;

        // Compatibles d'abord, puis CDR continue décroissante
        var sorted = Accus.OrderByDescending(a => a.CdrCont >= cdrMin).ThenByDescending(a => a.CdrCont);

        foreach (var a in sorted)
        {
            bool ok = a.CdrCont >= cdrMin;
            bool limit = !ok && a.CdrCont >= cdrMin * 0.8;
            string rowBg = ok ? "#F0FDF4" : limit ? "#FFFBEB" : "#FEF2F2";
            string statusColor = ok ? "#065F46" : limit ? "#92400E" : "#991B1B";
            string statusText = ok ? "✅ COMPATIBLE" : limit ? "⚠️ LIMITE" : "❌ INSUFFISANT";
            string statusBg = ok ? "#D1FAE5" : limit ? "#FDE68A" : "#FECACA";

            var row = new Border
            {
                BackgroundColor = Color.FromArgb(rowBg),
                StrokeThickness = 0,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 12 },
                Padding = new Thickness(14, 12)
            };

            var g = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(90)) }, ColumnSpacing = 10 };

            var left = new VerticalStackLayout { Spacing = 4 };
            var nameRow = new HorizontalStackLayout { Spacing = 8 };
            nameRow.Add(new Label
            {
                Text = a.Nom,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromArgb(statusColor)
            });
            nameRow.Add(new Border
            {
                BackgroundColor = Color.FromRgba(a.Color + "33"),
                StrokeThickness = 0,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 6 },
                Padding = new Thickness(6, 2),
                Content = new Label
                {
                    Text = a.Format,
                    FontSize = 9,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromArgb(a.Color)
                }
            });
            left.Add(nameRow);

            var specRow = new HorizontalStackLayout { Spacing = 12 };
            specRow.Add(new Label
            {
                Text = $"CDR: {a.CdrCont}A cont. / {a.CdrPulse}A pulse",
                FontSize = 11,
                TextColor = Color.FromArgb(statusColor)
            });
            specRow.Add(new Label
            {
                Text = $"{a.Capacite:F0} mAh",
                FontSize = 11,
                TextColor = Color.FromArgb(statusColor)
            });
            left.Add(specRow);
            left.Add(new Label
            {
                Text = a.Notes,
                FontSize = 10,
                TextColor = Color.FromArgb(statusColor),
                LineBreakMode = LineBreakMode.WordWrap
            });

            g.Add(left, 0, 0);

            var right = new Border
            {
                BackgroundColor = Color.FromArgb(statusBg),
                StrokeThickness = 0,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 8 },
                Padding = new Thickness(8, 6),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Content = new Label
                {
                    Text = statusText,
                    FontSize = 9,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromArgb(statusColor),
                    HorizontalOptions = LayoutOptions.Center
                }
            };
            g.Add(right, 1, 0);

            row.Content = g;
            AccuTablePanel.Children.Add(row);
        }
    }

    // ── SÉLECTEUR ACCU POUR COURBES ──────────────────────────────────────
    void BuildAccuSelector()
    {
        if (AccuSelectorPanel == null) return;
        AccuSelectorPanel.Children.Clear();
        foreach (var a in Accus)
        {
            bool sel = a.Nom == _accuSelected;
            var chip = MakeChip(a.Format + " " + a.Nom, sel, a.Color);
            chip.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { _accuSelected = a.Nom; BuildAccuSelector(); RefreshDischargeCurve(); }) });
            AccuSelectorPanel.Children.Add(chip);
        }
    }

    // ── COURBES DE DÉCHARGE ──────────────────────────────────────────────
    void RefreshDischargeCurve()
    {
        if (DischargeCurvePanel == null) return;
        DischargeCurvePanel.Children.Clear();
        var accu = Accus.FirstOrDefault(a => a.Nom == _accuSelected) ?? Accus[0];
        if (LblAccuSelect != null) LblAccuSelect.Text = $"{accu.Nom} — {accu.Format} {accu.Capacite:F0} mAh";

        // Courants de décharge comparés : 5A, 10A, 20A et la CDR continue de l'accu
        double[] cuts = [5, 10, 20, accu.CdrCont];
        string[] cutColors = ["#10B981", "#3B82F6", "#F59E0B", "#F43F5E"];

        for (int ci = 0; ci < cuts.Length; ci++)
        {
            double cut = cuts[ci];
            bool safe = cut <= accu.CdrCont;
            string cutColor = cutColors[ci];
            string cutLabel = $"@ {cut:F0}A {(safe ? "" : "⚠️ AU DELÀ CDR")}";

            var grp = new VerticalStackLayout { Spacing = 4 };
            var header = new HorizontalStackLayout { Spacing = 8 };
            header.Add(new Label
            {
                Text = cutLabel,
                FontSize = 11,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromArgb(cutColor)
            });
            grp.Add(header);

            // Courbe approximative: tension décroît avec profondeur décharge
            // Formule simplifiée: V = Vbase - (cut * 0.015 * pct / 100), plancher 2.5V
            var voltages = new (int pct, double v)[]
            {
                (0, 4.20), (10, 4.05), (20, 3.90), (30, 3.80),
                (40, 3.72), (50, 3.65), (60, 3.58), (70, 3.50),
                (80, 3.38), (90, 3.20), (100, 2.50)
            };

            // Grille de tension: chaque cut affecte la chute
            double dropPerPct = cut * 0.015; // chute ~ (I * R_interne équivalent)
            var bars = new Grid { ColumnDefinitions = new ColumnDefinitionCollection(System.Linq.Enumerable.Repeat(new ColumnDefinition(GridLength.Star), 11).ToArray()), ColumnSpacing = 2 };

            for (int vi = 0; vi < voltages.Length; vi++)
            {
                var (pct, baseV) = voltages[vi];
                double v = Math.Max(2.5, baseV - (dropPerPct * (pct / 100.0)));
                double heightRatio = (v - 2.5) / (4.20 - 2.5); // normalise entre 2.5V et 4.20V

                var bar = new VerticalStackLayout { HorizontalOptions = LayoutOptions.Center, Spacing = 1 };
                bar.Add(new Label { Text = $"{v:F2}", FontSize = 8, TextColor = Color.FromArgb(cutColor), HorizontalOptions = LayoutOptions.Center });
                bar.Add(new Border
                {
                    BackgroundColor = Color.FromRgba(cutColor + "33"),
                    StrokeThickness = 0,
                    StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 2 },
                    HeightRequest = 50,
                    WidthRequest = 18,
                    VerticalOptions = LayoutOptions.End,
                    Content = new Border
                    {
                        BackgroundColor = Color.FromArgb(cutColor),
                        StrokeThickness = 0,
                        StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 2 },
                        HeightRequest = Math.Max(2, 50 * heightRatio),
                        VerticalOptions = LayoutOptions.End
                    }
                });
                bar.Add(new Label { Text = $"{pct}%", FontSize = 8, TextColor = Color.FromArgb("#94A3B8"), HorizontalOptions = LayoutOptions.Center });
                bars.Add(bar, vi, 0);
            }
            grp.Add(bars);
            DischargeCurvePanel.Children.Add(grp);

            // Separator
            DischargeCurvePanel.Children.Add(new BoxView { HeightRequest = 1, Color = Color.FromArgb("#E2E8F0"), Margin = new Thickness(0, 4) });
        }

        if (LblDischargeLegend != null)
            LblDischargeLegend.Text = $"{accu.Nom} — CDR continue : {accu.CdrCont}A / CDR pulse : {accu.CdrPulse}A. Chimie : {accu.Chimie}. Tension nominale : {accu.TensionNom}V. Cutoff : 2.5V. {accu.Notes}";

        // Chargeurs
        if (ChargerPanel != null)
        {
            ChargerPanel.Children.Clear();
            foreach (var chargerNom in accu.Chargeurs)
            {
                var charger = Chargeurs.FirstOrDefault(c => c.Nom == chargerNom);
                if (charger == null) continue;
                var card = new Border
                {
                    BackgroundColor = Color.FromArgb("#EFF6FF"),
                    StrokeThickness = 0,
                    StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 10 },
                    Padding = new Thickness(14, 10)
                };
                var cardContent = new VerticalStackLayout { Spacing = 3 };
                cardContent.Add(new Label { Text = "🔌 " + charger.Nom, FontSize = 13, FontAttributes = FontAttributes.Bold, TextColor = Color.FromArgb("#1E40AF") });
                cardContent.Add(new Label { Text = "Formats : " + charger.Formats, FontSize = 11, TextColor = Color.FromArgb("#3B82F6") });
                cardContent.Add(new Label { Text = $"Slots : {charger.NbSlots} · Courant : {charger.CourantMax} · {charger.Fonctions}", FontSize = 11, TextColor = Color.FromArgb("#64748B"), LineBreakMode = LineBreakMode.WordWrap });
                card.Content = cardContent;
                ChargerPanel.Children.Add(card);
            }
        }
    }

    // ── REWRAP ────────────────────────────────────────────────────────────
    void BuildRewrap()
    {
        BuildRewrapSigns();
        BuildKnownRewraps();
        BuildAuthentic();
    }

    void BuildRewrapSigns()
    {
        if (RewrapPanel == null) return;
        RewrapPanel.Children.Clear();
        var signs = new (string Icon, string Title, string Desc)[]
        {
            ("🔢","CDR annoncée irréaliste","Un 18650 affichant 40A continue est un rewrap. La limite physique d'une 18650 est ~35A (Molicel P26A). Toute cellule ≥ 40A continue est fausse."),
            ("💰","Prix anormalement bas","Un accu authentique (Samsung, Sony, LG, Molicel) coûte 5–8€ en boutique sérieuse. Un prix < 3€ est quasi-systématiquement un rewrap."),
            ("🏷️","Étiquette mal imprimée / floue","Les fabricants authentiques utilisent des impressions laser haute définition. Texto flou, couleur délavée, taille de police incohérente = signe rouge."),
            ("⚖️","Poids incohérent","Pesez l'accu. Une 18650 authentique pèse 44–48g. Un rewrap léger ou rempli de lest se détecte facilement à la balance."),
            ("📏","Dimensions hors norme","18650 = 18.6mm × 65.0mm exactement. Plus long ou plus large = rewrap sur cellule d'autre format."),
            ("🔋","Nom de marque inexistante","Marques inventées : ULTRAFIRE, TRUSTFIRE, SUREFIRE, FIRE MAX… Aucune cellule de qualité n'utilise «FIRE» dans son nom. Toujours des rewraps."),
            ("📊","Test à la capacité réelle","Testez avec un chargeur capable de mesurer la capacité (XTAR VC4). Un accu annoncé 3000mAh livrant 1200mAh = rewrap. La vraie capacité ne ment pas."),
        };
        foreach (var (icon, title, desc) in signs)
        {
            var card = new Border
            {
                BackgroundColor = Color.FromArgb("#FFF7ED"),
                StrokeThickness = 0,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 12 },
                Padding = new Thickness(14, 10)
            };
            var g = new Grid { ColumnDefinitions = { new ColumnDefinition(new GridLength(28)), new ColumnDefinition(GridLength.Star) }, ColumnSpacing = 10 };
            g.Add(new Label { Text = icon, FontSize = 18, VerticalOptions = LayoutOptions.Start }, 0, 0);
            var content = new VerticalStackLayout { Spacing = 3 };
            content.Add(new Label { Text = title, FontSize = 12, FontAttributes = FontAttributes.Bold, TextColor = Color.FromArgb("#92400E") });
            content.Add(new Label { Text = desc, FontSize = 11, TextColor = Color.FromArgb("#78350F"), LineBreakMode = LineBreakMode.WordWrap });
            g.Add(content, 1, 0);
            card.Content = g;
            RewrapPanel.Children.Add(card);
        }
    }

    void BuildKnownRewraps()
    {
        if (KnownRewrapPanel == null) return;
        KnownRewrapPanel.Children.Clear();
        var rewraps = new (string Name, string Sign)[]
        {
            ("ULTRAFIRE 9900mAh 18650",  "CDR annoncée 40A, capacité réelle ~600–800mAh. Cellule lithium AA rewrappée. Dangereux."),
            ("TRUSTFIRE 3000mAh",         "Capacité réelle ~1200mAh. CDR 20A fictive. Cellule ICR bas de gamme."),
            ("EFEST 35A 18650",           "CDR réelle ~15A. Rewrap d'une LG ou Samsung déclassée. Risque thermique."),
            ("GTL / SKYRAY 18650",        "Marques chinoises sans cellule propre. Toujours des rewraps."),
            ("SOSHINE 18650",             "CDR annoncée 20A, réelle ~8–10A. Capacité exagérée de 30–40%."),
            ("Tout accu > 40A continue",  "Physiquement impossible pour un 18650. Sans exception."),
        };
        foreach (var (name, sign) in rewraps)
        {
            var card = new Border
            {
                BackgroundColor = Color.FromArgb("#FEF2F2"),
                StrokeThickness = 0,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 10 },
                Padding = new Thickness(12, 10)
            };
            var content = new VerticalStackLayout { Spacing = 3 };
            content.Add(new Label { Text = "❌ " + name, FontSize = 12, FontAttributes = FontAttributes.Bold, TextColor = Color.FromArgb("#991B1B") });
            content.Add(new Label { Text = sign, FontSize = 11, TextColor = Color.FromArgb("#B91C1C"), LineBreakMode = LineBreakMode.WordWrap });
            card.Content = content;
            KnownRewrapPanel.Children.Add(card);
        }
    }

    void BuildAuthentic()
    {
        if (AuthenticPanel == null) return;
        AuthenticPanel.Children.Clear();
        var brands = new (string Brand, string Models, string Note)[]
        {
            ("Samsung",      "30Q · 25R · 25S · 30T · 40T · 50E",  "Fabricant OEM coréen. Leader mondial. Ne fabrique pas en direct sous marque vaping."),
            ("Sony/Murata",  "VTC5A · VTC6 · VTC5D · US18650VTC",  "Transféré à Murata en 2017. Même qualité, nouveau nom officiel."),
            ("LG / LGChem",  "HG2 · HD4 · HE4 · M26",              "Division LG Energy Solution. Cellules pour EV, outils, vaping."),
            ("Molicel",      "P26A · P28A · P42A · M35A",            "Entreprise canadienne (ex-E-One Moli). Référence absolue haute puissance."),
            ("Panasonic/Sanyo","NCR18650B · UR18650ZTA",            "Cellules haute capacité. CDR modeste mais pour usage longue durée."),
        };
        foreach (var (brand, models, note) in brands)
        {
            var card = new Border
            {
                BackgroundColor = Color.FromArgb("#F0FDF4"),
                StrokeThickness = 0,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 10 },
                Padding = new Thickness(12, 10)
            };
            var content = new VerticalStackLayout { Spacing = 3 };
            content.Add(new Label { Text = "✅ " + brand, FontSize = 13, FontAttributes = FontAttributes.Bold, TextColor = Color.FromArgb("#065F46") });
            content.Add(new Label { Text = "Modèles : " + models, FontSize = 11, TextColor = Color.FromArgb("#047857"), LineBreakMode = LineBreakMode.WordWrap });
            content.Add(new Label { Text = note, FontSize = 11, TextColor = Color.FromArgb("#064E3B"), LineBreakMode = LineBreakMode.WordWrap });
            card.Content = content;
            AuthenticPanel.Children.Add(card);
        }
    }

    // ── HELPERS ───────────────────────────────────────────────────────────
    static Border MakeChip(string text, bool active, string hexColor)
    {
        var chip = new Border
        {
            BackgroundColor = active ? Color.FromArgb(hexColor) : Colors.White,
            StrokeThickness = 1.5,
            Stroke = active ? Color.FromArgb(hexColor) : Color.FromArgb("#E2E8F0"),
            StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 20 },
            Padding = new Thickness(12, 6),
            Margin = new Thickness(0, 0, 6, 6)
        };
        chip.Content = new Label { Text = text, FontSize = 11, FontAttributes = active ? FontAttributes.Bold : FontAttributes.None, TextColor = active ? Colors.White : Color.FromArgb("#475569") };
        return chip;
    }

    static double ParseDbl(string? s, double fb)
        => double.TryParse((s ?? "").Replace(",", "."),
            System.Globalization.NumberStyles.Any,
            System.Globalization.CultureInfo.InvariantCulture,
            out double r) ? r : fb;
}
