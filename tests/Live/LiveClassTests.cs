using IxtaNix;
using Tests.Support;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.Live
{
    public class LiveClassTests
    {
        [Fact]
        public void TheCountdownShowsTheTimeLeftAndOpensTheClassOnceWhenItStarts()
        {
            using var w = new World(online: false);
            var countdown = w.Add<LiveClassCounDown>("BtnTime");
            var text = World.Child<TextMeshProUGUI>(countdown, "Time");
            World.Set(countdown, "_txt", text);
            int opened = 0;
            countdown.RegisterCallBack(started => { if (started) opened++; });
            countdown.SetData(65f);

            World.Frames();
            Assert.Equal("Tham gia sau 01:04", text.text);
            Assert.Equal(0, opened);

            World.RunUntil(() => opened > 0, 6000, "the start of the class");
            Assert.False(countdown.gameObject.activeSelf);
            World.Frames(10);
            Assert.Equal(1, opened);
        }
    }
}
