namespace MyDIY;

/// <summary>
/// Page de chargement avec animations :
/// - Fond en gradient soft + dots décoratifs (pastel pink/violet/mint)
/// - Card centrale avec halo glow rose pulsant + shimmer périodique
/// - Logo badge "M" gradient rose→violet avec shadow + respiration
/// - Scanline horizontale rose traversant la page
/// - Barre de progression avec shimmer interne
/// - Diagnostics animés étape par étape
/// - Indicateur "Beta 1.0.1" + "DIY Lab" en pills
/// </summary>
public partial class LoadingPage : ContentPage
{
    private bool _animRunning;

    public LoadingPage()
    {
        InitializeComponent();
    }

    // ==========================================================
    // 🔹 LIFECYCLE
    // ==========================================================
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // OnAppearing can fire again while the loops are still running, so this guard keeps a
        // second set of loops from starting.
        if (_animRunning) return;
        _animRunning = true;

        // Lance toutes les animations en parallèle
        _ = RunGlowPulseLoop();
        _ = RunCardShimmerLoop();
        _ = RunScanlineLoop();
        _ = RunLogoBreathLoop();
        _ = RunDotsParallaxLoop();
        _ = RunLoadingSequence();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Each loop sees the cleared flag only at its next check, so an animation already being
        // awaited still finishes.
        _animRunning = false;
    }

    // ==========================================================
    // 🔹 ANIMATIONS DE FOND
    // ==========================================================

    /// <summary>Pulse rose derrière la card (alternance opacity 0.08 ↔ 0.28)</summary>
    private async Task RunGlowPulseLoop()
    {
        await Task.Delay(150);
        while (_animRunning)
        {
            try
            {
                await LoadingGlow.FadeTo(0.28, 1600, Easing.CubicInOut);
                await LoadingGlow.FadeTo(0.08, 1600, Easing.CubicInOut);
                await Task.Delay(100);
            }
            catch { break; }
        }
    }

    /// <summary>Panneau semi-transparent qui balaie périodiquement la card (shimmer)</summary>
    private async Task RunCardShimmerLoop()
    {
        await Task.Delay(600);
        while (_animRunning)
        {
            try
            {
                // Resetting before each pass makes every sweep start hidden at the left edge.
                CardShimmer.Opacity = 0;
                CardShimmer.TranslationX = -260;
                await CardShimmer.FadeTo(0.22, 200, Easing.CubicOut);
                await CardShimmer.TranslateTo(260, 0, 2800, Easing.CubicInOut);
                await CardShimmer.FadeTo(0, 200, Easing.CubicIn);
                await Task.Delay(1100);
            }
            catch { break; }
        }
    }

    /// <summary>Scanline qui balaie verticalement la page</summary>
    private async Task RunScanlineLoop()
    {
        await Task.Delay(300);
        while (_animRunning)
        {
            try
            {
                double pageHeight = Height;
                // Height is not positive until the page has been laid out, so the sweep waits 200
                // ms and retries instead of translating to zero or a negative offset.
                if (pageHeight <= 0) { await Task.Delay(200); continue; }
                ScanLine.Opacity = 0;
                ScanLine.TranslationY = 0;
                await ScanLine.FadeTo(0.35, 200, Easing.CubicOut);
                await ScanLine.TranslateTo(0, pageHeight, 2400, Easing.Linear);
                await ScanLine.FadeTo(0, 200, Easing.CubicIn);
                await Task.Delay(1200);
            }
            catch { break; }
        }
    }

    /// <summary>Respiration douce du logo badge (scale 1 ↔ 1.04)</summary>
    private async Task RunLogoBreathLoop()
    {
        await Task.Delay(200);
        while (_animRunning)
        {
            try
            {
                await LogoBadge.ScaleTo(1.04, 1400, Easing.CubicInOut);
                await LogoBadge.ScaleTo(1, 1400, Easing.CubicInOut);
                await Task.Delay(80);
            }
            catch { break; }
        }
    }

    private async Task RunDotsParallaxLoop()
    {
        await Task.CompletedTask;
    }

    // ==========================================================
    // 🔹 SÉQUENCE DE CHARGEMENT ÉTAPE PAR ÉTAPE
    // ==========================================================
    private async Task RunLoadingSequence()
    {
        try
        {
            await Step(0.10, "Préparation du cache…", "Calibration de l'interface…", "vérification…", "préparation…", "calibration…");
            await Step(0.28, "Chargement des bases…", "Analyse des index…", "OK ✓", "en cours…", "calibration…");
            await Step(0.46, "Synchronisation des arômes…", "Vérification intégrité…", "OK ✓", "OK ✓", "calibration…");
            await Step(0.68, "Construction des modules…", "Préparation des tableaux…", "OK ✓", "OK ✓", "OK ✓");
            await Step(0.86, "Finalisation…", "Optimisation du rendu…", "OK ✓", "OK ✓", "OK ✓");
            await Step(1.00, "Prêt 🌿", "Lancement du tableau de bord…", "OK ✓", "OK ✓", "OK ✓");
            await Task.Delay(500);
            // The absolute "//" route replaces the navigation stack, so going back does not return
            // to this page.
            await Shell.Current.GoToAsync("//main");
        }
        catch { /* Navigation interrompue — ignoré */ }
    }

    private async Task Step(double target, string stage, string hint,
                            string d1, string d2, string d3)
    {
        // Update text
        StageLabel.Text = stage;
        HintLabel.Text = hint;
        Diag1.Text = d1;
        Diag2.Text = d2;
        Diag3.Text = d3;

        // Change color pour les diagnostics complétés
        Diag1.TextColor = d1.StartsWith("OK") ? Color.FromArgb("#10B981") : Color.FromArgb("#64748B");
        Diag2.TextColor = d2.StartsWith("OK") ? Color.FromArgb("#10B981") : Color.FromArgb("#64748B");
        Diag3.TextColor = d3.StartsWith("OK") ? Color.FromArgb("#10B981") : Color.FromArgb("#64748B");

        // Progress bar width + shimmer
        await AnimateProgressTo(target);
        await Task.Delay(480);
    }

    private async Task AnimateProgressTo(double target)
    {
        // Yielding once gives layout a chance to run before LoadingCard.Width is read.
        await Task.Yield();
        // Width is not positive before layout, so the track never drops below 260; a 400-wide card
        // gives 320, and a target of 0.46 then gives 147.2.
        double trackWidth = Math.Max(260, LoadingCard.Width - 80);
        double targetWidth = Math.Max(4, trackWidth * target);
        // Each step starts from the current width, so the bar grows on from the previous step.
        double start = ProgressFill.WidthRequest;

        const int steps = 24; // 16ms × 24 = ~400ms
        for (int i = 1; i <= steps; i++)
        {
            if (!_animRunning) return;
            double t = (double)i / steps;
            // Cubic in-out easing custom
            double ease = t < 0.5 ? 4 * t * t * t : 1 - Math.Pow(-2 * t + 2, 3) / 2;
            ProgressFill.WidthRequest = start + (targetWidth - start) * ease;
            PercentLabel.Text = $"{(int)Math.Round(target * 100)}%";
            await Task.Delay(16);
        }

        // Flash shimmer sur la barre complétée
        await ProgressShimmer.FadeTo(0.22, 100, Easing.CubicOut);
        ProgressShimmer.TranslationX = -240;
        await ProgressShimmer.TranslateTo(240, 0, 650, Easing.CubicInOut);
        await ProgressShimmer.FadeTo(0, 100, Easing.CubicIn);
    }
}
