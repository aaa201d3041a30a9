using System.Linq;
using Tests.Support;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Home
{
    public class ReportTests
    {
        static GameObject Line<T>() where T : Component
        {
            var p = World.Prefab<T>();
            foreach (var f in new[] { "_txtName", "_txtScore" }) try { World.Set(p.GetComponent<T>(), f, World.Child<TextMeshProUGUI>(p.transform, f)); } catch (System.MissingFieldException) { }
            return p;
        }

        /// <summary>The lesson report, fetched as the home fetches it, shows the words, the rank, each word's score and the star bands of the scores the server gave.</summary>
        [Fact]
        public void LessonReport_ShowsTheScoresItWasGiven()
        {
            using var s = new HomeScene("report-kid");
            s.Scored(112, 1121, 40); s.Scored(112, 1122, 80);
            s.LoadProfile();
            bool? ok = null;
            s.Api.StartCoroutine(s.Api.ApiLessonReport("112", r => ok = r));
            World.RunUntil(() => ok != null, 300, "the lesson report");

            var c = new GameObject("Report", typeof(RectTransform)).AddComponent<IxtaNix.LesonReportController>();
            Sprite S() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), default);
            Sprite on = S(), off = S(), onSmall = S(), offSmall = S();
            World.Set(c, "_starON", on); World.Set(c, "_starOFF", off); World.Set(c, "_starONSmall", onSmall); World.Set(c, "_starOFFSmall", offSmall);
            var skill1 = World.Child<TextMeshProUGUI>(c); var skill3 = World.Child<TextMeshProUGUI>(c);
            World.Set(c, "_txtSkill1", new System.Collections.Generic.List<TextMeshProUGUI> { skill1 });
            World.Set(c, "_txtSkill3", new System.Collections.Generic.List<TextMeshProUGUI> { skill3 });
            var stars = Enumerable.Range(0, 3).Select(_ => World.Child<Image>(c)).ToList();
            World.Set(c, "_starDetails", stars);
            var listenStars = Enumerable.Range(0, 5).Select(_ => World.Child<Image>(c)).ToList();
            World.Set(c, "_starListening", listenStars);
            World.Set(c, "_listeningPrefabs", Line<IxtaNix.LineListening>());
            World.Set(c, "_speakPrefabs", Line<IxtaNix.LineSpeak>());
            World.Set(c, "_readingPrefabs", Line<IxtaNix.LineReading>());
            World.Fill(c);
            World.Frames(3);

            Assert.True(ok);
            Assert.Equal("4", skill1.text);
            Assert.Equal("60%", skill3.text);
            var listen = (Transform)World.Get(c, "_listenParent");
            Assert.Equal(4, listen.childCount);
            Assert.All(Enumerable.Range(0, 4), i => Assert.Equal("60", ((TextMeshProUGUI)World.Get(listen.GetChild(i).GetComponent<IxtaNix.LineListening>(), "_txtScore")).text));
            // 60 is two of three stars overall and four of five in listening.
            Assert.Equal(new[] { on, on, off }, stars.Select(i => i.sprite));
            Assert.Equal(new[] { onSmall, onSmall, onSmall, onSmall, offSmall }, listenStars.Select(i => i.sprite));
            Assert.Empty(s.Faults);
        }
    }
}
