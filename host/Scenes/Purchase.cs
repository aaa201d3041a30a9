using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The sales files: the sales pages and order forms, the shop, banners and marketing popups.</summary>
    public static partial class SceneBuilder
    {
        static void PurchaseFiles()
        {
            // The English sales page: the scene builds the page from the downloaded bundle or, failing that, from
            // its built-in copy (_mhblBackup), which holds the page's controller, its order forms and keep-user popup.
            Scene("MHBLIxtaNix", canvas => Add<IxtaNix.IxtaNixMHBLTotal>(canvas, "MHBL"));
            Hold<IxtaNix.IxtaNixMHBLTotal>(c => Set(c, "_mhblBackup", Prefab<IxtaNix.IxtaNixMHBLController>("MHBLBackup").gameObject));
            Hold<IxtaNix.IxtaNixMHBLController>(c =>
            {
                Set(c, "formRegister", Add<IxtaNix.IxtaNixFormRegister>(c.transform, "formRegister"));
                Set(c, "panelKeepUser", Add<IxtaNix.IxtaNixKeepUser>(c.transform, "panelKeepUser", false).gameObject);
                Set(c, "panelForm2", Add<IxtaNix.IxtaNixForm2Controller>(c.transform, "panelForm2", false).gameObject);
            });
            Hold<IxtaNix.IxtaNixFormRegister>(c => Errors(c, "_errorName", "_errorPhone", "_errorAdress"));
            Hold<IxtaNix.IxtaNixForm2Controller>(c => { Set(c, "textAges", Digits(c)); Set(c, "boderTextAges", Enumerable.Range(0, 4).Select(i => Object("Border" + i, c.transform)).ToList()); });

            Scene("ShopIxtaNix", canvas =>
            {
                Add<IxtaNix.ShopController>(canvas);
                Add<IxtaNix.MenuBottomController>(canvas, "MenuBottom");
            });
            Hold<IxtaNix.ShopController>(c =>
            {
                Set(c, "_shopItemPrefab", Prefab<IxtaNix.ShopItem>().gameObject);
                Set(c, "_shopBannerPrefab", Banner(IxtaNix.BANNER_TYPE.SHOP, Prefab<IxtaNix.BannerSwipeController>("ShopBanner")).gameObject);
            });

            // The banners: a carousel builds one page (an image button) per banner the server lists.
            Hold<IxtaNix.BannerSwipeController>(c => Set(c, "pagePrefab", Prefab("BannerPage", typeof(Image), typeof(Button))));
            Hold<IxtaNix.HomeUIManager>(c => Set(c, "_bannerSwipe", Banner(IxtaNix.BANNER_TYPE.SMALL, Add<IxtaNix.BannerSwipeController>(c.transform, "BannerSwipe"))));

            // The older sales scenes: each page holds its body form, and on its second canvas the popup form, the
            // keep-user panel and the success panel, hidden until the page opens them.
            Scene("MathMhbl", canvas => Add<RegisterVipMathManager>(canvas, "MathMHBL"));
            Scene("MathMhblFreeUser", canvas => Add<RegisterFreeUserMathNewManager>(canvas, "MathMHBL"));
            Hold<RegisterVipMathManager>(c =>
            {
                var popups = Canvas2(c, "canvas2");
                Set(c, "registerPopupMathBody", c is RegisterFreeUserMathNewManager ? Add<RegisterFreeUserMathNewPopup>(c.transform, "Body") : Add<RegisterPopupMath>(c.transform, "Body"));
                Set(c, "PanelKeepUser", Set(Add<KeepUserMathManager>(popups, "PanelKeepUser", false), "Canvas2", popups.gameObject).gameObject);
                Set(c, "PanelPopupSuccess", Add<RegisterVipMathSuccess>(popups, "PanelPopupSuccess", false).gameObject);
            });
            Hold<RegisterPopupMath>(c => Errors(c, "errorName", "errorPhone", "errorAddress"));

            // The Math screen's ways to the offers: its parent gate (three digits, a keypad of buttons named by their key,
            // child 0 the panel it scales), the special-offer button (hidden until the screen shows it) and popup with its two join buttons,
            // and the referral benefit popup, which knows it is the Math screen's.
            Hold<MathUIManager>(c =>
            {
                Set(c, "btnVAS", Hidden("BtnVAS", c.transform, typeof(Image), typeof(Button)));
                Set(c, "PanelParentGate", Prefab<ParentGateMath>("PanelParentGate").gameObject);
                Set(c, "PanelSpecialPackage", Prefab<SpecialPackageController>("PanelSpecialPackage").gameObject);
                Set(c, "PanelBenefit", Prefab<BenefitPopupController>("PanelBenefit").gameObject);
            });
            Hold<BenefitPopupController>(c => c.source = Benefit.BenefitClass.BENEFIT_SOURCE_SCENE.HOME_MATH);
            Hold<ParentGateMath>(c =>
            {
                Object("Body", c.transform);
                c.NUM = Slots<Text>(c.transform, 3, "Num");
                c.Input = Object("Input", c.transform);
                foreach (var key in Enumerable.Range(0, 10).Select(i => i.ToString()).Append("Delete").Append("OK")) Object(key, c.Input.transform, typeof(Image), typeof(Button));
            });
            Hold<SpecialPackageController>(c => Set(c, "btnJoinMHBL", Enumerable.Range(0, 2).Select(i => Object("BtnJoin" + i, c.transform)).ToList()));

            Scene("StoryMhbl", canvas => Add<RegisterVipStoryManager>(canvas, "StoryMHBL"));
            Hold<RegisterVipStoryManager>(c =>
            {
                var popups = Canvas2(c, "canvas2");
                Add<RegisterPopupStoryManager>(c.transform, "Body");
                var popup = Add<RegisterPopupStoryManager>(popups, "PanelRegisterPopup", false);
                popup.isPopup = true;
                Set(c, "PanelRegisterPopup", popup.gameObject);
                Set(c, "PanelKeepUser", Set(Add<KeepUserStoryManager>(popups, "PanelKeepUser", false), "Canvas2", popups.gameObject).gameObject);
                Set(c, "PanelPopupSuccess", Add<RegisterVipStorySuccess>(popups, "PanelPopupSuccess", false).gameObject);
            });
            Hold<RegisterPopupStoryManager>(c => Errors(c, "errorName", "errorPhone", "errorAddress"));

            // The special offer (VAS) and the level-2 offer share the page; the level-2 scene's forms ask the role.
            Scene("PackageMhbl", canvas => Add<PackageMHBLController>(canvas, "PackageMHBL"));
            Scene("PackageLevel2Mhbl", canvas => Add<PackageMHBLController>(canvas, "PackageMHBL"));
            Hold<PackageMHBLController>(c =>
            {
                var popups = Canvas2(c, "canvas2");
                RegisterPopupPackage Form(Transform parent, string name, bool active) => c.gameObject.scene.name == "PackageLevel2Mhbl"
                    ? Add<RegisterPopupPackageLevel2View>(parent, name, active) : Add<RegisterPopupPackage>(parent, name, active);
                Set(c, "registerPopupPackage", Form(c.transform, "Body", true));
                var popup = Form(popups, "PanelRegisterPopup", false);
                popup.isPopup = true;
                Set(c, "PanelRegisterPopup", popup.gameObject);
                Set(c, "PanelKeepUser", Set(Add<KeepUserPackageSpecial>(popups, "PanelKeepUser", false), "Canvas2", popups.gameObject).gameObject);
                Set(c, "PanelPopupSuccess", Hidden("PanelPopupSuccess", popups));
            });
            Hold<RegisterPopupPackage>(c => Errors(c, "errorName", "errorPhone"));
            Hold<RegisterPopupPackageLevel2View>(c => Errors(c, "errorInputLength"));

            // The English page, version 2/3 and the pro page: like MHBLIxtaNix, the scene loads the page from its bundle
            // or its built-in copy.
            Scene("MHBLNormalVer2", canvas => Add<MHBLNormalNew.MHBLNormalVer2Controller>(canvas, "MHBLNormalVer2"));
            Hold<MHBLNormalNew.MHBLNormalVer2Controller>(c =>
            {
                Set(c, "_mhblBackup", Prefab<MHBLNormalNew.MHBLNormalVerion2Controller>("MHBLBackup").gameObject);
                Set(c, "_popupUnLockNew", Hidden("PopupUnLockNew", c.transform));
            });
            Hold<MHBLNormalNew.MHBLNormalVerion2Controller>(c =>
            {
                Set(c, "formRegister", Add<MHBLNormalNew.MHBLFormRegisterController>(c.transform, "formRegister"));
                Set(c, "panelKeepUser", Add<MHBLNormalNew.MHBLKeepUser>(c.transform, "panelKeepUser", false).gameObject);
                Set(c, "panelSuccess", Add<MHBLNormalNew.MHBLForm3Controller>(c.transform, "panelSuccess", false).gameObject);
            });
            Hold<MHBLNormalNew.MHBLFormRegisterController>(c => Errors(c, "_errorName", "_errorPhone", "_errorAdress"));
            Hold<MHBLNormalNew.MHBLForm3Controller>(c =>
            {
                Set(c, "textAges", Digits(c)); Set(c, "textAgesConfirm", Digits(c));
                Set(c, "PopupSuccess", Add<MHBLNormalNew.MHBLSuccessController>(c.transform, "PopupSuccess", false).gameObject);
            });

            Scene("MHBLJalnenixPro", canvas => Add<ZalleBex.MHBLJalnenixProController>(canvas, "MHBLJalnenixPro"));
            Hold<ZalleBex.MHBLJalnenixProController>(c => Set(c, "_mhblBackup", Prefab<ZalleBex.MHBLBabilProController>("MHBLBackup").gameObject));
            Hold<ZalleBex.MHBLBabilProController>(c =>
            {
                Set(c, "formRegister", Add<ZalleBex.MHBLJalnenixProFormRegisterController>(c.transform, "formRegister"));
                Set(c, "panelKeepUser", Add<ZalleBex.MHBLJalnenixProKeepUserController>(c.transform, "panelKeepUser", false).gameObject);
                Set(c, "panelForm2", Add<ZalleBex.MHBLJalnenixProForm2Controller>(c.transform, "panelForm2", false).gameObject);
                Set(c, "panelForm3", Add<ZalleBex.MHBLJalnenixProForm3Controller>(c.transform, "panelForm3", false).gameObject);
            });
            Hold<ZalleBex.MHBLJalnenixProFormRegisterController>(c => Errors(c, "_errorName", "_errorPhone", "_errorAdress"));
            Hold<ZalleBex.MHBLJalnenixProForm3Controller>(c => { Set(c, "textAges", Digits(c)); Set(c, "textAgesConfirm", Digits(c)); });

            // The referral benefit page: its form (two error labels: name, phone), keep-user and success popups.
            Scene("MHBLBenefit", canvas => Add<BenefitRegisterPanelCtrl>(canvas, "Benefit"));
            Hold<BenefitRegisterPanelCtrl>(c =>
            {
                Add<Benefit.BenefitRegisterPopupCtrl>(c.transform, "Form").isFromBackground = true;
                c.mKeepUserPopup = Add<Benefit.BenefitKeepUserPopupCtrl>(c.transform, "KeepUser", false).gameObject;
                c.mSucessPopup = Add<Benefit.BenefitRegisterSuccessCtrl>(c.transform, "Success", false).gameObject;
            });
            Hold<Benefit.BenefitRegisterPopupCtrl>(c =>
            {
                c.mErrorText = Object("Errors", c.transform);
                Hidden("ErrorName", c.mErrorText.transform); Hidden("ErrorPhone", c.mErrorText.transform);
            });

            // Member-get-member: the invite page.
            Scene("MGM", canvas => Add<MGMBannerManager>(canvas, "MGM"));
        }

        static IxtaNix.BannerSwipeController Banner(IxtaNix.BANNER_TYPE type, IxtaNix.BannerSwipeController c)
        {
            c.typeBanner = type;
            return c;
        }

        /// <summary>A form's error labels (its fields of those names), hidden until the form shows one.</summary>
        static void Errors(Component form, params string[] fields)
        {
            foreach (var f in fields) Set(form, f, Hidden(f, form.transform));
        }

        /// <summary>A birth-year entry's four digit slots.</summary>
        static System.Collections.Generic.List<Text> Digits(Component c) =>
            Enumerable.Range(0, 4).Select(i => Object("Digit" + i, c.transform, typeof(Text)).GetComponent<Text>()).ToList();

        /// <summary>The page's second canvas (popups, spinner), set in its field.</summary>
        static Transform Canvas2(Component page, string field)
        {
            var go = Object("Canvas2", page.transform);
            Set(page, field, go);
            return go.transform;
        }
    }
}
