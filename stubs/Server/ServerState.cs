// Stand-in for the app's own server: what the local test server holds (users, tokens, OTPs, points, orders, logs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public sealed class ServerUser
    {
        public int Id, ProfileId, Gender, PhoneValidated;
        public string Username, Password, Phone, FullName, Email, Address, ProfileName, Birthday = "2015-05-05", Avatar = "";
        public int VipDays, VipDaysClass, VipDaysMath, VipDaysStory;
        /// <summary>When the user's packages were paid (their lastTimeActivePackagePaid): set with the VIP days by a test's SetVipDays; none while unpaid.</summary>
        public DateTime? PaidAt;
        public bool Deactivated, FlowNonePhone, UpdatedGender;
        public string Flow = "";
        public DateTime CreatedAt = DateTime.Now;
        public int CurrentLevel = 124, WeekIndex = 1;
        public List<ServerDevice> Devices = new List<ServerDevice>();
        public Dictionary<string, string> Settings = new Dictionary<string, string>();
        public List<string> UnlockedStickers = new List<string>();
    }

    public sealed class ServerNotification { public int id, UserId; public string title = "", subTitle = "", content = "", time = ""; public bool isRead; }

    public sealed class ServerDevice { public string DeviceId, Model, Os; }

    /// <summary>One recorded request: the route it came to and every parameter it carried.</summary>
    public sealed class ServerRecord
    {
        public string Route, Kind;
        public DateTime At = DateTime.Now;
        public Dictionary<string, string> Fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string this[string key] => Fields.TryGetValue(key, out var v) ? v : null;
    }

    public sealed class ServerState
    {
        readonly object gate = new object();
        int nextId = 1000;
        public readonly List<ServerUser> Users = new List<ServerUser>();
        public readonly Dictionary<string, int> Tokens = new Dictionary<string, int>();
        public readonly Dictionary<string, string> Otps = new Dictionary<string, string>();
        public readonly List<(string Phone, string Code)> SentOtps = new List<(string, string)>();
        public readonly List<ServerRecord> Points = new List<ServerRecord>();
        public readonly List<ServerRecord> Orders = new List<ServerRecord>();
        public readonly List<ServerRecord> Logs = new List<ServerRecord>();
        /// <summary>The study reminders notifyMKT/notifyMKTCyroTo answer (title, subTitle, content, timePush); empty by default.</summary>
        public readonly List<Dictionary<string, string>> Reminders = new List<Dictionary<string, string>>();
        public readonly List<ServerRecord> ActivationAttempts = new List<ServerRecord>();
        /// <summary>When set, the next voice scoring answers this score (0..1) instead of the fixed rule.</summary>
        public float? NextVoiceScore;
        /// <summary>The seasonal theme assetTheme answers (url relative to the static host, e.g. "/theme/tet.bundle"); empty: no theme.</summary>
        public string ThemeName = "", ThemeUrl = "";
        /// <summary>Added to the server's clock (getTime, the config's and the live-class list's current_time); a test sets it to tell the server's time from the device's.</summary>
        public TimeSpan ClockOffset;
        /// <summary>The notification list notify/getall answers a user (newest first); notify/markRead sets isRead.</summary>
        public readonly List<ServerNotification> Notifications = new List<ServerNotification>();
        /// <summary>Marketing popups a test adds (type, url_background, url_btn_close, url_voice, date_time...); popupMKT/popupMKTCyroTo answer the data's (popups.json), then these.</summary>
        public readonly List<Dictionary<string, string>> MarketingPopups = new List<Dictionary<string, string>>();

        public object Lock => gate;

        public ServerUser CreateUser(string username = null, string password = null, string phone = null)
        {
            lock (gate)
            {
                var u = new ServerUser { Id = ++nextId, ProfileId = ++nextId, Username = username ?? "", Password = password ?? "", Phone = phone ?? "" };
                u.ProfileName = string.IsNullOrEmpty(username) ? "Kid " + u.Id : username;
                Users.Add(u);
                return u;
            }
        }

        public string IssueToken(ServerUser u)
        {
            var bytes = new byte[24];
            System.Security.Cryptography.RandomNumberGenerator.Fill(bytes);
            var t = Convert.ToBase64String(bytes).Replace('+', '-').Replace('/', '_').TrimEnd('=');
            lock (gate) Tokens[t] = u.Id;
            return t;
        }

        public string TokenOf(ServerUser u) { lock (gate) return Tokens.LastOrDefault(kv => kv.Value == u.Id).Key; }
        public void ExpireToken(string token) { lock (gate) Tokens.Remove(token ?? ""); }
        public void ExpireTokensOf(int userId) { lock (gate) foreach (var k in Tokens.Where(kv => kv.Value == userId).Select(kv => kv.Key).ToList()) Tokens.Remove(k); }

        public ServerUser UserByToken(string token)
        {
            lock (gate) return token != null && Tokens.TryGetValue(token, out var id) ? UserById(id) : null;
        }
        public ServerUser UserById(int id) { lock (gate) return Users.FirstOrDefault(u => (u.Id == id || u.ProfileId == id) && !u.Deactivated); }
        public ServerUser UserByName(string name) { lock (gate) return Users.FirstOrDefault(u => !u.Deactivated && !string.IsNullOrEmpty(name) && (u.Username == name || u.Email == name)); }
        public ServerUser UserByPhone(string phone) { lock (gate) return Users.FirstOrDefault(u => !u.Deactivated && !string.IsNullOrEmpty(phone) && u.Phone == phone); }

        /// <summary>Only a test sets VIP days; no route of the server ever does. The paid date is paidDaysAgo days before the server's clock (0: now).</summary>
        public void SetVipDays(int userId, int days, string product = "class", int paidDaysAgo = 0)
        {
            lock (gate)
            {
                var u = UserById(userId) ?? throw new ArgumentException("no user " + userId);
                switch (product)
                {
                    case "english": u.VipDays = days; break;
                    case "math": u.VipDaysMath = days; break;
                    case "story": u.VipDaysStory = days; break;
                    default: u.VipDaysClass = days; u.VipDays = days; break;
                }
                var now = DateTime.Now + ClockOffset;
                if (days > 0) u.PaidAt = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerSecond).AddDays(-paidDaysAgo); // to the second, as the server's clock reads
            }
        }

        public string NewOtp(string phone)
        {
            var code = System.Security.Cryptography.RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
            lock (gate) { Otps[phone] = code; SentOtps.Add((phone, code)); }
            return code;
        }

        public bool CheckOtp(string phone, string otp)
        {
            lock (gate) return phone != null && Otps.TryGetValue(phone, out var c) && c == otp;
        }

        public List<ServerRecord> PointsOf(int profileId)
        {
            lock (gate) return Points.Where(p => p["profileid"] == profileId.ToString()).ToList();
        }

        internal ServerRecord Record(List<ServerRecord> list, string route, string kind, IDictionary<string, string> fields)
        {
            var r = new ServerRecord { Route = route, Kind = kind };
            foreach (var kv in fields) r.Fields[kv.Key] = kv.Value;
            lock (gate) list.Add(r);
            return r;
        }
    }
}
