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
        /// From the start to the older account screen (the Math map's gift box), its notification button opens the
        /// list of the child's notifications from the server (notifykid's), and reading an unread card marks it read there.
        /// </summary>
        [Fact]
        public void TheAccountsNotificationListShowsTheChildsNotificationsAndReadingOneMarksItRead()
        {
            using var w = new World();
            var u = World.User("notifykid");
            var state = World.Server.State;
            Server.ServerNotification unread;
            lock (state.Lock) unread = state.Notifications.Single(n => n.UserId == u.Id && !n.isRead);
            Accounts.AccountJobTests.OlderAccount(w, u).OnClickNotifyBtn();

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
