/*
 * Drives the data layer through a World harness and its local server, checking five jobs: the
 * image download and cache, the saved list of downloaded parts, the marketing popups and
 * reminders, tracking uploads and the daily category allowance. Each test builds its own World in
 * a using block and calls Splash before it touches DataManager or APIRequest. Several tests then
 * set UnityWebRequest.ServerOverride to null to cut the network and check what still works
 * offline. Server data is shared through World.Server.State, so the marketing test adds its
 * entries under State.Lock and clears them again in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cysharp.Threading.Tasks;
using Tests.Support;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;
using static Tests.Support.World;

namespace Tests.Data
{
    /// <summary>The data layer's remaining jobs: the image cache, the downloaded-part list, the marketing
    /// lists, tracking sent to the server and the category allowance.</summary>
    public class DataJobTests
    {
        /// <summary>
        /// The first online load writes the served bytes to persistentDataPath under the same
        /// relative path. TaskDownloadImage writes to the file it is given, and for a missing image
        /// it calls the failure callback.
        /// </summary>
        [Fact]
        public void Images_ComeFromTheStaticHostOnce_ThenFromTheCacheOffline()
        {
            using var w = new World();
            w.Splash();
            // These are the bytes the server serves from its static folder, and the cached copy
            // must match them byte for byte.
            var served = File.ReadAllBytes(Path.Combine(World.Server.DataFolder, "static", "img", "lesson.png"));

            var avatar = w.Add<Image>("Avatar");
            Define.LoadImage("/img/lesson.png", avatar.gameObject);
            // Online, the sprite is set only after the download finishes, so the test pumps frames
            // until it appears or the limit runs out.
            World.RunUntil(() => avatar.sprite != null, 3000, "the image download");
            Assert.True(avatar.enabled);
            // The cache path mirrors the request path, so "/img/lesson.png" is stored at
            // persistentDataPath + "/img/lesson.png".
            Assert.Equal(served, File.ReadAllBytes(Application.persistentDataPath + "/img/lesson.png"));

            Sprite got = null; bool failed = false;
            string partFile = Path.Combine(w.DataFolder, "cache", "part.png");
            var task = JalnenixTask.TaskDownloadImage(LocalPathUtils.domain + "/img/part.png", partFile, true, s => got = s, () => failed = true);
            World.RunUntil(() => task.Status != UniTaskStatus.Pending, 3000, "the task download");
            Assert.NotNull(got);
            Assert.True(File.Exists(partFile));
            // A missing image must call the failure callback and leave no file at the target path,
            // which the next assertion checks.
            task = JalnenixTask.TaskDownloadImage(LocalPathUtils.domain + "/img/missing.png", partFile + ".x", true, s => got = null, () => failed = true);
            World.RunUntil(() => task.Status != UniTaskStatus.Pending, 3000, "the missing image");
            Assert.True(failed);
            Assert.False(File.Exists(partFile + ".x"));

            // Offline, the same pictures (a full URL with a query names the same file) come from the cache.
            UnityWebRequest.ServerOverride = null;
            // Offline loads finish at once: each sprite is checked right after its LoadImage call,
            // with no frames pumped in between.
            var again = w.Add<Image>("Again");
            Define.LoadImage(LocalPathUtils.domain + "/img/lesson.png?v=2", again.gameObject);
            Assert.NotNull(again.sprite);
            var shop = w.Add<Image>("Shop");
            // This overload takes an explicit cache file, which here is the partFile that
            // TaskDownloadImage wrote above.
            IxtaNix.DEFINE.LoadImage("/img/part.png", shop, partFile);
            Assert.NotNull(shop.sprite);
            got = null;
            // Offline, the task still succeeds because partFile already exists, and the shorter
            // limit of 300 is enough since nothing is downloaded.
            task = JalnenixTask.TaskDownloadImage(LocalPathUtils.domain + "/img/part.png", partFile, true, s => got = s, () => { });
            World.RunUntil(() => task.Status != UniTaskStatus.Pending, 300, "the cached image");
            Assert.NotNull(got);
        }

        [Fact]
        public void DownloadedParts_AreRememberedAcrossRestarts_AndDroppedWithTheirLesson()
        {
            using var w = new World(online: false);
            var list = w.Splash().dm.jalnenixPlayerFrebs.localDownloadPart;
            list.addPartInfo(new InfoDownloadPart { idLesson = "111", idPart = "1111", isDownloaded = true });
            // Adding a part id the list already holds does not add a second entry, so four adds
            // with ids 1111, 1111, 1112 and 1121 leave three entries.
            list.addPartInfo(new InfoDownloadPart { idLesson = "111", idPart = "1111" });
            list.addPartInfo(new InfoDownloadPart { idLesson = "111", idPart = "1112", isDownloaded = true });
            list.addPartInfo(new InfoDownloadPart { idLesson = "112", idPart = "1121", isDownloaded = true });
            Assert.Equal(3, list.infoDownloadParts.Count);

            // Restart rebuilds the DataManager and returns the list read back from storage, so
            // later checks see only what was saved.
            PlayerFrebsInfoDownloadPart Restart()
            {
                UnityEngine.Object.Destroy(DataManager.Instance.gameObject);
                // Unity's Destroy takes effect at the end of the frame, so the frame pumped here
                // removes the old instance before Splash makes a new one.
                World.Frames();
                return w.Splash().dm.jalnenixPlayerFrebs.localDownloadPart;
            }
            list = Restart();
            Assert.True(list.hasPartInfo("1112") && list.hasLessonInfo("112"));
            // Removing lesson 111 drops both of its parts, 1111 and 1112, and the removal survives
            // the next restart, while lesson 112's part 1121 stays.
            list.removeLessonInfo("111");
            list = Restart();
            Assert.False(list.hasPartInfo("1111") || list.hasPartInfo("1112"));
            Assert.True(list.hasPartInfo("1121"));
        }

        [Fact]
        public void MarketingPopupsAndReminders_AreParsedFromTheServer_AFailedFetchKeepsWhatWasHeld()
        {
            using var w = new World();
            var (api, _) = w.Splash();
            var state = World.Server.State;
            // The entries are added under State.Lock, the same lock that Sent-style readers and
            // the cleanup use.
            lock (state.Lock)
            {
                state.MarketingPopups.Add(new Dictionary<string, string> { ["type"] = "HOME_FULL", ["url_background"] = "/img/part.png", ["content"] = "Join now", ["date_time"] = "2030-01-01 00:00:00" });
                state.Reminders.Add(new Dictionary<string, string> { ["title"] = "Study", ["subTitle"] = "", ["content"] = "Time to learn", ["timePush"] = "19:00" });
            }
            // The finally block clears the added entries even if a fetch fails, so these entries
            // do not stay in the shared server state.
            try
            {
                Assert.True(Await(api.TaskGetPopupMKTCyroTo(), "the class popups"));
                Assert.True(Await(api.TaskGetPopupMKT(), "the popups"));
                Assert.True(Await(api.TaskGetNotification(), "the reminders"));
            }
            finally { lock (state.Lock) { state.MarketingPopups.Clear(); state.Reminders.Clear(); } }

            var popup = Assert.Single(api.popupMKTListClass.popupList, p => p.type == "HOME_FULL"); // besides the data's own popup
            Assert.Equal(("HOME_FULL", "/img/part.png", "2030-01-01 00:00:00"), (popup.type, popup.url_background, popup.date_time));
            Assert.Equal("Join now", Assert.Single(api.popupMKTList.popupList, p => p.type == "HOME_FULL").content);
            // The reminder is stored in notifyListMKT.US_1, and only its title, content and
            // timePush fields are checked.
            var reminder = Assert.Single(api.notifyMKT.notifyListMKT.US_1);
            Assert.Equal(("Study", "Time to learn", "19:00"), (reminder.title, reminder.content, reminder.timePush));

            UnityWebRequest.ServerOverride = null;
            // With the server cut, the fetch returns false and the list keeps the one reminder it
            // held before.
            Assert.False(Await(api.TaskGetNotification(), "the reminders offline"));
            Assert.Single(api.notifyMKT.notifyListMKT.US_1);
        }

        [Fact]
        public void Tracking_EventsNamingATriggerReachTheServer_OthersAreNotSent()
        {
            using var w = new World();
            var (_, dm) = w.Splash();
            // The user and profile ids set here appear in the sent records as userId and
            // profileid.
            PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, 4242);
            PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, 4343);
            var logs = World.Server.State.Logs;
            // Because && binds tighter than ||, a record matches either as a saveTracking record
            // with probe "tracking-test", or as any record with userId 4242, which is how the
            // bundle-error event is found since it carries no probe.
            List<Server.ServerRecord> Sent() { lock (World.Server.State.Lock) return logs.Where(r => r.Route.EndsWith("saveTracking") && r["probe"] == "tracking-test" || r["userId"] == "4242").ToList(); }

            // Neither of these two calls has a non-empty trigger_event: the first has none and the
            // second has an empty one. Neither call reaches the server, so only the download event
            // and the bundle-error event count toward the two.
            dm.TrackingForJalnenixServer(new Dictionary<string, string> { ["probe"] = "tracking-test" });
            dm.TrackingForJalnenixServer(new Dictionary<string, string> { ["probe"] = "tracking-test", ["trigger_event"] = "" });
            UsingFirebaseAnalytic.instance.JalnenixCallStartNewDownload(new Dictionary<string, string> { ["probe"] = "tracking-test", ["part_id"] = "77" });
            UsingFirebaseAnalytic.instance.TrackingMHBLBundleError();
            World.RunUntil(() => Sent().Count >= 2, 3000, "the tracking");
            // The 20 extra frames give any late third record time to arrive, so the exact count
            // below would catch it.
            World.Frames(20);

            var sent = Sent();
            Assert.Equal(2, sent.Count);
            var download = sent.Single(r => r["trigger_event"] == "videoCall_start_New_Download");
            Assert.Equal(("77", "4343"), (download["part_id"], download["profileid"]));
            Assert.Equal("mhbl_bundle_error", sent.Single(r => r["userId"] == "4242")["trigger_event"]);
        }

        [Fact]
        public void CategoryAllowance_IsTheConfigsSum_ItsCountStopsAtZero_TheOfferShowsOnEveryOtherBack()
        {
            using var w = new World();
            var (api, dm) = w.Splash();
            Assert.True(Await(api.RequestConfig(), "the config request"));
            var cc = dm.jalnenixCategoryConfig;
            // The daily maximum is the sum of the category allowances in the served config, 3 + 2
            // + 3 = 8.
            Assert.Equal(3 + 2 + 3, cc.getMaxGamePerDay());

            // With one game left, a save reaches zero and the category counts as out. A further
            // save leaves the count at 0, not -1, both in memory and under
            // KEY_LENGTH_GAME_CATEGORY.
            cc.categoryGamePerDay = 1;
            cc.SaveNumGameCategory();
            Assert.True(cc.isOutOfDateGameCategory());
            cc.SaveNumGameCategory();
            Assert.Equal(0, cc.categoryGamePerDay);
            Assert.Equal(0, PlayerPrefs.GetInt(DataInfo.KEY_LENGTH_GAME_CATEGORY, -1));

            // The offer shows after the first back and not after the second, which comes from the
            // supermarket. The two backs leave countBackCategory at 2 and countLoadHome at 1, and
            // ResetCountBack sets both to 0.
            cc.addCountBackCategory();
            Assert.True(cc.isShowMHBLWhenBack());
            cc.addCountBackCategory(isFromSupperMarket: true);
            Assert.False(cc.isShowMHBLWhenBack());
            Assert.Equal((2, 1), (cc.countBackCategory, cc.countLoadHome));
            cc.ResetCountBack();
            Assert.Equal((0, 0), (cc.countBackCategory, cc.countLoadHome));
        }
    }
}
