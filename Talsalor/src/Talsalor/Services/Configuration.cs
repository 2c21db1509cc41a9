namespace Talsalor.Services
{
    /// <summary>
    /// The per-platform YAML config; member names follow its keys.
    /// </summary>
    public class Configuration
    {
        public Urls urls { get; set; }

        public Defaults defaults { get; set; }

        public class Urls
        {
            public string api { get; set; }
            public string games { get; set; }
            public string voting { get; set; }
        }

        public class Defaults
        {
            public int limit { get; set; }
        }
    }

    /// <summary>
    /// Settings keys under which ConfigService stores the config.
    /// </summary>
    public static class ConfigSettingsKeys
    {
        public const string api = "config_api";
        public const string games = "config_games";
        public const string voting = "config_voting";
        public const string limit = "config_limit";
    }
}
