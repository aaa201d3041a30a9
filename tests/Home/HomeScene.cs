using System;
using System.Collections.Generic;
using System.Reflection;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Home
{
    /// <summary>
    /// The objects the splash leaves alive (World.Splash) with a child logged in against the
    /// stand-in server.
    /// </summary>
    internal sealed class HomeScene : IDisposable
    {
        public readonly World W;
        public readonly APIRequest Api;
        public readonly DataManager Dm;
        public readonly Server.ServerUser User;
        public readonly List<string> Faults = new List<string>();

        public HomeScene(string name, bool online = true)
        {
            W = new World(online);
            Application.logMessageReceived += OnLog;
            (Api, Dm) = W.Splash();
            User = World.User(name);
            if (online) World.SignIn(Api, User);
            Dm.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
            Dm.ixtaNixConfig.currentLevel = Dm.jalnenixKeyInt.idLevel = User.CurrentLevel;
            Dm.ixtaNixConfig.week = Dm.ixtaNixConfig.weekIndex = User.WeekIndex;
        }

        /// <summary>The profile as the home's loader fetched it before a lesson starts.</summary>
        public void LoadProfile()
        {
            bool? ok = null;
            Api.StartCoroutine(Api.ApiProfileUser(r => ok = r));
            World.RunUntil(() => ok != null, 300, "the profile");
            Assert.True(ok);
        }

        void OnLog(string msg, string stack, LogType type)
        {
            if (type == LogType.Exception) Faults.Add(msg);
        }

        /// <summary>Records the points the app would have sent for a part.</summary>
        public void Scored(int lessonId, int partId, float point)
        {
            var st = World.Server.State;
            var rec = new Dictionary<string, string> { ["profileid"] = User.ProfileId.ToString(), ["lessonid"] = lessonId.ToString(), ["partid"] = partId.ToString(), ["point"] = point.ToString(System.Globalization.CultureInfo.InvariantCulture) };
            typeof(Server.ServerState).GetMethod("Record", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(st, new object[] { st.Points, "upClassPartPoint", "class", rec });
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            W.Dispose();
        }
    }
}
