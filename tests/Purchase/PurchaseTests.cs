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
    public class PurchaseTests
    {
        // The app's singletons as the boot scene holds them, signed in as a server user.
        static Server.ServerUser SignIn(World w, int vipDays = 0)
        {
            var u = World.Server.State.CreateUser(phone: "0912345678");
            if (vipDays > 0) World.Server.State.SetVipDays(u.Id, vipDays);
            var token = World.Server.State.IssueToken(u);
            var (api, dm) = w.Splash();
            dm.jalnenixKeyProfile.userId = u.Id.ToString();
            dm.jalnenixKeyProfile.token = token;
            dm.jalnenixKeyProfile.profileid = u.ProfileId.ToString();
            dm.jalnenixKeyProfile.vipDayClass = vipDays;
            PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, u.Id);
            PlayerPrefs.SetString(DataInfo.KEY_TOKEN, token);
            api.userInfo = new UserInfo { info = new MainInfo { id = u.Id, phone = u.Phone }, access_token = new List<Profile> { new Profile { profileid = u.ProfileId.ToString(), token = token } } };
            api.dataConfig = new DataConfig { data = new NodeDataConfig { configs = new List<NodeConfig>(), current_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") } };
            FullScreen.instance = Screen<FullScreen>(c => c.gameObject.AddComponent<Camera>()); // on the scene's camera
            return u;
        }

        static GameObject Obj() => new GameObject();
        static InputField Field(string text) { var f = new GameObject().AddComponent<InputField>(); f.text = text; return f; }

        [Fact]
        public void OrderFormSendsTheTypedFieldsAndRecordsSuccess()
        {
            using var w = new World();
            var u = SignIn(w);
            var page = new GameObject(); page.SetActive(false);
            MHBLNormalNew.MHBLNormalVerion2Controller.instance = page.AddComponent<MHBLNormalNew.MHBLNormalVerion2Controller>();
            var form = new GameObject(); form.SetActive(false);
            var c = form.AddComponent<MHBLNormalNew.MHBLFormRegisterController>();
            foreach (var f in new[] { "_errorName", "_errorPhone", "_errorAdress", "_focusName", "_focusPhone", "_focusAdress", "_panelAddress", "_guiding" })
                World.Set(c, f, Obj());
            World.Set(c, "_transBody", new GameObject().AddComponent<RectTransform>());
            World.Set(c, "_rectBgFormRegister", new GameObject().AddComponent<RectTransform>());
            World.Set(c, "_ipfName", Field(""));
            World.Set(c, "_ipfPhone", Field(""));
            World.Set(c, "_ipfAddress", Field(""));
            form.SetActive(true);
            World.Frames(2);
            int before = World.Server.State.Orders.Count;

            ((InputField)World.Get(c, "_ipfName")).text = "Nguyen Van A";
            ((InputField)World.Get(c, "_ipfPhone")).text = "0987654321";
            ((InputField)World.Get(c, "_ipfAddress")).text = "12 Hang Bac";
            c.OnRegister();
            World.RunUntil(() => PlayerPrefs.GetString(DataInfo.REGISTER_FORM_V1_SUCCESS, DataInfo.NO) == DataInfo.YES, what: "the order");

            var order = World.Server.State.Orders.Skip(before).Single();
            Assert.Equal("Nguyen Van A", order["name"]);
            Assert.Equal("0987654321", order["phone"]);
            Assert.Equal("12 Hang Bac", order["address"]);
            Assert.Equal(u.Id.ToString(), order["userid"]);
            Assert.Equal("0987654321", PlayerPrefs.GetString(DataInfo.PHONE_MHBL));
            Assert.Equal(0, World.Server.State.UserById(u.Id).VipDays);
        }

        [Fact]
        public void BirthYearOutsideTheRangeIsRefusedAndNothingIsOrdered()
        {
            using var w = new World();
            SignIn(w);
            MHBLClass.NORMAL_MHBL2_FORM3_WARNING_AGE = "18-100";
            MHBLClass.NORMAL_MHBL2_FORM3_VERIFY_AGE = "21-50";
            var go = new GameObject(); go.SetActive(false);
            var c = go.AddComponent<MHBLNormalNew.MHBLForm3Controller>();
            var error = Obj(); var confirm = Obj();
            World.Set(c, "ParentAge", Obj()); World.Set(c, "AgeConfirm", confirm); World.Set(c, "PopupSuccess", Obj());
            World.Set(c, "BlockInput", Obj()); World.Set(c, "BtnBack", Obj()); World.Set(c, "Error", error);
            World.Set(c, "textAges", Enumerable.Range(0, 4).Select(_ => new GameObject().AddComponent<Text>()).ToList());
            World.Set(c, "textAgesConfirm", Enumerable.Range(0, 4).Select(_ => new GameObject().AddComponent<Text>()).ToList());
            go.SetActive(true);
            int before = World.Server.State.Orders.Count;

            foreach (var d in (DateTime.Now.Year - 5).ToString()) c.ChooseNumber(d - '0');
            World.RunUntil(() => error.activeSelf, what: "the warning");

            Assert.False(confirm.activeSelf);
            Assert.Equal(0, (int)World.Get(c, "numInput"));
            Assert.Equal(before, World.Server.State.Orders.Count);
        }

        // The benefit (referral) popup: VIP with the class package active at least DAY_START_REFERRAL_BENEFIT days,
        // held back for 7 days after a registration, and once per source.
        [Fact]
        public void BenefitPopupShowsOnlyWhenItsRulesAllow()
        {
            using var w = new World();
            SignIn(w, vipDays: 300);
            var p = new PackageProduct { product = "BABI_CLASS", daysTimeAfterActive = 14 };
            DataManager.Instance.jalnenixConfigAPI.packageProducts.Add(p);
            BenefitClass.DAY_START_REFERRAL_BENEFIT = 15;
            BenefitClass.isShowBenefitOnHomeEnglish = true;
            BenefitClass.source = BenefitClass.BENEFIT_SOUCRE.None;

            Assert.False(BenefitClass.isON_English());
            p.daysTimeAfterActive = 15;
            Assert.True(BenefitClass.isON_English());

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

        // A VIP user is not treated as registered-but-unpaid, so nothing blocks or re-offers; a free user who
        // registered has the offer button blocked.
        [Fact]
        public void RegisteredFreeUserIsBlockedButVipIsNot()
        {
            using var w = new World();
            SignIn(w, vipDays: 30);
            PlayerPrefs.SetString(DataInfo.KEY_SAVE_DATE_NORMAL_MHBL_VERIFY, DateTime.Now.ToString());
            var vipButton = w.Add<Button>(); vipButton.gameObject.AddComponent<BlockInput>();
            World.Frames(2);
            Assert.True(vipButton.interactable);
            Assert.False(NonVipInstall.IsRegisteredMHBL());

            DataManager.Instance.jalnenixKeyProfile.vipDayClass = 0;
            var freeButton = w.Add<Button>(); freeButton.gameObject.AddComponent<BlockInput>();
            World.Frames(2);
            Assert.False(freeButton.interactable);
        }
        // Quit counter: each confirmed exit from the keep-user panel counts (and leaves the scene); after two
        // the offer popup opens with its join buttons hidden.
        [Fact]
        public void TwoQuitsFromTheOfferHideItsJoinButtons()
        {
            using var w = new World();
            SignIn(w);
            APIRequest.instance.profileUser = new ProfileUser();
            List<GameObject> OpenOffer()
            {
                var buttons = new List<GameObject> { Obj(), Obj() };
                var offer = new GameObject(); offer.SetActive(false);
                var c = offer.AddComponent<SpecialPackageController>();
                World.Set(c, "btnJoinMHBL", buttons); World.Set(c, "points", new List<Image>());
                World.Set(c, "btnNext", Obj()); World.Set(c, "btnPreview", Obj());
                World.Set(c, "horizontalScroll", Obj().AddComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>());
                offer.SetActive(true);
                World.Frames(2);
                return buttons;
            }
            void Quit(int count)
            {
                w.Add<WaitingCycle>().load = Obj(); // the scene's spinner (CircleLoading)
                var keep = w.Add<KeepUserPackageSpecial>();
                World.Set(keep, "Canvas2", Obj());
                keep.OnExit();
                World.RunUntil(() => PlayerPrefs.GetInt(SpecialPackage.KEY_NUM_TOTAL_QUIT_PACKAGE_MHBL, 0) == count, what: "the quit");
                World.Frames(3); // the home scene loads
            }

            Quit(1);
            Assert.True(OpenOffer().All(b => b.activeSelf));
            Quit(2);
            Assert.True(OpenOffer().All(b => !b.activeSelf));
        }

        // The sales page: the boot asks the server for the page's bundle list; the stand-in refuses it, so the page
        // opened afterwards builds from its built-in copy and drops its loading view.
        [Fact]
        public void SalesPageOpensFromItsBackupWhenTheBundleIsRefused()
        {
            using var w = new World();
            SignIn(w);
            DataManager.Instance.ixtaNixConfig = new IxtaNixConfig();
            IxtaNix.JalnenixMHBLClass.bundleMHBL = null;
            IxtaNix.JalnenixMHBLClass.CYROTO_USING_BUNDLE_MHBL_NORMAL = true; // the config's default: the page uses a bundle
            DataManager.Instance.gameObject.AddComponent<IxtaNix.IxtaNixDownloadMHBLForce>().InitData();
            World.RunUntil(() => DataManager.Instance.ixtaNixConfig.stateDownloadMHBL != IxtaNix.STATE_DOWNLOAD_BUNDLE_MHBL.NONE, what: "the bundle list");

            var backup = Obj(); backup.name = "MHBLBackup";
            var page = Screen<IxtaNix.IxtaNixMHBLTotal>(c => World.Set(c, "_mhblBackup", backup));
            var parent = (Transform)World.Get(page, "_transParent");
            World.RunUntil(() => parent.childCount == 1 && !((GameObject)World.Get(page, "_loading")).activeSelf, what: "the page");
            Assert.StartsWith("MHBLBackup", parent.GetChild(0).name);
        }

        // The story order form: a phone of the wrong length is refused before any request; a good one is ordered
        // with the typed fields, the app keeps the success flag and the user stays unpaid.
        [Fact]
        public void StoryOrderRefusesABadPhoneThenReachesTheServerUnpaid()
        {
            using var w = new World();
            var u = SignIn(w);
            var vip = Screen<RegisterVipStoryManager>();
            var panel = Obj(); panel.SetActive(false); World.Set(vip, "PanelPopupSuccess", panel);
            var form = Screen<RegisterPopupStoryManager>();
            World.Frames(2);
            int before = World.Server.State.Orders.Count;

            form.mInputName.text = "Tran Thi B";
            form.mInputPhone.text = "09123";
            form.OnRegister();
            World.Frames(10);
            Assert.True(form.errorPhone.activeSelf);
            Assert.Equal(before, World.Server.State.Orders.Count);

            form.mInputPhone.text = "0912345679";
            form.OnRegister();
            World.RunUntil(() => panel.activeSelf, what: "the story order");
            var order = World.Server.State.Orders.Skip(before).Single();
            Assert.EndsWith("orderPackageStory", order.Route);
            Assert.Equal("Tran Thi B", order["name"]);
            Assert.Equal("0912345679", order["phone"]);
            Assert.Equal(DataInfo.YES, PlayerPrefs.GetString(DataInfo.REGISTER_STORY_SUCCESS));
            Assert.Equal(0, World.Server.State.UserById(u.Id).VipDays);
        }

        // The special (VAS) offer page and its form, as the scene holds them.
        static (PackageMHBLController page, RegisterPopupPackage form) OfferPage<TForm>(World w) where TForm : RegisterPopupPackage
        {
            var form = Screen<TForm>(open: false);
            var page = Screen<PackageMHBLController>(c => World.Set(c, "registerPopupPackage", form));
            World.Set(form, "packageMHBLController", page);
            form.gameObject.SetActive(true);
            World.Frames(2);
            return (page, form);
        }

        [Fact]
        public void SpecialPackageOrderReachesTheServerUnpaid()
        {
            using var w = new World();
            var u = SignIn(w);
            var (page, form) = OfferPage<RegisterPopupPackage>(w);
            var success = (GameObject)World.Get(page, "PanelPopupSuccess"); success.SetActive(false);
            int before = World.Server.State.Orders.Count;

            form.mInputName.text = "Le Van C";
            form.mInputPhone.text = "0933333333";
            form.OnRegister();
            World.RunUntil(() => success.activeSelf, what: "the VAS order");
            var order = World.Server.State.Orders.Skip(before).Single();
            Assert.EndsWith("saveOrderLiveClassOrPackage", order.Route);
            Assert.Equal(("Le Van C", "0933333333", u.Id.ToString(), "package"), (order["fullName"], order["phone"], order["accountid"], order["order"]));
            Assert.Equal(DataInfo.YES, PlayerPrefs.GetString(SpecialPackage.KEY_REGISTER_PACKAGE_MHBL_ONE_TIMES));
            Assert.Equal(0, World.Server.State.UserById(u.Id).VipDays);
        }

        // Level 2: a parent who passed the gate orders as verified ("PH") with the signed-in user's token.
        [Fact]
        public void Level2PackageOrderReachesTheServerUnpaid()
        {
            using var w = new World();
            var u = SignIn(w);
            SpecialPackageLevel2.IsCompleteParentGate = true;
            var (page, form) = OfferPage<RegisterPopupPackageLevel2View>(w);
            var success = (GameObject)World.Get(page, "PanelPopupSuccess"); success.SetActive(false);
            int before = World.Server.State.Orders.Count;

            form.mInputName.text = "Pham D";
            form.mInputPhone.text = "0944444444";
            form.OnRegister();
            World.RunUntil(() => success.activeSelf, what: "the level-2 order");
            SpecialPackageLevel2.IsCompleteParentGate = false;
            var order = World.Server.State.Orders.Skip(before).Single();
            Assert.EndsWith("orderPackageAppLevel2", order.Route);
            Assert.Equal(("Pham D", "0944444444", "PH", u.Id.ToString()), (order["name"], order["phone"], order["typeuser"], order["userid"]));
            Assert.Equal(0, World.Server.State.UserById(u.Id).VipDays);
        }

        // Leaving the offer: the first tap shows the keep-user panel and stays; the second leaves and counts a quit.
        // A parent who already registered leaves on the first tap.
        [Fact]
        public void LeavingTheOfferFirstShowsTheKeepUserPanel()
        {
            using var w = new World();
            SignIn(w);
            var (page, _) = OfferPage<RegisterPopupPackage>(w);
            page.gameObject.AddComponent<WaitingCycle>().load = Obj();
            var keep = (GameObject)World.Get(page, "PanelKeepUser"); keep.SetActive(false);

            page.OnExit();
            Assert.True(keep.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt(SpecialPackage.KEY_NUM_TOTAL_QUIT_PACKAGE_MHBL, 0));
            page.OnExit();
            Assert.Equal(1, PlayerPrefs.GetInt(SpecialPackage.KEY_NUM_TOTAL_QUIT_PACKAGE_MHBL, 0));

            World.Frames(60);
            (page, _) = OfferPage<RegisterPopupPackage>(w);
            page.gameObject.AddComponent<WaitingCycle>().load = Obj();
            keep = (GameObject)World.Get(page, "PanelKeepUser"); keep.SetActive(false);
            PlayerPrefs.SetString(SpecialPackage.KEY_REGISTER_PACKAGE_MHBL_ONE_TIMES, DataInfo.YES);
            page.OnExit();
            Assert.False(keep.activeSelf);
            Assert.Equal(2, PlayerPrefs.GetInt(SpecialPackage.KEY_NUM_TOTAL_QUIT_PACKAGE_MHBL, 0));
        }

        // Marketing art: the splash fetches the popup list; an offer popup of its type downloads its art into today's
        // folder (an older day's folder is dropped) and shows it; opened again the same day, offline, it shows the cache.
        [Fact]
        public void OfferPopupArtIsCachedForTheDay()
        {
            using var w = new World();
            SignIn(w);
            DataManager.Instance.ixtaNixConfig = new IxtaNixConfig { isUsingMKTPopupAuto = true, sourceMHBL = IxtaNix.SOURCE_MHBL.Home_Popup_Limit };
            lock (World.Server.State.Lock)
                World.Server.State.MarketingPopups.Add(new Dictionary<string, string> { ["type"] = "Home_Popup_Limit", ["url_background"] = "http://static.kidsclass.example/img/lesson.png" });
            try
            {
                APIRequest.instance.TaskGetPopupMKTCyroTo().Forget();
                World.RunUntil(() => APIRequest.instance.popupMKTListClass != null, what: "the popup list");
            }
            finally { lock (World.Server.State.Lock) World.Server.State.MarketingPopups.Clear(); }
            var root = Application.persistentDataPath + "/MKTPopup/Home_Popup_Limit";
            System.IO.Directory.CreateDirectory(root + "/2000_1_1");
            var today = $"{root}/{DateTime.Now.Year}_{DateTime.Now.Month}_{DateTime.Now.Day}/background.png";

            for (int open = 0; open < 2; open++)
            {
                if (open == 1) UnityEngine.Networking.UnityWebRequest.ServerOverride = null;
                var popup = Screen<IxtaNix.PanelOpenVip>();
                World.RunUntil(() => popup.imgBackground.sprite != null && !popup.loading.activeSelf, what: "the popup's art");
                Assert.True(System.IO.File.Exists(today));
                Assert.False(System.IO.Directory.Exists(root + "/2000_1_1"));
                UnityEngine.Object.Destroy(popup.gameObject);
            }
        }

        // The shop: its offers come from the server, each card shows its texts and caches its art under the edit day;
        // a card leads to the sales page with the offer as the source.
        [Fact]
        public void ShopListsTheServersOffersAndACardLeadsToTheSalesPage()
        {
            using var w = new World();
            SignIn(w);
            DataManager.Instance.ixtaNixConfig = new IxtaNixConfig();
            APIRequest.instance.shopIxtaNix = null;
            w.Add<WaitingCycle>().load = Obj();
            w.Add<IxtaNix.EventDispatcher>(); // the scene's event hub
            var prefab = new GameObject("ShopItem").AddComponent<IxtaNix.ShopItem>();
            World.Set(prefab, "_imageItem", World.Child<Image>(prefab));
            foreach (var f in new[] { "_txtTime", "_txtSale", "_txtDescription" }) World.Set(prefab, f, World.Child<TMPro.TextMeshProUGUI>(prefab));
            var shop = Screen<IxtaNix.ShopController>(c => World.Set(c, "_shopItemPrefab", prefab.gameObject));
            var list = (Transform)World.Get(shop, "_transParent");
            var art = $"{Application.persistentDataPath}/ItemShop/{DateTime.Today.Year}-{DateTime.Today.Month}-{DateTime.Today.Day}/1.png";
            World.RunUntil(() => list.GetComponentInChildren<IxtaNix.ShopItem>() != null && System.IO.File.Exists(art), what: "the shop");

            var card = list.GetComponentInChildren<IxtaNix.ShopItem>();
            Assert.Equal("12 MONTHS", ((TMPro.TMP_Text)World.Get(card, "_txtTime")).text);
            Assert.False(((GameObject)World.Get(shop, "_loading")).activeSelf);
            card.OnClickShop();
            World.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == IxtaNix.DEFINE.SCENE_MHBL, what: "the sales page");
            Assert.Equal(IxtaNix.SOURCE_MHBL.Shop_1year, DataManager.Instance.ixtaNixConfig.sourceMHBL);
        }

        // The free-user gate: the free user's Math report popup opens the scene's birth-year gate; a full year leads to the
        // free-user Math offer with the gate's step (a parent's age inside the config's range 6, outside it 5), and the
        // offer's order sends that step to the Math order address.
        [Fact]
        public void FreeUserGateLeadsToTheMathOfferWhoseOrderCarriesTheStep()
        {
            using var w = new World();
            var u = SignIn(w);
            DataManager.Instance.jalnenixMathConfig ??= new JalnenixMathConfig();
            DataManager.Instance.jalnenixConfigAPI.rangeVerifyAgeFreeUserMathNew = "20-45";
            void Gate(int age)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(Define.SCENE_MATH_1);
                World.RunUntil(() => Define.getNameScene() == Define.SCENE_MATH_1, what: "the Math scene");
                var spinner = w.Add<WaitingCycle>(); spinner.load = spinner.gameObject; // the CircleLoading prefab
                w.Add<MATH_JALNENIX.EventDispatcher>();
                var assets = Obj(); assets.SetActive(false);
                var gate = World.Child<FreeUserMathGate>(assets.transform);
                gate.ipfYear = World.Child<InputField>(gate);
                gate.listTextYear = Enumerable.Range(0, 4).Select(_ => World.Child<TMPro.TextMeshProUGUI>(gate)).ToList();
                // The Math scene's manager holds the gate prefab and the popup canvas (its map setup is left out).
                var math = MathManager.instance = Screen<MathManager>(c => { c.canvasPopup = Obj().transform; World.Set(c, "freeUserGateMHBL", gate.gameObject); }, open: false);
                Screen<ReportPopupForFreeUserMath>().OnMoveMHBL();
                World.RunUntil(() => math.canvasPopup.GetComponentInChildren<FreeUserMathGate>() != null, what: "the gate");
                Assert.Equal(MATH_JALNENIX.SOURCE_TO_MATH_MHBL.reportMathFree, DataManager.Instance.jalnenixMathConfig.sourceToMathMHBL);
                World.Frames(2);
                w.Add<WaitingCycle>().load = Obj(); // the spinner Resources spawns after the first one is used up
                var opened = math.canvasPopup.GetComponentInChildren<FreeUserMathGate>();
                foreach (var d in (DateTime.Now.Year - age).ToString()) opened.ChooseNumber(d - '0');
                World.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Define.SCENE_MATH_MHBL_FREE_USER, what: "the offer scene");
            }

            Gate(50);
            Assert.Equal(FreeUserMathController.MATH_FREE_USER_STEP_INPUT.NAME, RemindLessonsForFreeUser.verifyStep);
            Gate(30);
            Assert.Equal(FreeUserMathController.MATH_FREE_USER_STEP_INPUT.MONTH, RemindLessonsForFreeUser.verifyStep);

            var vip = Screen<RegisterVipMathManager>();
            var success = (GameObject)World.Get(vip, "PanelPopupSuccess"); success.SetActive(false);
            var form = Screen<RegisterFreeUserMathNewPopup>(c => c.registerVipManager = vip);
            World.Frames(2);
            int before = World.Server.State.Orders.Count;
            form.mInputName.text = "Vu E"; form.mInputPhone.text = "0955555555"; form.mInputAddress.text = "3 Ly Thai To";
            form.OnRegister();
            World.RunUntil(() => success.activeSelf, what: "the Math order");
            var order = World.Server.State.Orders.Skip(before).Single();
            Assert.EndsWith(LocalPathUtils.API_BUY_PACKAGE_MATH.Substring(LocalPathUtils.API_BUY_PACKAGE_MATH.LastIndexOf('/') + 1), order.Route);
            Assert.Equal(("Vu E", "0955555555", "3 Ly Thai To", "6", u.Id.ToString()), (order["name"], order["phone"], order["address"], order["step"], order["userid"]));
            Assert.Equal(DataInfo.YES, PlayerPrefs.GetString(DataInfo.REGISTER_MATH_SUCCESS_1_THREAD));
            Assert.Equal(0, RemindLessonsForFreeUser.verifyStep);
            Assert.Equal(0, World.Server.State.UserById(u.Id).VipDays);
        }

        // The holiday popup after a finished part: at most once a day under its day key ("ddMMyyyy"), again the next day.
        [Fact]
        public void HolidayPopupShowsOnceADay()
        {
            using var w = new World();
            SignIn(w);
            DataManager.Instance.ixtaNixConfig = new IxtaNixConfig();
            APIRequest.instance.dataConfig.data.configs.Add(new NodeConfig { key = TetDorritecConfigKey.consDorritecIsOnEventTet2025, value = TetDorritecConfigKey.GetConfig() });
            APIRequest.instance.profileUser = new ProfileUser { event_stickers_tet_babi_class_2025 = new TetEvent2024 { numberEventDay = 2, totalEventSticker = 1, dataEvent = new List<int>() } };
            w.Add<IxtaNix.EventDispatcher>();
            var assets = Obj(); assets.SetActive(false);
            var prefab = World.Child<TetEventPopupMenu>(assets.transform);
            foreach (var f in new[] { "_objNewDay", "_objLearnPart" }) World.Set(prefab, f, World.Child<RectTransform>(prefab).gameObject);
            var home = Screen<IxtaNix.HomeUIManager>(c => World.Set(c, "_holidayEventPopup", prefab.gameObject));
            var popups = (Transform)World.Get(home, "_canvasPopup");
            World.Frames(2);
            IxtaNix.EventDispatcher.Instance.PostEvent(IxtaNix.EventID.HOME_LOADING_PROFILE_SUCCESS, true);
            int Shown() { IxtaNix.EventDispatcher.Instance.PostEvent(IxtaNix.EventID.HOME_SHOW_COMPLETED_PART_HOLIDAY); World.Frames(2); return popups.GetComponentsInChildren<TetEventPopupMenu>().Length; }

            Assert.Equal(1, Shown());
            var shown = popups.GetComponentInChildren<TetEventPopupMenu>();
            Assert.True(((GameObject)World.Get(shown, "_objLearnPart")).activeSelf);
            shown.OnClose();
            Assert.Equal(0, Shown());
            PlayerPrefs.SetString(Tet2024EventManager.KEY_COMPLETED_A_PART, DateTime.Today.AddDays(-1).ToString("ddMMyyyy"));
            Assert.Equal(1, Shown());
        }
    }
}
