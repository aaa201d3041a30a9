/*
 * Exercises the app's shared plumbing: two separate event hubs, the Delay helper, the file
 * download through FileDataHandler and the shared popup dialog. Each test builds its own World,
 * which the using declaration disposes when the method returns. Probe is an empty component that
 * gives the extension methods something to be called on, since they take the sender as their first
 * argument. World.Frames and World.RunUntil step frames so that start-up code, coroutines and
 * pending tasks run before the asserts read their effects.
 */
using Tests.Support;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests.Core
{
    /// <summary>
    /// Empty component, used only as the owner on which listeners are registered, events are posted
    /// and delays are started.
    /// </summary>
    public class Probe : MonoBehaviour { }

    public class EventHubTests
    {
        // Each part of the app talks on its own hub (IxtaNix screens, math screens); a post reaches
        // the listeners of the hub it was posted on and no other.
        [Fact]
        public void PostReachesTheListenerOnTheSameHubOnly()
        {
            using var w = new World(online: false);
            // Both dispatchers sit on one GameObject, yet the posts below reach only the hub they
            // were made on, so sharing a host does not make them share listeners.
            var hubs = new GameObject("Hubs");
            hubs.AddComponent<IxtaNix.EventDispatcher>();
            hubs.AddComponent<MATH_JALNENIX.EventDispatcher>();
            var probe = w.Add<Probe>();
            // A frame is stepped before HasInstance is asked, so any start-up work on the
            // dispatchers has run.
            World.Frames();
            Assert.True(IxtaNix.EventDispatcher.HasInstance());
            Assert.True(MATH_JALNENIX.EventDispatcher.HasInstance());

            object math = null, home = null;
            // Kept in a variable because RemoveListener below must be given the same delegate that
            // was registered; a fresh lambda would be a different instance and would not match.
            System.Action<object> onMath = p => math = p;
            MATH_JALNENIX.EventDispatcherExtension.RegisterListener(probe, MATH_JALNENIX.EventID.LEVEL_PAGE_1, onMath);
            // This callback ignores its payload and only records that it ran.
            IxtaNix.EventDispatcherExtension.RegisterListener(probe, IxtaNix.EventID.HOME_SHOW_TUTORIAL, p => home = "tutorial");

            // The payload true must reach onMath while home stays null, which shows the IxtaNix
            // listener was not called.
            MATH_JALNENIX.EventDispatcherExtension.PostEvent(probe, MATH_JALNENIX.EventID.LEVEL_PAGE_1, true);
            Assert.Equal(true, math);
            Assert.Null(home);

            // Posted with no payload; the tutorial callback never reads it.
            IxtaNix.EventDispatcherExtension.PostEvent(probe, IxtaNix.EventID.HOME_SHOW_TUTORIAL);
            Assert.Equal("tutorial", home);

            // A removed callback no longer fires; ids nobody listens to are ignored.
            math = null;
            // Because math was reset just above, any call to onMath from the two posts below would
            // leave it non-null.
            MATH_JALNENIX.EventDispatcherExtension.RemoveListener(probe, MATH_JALNENIX.EventID.LEVEL_PAGE_1, onMath);
            MATH_JALNENIX.EventDispatcherExtension.PostEvent(probe, MATH_JALNENIX.EventID.LEVEL_PAGE_1, false);
            // No listener is registered for SHOW_ALERT in this test, and the post must still
            // complete without throwing.
            MATH_JALNENIX.EventDispatcherExtension.PostEvent(probe, MATH_JALNENIX.EventID.SHOW_ALERT);
            Assert.Null(math);
        }
    }

    public class HelperTests
    {
        // Screens delay an action with this.Delay(action, seconds) on their own coroutine.
        [Fact]
        public void DelayRunsTheActionAfterItsTime()
        {
            using var w = new World(online: false);
            var probe = w.Add<Probe>();
            bool ran = false;
            // Ten frames are stepped after this call to show that the action does not run early;
            // RunUntil then waits, within its bound, for it to run.
            probe.Delay(() => ran = true, 1f);
            // A null action with a shorter delay is scheduled alongside it, and its time passes
            // during the frames below.
            probe.Delay(null, 0.1f);
            World.Frames(10);
            Assert.False(ran);
            World.RunUntil(() => ran, 60, "the delayed action");
        }

        // Screens download images and bundles through FileDataHandler; a second request for a URL
        // already downloading joins that download instead of starting another.
        [Fact]
        public void SameUrlDownloadsOnceForBothCallers()
        {
            using var w = new World();
            string url = "https://static.example/img/lesson.png";
            // The target lies under the world's DataFolder, so the file lands in this test's own
            // folder.
            string path = System.IO.Path.Combine(w.DataFolder, "img", "lesson.png");
            var results = new System.Collections.Generic.List<bool>();
            // The callback only records the success flag, so results gets one entry for each
            // caller that is told about the download.
            FileDataHandler.DownloadFileCallback cb = (ok, file, id) => results.Add(ok);
            // Both requests use the same URL and path, each with its own cancellation source, and
            // the first one starts the download.
            var first = FileDataHandler.Instance.RequestDownloadFile(url, path, null, new System.Threading.CancellationTokenSource(), cb, 1);
            var second = FileDataHandler.Instance.RequestDownloadFile(url, path, null, new System.Threading.CancellationTokenSource(), cb, 1);
            // The second task has already Succeeded with false right after the call, so it started
            // nothing; its callback still fires when the shared download ends, because results
            // ends with two true entries.
            Assert.Equal(Cysharp.Threading.Tasks.UniTaskStatus.Succeeded, second.Status);
            Assert.False(second.GetAwaiter().GetResult());

            // Waits for the first task to leave Pending before its result is read.
            World.RunUntil(() => first.Status != Cysharp.Threading.Tasks.UniTaskStatus.Pending, 600, "the download");
            Assert.True(first.GetAwaiter().GetResult());
            Assert.Equal(new[] { true, true }, results);
            // A non-empty file on disk shows that the single download wrote its bytes.
            Assert.True(new System.IO.FileInfo(path).Length > 0);
        }

        /// <summary>
        /// Builds a PopupManager with every object and label the dialogs touch, the labels as
        /// TextMeshProUGUI children, so tests can read back what a dialog shows; the frame step
        /// lets the manager start before any dialog opens.
        /// </summary>
        static PopupManager Popups(World w)
        {
            var pm = w.Add<PopupManager>();
            pm.background = new GameObject("Background");
            pm.okDialogObject = new GameObject("Ok");
            pm.yesNoDialogObject = new GameObject("YesNo");
            pm.okLabel = World.Child<TextMeshProUGUI>(pm, "OkLabel");
            pm.yesLabel = World.Child<TextMeshProUGUI>(pm, "YesLabel");
            pm.noLabel = World.Child<TextMeshProUGUI>(pm, "NoLabel");
            // The texts and titles are arrays, and one element each is enough because the asserts
            // read index 0.
            pm.dialogText = new TMP_Text[] { World.Child<TextMeshProUGUI>(pm, "Text") };
            pm.dialogTitle = new TMP_Text[] { World.Child<TextMeshProUGUI>(pm, "Title") };
            World.Frames();
            return pm;
        }

        // The shared dialog: a yes/no question shows its texts, the answer runs the caller's
        // callback and closes the dialog (a follow-up dialog the callback opens stays open); a
        // "no" without a callback removes the manager.
        [Fact]
        public void DialogAnswersRunTheirCallbacks()
        {
            using var w = new World(online: false);
            var pm = Popups(w);
            string answer = null;
            // PopUpDialog is static, yet it acts on the manager built above, as the asserts that
            // follow show.
            PopupManager.PopUpDialog("Title", "Quit?", _yesText: "Yes", _noText: "No", _desiredDialog: PopupManager.DialogType.YesNoDialog,
                _dialogAnswer: () => answer = "yes", _dialogNegativeAnswer: () => answer = "no");
            Assert.True(pm.yesNoDialogObject.activeSelf);
            Assert.False(pm.okDialogObject.activeSelf);
            Assert.Equal("Quit?", pm.dialogText[0].text);
            Assert.Equal("Title", pm.dialogTitle[0].text);

            // False is the negative answer: it runs _dialogNegativeAnswer and hides the
            // background.
            pm.DismissDialog(false);
            Assert.Equal("no", answer);
            Assert.False(pm.background.activeSelf);

            // Only a yes callback is given here, and that callback opens an OK dialog from inside
            // the answer.
            PopupManager.PopUpDialog("Title", "Quit?", _yesText: "Yes", _noText: "No", _desiredDialog: PopupManager.DialogType.YesNoDialog,
                _dialogAnswer: () => PopupManager.PopUpDialog("Info", "Done", "OK"));
            // After the yes answer the OK dialog and the background are still visible, so closing
            // the first dialog did not hide the follow-up one.
            pm.DismissDialog(true);
            Assert.True(pm.okDialogObject.activeSelf && pm.background.activeSelf);
            Assert.Equal("OK", pm.okLabel.text);
            // A negative answer with no negative callback removes the manager; after a frame,
            // Unity's overloaded == reports the destroyed component as null.
            pm.DismissDialog(false);
            World.Frames();
            Assert.True(pm == null);
        }
    }
}
