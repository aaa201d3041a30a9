/*
 * Covers three services used at start-up. The theme test sets a theme name and bundle url on the
 * server and starts the app twice; the bundle file's unchanged write time shows that the second
 * start reuses it, and the finally clears both fields. The cache test seeds twelve indexed videos
 * with saved times and one file missing from the index, and checks that Init trims the folder. The
 * notification test checks the registered channels and that the PC build schedules nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using NotificationSamples;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Live
{
    public class ThemeAndCacheTests
    {
        /// <summary>
        /// The seasonal theme from the start: the config switches it on, the splash downloads its bundle, whose art the
        /// config names loads; the next start finds the bundle on disk and downloads nothing.
        /// </summary>
        [Fact]
        public void TheThemeIsDownloadedAtTheFirstStartAndReusedAtTheNext()
        {
            using var w = new World();
            var u = World.User("theme-kid");
            var state = World.Server.State;
            // Both fields are set under one lock, so the server never sees a name without its url.
            lock (state.Lock) { state.ThemeName = "tet"; state.ThemeUrl = "/theme/tet.bundle"; }
            try
            {
                w.Start("HomeIxtaNix", u);
                // The method group IsThemePrepare itself is the predicate, polled until the bundle
                // is downloaded and loaded.
                World.RunUntil(ThemeController.Instance.IsThemePrepare, 600, "the theme download");
                var theme = ThemeController.Instance;
                Assert.Equal("#E53935", theme.GetColorCodeTheme());
                Assert.Equal("bg_home", theme.LoadTexture(theme.MConfigObject.bgFolder.bg_Home_long)?.name);
                string local = Path.Combine(Application.persistentDataPath, "theme", "tet.bundle");
                // This write time is the evidence for reuse: if it is unchanged after the second
                // start, the file was not written again.
                var downloaded = File.GetLastWriteTimeUtc(local);
                // Unloads the bundle before the second start, because Unity will not load a bundle
                // that is still loaded.
                theme.ReleaseLoadedBundle();

                w.Start("HomeIxtaNix", u);
                World.RunUntil(ThemeController.Instance.IsThemePrepare, 600, "the theme at the next start");
                Assert.Equal(downloaded, File.GetLastWriteTimeUtc(local));
                Assert.Equal("bg_home", ThemeController.Instance.LoadTexture("bg_home.png")?.name);
                ThemeController.Instance.ReleaseLoadedBundle();
            }
            finally { lock (state.Lock) { state.ThemeName = ""; state.ThemeUrl = ""; } }
            Assert.Empty(w.Faults);
        }

        [Fact]
        public void TheVideoCacheKeepsTenAndEvictsTheOldest()
        {
            using var w = new World(online: false);
            string dir = Path.Combine(Application.persistentDataPath, "VideoCall");
            Directory.CreateDirectory(dir);
            var index = new VideoCallSaveData();
            // Twelve videos, two more than the ten that Init is expected to keep.
            for (int i = 1; i <= 12; i++)
            {
                string name = "VideoCall_" + i + ".mp4";
                File.WriteAllBytes(Path.Combine(dir, name), new byte[] { 1 });
                index.mDataSaveList["https://static.learnapp.example/v" + i + ".mp4"] = name;
                // Lessons 3 and 7 were downloaded first.
                var saved = i == 3 ? new DateTime(2024, 1, 1) : i == 7 ? new DateTime(2024, 1, 2) : new DateTime(2024, 2, i);
                // Init compares the saved times stored under each file name, so 3 and 7, with the
                // oldest times, are the two evicted.
                FileBasedPrefs.SetString(name, saved.ToString());
            }
            // This file is absent from the index, so it is expected to be deleted whatever its
            // age.
            File.WriteAllBytes(Path.Combine(dir, "half-downloaded.mp4"), new byte[] { 1 });
            // The p.conf index maps each url to its file name; it stays in the folder as the
            // eleventh file.
            File.WriteAllText(Path.Combine(dir, "p.conf"), JsonConvert.SerializeObject(index));

            // The assertions follow directly, with no frames in between, so Init must finish its
            // trimming within this call.
            VideoCallDownloadCtrl.Instance.Init();

            var left = Directory.GetFiles(dir).Select(Path.GetFileName).ToList();
            Assert.Equal(11, left.Count); // ten videos and the index
            Assert.DoesNotContain("VideoCall_3.mp4", left);
            Assert.DoesNotContain("VideoCall_7.mp4", left);
            Assert.DoesNotContain("half-downloaded.mp4", left);
            // The index written back must drop the evicted entries as well as the files.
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
            // Wires the manager into the controller's field by name before the frames in which
            // both start up.
            World.Set(ctrl, "manager", manager);
            World.Frames(2);

            // The channels are expected to be registered within those two frames.
            Assert.Equal(8, manager.Channels.Count);
            Assert.Contains(manager.Channels, c => c.Id == CasePushNotificationCtrls.LocalChannel_Tet2024_US6);
            // Gives US_1 a single reminder at 19:30, so the call has a notification it could
            // schedule.
            APIRequest.instance.notifyMKT = new NotifyMKT { notifyListMKT = new NotifyList { US_1 = new List<NotificationDetails> { new NotificationDetails { title = "Study", content = "Time to study", timePush = "19:30" } } } };
            ctrl.SendRemindToStudyVIPClass();
            Assert.Empty(manager.PendingNotifications); // Define.isPC(): the PC build schedules no local notification
        }
    }
}
