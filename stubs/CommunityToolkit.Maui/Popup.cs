// Stand-in for the Popup of the CommunityToolkit.Maui package, which the NuGet registry here doesn't
// serve. Only the members the app calls. Showing a popup puts it over its page until it is closed;
// the renderer is the host's, so OpenPopups is where a screen finds what is shown.
namespace CommunityToolkit.Maui.Views;

public class Popup : ContentView
{
    private static readonly List<Popup> openPopups = new();

    /// <summary>
    /// The popups shown and not closed yet, oldest first.
    /// </summary>
    public static IReadOnlyList<Popup> OpenPopups => openPopups;

    /// <summary>
    /// The page the popup is shown over.
    /// </summary>
    public Page Page { get; private set; }

    internal void Open(Page page)
    {
        Page = page;
        BindingContext ??= page.BindingContext;
        openPopups.Add(this);
    }

    public void Close()
    {
        openPopups.Remove(this);
        Page = null;
    }
}

public static class PopupExtensions
{
    public static void ShowPopup(this Page page, Popup popup) => popup.Open(page);
}
