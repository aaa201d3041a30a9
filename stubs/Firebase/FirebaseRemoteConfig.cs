// Stand-in for Firebase Remote Config (Firebase.RemoteConfig): values come from the in-app defaults; a fetch succeeds with nothing new.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }
    public enum FetchFailureReason { Invalid, Throttled, Error }
    public enum ValueSource { StaticValue, RemoteValue, DefaultValue }

    public sealed class ConfigSettings
    {
        public ulong FetchTimeoutInMilliseconds { get; set; } = 60000;
        public ulong MinimumFetchIntervalInMilliseconds { get; set; } = 43200000;
    }

    public sealed class ConfigInfo
    {
        public DateTime FetchTime { get; internal set; } = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
        public FetchFailureReason LastFetchFailureReason { get; internal set; } = FetchFailureReason.Invalid;
        public DateTime ThrottledEndTime { get; internal set; } = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }

    public struct ConfigValue
    {
        readonly string text;
        internal ConfigValue(string text, ValueSource source) { this.text = text; Source = source; }
        public ValueSource Source { get; }
        public string StringValue => text ?? "";
        public bool BooleanValue
        {
            get
            {
                switch (StringValue.Trim().ToLowerInvariant())
                {
                    case "1": case "true": case "t": case "yes": case "y": case "on": return true;
                    default: return false;
                }
            }
        }
    }

    public sealed class FirebaseRemoteConfig
    {
        static FirebaseRemoteConfig defaultInstance;
        public static FirebaseRemoteConfig DefaultInstance => defaultInstance ??= new FirebaseRemoteConfig();

        readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
        public ConfigSettings ConfigSettings { get; private set; } = new ConfigSettings();
        public ConfigInfo Info { get; } = new ConfigInfo();

        public Task SetDefaultsAsync(IDictionary<string, object> defaultValues)
        {
            lock (defaults)
            {
                defaults.Clear();
                if (defaultValues != null)
                    foreach (var kv in defaultValues)
                        defaults[kv.Key] = kv.Value is bool b ? (b ? "true" : "false") : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
            }
            return Task.CompletedTask;
        }

        public Task SetConfigSettingsAsync(ConfigSettings settings)
        {
            ConfigSettings = settings ?? new ConfigSettings();
            return Task.CompletedTask;
        }

        /// <summary>
        /// cacheExpiration is ignored and nothing is requested: the fetch is recorded as a success
        /// at the current time, while Firebase downloads values from the server and can fail or be
        /// throttled.
        /// </summary>
        public Task FetchAsync(TimeSpan cacheExpiration)
        {
            Info.LastFetchStatus = LastFetchStatus.Success;
            Info.FetchTime = DateTime.UtcNow;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Always false because no fetched values exist to activate, so values read later stay the
        /// defaults.
        /// </summary>
        public Task<bool> ActivateAsync() => Task.FromResult(false);

        public ConfigValue GetValue(string key)
        {
            lock (defaults)
                return defaults.TryGetValue(key ?? "", out var v) ? new ConfigValue(v, ValueSource.DefaultValue) : new ConfigValue("", ValueSource.StaticValue);
        }
    }
}
