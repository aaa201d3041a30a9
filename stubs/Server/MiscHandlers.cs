// Stand-in for the app's own server: orders (recorded, never paid), tracking/log records, and the marketing/shop/category lists.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    public sealed partial class AppServer
    {
        /// <summary>The banner list's edit date (the app names its cache folder after it).</summary>
        const string Edited = "2024-01-01 00:00:00";

        void RegisterMisc()
        {
            // Orders are leads: recorded in State.Orders and answered with success. Nothing is ever marked paid;
            // days_vip is whatever State holds (only a test's SetVipDays changes it).
            Func<Req, object> order = r =>
            {
                ServerUser u;
                var token = r.P("token");
                if (!string.IsNullOrEmpty(token) || r.Bearer != null) { u = Auth(r); if (u == null) return Unauthorized(); }
                else u = State.UserById(r.I("userid", r.I("accountid", r.I("profileid", r.I("profile_id")))));
                if (u == null) return Fail("Sign-in required");
                var rec = Record(State.Orders, r, "order");
                rec.Fields["userid"] = u.Id.ToString();
                var o = UserInfoJson(u, string.IsNullOrEmpty(token) ? null : token, "Order received");
                o["days_vip"] = u.VipDays;
                return o;
            };
            foreach (var route in new[] {
                "orderPackage", "orderCyroTo", "orderCyroToFlashSale", "orderPackageTypeUser", "orderPackageMathInClass", "orderPackageMath", "orderPackageStory",
                "orderPackageStep2", "orderCyroToStep2", "orderCyroToStep2FlashSale", "orderPackageStep2MathInClass", "orderPackageStep2Math", "orderPackageStep2Parent",
                "orderPackageFlashSale", "orderPackageStep2FlashSale", "orderPackageFlashSalePackage", "orderPackageStep2FlashSalePackage", "orderRenreTec",
                "saveOrderLiveClassOrPackage", "orderPackageAppLevel2", "orderCommonCampage", "orderPackageNonePhone", "orderPackageStep2NonePhone" })
                Map(route, order);

            Func<Req, object> log = r => { Record(State.Logs, r, "log"); return Ok(); };
            foreach (var route in new[] {
                "saveTracking", "saveLogReport", "saveNotifySchedule", "deleteNotifySchedule", "saveNotifyScheduleTracking", "saveUserFlow",
                "saveStickerEventTet2024", "saveStickerEventTetCyroTo2025", "updateFlowMathBusiness", "upmp3", "upmp3test" })
                Map(route, log);

            // One banner of each size, its art on the static host (the app puts the host before the path).
            var art = new[] { new { index = "1", url = "/img/lesson.png" } };
            Func<Req, object> banner = r => Ok("Success", new { dataBanner = new { dayEditBannerSmall = Edited, bannerSmall = art, dayEditBannerBig = Edited, bannerBig = art } });
            Map("getBannerCyroTo", banner);
            Map("getBannerCyroToV3", banner);
            // The app parses the edit days as dates (its cache folders are named by them); one offer, its art on the static host.
            Func<Req, object> shop = r => Ok("Success", new { dataShop = new { dayEditBannerShop = DateTime.Today.ToString("yyyy-MM-dd"), bannerShop = new object[0], dayEditItemShop = DateTime.Today.ToString("yyyy-MM-dd"),
                itemShop = new[] { new { id = 1, package = "shop_1year", url = "/img/lesson.png", text_sale = "-40%", text_time = "12 months", text_description = "1 year" } } } });
            Map("getShopCyroToV2", shop);
            Map("getShopCyroToV3", shop);
            // The data's popups (popups.json), then those a test adds to State.
            Func<Req, object> popups = r => { lock (State.Lock) return Ok("Success", new { data = new { popupList = ReadData("popups.json").ToObject<Dictionary<string, string>[]>().Concat(State.MarketingPopups).ToArray() } }); };
            Map("popupMKT", popups);
            Map("popupMKTCyroTo", popups);
            Func<Req, object> notify = r => { lock (State.Lock) return Ok("Success", new { notifyListMKT = new { US_1 = State.Reminders.ToArray() } }); };
            Map("notifyMKTCyroTo", notify);
            Map("notifyMKT", notify);
            Map("assetTheme", r => { lock (State.Lock) return Ok("Success", new { data = new { themeName = State.ThemeName, themeUrl = State.ThemeUrl } }); });
            Map("package", r => Ok("Success", new { data = new object[0], campain = new object[0] }));
            Func<Req, object> noBundle = r => Fail("No bundle");
            Map("getBundleMHBL", noBundle);
            Map("getBundleMHBLCyroto", noBundle);
            Map("urlBundle", noBundle);

            Map("categoryv2/list", r => Ok("Success", new { levelId = r.I("level", 124), data = ReadData("categories.json") ?? new JArray() }));
            Func<Req, object> emptyList = r => Ok("Success", new { data = new object[0] });
            Map("category/list", emptyList);
            Map("category/detail", emptyList);
            Map("category/unit/detail", emptyList);
            Map("supermarketgame/list", r => Ok("Success", new { data = Items("marketGames") }));
        }
    }
}
