// Stand-in for the Android parts of the platform that the app's Android code touches: the OS
// version, the resource id manager, the native picker view and MAUI's Platform.AppContext.
using Android.Content;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Tiramisu = 33
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // Resource ids are fixed here: there is nothing to update.
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android
{
    public partial class Resource
    {
        public partial class Color
        {
            public const int Transparent = 17170445;
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    // A native view of the renderer; nothing is drawn here.
    public class AppCompatEditText
    {
        public void SetBackgroundResource(int resid)
        {
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class AndroidPlatformExtensions
    {
        private static Context appContext;

        extension(Platform)
        {
            /// <summary>
            /// The context of the running app: the assembly of Application.Current.
            /// </summary>
            public static Context AppContext
            {
                get
                {
                    var app = Microsoft.Maui.Controls.Application.Current.GetType().Assembly;
                    if (appContext?.App != app)
                        appContext = new Context(app);
                    return appContext;
                }
            }
        }
    }
}
