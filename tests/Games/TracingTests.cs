using System.Collections.Generic;
using System.Linq;
using NewTracingGame;
using PathCreation;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Games
{
    public class TracingTests
    {

        /// <summary>
        /// A letter prefab as the game's bundle holds it: child 0 the finished image, then node groups
        /// (traced from the last), each with its ink image, three nodes 1 apart and the pointer last.
        /// </summary>
        static GameObject LetterPrefab(Transform prefabs, string name, params string[] groups)
        {
            var letter = World.Under(prefabs, name, typeof(RectTransform), typeof(Image), typeof(Mask));
            World.Under(letter.transform, "Result", typeof(Image)).SetActive(false);
            for (int g = 0; g < groups.Length; g++)
            {
                var group = World.Under(letter.transform, groups[g]);
                group.SetActive(false);
                World.Under(group.transform, "Ink", typeof(Image));
                float y = 2 * (g + 1 - groups.Length / 2f);
                for (int n = 1; n <= 3; n++)
                {
                    var node = World.Under(group.transform, n == 2 && groups[g].EndsWith("(nonstop)") ? "N2*" : "N" + n, typeof(CircleCollider2D));
                    node.GetComponent<CircleCollider2D>().radius = 0.1f;
                    node.transform.position = new Vector3(n - 1, y);
                }
                var pointer = World.Under(group.transform, "Pointer");
                pointer.transform.position = new Vector3(0, y);
                World.Under(pointer.transform, "PointerInk", typeof(Image)).SetActive(false);
            }
            return letter;
        }

        static GameManager Game(World w, int type, string input, out Transform letters, out GameObject done, params Letter[] resources)
        {
            var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            cam.transform.position = new Vector3(0, 0, -10);
            var canvas = w.Add<RectTransform>("Canvas");
            var root = World.Under(canvas, "Tracing");
            root.SetActive(false);
            var gm = root.AddComponent<GameManager>();
            root.AddComponent<AudioSource>();
            var prefabs = new GameObject("Prefabs").transform;
            prefabs.gameObject.SetActive(false);
            var star = World.Under(prefabs, "Star", typeof(StarTracingGame), typeof(Animation), typeof(AudioSource));
            World.Under(star.transform, "Img", typeof(Image));
            var arrow = World.Under(prefabs, "Arrow", typeof(PathFollowerTracingGame));
            World.Under(arrow.transform, "Img", typeof(Image));
            letters = World.Under(canvas, "Letters", typeof(RectTransform), typeof(HorizontalLayoutGroup)).transform;
            done = World.Under(canvas, "SendAnswerCorrect");
            done.SetActive(false);
            var hand = World.Under(canvas, "Hand");
            hand.SetActive(false);
            hand.AddComponent<PathFollowerGuildingHand>();
            World.Set(gm, "gameType", System.Enum.ToObject(typeof(GameManager).GetField("gameType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).FieldType, type));
            World.Set(gm, "resultInput", input);
            World.Set(gm, "letterResourse", resources.ToList());
            World.Set(gm, "starPrefab", star); World.Set(gm, "arrowPrefab", arrow);
            World.Set(gm, "letterContainer", letters.gameObject);
            World.Set(gm, "starContainer", World.Under(canvas, "Stars")); World.Set(gm, "arrowContainer", World.Under(canvas, "Arrows"));
            World.Set(gm, "garbage", World.Under(canvas, "Garbage")); World.Set(gm, "penImage", World.Under(canvas, "Pen"));
            World.Set(gm, "guildingHand", hand); World.Set(gm, "sendAnswerCorrect", done);
            World.Set(gm, "maxMouseToNodeDistance", 0.4f); World.Set(gm, "maxSquareMovePerFrame", 2);
            World.Set(gm, "pathCreator", World.Under(canvas, "Path", typeof(RectTransform), typeof(PathCreator)).GetComponent<PathCreator>());
            World.Set(gm, "touchAudioSource", World.Under(canvas, "Touch", typeof(AudioSource)).GetComponent<AudioSource>());
            World.Set(gm, "endLetterSound", AudioClip.Create("end", 100, 1, 1000, false));
            root.SetActive(true);
            return gm;
        }

        static Letter L(Transform prefabs, string name, params string[] groups) => new Letter { name = name, prefab = LetterPrefab(prefabs, name, groups), inkColor = Color.red };

        [Theory]
        [InlineData(0, "AB A", "A(Clone),Space,A(Clone)")]
        [InlineData(1, "Heart,A", "Heart(Clone),A(Clone)")]
        public void TheInputIsSplitPerCharacterForLettersAndByCommasForShapes(int type, string input, string expected)
        {
            using var w = new World(online: false);
            var prefabs = new GameObject("Letters").transform;
            prefabs.gameObject.SetActive(false);
            Game(w, type, input, out var letters, out _, L(prefabs, "A", "S"), L(prefabs, "Heart", "S"));
            World.Frames(2);
            Assert.Equal(expected, string.Join(",", Enumerable.Range(0, letters.childCount).Select(i => letters.GetChild(i).name)));
        }

        /// <summary>
        /// Letter "A" with three strokes: "S3" first (needs a press), "S2 (nonstop)" carried on with the
        /// held drag (its starred node plays its star), then "S1", which waits for a new press.
        /// </summary>
        [Fact]
        public void TracingFollowsTheNodesRefusesSkipsAndFinishesTheLetter()
        {
            using var w = new World(online: false);
            var prefabs = new GameObject("LetterPrefabs").transform;
            prefabs.gameObject.SetActive(false);
            var gm = Game(w, 0, "A", out var letters, out var done, L(prefabs, "A", "S1", "S2 (nonstop)", "S3"));
            World.RunUntil(() => (bool)World.Get(gm, "allowDraw"), 300, "the first stroke");
            var letter = letters.GetChild(0);
            Transform Node(int group, int n) => letter.GetChild(group).GetChild(n);
            Vector3 Screen(Transform t) => Camera.main.WorldToScreenPoint(t.position);
            int Stroke() => ((GameObject)World.Get(gm, "nodeGroup")).transform.GetSiblingIndex();
            var stars = (GameObject)World.Get(gm, "starContainer");
            Assert.Equal(1, stars.transform.childCount);

            Input.SetMouse(true, Screen(Node(3, 3)));
            World.Frames(10);
            Assert.True(Node(3, 3).gameObject.activeSelf); // three nodes ahead: a skip
            Assert.True(Node(3, 1).gameObject.activeSelf);
            foreach (var n in new[] { 1, 2, 3 }) { Input.SetMouse(true, Screen(Node(3, n))); World.Frames(15); }
            World.RunUntil(() => Stroke() == 2, 30, "the nonstop stroke");
            Assert.False(Node(3, 3).gameObject.activeSelf);

            foreach (var n in new[] { 1, 2, 3 }) { Input.SetMouse(true, Screen(Node(2, n))); World.Frames(15); }
            World.RunUntil(() => Stroke() == 1, 30, "the last stroke");
            World.Frames(20);
            Assert.Equal(0, stars.transform.childCount);

            Input.SetMouse(true, Screen(Node(1, 1)));
            World.Frames(15);
            Assert.True(Node(1, 1).gameObject.activeSelf); // still held from the last stroke: no new press
            Input.SetMouse(false, Screen(Node(1, 1)));
            World.Frames(2);
            foreach (var n in new[] { 1, 2, 3 }) { Input.SetMouse(true, Screen(Node(1, n))); World.Frames(15); }
            Input.SetMouse(false, Vector3.zero);
            World.RunUntil(() => done.activeSelf, 120, "the letter");
            Assert.True(letter.GetChild(0).gameObject.activeSelf);
            Assert.False(letter.GetComponent<Mask>().showMaskGraphic);
        }
    }
}
