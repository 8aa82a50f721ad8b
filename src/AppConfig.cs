namespace ZalraVex
{
    public static class AppConfig
    {
        public static bool DEMO_VERSION = false;
        public static bool StandaloneEventsEnabled = true;
        /// <summary>
        /// Static fields initialize in textual order, so DEMO_VERSION must stay declared above
        /// this; changing DEMO_VERSION at runtime does not rebuild these strings.
        /// </summary>
        static string SERVER_IP = DEMO_VERSION ? "demo.datacenter.example" : "membership.example";
        /// <summary>
        /// Scheme and host of the server. The ZALRAVEX_SERVER_URL setting (for example
        /// http://127.0.0.1:5080) replaces them when set, to point the app at another machine.
        /// </summary>
        static string SERVER_URL = Environment.GetEnvironmentVariable("ZALRAVEX_SERVER_URL")?.TrimEnd('/') ?? $"https://{SERVER_IP}";
        /// <summary>
        /// The demo host serves the API one folder deeper, under app/, than the live host.
        /// </summary>
        public static string BASE_API_URL = DEMO_VERSION ? $"{SERVER_URL}/app/public/index.php/api/" : $"{SERVER_URL}/public/index.php/api/";
        /// <summary>
        /// Image paths returned by the API are appended to this, so it must keep the trailing
        /// slash.
        /// </summary>
        public static string BASE_IMAGE_URL = DEMO_VERSION ? $"{SERVER_URL}/app/public/" : $"{SERVER_URL}/public/";
        public static string LOREM_IPSUM = "Lorem ipsum dolor sit amet, consectetur adipisci elit, sed do eiusmod tempor incidunt ut labore et dolore magna aliqua. Ut enim ad minim veniam, quis nostrum exercitationem ullamco laboriosam, nisi ut aliquid ex ea commodi consequatur. Duis aute irure reprehenderit in voluptate velit esse cillum dolore eu fugiat nulla pariatur. Excepteur sint obcaecat cupiditat non proident, sunt in culpa qui officia deserunt mollit anim id est laborum";
    }
}
