using System.Linq;
using Tests.Support;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Live
{
    public class NotificationTests
    {
        /// <summary>
        /// From the start to the older account screen (a free child's offer route), its notification button opens the
        /// list of the child's notifications from the server, and reading an unread card marks it read there.
        /// </summary>
        [Fact]
        public void TheAccountsNotificationListShowsTheChildsNotificationsAndReadingOneMarksItRead()
        {
            using var w = new World();
            var u = World.User("notify-kid");
            var state = World.Server.State;
            Server.ServerNotification unread;
            lock (state.Lock)
            {
                state.Notifications.Add(unread = new Server.ServerNotification { id = 9000 + u.Id, UserId = u.Id, title = "Live class", content = "Tonight at 19:00", time = "10:00" });
                state.Notifications.Add(new Server.ServerNotification { id = 9100 + u.Id, UserId = u.Id, title = "Sticker", subTitle = "New", content = "You have a new sticker waiting for you in the album", time = "09:00", isRead = true });
                state.Notifications.Add(new Server.ServerNotification { id = 9200 + u.Id, UserId = u.Id + 100000, title = "Someone else's" });
            }
            w.Start("HomeIxtaNix", u);
            MHBLClass.MoveMHBL();
            World.Reach(Define.SCENE_HOME_ACCOUNT);
            World.Find<PanelAccountDetail>().OnClickNotifyBtn();

            NofifyForm form = null;
            World.RunUntil(() => (form = World.Find<NofifyForm>()) != null && form.root.childCount == 2, 300, "the list");
            var cards = form.root.GetComponentsInChildren<NotifyLocalController>();
            string Text(NotifyLocalController c, string f) => ((TextMeshProUGUI)World.Get(c, f)).text;
            Assert.Equal(new[] { "Live class", "Sticker" }, cards.Select(c => Text(c, "txtTitle")));
            Assert.Equal("New\nYou have a new sticker waiting for y...", Text(cards[1], "txtContent"));
            Assert.True(((GameObject)World.Get(cards[0], "objCheckRead")).activeSelf);
            Assert.Same(form.spBgRead, ((Image)World.Get(cards[1], "background")).sprite);
            Assert.Same(form.spBgNotRead, ((Image)World.Get(cards[0], "background")).sprite);

            cards[0].ReadNotify();
            World.RunUntil(() => { lock (state.Lock) return unread.isRead; }, 300, "marking it read");
            Assert.Same(form.spBgRead, ((Image)World.Get(cards[0], "background")).sprite);
            Assert.True(w.Faults.Count == 0, string.Join("\n", w.Faults));
        }
    }
}
