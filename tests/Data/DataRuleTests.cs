/*
 * Checks the rules the data layer applies to free users, to VIPs and to the start of a new day,
 * using a World harness and its local server. SignedIn follows the splash order (the config
 * request, then the sign-in), so the VIP checks read whatever days the server holds for that user.
 * The tests set those days with World.Server.State.SetVipDays before signing in. PlayerPrefs carry
 * the daily counts and dates between calls, and the tests write them directly to stage a previous
 * day or a used-up allowance.
 */
using System;
using Tests.Support;
using UnityEngine;
using Xunit;
using static Tests.Support.World;

namespace Tests.Data
{
    /// <summary>The rules the data jobs rest on: free-user limits, VIP checks and new-day resets.</summary>
    public class DataRuleTests
    {
        /// <summary>The splash's order: the config, then the saved token validated.</summary>
        static (APIRequest api, DataManager dm) SignedIn(World w, Server.ServerUser u)
        {
            // SignedIn asserts that the config request succeeds before it signs in.
            var (api, dm) = w.Splash();
            Assert.True(Await(api.RequestConfig(), "the config request"));
            SignIn(api, u);
            return (api, dm);
        }

        [Fact]
        public void FreeUserMath_DailyPartsRunOutAndStayAtZero_MathVipIsNeverOut()
        {
            using var w = new World(online: false);
            var (_, dm) = w.Splash();

            // With nothing saved yet, loading the allowance gives MAX_GAME_PER_DAY_USER_FREE.
            dm.GetNumGameFreeUser();
            Assert.Equal(Define.MAX_GAME_PER_DAY_USER_FREE, dm.jalnenixMathConfig.maxPartOnDayFreeUserMath);
            // The loop runs one save short of the maximum, so the user is not yet out. The next
            // save uses the last part, and one more leaves the stored count at 0 rather than below
            // it.
            for (int i = 1; i < Define.MAX_GAME_PER_DAY_USER_FREE; i++) dm.SaveNumLessonFreeUser();
            Assert.False(dm.isOutOfDateFreeUser());
            dm.SaveNumLessonFreeUser();
            Assert.True(dm.isOutOfDateFreeUser());
            dm.SaveNumLessonFreeUser();
            Assert.Equal(0, PlayerPrefs.GetInt(DataInfo.KEY_LENGTH_PART_FREE_USER_MATH, -1));

            // The count left is kept across restarts.
            dm.jalnenixMathConfig.maxPartOnDayFreeUserMath = 5;
            // Reloading reads the stored zero back over the 5 set in memory, so the user is still
            // out.
            dm.GetNumGameFreeUser();
            Assert.True(dm.isOutOfDateFreeUser());

            // A math VIP is never out of parts and uses none up.
            dm.jalnenixKeyProfile.vipDayMath = 30;
            Assert.False(dm.isOutOfDateFreeUser());
            dm.jalnenixMathConfig.maxPartOnDayFreeUserMath = 1;
            // With vipDayMath above zero, a save leaves the count at 1, unchanged.
            dm.SaveNumLessonFreeUser();
            Assert.Equal(1, dm.jalnenixMathConfig.maxPartOnDayFreeUserMath);
        }

        [Fact]
        public void Vip_DaysTheServerHoldsDecideEveryVipCheck()
        {
            using var w = new World();
            var free = User("free-kid");
            var (api, dm) = SignedIn(w, free);
            Assert.True(api.IsAllFreeUser());
            Assert.False(api.IsVIPUser() || api.IsVIPClass() || api.IsVIPMath());
            Assert.True(Define.isUserFree());

            var vip = User("class-vip-kid");
            // SetVipDays with no kind gives class days, so the user is a VIP user and a class VIP
            // but not a math VIP, and 30 days is not enough for IsFullVIPEnglish.
            World.Server.State.SetVipDays(vip.Id, 30);
            (api, dm) = SignedIn(w, vip);
            Assert.True(api.IsVIPUser() && api.IsVIPClass());
            Assert.False(api.IsVIPMath());
            Assert.False(api.IsAllFreeUser());
            Assert.False(api.IsFullVIPEnglish());
            Assert.True(Define.isUserVip());
            Assert.False(Define.isUserVipMath());

            var math = User("math-vip-kid");
            World.Server.State.SetVipDays(math.Id, 10, "math");
            (api, _) = SignedIn(w, math);
            Assert.True(api.IsVIPMath());
            Assert.False(api.IsVIPUser());
            Assert.False(api.IsAllFreeUser());

            // Story days alone leave the user free.
            var story = User("story-vip-kid");
            World.Server.State.SetVipDays(story.Id, 10, "story");
            SignedIn(w, story);
            bool? ok = null;
            // Story status is checked only after a separate user-info request completes and its
            // callback sets ok.
            APIRequest.instance.StartCoroutine(APIRequest.instance.ApiUserInfo(story.Id.ToString(), r => ok = r));
            World.RunUntil(() => ok != null, 3000, "the user info");
            Assert.True(Define.isUserVipStory() && Define.isUserFree());

            var full = User("full-vip-kid");
            // 6000 days of the default kind is enough for IsFullVIPEnglish.
            World.Server.State.SetVipDays(full.Id, 6000);
            (api, _) = SignedIn(w, full);
            Assert.True(api.IsFullVIPEnglish());
        }

        [Fact]
        public void NewDay_ALoginOnALaterDayResetsTheDailyPopup_TheSameDayKeepsIt()
        {
            using var w = new World();
            var u = User("newday-kid");
            string today = DateTime.Now.ToString("MM/dd/yyyy");

            // The last login is stored as yesterday in MM/dd/yyyy format, with the reset flag and
            // the popup flag both set to YES.
            PlayerPrefs.SetString(IxtaNix.DEFINE.KEY_TIME_LOGIN, DateTime.Now.AddDays(-1).ToString("MM/dd/yyyy"));
            PlayerPrefs.SetString(IxtaNix.DEFINE.KEY_RESET_LOGIN, DataInfo.YES);
            PlayerPrefs.SetString(IxtaNix.DEFINE.KEY_SHOW_POPUP_FULL, DataInfo.YES);
            var (api, _) = w.Splash();
            SignIn(api, u);
            // Signing in runs the new-day check, which turns the popup flag to NO and stores today
            // as the login date.
            Assert.Equal(DataInfo.NO, PlayerPrefs.GetString(IxtaNix.DEFINE.KEY_SHOW_POPUP_FULL));
            Assert.Equal(today, PlayerPrefs.GetString(IxtaNix.DEFINE.KEY_TIME_LOGIN));

            PlayerPrefs.SetString(IxtaNix.DEFINE.KEY_SHOW_POPUP_FULL, DataInfo.YES);
            // Validating the token again on the same day leaves the popup flag as YES.
            Assert.True(Await(api.ValidateToken(u.Id, World.Server.State.IssueToken(u)), "validating again"));
            Assert.Equal(DataInfo.YES, PlayerPrefs.GetString(IxtaNix.DEFINE.KEY_SHOW_POPUP_FULL));
        }

        [Fact]
        public void DailyLessonsPopup_ShowsForAClassVipOncePerDay()
        {
            using var w = new World();
            var vip = User("daily-vip-kid");
            World.Server.State.SetVipDays(vip.Id, 30);
            var (api, dm) = SignedIn(w, vip);
            // A value of 0 means the package does not have to have been active for any time first.
            dm.jalnenixConfigAPI.showPopupByLimitedVip = 0;

            Assert.True(dm.IsShowDailyLessonsPopup());
            // The stored date uses ddMMyyyy: today's date hides the popup, and yesterday's date
            // shows it again.
            PlayerPrefs.SetString(DataInfo.KEY_SHOW_DAILY_LESSONS, DateTime.Today.ToString("ddMMyyyy"));
            Assert.False(dm.IsShowDailyLessonsPopup());
            PlayerPrefs.SetString(DataInfo.KEY_SHOW_DAILY_LESSONS, DateTime.Today.AddDays(-1).ToString("ddMMyyyy"));
            Assert.True(dm.IsShowDailyLessonsPopup());

            // The popup waits until the package has been active long enough.
            dm.jalnenixConfigAPI.showPopupByLimitedVip = 5;
            Assert.False(dm.IsShowDailyLessonsPopup());
        }
    }
}
