/*
 * A settings page built entirely in code: a header, a side menu of five tab buttons, and a content
 * card in which one section view is shown at a time. The constructor fills the profile fields from
 * the stored user list. It then starts three HTTP loads without awaiting them. News goes into
 * NewsItems, while the latest-versions and what's-new responses both append to LatestUpdates in
 * the About section, so their order depends on which reply arrives first. Menu clicks and the
 * "tab" query parameter both end in ActivateSectionByName. Licence activation and update checks
 * call shared singleton services and then update badges, enabled state and the admin flag.
 */
using Microsoft.Maui.Controls.Shapes;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Text.Json;
using System.Linq;

namespace MyDIY;

[QueryProperty(nameof(TargetTab), "tab")]
public partial class SystemePage : ContentPage
{
    /// <summary>
    /// True when the selected user's Role is exactly "Admin" (case-sensitive), or after a licence
    /// comes back as "Valid".
    /// </summary>
    private bool _isAdmin;
    /// <summary>
    /// Counts taps on the version label and goes back to zero at five, so the alert shows on every
    /// fifth tap.
    /// </summary>
    private int _tapCount = 0;

    /// <summary>
    /// Bound to NewsList in the constructor; a successful news load clears it before adding items.
    /// </summary>
    public ObservableCollection<NewsItem> NewsItems { get; } = new();
    /// <summary>
    /// Never cleared here, so both version loaders only append; bound to the CollectionView at the
    /// bottom of the About section.
    /// </summary>
    public ObservableCollection<NewsItem> LatestUpdates { get; } = new();

    public SystemePage()
    {
        // Must run first: it creates every control field, which holds null until then, and the
        // lines below use those fields.
        InitializeComponent();
        NewsList.ItemsSource = NewsItems;
        
        // Charger la version actuelle
        UpdateSystemService.Instance.Initialize();
        // Initialize runs before CurrentVersion is read; the same version string also becomes the
        // API path segment in all three loaders.
        LblCurrentVersion.Text = $"v{UpdateSystemService.Instance.CurrentVersion}";

        LoadUserDatas();
        // The tasks are discarded and the constructor returns before any request finishes; each
        // loader catches its own exceptions, and awaits resume on the UI context captured here, so
        // the collections are changed on the UI thread.
        _ = LoadNewsAsync();
        _ = LoadLatestUpdatesAsync();
        // Runs at the same time as LoadLatestUpdatesAsync and appends to the same list, so the
        // what's-new block may land before or after the version entries.
        _ = LoadWhatsNewAsync();
    }

    private void LoadUserDatas()
    {
        // A null or empty list falls back to a guest profile with the localized member role.
        var users = MyDIYUserService.Load;
        if (users == null || users.Count == 0)
        {
            EntryUsername.Text = "Invité";
            LblRole.Text = LangResources.Instance.T("MemberCurrentRole");
            _isAdmin = false;
            return;
        }

        // Récupère l'utilisateur actuellement connecté ou le premier par défaut
        var currentUser = users.FirstOrDefault(u => u.IsLoggedIn) ?? users.First();
        
        // Picks the first user with IsLoggedIn, else the first in the list; for users [A not
        // logged in, B logged in], B is shown.
        EntryUsername.Text = currentUser.Username;
        LblRole.Text = currentUser.Role;
        _isAdmin = currentUser.Role == "Admin";
    }

    /// <summary>
    /// Called on every navigation and when the licence or about tab opens; any exception from the
    /// service shows "Indisponible" instead.
    /// </summary>
    private void LoadHardwareInfoStatus()
    {
        try
        {
            LblHardwareId.Text = HardwareSecurityService.Instance.HardwareID;
        }
        catch
        {
            LblHardwareId.Text = "Indisponible";
        }
    }

    private async Task LoadNewsAsync()
    {
        // Only the news load shows a spinner; the finally block hides it on every path.
        NewsSpinner.IsRunning = true;
        NewsSpinner.IsVisible = true;

        try
        {
            // Each loader creates and disposes its own client; when the 15 second timeout expires,
            // the request throws and the outer catch handles it.
            using var client = new HttpClient();
            client.Timeout = TimeSpan.FromSeconds(15);
            
            var baseUrl = MauiProgram.DevUrl.TrimEnd('/');
            var apiVersion = UpdateSystemService.Instance.CurrentVersion;
            
            // Utiliser le nouvel endpoint API REST
            var response = await client.GetAsync($"{baseUrl}/api/v{apiVersion}/news/".FixSpacesAndBackslashes().FixDoubleSlashes());
            
            if (response.IsSuccessStatusCode)
            {
                var json = await response.Content.ReadAsStringAsync();
                var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                // Case-insensitive matching binds "news" or "News"; no naming policy is set, so
                // snake_case keys must match the property names as written.
                var result = JsonSerializer.Deserialize<NewsApiResponse>(json, options);
                
                NewsItems.Clear();
                // Only a null list adds the placeholder; an empty list leaves the view blank.
                if (result?.news != null)
                {
                    foreach (var newsItem in result.news)
                    {
                        NewsItems.Add(new NewsItem
                        {
                            Titre = newsItem.ArticleTitle ?? "",
                            Info = newsItem.ArticleContent ?? ""
                        });
                    }
                }
                else
                {
                    NewsItems.Add(new NewsItem { Titre = LangResources.Instance.T("NoNewsTitle"), Info = LangResources.Instance.T("NoNewsContent") });
                }
            }
            else
            {
                // Afficher le message d'erreur du serveur
                var errorJson = await response.Content.ReadAsStringAsync();
                try
                {
                    // A body that is not JSON makes Deserialize throw, and the inner catch uses a
                    // fixed message; a JSON body without "error" shows "Erreur inconnue".
                    var errorResponse = JsonSerializer.Deserialize<ErrorResponse>(errorJson, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    // StatusCode formats as the enum name, for example "Erreur serveur
                    // (NotFound)".
                    NewsItems.Add(new NewsItem { Titre = $"Erreur serveur ({response.StatusCode})", Info = errorResponse?.error ?? "Erreur inconnue" });
                }
                catch
                {
                    NewsItems.Add(new NewsItem { Titre = $"Erreur serveur ({response.StatusCode})", Info = "Impossible de lire les actualités sur le serveur." });
                }
            }
        }
        catch (Exception ex)
        {
            NewsItems.Add(new NewsItem { Titre = "Information", Info = $"Erreur de connexion au serveur : {ex.Message}" });
        }
        finally
        {
            NewsSpinner.IsRunning = false;
            NewsSpinner.IsVisible = false;
        }
    }

    private async Task LoadLatestUpdatesAsync()
    {
        try
        {
            using var client = new HttpClient();
            client.Timeout = TimeSpan.FromSeconds(15);
            
            var baseUrl = MauiProgram.DevUrl.TrimEnd('/');
            var apiVersion = UpdateSystemService.Instance.CurrentVersion;
            
            // Utiliser le nouvel endpoint API REST pour dernières versions
            var response = await client.GetAsync($"{baseUrl}/api/v{apiVersion}/versions/latest".FixSpacesAndBackslashes().FixDoubleSlashes());
            
            if (response.IsSuccessStatusCode)
            {
                var json = await response.Content.ReadAsStringAsync();
                var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                // Same parsing rules as the news load, but with no spinner and no clearing of the
                // list.
                var result = JsonSerializer.Deserialize<VersionsLatestResponse>(json, options);
                
                // A null versions list adds a localized placeholder; an empty list adds nothing.
                if (result?.versions != null)
                {
                    foreach (var version in result.versions)
                    {
                        // For Version "1.2.0" and build_number 42 the title is "v1.2.0 (Build
                        // 42)"; release_date is printed raw, and null notes leave nothing after
                        // the bullet.
                        LatestUpdates.Add(new NewsItem
                        {
                            Titre = $"v{version.Version} (Build {version.build_number})",
                            Info = $"📅 {version.release_date} • {version.release_notes ?? ""}"
                        });
                    }
                }
                else
                {
                    LatestUpdates.Add(new NewsItem { Titre = LangResources.Instance.T("NoVersionRegistered"), Info = LangResources.Instance.T("ServerManagementInfo") });
                }
            }
            else
            {
                // Afficher le message d'erreur du serveur
                var errorJson = await response.Content.ReadAsStringAsync();
                try
                {
                    var errorResponse = JsonSerializer.Deserialize<ErrorResponse>(errorJson, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                    LatestUpdates.Add(new NewsItem { Titre = $"Erreur serveur ({response.StatusCode})", Info = errorResponse?.error ?? "Erreur inconnue" });
                }
                catch
                {
                    LatestUpdates.Add(new NewsItem { Titre = $"Erreur serveur ({response.StatusCode})", Info = "Impossible de lire l'historique sur le serveur." });
                }
            }
        }
        catch (Exception ex)
        {
            LatestUpdates.Add(new NewsItem { Titre = "Information", Info = $"Erreur de connexion au serveur : {ex.Message}" });
        }
    }

    private async Task LoadWhatsNewAsync()
    {
        try
        {
            using var client = new HttpClient();
            client.Timeout = TimeSpan.FromSeconds(15);
            
            var baseUrl = MauiProgram.DevUrl.TrimEnd('/');
            var apiVersion = UpdateSystemService.Instance.CurrentVersion;
            
            // Utiliser le nouvel endpoint API REST pour whats-new (version actuelle)
            var response = await client.GetAsync($"{baseUrl}/api/v{apiVersion}/versions/whats-new".FixSpacesAndBackslashes().FixDoubleSlashes());
            
            // There is no error branch: a non-success status or any exception adds nothing.
            if (response.IsSuccessStatusCode)
            {
                var json = await response.Content.ReadAsStringAsync();
                var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                var result = JsonSerializer.Deserialize<WhatsNewApiResponse>(json, options);
                
                // Afficher les whats_new de la version dans la section About
                if (result?.whats_new != null && result.whats_new.Count > 0)
                {
                    // The header is added by a reference comparison with the first element;
                    // deserialized items are separate objects, so it appears once, just before the
                    // first item.
                    foreach (var item in result.whats_new)
                    {
                        // Ajouter un titre pour le bloc "Nouveautés"
                        if (item == result.whats_new[0])
                        {
                            // A null version prints just "v" in the header.
                            LatestUpdates.Add(new NewsItem 
                            { 
                                Titre = $"✨ Nouveautés v{result.version}", 
                                Info = "Toutes les améliorations et corrections de cette version" 
                            });
                        }
                        
                        // Ajouter chaque item whats_new
                        LatestUpdates.Add(new NewsItem
                        {
                            Titre = item.title ?? "Amélioration",
                            Info = item.description ?? ""
                        });
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Erreur silencieuse pour whats-new, l'utilisateur aura déjà les versions normales
        }
    }

    protected override void OnNavigatedTo(NavigatedToEventArgs args)
    {
        base.OnNavigatedTo(args);
        // Refreshes the hardware ID on every arrival, then applies any stored tab, since the query
        // property may be set before the page is shown.
        LoadHardwareInfoStatus();
        // Forcer l'onglet actif si on revient avec un paramètre
        if (!string.IsNullOrEmpty(TargetTab))
        {
            ActivateTab(TargetTab);
        }
    }

    private string? _currentTab;
    /// <summary>
    /// Set by Shell from the "tab" query and applied at once; the value stays stored, so
    /// OnNavigatedTo applies it again on later arrivals at this same instance.
    /// </summary>
    public string? TargetTab
    {
        get => _currentTab;
        set
        {
            _currentTab = value;
            if (!string.IsNullOrEmpty(value))
            {
                ActivateTab(value);
            }
        }
    }

    private void ActivateTab(string? tab)
    {
        // La méthode principale pour trouver et ouvrir l'onglet
        ActivateSectionByName(tab);
    }

    private async void OnVersionTapped(object sender, TappedEventArgs e)
    {
        _tapCount++;

        // Taps one to four do nothing; the fifth shows the alert and resets the count.
        if (_tapCount >= 5)
        {
            await DisplayAlertAsync(
                "Instance locale active",
                "Vous utilisez une version locale de MyDIY installée en mode système. Une mise à jour officielle en ligne est temporairement indisponible.",
                "OK"
            );
            _tapCount = 0; // Réinitialiser
        }
    }

    private async void OnBackClicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("..");
    }

    private void OnTabClicked(object sender, EventArgs e)
    {
        // The parameter is the lowercase key given by MenuButton in InitializeComponent; the casts
        // throw if the sender is not a Button with a string parameter.
        var cmd = (string)((Button)sender).CommandParameter;
        ActivateSectionByName(cmd);
    }

    private void ActivateSectionByName(string? cmd)
    {
        // Built on each call from the current fields; keys are lowercase and compared exactly, so
        // an unknown key such as "Licence" hides every view and sets every button to Normal.
        var sections = new Dictionary<string, (View view, Button button)>
        {
            { "info", (ViewInfo, BtnInfo) },
            { "licence", (ViewLicence, BtnLicence) },
            { "news", (ViewNews, BtnNews) },
            { "update", (ViewUpdate, BtnUpdate) },
            { "about", (ViewAbout, BtnAbout) }
        };

        // Onglet par défaut
        if (string.IsNullOrEmpty(cmd)) cmd = "info";

        foreach (var section in sections)
        {
            bool isActive = section.Key == cmd;
            section.Value.view.IsVisible = isActive;
            // The Selected visual state supplies the background and text colour; the bold font is
            // also set directly below.
            VisualStateManager.GoToState(section.Value.button, isActive ? VisualStateManager.CommonStates.Selected : VisualStateManager.CommonStates.Normal);
            
            // Gestion du gras/normal manuelle pour les boutons si le style global ne suffit pas
            section.Value.button.FontAttributes = isActive ? FontAttributes.Bold : FontAttributes.None;
        }

        // Compared in lower case, so both the licence and about tabs refresh the hardware ID
        // label.
        if (cmd?.ToLower() == "licence")
        {
            LoadHardwareInfoStatus();
        }
        else if (cmd?.ToLower() == "about")
        {
            LoadHardwareInfoStatus();
        }
    }

    private void OnSaveInfoClicked(object sender, EventArgs e)
    {
        var users = MyDIYUserService.Load;
        // The same user choice as LoadUserDatas, but null-tolerant; with no users nothing is
        // saved.
        var user = users?.FirstOrDefault(u => u.IsLoggedIn) ?? users?.FirstOrDefault();
        
        if (user != null)
        {
            user.Username = EntryUsername.Text;
            // Writes the whole list back, then copies the name into preferences.
            MyDIYUserService.Save(users);
            Preferences.Set("MyDIY_Username", user.Username);
        }
        
        // Not awaited, and shown even when no user was saved.
        DisplayAlertAsync("Info", "Informations sauvegardées.", "OK");
    }

    private void OnActivateLicenceClicked(object sender, EventArgs e)
    {
        // Only the exact string "Valid" counts; both badges use the same test, so exactly one of
        // them is visible.
        IdentityHelper.TryActivateLicence(EntryLicenceKey.Text, (result) => {
            BadgeActive.IsVisible = result.SecurityState == "Valid";
            BadgeInactive.IsVisible = result.SecurityState != "Valid";
            
            if (result.SecurityState == "Valid")
            {
                MyDIYUserService.UpgradeCurrentToAdmin();
                _isAdmin = true;
                // Disabling the entry and the button blocks a second submission for the life of
                // this page.
                EntryLicenceKey.IsEnabled = false;
                BtnActivate.IsEnabled = false;
            }
        }, (error) => {
            // Failures go only to debug output; the badges keep their previous state.
            System.Diagnostics.Debug.WriteLine("Erreur Soumission: " + error);
        });
    }

    private async void OnCheckUpdateClicked(object sender, EventArgs e)
    {
        // The spinner is hidden on both exits: the early return for denied privileges and the end
        // of the method.
        UpdateSpinner.IsRunning = true;
        UpdateSpinner.IsVisible = true;
        var result = await UpdateSystemService.Instance.CheckForUpdatesAsync();

        // Both conditions are needed; HasUpdate with a null Manifest falls to the else branch and
        // shows Message.
        if (result.HasUpdate && result.Manifest != null)
        {
            LblLastCheck.Text = $"Dernière vérification : {System.DateTime.Now.ToShortTimeString()} • Version trouvée : v{result.Manifest.Latest_Version}";
            
            var privileges = LicenceDecoderService.Instance.Privileges;
            // Null privileges count as denied; the label has already been updated with the version
            // found.
            if (privileges == null || !privileges.can_check_update)
            {
                await DisplayAlertAsync("Mise à jour", "Votre licence ne permet pas les mises à jour.", "OK");
                UpdateSpinner.IsRunning = false;
                UpdateSpinner.IsVisible = false;
                return;
            }
            
            // Ask to download
            bool download = await DisplayAlertAsync("Mise à jour disponible", $"MyDIY v{result.Manifest.Latest_Version} est disponible. Voulez-vous la télécharger maintenant ?", "Oui", "Plus tard");
            if (download)
            {
                // The spinner stays visible until the download call returns.
                await UpdateSystemService.Instance.DownloadAndInstallUpdateAsync(result.Manifest);
            }
        }
        else
        {
            LblLastCheck.Text = $"Dernière vérification : {result.Message} ({System.DateTime.Now.ToShortTimeString()})";
            await DisplayAlertAsync("Mise à jour", result.Message, "OK");
        }
        
        UpdateSpinner.IsRunning = false;
        UpdateSpinner.IsVisible = false;
    }
}

/// <summary>
/// A data holder whose property names match snake_case JSON keys as written.
/// </summary>
public class VersionInfo
{
    public int build { get; set; }
    public string? version { get; set; }
    public string? release_date { get; set; }
    public string? changelog { get; set; }
}

public partial class SystemePage
{
    /// <summary>
    /// The loaders deserialize into these nested types with case-insensitive options.
    /// </summary>
    public class NewsApiResponse
    {
        /// <summary>
        /// The loaders iterate the list and do not read count.
        /// </summary>
        public List<NewsApiItem>? news { get; set; }
        public int count { get; set; }
    }

    public class NewsApiItem
    {
        /// <summary>
        /// The loaders read only ArticleTitle and ArticleContent.
        /// </summary>
        public int article_dealer_iD { get; set; }
        public string? ArticleTitle { get; set; }
        public string? ArticleContent { get; set; }
        public string? UploadDateTime { get; set; }
        public string? ImageName { get; set; }
    }

    public class VersionsLatestResponse
    {
        public List<VersionApiItem>? versions { get; set; }
        public int count { get; set; }
    }

    public class VersionApiItem
    {
        public int build_number { get; set; }
        public string? Version { get; set; }
        public string? release_date { get; set; }
        public string? release_notes { get; set; }
    }

    public class WhatsNewApiResponse
    {
        public int build_number { get; set; }
        public string? version { get; set; }
        public string? release_date { get; set; }
        /// <summary>
        /// A null or empty list makes LoadWhatsNewAsync add nothing.
        /// </summary>
        public List<WhatsNewItem>? whats_new { get; set; }
    }

    public class WhatsNewItem
    {
        public string? title { get; set; }
        public string? description { get; set; }
    }

    public class ErrorResponse
    {
        public string? error { get; set; }
    }
}

public partial class SystemePage
{
    /// <summary>
    /// InitializeComponent assigns these fields; null! only silences nullability warnings until it
    /// runs.
    /// </summary>
    private Button BtnInfo = null!;
    private Button BtnLicence = null!;
    private Button BtnNews = null!;
    private Button BtnUpdate = null!;
    private Button BtnAbout = null!;
    private Grid ContentArea = null!;
    private VerticalStackLayout ViewInfo = null!;
    private Entry EntryUsername = null!;
    private Label LblRole = null!;
    private VerticalStackLayout ViewLicence = null!;
    private Border BadgeActive = null!;
    private Border BadgeInactive = null!;
    private Label LblHardwareId = null!;
    private Entry EntryLicenceKey = null!;
    private Button BtnActivate = null!;
    private VerticalStackLayout ViewNews = null!;
    private ActivityIndicator NewsSpinner = null!;
    private CollectionView NewsList = null!;
    private VerticalStackLayout ViewUpdate = null!;
    private Label LblCurrentVersion = null!;
    private Label LblLastCheck = null!;
    private Button BtnCheckUpdate = null!;
    private ActivityIndicator UpdateSpinner = null!;
    private VerticalStackLayout ViewAbout = null!;

    /// <summary>
    /// Builds the styles and the resource dictionary, then the layout. Every section view shares
    /// one cell of ContentArea, so IsVisible alone decides which one shows. ViewInfo starts
    /// visible, which matches the default "info" tab. Menu buttons get their tab key through
    /// CommandParameter. The version label gets the tap recognizer that drives the five-tap alert.
    /// The About section binds LatestUpdates.
    /// </summary>
    private void InitializeComponent()
    {
        // Ressources de la page
        var softTextMain = Color.FromArgb("#1E293B");
        var softTextMuted = Color.FromArgb("#64748B");
        var accentSystem = Color.FromArgb("#64748B");
        var accentHighlight = Color.FromArgb("#334155");
        var borderLight = Color.FromArgb("#E2E8F0");
        var separatorColor = Color.FromArgb("#F1F5F9");
        var warningColor = Color.FromArgb("#F59E0B");

        var softCard = new Style(typeof(Border))
        {
            Setters =
            {
                new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.White },
                new Setter { Property = Border.StrokeProperty, Value = Brush.Transparent },
                new Setter { Property = Border.StrokeShapeProperty, Value = new RoundRectangle { CornerRadius = new CornerRadius(16) } },
                new Setter
                {
                    Property = VisualElement.ShadowProperty,
                    Value = new Shadow
                    {
                        Brush = new SolidColorBrush(Color.FromArgb("#94A3B8")),
                        Offset = new Point(0, 4),
                        Radius = 12,
                        Opacity = 0.15f
                    }
                }
            }
        };

        var commonStates = new VisualStateGroup { Name = "CommonStates" };
        commonStates.States.Add(new VisualState { Name = VisualStateManager.CommonStates.Normal });
        commonStates.States.Add(new VisualState
        {
            Name = "PointerOver",
            Setters =
            {
                new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromArgb("#F1F5F9") },
                new Setter { Property = Button.TextColorProperty, Value = softTextMain }
            }
        });
        commonStates.States.Add(new VisualState
        {
            Name = VisualStateManager.CommonStates.Selected,
            Setters =
            {
                new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromArgb("#E2E8F0") },
                new Setter { Property = Button.TextColorProperty, Value = softTextMain },
                new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold }
            }
        });

        var menuButtonStyle = new Style(typeof(Button))
        {
            Setters =
            {
                new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.Transparent },
                new Setter { Property = Button.TextColorProperty, Value = softTextMuted },
                new Setter { Property = Button.FontSizeProperty, Value = 13d },
                new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold },
                new Setter { Property = VisualElement.HeightRequestProperty, Value = 44d },
                new Setter { Property = Button.CornerRadiusProperty, Value = 8 },
                new Setter { Property = View.MarginProperty, Value = new Thickness(0, 2) },
                new Setter { Property = Button.PaddingProperty, Value = new Thickness(15, 0) },
                new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill },
                new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = new VisualStateGroupList { commonStates } }
            }
        };

        var headerTitle = new Style(typeof(Label))
        {
            Setters =
            {
                new Setter { Property = Label.TextColorProperty, Value = softTextMain },
                new Setter { Property = Label.FontSizeProperty, Value = 18d },
                new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 15) }
            }
        };

        var labelKey = new Style(typeof(Label))
        {
            Setters =
            {
                new Setter { Property = Label.TextColorProperty, Value = softTextMuted },
                new Setter { Property = Label.FontSizeProperty, Value = 12d },
                new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold },
                new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }
            }
        };

        var labelValue = new Style(typeof(Label))
        {
            Setters =
            {
                new Setter { Property = Label.TextColorProperty, Value = softTextMain },
                new Setter { Property = Label.FontSizeProperty, Value = 14d },
                new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }
            }
        };

        Resources = new ResourceDictionary
        {
            { "SoftTextMain", softTextMain },
            { "SoftTextMuted", softTextMuted },
            { "AccentSystem", accentSystem },
            { "AccentHighlight", accentHighlight },
            { "SoftCard", softCard },
            { "MenuButtonStyle", menuButtonStyle },
            { "HeaderTitle", headerTitle },
            { "LabelKey", labelKey },
            { "LabelValue", labelValue }
        };

        BackgroundColor = Color.FromArgb("#F4F7FC");
        Shell.SetNavBarIsVisible(this, false);

        var root = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(new GridLength(240)), new ColumnDefinition(GridLength.Star) },
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) }
        };

        // En-tête
        var backButton = new Button
        {
            Text = "←",
            FontSize = 20,
            TextColor = softTextMain,
            BackgroundColor = Colors.White,
            BorderColor = borderLight,
            BorderWidth = 1,
            CornerRadius = 20,
            WidthRequest = 40,
            HeightRequest = 40
        };
        backButton.Shadow = (Shadow)softCard.Setters.First(s => s.Property == VisualElement.ShadowProperty).Value;
        backButton.Clicked += OnBackClicked;

        var header = new HorizontalStackLayout
        {
            Padding = new Thickness(24),
            Spacing = 20,
            Children =
            {
                backButton,
                new VerticalStackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Label { Text = "Configuration Système", TextColor = softTextMain, FontSize = 24, FontAttributes = FontAttributes.Bold },
                        new Label { Text = "Paramètres & Maintenance", TextColor = softTextMuted, FontSize = 14 }
                    }
                }
            }
        };
        Grid.SetRow(header, 0);
        Grid.SetColumnSpan(header, 2);
        root.Children.Add(header);

        // Menu latéral
        Button MenuButton(string text, string tab)
        {
            var button = new Button { Text = text, CommandParameter = tab, Style = menuButtonStyle };
            button.Clicked += OnTabClicked;
            return button;
        }

        BtnInfo = MenuButton("Informations", "info");
        BtnLicence = MenuButton("Licence", "licence");
        BtnNews = MenuButton("News", "news");
        BtnUpdate = MenuButton("Mise à jour", "update");
        BtnAbout = MenuButton("À propos", "about");

        var menuCard = new Border
        {
            Margin = new Thickness(24, 0, 0, 24),
            Style = softCard,
            Padding = new Thickness(15),
            Content = new VerticalStackLayout
            {
                Spacing = 4,
                Children =
                {
                    new Label { Text = "MENU", FontSize = 11, FontAttributes = FontAttributes.Bold, TextColor = softTextMuted, Margin = new Thickness(10, 0, 0, 10) },
                    BtnInfo,
                    BtnLicence,
                    BtnNews,
                    BtnUpdate,
                    new BoxView { HeightRequest = 1, Color = separatorColor, Margin = new Thickness(10, 10) },
                    BtnAbout
                }
            }
        };
        Grid.SetRow(menuCard, 1);
        Grid.SetColumn(menuCard, 0);
        root.Children.Add(menuCard);

        // Section Informations
        EntryUsername = new Entry
        {
            Placeholder = "Votre pseudo public...",
            VerticalOptions = LayoutOptions.Center,
            FontSize = 14,
            TextColor = softTextMain
        };

        LblRole = new Label
        {
            Text = "Utilisateur Standard",
            FontSize = 12,
            TextColor = Color.FromArgb("#0EA5E9"),
            FontAttributes = FontAttributes.Bold
        };

        var saveButton = new Button
        {
            Text = "ENREGISTRER MES INFOS",
            HorizontalOptions = LayoutOptions.Start,
            BackgroundColor = accentHighlight,
            TextColor = Colors.White,
            FontAttributes = FontAttributes.Bold,
            HeightRequest = 36,
            CornerRadius = 8
        };
        saveButton.Clicked += OnSaveInfoClicked;

        var infoGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(new GridLength(150)), new ColumnDefinition(GridLength.Star) },
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            },
            RowSpacing = 20
        };

        infoGrid.Add(new Label { Text = "COMPTE", Style = labelKey }, 0, 0);
        infoGrid.Add(new Label { Text = "Claude Martin (Admin)", Style = labelValue, FontAttributes = FontAttributes.Bold }, 1, 0);

        var accountSeparator = new BoxView
        {
            HeightRequest = 1,
            Color = separatorColor,
            VerticalOptions = LayoutOptions.End,
            Margin = new Thickness(0, 10)
        };
        infoGrid.Add(accountSeparator, 0, 0);
        Grid.SetColumnSpan(accountSeparator, 2);

        infoGrid.Add(new Label { Text = "PSEUDO *", Style = labelKey, TextColor = warningColor }, 0, 1);
        infoGrid.Add(new VerticalStackLayout
        {
            Spacing = 5,
            Children =
            {
                new Border
                {
                    Stroke = new SolidColorBrush(borderLight),
                    StrokeThickness = 1,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
                    HeightRequest = 40,
                    Padding = new Thickness(10, 0),
                    Content = EntryUsername
                },
                new Label
                {
                    Text = "⚠\uFE0F Obligatoire pour le partage communautaire",
                    FontSize = 11,
                    TextColor = warningColor,
                    FontAttributes = FontAttributes.Italic
                }
            }
        }, 1, 1);

        infoGrid.Add(new Label { Text = "EMAIL", Style = labelKey }, 0, 2);
        infoGrid.Add(new Label { Text = "claude.martin@mail.example", Style = labelValue }, 1, 2);

        infoGrid.Add(new Label { Text = "RÔLE SYSTÈME", Style = labelKey }, 0, 3);
        infoGrid.Add(new Border
        {
            HorizontalOptions = LayoutOptions.Start,
            BackgroundColor = Color.FromArgb("#F0F9FF"),
            Stroke = Brush.Transparent,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(6) },
            Padding = new Thickness(8, 4),
            Content = LblRole
        }, 1, 3);

        infoGrid.Add(saveButton, 1, 4);

        ViewInfo = new VerticalStackLayout
        {
            Spacing = 20,
            IsVisible = true,
            Children =
            {
                new Label { Text = "Profil Utilisateur", Style = headerTitle },
                infoGrid
            }
        };

        // Section Licence
        BadgeActive = new Border
        {
            BackgroundColor = Color.FromArgb("#F0FDFA"),
            Stroke = new SolidColorBrush(Color.FromArgb("#CCFBF1")),
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            Padding = new Thickness(20),
            IsVisible = false,
            Content = new HorizontalStackLayout
            {
                Spacing = 15,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label { Text = "✓", FontSize = 24, TextColor = Color.FromArgb("#10B981"), VerticalOptions = LayoutOptions.Center },
                    new VerticalStackLayout
                    {
                        Children =
                        {
                            new Label { Text = "LICENCE ACTIVE", TextColor = Color.FromArgb("#10B981"), FontAttributes = FontAttributes.Bold, FontSize = 14 },
                            new Label { Text = "Votre version Pro est validée.", TextColor = Color.FromArgb("#134E4A"), FontSize = 12 }
                        }
                    }
                }
            }
        };

        BadgeInactive = new Border
        {
            BackgroundColor = Color.FromArgb("#FEF2F2"),
            Stroke = new SolidColorBrush(Color.FromArgb("#FECACA")),
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            Padding = new Thickness(20),
            IsVisible = true,
            Content = new HorizontalStackLayout
            {
                Spacing = 15,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label { Text = "⚠", FontSize = 24, TextColor = Color.FromArgb("#EF4444"), VerticalOptions = LayoutOptions.Center },
                    new VerticalStackLayout
                    {
                        Children =
                        {
                            new Label { Text = "LICENCE INACTIVE", TextColor = Color.FromArgb("#EF4444"), FontAttributes = FontAttributes.Bold, FontSize = 14 },
                            new Label { Text = "Veuillez saisir votre clé produit.", TextColor = Color.FromArgb("#7F1D1D"), FontSize = 12 }
                        }
                    }
                }
            }
        };

        LblHardwareId = new Label
        {
            Text = "...",
            Style = labelValue,
            FontAttributes = FontAttributes.Bold,
            FontFamily = "Monospace",
            TextColor = accentSystem
        };

        EntryLicenceKey = new Entry
        {
            Placeholder = "XXXX-XXXX-XXXX",
            FontFamily = "Monospace",
            TextColor = softTextMain,
            FontAttributes = FontAttributes.Bold
        };

        BtnActivate = new Button
        {
            Text = "VALIDER LA CLÉ",
            BackgroundColor = accentHighlight,
            TextColor = Colors.White,
            FontAttributes = FontAttributes.Bold,
            HeightRequest = 40,
            CornerRadius = 8,
            HorizontalOptions = LayoutOptions.Start
        };
        BtnActivate.Clicked += OnActivateLicenceClicked;

        var licenceGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(new GridLength(150)), new ColumnDefinition(GridLength.Star) },
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
            RowSpacing = 20
        };

        licenceGrid.Add(new Label { Text = "HARDWARE ID", Style = labelKey }, 0, 0);
        licenceGrid.Add(LblHardwareId, 1, 0);
        licenceGrid.Add(new Label { Text = "CLÉ PRODUIT", Style = labelKey }, 0, 1);
        licenceGrid.Add(new VerticalStackLayout
        {
            Spacing = 10,
            Children =
            {
                new Border
                {
                    Stroke = new SolidColorBrush(borderLight),
                    StrokeThickness = 1,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
                    HeightRequest = 44,
                    Padding = new Thickness(10, 0),
                    Content = EntryLicenceKey
                },
                BtnActivate
            }
        }, 1, 1);

        ViewLicence = new VerticalStackLayout
        {
            Spacing = 25,
            IsVisible = false,
            Children =
            {
                new Label { Text = "Gestion de Licence", Style = headerTitle },
                BadgeActive,
                BadgeInactive,
                licenceGrid
            }
        };

        // Section News
        NewsSpinner = new ActivityIndicator
        {
            IsRunning = false,
            IsVisible = false,
            Color = accentSystem,
            HeightRequest = 20,
            WidthRequest = 20,
            Margin = new Thickness(0, 0, 0, 15)
        };

        NewsList = new CollectionView();

        ViewNews = new VerticalStackLayout
        {
            Spacing = 20,
            IsVisible = false,
            Children =
            {
                new HorizontalStackLayout
                {
                    Spacing = 15,
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Label { Text = "Actualités du Lab", Style = headerTitle },
                        NewsSpinner
                    }
                },
                NewsList
            }
        };

        // Section Mise à jour
        LblCurrentVersion = new Label
        {
            Text = "v1.0.1",
            Style = labelValue,
            FontAttributes = FontAttributes.Bold
        };
        var versionTap = new TapGestureRecognizer();
        versionTap.Tapped += OnVersionTapped;
        LblCurrentVersion.GestureRecognizers.Add(versionTap);

        LblLastCheck = new Label
        {
            Text = "Dernière vérification : Jamais",
            TextColor = softTextMuted,
            FontSize = 12
        };

        BtnCheckUpdate = new Button
        {
            Text = "RECHERCHER UNE MISE À JOUR",
            BackgroundColor = accentSystem,
            TextColor = Colors.White,
            FontAttributes = FontAttributes.Bold,
            CornerRadius = 8,
            HeightRequest = 44,
            WidthRequest = 260,
            HorizontalOptions = LayoutOptions.Start
        };
        BtnCheckUpdate.Clicked += OnCheckUpdateClicked;

        UpdateSpinner = new ActivityIndicator
        {
            IsRunning = false,
            IsVisible = false,
            Color = accentSystem,
            VerticalOptions = LayoutOptions.Center,
            HeightRequest = 24,
            WidthRequest = 24
        };

        ViewUpdate = new VerticalStackLayout
        {
            Spacing = 25,
            IsVisible = false,
            Children =
            {
                new Label { Text = "Centre de Mise à Jour", Style = headerTitle },
                new HorizontalStackLayout
                {
                    Spacing = 10,
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Label { Text = "VERSION ACTUELLE :", Style = labelKey },
                        LblCurrentVersion
                    }
                },
                LblLastCheck,
                new HorizontalStackLayout
                {
                    Spacing = 15,
                    Children =
                    {
                        BtnCheckUpdate,
                        UpdateSpinner
                    }
                }
            }
        };

        // Section À propos
        ViewAbout = new VerticalStackLayout
        {
            Spacing = 20,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            IsVisible = false,
            Children =
            {
                new Border
                {
                    WidthRequest = 80,
                    HeightRequest = 80,
                    StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(24) },
                    BackgroundColor = Color.FromArgb("#F8FAFC"),
                    Stroke = new SolidColorBrush(borderLight),
                    Padding = new Thickness(0),
                    Content = new Label
                    {
                        Text = "M",
                        FontSize = 40,
                        FontAttributes = FontAttributes.Bold,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = accentSystem
                    }
                },
                new VerticalStackLayout
                {
                    Spacing = 5,
                    HorizontalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Label { Text = "MyDIY", FontSize = 28, FontAttributes = FontAttributes.Bold, TextColor = softTextMain, HorizontalOptions = LayoutOptions.Center },
                        new Label { Text = "Gestion Labo & Recettes", FontSize = 14, TextColor = softTextMuted, HorizontalOptions = LayoutOptions.Center }
                    }
                },
                new Label
                {
                    Text = "Développé par Claude Martin",
                    TextColor = softTextMain,
                    HorizontalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(0, 20, 0, 0)
                },
                new Label
                {
                    Text = "© 2026 - Tous droits réservés",
                    TextColor = softTextMuted,
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Center
                },
                new CollectionView { ItemsSource = LatestUpdates }
            }
        };

        // Zone de contenu
        ContentArea = new Grid
        {
            Children =
            {
                ViewInfo,
                ViewLicence,
                ViewNews,
                ViewUpdate,
                ViewAbout
            }
        };

        var contentCard = new Border
        {
            Margin = new Thickness(24, 0, 24, 24),
            Style = softCard,
            Padding = new Thickness(40),
            Content = ContentArea
        };
        Grid.SetRow(contentCard, 1);
        Grid.SetColumn(contentCard, 1);
        root.Children.Add(contentCard);

        Content = root;
    }
}
