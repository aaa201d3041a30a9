using System;
using System.Collections.Generic;
using System.Linq;
using Benefit;
using Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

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
            var dm = w.Add<DataManager>();
            DataManager.Instance = dm;
            dm.jalnenixKeyProfile ??= new JalnenixKeyProfile();
            dm.jalnenixConfigAPI ??= new JalnenixConfigAPI();
            dm.jalnenixState ??= new JalnenixState();
            dm.jalnenixKeyProfile.userId = u.Id.ToString();
            dm.jalnenixKeyProfile.token = token;
            dm.jalnenixKeyProfile.profileid = u.ProfileId.ToString();
            dm.jalnenixKeyProfile.vipDayClass = vipDays;
            PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, u.Id);
            PlayerPrefs.SetString(DataInfo.KEY_TOKEN, token);
            var api = w.Add<APIRequest>();
            APIRequest.instance = api;
            api.userInfo = new UserInfo { info = new MainInfo { id = u.Id, phone = u.Phone } };
            api.dataConfig = new DataConfig { data = new NodeDataConfig { configs = new List<NodeConfig>(), current_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") } };
            UsingFirebaseAuth.instance = w.Add<UsingFirebaseAuth>();
            UsingFirebaseAnalytic.instance = w.Add<UsingFirebaseAnalytic>();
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
    }
}
