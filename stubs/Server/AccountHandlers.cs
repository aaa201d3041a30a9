// Stand-in for the app's own server: config, sign-in, users, OTP, devices, settings and activation routes.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    public sealed partial class AppServer
    {
        readonly HashSet<string> verifiedPhones = new HashSet<string>();

        void LoadSeedUsers()
        {
            if (!(ReadData("users.json") is JArray seed)) return;
            foreach (JObject s in seed)
            {
                var u = State.CreateUser((string)s["username"], (string)s["password"], (string)s["phone"]);
                u.FullName = (string)s["full_name"] ?? "";
                u.Email = (string)s["email"] ?? "";
                u.WeekIndex = (int?)s["weekIndex"] ?? u.WeekIndex;
                // The parts the account has played before: recorded as the app's upClassPartPoint would.
                foreach (JObject p in (JArray)s["points"] ?? new JArray())
                {
                    var fields = p.Properties().ToDictionary(f => f.Name, f => (string)f.Value);
                    fields["profileid"] = u.ProfileId.ToString();
                    State.Record(State.Points, "upClassPartPoint", "class", fields);
                }
                // The notifications the app's operators have sent the account (notify/getall).
                foreach (JObject n in (JArray)s["notifications"] ?? new JArray())
                {
                    var note = n.ToObject<ServerNotification>();
                    note.id = State.Notifications.Count + 1;
                    note.UserId = u.Id;
                    State.Notifications.Add(note);
                }
            }
        }

        /// <summary>The UserInfo shape (info, users, access_token) plus the envelope; issues a token when none is given.</summary>
        internal JObject UserInfoJson(ServerUser u, string token = null, string message = "Success")
        {
            token ??= State.TokenOf(u) ?? State.IssueToken(u);
            var o = Ok(message);
            o["info"] = MainInfoJson(u);
            o["users"] = new JArray(new JObject
            {
                ["id"] = u.ProfileId, ["profile_name"] = u.ProfileName, ["avatar"] = u.Avatar, ["birthday"] = u.Birthday, ["gender"] = u.Gender,
                ["level"] = u.CurrentLevel.ToString(), ["status"] = 1, ["account_id"] = u.Id, ["created_at"] = u.CreatedAt.ToString("yyyy-MM-dd HH:mm:ss"),
                ["updated_at"] = Now(), ["starting_level"] = 1
            });
            o["access_token"] = new JArray(new JObject { ["profileid"] = u.ProfileId.ToString(), ["token"] = token });
            o["phone"] = u.Phone; o["username"] = u.Username; o["phoneVip"] = ""; o["verified"] = u.PhoneValidated.ToString();
            return o;
        }

        internal JObject MainInfoJson(ServerUser u)
        {
            var data = new JObject { ["noOfDays"] = 0, ["daysPackage"] = 0 };
            long now = DateTimeOffset.Now.ToUnixTimeSeconds();
            JObject Pack(string product, int days) => new JObject
            {
                ["startTime"] = now, ["endTime"] = now + days * 86400L, ["lastTimeActivePackagePaid"] = new DateTimeOffset(u.PaidAt.Value).ToUnixTimeMilliseconds(), ["code"] = "", ["product"] = product,
                ["course"] = product, ["remainDay"] = days, ["userType"] = 1
            };
            if (u.VipDays > 0) data["BABI"] = Pack("BABI", u.VipDays);
            if (u.VipDaysClass > 0) data["BABI_CLASS"] = Pack("BABI_CLASS", u.VipDaysClass);
            if (u.VipDaysMath > 0) data["BABIMATHS"] = Pack("BABIMATHS", u.VipDaysMath);
            if (u.VipDaysStory > 0) data["BABISTORY"] = Pack("BABISTORY", u.VipDaysStory);
            var unit = Units().FirstOrDefault(x => (int)x["levelId"] == u.CurrentLevel && (int)x["weekIndex"] == u.WeekIndex);
            return new JObject
            {
                ["id"] = u.Id, ["username"] = u.Username, ["phone"] = u.Phone, ["password"] = "", ["full_name"] = u.FullName ?? "", ["email"] = u.Email ?? "",
                ["address"] = u.Address ?? "", ["devices"] = string.Join(",", u.Devices.Select(d => d.DeviceId)), ["status"] = 1,
                ["days_vip"] = u.VipDays, ["days_code"] = 0, ["days_vip_math"] = u.VipDaysMath, ["days_vip_story"] = u.VipDaysStory, ["days_vip_class"] = u.VipDaysClass,
                ["is_allow_buy_renretec"] = false, ["active_state"] = "", ["attach_phone"] = "", ["is_voucher"] = "0", ["active_code"] = "", ["voucher_id"] = "",
                ["phone_validated"] = u.PhoneValidated, ["typeUser"] = "", ["data"] = data,
                ["class_current_info"] = new JObject
                {
                    ["currentLevel"] = u.CurrentLevel, ["startTime"] = new DateTimeOffset(u.CreatedAt).ToUnixTimeSeconds(), ["weekIndex"] = u.WeekIndex, ["week"] = u.WeekIndex,
                    ["currentUnit"] = unit == null ? 0 : (int)unit["id"], ["currentUnitName"] = (string)unit?["name"] ?? "", ["currentUnitNameVi"] = (string)unit?["nameVi"] ?? ""
                }
            };
        }

        void AddDevice(ServerUser u, Req r)
        {
            var id = r.P("deviceid");
            if (string.IsNullOrEmpty(id)) return;
            lock (State.Lock)
                if (!u.Devices.Any(d => d.DeviceId == id))
                    u.Devices.Add(new ServerDevice { DeviceId = id, Model = r.P("deviceModel") ?? "", Os = r.P("osSystem") ?? r.P("devicetype") ?? "" });
        }

        JObject SignIn(ServerUser u, Req r, string message = "Login success")
        {
            AddDevice(u, r);
            Write("sign-in user " + u.Id + " via " + r.Path);
            return UserInfoJson(u, State.IssueToken(u), message);
        }

        void RegisterAccount()
        {
            Func<Req, object> config = r =>
            {
                var o = Ok();
                o["data"] = new JObject
                {
                    ["configs"] = ReadData("config.json") as JArray ?? new JArray(), ["banners"] = new JArray(), ["enable"] = 1,
                    ["themes"] = new JObject { ["url"] = "" }, ["current_time"] = Now()
                };
                return o;
            };
            Map("getConfig", config);
            Map("config", config);

            Map("validateToken", r =>
            {
                var u = Auth(r);
                return u == null ? Unauthorized() : UserInfoJson(u, r.P("token"), "Token valid");
            });
            Map("validate", r => { var u = Auth(r); return u == null ? Unauthorized() : UserInfoJson(u, r.P("token"), "Token valid"); });

            Func<Req, object> login = r =>
            {
                var u = State.UserByName(r.P("username"));
                if (u == null || string.IsNullOrEmpty(u.Password) || u.Password != r.P("password"))
                    return Fail("Wrong username or password", 0, new { errorCode = 1 });
                return SignIn(u, r);
            };
            Map("login", login);
            Map("loginByEmailPassword", r =>
            {
                var u = State.UserByName(r.P("email"));
                if (u == null || string.IsNullOrEmpty(u.Password) || u.Password != r.P("password"))
                    return Fail("Wrong email or password", 0, new { errorCode = 1 });
                return SignIn(u, r);
            });
            Map("checkEmail", r => State.UserByName(r.P("email")) != null ? Ok("Email registered") : Fail("Email not registered"));
            Map("loginByEmail", r =>
            {
                var email = r.P("email");
                var u = State.UserByName(email);
                lock (verifiedPhones) if (u == null || !verifiedPhones.Remove(email ?? "")) return Fail("Email not verified");
                return SignIn(u, r);
            });
            Map("loginByPhone", r =>
            {
                var phone = r.P("phone");
                var u = State.UserByPhone(phone);
                if (u == null) return Fail("Phone number not registered");
                lock (verifiedPhones) if (!verifiedPhones.Remove(phone)) return Fail("Phone number not verified by OTP");
                return SignIn(u, r);
            });
            Map("loginOfflineUser", login);
            Map("createNewUser", r =>
            {
                var u = State.CreateUser();
                u.Birthday = r.P("birthday") ?? u.Birthday;
                // The app sends the level's number (levelId); the account holds the level's id.
                u.CurrentLevel = (int?)Levels().FirstOrDefault(l => (int)l["levelId"] == r.I("level"))?["id"] ?? u.CurrentLevel;
                Write("created user " + u.Id);
                return SignIn(u, r, "Created");
            });
            Map("registerUserIndo", r =>
            {
                string name = r.P("username"), pw = r.P("password");
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(pw)) return Fail("Username and password required");
                if (pw != (r.P("confirmPassword") ?? pw)) return Fail("Passwords do not match");
                if (State.UserByName(name) != null) return Fail("Username taken");
                var u = State.CreateUser(name, pw, r.P("phone"));
                u.Email = r.P("email") ?? "";
                return SignIn(u, r, "Registered");
            });
            Map("forgottenPasswordUserIndo", r =>
            {
                var k = r.P("emailOrPhone");
                // This stub sends nothing and only reports whether an account has that name or
                // phone, where a real reset delivers the instructions to the account.
                return State.UserByName(k) != null || State.UserByPhone(k) != null ? Ok("Instructions sent") : Fail("Account not found");
            });

            Func<Req, object> checkPhone = r =>
            {
                var phone = r.P("phone");
                if (!ValidPhone(phone)) return Fail("Invalid phone number");
                var owner = State.UserByPhone(phone);
                var me = Auth(r);
                if (owner != null && owner != me) { var o = Ok("Phone registered, OTP required"); o["verified"] = "1"; o["phone"] = phone; return o; }
                if (me == null) return Unauthorized();
                me.Phone = phone;
                var j = UserInfoJson(me, r.P("token"), "Phone saved");
                j["verified"] = "0";
                return j;
            };
            Map("checkPhone", checkPhone);
            Map("checkPhoneV2", checkPhone);

            Map("getOtp", r =>
            {
                var phone = r.P("phone");
                if (!ValidPhone(phone)) return Fail("Invalid phone number");
                var code = State.NewOtp(phone);
                // This stub sends no SMS: the code only goes to the console and the log, where a
                // real OTP route texts it to the phone.
                Console.WriteLine($"[sms] {phone}: {code}");
                Write($"[sms] {phone}: {code}");
                return Ok("OTP sent");
            });
            Map("checkOtp", r =>
            {
                var phone = r.P("phone");
                if (!State.CheckOtp(phone, r.P("otp"))) return Fail("Wrong OTP");
                lock (verifiedPhones) verifiedPhones.Add(phone);
                return Ok("OTP correct");
            });

            Map("updateUserPhone", r =>
            {
                var u = Auth(r);
                if (u == null) return Unauthorized();
                var phone = r.P("phone");
                if (!ValidPhone(phone)) return Fail("Invalid phone number");
                var owner = State.UserByPhone(phone);
                // A phone of another account that the OTP just proved is this device's: it signs in to that account.
                lock (verifiedPhones) if (owner != null && owner != u && verifiedPhones.Remove(phone)) { owner.PhoneValidated = 1; return SignIn(owner, r, "Phone updated"); }
                if (owner != null && owner != u) return Fail("Phone number used by another account");
                u.Phone = phone;
                lock (verifiedPhones) if (verifiedPhones.Remove(phone)) u.PhoneValidated = 1;
                return UserInfoJson(u, r.P("token"), "Phone updated");
            });
            Map("updatePhoneInNonePhoneFlow", r =>
            {
                var u = Auth(r);
                if (u == null) return Unauthorized();
                if (!ValidPhone(r.P("phone"))) return Fail("Invalid phone number");
                u.Phone = r.P("phone");
                return Ok();
            });
            Map("updateFlowNonePhone", r => { var u = Auth(r) ?? State.UserById(r.I("profileid")); if (u == null) return Fail("Unknown profile"); u.FlowNonePhone = true; return Ok(); });

            Map("profile/info", r =>
            {
                var u = Auth(r);
                if (u == null) return Unauthorized();
                // A profile with no progress yet (a new account) has no data.
                var j = ProfileJson(u);
                if (State.PointsOf(u.ProfileId).Count == 0) j["data"] = null;
                return j;
            });
            Map("user/info", r =>
            {
                var u = State.UserById(r.I("userid"));
                return u == null ? Reply.Json(404, Fail("Unknown user")) : (object)MainInfoJson(u);
            });
            Map("updateProfileInfo", r =>
            {
                var u = Auth(r);
                if (u == null) return Unauthorized();
                if (r.P("fullname") != null) u.ProfileName = r.P("fullname");
                if (r.P("birthday") != null) u.Birthday = r.P("birthday");
                if (r.P("gender") != null) u.Gender = r.I("gender");
                if (r.Files.Count > 0) u.Avatar = "/avatar/" + u.ProfileId + ".png";
                return UserInfoJson(u, r.P("token"), "Profile updated");
            });
            Map("updateUserInfo", r =>
            {
                var u = Auth(r);
                if (u == null) return Unauthorized();
                var name = r.P("username");
                if (name != null && name != u.Username && State.UserByName(name) != null) return Fail("Username taken");
                var phone = r.Form.TryGetValue("phone", out var ph) ? ph : null;
                if (phone != null) { if (!ValidPhone(phone)) return Fail("Invalid phone number"); var o = State.UserByPhone(phone); if (o != null && o != u) return Fail("Phone number used by another account"); u.Phone = phone; lock (verifiedPhones) if (verifiedPhones.Remove(phone)) u.PhoneValidated = 1; }
                if (r.Form.TryGetValue("fullname", out var v)) u.FullName = v;
                if (name != null) u.Username = name;
                if (r.Form.TryGetValue("email", out v)) u.Email = v;
                if (r.Form.TryGetValue("address", out v)) u.Address = v;
                if (r.Form.TryGetValue("password", out v)) { if (string.IsNullOrEmpty(v)) return Fail("Empty password"); u.Password = v; }
                return UserInfoJson(u, r.P("token"), "Updated");
            });
            Map("getListDevice", r =>
            {
                var u = Auth(r);
                if (u == null) return Unauthorized();
                var o = Ok();
                lock (State.Lock) o["devices"] = new JArray(u.Devices.Select(d => new JObject { ["device_id"] = d.DeviceId, ["device_model"] = d.Model, ["os"] = d.Os }));
                return o;
            });
            Map("deleteUserDevice", r =>
            {
                var u = Auth(r);
                if (u == null) return Unauthorized();
                var id = r.P("deviceid");
                lock (State.Lock) return u.Devices.RemoveAll(d => d.DeviceId == id) > 0 ? Ok("Device removed") : Fail("Unknown device");
            });
            Map("updateUserSetting", r =>
            {
                var u = Auth(r);
                if (u == null) return Unauthorized();
                lock (State.Lock) u.Settings[(r.P("hash") ?? "") + "/" + (r.P("key") ?? "")] = r.P("value") ?? "";
                return Ok();
            });
            Map("getUserSetting", r =>
            {
                var u = Auth(r);
                if (u == null) return Unauthorized();
                // A setting is saved under (hash, key); its value is the map of id -> numbers that the app reads back as data.
                var data = new JObject();
                lock (State.Lock)
                    if (u.Settings.TryGetValue((r.P("hash") ?? "") + "/" + (r.P("key") ?? ""), out var saved))
                    {
                        JToken val;
                        try { val = JToken.Parse(saved); } catch { val = null; }
                        if (val is JObject o)
                            foreach (var p in o.Properties())
                                if (p.Value is JArray a && a.All(x => x.Type == JTokenType.Integer || x.Type == JTokenType.Float)) data[p.Name] = a;
                    }
                return new JObject { ["resultCode"] = "1", ["message"] = "Success", ["data"] = data };
            });
            Map("deactiveAccountInfo", r =>
            {
                var u = Auth(r);
                if (u == null) return Unauthorized();
                u.Deactivated = true;
                State.ExpireTokensOf(u.Id);
                Write("deactivated user " + u.Id);
                return Ok("Account deactivated");
            });

            // Activation codes are licence checks: every code is refused.
            Func<Req, object> refuseCode = r =>
            {
                Record(State.ActivationAttempts, r, "activation");
                return Fail("Invalid activation code");
            };
            Map("activeCode", refuseCode);
            Map("activeCodeMath", refuseCode);
            Map("activeCodeUpdateInfo", refuseCode);
            Map("dayMathActive", r => Ok("Success", new { days = 0 }));
            MapHost("api.partnerschool.example", "/service/offlineChannel/createAccount", r => { Record(State.ActivationAttempts, r, "activation"); return Fail("Account not activated", 1); });
            MapHost("attt.partnerschool.example", "/service/offlineChannel/createAccount", r => { Record(State.ActivationAttempts, r, "activation"); return Fail("Account not activated", 1); });

            Map("saveUserIntroduce", r => { Record(State.Logs, r, "mgm"); return Ok(); });
            Map("update/phoneAge", r => { Record(State.Logs, r, "age"); return new JObject { ["resultCode"] = true, ["message"] = "Success" }; });
            Map("user/addfirebasetoken", r => Ok());
            Map("notify/markRead", r => { lock (State.Lock) foreach (var n in State.Notifications) if (n.id.ToString() == r.P("id")) n.isRead = true; return Ok(); });
            Map("notify/getall", r => { lock (State.Lock) return Ok("Success", new { data = State.Notifications.FindAll(n => n.UserId.ToString() == r.P("userid")).Select(n => new { n.id, n.title, n.subTitle, n.content, n.time, n.isRead }).ToList() }); });
            Map("notify/totalunread", r => Ok("Success", new { data = 0 }));
            Map("saveAccountType", r => { Record(State.Logs, r, "accountType"); return Ok(); });
            Map("checkIsB2B", r => Ok("Success", new { isB2B = false, data = false }));
            Map("updateGenderClass", r =>
            {
                var u = Auth(r) ?? State.UserById(r.I("profileid"));
                if (u == null) return Fail("Unknown profile");
                if (r.P("gender") != null) u.Gender = r.I("gender");
                if (r.P("flow") != null) u.Flow = r.P("flow");
                u.UpdatedGender = true;
                return Ok();
            });
        }

        static bool ValidPhone(string p) => !string.IsNullOrEmpty(p) && p.Length >= 9 && p.Length <= 12 && p.All(char.IsDigit);
    }
}
