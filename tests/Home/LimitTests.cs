using System.Collections.Generic;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Home
{
    public class LimitTests
    {
        /// <summary>A free user whose Math parts for the day are used up is stopped at the current part; with Math VIP days on the server the same click opens it.</summary>
        [Fact]
        public void MathPart_FreeUserMeetsTheDailyLimit_VipGetsPast()
        {
            using var s = new HomeScene("math-limit-kid");
            Assert.True(World.Await(s.Api.RequestConfig(), "the splash's config"));
            s.LoadProfile();
            var seen = new List<MATH_JALNENIX.EventID>();
            s.Dm.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.MATH;
            var math = new GameObject("MathManager", typeof(RectTransform)).AddComponent<MathManager>();
            World.Set(math, "objMap", World.Prefab<MathLevelMap>());
            World.Fill(math.gameObject.AddComponent<MathUIManager>());
            // A new run: an earlier test's engine reset played the quit that this static remembers.
            WaitingCycle.isShuttingDown = false;
            World.Fill(math.gameObject.AddComponent<WaitingCycle>());
            World.Fill(math);
            foreach (var e in new[] { MATH_JALNENIX.EventID.SHOW_MATH_MHBL_POPUP_1, MATH_JALNENIX.EventID.LIMIT_PART_COMPLETE_PREVIOUS })
                MATH_JALNENIX.EventDispatcher.Instance.RegisterListener(e, _ => seen.Add(e));
            PlayerPrefs.SetInt(DataInfo.KEY_LENGTH_PART_FREE_USER_MATH, 1);
            s.Dm.GetNumGameFreeUser();
            s.Dm.SaveNumLessonFreeUser();   // the day's one free part is played
            void Click() => World.Call(math, "DoActionPart", 3111, "Part 1", "P3111", false, true, false, 1);

            Click();
            Assert.NotEmpty(seen);

            World.Server.State.SetVipDays(s.User.Id, 30, "math");
            bool? ok = null;
            s.Api.StartCoroutine(s.Api.ApiUserInfo(s.User.Id.ToString(), r => ok = r));
            World.RunUntil(() => ok != null, 300, "the user info");
            seen.Clear();
            // Past the gate the part opens (GoPart); its loading circle needs the scene's Resources prefab, which the test scene lacks.
            var opened = Record.Exception(Click);
            Assert.True(opened == null || opened.InnerException?.StackTrace?.Contains("MathManager.GoPart") == true, opened?.ToString());
            Assert.Empty(seen);
            Assert.Equal(0, PlayerPrefs.GetInt(DataInfo.KEY_LENGTH_PART_FREE_USER_MATH, -1));
        }
    }
}
