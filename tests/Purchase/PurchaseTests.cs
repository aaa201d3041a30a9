using System;
using System.Collections.Generic;
using System.Linq;
using Benefit;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Support.World;

namespace Tests.Purchase
{
    /// <summary>
    /// The sales pages, order forms, shop, banners and marketing popups, from the start: orders are recorded
    /// unpaid and nobody becomes VIP.
    /// </summary>
    public class PurchaseTests
    {
        static List<Server.ServerRecord> OrdersSince(int before) { lock (World.Server.State.Lock) return World.Server.State.Orders.Skip(before).ToList(); }
        static int Orders() { lock (World.Server.State.Lock) return World.Server.State.Orders.Count; }
        static bool Shown(object c, string field) => ((GameObject)Get(c, field)).activeSelf;

        /// <summary>The English sales page as a signed-in user reaches it: the account's Register (HomeAccountController.OnClickRegister).</summary>
        static IxtaNix.IxtaNixMHBLController SalesPage(World w, Server.ServerUser u, Action atHome = null)
        {
            w.Start("HomeIxtaNix", u);
            atHome?.Invoke();
            Accounts.AccountJobTests.ToAccount(); // the menu's account button and its parent gate
            Find<IxtaNix.HomeAccountController>().OnClickRegister();
            Reach(IxtaNix.DEFINE.SCENE_MHBL);
            RunUntil(() => Find<IxtaNix.IxtaNixMHBLController>() != null, what: "the page");
            Frames(2);
            return Find<IxtaNix.IxtaNixMHBLController>();
        }

        /// <summary>The Math screen as the home's Math icon opens it, its map drawn.</summary>
        static MathManager MathScreen(World w, Server.ServerUser u)
        {
            w.Start("HomeIxtaNix", u);
            Find<IxtaNix.HomeManager>().OnClickMath();
            return MathMap();
        }

        static MathManager MathMap()
        {
            Reach("Math_1");
            var math = Find<MathManager>();
            RunUntil(() => math.mathLessons.Count > 0, what: "the Math map");
            return math;
        }

        /// <summary>A form sent with its name empty shows the name's error label and sends nothing; sent again with a name, its order
        /// is recorded once done() holds (its success shows).</summary>
        static Server.ServerRecord NameRefusedThenOrdered(GameObject errorName, InputField nameField, Action register, string name, Func<bool> done)
        {
            int before = Orders();
            Assert.False(errorName.activeSelf);
            register();
            Assert.True(errorName.activeSelf);
            Assert.Equal(before, Orders());
            nameField.text = name;
            register();
            RunUntil(done, what: "the order");
            return Assert.Single(OrdersSince(before));
        }

        /// <summary>Answers the Math screen's parent gate with the three digits it shows, on its keypad.</summary>
        static void PassGate()
        {
            ParentGateMath gate = null;
            RunUntil(() => (gate = Find<ParentGateMath>()) != null && ((List<int>)Get(gate, "listDA")).Count == 3, what: "the parent gate");
            foreach (var d in (List<int>)Get(gate, "listDA")) gate.Input.transform.Find(d.ToString()).GetComponent<Button>().onClick.Invoke();
        }

        [Fact]
        public void SalesPageFromTheAccount_TakesATwoStepOrderUnpaid_AndRefusesMistakes()
        {
            using var w = new World();
            var u = World.User("buyer-english");
            var page = SalesPage(w, u);
            var form = Find<IxtaNix.IxtaNixFormRegister>();
            Assert.Equal(u.Phone, ((InputField)Get(form, "_ipfPhone")).text);
            int before = Orders();

            Assert.False(Shown(form, "_errorName"));
            page.OnClickBottom(true); // the footer's call to action, the name still empty
            Assert.True(Shown(form, "_errorName"));
            Assert.Equal(before, Orders());
            ((InputField)Get(form, "_ipfName")).text = "Nguyen Van A";
            ((InputField)Get(form, "_ipfAddress")).text = "12 Hang Bac";
            page.OnClickBottom(true);
            var form2 = Find<IxtaNix.IxtaNixForm2Controller>();
            RunUntil(() => form2.gameObject.activeInHierarchy, what: "the second step");
            var first = Assert.Single(OrdersSince(before));
            Assert.Equal(("Nguyen Van A", u.Phone, "12 Hang Bac", u.Id.ToString()), (first["name"], first["phone"], first["address"], first["userid"]));

            form2.ChooseParent();
            foreach (var d in (DateTime.Now.Year - 5).ToString()) form2.ChooseNumber(d - '0'); // a parent of five
            Assert.True(Shown(form2, "Error"));
            for (int i = 0; i < 4; i++) form2.DeleteNumber();
            foreach (var d in (DateTime.Now.Year - 30).ToString()) form2.ChooseNumber(d - '0');
            RunUntil(() => Shown(form2, "AgeConfirm"), what: "the year's confirmation");
            form2.ConfirmAge();
            RunUntil(() => Shown(form2, "PopupSuccess"), what: "the order's second step");

            var second = OrdersSince(before).Last();
            Assert.EndsWith("orderCyroToStep2", second.Route);
            Assert.Equal(((DateTime.Now.Year - 30).ToString(), "Setting_Register_CTA"), (second["parentBirthday"], second["source"]));
            Assert.Equal(2, OrdersSince(before).Count);
            Assert.Equal(0, World.Server.State.UserById(u.Id).VipDays);
        }

        // The story offer's scene (StoryMhbl), as CategoryManager.OnMoveToMHBL loads it; its footer opens the order popup.
        [Fact]
        public void StoryOrderForm_RefusesAShortPhone_ThenOrdersUnpaid()
        {
            using var w = new World();
            var u = World.User("buyer-story");
            w.Start("HomeIxtaNix", u);
            // Direct: its opener, the older Categories screen, opens only from a Math lesson past the content limit (none in the host's data) or from its own offers.
            Define.loadScene(Define.SCENE_STORY_MHBL);
            Reach(Define.SCENE_STORY_MHBL);
            Frames(2);
            var page = Find<RegisterVipStoryManager>();
            page.OnOpenRegisterPopup();
            var form = ((GameObject)Get(page, "PanelRegisterPopup")).GetComponent<RegisterPopupStoryManager>();
            Frames(2);
            int before = Orders();

            Assert.False(form.errorPhone.activeSelf);
            form.mInputName.text = "Tran Thi B";
            form.mInputPhone.text = "09123";
            form.OnRegister();
            Frames(5);
            Assert.True(form.errorPhone.activeSelf);
            Assert.Equal(before, Orders());

            form.mInputPhone.text = "0912345679";
            form.OnRegister();
            RunUntil(() => Shown(page, "PanelPopupSuccess"), what: "the story order");
            var order = Assert.Single(OrdersSince(before));
            Assert.EndsWith("orderPackageStory", order.Route);
            Assert.Equal(("Tran Thi B", "0912345679", u.Id.ToString()), (order["name"], order["phone"], order["userid"]));
            Assert.False(form.gameObject.activeSelf);
            Assert.Equal(DataInfo.YES, PlayerPrefs.GetString(DataInfo.REGISTER_STORY_SUCCESS));
            Assert.Equal(0, World.Server.State.UserById(u.Id).VipDays);
        }

        [Fact]
        public void ShopFromTheMenu_ListsTheServersOffer_AndItsCardLeadsToTheSalesPage()
        {
            using var w = new World();
            w.Start("HomeIxtaNix", World.User("buyer-shop"));
            Find<IxtaNix.MenuBottomController>().OnClickShop();
            Reach(IxtaNix.DEFINE.SCENE_SHOP);
            var list = (Transform)Get(Find<IxtaNix.ShopController>(), "_transParent");
            RunUntil(() => list.GetComponentInChildren<IxtaNix.ShopItem>() != null, what: "the shop's cards");

            var card = list.GetComponentInChildren<IxtaNix.ShopItem>();
            Assert.Equal("12 MONTHS", ((TMPro.TMP_Text)Get(card, "_txtTime")).text);
            card.OnClickShop();
            Reach(IxtaNix.DEFINE.SCENE_MHBL);
            Assert.Equal(IxtaNix.SOURCE_MHBL.Shop_1year, DataManager.Instance.ixtaNixConfig.sourceMHBL);
        }

        [Fact]
        public void HomeBanner_ShowsTheServersBanner_AndLeadsToTheSalesPageWithItsSource()
        {
            using var w = new World();
            w.Start("HomeIxtaNix", World.User("buyer-banner"));
            var pages = (RectTransform)Get(Find<IxtaNix.BannerSwipeController>(), "_content");
            RunUntil(() => pages.childCount == 1 && pages.GetChild(0).GetComponent<Image>().sprite != null, what: "the banner's art");

            pages.GetChild(0).GetComponent<Button>().onClick.Invoke();
            Reach(IxtaNix.DEFINE.SCENE_MHBL);
            Assert.Equal(IxtaNix.SOURCE_MHBL.Home_Banner_Slide_Min, DataManager.Instance.ixtaNixConfig.sourceMHBL);
        }

        // Keep-user on quit: the first quit opens the keep-user popup, a marketing popup whose art and text the server
        // lists (cached under today's folder); the second quit leaves for the screen the page came from.
        [Fact]
        public void QuittingTheSalesPage_FirstShowsTheKeepUserPopupWithTheServersArt_ThenLeaves()
        {
            using var w = new World();
            var page = SalesPage(w, World.User("buyer-quits"));

            page.OnClickQuit();
            var keep = Find<IxtaNix.IxtaNixKeepUser>();
            Assert.True(keep.gameObject.activeInHierarchy);
            RunUntil(() => keep.imgBackground.sprite != null && !keep.loading.activeSelf, what: "the popup's art");
            Assert.Equal("Học tiếng Anh cùng thầy cô mỗi ngày", keep.content.text);
            var today = DateTime.Now;
            Assert.True(System.IO.File.Exists($"{Application.persistentDataPath}/MKTPopup/Home_Popup_Limit/{today.Year}_{today.Month}_{today.Day}/background.png"));
            Frames(30);
            Assert.Equal(IxtaNix.DEFINE.SCENE_MHBL, Define.getNameScene());

            page.OnClickQuit();
            Reach("Class_Account");
        }

        // The referral benefit after a Math lesson's report: closing the report asks BenefitClass.isON_Math. A child with Math
        // whose class package was paid 15 days ago gets the benefit popup, whose register passes the Math parent gate to the
        // benefit page (MHBLBenefit); a free child who played the same lesson gets none.
        [Fact]
        public void BenefitAfterTheMathReport_ForAUserPaidLongEnough_NotForAFreeUser()
        {
            foreach (var paid in new[] { true, false })
            {
                using var w = new World();
                var math = MathScreen(w, paid ? Paid("benefit-paid", 15, "class", "math") : World.User("benefit-free"));
                math.mathLessonCurrent.OnClickLesson();
                for (int part = 0; part < 2; part++)
                {
                    RunUntil(() => math.mathParts.Count == 2, what: "the lesson's parts");
                    math.mathParts.Single(p => p.isCurrentActive && !p.isComplete).OnClickPart();
                    Reach("GameIxtaNix");
                    Tests.Home.Kid.PlayChooseStep();
                    Reach("PartRating");
                    math = MathMap(); // back on the map, the lesson opens again
                }
                RunUntil(() => math.mathPartReports.Count == 1 && !((GameObject)Get(math.mathPartReports[0], "Lock")).activeSelf, what: "the open report tile");
                math.mathPartReports[0].OnClickPartReport();
                MathLessonReport report = null;
                RunUntil(() => (report = Find<MathLessonReport>()) != null && !((GameObject)Get(report, "Loading")).activeSelf, what: "the lesson report");
                report.OnClose();
                RunUntil(() => !report, what: "closing the report");
                Assert.Equal(paid, Find<BenefitPopupController>() != null);
                if (paid)
                {
                    Find<BenefitPopupController>().OnRegister();
                    PassGate();
                    Reach(Define.SCENE_MHBL_BENEFIT);
                    Frames(30);
                }
                Assert.Empty(w.Faults);
            }
        }

        // The rules under the benefit gate: the class package paid at least DAY_START_REFERRAL_BENEFIT (15) days ago, held back
        // for 7 days after a registration, and once per source.
        [Fact]
        public void BenefitPopupShowsOnlyWhenItsRulesAllow()
        {
            foreach (var daysAgo in new[] { 14, 15 })
            {
                using var w = new World();
                w.Start("HomeIxtaNix", Paid("benefit-rules-" + daysAgo, daysAgo, "class"));
                BenefitClass.isShowBenefitOnHomeEnglish = true;
                BenefitClass.source = BenefitClass.BENEFIT_SOUCRE.None;
                Assert.Equal(daysAgo >= 15, BenefitClass.isON_English());
                Assert.Equal(daysAgo >= 15, BenefitClass.isON_BannerFooter());
                if (daysAgo < 15) continue;

                BenefitClass.source = BenefitClass.BENEFIT_SOUCRE.Categories;
                PlayerPrefs.SetString(BenefitClass.KEY_SHOW_CATEGORIES_BENEFIT, DataInfo.YES);
                Assert.False(BenefitClass.isON_English());

                PlayerPrefs.SetString(BenefitClass.KEY_REGISTER_SUCCESS_ONLY_BENEFIT, DataInfo.YES);
                PlayerPrefs.SetString(BenefitClass.KEY_TIME_SHOW_POPUP_BENEFIT, DateTime.Now.AddDays(-3).ToShortDateString());
                BenefitClass.source = BenefitClass.BENEFIT_SOUCRE.None;
                Assert.False(BenefitClass.isON_English());
                PlayerPrefs.SetString(BenefitClass.KEY_TIME_SHOW_POPUP_BENEFIT, DateTime.Now.AddDays(-8).ToShortDateString());
                BenefitClass.isShowBenefitOnHomeEnglish = true; // the home asks again, as HomeManager's callers do
                Assert.True(BenefitClass.isON_English());
                Assert.Equal(DataInfo.NO, PlayerPrefs.GetString(BenefitClass.KEY_SHOW_CATEGORIES_BENEFIT));

                DataManager.Instance.jalnenixKeyProfile.vipDayClass = 0;
                Assert.False(BenefitClass.isON_BannerFooter());
            }
        }

        // A VIP user is not treated as registered-but-unpaid, so nothing blocks or re-offers; a free user who
        // registered has the offer button blocked.
        [Fact]
        public void RegisteredFreeUserIsBlockedButVipIsNot()
        {
            using var w = new World();
            var u = World.User("blocked-vip");
            World.Server.State.SetVipDays(u.Id, 30);
            w.Start("HomeIxtaNix", u);
            PlayerPrefs.SetString(DataInfo.KEY_SAVE_DATE_NORMAL_MHBL_VERIFY, DateTime.Now.ToString());
            var vipButton = w.Add<Button>(); vipButton.gameObject.AddComponent<BlockInput>();
            Frames(2);
            Assert.True(vipButton.interactable);
            Assert.False(NonVipInstall.IsRegisteredMHBL());

            DataManager.Instance.jalnenixKeyProfile.vipDayClass = 0;
            var freeButton = w.Add<Button>(); freeButton.gameObject.AddComponent<BlockInput>();
            Frames(2);
            Assert.False(freeButton.interactable);
        }

        /// <summary>The Math screen's special-offer popup, opened by the screen's offer button, which the screen shows to a child
        /// with English and Math when the server's config turns the offer on.</summary>
        static SpecialPackageController OfferPopup()
        {
            var button = (GameObject)Get(Find<MathUIManager>(), "btnVAS");
            RunUntil(() => button.activeSelf, what: "the offer's button");
            Find<MathManager>().ShowSpecialPackage(true); // what the button calls
            RunUntil(() => Find<SpecialPackageController>() != null, what: "the offer popup");
            Frames(1);
            return Find<SpecialPackageController>();
        }

        /// <summary>The special offer's page (PackageMhbl): the popup's join button, then the parent gate.</summary>
        static PackageMHBLController OfferPage(SpecialPackageController popup)
        {
            popup.OnMoveToPackageMHBL(1);
            PassGate();
            Reach(Define.SCENE_PACKAGE_MHBL);
            Frames(40); // the form's delayed reset
            return Find<PackageMHBLController>();
        }

        static Server.ServerUser Paid(string name, int daysAgo = 0, params string[] products)
        {
            var u = World.User(name);
            foreach (var p in products) World.Server.State.SetVipDays(u.Id, 300, p, daysAgo);
            return u;
        }

        // The special offer (PackageMhbl) from the Math screen's button: its popup's join button and the parent gate lead to the
        // page, whose form refuses an empty name, then records the order; nobody's VIP days change.
        [Fact]
        public void SpecialOfferFromTheMathScreensButton_RefusesAnEmptyName_ThenOrdersUnpaid()
        {
            using var w = new World();
            var u = Paid("buyer-offer", 0, "class", "math");
            MathScreen(w, u);
            var page = OfferPage(OfferPopup());
            var form = (RegisterPopupPackage)Get(page, "registerPopupPackage");
            Assert.Equal(u.Phone, form.mInputPhone.text);
            var order = NameRefusedThenOrdered(form.errorName, form.mInputName, form.OnRegister, "Hoang G", () => Shown(page, "PanelPopupSuccess"));
            Assert.EndsWith("saveOrderLiveClassOrPackage", order.Route);
            Assert.Equal(("Hoang G", u.Phone, "package", u.Id.ToString()), (order["fullName"], order["phone"], order["order"], order["userid"]));
            Assert.Equal((300, 300), (World.Server.State.UserById(u.Id).VipDays, World.Server.State.UserById(u.Id).VipDaysMath));
            Assert.Empty(w.Faults);
        }

        // Leaving the special offer: a child with Math (the only one its button shows to) skips the keep-user panel, each exit
        // counts a quit and goes back to Math; after two quits the popup hides its join buttons.
        [Fact]
        public void LeavingTheSpecialOffer_CountsQuits_AndTwoHideTheOffersJoinButtons()
        {
            using var w = new World();
            MathScreen(w, Paid("offer-quits", 0, "class", "math"));
            List<GameObject> JoinButtons(SpecialPackageController popup) => (List<GameObject>)Get(popup, "btnJoinMHBL");
            int Quits() => PlayerPrefs.GetInt(SpecialPackage.KEY_NUM_TOTAL_QUIT_PACKAGE_MHBL, 0);

            for (int quit = 1; quit <= 2; quit++)
            {
                var popup = OfferPopup();
                Assert.True(JoinButtons(popup).All(b => b.activeSelf));
                var page = OfferPage(popup);
                page.OnExit();
                Assert.False(Shown(page, "PanelKeepUser"));
                Assert.Equal(quit, Quits());
                MathMap();
            }
            Assert.True(JoinButtons(OfferPopup()).All(b => !b.activeSelf));
            Assert.Empty(w.Faults);
        }

        // The Math offer from the Math screen (MathManager.OnMoveToMHBL): an English VIP without Math passes the parent gate to
        // the Math page (MathMhbl), whose form refuses an empty name and then records the order unpaid.
        [Fact]
        public void MathOrderFormFromTheMathScreen_RefusesAnEmptyName_ThenOrdersUnpaid()
        {
            using var w = new World();
            var u = World.User("buyer-math-vip");
            World.Server.State.SetVipDays(u.Id, 30);
            MathScreen(w, u).OnMoveToMHBL();
            PassGate();
            Reach(Define.SCENE_MATH_MHBL);
            var form = Find<RegisterPopupMath>();
            Frames(40); // the form's delayed reset
            Assert.Equal(u.Phone, form.mInputPhone.text);
            var order = NameRefusedThenOrdered(form.errorName, form.mInputName, form.OnRegister, "Le C", () => Shown(Find<RegisterVipMathManager>(), "PanelPopupSuccess"));
            Assert.EndsWith(LocalPathUtils.API_BUY_PACKAGE_MATH.Substring(LocalPathUtils.API_BUY_PACKAGE_MATH.LastIndexOf('/') + 1), order.Route);
            Assert.Equal(("Le C", u.Phone, u.Id.ToString()), (order["name"], order["phone"], order["userid"]));
            Assert.Equal(0, World.Server.State.UserById(u.Id).VipDaysMath);
            Assert.Empty(w.Faults);
        }

        // Level 2 (PackageLevel2Mhbl, loaded after the parent gate): a parent who passed the gate orders as verified ("PH").
        [Fact]
        public void Level2OrderAfterThePassedGate_IsVerifiedAndUnpaid()
        {
            using var w = new World();
            var u = World.User("buyer-level2");
            w.Start("HomeIxtaNix", u);
            SpecialPackageLevel2.IsCompleteParentGate = true;
            try
            {
                // Direct: its opener, the older home (CallbackResultEquation after PopupDirectPackageLevel2View's gate), is in no scene the host builds.
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("PackageLevel2Mhbl");
                Reach("PackageLevel2Mhbl");
                Frames(40);
                var page = Find<PackageMHBLController>();
                var form = (RegisterPopupPackage)Get(page, "registerPopupPackage");
                Assert.IsType<RegisterPopupPackageLevel2View>(form);
                int before = Orders();
                form.mInputName.text = "Pham D";
                form.mInputPhone.text = "0944444444";
                form.OnRegister();
                RunUntil(() => Shown(page, "PanelPopupSuccess"), what: "the level-2 order");
                var order = Assert.Single(OrdersSince(before));
                Assert.EndsWith("orderPackageAppLevel2", order.Route);
                Assert.Equal(("Pham D", "0944444444", "PH", u.Id.ToString()), (order["name"], order["phone"], order["typeuser"], order["userid"]));
                Assert.Equal(0, World.Server.State.UserById(u.Id).VipDays);
            }
            finally { SpecialPackageLevel2.IsCompleteParentGate = false; }
        }

        // The free user's Math offer (MathMhblFreeUser, loaded by the Math screen's birth-year gate): its order carries the
        // gate's step, once.
        [Fact]
        public void FreeUserMathOrder_CarriesTheGatesStepOnce()
        {
            using var w = new World();
            var u = World.User("buyer-math");
            w.Start("HomeIxtaNix", u);
            RemindLessonsForFreeUser.verifyStep = FreeUserMathController.MATH_FREE_USER_STEP_INPUT.MONTH; // as the gate leaves it
            // Direct: the Math screen opens its gate (FreeUserMathGate) only with IS_ON_MATH_FREE, which the app's remote defaults turn OFF.
            Define.loadScene(Define.SCENE_MATH_MHBL_FREE_USER);
            Reach(Define.SCENE_MATH_MHBL_FREE_USER);
            Frames(40);
            var page = Find<RegisterFreeUserMathNewManager>();
            var form = Find<RegisterFreeUserMathNewPopup>();
            Assert.Equal(0, RemindLessonsForFreeUser.verifyStep);
            int before = Orders();

            form.mInputName.text = "Vu E"; form.mInputAddress.text = "3 Ly Thai To";
            form.OnRegister();
            RunUntil(() => Shown(page, "PanelPopupSuccess"), what: "the Math order");
            var order = Assert.Single(OrdersSince(before));
            Assert.EndsWith(LocalPathUtils.API_BUY_PACKAGE_MATH.Substring(LocalPathUtils.API_BUY_PACKAGE_MATH.LastIndexOf('/') + 1), order.Route);
            Assert.Equal(("Vu E", u.Phone, "3 Ly Thai To", FreeUserMathController.MATH_FREE_USER_STEP_INPUT.MONTH.ToString()), (order["name"], order["phone"], order["address"], order["step"]));
            Assert.Equal(0, World.Server.State.UserById(u.Id).VipDays);
        }

        // The English version-2 page's birth year (MHBLNormalVer2's third form): a year outside the warning range is refused
        // and nothing is ordered.
        [Fact]
        public void BirthYearOutsideTheRangeIsRefusedAndNothingIsOrdered()
        {
            using var w = new World();
            w.Start("HomeIxtaNix", World.User("buyer-year"));
            MHBLClass.NORMAL_MHBL2_FORM3_WARNING_AGE = "18-100";
            MHBLClass.NORMAL_MHBL2_FORM3_VERIFY_AGE = "21-50";
            // Direct: MHBLClass.MoveMHBL opens it only with the remote IS_ON_MHBL_VER2 or IS_ON_MHBL_NORMAL_VER3 on, and both are empty.
            Define.loadScene(Define.SCENE_MHBL_NORMAL_VER_2);
            Reach(Define.SCENE_MHBL_NORMAL_VER_2);
            RunUntil(() => Find<MHBLNormalNew.MHBLForm3Controller>() != null, what: "the page");
            var c = Find<MHBLNormalNew.MHBLForm3Controller>();
            c.gameObject.SetActive(true); // as the first form's success opens it
            int before = Orders();

            foreach (var d in (DateTime.Now.Year - 5).ToString()) c.ChooseNumber(d - '0');
            RunUntil(() => Shown(c, "Error"), what: "the warning");
            Assert.False(Shown(c, "AgeConfirm"));
            Assert.Equal(0, (int)Get(c, "numInput"));
            Assert.Equal(before, Orders());
        }

        // The same page's first form orders with the name, phone and address and opens the third form, where a year whose
        // last digit is retyped at once is sent once.
        [Fact]
        public void TheFirstFormOrders_AndARetypedYearIsSentOnce()
        {
            using var w = new World();
            var u = World.User("buyer-retyped");
            w.Start("HomeIxtaNix", u);
            MHBLClass.NORMAL_MHBL2_FORM3_WARNING_AGE = "18-100";
            MHBLClass.NORMAL_MHBL2_FORM3_VERIFY_AGE = "21-50";
            Define.loadScene(Define.SCENE_MHBL_NORMAL_VER_2);
            Reach(Define.SCENE_MHBL_NORMAL_VER_2);
            RunUntil(() => Find<MHBLNormalNew.MHBLFormRegisterController>() != null, what: "the page");
            var form = Find<MHBLNormalNew.MHBLFormRegisterController>();
            var year = Find<MHBLNormalNew.MHBLForm3Controller>();
            Frames(2);
            int before = Orders();

            ((InputField)Get(form, "_ipfName")).text = "Le G";
            ((InputField)Get(form, "_ipfPhone")).text = u.Phone;
            ((InputField)Get(form, "_ipfAddress")).text = "5 Hang Bai";
            form.OnRegister();
            RunUntil(() => year.gameObject.activeSelf, what: "the first form's order");
            var first = OrdersSince(before)[0];
            Assert.Equal(("Le G", u.Phone, "5 Hang Bai"), (first["name"], first["phone"], first["address"]));

            var digits = (DateTime.Now.Year - 30).ToString();
            foreach (var d in digits) year.ChooseNumber(d - '0');
            year.DeleteNumber();
            year.ChooseNumber(digits[3] - '0');
            RunUntil(() => Shown(year, "PopupSuccess"), what: "the year's order");
            Frames(60);
            Assert.Equal(2, OrdersSince(before).Count);
        }

        // The sales page from the account when the bundle list is refused (the config's default is to use a bundle): the page builds from its
        // built-in copy and drops its loading view.
        [Fact]
        public void SalesPageOpensFromItsBackupWhenTheBundleIsRefused()
        {
            using var w = new World();
            var page = SalesPage(w, World.User("buyer-bundle"), () =>
            {
                IxtaNix.JalnenixMHBLClass.CYROTO_USING_BUNDLE_MHBL_NORMAL = true;
                IxtaNix.JalnenixMHBLClass.bundleMHBL = null;
                DataManager.Instance.GetComponent<IxtaNix.IxtaNixDownloadMHBLForce>().InitData();
                RunUntil(() => DataManager.Instance.ixtaNixConfig.stateDownloadMHBL == IxtaNix.STATE_DOWNLOAD_BUNDLE_MHBL.ERR, what: "the bundle list");
            });
            var total = Find<IxtaNix.IxtaNixMHBLTotal>();
            RunUntil(() => !Shown(total, "_loading"), what: "the page");
            Assert.Same(Get(total, "_transParent"), page.transform.parent);
        }

        // The flash sale's second order step sends the flash-sale source (the flash-sale path sets only that one).
        [Fact]
        public void FlashSaleSecondStepSendsTheFlashSaleSource()
        {
            using var w = new World();
            var u = World.User("buyer-flash");
            w.Start("HomeIxtaNix", u);
            DataManager.Instance.ixtaNixConfig.sourceMHBL = IxtaNix.SOURCE_MHBL.NONE;
            DataManager.Instance.ixtaNixConfig.sourceMHBLFlashSale = IxtaNix.SOURCE_MHBL_FLASHSALE.Shop_1year_FS;
            int before = Orders();
            bool? done = null;
            APIRequest.instance.StartCoroutine(APIRequest.instance.ApiBuyPackageV2ClassFlashSale("Do F", u.Phone, "", "1", "1990", "", "1",
                u.Id.ToString(), World.Server.State.TokenOf(u), "", "", "", "", ok => done = ok));
            RunUntil(() => done != null, what: "the order");
            Assert.Equal("Shop_1year_FS", Assert.Single(OrdersSince(before))["source"]);
        }

        // The holiday popup after a finished part: at most once a day under its day key ("ddMMyyyy"), again the next day.
        [Fact]
        public void HolidayPopupShowsOnceADay()
        {
            using var w = new World();
            w.Start("HomeIxtaNix", World.User("holiday-kid"));
            APIRequest.instance.dataConfig.data.configs.Add(new NodeConfig { key = TetDorritecConfigKey.consDorritecIsOnEventTet2025, value = TetDorritecConfigKey.GetConfig() });
            var profile = new ProfileUser { event_stickers_tet_babi_class_2025 = new TetEvent2024 { numberEventDay = 2, totalEventSticker = 1, dataEvent = new List<int>() } };
            var assets = new GameObject(); assets.SetActive(false);
            var prefab = Child<TetEventPopupMenu>(assets.transform);
            foreach (var f in new[] { "_objNewDay", "_objLearnPart" }) Set(prefab, f, Child<RectTransform>(prefab).gameObject);
            var home = Find<IxtaNix.HomeUIManager>();
            Set(home, "_holidayEventPopup", prefab.gameObject);
            var popups = (Transform)Get(home, "_canvasPopup");
            int Count()
            {
                APIRequest.instance.profileUser = profile; // the event's data, over the home's own profile load
                IxtaNix.EventDispatcher.Instance.PostEvent(IxtaNix.EventID.HOME_LOADING_PROFILE_SUCCESS, true);
                IxtaNix.EventDispatcher.Instance.PostEvent(IxtaNix.EventID.HOME_SHOW_COMPLETED_PART_HOLIDAY);
                Frames(2);
                return popups.GetComponentsInChildren<TetEventPopupMenu>().Length;
            }

            Assert.Equal(1, Count());
            var shown = popups.GetComponentInChildren<TetEventPopupMenu>();
            Assert.True(((GameObject)Get(shown, "_objLearnPart")).activeSelf);
            shown.OnClose();
            Assert.Equal(0, Count());
            PlayerPrefs.SetString(Tet2024EventManager.KEY_COMPLETED_A_PART, DateTime.Today.AddDays(-1).ToString("ddMMyyyy"));
            Assert.Equal(1, Count());
        }
    }
}
