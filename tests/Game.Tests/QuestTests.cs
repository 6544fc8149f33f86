/*
 * Tests the kill-quest list, the story quests, DialogAction and the badges against a small world:
 * a HUD canvas, an analytics controller and a player whose RpgSystem receives XP rewards, while
 * coins are read back from RpgData. Kills are produced by damaging mobs assembled with Fill, and
 * story steps by moving the player into an NPC's trigger, running one frame and clicking the
 * dialog's next button. World must run first in each test, since Visit, Leave and every XP
 * assertion use the rpg it sets. Most assertions check exact coin and XP totals after each step,
 * so the rewards below are chosen to be told apart.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Velnotia;
using Velnotia.SimEngine;
using Xunit;
using M = BadgesController.MissionType;

public class QuestTests : GameTest
{
    /// <summary>
    /// Set by World; AssertBadge reads the badge window and labels from it.
    /// </summary>
    CanvasController canvas;
    /// <summary>
    /// Set by World; Visit and Leave move its transform, and XP assertions read its TotalXp.
    /// </summary>
    RpgSystem rpg;

    /// <summary>The HUD, analytics and a minimal player whose RpgSystem takes the rewards.</summary>
    void World(int xpPerLevel = 1000)
    {
        canvas = BuildCanvas();
        new GameObject("Managers").AddComponent<AnalyticsController>();
        // The player is built inactive and activated only after every component is added and set,
        // so its start-up code already sees the XP table.
        var go = Hidden("Player");
        rpg = go.AddComponent<RpgSystem>();
        (rpg.xpPerLevel, rpg.isLevelsEndless) = (new[] { xpPerLevel }, true);
        go.AddComponent<RpgPlayerController>().enabled = false;
        go.AddComponent<Collider>();
        go.SetActive(true);
    }

    /// <summary>
    /// A SimpleQuest wanting count kills of item; the field name itemNAme is the quest type's own.
    /// </summary>
    static SimpleQuestSystem.SimpleQuest Kill(string item, int count, int xp, int coins) =>
        new SimpleQuestSystem.SimpleQuest { itemNAme = new ItemName { name = item }, killCount = count, xpReward = xp, coinsReward = coins };

    /// <summary>
    /// Single throws unless exactly one live view has this id, so each call also checks that the
    /// list shows the quest once.
    /// </summary>
    static SimleQuestView View(int id) => Object.FindObjectsOfType<SimleQuestView>().Single(v => v.questId == id);

    /// <summary>
    /// Ids of every live quest view; the tests compare the result with exact arrays.
    /// </summary>
    static int[] Shown() => Object.FindObjectsOfType<SimleQuestView>().Select(v => v.questId).ToArray();

    /// <summary>
    /// A killable mob carrying a QuestItem for item; it starts far out at z 500, and tests that
    /// need it next to a trigger move it afterwards.
    /// </summary>
    static MobAi Mob(string item)
    {
        var go = Hidden(item);
        go.transform.position = new Vector3(0, 0, 500);
        var mob = go.AddComponent<MobAi>();
        Fill(mob);
        Fill(go.AddComponent<HealthBarWorld>());
        Fill(go.AddComponent<MapMarker>());
        go.AddComponent<AnimalMotor>();
        go.AddComponent<Collider>();
        // The QuestItem's name is the kill counter that this mob's death adds to.
        go.AddComponent<QuestItem>().name = new ItemName { name = item };
        // Health 10 lets one takeDamage(10) kill the mob.
        go.GetComponent<Stats>().health = 10;
        go.SetActive(true);
        return mob;
    }

    /// <summary>Kill quests: counting kills, the list, claiming and the next quest.</summary>
    [Fact]
    public void KillQuestsCountShowAndClaim()
    {
        World();
        var qs = Build<SimpleQuestSystem>();
        // Four quests with different rewards; only ids 0 to 2 are shown at first, and id 3 wants
        // one wolf, so one leftover wolf kill can complete it.
        qs.questDb = new[] { Kill("wolf", 2, 20, 10), Kill("bear", 1, 5, 5), Kill("hare", 1, 5, 5), Kill("wolf", 1, 7, 3) };
        var prefab = Hidden("QuestView");
        prefab.AddComponent<RectTransform>();
        Fill(prefab.AddComponent<SimleQuestView>());
        EngineHost.MakePrefab(prefab).SetActive(true);
        var lgo = Hidden("QuestList");
        var list = lgo.AddComponent<QuestListController>();
        list.questViewPrefab = prefab;
        Fill(list);
        lgo.SetActive(true);
        var wolves = new[] { Mob("wolf"), Mob("wolf"), Mob("wolf") };
        // One frame lets the components' start-up run, which fills the list.
        EngineHost.Frame();

        Assert.Equal(new[] { 0, 1, 2 }, qs.GetCurrentQuestIds());
        Assert.Equal(new[] { 0, 1, 2 }, Shown());
        Assert.Equal("0/2", View(0).itemCounter.text);
        // Quest 1 (one bear) has no kills yet, so claiming it logs an error and changes neither
        // coins nor the quest list.
        View(1).Claim();
        Assert.Contains("Error: Trying to claim incompleted quest", EngineHost.Log);
        Assert.Equal(0, RpgData.CoinsAmount);
        Assert.Equal(new[] { 0, 1, 2 }, qs.GetCurrentQuestIds());

        wolves[0].LS.takeDamage(10);
        Assert.Equal("1/2", View(0).itemCounter.text);
        Assert.False(View(0).claimBtn.activeSelf);
        // Three wolf kills against quest 0's two: the counter reaches 3, quest 0 becomes
        // claimable, its counter hides and the HUD's quest button pulses.
        wolves[1].LS.takeDamage(10);
        wolves[2].LS.takeDamage(10);
        Assert.Equal(3, qs.GetItemCount("wolf"));
        Assert.Equal(0, qs.GetItemCount("bear"));
        Assert.True(View(0).claimBtn.activeSelf);
        Assert.False(View(0).itemCounter.gameObject.activeSelf);
        Assert.True(canvas.questBtnPulse.activeSelf);

        // Claiming quest 0 pays 10 coins and 20 XP and spends 2 of the 3 wolf kills, leaving 1;
        // quest 3 takes the freed slot and is claimable at once with that one kill.
        View(0).Claim();
        EngineHost.Frame();
        Assert.Equal(10, RpgData.CoinsAmount);
        Assert.Equal(20, rpg.TotalXp);
        Assert.Equal(1, qs.GetItemCount("wolf"));
        Assert.Equal(new[] { 1, 2, 3 }, Shown());
        Assert.True(View(3).claimBtn.activeSelf);

        // Claiming quest 3 spends the last wolf kill (coins 10+3=13, XP 20+7=27), and quest 0
        // comes back at the end of the list with its counter at 0/2.
        View(3).Claim();
        EngineHost.Frame();
        Assert.Equal(new[] { 1, 2, 0 }, qs.GetCurrentQuestIds());
        Assert.Equal(new[] { 1, 2, 0 }, Shown());
        Assert.Equal("0/2", View(0).itemCounter.text);
        Assert.Equal(13, RpgData.CoinsAmount);
        Assert.Equal(27, rpg.TotalXp);
    }

    /// <summary>Kill quests: a kill counts once however many quests want it, and not at all when none does.</summary>
    [Fact]
    public void KillCountsOnceAndOnlyForWantedItems()
    {
        World();
        var qs = Build<SimpleQuestSystem>();
        // Two quests want wolves and none wants foxes, so the test sees whether one kill is
        // counted twice or counted at all.
        qs.questDb = new[] { Kill("bear", 1, 1, 1), Kill("wolf", 3, 1, 1), Kill("wolf", 2, 1, 1) };
        var item = Build<QuestItem>();
        foreach (var name in new[] { "wolf", "fox" })
        {
            item.name = new ItemName { name = name };
            // RewardItem stands in for a mob's death; RpgData records the kill for any name,
            // wanted or not.
            item.RewardItem();
            Assert.Equal(1, RpgData.GetKilled(item.name));
        }
        // The wolf kill adds 1 even though two quests want wolves, the fox adds 0, while RpgData's
        // total still counts both kills as 2.
        Assert.Equal(1, qs.GetItemCount("wolf"));
        Assert.Equal(0, qs.GetItemCount("fox"));
        Assert.Equal(2, RpgData.TotalKilled);
    }

    static DialogName D(string name) => new DialogName { name = name };

    static NpcName N(string name) => new NpcName { name = name };

    /// <summary>
    /// A TALK quest whose start, talk and end dialogs get the ids "s", "t" and "e" plus tag, so the
    /// shown text tells which dialog is running.
    /// </summary>
    static Quest Story(string giver, string target, string tag, int xp, int coins) => new Quest
    {
        npcName = N(giver), talkTarget = N(target), type = Quest.QuestType.TALK, Experience = xp, Coins = coins,
        startDialog = D("s" + tag), talkDialog = D("t" + tag), endDialog = D("e" + tag)
    };

    /// <summary>The dialog controller with two lines for each id, the camera, and the dialog window.</summary>
    static BasicDialogView Dialogs(params string[] ids)
    {
        var dc = Build<DialogController>();
        // Each dialog has two lines, "id 1" and "id 2", so a test can see both the dialog and the
        // line currently shown.
        foreach (var id in ids) dc.dialogs.Add(new DialogController.Dialog { id = id, lines = { id + " 1", id + " 2" } });
        Build<RpgCameraController>();
        var view = Build<BasicDialogView>();
        // The window starts hidden, so a later activeSelf of true means a trigger opened a dialog.
        view.window.SetActive(false);
        return view;
    }

    static void Finish(BasicDialogView view)
    {
        // Clicks next until the window closes; the cap of five clicks makes a dialog that never
        // closes fail the next assertion instead of looping forever.
        for (int i = 0; i < 5 && view.window.activeSelf; i++) EngineHost.Click(view.nextButton);
    }

    /// <summary>The player walks into the object's trigger.</summary>
    void Visit(Component c)
    {
        // Half a unit along x puts the player inside the object's trigger; the frame lets the
        // trigger fire.
        rpg.transform.position = c.transform.position + new Vector3(0.5f, 0, 0);
        EngineHost.Frame();
    }

    void Leave()
    {
        // Moves the player far from every trigger at z 0, so the next Visit counts as a new entry.
        rpg.transform.position = new Vector3(0, 0, -50);
        EngineHost.Frame();
    }

    static NpcController Npc(string name, float x, params string[] idle)
    {
        var go = Hidden(name);
        go.transform.position = new Vector3(x, 0, 0);
        var npc = go.AddComponent<NpcController>();
        npc.npcName = N(name);
        npc.idleDialogs = idle.Select(D).ToList();
        // The two sprites are compared by reference: Marked expects the map marker to hold the
        // quest sprite.
        npc.regular = new Sprite();
        npc.quest = new Sprite();
        Fill(npc);
        Fill(go.GetComponent<MapMarker>());
        go.AddComponent<Collider>().isTrigger = true;
        go.SetActive(true);
        return npc;
    }

    /// <summary>
    /// An NPC counts as marked only when its sign shows and its map marker uses the quest sprite.
    /// </summary>
    static bool Marked(NpcController npc) =>
        npc.sign.activeSelf && npc.GetComponent<MapMarker>().MarkerImage.sprite == npc.quest;

    /// <summary>Story quests: start, talk target, close with rewards, next quest, idle lines.</summary>
    [Fact]
    public void StoryQuestGoesFromGiverToTargetAndBack()
    {
        World();
        var view = Dialogs("s0", "t0", "e0", "s1", "idle");
        var data = ScriptableObject.CreateInstance<QuestData>();
        data.quests.Add(Story("Elder", "Fox", "0", 30, 40));
        data.quests.Add(Story("Fox", "Elder", "1", 1, 1));
        var qc = Build<QuestController>();
        qc.questData = data;
        var elder = Npc("Elder", 10, "idle");
        var fox = Npc("Fox", 20);
        EngineHost.Frame();
        Assert.True(Marked(elder));
        Assert.False(fox.sign.activeSelf);
        Assert.Same(fox.regular, fox.GetComponent<MapMarker>().MarkerImage.sprite);
        // A mob standing in the elder's trigger must not open a dialog; only the player's entry
        // does.
        Mob("wolf").transform.position = elder.transform.position;
        EngineHost.Frame();
        Assert.False(view.window.activeSelf);

        Visit(elder);
        Assert.True(view.window.activeSelf);
        Assert.Equal("s0 1", view.text.text);
        EngineHost.Click(view.nextButton);
        Assert.Equal("s0 2", view.text.text);
        Finish(view);
        Assert.Equal(QuestController.QuestState.QUEST_ACTIVE, qc.GetCurrentQuestState());
        Assert.False(elder.sign.activeSelf);
        Assert.True(Marked(fox));

        Leave();
        Visit(fox);
        Assert.Equal("t0 1", view.text.text);
        Finish(view);
        // Talking to Fox completes quest 0 and moves the marker back to the giver, Elder.
        Assert.Equal(QuestController.QuestState.QUEST_COMPLETED, qc.GetCurrentQuestState());
        Assert.True(Marked(elder));

        Leave();
        Visit(elder);
        Assert.Equal("e0 1", view.text.text);
        // Closing quest 0 pays 40 coins and 30 XP and makes quest 1 current; Fox gives that one,
        // so Fox is marked and Elder is not.
        Finish(view);
        Assert.Equal(40, RpgData.CoinsAmount);
        Assert.Equal(30, rpg.TotalXp);
        Assert.Same(data.quests[1], qc.CurrentQuest);
        Assert.Equal(QuestController.QuestState.QUEST_AVAILABLE, qc.GetCurrentQuestState());
        Assert.True(Marked(fox));
        Assert.False(elder.sign.activeSelf);

        Leave();
        Visit(elder);
        // Elder has no part in quest 1, so he speaks his idle line and the quest state stays the
        // same.
        Assert.Equal("idle 1", view.text.text);
        Finish(view);
        Assert.Equal(QuestController.QuestState.QUEST_AVAILABLE, qc.GetCurrentQuestState());
        Assert.Same(data.quests[1], qc.CurrentQuest);
    }

    /// <summary>Story quests: a collect quest counts only its item's kills, then the giver closes it with its reward.</summary>
    [Fact]
    public void CollectQuestCompletesOnItsItemsKills()
    {
        World();
        var view = Dialogs("s0", "e0");
        // Kill quests want only bears here, so the wolf and fox kills below reach the collect
        // quest without being spent by the list.
        Build<SimpleQuestSystem>().questDb = new[] { Kill("bear", 1, 0, 0), Kill("bear", 1, 0, 0), Kill("bear", 1, 0, 0) };
        var quest = Story("Elder", "Elder", "0", 30, 40);
        quest.type = Quest.QuestType.QUEST_COLLECT;
        quest.items.Add(new QuestItems { item = new ItemName { name = "wolf" }, count = 2 });
        var qc = Build<QuestController>();
        qc.questData = ScriptableObject.CreateInstance<QuestData>();
        qc.questData.quests.Add(quest);
        var elder = Npc("Elder", 10);
        var mobs = new[] { Mob("wolf"), Mob("fox"), Mob("wolf") };
        Visit(elder);
        Finish(view);
        // The first two mobs are a wolf and a fox: one kill of the quest's item out of 2, so the
        // quest stays active.
        foreach (var mob in mobs.Take(2)) mob.LS.takeDamage(10);
        Assert.Equal(QuestController.QuestState.QUEST_ACTIVE, qc.GetCurrentQuestState());
        // The second wolf makes 2 of 2, and the quest completes without visiting the giver.
        mobs[2].LS.takeDamage(10);
        Assert.Equal(QuestController.QuestState.QUEST_COMPLETED, qc.GetCurrentQuestState());
        Leave();
        Visit(elder);
        Finish(view);
        Assert.Equal((40, 30), (RpgData.CoinsAmount, rpg.TotalXp));
        // The only quest is closed, so there is no current quest after it.
        Assert.Null(qc.CurrentQuest);
    }

    /// <summary>Story quests: past the last quest, NPCs show no sign and say nothing, not even idle lines.</summary>
    [Fact]
    public void NoStoryAfterLastQuest()
    {
        World();
        var view = Dialogs("s0", "idle");
        var qc = Build<QuestController>();
        qc.questData = ScriptableObject.CreateInstance<QuestData>();
        qc.questData.quests.Add(Story("Elder", "Fox", "0", 3, 4));
        // Closing the quest directly pays its 4 coins and moves past the last quest.
        qc.SetCurrentQuestState(QuestController.QuestState.QUEST_CLOSED);
        Assert.Equal(4, RpgData.CoinsAmount);
        Assert.Null(qc.CurrentQuest);
        var elder = Npc("Elder", 10, "idle");
        EngineHost.Frame();
        Assert.False(elder.sign.activeSelf);
        Visit(elder);
        Assert.False(view.window.activeSelf);
    }

    /// <summary>Story quests: a DialogAction's states through its start and end dialogs.</summary>
    [Fact]
    public void DialogActionRunsThroughItsStates()
    {
        World();
        var view = Dialogs("a0", "a1");
        var go = Hidden("Cave");
        go.transform.position = new Vector3(30, 0, 0);
        var act = go.AddComponent<DialogAction>();
        Fill(act);
        act.startDialog = D("a0");
        act.endDialog = D("a1");
        act.onActionStarted = new UnityEvent();
        act.onActionOver = new UnityEvent();
        int started = 0, over = 0;
        act.onActionStarted.AddListener(() => started++);
        act.onActionOver.AddListener(() => over++);
        go.AddComponent<Collider>().isTrigger = true;
        go.SetActive(true);
        // A mob in the cave's trigger leaves the window shut; the sign already shows before any
        // visit.
        Mob("wolf").transform.position = go.transform.position;
        EngineHost.Frame();
        Assert.True(act.sign.activeSelf && !view.window.activeSelf);

        Visit(act);
        Assert.Equal("a0 1", view.text.text);
        Finish(view);
        Assert.Equal((1, 0), (started, over));
        Assert.False(act.sign.activeSelf);
        // Once the action has started, visiting again opens nothing until CompleteAction.
        Leave();
        Visit(act);
        Assert.False(view.window.activeSelf);

        act.CompleteAction();
        Assert.True(act.sign.activeSelf);
        Leave();
        Visit(act);
        Assert.Equal("a1 1", view.text.text);
        Finish(view);
        Assert.Equal((1, 1), (started, over));
        // After the end dialog the action is over: the sign hides and further visits open nothing.
        Assert.False(act.sign.activeSelf);
        Leave();
        Visit(act);
        Assert.False(view.window.activeSelf);
    }

    static BadgesController Badges()
    {
        var b = Build<BadgesController>();
        // Rewards grow tenfold per badge (coins 1, 10, 100, 1000, 10000, and twice that in XP), so
        // every cumulative total shows exactly which badges paid out.
        int n = 1;
        foreach (var t in new[] { M.KILLED_FIRST, M.KILLED_20, M.REACHED_50, M.REACHED_100, M.OPEN_ROCK })
        {
            b.BadgeDatas.Add(new BadgesController.BadgeData { type = t, titleKey = t + "Key", descriptionKey = t + "Desc", image = new Sprite(), coins = n, experiance = n * 2 });
            n *= 10;
        }
        return b;
    }

    void AssertBadge(M type, int coins)
    {
        Assert.Equal(coins, RpgData.CoinsAmount);
        Assert.True(canvas.badgeWindow.activeSelf);
        Assert.Equal(type + "Key", canvas.badgeTitleLabel.text);
        Assert.Equal(BadgesController.Instance.GetBadgetData(type).coins.ToString(), canvas.badgeCoinsLabel.text);
        canvas.badgeWindow.SetActive(false);
    }

    /// <summary>Badges: kills, levels and mission stats give each badge once and show it.</summary>
    [Fact]
    public void BadgesRewardOnceAndShow()
    {
        World(10);
        Badges();
        var wolf = new ItemName { name = "wolf" };
        RpgData.AddKilled(wolf);
        AssertBadge(M.KILLED_FIRST, 1);
        Assert.Equal(2, rpg.TotalXp);
        // Kills 2 to 19 give no badge; the 20th gives KILLED_20 (coins 1+10=11, XP 2+20=22), and
        // the 21st gives nothing more.
        for (int i = 2; i < 20; i++) RpgData.AddKilled(wolf);
        Assert.False(canvas.badgeWindow.activeSelf);
        RpgData.AddKilled(wolf);
        AssertBadge(M.KILLED_20, 11);
        Assert.Equal(22, rpg.TotalXp);
        RpgData.AddKilled(wolf);
        Assert.Equal(11, RpgData.CoinsAmount);

        // 522 XP at 10 per level passes level 50, which pays REACHED_50: 100 coins and 200 XP.
        rpg.IncXp(500);
        AssertBadge(M.REACHED_50, 111);
        Assert.True(RpgData.IsAlreadyReached50Lvl);
        Assert.False(RpgData.IsAlreadyReached100Lvl);
        rpg.IncXp(600);
        AssertBadge(M.REACHED_100, 1111);
        Assert.True(RpgData.IsAlreadyReached100Lvl);
        // XP sum: 22 from kill badges, 500 added, 200 from REACHED_50, 600 added and 2000 from
        // REACHED_100.
        Assert.Equal(22 + 500 + 200 + 600 + 2000, rpg.TotalXp);
        Assert.True(rpg.CurrentLevel >= 100);

        // Setting the rock flag alone gives OPEN_ROCK, taking coins to 11111.
        RpgData.Rock = true;
        AssertBadge(M.OPEN_ROCK, 11111);
    }

    static AchivmentsButtonController Button(M type, int killed = 0)
    {
        // The button object stays inactive until its type and kill count are set, so its start-up
        // code sees them.
        var go = Hidden(type.ToString());
        go.AddComponent<Image>();
        var btn = go.AddComponent<AchivmentsButtonController>();
        btn.missionType = type;
        btn.KilledEnemies = killed;
        go.SetActive(true);
        return btn;
    }

    /// <summary>Badges: the achievements buttons show locked badges dim and open the detail panel.</summary>
    [Fact]
    public void AchievementButtonsShowStateAndDetails()
    {
        World();
        RpgData.TotalKilled = 20;
        var b = Badges();
        var detail = Build<AchivmentController>();
        foreach (var t in new[] { detail.Title, detail.Description, detail.DoneOrNot }) t.gameObject.AddComponent<I2.Loc.Localize>();
        var kills = Button(M.KILLED_20, 20);
        var rock = Button(M.OPEN_ROCK);
        // KILLED_20 is reached with 20 kills and shows at full alpha; OPEN_ROCK is locked and
        // shows at 0.30.
        Assert.Equal(1f, kills.GetComponent<Image>().color.a);
        Assert.Equal(0.30f, rock.GetComponent<Image>().color.a);
        Assert.Same(b.GetBadgetData(M.OPEN_ROCK).image, rock.GetComponent<Image>().sprite);

        EngineHost.Click(rock.GetComponent<Button>());
        Assert.Equal("OPEN_ROCKKey", detail.Title.text);
        Assert.Equal("OPEN_ROCKDesc", detail.Description.text);
        // OPEN_ROCK is the fifth badge: 10000 coins and twice that, 20000, in XP.
        Assert.Equal("20000", detail.RewardXp.text);
        Assert.Equal("10000", detail.RewardCoins.text);
        Assert.False(detail.DoneOrNotRoot.activeSelf);
        Assert.Same(rock.GetComponent<Image>().sprite, detail.Image.sprite);
        Assert.Equal(1f, detail.Image.color.a);

        EngineHost.Click(kills.GetComponent<Button>());
        Assert.Equal("KILLED_20Key", detail.Title.text);
        // For an unlocked badge the detail panel shows its done row, reading "Unlocked".
        Assert.True(detail.DoneOrNotRoot.activeSelf);
        Assert.Equal("Unlocked", detail.DoneOrNot.text);
    }
}
