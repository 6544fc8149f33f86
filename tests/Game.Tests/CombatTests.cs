/*
 * Runs the game's combat, progression, vitals, camera, hint and effect components through whole
 * frames and checks what they produce. Desert builds one scene per test: the managers, the HUD
 * canvas, the actions, a quest list, a 400 × 400 ground and a configured player. Spawn adds mobs
 * through an AnimalSpawner that reuses one prefab. Each test calls game actions, sends by hand the
 * messages that animations and pointers would send, moves time with Frame, RunSeconds or
 * RunFrames, and then asserts on health, energy, XP, HUD widgets and the analytics lines kept in
 * Tapjoy.Sent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Velnotia;
using Velnotia.SimEngine;
using Xunit;
using static UnityEngine.EngineHost;

/// <summary>
/// Each test sets up its own scene through Desert or builds objects directly; the fields below hold
/// that scene's player and mob prefab.
/// </summary>
public class CombatTests : GameTest
{
    RpgPlayerController P;
    /// <summary>
    /// Built on the first Spawn and reused by every later spawner in the same test instance.
    /// </summary>
    GameObject _mobPrefab;
    RpgSystem R => P.RPGSYS;
    /// <summary>
    /// A new ItemName is made on each read; the quest, the mob's QuestItem and the kill count all
    /// use the name "jackal".
    /// </summary>
    static ItemName Jackal => new ItemName { name = "jackal" };
    static GeneralActions GA => GeneralActions.Instance;
    static CanvasController Hud => CanvasController.Instance;

    /// <summary>
    /// The seed is set first, so that mob placement, wandering and crit rolls repeat from run to
    /// run.
    /// </summary>
    void Desert(string scene = "desert_scene")
    {
        Random.InitState(7);
        SceneManager.LoadScene(scene);
        LaunchScenes.BuildManagers();
        // The video window starts hidden, so the death test can see it appear.
        Build<GameController>().watchVideoWindow.SetActive(false);
        BuildCanvas();
        Build<GeneralActions>(fill: false);
        Build<PlayerInputController>();
        Build<PlayerPosMarker>();
        var quest = new SimpleQuestSystem.SimpleQuest { itemNAme = Jackal, killCount = 5 };
        // Three equal quests, each for five jackal kills.
        Build<SimpleQuestSystem>(fill: false).questDb = new[] { quest, quest, quest };
        // The ground box is 400 × 400 and sits just below y = 0, so its top surface is at 0.
        var ground = new GameObject("Ground").AddComponent<Collider>();
        (ground.center, ground.size) = (V(0, -0.5f, 0), V(400, 1, 400));
        var go = Hidden("Player");
        go.tag = "Player";
        var s = go.AddComponent<Stats>();
        (s.attack, s.health, s.rewardXp, s.rewardMana, s.rewardHealth) = (20, 100, 10, 20, 15);
        (s.hitDistance, s.hitAngle, s.walkSpeed, s.runSpeed) = (3, 60, 2, 5);
        go.AddComponent<ObjectId>().Id = "player";
        var rpg = go.AddComponent<RpgSystem>();
        (rpg.xpPerLevel, rpg.ptsPerLevel, rpg.isLevelsEndless) = (new[] { 100, 150, 200 }, 2, true);
        go.AddComponent<AnimalMotor>();
        go.AddComponent<PlayerMachine>();
        go.AddComponent<Collider>();
        P = go.AddComponent<RpgPlayerController>();
        (P.healthPerPoint, P.attackPerPoint, P.manaPerLevel, P.maxMana) = (10, 5, 10, 100);
        P.damageLabelPrefab = LabelPrefab();
        // Each named public field of the controller gets its own child TextMesh object, found by
        // reflection from the field's name, so a renamed field makes GetField return null here.
        foreach (var f in new[] { "experienceRewardLabel", "manaRewardLabel", "healthRewardLabel", "incAttackFxPrefab", "levelUpPrefab", "shield" })
            typeof(RpgPlayerController).GetField(f).SetValue(P, Child<TextMesh>(f, go).gameObject);
        // Activation comes last, after every field is set.
        go.SetActive(true);
    }

    static GameObject LabelPrefab()
    {
        // The DamageLabel sits on a child TextMesh; Labels later reads that text.
        var wrap = MakePrefab(new GameObject("DamageLabel"));
        Child<TextMesh>("Text", wrap).gameObject.AddComponent<DamageLabel>();
        return wrap;
    }

    static GameObject MobPrefab()
    {
        var go = Hidden("Jackal");
        var s = go.AddComponent<Stats>();
        (s.attack, s.health, s.hitDistance, s.senseDistance, s.walkSpeed, s.runSpeed) = (10, 40, 2, 1, 1, 3);
        go.AddComponent<AnimalMotor>();
        go.AddComponent<Collider>();
        Fill(go.AddComponent<HealthBarWorld>());
        Fill(go.AddComponent<MapMarker>());
        go.GetComponent<MapMarker>().markerSprite = new Sprite();
        go.AddComponent<QuestItem>().name = Jackal;
        go.AddComponent<MobAi>();
        MakePrefab(go).SetActive(true);
        return go;
    }

    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

    static void Near(Vector3 a, Vector3 b) => Assert.True(Vector3.Distance(a, b) < 0.01f);

    static MobAi[] Mobs() => Object.FindObjectsOfType<MobAi>();

    /// <summary>
    /// Finds the new mob by comparing all MobAi objects before and after the spawner is activated;
    /// Single throws unless exactly one new mob appeared.
    /// </summary>
    MobAi Spawn(float x, float z)
    {
        var before = Mobs();
        var go = Hidden("Spawner");
        go.transform.position = V(x, 0, z);
        var sp = go.AddComponent<AnimalSpawner>();
        (sp.animalPrefab, sp.width, sp.height, sp.count) = (_mobPrefab ??= MobPrefab(), 0, 0, 1);
        go.SetActive(true);
        return Mobs().Except(before).Single();
    }

    /// <summary>
    /// The hit is only resolved by the OnAttack message that the test sends after one frame, with 1
    /// as its argument; PlayerAttack alone does no damage in these asserts.
    /// </summary>
    void Attack()
    {
        GA.PlayerAttack();
        Frame();
        SendMessage(P.gameObject, "OnAttack", 1f);
    }

    (int, int) HpEnergy() => (P.LS.CurrentHealth, P.CurrentMana());

    /// <summary>
    /// The texts of every damage label still alive, such as "-8" or "Crit! -10".
    /// </summary>
    static string[] Labels() => Object.FindObjectsOfType<DamageLabel>().Select(l => l.GetComponent<TextMesh>().text).ToArray();

    static void Pointer(GameObject go, string message) => SendMessage(go, message, new PointerEventData());

    /// <summary>
    /// One touch at (x, y) that moved dx since the last frame, for the pinch and turn checks.
    /// </summary>
    static Touch T(float x, float y, float dx = 0) => new Touch { position = new Vector2(x, y), deltaPosition = new Vector2(dx, 0) };

    /// <summary>
    /// A trigger box with no other component, which a test gives a role such as water, hint or NPC.
    /// </summary>
    static GameObject Trigger(string name, Vector3 at, Vector3 size)
    {
        var c = new GameObject(name).AddComponent<Collider>();
        (c.transform.position, c.size, c.isTrigger) = (at, size, true);
        return c.gameObject;
    }

    /// Progression: levels by the XP table restore vitals, reach analytics and give points that raise stats; skills unlock.
    [Fact]
    public void XpRaisesLevelsAndPointsRaiseStats()
    {
        // The XP table is 100, 150, 200, with 2 points per level.
        Desert();
        var button = new GameObject("SkillButton");
        button.AddComponent<Image>();
        var rule = button.AddComponent<PowerUpButtonRuleController>();
        (rule.LevelToAllowedUseThisSkill, rule._activeColor, rule._inActiveColor) = (3, Color.green, Color.red);
        Frame();
        // The skill button needs level 3, so it is off at level 1.
        Assert.False(button.GetComponent<Button>().enabled);
        P.LS.takeDamage(50);
        P.ReduceMana(60);
        // With the multiplier at 2, IncXp(130) gives 260: 100 reaches level 2 and 150 reaches
        // level 3, which leaves 10 of 200 and 4 free points.
        RpgData.MultyplierCoinsAndExperience = 2;
        R.IncXp(130);
        Assert.Equal((3, 10, 200, 4), (R.CurrentLevel, R.CurrentXp, R.MaxXp, R.FreePts));
        // A level-up restores the 50 health and 60 energy lost above.
        Assert.Equal((100, 100, 1f, 1f), (P.LS.CurrentHealth, P.CurrentMana(), Hud.playerHealthBar.progress, Hud.playerManaBar.progress));
        Assert.Equal((true, Color.green), (button.GetComponent<Button>().enabled, button.GetComponent<Image>().color));
        R.IncXp(150);
        // 150 doubled is 300, and 10 + 300 − 200 leaves 110 at level 4; past the table's end each
        // level needs its last entry, 200.
        Assert.Equal((4, 110, 200, 6), (R.CurrentLevel, R.CurrentXp, R.MaxXp, R.FreePts));
        Assert.Equal(("4", true), (Hud.playerLevelLabel.text, Hud.levelUpHighlight.activeSelf));
        // 110 / 200 = 0.55.
        Assert.Equal(0.55f, Hud.playerXpBar.progress, 3);
        Assert.Equal(new[] { "SetUserLevel 2", "SetUserLevel 3", "SetUserLevel 4" }, Tapjoy.Sent.Where(s => s.StartsWith("SetUserLevel")));
        GA.AddVitalityPoint();
        GA.AddVIntelligencePoint();
        GA.AddStrengthPoint();
        // One point each gives 100 + 10 health, 100 + 10 energy and 20 + 5 attack, and leaves 6 −
        // 3 = 3 free points.
        Assert.Equal((110, 110, 25), (P.LS.MaxHealth, P.MaxMana(), P.GetCurrentAttack()));
        Assert.Equal(new[] { "3", "1", "1", "1" }, new[] { Hud.freePtsLabel, Hud.vitalityLabel, Hud.intelligenceLabel, Hud.strengthLabel }.Select(l => l.text));
        // The current health of 100 is now shown out of 110.
        Assert.Equal(100f / 110f, Hud.playerHealthBar.progress, 3);
    }

    /// Vitals: potions, regeneration, the shield, running's drain, the mana skill.
    [Fact]
    public void VitalsRestoreDrainAndShield()
    {
        Desert();
        var skill = Build<ManaSkillButton>(fill: false);
        (skill.manaCost, skill.onSkillUsed) = (30, new UnityEvent());
        skill.onSkillUsed.AddListener(GA.IncPlayerAttack);
        Frame();
        (P.restoreHpSpeed, P.restoreManaSpeed, P.reduceManaRunningSpeed) = (0, 0, 40);
        P.LS.takeDamage(95);
        P.ReduceMana(100);
        GA.UseHealthPotion();
        GA.UserManaPotion();
        // 95 damage leaves 5 health and the energy is at 0; the asserted values then step by 30
        // health and 10 energy: 5 → 35 → 65 → 95 and 0 → 10 → 20 → 30.
        Assert.Equal((35, 10), HpEnergy());
        RunSeconds(1.05f);
        Assert.Equal((65, 20), HpEnergy());
        RunSeconds(2.1f);
        Assert.Equal((95, 30), HpEnergy());
        (P.restoreHpSpeed, P.restoreManaSpeed) = (1.5f, 1);
        RunFrames(4, 0.5f);
        // Four frames of 0.5 s are 2 s: 95 + 1.5 × 2 = 98 health and 30 + 1 × 2 = 32 energy.
        Assert.Equal((98, 32), HpEnergy());
        GA.EnablePlayerSheild(true);
        P.LS.takeDamage(50);
        // The active shield absorbs the whole hit.
        Assert.Equal((98, true), (P.LS.CurrentHealth, P.shield.activeSelf));
        GA.EnablePlayerSheild(false);
        P.LS.takeDamage(50);
        Assert.Equal((48, false), (P.LS.CurrentHealth, P.shield.activeSelf));
        P.restoreManaSpeed = 0;
        GA.SetRuningStateToOpposite();
        SetAxis("Vertical", 1);
        RunSeconds(1.5f);
        // A drain of 40 a second for 1.5 s takes more than the 32 energy; at 0 energy running
        // switches off.
        Assert.Equal((0, false), (P.CurrentMana(), R.IsRunning));
        SetAxis("Vertical", 0);
        P.AddMana(40);
        Click(skill.GetComponent<Button>());
        // A cost of 30 leaves 10 of the 40 energy, and IncPlayerAttack, wired to onSkillUsed,
        // takes attack from 20 to 30.
        Assert.Equal((10, 30), (P.CurrentMana(), P.STATS.attack));
        Click(skill.GetComponent<Button>());
        // With 10 energy under the cost of 30, nothing changes and the hint label shows the
        // refusal.
        Assert.Equal((10, 30, "Not enough energy"), (P.CurrentMana(), P.STATS.attack, Hud.actionHintLabel.text));
    }

    /// Combat: the attack hits the nearest mob in range and angle (crit +25 %, a label), else misses.
    [Fact]
    public void AttackHitsTheNearestMobInRangeAndAngle()
    {
        Desert();
        // Near is 2 units away and far is about 2.69 units (√(1 + 6.25)), both inside the 3-unit
        // reach; only the nearer one is hit.
        var near = Spawn(0, 2);
        var far = Spawn(1, 2.5f);
        Frame();
        P.STATS.attack = 8;
        Attack();
        Assert.Equal((32, 40, true), (near.LS.CurrentHealth, far.LS.CurrentHealth, Hud.enemyBar.activeSelf));
        Assert.Equal(new[] { "-8" }, Labels());
        RunSeconds(1);
        P.STATS.critPercents = 100;
        Attack();
        Assert.Equal(22, near.LS.CurrentHealth);
        // A 100 % crit adds 25 %: 8 × 1.25 = 10, so 32 − 10 = 22.
        Assert.Contains("Crit! -10", Labels());
        RunSeconds(1);
        GA.PlayerAttack();
        Frame();
        // Behind the player the mob is in range but outside the 60° angle, so the swing misses.
        near.transform.position = V(0, 0, -2);
        SendMessage(P.gameObject, "OnAttack", 1f);
        Assert.Equal(22, near.LS.CurrentHealth);
        RunSeconds(1);
        near.transform.position = V(0, 0, 5);
        far.transform.position = V(0, 0, 6);
        Attack();
        // At 5 and 6 units both mobs are beyond reach; the miss also hides the enemy health bar.
        Assert.Equal((22, 40, false), (near.LS.CurrentHealth, far.LS.CurrentHealth, Hud.enemyBar.activeSelf));
    }

    /// Combat: mobs wander, flee when scared, chase and attack when not.
    [Fact]
    public void MobsWanderFleeChaseAndAttack()
    {
        Desert();
        // The wanderer starts 40 units away, out of any sense range; the other two start 6 units
        // from the player, inside the raised sense distance of 10.
        var (wanderer, scared, wild) = (Spawn(0, 40), Spawn(6, 0), Spawn(0, -6));
        scared.GetComponent<Stats>().senseDistance = wild.GetComponent<Stats>().senseDistance = 10;
        scared.MakePeaceful();
        wild.MakeAgressive();
        RunSeconds(1);
        // Fleeing takes the scared mob from x = 6 to past 8.5 within a second.
        Assert.True(scared.transform.position.x > 8.5f);
        Assert.Contains("StartRun", Triggers(scared.GetComponent<Animator>()));
        RunSeconds(3);
        // The range allows for several hits of 10 from the wild mob within about 4 s.
        Assert.InRange(P.LS.CurrentHealth, 40, 80);
        Assert.Contains("StartAttack", Triggers(wild.GetComponent<Animator>()));
        RunSeconds(1.5f);
        Assert.True(Vector3.Distance(wanderer.transform.position, V(0, 0, 40)) > 0.5f);
    }

    /// Combat: a mob's death hides its body, respawns one from its spawner, counts the kill, gives a meat and offers the eat button.
    [Fact]
    public void DeadMobIsHiddenRespawnedAndCounted()
    {
        Desert();
        var mob = Spawn(0, 2);
        Frame();
        P.STATS.attack = 40;
        // An attack of 40 matches the mob's 40 health, so one hit kills it.
        Attack();
        Frame();
        Assert.Equal((true, false, false), (mob.LS.isDead(), mob.GetComponent<Collider>().enabled, mob.GetComponent<HealthBarWorld>().BarBg.activeSelf));
        Assert.False(mob.MapMarker.MarkerImage);
        Assert.Equal((1, 1, true), (RpgData.GetKilled(Jackal), RpgData.MeatCount, Hud.eatButton.activeSelf));
        int xp = R.CurrentXp;
        GA.CompleteEatEnemy();
        // Eating adds the player's rewardXp of 10.
        Assert.Equal((xp + 10, false), (R.CurrentXp, Hud.eatButton.activeSelf));
        RunSeconds(5.1f);
        // The new mob from the spawner appears about 5 s after the death, while the hidden body is
        // still there.
        Assert.Equal(2, Mobs().Length);
        RunSeconds(5);
        // About 5 s later the body is destroyed, and only the respawned mob is left.
        Assert.False(mob);
        Assert.Single(Mobs());
    }

    /// Combat: the player's death shows game over, offers a video and restarts the level.
    [Fact]
    public void PlayerDeathOffersVideoAndRestarts()
    {
        Desert();
        Frame();
        P.LS.takeDamage(500);
        Assert.Contains("TrackEvent Player died 1", Tapjoy.Sent);
        // The video window comes up about 3 s after the death.
        RunSeconds(3.1f);
        Assert.True(GameController.Instance.watchVideoWindow.activeSelf);
        GA.ShowVideoAds();
        Assert.Equal(100, RpgData.CoinsAmount);
        GA.RestartButtonAction();
        // Restart goes through the loading scene with the desert named as the next scene.
        Assert.Equal((CoreConfig.LOADING_SCENE, "desert_scene"), (SceneManager.GetActiveScene().name, CoreConfig.NextScene));
    }

    /// Drink and eat: holding the eat button in water drinks; eating prey rewards the same.
    [Fact]
    public void HoldingEatInWaterDrinksAndEatingPreyRewards()
    {
        Desert();
        var eat = Build<EatButtonController>().gameObject;
        // The water starts 20 units away and is moved onto the player later, so the drink button
        // appears only when the player enters it.
        var water = Trigger("Water", V(20, 0, 0), V(4, 2, 4));
        water.AddComponent<WatterTrigger>();
        Hud.drinkWaterButton.SetActive(false);
        Frame();
        (P.restoreHpSpeed, P.restoreManaSpeed) = (0, 0);
        P.LS.takeDamage(50);
        P.ReduceMana(50);
        water.transform.position = Vector3.zero;
        Frame();
        Assert.True(Hud.drinkWaterButton.activeSelf);
        Pointer(eat, "OnPointerDown");
        RunSeconds(1);
        Pointer(eat, "OnPointerUp");
        RunSeconds(2);
        // A 1 s hold that is released early gives nothing, even after waiting.
        Assert.Equal(0, R.CurrentXp);
        Pointer(eat, "OnPointerDown");
        RunSeconds(2.1f);
        // A hold of about 2 s drinks once: +10 XP, 50 + 15 health and 50 + 20 energy, and the
        // drink button goes away.
        Assert.Equal((10, (65, 70), false), (R.CurrentXp, HpEnergy(), Hud.drinkWaterButton.activeSelf));
        Assert.Equal(("+20 energy", true), (P.manaRewardLabel.GetComponent<TextMesh>().text, P.manaRewardLabel.activeSelf));
        GA.CompleteEatEnemy();
        // Eating prey gives the same 10 XP, 15 health and 20 energy again.
        Assert.Equal((20, (80, 90)), (R.CurrentXp, HpEnergy()));
        Assert.Contains("TrackEvent Desert eat_prey 1", Tapjoy.Sent);
    }

    /// Drink: at home the drink button shows only with the laguna bought.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WaterAtHomeNeedsTheLaguna(bool laguna)
    {
        Desert("Home");
        RpgData.Laguna = laguna;
        Hud.drinkWaterButton.SetActive(false);
        Trigger("Water", Vector3.zero, V(4, 2, 4)).AddComponent<WatterTrigger>();
        Frame();
        // Without the laguna the lay-down group shows in place of the drink button.
        Assert.Equal((laguna, !laguna), (Hud.drinkWaterButton.activeSelf, Hud.layDownButtonGroup.activeSelf));
    }

    /// Camera and touch: flying camera, pinch zoom, two-finger turn, an NPC talk turns the camera.
    [Fact]
    public void CamerasFlyZoomTurnAndFaceTheNpc()
    {
        Desert();
        var fly = Hidden("FlyingCamera");
        var fc = fly.AddComponent<FlyingCamera>();
        (fc.start, fc.finish, fc.transitionDuration) = (new GameObject("Start").transform, new GameObject("Finish").transform, 1);
        fc.finish.position = V(0, 10, -10);
        fly.SetActive(true);
        var pad = new GameObject("CameraPad");
        pad.AddComponent<Image>();
        pad.AddComponent<CameraHandlerPadController>();
        var cam = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        cam.gameObject.AddComponent<TouchCamera>();
        cam.fieldOfView = 80;
        new GameObject("Input").AddComponent<InputManager>().mainCamera = cam;
        RunSeconds(0.5f);
        // Halfway through the 1 s flight, y is near the middle of the way to the finish at y = 10.
        Assert.InRange(fly.transform.position.y, 4, 6);
        Pointer(pad, "OnPointerDown");
        SetTouches(T(100, 100, -10), T(300, 100, 10));
        Frame();
        // The first frame with the two spreading touches leaves the view at 80.
        Assert.Equal(80f, cam.fieldOfView);
        Pointer(pad, "OnPointerDown");
        Frame();
        Assert.Equal(70f, cam.fieldOfView);
        RunFrames(3);
        // The asserts expect 70 after the second press and one frame, then 60 after three more
        // frames.
        Assert.Equal(60f, cam.fieldOfView);
        SetTouches(T(150, 100, 50), T(250, 100, -50));
        Frame();
        // Touches moving toward each other take the view to 100.
        Assert.Equal(100f, cam.fieldOfView);
        SetTouches(T(300, 100), T(100, 100));
        Frame();
        // The line between the fingers turns from (200, 0) to (173.2, 100), a 30° turn at the same
        // 200 length, and the camera rolls the other way to about 330°.
        SetTouches(T(286.6f, 150), T(113.4f, 50));
        Frame();
        Assert.InRange(cam.transform.localRotation.eulerAngles.z, 329.5f, 330.5f);
        SetTouches();
        Pointer(pad, "OnPointerUp");
        Pointer(pad, "OnPointerUp");
        var qc = Build<QuestController>(fill: false);
        qc.questData = ScriptableObject.CreateInstance<QuestData>();
        qc.questData.quests.Add(new Quest { npcName = new NpcName { name = "Elder" } });
        Build<DialogController>(fill: false).dialogs.Add(new DialogController.Dialog { id = "hello", lines = { "Hot day." } });
        Build<BasicDialogView>();
        var rc = new GameObject("PlayerCamera").AddComponent<RpgCameraController>();
        var npc = Trigger("Trader", V(12, 1.2f, 0), V(4, 2, 4));
        // Turned −90°, the trader faces −x.
        npc.transform.rotation = Quaternion.Euler(0, -90, 0);
        var nc = npc.AddComponent<NpcController>();
        Fill(nc);
        Fill(npc.GetComponent<MapMarker>());
        (nc.npcName, nc.idleDialogs) = (new NpcName { name = "Trader" }, new List<DialogName> { new DialogName { name = "hello" } });
        Frame();
        npc.transform.position = V(2, 1.2f, 0);
        Frame();
        Assert.Equal("Hot day.", BasicDialogView.Instance.text.text);
        // Moving the trader to x = 2 beside the player starts its idle dialog; the camera goes to
        // 10 units along the trader's facing, x = −8, at height 4.
        Near(V(-8, 4, 0), rc.transform.position);
        RunSeconds(0.3f);
        // By about 0.8 s the flight has reached its finish and stays there.
        Assert.Equal(fc.finish.position, fly.transform.position);
    }

    /// Tutorial hints: entering shows the message once; leaving hides it and removes the hint.
    [Fact]
    public void HintShowsOnceAndGoesOnLeaving()
    {
        Desert();
        var tutorial = new GameObject("Tutorial").AddComponent<ControlsTutorial>();
        // Reads the tutorial's private fields by name, so a renamed field makes GetField return
        // null.
        object Field(string f) => typeof(ControlsTutorial).GetField(f, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tutorial);
        var hint = Trigger("Hint", V(0, 0, 10), V(3, 1, 3));
        hint.transform.SetParent(tutorial.transform, true);
        hint.AddComponent<HintManagement>().message = "Swipe to look";
        Frame();
        P.transform.position = V(0, 0, 10);
        Frame();
        Assert.Equal((true, "Swipe to look"), ((bool)Field("showMsg"), (string)Field("message")));
        tutorial.setShowMsg(false);
        // A second entry into the hint does not show the message again.
        SendMessage(hint, "OnTriggerEnter", P.GetComponent<Collider>());
        Assert.False((bool)Field("showMsg"));
        tutorial.setShowMsg(true);
        P.transform.position = Vector3.zero;
        Frame();
        Assert.False((bool)Field("showMsg"));
        // Leaving the hint hides the message even though it was set on again, and the hint object
        // is destroyed.
        Assert.False(hint);
    }

    /// Small effects: labels, fades, movers, bars and the spinning wheel.
    [Fact]
    public void SmallEffectsMoveFadeScaleAndStep()
    {
        var hb = Hidden("HpBar");
        var bar = hb.AddComponent<HealthBarWorld>();
        Fill(bar);
        bar.HealthBar.transform.localScale = V(2, 1, 1);
        hb.SetActive(true);
        // The level scales the bar's base width of 2 and is held within 0..1: 0.5 gives 1, 2 gives
        // 2 and −1 gives 0.
        Assert.Equal(new[] { 1f, 2f, 0f }, new[] { 0.5f, 2f, -1f }.Select(l => { bar.SetHealthLevel(l); return bar.HealthBar.transform.localScale.x; }).ToArray());
        var g = LaunchScenes.Bar("Bar", new GameObject("Hud"));
        g.SetProgress(0.25f);
        // A progress of 0.25 gives the red–yellow midpoint; a progress of 2 is held at the full
        // 200 width and pure green, so progress above 1 is clamped.
        Assert.Equal((new Vector2(65, 20), Color.Lerp(Color.red, Color.yellow, 0.5f)), (g.progressBar.rectTransform.sizeDelta, g.progressBar.color));
        g.SetProgress(2);
        Assert.Equal((new Vector2(200, 20), Color.Lerp(Color.yellow, Color.green, 1)), (g.progressBar.rectTransform.sizeDelta, g.progressBar.color));
        var cam = new GameObject("PlayerCamera") { tag = "PlayerCamera" };
        cam.transform.rotation = Quaternion.Euler(0, 90, 0);
        var wrap = (GameObject)Object.Instantiate(LabelPrefab());
        var label = wrap.GetComponentInChildren<DamageLabel>();
        var fade = new GameObject("Fade");
        fade.AddComponent<SpriteRenderer>();
        var fo = fade.AddComponent<FadeOut>();
        (fo.speed, fo.delay) = (0.5f, 1);
        var joy = new GameObject("Joy").AddComponent<JoyEffect>();
        var mover = new GameObject("Mover").AddComponent<SimpleMover>();
        mover.speed = V(2, 0, 0);
        var rotator = new GameObject("Rotator").AddComponent<SimpleRotator>();
        rotator.rotation = V(0, 90, 0);
        var looker = new GameObject("Looker").AddComponent<LookAtPlayer>();
        looker.neg = true;
        var wg = new GameObject("Wheel");
        wg.AddComponent<Animator>();
        var wheel = wg.AddComponent<SpinningWheelController>();
        Fill(wheel);
        var anims = new[] { wg.GetComponent<Animator>(), wheel.topLamps, wheel.botLamps, wheel.greenArrow };
        int[] States() => anims.Zip(new[] { "WheelStateValue", "LampsStateValue", "LampsStateValue", "arrowState" }, (a, p) => a.GetInteger(p)).ToArray();
        Frame();
        wheel.StartSpinning();
        Assert.Equal(new[] { 2, 2, 2, 1 }, States());
        RunSeconds(1);
        // After 1 s the damage label has risen about 1 unit and faces the way the camera looks.
        Assert.InRange(label.transform.position.y, 0.9f, 1.1f);
        Near(cam.transform.forward, label.transform.forward);
        Assert.InRange(mover.transform.position.x, 1.9f, 2.1f);
        // The mover travels 2 units a second and the rotator turns 90° a second.
        Assert.InRange(rotator.transform.localRotation.eulerAngles.y, 89f, 95f);
        Near(-cam.transform.forward, looker.transform.forward);
        RunSeconds(1);
        // With a 1 s delay and a speed of 0.5, alpha is near half after 2 s.
        Assert.InRange(fade.GetComponent<SpriteRenderer>().color.a, 0.4f, 0.6f);
        RunSeconds(1.2f);
        // The label and the fade are destroyed by about 3.2 s; the joy effect lasts longer and is
        // gone by about 5.2 s.
        Assert.Equal((false, false, true), ((bool)wrap, (bool)fade, (bool)joy));
        RunSeconds(2);
        Assert.False(joy);
        Assert.Equal(new[] { 3, 3, 3, 2 }, States());
        RunSeconds(3);
        // The wheel's animator values go 2, 2, 2, 1 when spinning starts, 3, 3, 3, 2 after about 5
        // s, and 1, 1, 1, 2 after about 8 s.
        Assert.Equal(new[] { 1, 1, 1, 2 }, States());
    }

    /// LiveSystem rules: damage when allowed, health in 0..max, death raised once.
    [Fact]
    public void LiveSystemKeepsHealthInBoundsAndDiesOnce()
    {
        var go = new GameObject("Animal");
        go.AddComponent<Stats>().health = 50;
        var ls = go.AddComponent<LiveSystem>();
        int changed = 0, died = 0;
        (ls.onHealthChanged, ls.onDied) = (() => changed++, () => died++);
        ls.takeDamage(20);
        ls.IsAllowedToTakeDamage = false;
        ls.takeDamage(20);
        ls.incHealth(100);
        // From 50, a 20-point hit leaves 30; the blocked hit raises no change, and the heal of 100
        // stops at the maximum of 50, so there are two changes.
        Assert.Equal((50, 2), (ls.CurrentHealth, changed));
        ls.IsAllowedToTakeDamage = true;
        ls.takeDamage(80);
        ls.takeDamage(10);
        ls.incHealth(10);
        // The 80-point hit stops at 0 and raises death once; later damage and healing leave the
        // dead animal at 0.
        Assert.Equal((0, true, 3, 1), (ls.CurrentHealth, ls.isDead(), changed, died));
    }

    /// Rules: levels stop at the table's end unless endless; points need free points; 0 % crit never crits.
    [Fact]
    public void LevelCapPointsAndCritLimits()
    {
        Desert();
        var mob = Spawn(0, 2);
        mob.GetComponent<Stats>().health = 100000;
        Frame();
        GA.AddStrengthPoint();
        // A point with no free points to spend is refused.
        Assert.Equal(0, R.AttackPts);
        R.isLevelsEndless = false;
        R.IncXp(1000);
        // Not endless, the level stops at 3 and XP at the table's last entry, 200.
        Assert.Equal((3, 200, 4), (R.CurrentLevel, R.CurrentXp, R.FreePts));
        R.isLevelsEndless = true;
        R.IncXp(1000);
        // With 200 of 200 already held and 1000 more, five levels of 200 reach level 8 and again
        // leave 200 of 200 unspent, so reaching MaxXp exactly does not level; 4 + 5 × 2 = 14
        // points.
        Assert.Equal((8, 200, 14), (R.CurrentLevel, R.CurrentXp, R.FreePts));
        GA.PlayerAttack();
        Frame();
        // Each OnAttack message after one PlayerAttack lands a hit.
        for (int i = 0; i < 300; i++) SendMessage(P.gameObject, "OnAttack", 1f);
        Assert.DoesNotContain(Labels(), l => l.StartsWith("Crit"));
        // 300 hits of 20 with no crit take exactly 6000.
        Assert.Equal(100000 - 300 * 20, mob.LS.CurrentHealth);
    }
}
