using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using NotificationSamples;
using Tests.Support;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Tests.Live
{
    public class ThemeAndCacheTests
    {
        [Fact]
        public void TheThemeIsDownloadedOnceThenServedFromTheCache()
        {
            using var w = new World();
            LiveScene.Managers(w);
            var state = World.Server.State;
            lock (state.Lock) { state.ThemeName = "tet"; state.ThemeUrl = "/theme/tet.bundle"; }
            try
            {
                var theme = ThemeController.Instance;
                World.Set(theme, "receivedThemeAPI", false); // a fresh start: the singleton outlives the other tests' splash
                theme.mIsUsingTheme = true;
                theme.GetThemeEvent();
                World.RunUntil(theme.IsThemePrepare, 600, "the theme download");
                Assert.Equal("#E53935", theme.GetColorCodeTheme());
                string local = Path.Combine(Application.persistentDataPath, "theme", "tet.bundle");
                Assert.True(File.Exists(local));

                // Next start, offline: the same bundle comes from disk.
                theme.ReleaseLoadedBundle();
                theme.mDownloadBundleSuccess = false;
                UnityWebRequest.ServerOverride = null;
                theme.GetThemeEvent();
                World.RunUntil(theme.IsThemePrepare, 600, "the cached theme");
                Assert.Equal("#E53935", theme.GetColorCodeTheme());
                theme.ReleaseLoadedBundle();
            }
            finally
            {
                lock (state.Lock) { state.ThemeName = ""; state.ThemeUrl = ""; }
                ThemeController.Instance.mIsUsingTheme = false;
                ThemeController.Instance.mDownloadBundleSuccess = false;
            }
        }

        [Fact]
        public void TheVideoCacheKeepsTenAndEvictsTheOldest()
        {
            using var w = new World(online: false);
            string dir = Path.Combine(Application.persistentDataPath, "VideoCall");
            Directory.CreateDirectory(dir);
            var index = new VideoCallSaveData();
            for (int i = 1; i <= 12; i++)
            {
                string name = "VideoCall_" + i + ".mp4";
                File.WriteAllBytes(Path.Combine(dir, name), new byte[] { 1 });
                index.mDataSaveList["https://static.learnapp.example/v" + i + ".mp4"] = name;
                // Lessons 3 and 7 were downloaded first.
                var saved = i == 3 ? new DateTime(2024, 1, 1) : i == 7 ? new DateTime(2024, 1, 2) : new DateTime(2024, 2, i);
                FileBasedPrefs.SetString(name, saved.ToString());
            }
            File.WriteAllBytes(Path.Combine(dir, "half-downloaded.mp4"), new byte[] { 1 });
            File.WriteAllText(Path.Combine(dir, "p.conf"), JsonConvert.SerializeObject(index));

            VideoCallDownloadCtrl.Instance.Init();

            var left = Directory.GetFiles(dir).Select(Path.GetFileName).ToList();
            Assert.Equal(11, left.Count); // ten videos and the index
            Assert.DoesNotContain("VideoCall_3.mp4", left);
            Assert.DoesNotContain("VideoCall_7.mp4", left);
            Assert.DoesNotContain("half-downloaded.mp4", left);
            var kept = JsonConvert.DeserializeObject<VideoCallSaveData>(File.ReadAllText(Path.Combine(dir, "p.conf")));
            Assert.Equal(10, kept.mDataSaveList.Count);
            Assert.False(kept.mDataSaveList.ContainsValue("VideoCall_3.mp4"));
        }

        [Fact]
        public void TheNotificationChannelsAreRegisteredAndNothingIsScheduledOnPC()
        {
            using var w = new World(online: false);
            w.Add<APIRequest>();
            var manager = w.Add<GameNotificationsManager>();
            var ctrl = w.Add<CasePushNotificationCtrls>();
            World.Set(ctrl, "manager", manager);
            World.Frames(2);

            Assert.Equal(8, manager.Channels.Count);
            Assert.Contains(manager.Channels, c => c.Id == CasePushNotificationCtrls.LocalChannel_Tet2024_US6);
            APIRequest.instance.notifyMKT = new NotifyMKT { notifyListMKT = new NotifyList { US_1 = new List<NotificationDetails> { new NotificationDetails { title = "Study", content = "Time to study", timePush = "19:30" } } } };
            ctrl.SendRemindToStudyVIPClass();
            Assert.Empty(manager.PendingNotifications); // Define.isPC(): the PC build schedules no local notification
        }
    }
}
