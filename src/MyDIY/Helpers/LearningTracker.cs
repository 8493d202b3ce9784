using System.Linq;
using System.Text.Json;

namespace MyDIY;

/// <summary>
/// Learning loop: tracks user coil sessions and provides
/// adaptive recommendations for efficiency scoring and smart guidance.
/// </summary>
public partial class LearningTracker
{
    // ── Storage ───────────────────────────────────────────────
    private readonly string _dir;
    private readonly string _filePath;

    // ── Session counter (for the page's elapsed timer) ────────
    private int _elapsedSeconds;

    // ── Session totals (read by GetSession) ───────────────────
    private readonly List<CoilSession> _sessions = new();
    private double _avgSessionWatts;
    private double _sessionEfficiency;
    private int _totalMinutes;

    public LearningTracker()
    {
        _dir = Path.Combine(FileSystem.AppDataDirectory, "CoilMaster");
        Directory.CreateDirectory(_dir);
        _filePath = Path.Combine(_dir, "coil_history.json");
    }

    /// <summary>
    /// Lightweight singleton for cross-session persistence.
    /// </summary>
    private static LearningTracker _instance = new();
    public static LearningTracker Instance => _instance;

    // ── Learning Loop — coil_history.json ─────────────────────
    private List<CoilSession>? _history;

    private List<CoilSession> History
    {
        get
        {
            if (_history != null) return _history;
            if (!File.Exists(_filePath))
                return _history = new List<CoilSession>();

            try
            {
                var json = File.ReadAllText(_filePath);
                var list = JsonSerializer.Deserialize<List<CoilSession>>(json);
                return _history = list ?? new List<CoilSession>();
            }
            catch { return _history = new List<CoilSession>(); }
        }
    }

    /// <summary>
    /// Called when user finalizes a coil calculation.
    /// Saves session, updates running average, returns efficiency score.
    /// </summary>
    /// <param name="nbCoils">Number of coil wraps</param>
    /// <param name="materialKey">NICHROME | TI_GR2 | SS316L | KANTHAL</param>
    /// <param name="watts">Computed optimal watts</param>
    /// <param name="resistance">Coil resistance in ohms</param>
    /// <param name="durationSeconds">Time spent on vape (seconds)</param>
    public double ComputeEfficiencyScore(int nbCoils, string materialKey, double watts,
        double resistance, int durationSeconds)
    {
        // Per-material recommendation table
        var rec = RecommendedWatts(materialKey);
        var deviation = Math.Abs(watts - rec);

        // Score: 100 − (deviation / rec × 40) − ((1 − surfaceRatio) × 30)
        var score = 100 - (deviation / rec * 40) - ((1 - 1.0) * 30); // 1.0 = neutral fallback: no surface is given here

        if (double.IsNaN(score) || double.IsInfinity(score))
            return 50.0;

        var finalScore = Math.Clamp(Math.Round(score, 1), 0, 100);

        // Record / update session
        _history = History;
        var existing = _history
            .FirstOrDefault(s => s.nbCoils == nbCoils && s.material == materialKey);

        if (existing != null)
        {
            existing.avgWatts = (existing.avgWatts * existing.count + watts) / (existing.count + 1);
            existing.count++;
            existing.efficiencyScore = finalScore;
        }
        else
        {
            _history.Add(new CoilSession
            {
                nbCoils = nbCoils,
                material = materialKey,
                avgWatts = watts,
                count = 1,
                efficiencyScore = finalScore
            });
        }

        // Persist
        try
        {
            File.WriteAllText(_filePath,
                JsonSerializer.Serialize(History, new JsonSerializerOptions { WriteIndented = false }));
        }
        catch { }

        return finalScore;
    }

    /// <summary>
    /// Returns advisory message based on efficiency score.
    /// </summary>
    public (string message, Color color) AdvisoryMessage(double score, string materialKey,
        double maxAllowedWatts)
    {
        if (score >= 95)
            return ($"🎯 Optimal — {score}/100 (bien réglé)", Color.Parse("#10B981"));

        if (score >= 80)
            return ($"✅ Bon rendement — score {score}/100. Légèrement ajustable.", Color.Parse("#34D399"));

        if (score >= 60)
            return ($"⚠️ Rendement acceptable — score {score}/100. Surveillez la surchauffe.", Color.Parse("#F59E0B"));

        return ($"❌ Rendement faible — score {score}/100. Risque de burn percolation.", Color.Parse("#EF4444"));
    }

    /// <summary>
    /// Returns the user's average wattage for a nbCoils/material combination
    /// from history — used for personalised guidance.
    /// </summary>
    public double GetUserAvgWatts(int nbCoils, string materialKey)
    {
        _history = History;
        var match = _history
            .FirstOrDefault(s => s.nbCoils == nbCoils && s.material == materialKey);
        return match?.avgWatts ?? 0;
    }

    /// <summary>
    /// Returns how many times a user has used this combo.
    /// </summary>
    public int GetUsageCount(int nbCoils, string materialKey)
    {
        _history = History;
        var match = _history
            .FirstOrDefault(s => s.nbCoils == nbCoils && s.material == materialKey);
        return match?.count ?? 0;
    }

    /// <summary>
    /// Returns the overall top material by usage count (tie-break: highest avgWatts).
    /// </summary>
    public (string material, int count) GetMostUsedMaterial()
    {
        _history = History;
        return _history
            .GroupBy(s => s.material)
            .Select(g => new { material = g.Key, totalCount = g.Sum(s => s.count) })
            .OrderByDescending(x => x.totalCount)
            .ThenByDescending(x => GetTopAvgWatts(x.material))
            .FirstOrDefault() is { } result
            ? (result.material, result.totalCount)
            : (null, 0);
    }

    /// <summary>
    /// Returns live session summary string for results display.
    /// </summary>
    public string GetSessionSummary()
    {
        if (_elapsedSeconds <= 0) return "";

        var mins = Math.Max(1, _elapsedSeconds / 60);
        var avgWatts = GetSession().avgWatts;
        return $"📊 Session: {avgWatts:F1}W | {mins} min | vape";
    }

    /// <summary>
    /// Returns the efficiency score used for the advice thresholds (currently unchanged).
    /// </summary>
    public static double AdjustedEfficiencyScore(double rawScore)
    {
        return rawScore;
    }

    // ── Session tracking ──────────────────────────────────────

    /// <summary>
    /// Returns the session totals: sessions, average watts, efficiency and minutes.
    /// </summary>
    public (int totalSessions, double avgWatts, double efficiency, int totalMinutes) GetSession()
    {
        return (
            totalSessions: _sessions.Count,
            avgWatts: _avgSessionWatts,
            efficiency: _sessionEfficiency,
            totalMinutes: _totalMinutes
        );
    }

    /// <summary>
    /// Start tracking a coil session. Call this on page appear.
    /// </summary>
    public void StartSessionTracking()
    {
        _elapsedSeconds = 0;
    }

    /// <summary>
    /// Called periodically (every N seconds) from OnAppearing timer to log elapsed time.
    /// </summary>
    public void TickElapsedSeconds(int seconds)
    {
        _elapsedSeconds += seconds;
    }

    /// <summary>
    /// Record a raw session manually (e.g. user tapped "Save" without full calc).
    /// </summary>
    public void RecordRawSession(int nbCoils, string material, double watts, int durationSeconds)
    {
        var session = History.FirstOrDefault(s => s.nbCoils == nbCoils && s.material == material);
        if (session != null)
        {
            session.avgWatts = (session.avgWatts * session.count + watts) / (session.count + 1);
            session.count++;
        }
        else
        {
            History.Add(new CoilSession
            {
                nbCoils = nbCoils,
                material = material,
                avgWatts = watts,
                count = 1
            });
        }

        try
        {
            File.WriteAllText(_filePath, JsonSerializer.Serialize(History));
        }
        catch { }
    }

    // ── Recommended watts per material ────────────────────────
    private static double RecommendedWatts(string material) => material.ToUpperInvariant() switch
    {
        "NICHROME" => 30,
        "TI_GR2" => 27,
        "SS316L" => 28,
        "KANTHAL" => 27,
        _ => 30
    };

    // ── History getters ───────────────────────────────────────
    private double GetTopAvgWatts(string material)
    {
        _history = History;
        return _history
            .Where(s => s.material == material)
            .Max(s => s.avgWatts);
    }
}

/// <summary>
/// Single coil session record for learning-loop history.
/// </summary>
internal class CoilSession
{
    public int nbCoils { get; set; }
    public string material { get; set; } = "";
    public double avgWatts { get; set; }
    public int count { get; set; }
    public double efficiencyScore { get; set; }
}
