using System.Collections.Generic;
using Dichuyentimdo;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Games
{
    public class MazeTests
    {

        /// <summary>
        /// Move-and-find on a 3x2 board as its scene holds it: the player at (0,0), a wall at (1,0),
        /// the answer "AnswerCat" at (2,0), so the way round is up, right, right, down.
        /// </summary>
        [Fact]
        public void MoveAndFind_HintIsTheShortestWayWallsStopAndReachingTheAnswerEndsTheGame()
        {
            using var w = new World(online: false);
            var lesson = w.Add<MiniGameFrameWork.EduMiniGame>("MiniGame");
            lesson.mListTurnContents = new List<string> { "cat" };
            var points = new List<(string content, int score)>();
            lesson.RegisterUpPointHandler((id, turn, content, score, time, type, rate) => points.Add((content, score)));
            lesson.StartIntro();

            var prefabs = new GameObject("Prefabs").transform;
            prefabs.gameObject.SetActive(false);
            var root = World.Under(lesson.transform, "Maze");
            root.SetActive(false);
            var gm = root.AddComponent<GameManager>();
            root.AddComponent<AudioSource>();
            var board = World.Under(root.transform, "Board");
            for (int i = 0; i < 6; i++) World.Under(board.transform, "Cell" + i, typeof(RectTransform)).GetComponent<RectTransform>().anchoredPosition = new Vector2(i % 3 * 100, i / 3 * 100);
            var result = World.Under(root.transform, "Results");
            World.Under(World.Under(World.Under(result.transform, "Cat").transform, "Frame").transform, "Picture");
            var countDown = World.Under(root.transform, "CountDown");
            World.Under(countDown.transform, "L", typeof(Slider)); World.Under(countDown.transform, "R", typeof(Slider));
            var arrows = World.Under(root.transform, "Arrows");
            var group = World.Under(root.transform, "Items");
            World.Set(gm, "timeOut", 60); World.Set(gm, "timeGuilding", 1); World.Set(gm, "timeReplayQuestion", 30);
            World.Set(gm, "walkTime", 0.2f); World.Set(gm, "timeGetHit1", 0.1f); World.Set(gm, "timeGetHit2", 0.1f);
            World.Set(gm, "answerMoveTime", 0.2f); World.Set(gm, "collideAnswerTime", 0.1f); World.Set(gm, "countDownSliderChangeTime", 10f);
            World.Set(gm, "gameBoardSize", new Vector2(3, 2));
            World.Set(gm, "gameBoardObject", board); World.Set(gm, "resultBox", result); World.Set(gm, "countDownSlider", countDown);
            World.Set(gm, "arrowGroup", arrows); World.Set(gm, "instantiateGroup", group);
            World.Set(gm, "arrowPrefab", World.Under(prefabs, "Arrow", typeof(RectTransform)));
            World.Set(gm, "player", World.Under(root.transform, "Player", typeof(RectTransform), typeof(Animator)));
            World.Set(gm, "blockInput", World.Under(root.transform, "Block")); World.Set(gm, "blockInput2", World.Under(root.transform, "Block2"));
            World.Set(gm, "replayQuestionAudioSource", World.Under(root.transform, "Question", typeof(AudioSource)).GetComponent<AudioSource>());
            World.Set(gm, "starEffect", World.Under(root.transform, "Stars", typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            World.Set(gm, "eduMiniGame", lesson);
            World.Set(gm, "resultInfoList", new List<ResultInfo> { new ResultInfo { name = "Cat", voice = AudioClip.Create("cat", 100, 1, 1000, false) } });
            World.Set(gm, "itemsList", new List<Item>
            {
                new Item { prefab = World.Under(prefabs, "Obstacle", typeof(RectTransform)), cellPositions = new List<Vector2> { new Vector2(1, 0) } },
                new Item { prefab = World.Under(prefabs, "AnswerCat", typeof(RectTransform)), cellPositions = new List<Vector2> { new Vector2(2, 0) } },
            });
            root.SetActive(true);
            var block = (GameObject)World.Get(gm, "blockInput");

            World.RunUntil(() => arrows.transform.childCount > 0, 60, "the hint");
            Assert.Equal(4, arrows.transform.childCount);

            void Move(string way)
            {
                gm.Move(way);
                World.RunUntil(() => !block.activeSelf, 60, "the move " + way);
            }
            Move("Right");
            Assert.Equal(0, arrows.transform.childCount);
            Assert.Equal(Vector2.zero, (Vector2)World.Get(gm, "currentPosition"));
            Move("Left");
            Assert.Equal(Vector2.zero, (Vector2)World.Get(gm, "currentPosition"));
            foreach (var way in new[] { "Up", "Right", "Right" }) Move(way);
            Assert.Equal(new Vector2(2, 1), (Vector2)World.Get(gm, "currentPosition"));
            Assert.Empty(points);
            gm.Move("Down");
            World.RunUntil(() => points.Count > 0, 120, "the answer");
            Assert.Equal(("cat", 100), points[0]);
            Assert.Equal("Answered*", result.transform.GetChild(0).name);
        }
    }
}
