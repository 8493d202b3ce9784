/*
 * Shows a fixed catalogue of brands as tappable cards, filtered by a search box, and a detail
 * panel listing the checks for the tapped brand. Data flows from the static Marques array through
 * BuildMarquesPanel, which rebuilds every card after each search change and each tap. A tap stores
 * the brand in _selected, rebuilds the cards so the highlight moves, then calls ShowResult to fill
 * the labels and regenerate the check rows. The state shared by these methods is _search and
 * _selected, and both panels are cleared and rebuilt rather than updated in place.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Linq;

namespace MyDIY
{
    public partial class AntiContrefaconPage : ContentPage
    {
        /// <summary>
        /// Null until the first tap. It is not cleared when a new search hides the selected card,
        /// because OnSearchChanged never calls ShowResult, so the detail panel keeps showing that
        /// brand.
        /// </summary>
        private MarqueData? _selected = null;

        public AntiContrefaconPage()
        {
            // Must run before BuildMarquesPanel, which writes into MarquesPanel, a control created
            // by the page markup.
            InitializeComponent();
            // _search is still empty here, so all eleven brands are drawn and none is highlighted.
            BuildMarquesPanel();
        }

        // ── Données marques ───────────────────────────────────────────────────
        private record MarqueData(
            string Nom, string Emoji, string Pays, string Categorie,
            string LienVerif, string PrixRef,
            VerifPoint[] Points);

        /// <summary>
        /// Positif drives the styling in ShowResult: true gives a green label and a "✓ À vérifier"
        /// badge, false gives an amber label and a "⚠ Inspecter" badge.
        /// </summary>
        private record VerifPoint(string Icone, string Label, string Comment, bool Positif);

        /// <summary>
        /// Each brand has four points: three with Positif true, then a last one with false. Nom
        /// acts as the brand's identity when highlighting the selection, so names must stay unique.
        /// LienVerif and PrixRef are only shown as plain label text.
        /// </summary>
        private static readonly MarqueData[] Marques =
        {
            new("Innokin","🔵","🇨🇳 Chine","Mod / Kit",
                "innokin.com/authenticate → QR code sous l'emballage scratch",
                "Starter kit : 30–60 € | Pod : 20–40 €",
                new VerifPoint[]{
                    new("✅","Code scratch au dos","Grattez et entrez sur innokin.com",true),
                    new("✅","Hologramme irisé","Hologramme arc-en-ciel sur la boîte",true),
                    new("✅","Numéro de lot gravé","Visible sur l'appareil ET la boîte",true),
                    new("⚠️","Connecteur 510 chromé","Doit être lisse et ajusté, pas branlant",false)}),

            new("Vaporesso","🟣","🇨🇳 Chine","Mod / Pod",
                "vaporesso.com → « Authentic Check » → grattez le code holographique",
                "Pod Xros : 20–30 € | Box Mod : 35–80 €",
                new VerifPoint[]{
                    new("✅","Vérification en ligne","Code à 20 chiffres sur vaporesso.com/authentic",true),
                    new("✅","Emballage rigide","Boîte carton épais, impression nette",true),
                    new("✅","USB-C ou microUSB officiel","Câble de qualité inclus",true),
                    new("⚠️","Écran OLED net","Pas de pixels morts ni de flou",false)}),

            new("Geekvape","🟠","🇨🇳 Chine","Mod / AIO",
                "geekvape.com/auth → QR code intérieur de boîte",
                "Aegis : 40–70 € | Pod : 25–40 €",
                new VerifPoint[]{
                    new("✅","QR code intérieur","Scannez le QR sur le rabat intérieur",true),
                    new("✅","Jointif IP67/IP68","Joints visibles autour de toutes les ouvertures",true),
                    new("✅","Matériaux premium","Zinc alloy / cuir synthétique dense",true),
                    new("⚠️","Bouton fire solide","Pas de jeu excessif ni de bruit creux",false)}),

            new("Smok","🔴","🇨🇳 Chine","Mod / Pod",
                "smoktech.com → Verify → Scratch code sous emballage",
                "Nord : 25–35 € | Mag / RPM : 30–60 €",
                new VerifPoint[]{
                    new("✅","Code scratch","Code 16 chiffres sur smoktech.com/verify",true),
                    new("✅","Logo Smok embossé","Relief net sur l'appareil, pas imprimé à plat",true),
                    new("✅","Manuel multilingue","Français présent dans le manuel inclus",true),
                    new("⚠️","Résistances marquées","mg/ml et référence gravés sur chaque coil",false)}),

            new("Uwell","🟢","🇨🇳 Chine","Pod / Tank",
                "uwell.com/pages/verify-products → Code holographique",
                "Caliburn : 20–30 € | Crown tank : 30–50 €",
                new VerifPoint[]{
                    new("✅","Hologramme argent","Étiquette holographique argentée au dos",true),
                    new("✅","Finition mate uniforme","Pas de bavures ni de traces de moulage",true),
                    new("✅","Résistance numérotée","Numéro de lot sur chaque résistance",true),
                    new("⚠️","Airflow précis","Doit tourner sans à-coups ni jeu",false)}),

            new("Aspire","⚪","🇨🇳 Chine","Tank / Clearomiseur",
                "aspirecig.com → Anti-Counterfeit → QR ou code scratch",
                "Clearo : 15–30 € | Kit complet : 30–55 €",
                new VerifPoint[]{
                    new("✅","QR sur emballage","Scanner avec l'app Aspire ou aspirecig.com",true),
                    new("✅","Verre Pyrex épais","Réservoir lourd, pas de plastique fin",true),
                    new("✅","Threads précis","Vissage doux et régulier",true),
                    new("⚠️","Drip tip 810/510","Standard compatible, bord lisse",false)}),

            new("Wismec","🟡","🇨🇳 Chine","Mod",
                "wismec.com/pages/verify → Scratch code",
                "Reuleaux : 35–60 € | Kit : 40–75 €",
                new VerifPoint[]{
                    new("✅","Code authentification","Grattez le code holographique sur la boîte",true),
                    new("✅","Chip Joyetech","Chipset Joyetech gravé visible",true),
                    new("✅","Filet de batterie propre","Insertion/retrait doux sans forcer",true),
                    new("⚠️","Firmware à jour","Vérifiez la version firmware sur wismec.com",false)}),

            new("Voopoo","🔷","🇨🇳 Chine","Mod / Pod",
                "voopoo.com → Verify → Code QR interne",
                "Drag : 30–60 € | Vinci : 20–35 €",
                new VerifPoint[]{
                    new("✅","Gene chip gravé","Puce Gene.Fan2.0 visible / mentionnée",true),
                    new("✅","Resin multicolore net","Motifs symétriques, pas de bulles",true),
                    new("✅","QR intérieur de boîte","QR sous le calage mousse",true),
                    new("⚠️","Mise à jour app","Compatible VOOPOO app iOS/Android",false)}),

            new("Lost Vape","🟤","🇨🇳 Chine","Mod Premium",
                "lostvape.com/verify → Code scratch argenté",
                "Thelema : 50–80 € | Orion : 35–55 €",
                new VerifPoint[]{
                    new("✅","Code Orion sur boîte","Grattez et entrez sur lostvape.com",true),
                    new("✅","Cuir/métal premium","Coutures régulières, métal lourd, froid au toucher",true),
                    new("✅","Chipset Quest","Puce Quest mentionnée dans le menu",true),
                    new("⚠️","Prix minimum 50 €","Lost Vape ne vend jamais sous 50 € (mods)",false)}),

            new("Flavorist","🧪","🇫🇷 France","Arômes DIY",
                "flavorist.fr → page Authenticité → numéro de lot",
                "30 ml : 6–9 € | 10 ml : 3–5 €",
                new VerifPoint[]{
                    new("✅","Étiquette française","Mentions obligatoires en français (INCI, CLP)",true),
                    new("✅","Numéro de lot lisible","Tamponnage clair sur le flacon",true),
                    new("✅","Flacon HDPE ou verre","Plastique HDPE alimentaire ou verre ambré",true),
                    new("⚠️","Odeur conforme","Identifier l'arôme à l'ouverture",false)}),

            new("DIY Kingdom","🔬","🇫🇷 France","Base / Arômes",
                "diykingdom.com/authenticite → numéro de commande",
                "Base 1 L : 8–15 € | Arôme 10 ml : 2–6 €",
                new VerifPoint[]{
                    new("✅","Facture avec lot","Numéro de lot sur facture et flacon",true),
                    new("✅","DMDM / GRAS mention","Grade food/pharma indiqué sur étiquette",true),
                    new("✅","Vendeur agréé EU","Numéro SIRET visible sur site officiel",true),
                    new("⚠️","PG/VG inodore","Base DIY sans odeur ni goût parasite",false)})
        };

        // ── Sélection marque ──────────────────────────────────────────────────
        private string _search = "";

        /// <summary>
        /// ".." asks Shell to go back one level in the navigation stack.
        /// </summary>
        private async void OnBackClicked(object s, TappedEventArgs e)
            => await Shell.Current.GoToAsync("..");

        /// <summary>
        /// Runs on every keystroke and rebuilds the whole card panel each time.
        /// </summary>
        private void OnSearchChanged(object? s, TextChangedEventArgs e)
        {
            // A null Text becomes empty, and the result is trimmed and lowercased to match the
            // lowercasing in the filter. For example, "  SMOK " becomes "smok", which matches
            // Smok.
            _search = (SearchMarque.Text ?? "").Trim().ToLower();
            BuildMarquesPanel();
        }

        /// <summary>
        /// Each call removes every existing card, along with its tap recognizer, before creating
        /// new ones. This keeps the highlight and the filter consistent with _selected and _search.
        /// </summary>
        private void BuildMarquesPanel()
        {
            MarquesPanel.Children.Clear();

            // An empty search keeps every brand. Otherwise a brand is kept when its name or its
            // category contains the text as a substring. For example, "pod" keeps Vaporesso, Smok,
            // Uwell and Voopoo through their categories. A search with no match leaves the panel
            // empty, with no message.
            var filtered = Marques.Where(m =>
                string.IsNullOrEmpty(_search) ||
                m.Nom.ToLower().Contains(_search) ||
                m.Categorie.ToLower().Contains(_search))
                .ToList();

            foreach (var b in filtered)
            {
                // The comparison is on Nom, so the highlight survives the rebuild even though
                // every card is new.
                var isSelected = _selected?.Nom == b.Nom;

                // A selected card gets a rose background, a rose stroke and a thickness of 2.
                // Other cards are white with a grey stroke of 1. The right and bottom margins
                // space the cards apart.
                var card = new Microsoft.Maui.Controls.Border
                {
                    BackgroundColor = isSelected ? Color.FromArgb("#FEF2F2") : Colors.White,
                    Stroke = isSelected ? Color.FromArgb("#F43F5E") : Color.FromArgb("#E2E8F0"),
                    StrokeThickness = isSelected ? 2 : 1,
                    StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(12) },
                    Padding = new Thickness(12, 8),
                    Margin = new Thickness(0, 0, 8, 8)
                };

                // Emoji, name and category are stacked and centred. The name turns rose when the
                // card is selected.
                var inner = new VerticalStackLayout { Spacing = 2, HorizontalOptions = LayoutOptions.Center };
                inner.Add(new Label { Text = b.Emoji, FontSize = 22, HorizontalOptions = LayoutOptions.Center });
                inner.Add(new Label
                {
                    Text = b.Nom,
                    FontSize = 11,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = isSelected ? Color.FromArgb("#F43F5E") : Color.FromArgb("#1E293B"),
                    HorizontalOptions = LayoutOptions.Center
                });
                inner.Add(new Label
                {
                    Text = b.Categorie,
                    FontSize = 9,
                    TextColor = Color.FromArgb("#94A3B8"),
                    HorizontalOptions = LayoutOptions.Center
                });
                card.Content = inner;

                // Each loop iteration has its own b, so each card's command captures its own
                // brand.
                card.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        // The order matters. _selected must be set before the rebuild so the new
                        // cards highlight this brand, and ShowResult reads _selected afterwards.
                        // The rebuild also replaces the card that was just tapped.
                        _selected = b;
                        BuildMarquesPanel();
                        ShowResult();
                    })
                });

                MarquesPanel.Children.Add(card);
            }
        }

        /// <summary>
        /// Fills the detail panel from _selected and rebuilds one grid row per verification point,
        /// in array order.
        /// </summary>
        private void ShowResult()
        {
            // A null selection hides the panel. In the shown code this method is only called from
            // a tap, after _selected has been set.
            if (_selected == null) { ResultBorder.IsVisible = false; return; }
            var b = _selected;

            ResultBorder.IsVisible = true;
            LblLogoEmoji.Text = b.Emoji;
            LblMarqueNom.Text = b.Nom;
            LblPays.Text = b.Pays;
            LblLienOfficial.Text = b.LienVerif;
            LblPrixRef.Text = b.PrixRef;

            // Clearing first stops rows from a previously selected brand from piling up under the
            // new ones.
            VerifPanel.Children.Clear();
            foreach (var pt in b.Points)
            {
                // Three columns: a fixed 28 for the icon, the remaining width for the text, and a
                // fixed 150 for the badge.
                var row = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition(28), new ColumnDefinition(GridLength.Star), new ColumnDefinition(150) },
                    ColumnSpacing = 10,
                    Padding = new Thickness(0, 2)
                };

                var iconLbl = new Label { Text = pt.Icone, FontSize = 16, VerticalOptions = LayoutOptions.Center };
                row.Add(iconLbl, 0);

                var txtPanel = new VerticalStackLayout { Spacing = 1, VerticalOptions = LayoutOptions.Center };
                txtPanel.Add(new Label
                {
                    Text = pt.Label,
                    FontSize = 12,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = pt.Positif ? Color.FromArgb("#065F46") : Color.FromArgb("#92400E")
                });
                // The comment line wraps by words, so long text grows the row's height instead of
                // pushing into the badge column.
                txtPanel.Add(new Label
                {
                    Text = pt.Comment,
                    FontSize = 10,
                    TextColor = Color.FromArgb("#64748B"),
                    LineBreakMode = LineBreakMode.WordWrap
                });
                row.Add(txtPanel, 1);

                // The badge background follows Positif: pale green when true, pale amber when
                // false. It is right-aligned inside its 150-wide column.
                var badge = new Microsoft.Maui.Controls.Border
                {
                    BackgroundColor = pt.Positif ? Color.FromArgb("#F0FDF4") : Color.FromArgb("#FFFBEB"),
                    StrokeThickness = 0,
                    StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(8) },
                    Padding = new Thickness(10, 4),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                };
                badge.Content = new Label
                {
                    Text = pt.Positif ? "✓ À vérifier" : "⚠ Inspecter",
                    FontSize = 10,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = pt.Positif ? Color.FromArgb("#10B981") : Color.FromArgb("#F59E0B")
                };
                row.Add(badge, 2);

                VerifPanel.Children.Add(row);
                // A separator follows every row, including the last one, so a brand with four
                // points adds eight children to VerifPanel.
                VerifPanel.Children.Add(new BoxView { HeightRequest = 1, Color = Color.FromArgb("#F1F5F9"), Margin = new Thickness(0, 4) });
            }
        }
    } // classe AntiContrefaconPage
} // namespace MyDIY
