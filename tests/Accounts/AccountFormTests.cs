/*
 * Drives account screens through the World test harness: a parent-gate arithmetic check, a
 * birthday field that formats digits as a date, masking of a phone number, the input validators,
 * the OTP resend countdown, and age in years. Each test that needs scenes creates an offline World
 * inside a using block, builds or wires its screen, and runs frames before it asserts. Answer
 * reads the equation shown by the gate, so a test can pick a reply it knows is wrong.
 */
using System.Text.RegularExpressions;
using Home.ParentGade;
using Tests.Support;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Accounts
{
    public class AccountFormTests
    {
        /// <summary>
        /// The setup callback adds an AudioSource and hides goBtnSkip before frames run. This lets
        /// the wrong-answer test check that the skip button gets turned on.
        /// </summary>
        static ParentGateView Gate(World w)
        {
            var gate = World.Screen<ParentGateView>(g => { g.gameObject.AddComponent<AudioSource>(); ((GameObject)World.Get(g, "goBtnSkip")).SetActive(false); });
            World.Frames();
            return gate;
        }

        internal static int Answer(ParentGateView gate)
        {
            // The equation text must be exactly one digit, " x ", one digit, " + ", one digit, "
            // =". For "3 x 4 + 5 =" the result is 3*4+5 = 17. Any other shape, such as a two-digit
            // operand, fails the Assert.
            var m = Regex.Match(((TMP_Text)World.Get(gate, "txtEquation")).text, @"^(\d) x (\d) \+ (\d) =$");
            Assert.True(m.Success);
            return int.Parse(m.Groups[1].Value) * int.Parse(m.Groups[2].Value) + int.Parse(m.Groups[3].Value);
        }

        [Fact]
        public void ParentGate_AWrongAnswerClearsShowsTheErrorAndFails()
        {
            using var w = new World(online: false);
            var gate = Gate(w);
            bool? result = null;
            gate.CallbackResultEquation = ok => result = ok;
            // Both candidates have two digits and start with 9. The first key therefore leaves
            // ResultBuilder at "9" with no callback yet, and the second key completes the entry,
            // which is when the test expects the callback.
            var wrong = (Answer(gate) == 99 ? 98 : 99).ToString();

            gate.OnValueChangeClicked(wrong.Substring(0, 1));
            Assert.Null(result);
            Assert.Equal("9", gate.ResultBuilder.ToString());
            gate.OnValueChangeClicked(wrong.Substring(1));

            Assert.False(result);
            Assert.Equal("", gate.ResultBuilder.ToString());
            Assert.True(((TMP_Text)World.Get(gate, "txtErrMsg")).gameObject.activeSelf);
            Assert.True(((GameObject)World.Get(gate, "goBtnSkip")).activeSelf);
        }

        [Fact]
        public void BirthdayInput_ShowsDigitsAsADateAndRefusesANinthDigit()
        {
            using var w = new World(online: false);
            var go = new GameObject("Birthday");
            // The object stays inactive while inputField and displayText are assigned. Unity does
            // not run a component's Awake or OnEnable on an inactive object, so when it is
            // activated those fields are already set.
            go.SetActive(false);
            var date = go.AddComponent<DateInput>();
            date.inputField = World.Child<InputField>(date, "Input");
            date.displayText = World.Child<Text>(date, "Display");
            go.SetActive(true);
            World.Frames();

            date.inputField.text = "010";
            Assert.Equal("01/0", date.displayText.text);
            date.inputField.text = "01022015";
            Assert.Equal("01/02/2015", date.displayText.text);
            // A ninth digit is refused: the input text goes back to its first eight digits, and
            // the shown date stays unchanged.
            date.inputField.text = "010220159";
            Assert.Equal("01022015", date.inputField.text);
            Assert.Equal("01/02/2015", date.displayText.text);
        }

        [Fact]
        public void UsedCodePanel_MasksThePhoneThatHoldsTheCode()
        {
            using var w = new World(online: false);
            var go = new GameObject("UsedCode");
            go.SetActive(false);
            var panel = go.AddComponent<ActiveOldCodePanel>();
            var content = World.Child<TextMeshProUGUI>(panel, "Content");
            var next = new GameObject("Next");
            next.transform.SetParent(panel.transform);
            var label = World.Child<TextMeshProUGUI>(next.transform, "Label");
            panel.content = content;
            panel._btnNext = next;
            go.SetActive(true);

            // For "0912345678", the first four and last three digits stay visible and the middle
            // three become stars. The Next button's label is also set.
            panel.SetupPhoneTextInContent(false, "0912345678");

            Assert.Contains("0912***678", content.text);
            Assert.DoesNotContain("345", content.text);
            Assert.Equal("Đăng nhập", label.text);
        }

        [Fact]
        public void Validators_PhoneLengthByLeadingZero_OtpOfFour_TextCodeAndEmail()
        {
            // The length a phone number needs depends on its leading zero: ten digits with a 0 in
            // front, nine without.
            Assert.True(IxtaNix.DEFINE.ValidateInputPhoneNumbers("0912345678"));
            Assert.False(IxtaNix.DEFINE.ValidateInputPhoneNumbers("091234567"));
            Assert.True(IxtaNix.DEFINE.ValidateInputPhoneNumbers("912345678"));
            Assert.False(IxtaNix.DEFINE.ValidateInputPhoneNumbers("91234567"));
            Assert.True(IxtaNix.DEFINE.ValidateInputOTP("1234"));
            Assert.False(IxtaNix.DEFINE.ValidateInputOTP("123"));
            Assert.False(IxtaNix.DEFINE.ValidateInputText(" \t"));
            Assert.True(IxtaNix.DEFINE.ValidateInputText("a"));
            Assert.False(IxtaNix.DEFINE.ValidateInputCode(" -- "));
            Assert.True(IxtaNix.DEFINE.ValidateInputCode("AB-12"));
            Assert.True(IxtaNix.DEFINE.CheckValidInputEmail("be.na@mail.co.vn"));
            Assert.False(IxtaNix.DEFINE.CheckValidInputEmail("be.na@mail"));
        }

        [Fact]
        public void OtpCountdown_HidesResendForSixtySeconds_BackShowsItAtOnce()
        {
            using var w = new World(online: false);
            var panel = World.Screen<IxtaNix.UpdatePhoneController>();
            World.Frames();
            var resend = ((Button)World.Get(panel, "reSend")).gameObject;
            var timer = (TMP_Text)World.Get(panel, "timer");

            panel.SetHideBtnReSend();
            Assert.False(resend.activeSelf);
            Assert.Equal("01:00s", timer.text);
            // The cast truncates the frame count. The extra 0.05 s makes sure the first one-second
            // tick has passed before the check.
            World.Frames((int)(1.05f / Engine.FrameStep));
            Assert.Equal("00:59s", timer.text);
            // The wait is capped at about 61 s of frames. When resend shows again, the timer reads
            // "00:0s", with a single, unpadded zero in the seconds.
            World.RunUntil(() => resend.activeSelf, (int)(61f / Engine.FrameStep), "the countdown");
            Assert.Equal("00:0s", timer.text);
            Assert.False(((TMP_Text)World.Get(panel, "timerPa")).gameObject.activeSelf);

            panel.SetHideBtnReSend();
            ((GameObject)World.Get(panel, "inputOTPStep")).SetActive(true);
            Assert.True(panel.HideOTPOnBack());
            Assert.True(resend.activeSelf);
            World.Frames((int)(2f / Engine.FrameStep));
            Assert.Equal("01:00s", timer.text);
        }

        [Fact]
        public void Age_CountsWholeYears_ABirthdayNotYetReachedThisYearIsOneLess()
        {
            var today = System.DateTime.Today;
            // A birthday exactly eight years ago counts as 8. One day later means that birthday
            // has not yet come this year, so the age is 7.
            Assert.Equal("8 tuổi", AgeCalculator.GetYearNumbers(today.AddYears(-8).ToString("yyyy-MM-dd")));
            Assert.Equal("7 tuổi", AgeCalculator.GetYearNumbers(today.AddYears(-8).AddDays(1).ToString("yyyy-MM-dd")));
        }
    }
}
