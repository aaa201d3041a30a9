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
        [Fact]
        public void TheListShowsTheUsersNotificationsFromTheServerAndReadingOneMarksItRead()
        {
            using var w = new World();
            LiveScene.Managers(w);
            var state = World.Server.State;
            var user = LiveScene.SignIn("notify");
            DataManager.Instance.jalnenixKeyProfile.userId = user.Id.ToString();
            Server.ServerNotification unread;
            lock (state.Lock)
            {
                state.Notifications.Add(unread = new Server.ServerNotification { id = 9000 + user.Id, UserId = user.Id, title = "Live class", content = "Tonight at 19:00", time = "10:00" });
                state.Notifications.Add(new Server.ServerNotification { id = 9100 + user.Id, UserId = user.Id, title = "Sticker", subTitle = "New", content = "You have a new sticker waiting for you in the album", time = "09:00", isRead = true });
                state.Notifications.Add(new Server.ServerNotification { id = 9200 + user.Id, UserId = user.Id + 100000, title = "Someone else's" });
            }

            var card = new GameObject("NotifyLocal", typeof(RectTransform)).AddComponent<NotifyLocalController>();
            LiveScene.Fill(card);
            var form = LiveScene.Screen<NofifyForm>("NotifyPanel", f =>
            {
                f.prefabNotifyLocal = card.gameObject;
                f.spBgRead = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
                f.spBgNotRead = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            });

            World.RunUntil(() => form.root.childCount == 2, 300, "the list");
            var cards = form.root.GetComponentsInChildren<NotifyLocalController>();
            string Text(NotifyLocalController c, string f) => ((TextMeshProUGUI)World.Get(c, f)).text;
            Assert.Equal(new[] { "Live class", "Sticker" }, cards.Select(c => Text(c, "txtTitle")));
            Assert.Equal("New\nYou have a new sticker waiting for y...", Text(cards[1], "txtContent"));
            Assert.True(((GameObject)World.Get(cards[0], "objCheckRead")).activeSelf);
            Assert.Same(form.spBgRead, ((Image)World.Get(cards[1], "background")).sprite);

            cards[0].ReadNotify();
            World.RunUntil(() => { lock (state.Lock) return unread.isRead; }, 300, "marking it read");
            Assert.Same(form.spBgRead, ((Image)World.Get(cards[0], "background")).sprite);
        }
    }
}
