/*
 * Code-behind for a dashboard page: each time it appears it fills recipe, aroma and online
 * counters from the local database and a remote data service, then starts a background version
 * check that sets the text and colour of a status label. Pointer enter and exit on cards look up
 * the card's glow and optional light overlays in two dictionaries filled in the constructor, then
 * animate scale, lift and opacity. Taps play a short press animation, then navigate through Shell
 * routes. Errors in loading, animation and navigation are swallowed so the page stays usable.
 */
using System.Net.Http.Json;
using System.Collections.Generic;

namespace MyDIY;

public partial class MainPage : ContentPage
{
    /// <summary>
    /// Set when the page appears and cleared when it disappears; the check in OnAppearing comes
    /// after both loading calls, so it never skips them.
    /// </summary>
    private bool _animRunning = false;

    private readonly DatabaseService _dbService;
    private readonly DataService _dataService;
    
    /// <summary>
    /// Compared with the remote value by plain string inequality, so any difference, older or newer
    /// (e.g. remote "1.0.0"), shows the page as not up to date.
    /// </summary>
    private const string CURRENT_VERSION = "1.0.1";

    public MainPage(DatabaseService dbService)
    {
        InitializeComponent();
        
        _dbService = dbService;
        _dataService = new DataService();

        // Each card wrapper maps to its glow overlay; a card missing from this map ignores pointer
        // events entirely.
        _hoverGlowMap[WrapAromes] = HoverGlowAromes;
        _hoverGlowMap[WrapFormulation] = HoverGlowFormulation;
        _hoverGlowMap[WrapPartage] = HoverGlowPartage;
        _hoverGlowMap[WrapFabricants] = HoverGlowFabricants;
        _hoverGlowMap[WrapOutils] = HoverGlowOutils;
        _hoverGlowMap[WrapModules] = HoverGlowModules;
        _hoverGlowMap[WrapSysteme] = HoverGlowSysteme;

        // Only these three cards have a light overlay; the others get null from TryGetValue and
        // skip the light fade.
        _hoverLightMap[WrapAromes] = HoverLightAromes;
        _hoverLightMap[WrapFormulation] = HoverLightFormulation;
        _hoverLightMap[WrapPartage] = HoverLightPartage;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        
        // Awaited first so the counters are filled before the version check starts; the check is
        // not awaited and catches its own exceptions.
        await LoadDashboardData();
        _ = CheckUpdateAsync();

        if (_animRunning) return;
        _animRunning = true;
    }

    private async Task CheckUpdateAsync()
    {
        try
        {
            using var client = new HttpClient();
            
            // TrimEnd avoids a double slash when DevUrl ends with '/'; a network error,
            // non-success status or malformed JSON throws here and lands in the catch, showing
            // "Inconnu".
            var remoteInfo = await client.GetFromJsonAsync<SimpleUpdateInfo>($"{MauiProgram.DevUrl.TrimEnd('/')}/api_mydiy/version.json");

            // A JSON body of null gives a null result, which falls through to the up-to-date
            // branch.
            if (remoteInfo != null && remoteInfo.latest_version != CURRENT_VERSION)
            {
                // MISE À JOUR DISPONIBLE (Version différente)
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    LblUpdateStatus.Text = "État du logiciel : N'est pas à jour";
                    LblUpdateStatus.TextColor = Color.FromArgb("#F43F5E"); // Rouge corail
                    LblUpdateStatus.TextDecorations = TextDecorations.Underline;
                });
            }
            else
            {
                // À JOUR (Versions identiques)
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    LblUpdateStatus.Text = "État du logiciel : À jour";
                    LblUpdateStatus.TextColor = Color.FromArgb("#10B981"); // Vert
                    LblUpdateStatus.TextDecorations = TextDecorations.None;
                });
            }
        }
        catch
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                LblUpdateStatus.Text = "État du logiciel : Inconnu";
                LblUpdateStatus.TextColor = Color.FromArgb("#94A3B8"); // Gris discret
                LblUpdateStatus.TextDecorations = TextDecorations.None;
            });
        }
    }

    private async void OnUpdateStatusTapped(object sender, TappedEventArgs e)
    {
        // On ne navigue que si on détecte un appel à la mise à jour
        if (LblUpdateStatus.Text.Contains("pas à jour"))
        {
            // The text test matches only the not-up-to-date status, so taps in the up-to-date or
            // unknown state do nothing; the query asks the system page for its update tab.
            await Shell.Current.GoToAsync("systeme?tab=update");
        }
    }
    
    /// <summary>
    /// Sections run in order inside one try, so an exception stops the rest: if the recipe query
    /// throws, the aroma and online labels keep their previous text. A null list counts as 0.
    /// </summary>
    private async Task LoadDashboardData()
    {
        try
        {
            var recettes = await _dbService.GetRecettesAsync();
            int totalRecettes = recettes?.Count ?? 0;
            LblHeaderRecettesCount.Text = totalRecettes.ToString();
            LblCardRecettesCount.Text = $"{totalRecettes} créations";

            var aromes = await _dbService.GetStockAromesAsync();
            int totalAromes = aromes?.Count ?? 0;
            LblHeaderAromesCount.Text = totalAromes.ToString();
            LblCardAromesCount.Text = $"{totalAromes} Arômes";

            // The remote call comes last, so its failure leaves the local counts already shown.
            var cloudRecipes = await _dataService.GetRemoteRecipesAsync();
            int totalCloud = cloudRecipes?.Count ?? 0;
            LblCardCloudCount.Text = $"{totalCloud} en ligne";
        }
        catch
        {
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        _animRunning = false;
    }

    private readonly Dictionary<VisualElement, VisualElement> _hoverGlowMap = new();
    private readonly Dictionary<VisualElement, VisualElement> _hoverLightMap = new();

    /// <summary>
    /// Shared by every card; the sender must be a key of _hoverGlowMap or nothing animates.
    /// </summary>
    private async void OnCardPointerEntered(object? sender, PointerEventArgs e)
    {
        if (sender is not VisualElement target) return;
        if (!_hoverGlowMap.TryGetValue(target, out var glow)) return;
        _hoverLightMap.TryGetValue(target, out var light);

        await AnimateCardHover(target, glow, light, enter: true);
    }

    private async void OnCardPointerExited(object? sender, PointerEventArgs e)
    {
        if (sender is not VisualElement target) return;
        if (!_hoverGlowMap.TryGetValue(target, out var glow)) return;
        _hoverLightMap.TryGetValue(target, out var light);

        await AnimateCardHover(target, glow, light, enter: false);
    }

    /// <summary>
    /// Entering scales to 1.03, lifts 3 units and fades glow to 0.6 and light to 0.35, all over 140
    /// ms. Exiting returns over 170 ms, but the glow takes 190 ms, so it fades out last. Animation
    /// exceptions are ignored.
    /// </summary>
    private async Task AnimateCardHover(VisualElement target, VisualElement glow, VisualElement? light, bool enter)
    {
        try
        {
            if (enter)
            {
                var tasks = new List<Task>
                {
                    target.ScaleTo(1.03, 140, Easing.CubicOut),
                    target.TranslateTo(0, -3, 140, Easing.CubicOut),
                    glow.FadeTo(0.6, 140, Easing.CubicOut)
                };
                if (light != null)
                    tasks.Add(light.FadeTo(0.35, 140, Easing.CubicOut));

                await Task.WhenAll(tasks);
            }
            else
            {
                var tasks = new List<Task>
                {
                    target.ScaleTo(1.0, 170, Easing.CubicInOut),
                    target.TranslateTo(0, 0, 170, Easing.CubicInOut),
                    glow.FadeTo(0.0, 190, Easing.CubicInOut)
                };
                if (light != null)
                    tasks.Add(light.FadeTo(0.0, 170, Easing.CubicInOut));

                await Task.WhenAll(tasks);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// The card dips to 0.992 over 60 ms, then rises over 120 ms to 1.03 with glow at 0.6, the
    /// hover-entered state rather than the resting one.
    /// </summary>
    private async Task AnimateCardPress(VisualElement target, VisualElement glow)
    {
        try
        {
            await Task.WhenAll(
                target.ScaleTo(0.992, 60, Easing.CubicOut),
                glow.FadeTo(0.75, 60, Easing.CubicOut)
            );

            await Task.WhenAll(
                target.ScaleTo(1.03, 120, Easing.CubicOut),
                glow.FadeTo(0.6, 120, Easing.CubicOut)
            );
        }
        catch
        {
        }
    }

    private async void OnAromesTapped(object sender, TappedEventArgs e)
    {
        await AnimateCardPress(WrapAromes, HoverGlowAromes);
        try
        {
            // If the aroma route fails, the catch tries the manufacturers route; a second failure
            // is ignored.
            await Shell.Current.GoToAsync("aromes");
        }
        catch
        {
            try { await Shell.Current.GoToAsync("fabricants"); } catch { }
        }
    }

    private async void OnFormulationTapped(object sender, TappedEventArgs e)
    {
        // The remaining card handlers follow the same order: the press animation finishes before
        // navigation starts, and a failed route is ignored.
        await AnimateCardPress(WrapFormulation, HoverGlowFormulation);
        try
        {
            await Shell.Current.GoToAsync("recettes");
        }
        catch
        {
        }
    }

    private async void OnPartageTapped(object sender, TappedEventArgs e)
    {
        await AnimateCardPress(WrapPartage, HoverGlowPartage);
        try
        {
            await Shell.Current.GoToAsync("partage");
            
        }
        catch
        {
        }
    }

    private async void OnFabricantsTapped(object sender, TappedEventArgs e)
    {
        await AnimateCardPress(WrapFabricants, HoverGlowFabricants);
        try
        {
            await Shell.Current.GoToAsync("fabricants");
        }
        catch
        {
        }
    }

    private async void OnOutilsTapped(object sender, TappedEventArgs e)
    {
        await AnimateCardPress(WrapOutils, HoverGlowOutils);
        try
        {
            await Shell.Current.GoToAsync("outils");
        }
        catch
        {
        }
    }

    private async void OnModulesTapped(object sender, TappedEventArgs e)
    {
        await AnimateCardPress(WrapModules, HoverGlowModules);
        try
        {
            await Shell.Current.GoToAsync("modules");
        }
        catch
        {
        }
    }

    private async void OnSystemeTapped(object sender, TappedEventArgs e)
    {
        await AnimateCardPress(WrapSysteme, HoverGlowSysteme);
        try
        {
            await Shell.Current.GoToAsync("systeme");
        }
        catch
        {
        }
    }

    // Classe utilitaire locale pour lire le fichier JSON simplifié
    public class SimpleUpdateInfo
    {
        /// <summary>
        /// Filled from the latest_version key of version.json and compared with CURRENT_VERSION as
        /// is, so differences in whitespace or format also count as a different version.
        /// </summary>
        public string latest_version { get; set; }
    }

}
