// Stand-in for the app's own server: levels, units, weeks, lessons, parts, games, points, reports, stickers, live class, time, voice.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public sealed partial class AppServer
    {
        JObject content;
        /// <summary>content.json and each part's content.*.json (content.games.json...), their lists joined.</summary>
        JObject Content => content ??= Directory.GetFiles(DataFolder, "content*.json").OrderBy(f => f, StringComparer.Ordinal).Aggregate(new JObject(), (all, f) =>
        {
            all.Merge(ReadData(Path.GetFileName(f)), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Concat });
            return all;
        });
        IEnumerable<JObject> Items(string k) => (Content[k] as JArray ?? new JArray()).OfType<JObject>();
        IEnumerable<JObject> Levels() => Items("levels");
        IEnumerable<JObject> Units() => Items("units");
        IEnumerable<JObject> LessonsOf(int unitId) => Items("lessons").Where(l => (int)l["unitId"] == unitId);
        IEnumerable<JObject> PartsOf(int lessonId) => Items("parts").Where(p => (int)p["lessonId"] == lessonId);
        /// <summary>A part's games: those of no flow, and those of the given flow (a trial part's steps differ by flow).</summary>
        IEnumerable<JObject> GamesOf(int partId, string flow = null) => Items("games").Where(g => (int)g["partId"] == partId && (g["flow"] == null || (string)g["flow"] == flow));
        JObject ById(string k, int id) => Items(k).FirstOrDefault(x => (int)x["id"] == id);

        JObject UnitInfo(JObject u) => new JObject
        {
            ["id"] = u["id"], ["name"] = u["name"], ["nameVi"] = u["nameVi"], ["description"] = u["description"], ["slug"] = u["slug"], ["isActive"] = true,
            ["levelId"] = u["levelId"], ["unitCode"] = u["unitCode"], ["descEn"] = "", ["descIndo"] = "", ["week"] = u["week"], ["weekIndex"] = u["weekIndex"]
        };

        JObject LessonJson(JObject l, bool stickerObject = true)
        {
            var u = ById("units", (int)l["unitId"]);
            var o = new JObject
            {
                ["id"] = l["id"], ["name"] = l["name"], ["nameVi"] = l["nameVi"], ["description"] = "", ["isActive"] = true, ["slug"] = "lesson-" + l["id"],
                ["imgLearned"] = l["imgLearned"], ["imgNLearned"] = l["imgNLearned"], ["unitId"] = l["unitId"], ["lessonCode"] = l["lessonCode"], ["type"] = l["type"],
                ["position"] = 1, ["unit"] = new JObject { ["id"] = u["id"], ["name"] = u["name"], ["nameVi"] = u["nameVi"], ["levelId"] = u["levelId"], ["unitCode"] = u["unitCode"] },
                ["step"] = new JObject { ["id"] = 0, ["name"] = "", ["video"] = "", ["partId"] = 0 }
            };
            o["sticker"] = stickerObject ? l["sticker"].DeepClone() : l["sticker"]["id"];
            return o;
        }

        JObject UnitJson(JObject u) => new JObject
        {
            ["info"] = UnitInfo(u), ["lessons"] = new JArray(LessonsOf((int)u["id"]).Select(l => LessonJson(l))), ["activities"] = new JArray(), ["tutors"] = new JArray(),
            ["curentPartList"] = new JArray(),
            ["liveclass"] = u["liveclass"] is JObject live ? LiveInfo(live, (int)u["id"]) : new JObject { ["id"] = 0, ["name"] = "", ["imagePath"] = "/img/part.png", ["videoPath"] = "", ["videoPath2"] = "", ["description"] = "", ["type"] = 0, ["duration"] = 0,
                ["num_star"] = 0, ["num_gift"] = 0, ["processed"] = false, ["start_time_1st"] = "", ["end_time_1st"] = "", ["start_time_2nd"] = "", ["end_time_2nd"] = "" }
        };

        JObject DataUnit(IEnumerable<JObject> units) { var o = Ok(); o["data"] = new JArray(units.Select(UnitJson)); return o; }

        JObject PartJson(JObject p)
        {
            var l = ById("lessons", (int)p["lessonId"]);
            var first = GamesOf((int)p["id"]).FirstOrDefault();
            return new JObject
            {
                ["id"] = p["id"], ["name"] = p["name"], ["description"] = p["description"] ?? "", ["isActive"] = true, ["slug"] = "part-" + p["id"], ["imgPart"] = p["imgPart"], ["lessonId"] = p["lessonId"],
                ["partCode"] = p["partCode"], ["position"] = p["position"], ["versionMatch"] = 1, ["target"] = p["target"], ["vietnameseSubtile"] = "",
                ["step"] = new JObject { ["id"] = first?["id"] ?? 0, ["partId"] = p["id"], ["name"] = (string)first?["name"] ?? "", ["video"] = "", ["video2"] = "", ["partCode"] = p["partCode"] },
                ["lesson"] = l == null ? null : LessonJson(l, false)
            };
        }

        JObject GameJson(JObject g) => new JObject
        {
            ["id"] = g["id"], ["name"] = g["name"], ["description"] = g["data"]["description"], ["isActive"] = true, ["platformId"] = 1, ["partId"] = g["partId"],
            ["json"] = g["data"].ToString(Formatting.None), ["jsonObj"] = g["data"].DeepClone()
        };

        int LevelOf(Req r) => r.I("id", r.I("levelid", r.I("level", 124)));

        void RegisterLessons()
        {
            Func<Req, object> levels = r => Ok("Success", new { data = Levels() });
            Map("product", levels);
            Map("classProduct", levels);
            Map("mathProduct", r => Ok("Success", new { data = Items("mathLevels").Select(l => new { id = (int)l["id"], name = (string)l["name"], description = (string)l["description"], slug = (string)l["slug"], levelCode = "LV" + l["id"], song = 0, vocabulary = 0, spSentences = 0, levelId = (int)l["levelId"], position = (int)l["position"], isActive = true, courseId = 1 }) }));
            Func<Req, object> unitsOfLevel = r => DataUnit(Units().Where(u => (int)u["levelId"] == LevelOf(r)).OrderBy(u => (int)u["weekIndex"]));
            Map("level", unitsOfLevel);
            Map("getCourseClassInfo", unitsOfLevel);
            Map("getCourseMathInfo", r =>
            {
                var o = Ok();
                o["data"] = new JArray(Units().Where(u => (int)u["levelId"] == LevelOf(r)).Select(u => new JObject
                {
                    ["lessons"] = new JArray(LessonsOf((int)u["id"]).Select(l => LessonJson(l))),
                    ["info"] = new JObject { ["id"] = u["id"], ["name"] = u["name"], ["nameVi"] = u["nameVi"], ["description"] = "", ["descEn"] = "", ["slug"] = u["slug"], ["unitCode"] = u["unitCode"],
                        ["categoryId"] = 0, ["isActive"] = true, ["position"] = u["week"], ["createdAt"] = 0, ["updatedAt"] = 0, ["levelId"] = u["levelId"], ["thumbnailPath"] = "", ["courseId"] = 1, ["lessonCode"] = "", ["sticker"] = "" }
                }));
                return o;
            });
            Func<Req, int, object> week = (r, wi) =>
            {
                var units = Units().Where(u => (int)u["levelId"] == LevelOf(r)).ToList();
                var unit = units.FirstOrDefault(u => (int)u["weekIndex"] == wi) ?? units.LastOrDefault();
                return DataUnit(unit == null ? new JObject[0] : new[] { unit });
            };
            Map("getWeekUnitClass", r => week(r, (Auth(r) ?? State.UserById(r.I("profileid")))?.WeekIndex ?? 1));
            Map("getWeekUnitClassByWeekIndex", r => week(r, r.I("weekindex", 1)));
            Map("getCurrentLevelAndWeekOfUser", r =>
            {
                var u = State.UserById(r.I("userid", r.I("profileId")));
                if (u == null) return Fail("Unknown user");
                return Ok("Success", new { data = new { weekIndex = u.WeekIndex, currentLevel = u.CurrentLevel, startTime = u.CreatedAt.ToString("yyyy-MM-dd HH:mm:ss") } });
            });
            Map("getWeekOfUserByLevelId", r =>
            {
                var u = State.UserById(r.I("userid", r.I("profileid")));
                if (u == null) return Fail("Unknown user");
                int lv = LevelOf(r);
                return Ok("Success", new { data = new { levelId = lv, weekIndex = lv == u.CurrentLevel ? u.WeekIndex : 1 } });
            });

            Func<Req, object> parts = r =>
            {
                var l = ById("lessons", r.I("id"));
                if (l == null) return Fail("Unknown lesson");
                var o = Ok();
                o["parts"] = new JArray(PartsOf((int)l["id"]).Select(PartJson));
                o["info"] = new JObject { ["id"] = l["id"], ["name"] = l["name"], ["description"] = "", ["lessonCode"] = l["lessonCode"], ["type"] = l["type"].ToString(), ["sticker"] = l["sticker"]["id"].ToString(), ["nameVi"] = l["nameVi"], ["levelId"] = ById("units", (int)l["unitId"])["levelId"] };
                return o;
            };
            Map("lesson", parts);
            Map("lessonCyroTo", parts);
            Map("part", r =>
            {
                var p = ById("parts", r.I("id"));
                if (p == null) return Fail("Unknown part");
                var o = Ok();
                o["games"] = new JArray(GamesOf((int)p["id"], r.P("flow")).Select(GameJson));
                var l = ById("lessons", (int)p["lessonId"]);
                o["info"] = new JObject { ["id"] = p["id"], ["name"] = p["name"], ["description"] = "", ["slug"] = "part-" + p["id"], ["isActive"] = true, ["lessonId"] = p["lessonId"], ["imgPart"] = p["imgPart"], ["lessonCode"] = l["lessonCode"], ["lesson"] = LessonJson(l, false) };
                return o;
            });
            Map("exerciseinfo", r =>
            {
                var g = ById("games", r.I("exerciseid"));
                return g == null ? Fail("Unknown exercise") : Ok("Success", new { data = g["data"] });
            });
            Map("partAllFlow", r => new JObject());
            Map("getTextLesson", r => Ok("Success", new { data = new { textLesson = new Dictionary<string, string>() } }));
            // The trial lesson's swaps: for its part n and step m ("P0n", "S0m"), each flow the lesson has offers a swap to the next flow, or a skip.
            Map("getConfigCyroToFreeTrialNextStep", r =>
            {
                var data = new JObject();
                foreach (var l in Items("lessons").Where(l => l["flows"] != null))
                {
                    var flows = l["flows"].Select(f => (string)f).ToList();
                    foreach (var (p, pi) in PartsOf((int)l["id"]).OrderBy(p => (int)p["position"]).Select((p, i) => (p, i)))
                    {
                        var steps = flows.Select(f => GamesOf((int)p["id"], f).Count()).ToList();
                        data[$"P{pi + 1:D2}"] = new JObject(Enumerable.Range(0, steps.Max()).Select(si => new JProperty($"S{si + 1:D2}", new JArray(flows.Select((f, fi) => (f, fi)).Where(x => si < steps[x.fi]).Select(x => new JObject
                        {
                            ["currentFlow"] = x.f,
                            ["action"] = new JArray(new JObject { ["type"] = "SWAP", ["nextFLow"] = flows[(x.fi + 1) % flows.Count], ["imgThumb"] = p["imgPart"] }, new JObject { ["type"] = "SKIP", ["nextFLow"] = x.f, ["imgThumb"] = p["imgPart"] })
                        })))));
                    }
                }
                return Ok("Success", new { data });
            });

            // Points: recorded with every field sent; a sticker id unlocks that sticker.
            void Point(string route, string kind)
            {
                Map(route, r =>
                {
                    var u = Auth(r);
                    if (u == null) return Unauthorized();
                    var rec = Record(State.Points, r, kind);
                    rec.Fields["profileid"] = u.ProfileId.ToString();
                    rec.Fields["userid"] = u.Id.ToString();
                    var st = r.P("stickerid") ?? r.P("idsticker");
                    if (int.TryParse(st, out var sid) && sid > 0) lock (State.Lock) if (!u.UnlockedStickers.Contains(st)) u.UnlockedStickers.Add(st);
                    return kind == "category" ? new JObject { ["resultCode"] = true, ["message"] = "Success" } : Ok();
                });
            }
            Point("uppoint", "english");
            Point("upClassPartPoint", "class");
            Point("upMathPartPoint", "math");
            Point("dynamicUpPoint", "dynamic");
            Point("liveClass/upPoint", "liveclass");
            Point("category/uppoint", "category");
            Point("saveInfoIspeck", "ispeak");

            Map("lessonreport", r => { var u = Auth(r); return u == null ? Unauthorized() : LessonReport(u, r.I("lessonid")); });
            Map("lessonReportMath", r =>
            {
                var u = State.UserById(r.I("profileId"));
                var l = ById("lessons", r.I("lessonid"));
                if (u == null || l == null) return Fail("Unknown lesson or profile");
                var pts = PartPoints(u, (int)l["id"]);
                return Ok("Success", new
                {
                    data = new
                    {
                        lesson = new { id = (int)l["id"], name = (string)l["name"], skills = "", target = "", wordbook = "", pointMedium = pts.Count == 0 ? 0 : (int)Math.Round(pts.Values.Average()), numberdate = 1 },
                        parts = PartsOf((int)l["id"]).Select(p => new { id = (int)p["id"], name = (string)p["name"], position = (int)p["position"], point = pts.TryGetValue((int)p["id"], out var v) ? v.ToString(CultureInfo.InvariantCulture) : "0", target = (string)p["target"] }),
                        speaks = new object[0], comment = ""
                    }
                });
            });
            Map("endTerm/teacherComment", r =>
            {
                JObject Stars(string skill) => new JObject { ["s1"] = $"Needs more practice in {skill}.", ["s2"] = $"Keep practising {skill}.", ["s3"] = $"Good {skill}.", ["s4"] = $"Very good {skill}.", ["s5"] = $"Excellent {skill}!" };
                JObject Info() => new JObject
                {
                    ["listen"] = Stars("listening"), ["speak"] = Stars("speaking"), ["readwrite"] = Stars("reading and writing"), ["read"] = Stars("reading"), ["write"] = Stars("writing"),
                    ["summary"] = new JObject { ["gold"] = "Outstanding result.", ["silver"] = "Good result.", ["copper"] = "Keep trying." }
                };
                var u = Auth(r);
                var avg = u == null ? 0 : AllPoints(u).DefaultIfEmpty(0).Average();
                return Ok("Success", new { data = new[] { new JObject { ["vi"] = Info(), ["en"] = Info() } }, average = Math.Round(avg, 1) });
            });

            Func<Req, object> stickers = r =>
            {
                var list = ReadData("stickers.json") as JArray ?? new JArray();
                return new Reply { Body = System.Text.Encoding.UTF8.GetBytes(list.ToString(Formatting.None)) };
            };
            Map("getStickerTopicsClass", stickers);
            Map("getStickerTopicsMath", stickers);

            Map("getTime", r => Ok("Success", new { data = new { current_time = Now(), time = Now() } }));
            // The live class of the level's week (the unit's "liveclass": its video and games, each game's data with its appearance and ranking times).
            Map("getLiveClassDetailForCyroTo", r =>
            {
                var u = Units().FirstOrDefault(x => (int)x["levelId"] == LevelOf(r) && (int)x["weekIndex"] == r.I("weekindex") && x["liveclass"] is JObject);
                if (u == null) return Fail("No live class this week");
                var live = (JObject)u["liveclass"];
                return Ok("Success", new { data = new { info = LiveInfo(live, (int)u["id"]), games = new JArray(live["games"].Select(g => ById("games", (int)g)["data"])) } });
            });
            Map("liveClass/list", r => Ok("Success", new { data = Units().Where(u => u["liveclass"] is JObject).Select(u => LiveInfo((JObject)u["liveclass"], (int)u["id"])) }));
            // The game's ranking: the best points sent for it, top three.
            Map("liveClass/gameRanking", r =>
            {
                List<ServerRecord> sent;
                lock (State.Lock) sent = State.Points.Where(p => p.Kind == "liveclass" && p["liveid"] == r.P("liveid") && p["gameid"] == r.P("gameid")).ToList();
                var best = sent.GroupBy(p => p["profileid"]).Select(g => (user: State.UserById(int.Parse(g.Key)), point: g.Max(p => float.Parse(p["point"], CultureInfo.InvariantCulture))))
                    .Where(x => x.user != null).OrderByDescending(x => x.point).Take(3);
                return Ok("Success", new { data = best.Select((x, i) => new { rank = i + 1, profileid = x.user.ProfileId, image = x.user.Avatar, name = x.user.ProfileName }) });
            });
            Map("liveClass/reactInfo", r => Ok("Success", new { data = new { list = new string[0], number = 0 } }));
            Map("liveClass/pushReact", r => Ok());

            // Voice scoring: status 0 = scored. Score rule: empty input or empty recording -> 0; else State.NextVoiceScore or 0.8.
            Func<Req, object> voice = r =>
            {
                var input = r.P("input") ?? r.P("text") ?? "";
                bool emptyAudio = r.Files.Count > 0 && r.Files.Values.All(f => f.Length == 0);
                float score;
                lock (State.Lock) { score = string.IsNullOrWhiteSpace(input) || emptyAudio ? 0f : State.NextVoiceScore ?? 0.8f; State.NextVoiceScore = null; }
                Record(State.Points, r, "voice");
                return new JObject
                {
                    ["status"] = 0, ["total_score"] = score, ["total_score_raw"] = score, ["star"] = (int)Math.Round(score * 5), ["audio_url"] = "", ["error_code"] = 0,
                    ["id"] = Guid.NewGuid().ToString("N"), ["result"] = new JArray(input.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(w => new JObject { ["word"] = w, ["score"] = score }))
                };
            };
            MapHost("ispeak.learnapp.example", "/check", voice);
            MapHost("demo.voicecheck.example", "/check", voice);
            Func<Req, object> words = r => new JObject();
            MapHost("api.lessons-service.example", "/api/wordsInfo", words);
            MapHost("api.wordservice.example", "/api/wordsInfo", words);
        }

        /// <summary>A unit's live class: two half-hour sessions (tomorrow and the day after at 19:00); its status and session from the server's clock.</summary>
        JObject LiveInfo(JObject live, int unitId)
        {
            var day = DateTime.Now.Date.AddDays(1);
            DateTime s1 = day.AddHours(19), e1 = s1.AddMinutes(30), s2 = s1.AddDays(1), e2 = s2.AddMinutes(30), now = DateTime.Now + State.ClockOffset;
            string F(DateTime t) => t.ToString("yyyy-MM-dd HH:mm:ss");
            return new JObject
            {
                ["id"] = live["id"], ["unitId"] = unitId, ["name"] = live["name"], ["description"] = live["description"], ["imagePath"] = live["imagePath"], ["videoPath"] = live["videoPath"],
                ["videoPath2"] = live["videoPath2"], ["playingTime"] = live["playingTime"], ["status"] = now < s1 ? 0 : now < e1 ? 1 : now < s2 ? 0 : now < e2 ? 1 : 2, ["live_index"] = now < e1 ? 1 : 2,
                ["start_time_1st"] = F(s1), ["end_time_1st"] = F(e1), ["start_time_2nd"] = F(s2), ["end_time_2nd"] = F(e2), ["current_time"] = Now(), ["num_star"] = 0, ["num_gift"] = 0,
                ["numReact"] = 0, ["view_type"] = 0, ["lesson_id"] = 0, ["sortType"] = 0, ["type"] = 0, ["duration"] = 0, ["processed"] = false, ["isCommercial"] = 0,
                ["startTimeCommercial"] = 0, ["endTimeCommercial"] = 0
            };
        }

        /// <summary>u's trial flow: on first asking, one of the flows the trial lessons name (in turn by account), then kept.</summary>
        string FlowOf(ServerUser u)
        {
            var flows = Items("lessons").Where(l => l["flows"] != null).SelectMany(l => l["flows"].Select(f => (string)f)).Distinct().ToList();
            lock (State.Lock) if (u.Flow == "" && flows.Count > 0) u.Flow = flows[State.Users.IndexOf(u) % flows.Count];
            return u.Flow;
        }

        IEnumerable<float> AllPoints(ServerUser u) => State.PointsOf(u.ProfileId).Select(p => float.TryParse(p["point"], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : float.NaN).Where(v => !float.IsNaN(v));

        /// <summary>Each live class's point: the average of the last point u sent for each of its games (liveClass/upPoint).</summary>
        JObject LiveClassPoints(ServerUser u) => new JObject(State.PointsOf(u.ProfileId).Where(p => p.Kind == "liveclass" && p["liveid"] != null).GroupBy(p => p["liveid"])
            .Select(live => new JProperty(live.Key, live.GroupBy(p => p["gameid"]).Average(g => float.TryParse(g.Last()["point"], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0))));

        /// <summary>Last point sent for each part of a lesson.</summary>
        Dictionary<int, float> PartPoints(ServerUser u, int lessonId)
        {
            var d = new Dictionary<int, float>();
            foreach (var p in State.PointsOf(u.ProfileId).Where(p => p["lessonid"] == lessonId.ToString()))
                if (int.TryParse(p["partid"], out var pid) && float.TryParse(p["point"], NumberStyles.Float, CultureInfo.InvariantCulture, out var v)) d[pid] = v;
            return d;
        }

        JObject LessonReport(ServerUser u, int lessonId)
        {
            var l = ById("lessons", lessonId);
            if (l == null) return Fail("Unknown lesson");
            var pts = PartPoints(u, lessonId);
            var words = PartsOf(lessonId).Where(p => pts.ContainsKey((int)p["id"])).SelectMany(p => GamesOf((int)p["id"])).Select(g => (string)g["data"]["questions"][0]["text"]).ToList();
            float avg = pts.Count == 0 ? 0 : pts.Values.Average();
            object Skill(string w) => new { experience = w, content = w, point = avg, mp3OfUser = "", mp3OfSystem = "/audio/" + w + ".mp3" };
            var data = new
            {
                totalWord = words.Distinct().Count(), totalSentence = 0, pointAvg = avg, rank = (int)Math.Min(100, Math.Round(avg)), name = (string)l["name"],
                listens = words.Select(Skill), speaks = words.Select(Skill), reads = words.Select(Skill), writes = new object[0]
            };
            return Ok("Success", new { data });
        }

        /// <summary>
        /// The Tet 2025 event of a VIP class user: envelopes granted today (one for the day, one more
        /// once a part is finished: two at most), those left unopened, and the stickers opened so far
        /// (saveStickerEventTetCyroTo2025). Others are granted none.
        /// </summary>
        JObject TetEvent(ServerUser u)
        {
            List<ServerRecord> opened;
            int parts;
            lock (State.Lock)
            {
                opened = State.Logs.Where(l => l.Route == "/api/saveStickerEventTetCyroTo2025" && l["userid"] == u.Id.ToString()).ToList();
                parts = State.Points.Count(p => p["profileid"] == u.ProfileId.ToString() && (p.Kind == "class" || p.Kind == "english") && p.At.Date == DateTime.Today);
            }
            int today = u.VipDaysClass > 0 ? Math.Min(2, 1 + parts) : 0;
            int openedToday = opened.Count(l => l.At.Date == DateTime.Today && l["stickerid"] != "99");
            return new JObject { ["numberEventDay"] = today, ["totalEventSticker"] = Math.Max(0, today - openedToday), ["dataEvent"] = new JArray(opened.Select(l => int.Parse(l["stickerid"])).Distinct()) };
        }

        /// <summary>Each level's progress (finished lessons, lesson and part points; finished once every lesson of its units is) from the points u sent for its units' lessons.</summary>
        JObject LevelInfos(ServerUser u, IEnumerable<JObject> levelList)
        {
            var levels = new JObject();
            foreach (var lv in levelList)
            {
                int lid = (int)lv["id"];
                var lessonPts = new JObject(); var partPts = new JObject(); var finished = new JArray(); int lessons = 0;
                foreach (var unit in Units().Where(x => (int)x["levelId"] == lid))
                    foreach (var l in LessonsOf((int)unit["id"]))
                    {
                        lessons++;
                        var pts = PartPoints(u, (int)l["id"]);
                        foreach (var kv in pts) partPts[kv.Key.ToString()] = kv.Value;
                        if (pts.Count == 0) continue;
                        lessonPts[l["id"].ToString()] = pts.Values.Average();
                        if (PartsOf((int)l["id"]).All(p => pts.ContainsKey((int)p["id"]))) finished.Add(l["id"].ToString());
                    }
                levels[lid.ToString()] = new JObject
                {
                    ["lessonFinished"] = finished, ["pointAvg"] = lessonPts.Count == 0 ? 0 : lessonPts.Values().Average(x => (float)x), ["listen"] = 0, ["speak"] = 0, ["read"] = 0, ["write"] = 0,
                    ["unitPoints"] = new JObject(), ["lessonPoints"] = lessonPts, ["partPoints"] = partPts, ["totalWordLearned"] = finished.Count * 2, ["totalWordOfLevel"] = 8, ["isFinishedLevel"] = lessons > 0 && finished.Count == lessons
                };
            }
            return levels;
        }

        /// <summary>The profile; its Math levels only those u has played a part of (a new Math profile has none).</summary>
        JObject ProfileJson(ServerUser u)
        {
            var levels = LevelInfos(u, Levels());
            var allFinished = new JArray(levels.Properties().SelectMany(p => p.Value["lessonFinished"]));
            return new JObject
            {
                ["resultCode"] = 1, ["message"] = "Success", ["is_tutor"] = 0, ["level_tutor"] = "", ["days_complete_l1_cyroto"] = 0, ["is_finish_form3_cyroto"] = false,
                ["days_register_mhbl_math"] = 0, ["days_register_mhbl_cyroto"] = 0, ["days_register_mhbl_flashsale"] = 0, ["day_register_mhbl_renretec"] = 0, ["is_age_correct_in_range"] = true,
                ["days_finish_package_level2"] = 0, ["is_package_level2"] = false, ["is_new_class_version_over_2025"] = true, ["is_updated_class_gender"] = u.UpdatedGender,
                ["is_updated_gender"] = u.UpdatedGender, ["is_flow_nonephone"] = u.FlowNonePhone, ["event_stickers_tet"] = null, ["event_stickers_tet_babi_class_2025"] = TetEvent(u),
                ["gender_class_info"] = new JObject { ["gender"] = u.Gender, ["flow"] = FlowOf(u) }, ["days_register_package_special"] = 0, ["is_buy_package_special"] = false, ["is_flow_math_business"] = false,
                ["data"] = new JObject
                {
                    ["levelInfos"] = levels.DeepClone(), ["levelInfosMath"] = new JObject(LevelInfos(u, Items("mathLevels")).Properties().Where(p => p.Value["partPoints"].HasValues)), ["levelInfosClass"] = levels, ["name"] = u.ProfileName,
                    ["lastweekStatistical"] = new JObject { ["lessonFinished"] = allFinished.DeepClone(), ["totalWordLearned"] = allFinished.Count * 2, ["totalSentenceLearned"] = 0 },
                    ["profileStatistical"] = new JObject { ["lessonFinished"] = allFinished, ["totalWordLearned"] = allFinished.Count * 2, ["totalSentenceLearned"] = 0 },
                    ["liveClassInfo"] = new JObject { ["numGamesFinished"] = new JObject(), ["avgPoints"] = LiveClassPoints(u) },
                    ["unlockedStickers"] = new JArray(u.UnlockedStickers.ToArray()), ["eventStickers"] = new JArray(),
                    ["profileid"] = u.ProfileId.ToString(), ["userid"] = u.Id.ToString()
                }
            };
        }
    }
}
