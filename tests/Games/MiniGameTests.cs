/*
 * Exercises several mini games. The lucky wheel is reached through the home scene. The wheel's
 * odds, the turn timer, the horse race and the tracing curve are checked on components added
 * straight to an offline World. Wheel builds a FortuneWheelManager from bare objects with one
 * sector per given weight.
 */
using System.Collections.Generic;
using System.Linq;
using DuaNguaCategory;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Games
{
    public class MiniGameTests
    {
        /// <summary>
        /// Sets the circle, a spin button with an Image, an empty lights list, and one sector per
        /// weight, each with a fade object and a 1x1 sprite, so the wheel can be turned without a
        /// scene.
        /// </summary>
        static FortuneWheelManager Wheel(World w, params int[] weights)
        {
            var wheel = w.Add<FortuneWheelManager>();
            wheel.Circle = new GameObject("Circle");
            wheel.FreeTurnButton = World.Child<Button>(wheel, "Spin");
            wheel.FreeTurnButton.gameObject.AddComponent<Image>();
            World.Set(wheel, "lights", new List<GameObject>());
            wheel.Sectors = new FortuneWheelSector[weights.Length];
            for (int i = 0; i < weights.Length; i++)
            {
                wheel.Sectors[i] = new FortuneWheelSector { Probability = weights[i], BackgroundFade = new GameObject("Fade" + i), ImageReward = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero) };
            }
            return wheel;
        }

        /// <summary>
        /// The home's gift opens the lucky wheel (the home's spin box); a tap spins it, a tap while it
        /// spins is ignored, it stops on a prize and shows it, and a tap then opens the offer.
        /// </summary>
        [Fact]
        public void LuckyWheel_TheHomesGiftSpinsToAPrizeAndItsTapOpensTheOffer()
        {
            using var w = new World();
            // Six hex characters from a new GUID give each run a new server user.
            w.Start("HomeIxtaNix", World.User("wheel-" + System.Guid.NewGuid().ToString("N").Substring(0, 6)));
            World.Find<IxtaNix.GiftBox>().OnClickGift();
            IxtaNix.LuckyWheelController wheel = null;
            World.RunUntil(() => (wheel = Object.FindObjectOfType<IxtaNix.LuckyWheelController>()) != null, 60, "the wheel");
            World.Frames(2);
            var spinner = wheel.GetComponentInChildren<FortuneWheelManager>();
            // The first tap starts the spin and turns off the spin button's raycasts. The second
            // tap falls during the spin.
            wheel.OnClickWheel();
            Assert.Equal(Spin.WHEEL_STATE.START, Spin.SpinGift.stateWheel);
            Assert.False(spinner.FreeTurnButton.GetComponent<Image>().raycastTarget);
            wheel.OnClickWheel();
            World.RunUntil(() => Spin.SpinGift.stateWheel == Spin.WHEEL_STATE.END, 300, "the prize");
            // The prize shown must be one of the sectors' sprites.
            Assert.Contains(((Image)World.Get(wheel, "imgRewards")).sprite, spinner.Sectors.Select(s => s.ImageReward));
            // Exactly one sector's fade is hidden: the winning one.
            Assert.Single(spinner.Sectors, s => !s.BackgroundFade.activeSelf);
            Assert.Empty(w.Faults);
            wheel.OnClickWheel();
            // A tap after the wheel stops leads to the offer scene.
            World.Reach("MHBLIxtaNix");
        }

        [Fact]
        public void LuckyWheel_EverySectorWithWeightCanWin()
        {
            using var w = new World(online: false);
            var wheel = Wheel(w, 1, 1);
            var won = new HashSet<int>();
            for (int spin = 0; spin < 60; spin++)
            {
                // TurnWheel is private and is called by name, and the sector it picked is read
                // from _finalSector.
                World.Call(wheel, "TurnWheel", true);
                won.Add(System.Array.IndexOf(wheel.Sectors, (FortuneWheelSector)World.Get(wheel, "_finalSector")));
            }
            // With weights 1 and 1, both sectors must win at least once in 60 turns.
            Assert.Equal(new HashSet<int> { 0, 1 }, won);
        }

        [Fact]
        public void TurnTimer_RunsOutAndLosesTheTurn()
        {
            using var w = new World(online: false);
            // The singleton is cleared so that the added EventDispatcher becomes the new Instance.
            EventDispatcher.Instance = null;
            w.Add<EventDispatcher>();
            int timeouts = 0;
            EventDispatcher.Instance.RegisterListener(EventID.OnTurnTimeOut, _ => timeouts++);
            var timer = w.Add<GameTimeOut>();
            timer.SetAliveTime(1f);

            // Twenty frames are too soon for the one-second timer to fire.
            World.Frames(20);
            Assert.Equal(0, timeouts);
            World.RunUntil(() => timeouts > 0, 30, "the turn timer");
            // When it runs out, the timer hides its object.
            Assert.False(timer.gameObject.activeSelf);
            World.Frames(40);
            // Forty more frames bring no second timeout, so it fires once.
            Assert.Equal(1, timeouts);
        }

        [Fact]
        public void HorseRace_StunBlocksInputForAWhileAndTheFinishLineEndsTheRace()
        {
            using var w = new World(online: false);
            var race = w.Add<DuaNguaCategoryManager>();
            race.blockInput = new GameObject("Block");
            // blockInput starts inactive, so the stun's effect on it can be seen.
            race.blockInput.SetActive(false);
            var answer = World.Child<DuaNguaCategoryAnswear>(race);

            race.GetAnswear(answer);
            race.UpdateCoin(5);
            race.DelayInputStun();
            Assert.True(race.blockInput.activeSelf);
            World.RunUntil(() => !race.blockInput.activeSelf, 100, "the stun");

            // A stun that is still running when the finish line is crossed does not lift the
            // block, because the race has ended.
            race.DelayInputStun();
            race.CrarkFinishLine();
            World.Frames(100);
            Assert.True(race.IsFinished && race.blockInput.activeSelf);
            // The one answer taken counts one correct answer, and UpdateCoin(5) leaves 5 coins.
            Assert.Equal((1, 5), (race.NumOfCorrect, race.Coin));
            Assert.False(answer.gameObject.activeSelf);
        }

        [Fact]
        public void TracingHand_CurveRunsFromFirstToLastPoint()
        {
            Vector3 a = new Vector3(0, 0), b = new Vector3(0, 10), c = new Vector3(10, 10), d = new Vector3(10, 0);
            Assert.Equal(a, TracingGame.TraceCurve.MathHelper.CalculateCubicBezierPoint(0, a, b, c, d));
            Assert.Equal(d, TracingGame.TraceCurve.MathHelper.CalculateCubicBezierPoint(1, a, b, c, d));
            // At t = 0.5 the cubic gives (a+3b+3c+d)/8: x = (0+0+30+10)/8 = 5 and y =
            // (0+30+30+0)/8 = 7.5.
            Assert.Equal(new Vector3(5, 7.5f), TracingGame.TraceCurve.MathHelper.CalculateCubicBezierPoint(0.5f, a, b, c, d));
        }
    }
}
