using System.Collections.Generic;
using System.Linq;
using Tests.Support;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.Home
{
    public class ReportTests
    {
        /// <summary>
        /// A finished lesson's report tile opens the lesson report with the words, sentences and rank the server reports and a
        /// row per word; the final test's lesson (CYROTO_FINAL_TEST_ID_LIST) opens the final report with its score and the
        /// teacher's comment for its rank.
        /// </summary>
        [Fact]
        public void LessonReport_AndTheFinalTestsReport()
        {
            using var w = new World();
            // A child of week 2 who has played lessons 121 (40, 80, 90) and 122 (100, 50).
            var home = Kid.Home(w, World.User("week2kid"));

            Kid.Parts(home, 121);
            home._partReport.OnClickPart();
            var report = Opened<IxtaNix.LesonReportController>();
            // The six words of its steps, no sentences, and a rank of the parts' average, 70.
            Assert.Equal(new[] { "6", "0", "70%" }, new[] { "_txtSkill1", "_txtSkill2", "_txtSkill3" }.Select(f => ((List<TextMeshProUGUI>)World.Get(report, f))[0].text));
            Assert.Equal(6, ((Transform)World.Get(report, "_listenParent")).childCount);

            home.OnClickBackPart();
            Kid.Parts(Kid.Shown(), 122);
            home._partReport.OnClickPart();
            var final = Opened<IxtaNix.LessonReportFinalController>();
            // Listening and reading count each of the four words passed (100), speaking its average (75): 91, a gold rank.
            Assert.Equal("91", ((TextMeshProUGUI)World.Get(final, "_txtPoint")).text);
            Assert.Equal("Outstanding result", ((TMP_Text)World.Get(((Transform)World.Get(final, "_teacherParent")).GetComponentInChildren<IxtaNix.LineTeacherComment>(), "_txtContent")).text);
            Assert.Empty(w.Faults);
        }

        static T Opened<T>() where T : Component
        {
            T panel = null;
            World.RunUntil(() => (panel = Object.FindObjectsOfType<T>().FirstOrDefault(p => p.gameObject.scene.handle != 0)) != null, 300, typeof(T).Name);
            World.Frames(3);
            return panel;
        }
    }
}
