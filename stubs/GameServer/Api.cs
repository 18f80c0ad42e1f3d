// Stand-in for the game's server: one method per API path under http://game-server.example/p2/.
// Answers are in the shape the client's handlers read (GameWebManager.cs, Title.cs, AppExitPanel.cs):
// "success" at the top, payload under "reponse" (sic), E(...) = an AES-encrypted string.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class Api
    {
        readonly Store store;
        readonly ServerSettings s;
        readonly Tables tables;
        /// <summary>
        /// Maps each API path, as passed to Call, to its handler; the three ad and offerwall paths
        /// share RewardGems.
        /// </summary>
        readonly Dictionary<string, Func<Req, JsonObject>> paths;

        /// <summary>
        /// The store, settings and tables are kept as given and used by the handlers on each call.
        /// </summary>
        public Api(Store store, ServerSettings settings, Tables tables)
        {
            this.store = store; s = settings; this.tables = tables;
            paths = new()
            {
                ["users/login.json"] = Login, ["users/username.json"] = UserName, ["users/tutorial.json"] = Tutorial,
                ["characters/getinfo.json"] = CharacterInfo, ["characters/setingameinfo.json"] = InGameInfo,
                ["characters/upgradecharacterlevel.json"] = LevelUp, ["characters/clearstage.json"] = ClearStage,
                ["characters/reenlist.json"] = Reenlist, ["characters/upgradeattribute.json"] = UpgradeAttribute,
                ["characters/upgradeskill.json"] = UpgradeSkill, ["characters/equipskill.json"] = EquipSkill,
                ["missions/getmissioninfos.json"] = Missions, ["missions/addmission.json"] = AddMission, ["missions/reward.json"] = RewardMission,
                ["dailyMissions/missioninfos.json"] = DailyInfos, ["dailyMissions/addmission.json"] = DailyAdd,
                ["eventBoards/getevents.json"] = EventBoards, ["events/getevent.json"] = Events,
                ["presents/getcount.json"] = PresentCount, ["presents/presentinfos.json"] = PresentInfos,
                ["presents/getone.json"] = PresentGetOne, ["presents/getall.json"] = PresentGetAll,
                ["users/gamecontinue.json"] = GameContinue, ["users/branodor.json"] = Branodor, ["shop/exchange.json"] = Exchange,
                ["users/rewardads.json"] = RewardGems, ["users/rewardvideoads.json"] = RewardGems, ["users/rewardofferwall.json"] = RewardGems,
                ["users/purchase.json"] = Purchase, ["users/coupon.json"] = Coupon,
                ["users/friendranking.json"] = FriendRanking, ["users/globalranking.json"] = GlobalRanking,
                ["users/keeplive.json"] = KeepLive, ["users/getbanner.json"] = Banner,
            };
        }

        /// <summary>
        /// Callers check this before Call, because Call looks the path up with the dictionary
        /// indexer, so an unknown path throws KeyNotFoundException rather than giving an error
        /// answer.
        /// </summary>
        public bool Has(string path) => paths.ContainsKey(path);

        public JsonObject Call(string path, Req r)
        {
            // Only ApiError becomes an answer with its code and message; any other exception from
            // a handler reaches the caller.
            try { return paths[path](r); }
            catch (ApiError e)
            {
                var answer = new JsonObject { ["success"] = e.Code, ["error"] = e.Message };
                // Title.cs:383 hands jData["reponse"] to a handler that reads "success" from it.
                if (path == "characters/getinfo.json") answer["reponse"] = new JsonObject { ["success"] = e.Code };
                return answer;
            }
        }

        /// <summary>
        /// The value is first turned into text with the invariant culture, so a number such as 1000
        /// is encrypted as "1000" whatever the machine's locale.
        /// </summary>
        static JsonValue E(object v) => JsonValue.Create(Crypto.Encrypt(Convert.ToString(v, CultureInfo.InvariantCulture)));
        /// <summary>
        /// A handler that passes nothing still gets an empty "reponse" object, never a missing one.
        /// </summary>
        static JsonObject Ok(JsonNode reponse = null) => new() { ["success"] = 0, ["reponse"] = reponse ?? new JsonObject() };
        static JsonArray Arr(IEnumerable<JsonNode> items) => new(items.ToArray());
        /// <summary>
        /// Fail returns the error rather than throwing it, so handlers write throw Fail(...) and
        /// can use it after ?? as in MissionRow.
        /// </summary>
        static ApiError Fail(int code, string message) => new(code, message);
        /// <summary>
        /// Every expiry, event end and season end below is compared against UTC.
        /// </summary>
        static DateTime Now => DateTime.UtcNow;
        JsonObject Wallet(User u) => new() { ["coin"] = E(u.Coin), ["gem"] = E(u.Ruby) };

        // ---- users ----

        JsonObject Login(Req r)
        {
            // The checks run in order: version first (-20), then finding or making the user, then
            // blocked (-10), so an outdated client is refused before any user is created.
            string guest = r.Dec("guest"), zepe = r.Dec("zepeid");
            int version = int.TryParse(r.Dec("version"), out int v) ? v : 0;
            if (version < s.MinVersion) throw Fail(-20, $"version {version} is below {s.MinVersion}");
            User u;
            if (zepe != "0" && zepe != "")
            {
                u = store.ByZepe(zepe);
                // When no user has this platform id, a guest that has never been linked is adopted
                // and given the id; a guest already linked elsewhere is left alone and a new user
                // is made instead.
                if (u == null && store.ByGuest(guest) is User g && g.ZepeId == null) (u = g).ZepeId = zepe;  // a guest signs in: keep its progress
                u ??= store.NewUser(s, zepe);
            }
            else if (guest == "0") u = store.NewUser(s);
            else u = store.ByGuest(guest) ?? throw Fail(3, $"no guest {guest}");
            if (u.Blocked) throw Fail(-10, $"user {u.Id} is blocked");
            // Each login overwrites the stored identifier, so the newest device is the one
            // KeepLive accepts.
            u.Identifier = r.Dec("identifier");
            // A numeric platform id other than 0 is sent as itself, a non-numeric one or "0" as
            // the user's own Id, and no platform id as 0; for example "12345" gives 12345.
            int zepeNo = u.ZepeId == null ? 0 : int.TryParse(u.ZepeId, out int z) && z != 0 ? z : u.Id;
            return new JsonObject
            {
                ["success"] = 0, ["id"] = E(u.Id), ["guest"] = E(u.Guest), ["zepe"] = E(zepeNo), ["coin"] = E(u.Coin), ["ruby"] = E(u.Ruby),
                ["best_kill"] = u.BestKill, ["best_score"] = E(u.BestScore), ["character_kind"] = E(u.CharacterKind),
                ["tutotial_step"] = E(u.TutorialStep), ["name"] = u.Name,
            };
        }

        JsonObject UserName(Req r)
        {
            var u = r.User;
            string name = r.Plain("name") ?? "";
            // Both the length and the character rule count UTF-16 chars, and char.IsLetterOrDigit
            // accepts letters of any script, so a 7-letter Korean name passes.
            if (name.Length < 2 || name.Length > 7) throw Fail(2, "a name has 2 to 7 characters");
            if (!name.All(c => char.IsLetterOrDigit(c) || c == '_')) throw Fail(3, "a name has only letters and digits (no spaces)");
            // A user may take back the name it already has; only a different user holding the name
            // gives 6.
            if (store.ByName(name) is User other && other != u) throw Fail(6, $"the name {name} is taken");
            u.Name = name;
            return Ok(new JsonObject { ["name"] = name });
        }

        JsonObject Tutorial(Req r)
        {
            var u = r.User;
            int step = r.Int("step");
            // A step at or below the current one is answered with code 3 and the current step
            // instead of an exception, so no reward is paid twice.
            if (step <= u.TutorialStep)
                return new JsonObject { ["success"] = 3, ["tutotial_step"] = E(u.TutorialStep), ["error"] = "step already reached" };
            // The reward is the gem amount per step times the steps skipped, widened to long
            // before multiplying; at step 2 asking for 5 with 10 gems per step adds 30 gems. The
            // step still advances when TryAdd returns false.
            Store.TryAdd(u, 1, (long)(step - u.TutorialStep) * s.TutorialRewardGem);
            u.TutorialStep = step;
            return new JsonObject { ["success"] = 0, ["tutotial_step"] = E(u.TutorialStep), ["ruby"] = E(u.Ruby) };
        }

        JsonObject GameContinue(Req r)
        {
            var u = r.User;
            // A count of 0 or less is charged as one continue.
            int cost = Math.Max(1, r.Int("count")) * s.ContinueGemCost;
            if (u.Ruby < cost) throw Fail(4, $"a continue costs {cost} gems, the user has {u.Ruby}");
            u.Ruby -= cost;
            return Ok(new JsonObject { ["gem"] = E(u.Ruby) });
        }

        JsonObject Branodor(Req r)
        {
            var u = r.User;
            string id = r.Dec("branodor");
            // Linking the id this user already holds is allowed, because ByZepe then returns the
            // same user.
            if (store.ByZepe(id) is User other && other != u) throw Fail(2, "that platform account belongs to another user");
            if (u.ZepeId == null) Store.TryAdd(u, 0, s.LinkRewardCoin);   // a guest's first platform login: the lobby's reward badge
            u.ZepeId = id;
            return Ok(new JsonObject { ["coin"] = E(u.Coin) });
        }

        JsonObject KeepLive(Req r)
        {
            var u = r.User;
            if (u.Blocked) throw Fail(-10, $"user {u.Id} is blocked");
            // Only a user that has an identifier from Login is checked; a mismatch means a later
            // login came from another device.
            if (u.Identifier != null && r.Dec("identifier") != u.Identifier) throw Fail(-15, "logged in on another device");
            return Ok();
        }

        JsonObject Banner(Req r)
        {
            // Only the exact value "KO" picks Korean images; anything else, null included, picks
            // English.
            string lang = r.Plain("language") == "KO" ? "ko" : "en";
            return Ok(new JsonObject
            {
                ["big_image"] = $"http://game-server.example/p2/banner/big_{lang}.png",
                ["small_image"] = $"http://game-server.example/p2/banner/small_{lang}.png",
                ["banner_link"] = "http://game-server.example/p2/banner/link",
            });
        }

        // ---- characters ----

        static JsonNode CharacterJson(Character c) => new JsonObject
        {
            ["kind"] = E(c.Kind), ["level"] = E(c.Level), ["power"] = E(c.Power), ["shield"] = E(c.Shield), ["lucky"] = E(c.Lucky),
            ["double"] = E(c.Double), ["crazy"] = E(c.Crazy), ["pb_skill"] = E(c.PbSkill), ["skill"] = E(c.Skill),
            ["skill_level_1"] = E(c.SkillLevel1), ["skill_level_2"] = E(c.SkillLevel2), ["skill_level_3"] = E(c.SkillLevel3),
            ["skill_level_4"] = E(c.SkillLevel4), ["exp"] = E(c.Exp), ["reenlist"] = E(c.Reenlist), ["skill_point"] = E(c.SkillPoint),
            ["hp_add"] = E(c.HpAdd), ["att_add"] = E(c.AttAdd), ["stage"] = E(c.Stage),
        };

        JsonObject CharacterInfo(Req r)
        {
            var u = r.User;
            // Characters are listed by kind so the order does not depend on dictionary order.
            var list = Arr(u.Characters.Values.OrderBy(c => c.Kind).Select(CharacterJson));
            // The inner "success" is the same field Call's error branch puts under "reponse" for
            // this path.
            return Ok(new JsonObject { ["success"] = 0, ["characters"] = list });
        }

        // Each level gained earns skill points, whichever request reports it first.
        void SetLevel(Character c, int level)
        {
            // Points are given only for levels above the stored one: reporting 5 at level 3 with 2
            // points per level adds 4. A lower report lowers the level, never below 1, and takes
            // no points back.
            if (level > c.Level) c.SkillPoint += (level - c.Level) * s.SkillPointsPerLevel;
            c.Level = Math.Max(1, level);
        }

        JsonObject InGameInfo(Req r)
        {
            var u = r.User; var c = r.Char(u);
            SetLevel(c, r.Int("level"));
            c.Exp = r.Int("exp");
            // The client's gold replaces the stored coins, held between 0 and the cap.
            u.Coin = Math.Clamp(r.Long("gold"), 0, Store.CoinCap);
            u.CharacterKind = c.Kind;
            return Ok();
        }

        JsonObject LevelUp(Req r)
        {
            var u = r.User; var c = r.Char(u);
            SetLevel(c, r.Int("level"));
            c.Exp = r.Int("exp");
            return Ok(new JsonObject { ["kind"] = E(c.Kind), ["sp"] = E(c.SkillPoint) });
        }

        JsonObject ClearStage(Req r)   // also the game-over report (same path, stage not raised)
        {
            var u = r.User; var c = r.Char(u);
            SetLevel(c, r.Int("level"));
            c.Exp = r.Int("exp");
            // Stage is taken as reported (at least 1), while best score and best kill below only
            // ever rise.
            c.Stage = Math.Max(1, r.Int("stage"));
            u.BestScore = Math.Max(u.BestScore, r.Int("bestscore"));
            u.BestKill = Math.Max(u.BestKill, r.Int("bestkill"));
            u.Coin = Math.Clamp(r.Long("coin"), 0, Store.CoinCap);
            u.CharacterKind = c.Kind;
            return Ok();
        }

        JsonObject Reenlist(Req r)
        {
            var u = r.User; var c = r.Char(u);
            // Checks run as level (2), coins (4), then table row (99); nothing is changed until
            // all three pass.
            if (c.Level <= 1) throw Fail(2, "reenlisting needs level 2 or more");
            // The price grows with the square of past reenlistments: after 2 it is 100 × 4 + 1000
            // = 1400 coins.
            long cost = 100L * c.Reenlist * c.Reenlist + 1000;   // as LobbyGUIManager shows it
            if (u.Coin < cost) throw Fail(4, $"reenlisting costs {cost} coins, the user has {u.Coin}");
            var row = tables.Rows("OrgCharData.txt", 1).FirstOrDefault(x => Tables.Int(x, 0) == c.Kind)
                ?? throw Fail(99, $"OrgCharData.txt has no row for character {c.Kind}");
            // The gain the lobby previews: 2% per level above 1 of the level's base hp/attack.
            int hp = Tables.Int(row, 1) + (c.Level - 1) * Tables.Int(row, 2), att = Tables.Int(row, 3) + (c.Level - 1) * Tables.Int(row, 4);
            float ratio = (c.Level - 1) * 0.02f;
            c.HpAdd += (int)(hp * ratio);
            c.AttAdd += (int)(att * ratio);
            u.Coin -= cost;
            // A reenlisted character keeps its attributes, skills and accumulated HpAdd/AttAdd but
            // starts again at level 1, stage 1.
            c.Reenlist++; c.Level = 1; c.Exp = 0; c.Stage = 1;
            return Ok(new JsonObject
            {
                ["kind"] = E(c.Kind), ["reenlist"] = E(c.Reenlist), ["hp_add"] = E(c.HpAdd), ["att_add"] = E(c.AttAdd),
                ["stage"] = E(c.Stage), ["coin"] = E(u.Coin),
            });
        }

        // AttributeData: level, power, shield, lucky, double, crazy = the coins to reach that level (column = AttributeType).
        JsonObject UpgradeAttribute(Req r)
        {
            var u = r.User; var c = r.Char(u);
            // The row wanted is the one for the next level, so a character at shield level 3 pays
            // column type of the level-4 row; no such row means the top level is reached.
            int type = r.Int("attribute"), level = c.Attribute(type);
            var row = tables.Rows("AttributeData.txt", 2).FirstOrDefault(x => Tables.Int(x, 0) == level + 1)
                ?? throw Fail(3, $"attribute {type} is at its top level {level}");
            int cost = Tables.Int(row, type);
            if (u.Coin < cost) throw Fail(4, $"level {level + 1} costs {cost} coins, the user has {u.Coin}");
            u.Coin -= cost;
            // Incrementing the call's result needs Attribute to return a ref, so this writes into
            // the character itself.
            c.Attribute(type)++;
            return Ok(new JsonObject { ["kind"] = E(c.Kind), ["coin"] = E(u.Coin), ["attribute"] = E(type), ["level"] = E(c.Attribute(type)) });
        }

        // SkillCostData: level, pb, skill1..skill4 = the coins to reach that level; an upgrade also takes skill points.
        JsonObject UpgradeSkill(Req r)
        {
            var u = r.User; var c = r.Char(u);
            int kind = r.Int("skillkind"), level = c.SkillLevel(kind);
            var row = tables.Rows("SkillCostData.txt", 2).FirstOrDefault(x => Tables.Int(x, 0) == level + 1)
                ?? throw Fail(3, $"skill {kind} is at its top level {level}");
            // Column 1 holds the pb skill (kind 0) and columns 2 to 5 skills 1 to 4, hence kind +
            // 1.
            int cost = Tables.Int(row, kind + 1);
            // Skill points are checked before coins, so a character short of both gets code 5.
            if (c.SkillPoint < s.SkillPointsPerUpgrade) throw Fail(5, $"an upgrade takes {s.SkillPointsPerUpgrade} skill points, the character has {c.SkillPoint}");
            if (u.Coin < cost) throw Fail(4, $"level {level + 1} costs {cost} coins, the user has {u.Coin}");
            u.Coin -= cost;
            c.SkillPoint -= s.SkillPointsPerUpgrade;
            c.SkillLevel(kind)++;
            return Ok(new JsonObject
            {
                ["coin"] = E(u.Coin), ["sp"] = E(c.SkillPoint), ["skillkind"] = E(kind), ["level"] = E(c.SkillLevel(kind)), ["kind"] = E(c.Kind),
            });
        }

        JsonObject EquipSkill(Req r)
        {
            var u = r.User; var c = r.Char(u);
            int kind = r.Int("skillkind");
            // The pb skill (kind 0) cannot be equipped, only learned skills 1 to 4.
            if (kind < 1 || kind > 4) throw Fail(1, "only skills 1..4 can be equipped");
            if (c.SkillLevel(kind) < 1) throw Fail(2, $"skill {kind} is not learned yet");
            c.Skill = kind;
            return Ok();
        }

        // ---- missions (MissionData: id, type, goal, open_condition, open_value, next_mission, reward_type 0 coin / 1 gem, reward_value) ----

        string[] MissionRow(int id) => tables.Rows("MissionData.txt", 1).FirstOrDefault(x => Tables.Int(x, 0) == id)
            ?? throw Fail(2, $"mission {id} is not in MissionData.txt");

        JsonObject Missions(Req r)
        {
            var u = r.User;
            // With rows 1→2, 2→3 and 10→0 the next set is {2, 3, 0}, so missions 1 and 10 start;
            // the flag keeps this to once per user.
            if (!u.MissionsSeeded)   // a new player starts every chain: the missions no other mission leads to
            {
                var rows = tables.Rows("MissionData.txt", 1);
                var next = rows.Select(x => Tables.Int(x, 5)).ToHashSet();
                foreach (var row in rows.Where(x => !next.Contains(Tables.Int(x, 0))))
                    u.Missions[Tables.Int(row, 0)] = new Mission { Id = Tables.Int(row, 0), Type = Tables.Int(row, 1) };
                u.MissionsSeeded = true;
            }
            var list = u.Missions.Values.OrderBy(m => m.Id)
                .Select(m => new JsonObject { ["mission_id"] = E(m.Id), ["type"] = E(m.Type), ["value"] = E(m.Value) });
            return Ok(new JsonObject { ["missions"] = Arr(list) });
        }

        JsonObject AddMission(Req r)
        {
            var u = r.User;
            int id = r.Int("orgmissionid");
            // Rewarded missions are refused before the table lookup, so their progress cannot be
            // reopened.
            if (u.MissionsDone.Contains(id)) throw Fail(2, $"mission {id} was rewarded already");
            // A mission not yet held is created with its type from the table; an id missing from
            // the table fails with 2 through MissionRow.
            if (!u.Missions.TryGetValue(id, out var m)) u.Missions[id] = m = new Mission { Id = id, Type = Tables.Int(MissionRow(id), 1) };
            // The reported value replaces the stored one (not a maximum), floored at 0.
            m.Value = Math.Max(0, r.Int("value"));
            return Ok(new JsonObject { ["orgmissionid"] = E(id), ["value"] = E(m.Value) });
        }

        JsonObject RewardMission(Req r)
        {
            var u = r.User;
            int id = r.Int("orgmissionid");
            if (!u.Missions.TryGetValue(id, out var m)) throw Fail(2, $"mission {id} is not on-going");
            var row = MissionRow(id);
            // A reward_type of 1 pays gems; every other value pays coins.
            int goal = Tables.Int(row, 2), kind = Tables.Int(row, 6) == 1 ? 1 : 0, amount = Tables.Int(row, 7);
            // The client keeps Level / PB missions' progress itself (MissionData.cs:219-224): read the characters.
            int value = m.Type == s.MissionTypeLevel ? Math.Max(m.Value, u.Characters.Values.Max(c => c.Level))
                : m.Type == s.MissionTypePBSkillLevel ? Math.Max(m.Value, u.Characters.Values.Max(c => c.PbSkill)) : m.Value;
            // For Level and PB missions the best character's level or pb skill counts even if the
            // client never reported it.
            if (value < goal) throw Fail(3, $"mission {id} is at {value} of {goal}");
            // The mission is closed before paying, so a retry after this point gets code 2 rather
            // than a second reward.
            u.Missions.Remove(id);
            u.MissionsDone.Add(id);
            int code = 0;
            // When the wallet cap refuses the reward it goes to the mailbox instead and the answer
            // code becomes 10, with the wallet unchanged.
            if (!Store.TryAdd(u, kind, amount)) { store.Give(u, kind, amount, "Mission reward", "GM"); code = 10; }  // 10: sent to the mailbox
            var answer = Wallet(u);
            answer["orgmissionid"] = E(id);
            return new JsonObject { ["success"] = code, ["reponse"] = answer };
        }

        // ---- daily missions (the table is ServerSettings.DailyMissions; rewards go to the mailbox) ----

        (int cycle, int day) DailyNow(User u)
        {
            // A fixed DailyToday setting always gives cycle 0 and that day.
            if (s.DailyToday is int today) return (0, today);
            // The cycle length is the highest day in the table, at least 1.
            int n = Math.Max(1, s.DailyMissions.Count == 0 ? 1 : s.DailyMissions.Max(d => d.Day));
            int days = (int)(Now.Date - u.Created.Date).TotalDays;
            // Days count from the user's creation date; with 7 days and a user made 10 days ago
            // this gives cycle 1, day 4.
            return (days / n, days % n + 1);
        }

        JsonObject DailyInfos(Req r)
        {
            var u = r.User;
            var (cycle, day) = DailyNow(u);
            // Today's progress row is made once per cycle, and only if the table has a mission for
            // today.
            if (s.DailyMissions.FirstOrDefault(d => d.Day == day) is DailyMission org && !u.Daily.Any(p => p.Cycle == cycle && p.OrgId == org.Id))
                store.NewDaily(u, org.Id, cycle);
            // Progress rows whose mission has left the table, or that belong to an earlier cycle,
            // are not listed.
            var ids = s.DailyMissions.Select(d => d.Id).ToHashSet();
            return Ok(new JsonObject
            {
                ["message"] = s.DailyMessage, ["today"] = E(day),
                ["org_missions"] = Arr(s.DailyMissions.Select(d => new JsonObject
                {
                    ["id"] = E(d.Id), ["day"] = E(d.Day), ["type"] = E(d.Type), ["goal"] = E(d.Goal),
                    ["reward_type"] = E(d.RewardType), ["reward_value"] = E(d.RewardValue),
                })),
                ["user_missions"] = Arr(u.Daily.Where(p => p.Cycle == cycle && ids.Contains(p.OrgId)).Select(p => new JsonObject
                {
                    ["id"] = E(p.Id), ["org_id"] = E(p.OrgId), ["iscomplete"] = E(p.Complete ? 1 : 0), ["value"] = E(p.Value),
                })),
            });
        }

        JsonObject DailyAdd(Req r)
        {
            var u = r.User;
            int id = r.Int("mission_id");
            var (cycle, day) = DailyNow(u);
            var p = u.Daily.FirstOrDefault(x => x.Id == id);
            var org = p == null ? null : s.DailyMissions.FirstOrDefault(d => d.Id == p.OrgId);
            // A row from yesterday, an earlier cycle or a mission no longer in the table gives 5,
            // telling the client to ask for DailyInfos again.
            if (org == null || p.Cycle != cycle || org.Day != day) throw Fail(5, $"{id} is not today's daily mission: ask for the missions again");
            if (!p.Complete)
            {
                // Progress never goes down and is capped at the goal: stored 4, reported 15, goal
                // 10 gives 10.
                p.Value = Math.Max(p.Value, Math.Min(r.Int("value"), org.Goal));
                // Because Complete is set here and checked at 462, the mailbox reward is given
                // once per row.
                if (p.Value >= org.Goal) { p.Complete = true; store.Give(u, org.RewardType, org.RewardValue, "Daily mission reward", "GM"); }
            }
            return Ok(new JsonObject { ["orgmissionid"] = E(org.Id), ["iscomplete"] = E(p.Complete ? 1 : 0), ["value"] = E(p.Value) });
        }

        // ---- events ----

        JsonObject EventBoards(Req r) => Ok(new JsonObject { ["board_ids"] = Arr(s.EventBoardIds.Select(id => new JsonObject { ["id"] = id })) });

        /// <summary>
        /// Ended events are left out, and the left time is whole seconds, rounded down.
        /// </summary>
        JsonObject Events(Req r) => Ok(new JsonObject
        {
            ["events"] = Arr(s.Events.Where(e => e.EndsUtc > Now).Select(e => new JsonObject
            {
                ["kind"] = E(e.Kind), ["lefttime"] = E((long)(e.EndsUtc - Now).TotalSeconds), ["mul"] = E(e.Mul),
            })),
        });

        // ---- presents (mailbox) ----

        static IEnumerable<Present> Live(User u) => u.Presents.Where(p => p.Expires > Now).OrderBy(p => p.Id).ToList();

        /// <summary>
        /// A present counts as new for its first day after being created.
        /// </summary>
        static JsonNode PresentJson(Present p) => new JsonObject
        {
            ["id"] = E(p.Id), ["kind"] = E(p.Kind), ["amount"] = E(p.Amount), ["message"] = E(p.Message), ["sender"] = E(p.Sender),
            ["isnew"] = E(Now - p.Created < TimeSpan.FromDays(1) ? 1 : 0), ["leftTime"] = E((long)(p.Expires - Now).TotalSeconds),
        };

        /// <summary>
        /// Expired presents are not counted, though they stay in u.Presents.
        /// </summary>
        JsonObject PresentCount(Req r) => Ok(new JsonObject { ["count"] = E(Live(r.User).Count()) });

        JsonObject PresentInfos(Req r) => Ok(new JsonObject { ["presents"] = Arr(Live(r.User).Select(PresentJson)) });

        JsonObject PresentGetOne(Req r)
        {
            var u = r.User;
            int id = r.Int("presentid");
            var p = Live(u).FirstOrDefault(x => x.Id == id) ?? throw Fail(2, $"present {id} is gone or expired");
            // A present that would pass the cap is answered with code 3 and the wallet, and stays
            // in the mailbox.
            if (!Store.TryAdd(u, p.Kind, p.Amount))
                return new JsonObject { ["success"] = 3, ["reponse"] = Wallet(u), ["error"] = "that would pass the cap" };
            u.Presents.Remove(p);
            var answer = Wallet(u);
            answer["id"] = E(id);
            return Ok(answer);
        }

        JsonObject PresentGetAll(Req r)
        {
            var u = r.User;
            int received = 0;
            // Live returns a list copy, so presents can be removed from u.Presents inside this
            // loop; they are taken in id order and any that would pass the cap are skipped.
            foreach (var p in Live(u))
                if (Store.TryAdd(u, p.Kind, p.Amount)) { u.Presents.Remove(p); received++; }
            var answer = Wallet(u);
            answer["received_count"] = E(received);
            // Presents left over because of the cap are listed again from a fresh Live call.
            answer["presents"] = Arr(Live(u).Select(PresentJson));
            return Ok(answer);
        }

        // ---- shop, ads, purchases ----

        JsonObject Exchange(Req r)
        {
            // The exchange is all or nothing: 5 gems at 100 coins per gem adds 500 coins only if
            // that stays within the cap, otherwise nothing changes.
            var u = r.User;
            int gem = r.Int("gem");
            if (gem <= 0) throw Fail(1, "gem must be positive");
            if (u.Ruby < gem) throw Fail(4, $"the user has {u.Ruby} gems, not {gem}");
            long coins = (long)gem * s.CoinsPerGem;
            if (u.Coin + coins > Store.CoinCap) throw Fail(5, $"{coins} more coins would pass {Store.CoinCap}");
            u.Ruby -= gem;
            u.Coin += coins;
            return Ok(Wallet(u));
        }

        JsonObject RewardGems(Req r)   // ads, video ads, offerwall: "amount" gems
        {
            var u = r.User;
            int amount = r.Int("amount");
            if (amount <= 0) throw Fail(1, "amount must be positive");
            if (!Store.TryAdd(u, 1, amount)) throw Fail(3, "that would pass the gem cap");
            return Ok(Wallet(u));
        }

        JsonObject Purchase(Req r) { Buy(r, out var u); return Ok(Wallet(u)); }

        /// <summary>
        /// Unlike Purchase, the coupon answer's "reponse" is just the encrypted number of gems
        /// granted, not an object.
        /// </summary>
        JsonObject Coupon(Req r) => new() { ["success"] = 0, ["reponse"] = E(Buy(r, out _)) };   // reponse = E(gems granted)

        int Buy(Req r, out User u)
        {
            u = r.User;
            int amount = r.Int("amount");
            string order = r.Dec("orderid");
            if (amount <= 0) throw Fail(1, "amount must be positive");
            // An order id is recorded only after the gems are added, so an order refused for the
            // cap can be sent again.
            if (u.Orders.Contains(order)) throw Fail(2, $"order {order} was used already");
            if (!Store.TryAdd(u, 1, amount)) throw Fail(3, "that would pass the gem cap");
            u.Orders.Add(order);
            return amount;
        }

        // ---- rankings (best scores; the season ends each Monday 00:00 UTC) ----

        JsonObject FriendRanking(Req r)
        {
            // The caller's Facebook id is stored first, so the caller appears with it in the
            // entries.
            var u = r.User;
            SetFacebook(u, r);
            var friends = r.DecAll("friends[]").Where(f => f != "").ToHashSet();
            // The pool is the caller plus users whose stored Facebook id is in the friends list;
            // empty ids are dropped so users without one are not matched.
            return Ranking(u, store.Users.Values.Where(x => x == u || friends.Contains(x.FacebookId)));
        }

        JsonObject GlobalRanking(Req r)
        {
            var u = r.User;
            SetFacebook(u, r);
            return Ranking(u, store.Users.Values);
        }

        static void SetFacebook(User u, Req r)
        {
            // The id is changed only when the "facebook" parameter is present and decrypts to a
            // non-empty value; otherwise the stored one is kept.
            string fb = r.Plain("facebook") == null ? null : r.Dec("facebook");
            if (!string.IsNullOrEmpty(fb)) u.FacebookId = fb;
        }

        static JsonObject Ranking(User me, IEnumerable<User> pool)
        {
            // Equal scores are ordered by user id, so the ranks stay the same from one call to the
            // next.
            var list = pool.OrderByDescending(x => x.BestScore).ThenBy(x => x.Id).ToList();
            // The close list starts one above the caller and is held inside the list: with 10
            // users, index 5 gives entries 4 to 6, index 0 gives 0 to 2, and index 9 gives 7 to 9.
            int at = list.IndexOf(me), start = Math.Clamp(at - 1, 0, Math.Max(0, list.Count - 3));
            JsonNode Entry(User x) => new JsonObject
            {
                ["id"] = E(x.Id), ["facebook_id"] = E(x.FacebookId ?? ""), ["rank"] = E(list.IndexOf(x) + 1), ["score"] = E(x.BestScore), ["name"] = x.Name,
            };
            int toMonday = ((int)DayOfWeek.Monday - (int)Now.DayOfWeek + 7) % 7;
            var seasonEnd = Now.Date.AddDays(toMonday == 0 ? 7 : toMonday);
            return Ok(new JsonObject
            {
                ["top3"] = Arr(list.Take(3).Select(Entry)), ["close3"] = Arr(list.Skip(start).Take(3).Select(Entry)),
                ["score"] = E(me.BestScore), ["lefttime"] = E((int)(seasonEnd - Now).TotalSeconds),
            });
        }
    }
}
