/*
 * Plain data holder with four settable string properties and no behavior.
 */
namespace MyDIY;

public class UpdateInfo
{
    public string Latest_Version { get; set; }

    public string release_date { get; set; }

    public string release_notes { get; set; }

    public string download_url { get; set; }
}
