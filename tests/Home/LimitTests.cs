using System;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Home
{
    public class LimitTests
    {
        /// <summary>
        /// A free child who finished the trial's last part (CYROTO_FINISH_PART_L1MKT): the home suggests registering with its
        /// full popup, and a part not yet open shows the VIP offer (instead of the usual "finish the part before") and stays shut.
        /// </summary>
        [Fact]
        public void FreeUserPastTheTrial_IsSuggestedToRegister_AndAPartNotYetOpenShowsTheVipOffer()
        {
            using var w = new World();
            var home = Kid.Home(w, World.User("limitkid"));
            Assert.Single(Shown<IxtaNix.PopupFullController>());

            var parts = Kid.Parts(home, 111);
            parts[1].OnClickPart();
            World.Frames(5);
            Assert.Single(Shown<IxtaNix.PanelOpenVip>());
            Assert.Equal("HomeIxtaNix", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(0, DataManager.Instance.jalnenixKeyInt.idPart);
            Assert.Empty(w.Faults);
        }

        /// <summary>
        /// HomeManager.CheckShowDailyLessonsPopup: an English VIP without Math, past the configured days since the package
        /// (IS_ON_POPUP_RECOMMEND_CLASS, DAY_ON_POPUP_RECOMMEND_KTD_CLASS: 3), gets the daily English-or-Math popup on the home.
        /// </summary>
        [Fact]
        public void EnglishVip_GetsTheDailyEnglishOrMathPopup()
        {
            using var w = new World();
            var u = Kid.New("daily-kid");
            World.Server.State.SetVipDays(u.Id, 30);
            // The server's clock four days after the package's activation.
            World.Server.State.ClockOffset = TimeSpan.FromDays(4);
            try
            {
                Kid.Home(w, u);
                Assert.Single(Shown<StudyEnglishOrMathPanel>());
            }
            finally { World.Server.State.ClockOffset = default; }
            Assert.Empty(w.Faults);
        }

        static T[] Shown<T>() where T : Component => Array.FindAll(UnityEngine.Object.FindObjectsOfType<T>(), p => p.gameObject.scene.handle != 0);
    }
}
