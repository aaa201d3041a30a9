/*
 * Drives APIRequest's request coroutines and tasks against the server held by World, then checks
 * what ended up in PlayerPrefs, in DataManager and in the server's recorded state. Each test gets
 * a fresh APIRequest and DataManager pair from w.Splash and makes its user with World.User. Calls
 * that need authorisation first ask the server state for a token with IssueToken. Coroutine calls
 * report through callbacks, so each test sets a sentinel (-1 or null) and steps frames with
 * RunUntil until the callback overwrites it; task calls are waited on with World.Await, which
 * hands back their result.
 */
using System;
using System.Linq;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests.Data
{
    /// <summary>
    /// The data layer's jobs, each through APIRequest as the splash and the screens call it, with
    /// DataManager beside it as the splash scene holds them, against the stand-in server.
    /// </summary>
    public class ApiJobTests
    {
        [Fact]
        public void SplashConfig_IsParsedIntoDataManagerConfigs()
        {
            using var w = new World();
            var (api, dm) = w.Splash();
            // categoryGameLogin is zeroed first, so the 3 read afterwards can only come from the
            // parsed config.
            dm.jalnenixCategoryConfig.categoryGameLogin = 0;

            Assert.True(World.Await(api.RequestConfig(), "the config request"));

            Assert.NotEmpty(api.dataConfig.data.configs);
            Assert.Equal(3, dm.jalnenixCategoryConfig.categoryGameLogin);
            Assert.Equal(2, dm.jalnenixCategoryConfig.categoryGameCompleteLesson);
            Assert.Equal(3, dm.jalnenixMathConfig.mathGameLimitContent);
        }

        [Fact]
        public void Token_ValidIsAcceptedAndStored_WrongIsRefused()
        {
            using var w = new World();
            var (api, dm) = w.Splash();
            var u = World.User("token-kid");
            // The token is issued on the server for this user, which gives ValidateToken a token
            // the server knows.
            var token = World.Server.State.IssueToken(u);

            Assert.True(World.Await(api.ValidateToken(u.Id, token), "validating the token"));
            // The -1 and empty defaults make a missing key fail the comparison rather than match
            // by chance.
            Assert.Equal(u.Id, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            Assert.Equal(u.ProfileId, PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1));
            Assert.Equal(token, PlayerPrefs.GetString(DataInfo.KEY_TOKEN, ""));
            Assert.Equal(u.Id.ToString(), dm.jalnenixKeyProfile.userId);
            Assert.False(api.isFailedValidateToken);

            // Appending one character gives a token the server never issued; the same APIRequest
            // then raises isFailedValidateToken.
            Assert.False(World.Await(api.ValidateToken(u.Id, token + "x"), "validating a wrong token"));
            Assert.True(api.isFailedValidateToken);
        }

        [Fact]
        public void Login_StoresUserIdProfileIdAndToken_WrongPasswordStoresNothing()
        {
            using var w = new World();
            var (api, dm) = w.Splash();
            var u = World.User("login-kid", "pw-123456");

            // -1 is a status the callback does not report in these tests, so RunUntil can tell
            // when the callback has run; the asserts read 0 as refused and 1 as accepted.
            int status = -1;
            api.StartCoroutine(api.ApiLoginByUserNameAndPassword("login-kid", "wrong", (s, m, n, e) => status = s));
            World.RunUntil(() => status != -1, 3000, "the refused login");
            Assert.Equal(0, status);
            // A refused login must leave no token key behind.
            Assert.False(PlayerPrefs.HasKey(DataInfo.KEY_TOKEN));

            status = -1;
            api.StartCoroutine(api.ApiLoginByUserNameAndPassword("login-kid", "pw-123456", (s, m, n, e) => status = s));
            World.RunUntil(() => status != -1, 3000, "the login");
            Assert.Equal(1, status);
            Assert.Equal(u.Id, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            Assert.Equal(u.ProfileId, PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1));
            // The stored token is checked by asking the server which user it belongs to, since the
            // test never learns the token that the login returned.
            Assert.Equal(u.Id, World.Server.State.UserByToken(PlayerPrefs.GetString(DataInfo.KEY_TOKEN))?.Id);
        }

        [Fact]
        public void Points_UploadedAreRecordedByTheServer()
        {
            using var w = new World();
            var (api, _) = w.Splash();
            var u = World.User("points-kid");
            var token = World.Server.State.IssueToken(u);

            // The nullable bool stays null until the callback runs, and that change is what
            // RunUntil waits for.
            bool? ok = null;
            // Every value is passed as a string; 45 and 80 come back as the record's partid and
            // point, and 7 ends up among the user's unlocked stickers.
            api.StartCoroutine(api.ApiUpPoint(u.ProfileId.ToString(), token, "1", "2", "3", "45", "80", "[{\"step\":1}]", u.Id.ToString(), 7, (r, m) => ok = r));
            World.RunUntil(() => ok != null, 3000, "the point upload");

            Assert.True(ok);
            // Last() picks out this upload from the points the server holds for the profile.
            var rec = World.Server.State.PointsOf(u.ProfileId).Last();
            Assert.Equal("45", rec["partid"]);
            Assert.Equal("80", rec["point"]);
            Assert.Contains("7", u.UnlockedStickers);
        }

        [Fact]
        public void PackageOrder_IsRecordedAndLeftUnpaid()
        {
            using var w = new World();
            var (api, _) = w.Splash();
            var u = World.User("order-kid");
            var token = World.Server.State.IssueToken(u);
            api.profileUser = new ProfileUser();
            // Orders is counted first, so that Skip(before).Single() below finds the one order
            // this call added and fails if it added none or more than one.
            int before = World.Server.State.Orders.Count;

            bool? ok = null;
            api.StartCoroutine(api.ApiBuyPackage("Parent", "0912345678", "", "1", "1", u.Id.ToString(), token, "", "", "", "", r => ok = r));
            World.RunUntil(() => ok != null, 3000, "the order");

            Assert.True(ok);
            var order = World.Server.State.Orders.Skip(before).Single();
            Assert.Equal("0912345678", order["phone"]);
            // The order is stored, yet no VIP days are granted, either in the reply held by
            // buyPackage or on the user.
            Assert.Equal(0, api.buyPackage.days_vip);
            Assert.Equal(0, u.VipDays);
        }

        [Fact]
        public void ActivationCode_IsRefusedAndNothingIsStored()
        {
            using var w = new World();
            var (api, _) = w.Splash();
            // The attempts are counted first, so the check below shows that the call added exactly
            // one.
            int before = World.Server.State.ActivationAttempts.Count;

            int status = -1;
            api.StartCoroutine(api.ApiLoginByActiveCode("ABCD-1234", -1, (s, m, p) => status = s));
            World.RunUntil(() => status != -1, 3000, "the activation");

            Assert.Equal(0, status);
            Assert.Equal(before + 1, World.Server.State.ActivationAttempts.Count);
            // The -1 default makes any stored user id fail the comparison.
            Assert.Equal(-1, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            Assert.False(PlayerPrefs.HasKey(DataInfo.KEY_TOKEN));
        }

        /// <summary>Offline, the class's week requests answer false, not an exception.</summary>
        [Fact]
        public void WeeklyClass_OfflineAnswersFalse()
        {
            using var w = new World(online: false);
            var (api, _) = w.Splash();
            Assert.False(World.Await(api.ApiGetWeeklyClass(), "the week"));
            Assert.False(World.Await(api.ApiGetWeeklyClassByIndex(), "the week by index"));
        }
    }
}
