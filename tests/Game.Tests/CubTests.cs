/*
 * Tests of the cub system build a Home scene object by object, add cubs through the family list,
 * and check the cub data, the UI, and the recorded analytics and notification output. Time is
 * advanced in two ways: by frames through EngineHost, or by Back, which moves a CubData's stored
 * timestamps into the past so the next stat update sees that much elapsed time. The constructor
 * resets the static cub state and the host, then loads the database; Dispose clears the static
 * state again. Home fills the shared fields, so any test that reads them must first call Home or
 * Cub.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Velnotia;
using Velnotia.Notifications;
using Velnotia.SimEngine;
using Xunit;
using Object = UnityEngine.Object;
using Place = CubesManager.Place;
using State = CubController.CubeState;

public class CubTests : GameTest
{
    /// <summary>
    /// One minute in milliseconds, the unit of TimelineUtils.CurrentTimeMilis and of every CubData
    /// timestamp; 2 * Min is 120000 ms.
    /// </summary>
    const long Min = 60000;
    /// <summary>
    /// Set only by Home; they stay null in a test that never builds the scene.
    /// </summary>
    CanvasController canvas; FamilyListController family; GeneralActions actions; RpgPlayerController player;
    FeedController feed; CurrentCubViewTimers stats; BottomButtonGroupController tabs; RateController rate;

    /// <summary>
    /// Current time in milliseconds; InRange checks against it allow 5000 ms of slack for the
    /// frames run in between.
    /// </summary>
    static long Now => TimelineUtils.CurrentTimeMilis();

    public CubTests()
    {
        // The static system and the host are reset before Boot, so the database is reloaded from a
        // clean state for each test.
        CubSystem.Init();
        EngineHost.Reset();
        Boot();
    }

    public override void Dispose()
    {
        // Boot(false) sits in finally so the static cub tables and callbacks are cleared even if
        // base disposal throws, and cubs cannot leak into the next test.
        try { base.Dispose(); }
        finally { Boot(false); }
    }

    // What a new process does when it first touches the cub classes (their static constructors run once).
    static void Boot(bool load = true)
    {
        // Fresh empty collections replace any left by an earlier test before anything is loaded.
        CubDatabase.cubData = new Dictionary<int, CubData>();
        CubDatabase.cubIds = new List<int>();
        (CubSystem.OnCubAdded, CubSystem.OnCubReleased, CubSystem.OnCubStatUpdate, CubSystem.CurrentCubId) = (null, null, null, 0);
        // With load false, only the clearing above runs; Dispose relies on this.
        if (!load) return;
        // Invokes a private static CubDatabase method by name, with no arguments, through
        // reflection; a wrong name makes GetMethod return null and the Invoke call throw.
        Func<string, object> db = m => typeof(CubDatabase).GetMethod(m, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        // Ids are read before LoadCubs and CreateDbSaver run; stats are recalculated only after
        // the cubs are loaded.
        CubDatabase.cubIds = (List<int>)db("GetCubIds");
        db("LoadCubs"); db("CreateDbSaver");
        CubSystem.RecalculateStats();
    }

    /// <summary>
    /// The object stays inactive while set and Fill configure the component, so Unity's Awake and
    /// OnEnable see the finished values when SetActive(true) runs. The prefab conversion, when
    /// asked for, also happens before activation.
    /// </summary>
    static T Make<T>(Action<T> set = null, bool fill = true, bool prefab = false, GameObject go = null) where T : Component
    {
        go ??= new GameObject(typeof(T).Name);
        go.SetActive(false);
        var c = go.GetComponent<T>() ?? go.AddComponent<T>();
        set?.Invoke(c);
        if (fill) Fill(c);
        if (prefab) EngineHost.MakePrefab(go);
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// Creates n children named Kid0 to Kid(n-1) under parent and returns their GameObjects in that
    /// order.
    /// </summary>
    static GameObject[] Kids(GameObject parent, int n) => Enumerable.Range(0, n).Select(i => Child<Transform>("Kid" + i, parent).gameObject).ToArray();

    /// <summary>
    /// Gives a skin changer three skin objects; the skin tests expect index 1 to be the only active
    /// one.
    /// </summary>
    static void Skins<T>(GameObject go) where T : SkinChanger => go.AddComponent<T>().skins = Kids(go, 3);

    /// <summary>
    /// Start and finish share one spot 5 units behind the cub. The camera is tagged MainCamera and
    /// left inactive until a feed or play view turns it on.
    /// </summary>
    static GameObject Cam<T>(GameObject cub) where T : FlyingCamera
    {
        var c = Child<T>(typeof(T).Name, cub);
        Fill(c);
        c.start = c.finish = Child<Transform>("Spot", cub);
        c.start.localPosition = new Vector3(0, 0, -5);
        c.gameObject.AddComponent<Camera>().gameObject.tag = "MainCamera";
        c.gameObject.SetActive(false);
        return c.gameObject;
    }

    void Home()
    {
        // Managers and the canvas come first because later components read canvas objects.
        SceneManager.LoadScene("Home");
        LaunchScenes.BuildManagers();
        canvas = BuildCanvas();
        // Both windows start hidden so the tests can assert that a later action shows them.
        canvas.cubStatsWindow.SetActive(false);
        canvas.grabButton.SetActive(false);
        new GameObject("Terrain").AddComponent<Terrain>();
        Make<GameController>();
        Make<PlayerInputController>();
        new GameObject("PlayerPos").AddComponent<PlayerPosMarker>().transform.position = new Vector3(40, 0, 40);
        // fill is false, so only the fields set here are configured; a single xpPerLevel entry of
        // 100 is all the player gets.
        player = Make<RpgPlayerController>(p =>
        {
            p.gameObject.AddComponent<RpgSystem>().xpPerLevel = new[] { 100 };
            p.gameObject.AddComponent<PlayerMachine>();
            p.gameObject.AddComponent<Collider>().size = new Vector3(1, 2, 1);
            Skins<PlayerSkinChanger>(p.gameObject);
            p.MouthParent = Child<Transform>("Mouth", p.gameObject);
        }, false);
        // Each badge title key is the mission type name plus "Key", which the release test reads
        // back as "RELEASE_CUBKey".
        Make<BadgesController>(b => b.BadgeDatas = new[] { BadgesController.MissionType.RISE_CUB, BadgesController.MissionType.RELEASE_CUB }
            .Select(t => new BadgesController.BadgeData { type = t, titleKey = t + "Key", descriptionKey = "" }).ToList());
        var places = Make<CubesManager>(fill: false);
        // Every Place value gets a target on a circle of radius 8 at angle i * 0.5 rad; for
        // example, i = 1 gives about (7.02, 0, 3.84).
        places.locations = Enum.GetValues<Place>().Select((p, i) =>
        {
            var go = new GameObject(p.ToString());
            go.transform.position = new Vector3(8 * (float)Math.Cos(i * 0.5), 0, 8 * (float)Math.Sin(i * 0.5));
            // Every place except FEED_PLACE gets a 2x2x2 trigger that carries its place value.
            if (p != Place.FEED_PLACE)
            {
                (go.AddComponent<Collider>().isTrigger, go.GetComponent<Collider>().size) = (true, new Vector3(2, 2, 2));
                go.AddComponent<CubLocationTrigger>().location = p;
            }
            return new CubesManager.Location { Place = p, Target = go.transform };
        }).ToArray();

        // The cub template starts at startScale, the scale the carry test expects after the cub is
        // dropped.
        var cub = Hidden("Cub");
        cub.transform.localScale = Vector3.one * CubConstants.startScale;
        cub.AddComponent<Stats>();
        cub.AddComponent<NavMeshAgent>();
        cub.AddComponent<CubIdHolder>();
        cub.AddComponent<Collider>();
        Skins<CubSkinChanger>(cub);
        cub.AddComponent<AnimalBehaviorTest>();
        var cc = cub.AddComponent<CubController>();
        cc.nameLable = Child<TextMesh>("Name", cub).gameObject;
        cc.FeedCamera = Cam<FeedCameraController>(cub);
        cc.PlayCamera = Cam<HappinessInteractionCameraController>(cub);
        cc.TreatCamera = Child<Transform>("TreatCamera", cub).gameObject;
        cc.TreatCamera.SetActive(false);
        cc.GrabPossition = Child<Transform>("Grab", cub);
        // The grab trigger is a 4 by 4 slab, 0.5 tall, centred 0.75 below the cub, which the
        // player must overlap before the grab button shows.
        var grab = Child<Collider>("GrabTrigger", cub);
        (grab.isTrigger, grab.center, grab.size) = (true, new Vector3(0, -0.75f, 0), new Vector3(4, 0.5f, 4));
        grab.gameObject.AddComponent<GrabCubTrigger>();
        // The template becomes a prefab and is reactivated; CubesCreator spawns cubs from it.
        EngineHost.MakePrefab(cub).SetActive(true);
        Make<CubesCreator>(c => c.CubPrefab = cub);

        var row = new GameObject("Row");
        row.AddComponent<RectTransform>();
        // The row prefab is built on a RectTransform object so each spawned family row is a UI
        // element.
        family = Make<FamilyListController>(f => f.viewPrefab = Make<FamilyItemView>(prefab: true, go: row).gameObject);
        // Parenting the timers view under the stats window lets it follow that window's
        // visibility.
        stats = Make<CurrentCubViewTimers>(v => v.transform.SetParent(canvas.cubStatsWindow.transform, false));
        foreach (var t in new[] { stats.hungerTimer, stats.joyTimer, stats.healthTimer }) Fill(t);
        feed = Make<FeedController>(f =>
        {
            f.positionOfHam = Child<Transform>("HamSpot", f.gameObject);
            // The ham is a prefab, and FeedController spawns the pieces the feed test drags.
            f.HamInstnce = Make<HamController>(h => h.timeToComeBack = 1, prefab: true).gameObject;
        });
        Make<JoyController>(j => j._currentCubView = stats);
        actions = Make<GeneralActions>(a =>
        {
            a.SharedCubMenuGO = new GameObject("CubMenu");
            a.SharedCubMenuGO.AddComponent<CubIdHolder>();
            Skins<CubSkinChanger>(a.SharedCubMenuGO);
            Skins<PlayerSkinChanger>(a.PlayerMenuGO = new GameObject("PlayerMenu"));
        });
        // Fourteen overlays; opening the cub skin view is expected to leave only index 13 active.
        actions.Camera2Animals.overlays = Kids(actions.Camera2Animals.gameObject, 14);
        Make<SkinManager>(fill: false);
        // Three tab buttons, each with an Image and distinct Active and Pressed sprites, so the
        // skins test can tell which tab is pressed by sprite identity.
        tabs = Make<BottomButtonGroupController>(g => g.buttons = Enumerable.Range(0, 3).Select(i =>
        {
            var b = LaunchScenes.Ui<Button>("Tab" + i, g.gameObject);
            b.gameObject.AddComponent<Image>();
            var tab = b.gameObject.AddComponent<BottomButtonTab>();
            (tab.Active, tab.Pressed) = (new Sprite(), new Sprite());
            return b;
        }).ToArray());
        rate = Make<RateController>();
        rate.rateWindow.SetActive(false);
        // One frame lets the newly created components start before a test acts.
        EngineHost.Frame();
    }

    /// <summary>
    /// Builds the scene with one cub, "Simba" with id 0, makes it current through its row and
    /// returns its controller; a frame must pass after AddCub before the row exists.
    /// </summary>
    CubController Cub()
    {
        Home();
        family.AddCub("Simba");
        EngineHost.Frame();
        Rows()[0].SetCurrentMemberId();
        return CubesManager.Instance.CurrentCub;
    }

    /// <summary>
    /// CurrentCubView objects are filtered out so only family list rows remain.
    /// </summary>
    static FamilyItemView[] Rows() => Object.FindObjectsOfType<FamilyItemView>().Where(r => !(r is CurrentCubView)).ToArray();

    /// <summary>
    /// Moves all four timestamps back by ms, so the next update counts ms of elapsed time without
    /// waiting for it.
    /// </summary>
    static void Back(CubData d, long ms) { d.hungerTime -= ms; d.joyTime -= ms; d.healTime -= ms; d.lastTime -= ms; }

    /// <summary>
    /// The needs test shows the update applied between 1.9 s and 2.1 s of running, so 2.05 s covers
    /// exactly one update.
    /// </summary>
    static void Tick(CubData d, long ms) { Back(d, ms); EngineHost.RunSeconds(2.05f); }

    /// <summary>
    /// Progress 0.999 plus one minute at joy 0.5 adds 60 * 0.5 / 18000 ≈ 0.0017, which takes the
    /// cub past 1.
    /// </summary>
    static void Grow(CubData d) { d.progress = 0.999f; Tick(d, Min); }

    /// Cub family
    [Fact]
    public void CubFamilyAddsSelectsAndReleases()
    {
        Home();
        family.AddCub("Simba");
        family.AddCub("Nala");
        EngineHost.Frame();
        var rows = Rows();
        // Rows keep the order in which the cubs were added.
        Assert.Equal(new[] { "Simba", "Nala" }, rows.Select(r => r.memberName.text));
        var cubs = Object.FindObjectsOfType<CubController>();
        Assert.Equal(new[] { "0", "1" }, cubs.Select(c => c.GetComponent<CubIdHolder>().Id));
        Assert.Equal(new[] { "Simba", "Nala" }, cubs.Select(c => c.nameLable.GetComponent<TextMesh>().text));
        var nala = CubDatabase.cubData[1];
        // One minute of decay for Nala alone; her hunger rises by 60 / 480 = 0.125, which is why
        // her bar must lead Simba's by more than 0.1.
        Tick(nala, Min);
        foreach (var (r, c) in rows.Zip(CubDatabase.cubData.Values))
            Assert.Equal(new[] { c.hungerLevel, c.joyLevel, c.health }, new[] { r.hungerBar.progress, r.happinessBar.progress, r.healthBar.progress });
        Assert.True(rows[1].hungerBar.progress > rows[0].hungerBar.progress + 0.1f);

        // Selecting a row sets the current id, switches the current cub and opens the stats window
        // with that cub's name.
        rows[1].SetCurrentMemberId();
        Assert.Equal(1, CubSystem.CurrentCubId);
        Assert.Same(cubs[1], CubesManager.Instance.CurrentCub);
        Assert.True(canvas.cubStatsWindow.activeSelf);
        Assert.Equal("Nala", stats.memberName.text);

        // Only the grown cub shows a release button.
        Grow(nala);
        Assert.True(rows[1].ReleaseBtn.gameObject.activeSelf);
        Assert.False(rows[0].ReleaseBtn.gameObject.activeSelf);
        // Releasing removes the row, the spawned cub and the stored id, counts the release, shows
        // the RELEASE_CUB badge and sends a ReleaseCub event.
        rows[1].ReleaseCurrentCub();
        EngineHost.Frame();
        Assert.Equal(new[] { "Simba" }, Rows().Select(r => r.memberName.text));
        Assert.Equal(new[] { cubs[0] }, Object.FindObjectsOfType<CubController>());
        Assert.Equal(new[] { 0 }, CubSystem.GetCubIds());
        Assert.Equal(1, RpgData.TotalCubsReleased);
        Assert.Equal("RELEASE_CUBKey", canvas.badgeTitleLabel.text);
        Assert.Contains(Tapjoy.Sent, s => s.Contains("ReleaseCub"));
    }

    /// Needs over time, growth, scale, the saver and a new process
    [Fact]
    public void NeedsDecayGrowthFollowsAndCubsSurviveARestart()
    {
        var cub = Cub();
        var d = CubDatabase.cubData[0];
        Back(d, 2 * Min);
        // At 1.9 s no update has run yet, so joy still holds its start value of 0.5.
        EngineHost.RunSeconds(1.9f);
        Assert.Equal(0.5f, d.joyLevel);
        EngineHost.RunSeconds(0.2f);
        // After 120 s: hunger 0.5 + 120/480 = 0.75, joy 0.5 - 120/360 ≈ 0.167, health 1 - 120/540
        // ≈ 0.778, and progress 120/18000 ≈ 0.0067.
        Assert.Equal(0.5f + 120f / 480, d.hungerLevel, 2);
        Assert.Equal(0.5f - 120f / 360, d.joyLevel, 2);
        Assert.Equal(1f - 120f / 540, d.health, 2);
        Assert.Equal(120f / 18000, d.progress, 4);

        float joy = d.joyLevel, grown = d.progress;
        // Joy 0.167 empties after 0.167 * 360 = 60 s of the three minutes, so progress grows by
        // only 60/18000, and scale follows progress.
        Tick(d, 3 * Min);
        Assert.Equal(0f, d.joyLevel);
        Assert.Equal(grown + joy * 360 / 18000, d.progress, 5);
        Assert.Equal(CubUtils.GetCubScaleByProgress(d.progress), cub.transform.localScale.x, 5);
        grown = d.progress;
        // With joy already empty, another minute adds no growth.
        Tick(d, Min);
        Assert.Equal(grown, d.progress);

        // Pause writes progress to PlayerPrefs under velnotia_progress0.
        EngineHost.Pause();
        Assert.Equal(d.progress, PlayerPrefs.GetFloat("velnotia_progress0"));
        // The name change, the feeding and one more minute all happen after Pause, so the restart
        // below must reflect what Quit saved.
        d.cubName = "Kovu";
        CubSystem.FeedCub(0);
        long fed = d.hungerTime;
        Tick(d, Min);
        EngineHost.Quit();

        // Same restart order as the constructor, then the scene is rebuilt from the reloaded data.
        EngineHost.Reset();
        Boot();
        Home();
        EngineHost.Frame();
        var back = CubDatabase.cubData[0];
        Assert.Equal(("Kovu", d.hungerTime), (back.cubName, back.hungerTime));
        Assert.Equal(new[] { d.hungerLevel, d.joyLevel, d.health, d.progress }, new[] { back.hungerLevel, back.joyLevel, back.health, back.progress },
            (a, b) => Math.Abs(a - b) < 1e-3);
        // Tick moved hungerTime back a minute after feeding, so the reloaded value equals the
        // shifted one, not the value right after feeding.
        Assert.NotEqual(fed, back.hungerTime);
        Assert.Equal("Kovu", Rows().Single().memberName.text);
        Assert.Single(Object.FindObjectsOfType<CubController>());
    }

    /// Feed
    [Fact]
    public void DraggingMeatOntoTheCubFeedsIt()
    {
        var cub = Cub();
        var d = CubDatabase.cubData[0];
        RpgData.AddMeat(2);
        actions.ShowCubFeed(true);
        Assert.True(canvas.previewFeedMode.activeSelf);
        // Opening feed mode moves the cub to the feed place.
        Assert.Equal(CubesManager.Instance.GetLocation(Place.FEED_PLACE).position, cub.transform.position);
        // One touch at the screen centre stays down while each ham is dragged and released.
        EngineHost.SetTouches(new Touch { position = new Vector2(Screen.width / 2, Screen.height / 2) });
        // meat counts down 1 then 0: each drop uses one meat, and both labels and the ham count
        // must match the remaining meat.
        for (int meat = 1; meat >= 0; meat--)
        {
            var ham = Object.FindObjectOfType<HamController>();
            EngineHost.Frame();
            ham.OnDrag();
            ham.OnUp();
            EngineHost.Frame();
            Assert.Equal((meat, meat + "", meat + "", meat),
                (RpgData.MeatCount, canvas.meatCounterLabel.text, feed.counter.text, Object.FindObjectsOfType<HamController>().Length));
        }
        Assert.Equal(0f, d.hungerLevel);
        Assert.True(canvas.happinessBar.progress > 0.34f);
        // Two hams hold hunger at zero for about eight minutes.
        Assert.InRange(d.hungerTime - Now, 8 * Min - 5000, 8 * Min);
        // Two direct Eat calls extend the hold to about twelve minutes, clear the hams and leave
        // the cub chewing.
        feed.Eat(); feed.Eat();
        EngineHost.Frame();
        Assert.InRange(d.hungerTime - Now, 12 * Min - 5000, 12 * Min);
        Assert.Empty(Object.FindObjectsOfType<HamController>());
        Assert.Equal(State.CHEW, cub.AiState);
    }

    /// Play
    [Fact]
    public void HoldingATouchFillsHappinessAndPlaysOnce()
    {
        var cub = Cub();
        var d = CubDatabase.cubData[0];
        actions.ShowCubInterection(true);
        Assert.True(canvas.previewInteractionMode.activeSelf && cub.PlayCamera.activeSelf);
        // A default touch held down counts as holding.
        EngineHost.SetTouches(new Touch());
        // After 1.5 s the cub is in the JOY state, but joy has not risen yet.
        EngineHost.RunSeconds(1.5f);
        Assert.Equal(0.5f, d.joyLevel);
        Assert.Equal(State.JOY, cub.AiState);
        // Three more seconds raise joy to 0.7 and start a two-minute joy hold.
        EngineHost.RunSeconds(3f);
        Assert.Equal(0.7f, d.joyLevel, 3);
        Assert.InRange(d.joyTime - Now, 2 * Min - 5000, 2 * Min);
    }

    /// Heal
    [Fact]
    public void TreatingRaisesHealthAndItsHold()
    {
        var cub = Cub();
        var d = CubDatabase.cubData[0];
        actions.ShowCubTreat(true);
        Assert.True(canvas.previewTreatmentMode.activeSelf && cub.TreatCamera.activeSelf);
        // The cub is made sick before the first heal, which brings health to 0.3 with a hold of
        // 126000 ms.
        CubSystem.MakeCubSick(0);
        actions.HealCurrentCub();
        Assert.Equal(0.3f, d.health, 5);
        Assert.InRange(d.healTime - Now, 126000 - 5000, 126000);
        // Three more heals bring health to 1 and the hold to seven minutes.
        for (int i = 0; i < 3; i++) actions.HealCurrentCub();
        Assert.Equal(1f, d.health);
        Assert.InRange(d.healTime - Now, 7 * Min - 5000, 7 * Min);
    }

    /// <summary>
    /// Runs frames until done holds or max simulated seconds pass, counting each frame as 1/30 s,
    /// and returns that time; it returns 0 if done already holds.
    /// </summary>
    static float Until(Func<bool> done, float max)
    {
        float t = 0;
        for (; !done() && t < max; t += 1f / 30) EngineHost.Frame();
        return t;
    }

    /// Roaming
    [Fact]
    public void CubsRoamBetweenPlacesAndReactThere()
    {
        var cub = Cub();
        var agent = cub.GetComponent<NavMeshAgent>();
        var target = cub.Location.Place;
        // The first destination is one of the first four places.
        Assert.InRange((int)target, 0, 3);
        Assert.Equal(cub.AiState == State.WALKING ? cub.CubWalkingSpeed : cub.CubRuningSpeed, agent.speed);
        // States ordered above RUNNING are the reactions at a place; the cub gets up to 12 s to
        // arrive.
        Until(() => cub.AiState > State.RUNNING, 12);
        Assert.Equal(target, cub.Location.Place);
        Assert.True(Vector3.Distance(cub.transform.position, cub.Location.Target.position) < 2.2f);
        var reaction = cub.AiState;
        // Expected seconds each reaction lasts before the cub leaves; a state not listed makes the
        // lookup throw.
        var (min, max) = new Dictionary<State, (float, float)> { [State.ROARING] = (3, 5), [State.JUMPING] = (3, 7), [State.IDLE] = (7, 10),
            [State.RESTING] = (10, 19), [State.SLEEPING] = (15, 30) }[reaction];
        // 0.1 s of slack on each side covers frame granularity.
        Assert.InRange(Until(() => cub.Location.Place != target, 31), min - 0.1f, max + 0.1f);
        Assert.True(cub.AiState <= State.RUNNING);

        var picked = new HashSet<Place>();
        // Each pass records the current place and then picks a new one; 200 picks must hit all
        // four starting places and none past LAGUNA.
        for (int i = 0; i < 200; i++, cub.ChangeDestination()) picked.Add(cub.Location.Place);
        Assert.Equal(4, picked.Count);
        Assert.True(picked.All(p => p <= Place.LAGUNA));
        // With SecondSection set, 300 more picks must reach 11 places in all, never FEED_PLACE.
        RpgData.SecondSection = true;
        for (int i = 0; i < 300; i++, cub.ChangeDestination()) picked.Add(cub.Location.Place);
        Assert.Equal(11, picked.Count);
        Assert.DoesNotContain(Place.FEED_PLACE, picked);
    }

    /// Carry
    [Fact]
    public void GrabbingCarriesTheCubAndDroppingSendsItOff()
    {
        var cub = Cub();
        EngineHost.Frame();
        // Placing the player on the cub puts it inside the grab trigger, which shows the grab
        // button.
        player.transform.position = cub.transform.position;
        EngineHost.Frame();
        Assert.True(canvas.grabButton.activeSelf);
        Assert.False(canvas.layDownButtonGroup.activeSelf);
        // Grabbing parents the cub to the mouth, disables its agent and hides its name.
        actions.PlyerGrabTheVictim();
        EngineHost.RunSeconds(0.7f);
        Assert.Same(player.MouthParent, cub.transform.parent);
        Assert.Equal(State.BEEN_GRABBED, cub.AiState);
        Assert.False(cub.GetComponent<NavMeshAgent>().enabled);
        Assert.False(cub.nameLable.activeSelf);

        player.transform.position = new Vector3(-20, 3, 6);
        EngineHost.Frame();
        var place = cub.Location.Place;
        // The same action, called away from the pick-up spot, drops the cub on the ground at start
        // scale and sends it to a new place.
        actions.PlyerGrabTheVictim();
        EngineHost.RunSeconds(0.7f);
        Assert.Null(cub.transform.parent);
        Assert.Equal(0f, cub.transform.position.y);
        Assert.Equal(Vector3.one * CubConstants.startScale, cub.transform.localScale);
        Assert.True(cub.nameLable.activeSelf);
        Assert.NotEqual(place, cub.Location.Place);
        var from = cub.transform.position;
        EngineHost.RunSeconds(1f);
        // After one second it must be more than one unit closer to that place.
        Assert.True(Vector3.Distance(cub.transform.position, cub.Location.Target.position) < Vector3.Distance(from, cub.Location.Target.position) - 1);
    }

    /// Reminders
    [Fact]
    public void RemindersAreScheduledOnlyWhileAway()
    {
        Home();
        // The notification controller is added after Home and before any cubs.
        Make<LocalNotificationController>();
        family.AddCub("Simba");
        family.AddCub("Nala");
        EngineHost.Frame();
        var s = AndroidNotifications.Scheduled;
        // Right after the cubs are added, exactly one 24-hour "misses you" reminder is scheduled.
        Assert.Equal(("Your pride misses you", TimeSpan.FromHours(24), "ic_launcher"), (s.Single().title, s[0].delay, s[0].largeIcon));
        // Resume clears all scheduled reminders.
        EngineHost.Resume();
        Assert.Empty(s);
        var nala = CubDatabase.cubData[1];
        (nala.hungerTime, nala.joyTime) = (Now + 30 * Min, Now + 5 * Min);
        // On Pause each cub gets a hunger and a play reminder; Simba's default holds give 60 and
        // 120 minutes, Nala's set holds 30 and 5.
        EngineHost.Pause();
        Action check = () =>
        {
            Assert.Equal(new[] { "Simba is hungry!", "Simba wants to play!", "Nala is hungry!", "Nala wants to play!" }.Select(t => "Your cub " + t), s.Select(n => n.title));
            Assert.Equal(new[] { 60, 120, 30, 5 }, s.Select(n => (int)Math.Ceiling(n.delay.TotalMinutes)));
            Assert.All(s, n => Assert.Equal((true, TimeSpan.FromHours(6), false), (n.repeating, n.interval, n.body == "" || n.body.EndsWith("Key"))));
        };
        check();
        // Quit after Pause leaves the same set; Quit after Resume schedules it again.
        EngineHost.Quit();
        check();
        EngineHost.Resume();
        Assert.Empty(s);
        EngineHost.Quit();
        check();
    }

    /// Timers
    [Fact]
    public void TimersShowTheTimeLeftOfEachHold()
    {
        Cub();
        var d = CubDatabase.cubData[0];
        (d.hungerTime, d.joyTime, d.healTime) = (Now + 90500, Now + 30500, Now - 1000);
        // Holds of 90.5 s and 30.5 s are expected to read 01:30 and 00:30; a hold that ended 1 s
        // ago reads 00:00.
        EngineHost.RunSeconds(2.05f);
        Assert.Equal(new[] { "01:30", "00:30", "00:00" }, new[] { stats.hungerTimer, stats.joyTimer, stats.healthTimer }.Select(t => t.timerText.text));
    }

    /// Skins view
    [Fact]
    public void SkinViewsShowTheCurrentSkin()
    {
        // Skin 1 is saved before the cub exists, so every skin changer should show index 1.
        PlayerPrefs.SetInt("velnotia_current_skin", 1);
        var cub = Cub();
        // The cub skin view points both skin changers at the cub and the shared menu, copies the
        // cub id to the menu and shows overlay 13.
        Rows()[0].ShowChangeSkinView();
        var menu = actions.SharedCubMenuGO;
        Assert.Same(cub.GetComponent<CubSkinChanger>(), SkinManager.Instance.GameSkinChanger);
        Assert.Same(menu.GetComponent<CubSkinChanger>(), SkinManager.Instance.MenuSkinChanger);
        Assert.Equal("0", menu.GetComponent<CubIdHolder>().Id);
        Assert.Equal(13, Array.FindIndex(actions.Camera2Animals.overlays, o => o.activeSelf));
        Assert.True(canvas.cubSkinChangerView.activeSelf);
        // Switching to the player repoints both changers at the player objects.
        actions.SkinManagerSetPlayer();
        Assert.Same(player.GetComponent<PlayerSkinChanger>(), SkinManager.Instance.GameSkinChanger);
        Assert.Same(actions.PlayerMenuGO.GetComponent<PlayerSkinChanger>(), SkinManager.Instance.MenuSkinChanger);
        SkinManager.Instance.SetCurrentSkin();
        foreach (var go in new[] { cub.gameObject, menu, player.gameObject, actions.PlayerMenuGO })
            Assert.Equal(new[] { false, true, false }, go.GetComponent<SkinChanger>().skins.Select(k => k.activeSelf));
        // Only tab 1, the saved skin, shows its Pressed sprite.
        tabs.SetCurrentSelectedSkin();
        Assert.Equal(new[] { false, true, false }, tabs.buttons.Select(b => b.GetComponent<Image>().sprite == b.GetComponent<BottomButtonTab>().Pressed));
        Assert.False(canvas.skinPrice.activeSelf);
    }

    /// Rate prompt: asked on an even number of raised cubs; later closes it till the next cub, rating ends it
    [Fact]
    public void AnEvenNumberOfRaisedCubsAsksForARating()
    {
        Home();
        // Adds a cub and reports whether the rate window is showing right after.
        Func<string, bool> add = name =>
        {
            family.AddCub(name);
            return rate.rateWindow.activeSelf;
        };
        Assert.False(add("A"));
        // Growing each cub raises TotalCubsRised; the prompt appears on the add that follows the
        // second raised cub.
        Grow(CubDatabase.cubData[0]);
        Assert.False(add("B"));
        Grow(CubDatabase.cubData[1]);
        Assert.Equal(2, RpgData.TotalCubsRised);
        Assert.True(add("C"));
        Assert.Contains(Tapjoy.Sent, l => l.Contains("rate_us_show"));
        // Later hides the window and logs no_rate, but the next add asks again.
        rate.Later();
        Assert.False(rate.rateWindow.activeSelf);
        Assert.Contains(Tapjoy.Sent, l => l.EndsWith(" no_rate 1"));
        Assert.True(add("D"));
        // Rate logs rate_us; after that, adding a cub no longer shows the prompt.
        rate.Rate();
        Assert.Contains(Tapjoy.Sent, l => l.EndsWith(" rate_us 1"));
        Assert.False(add("E"));
    }

    /// Growth rule edges: a hold past the tick, a hold then an emptying fall, a hold ended before the tick
    [Theory]
    [InlineData(900, 0.5f, 0.5f, 600)]
    [InlineData(180, 0.1f, 0f, 216)]
    [InlineData(-60, 0.1f, 0f, 36)]
    public void GrowthCountsOnlyTimeNoStatIsEmpty(int holdSecs, float level, float after, int grownSecs)
    {
        // The window is 600 s; joy falls at 1/360 per second.
        long last = 1_000_000, now = last + 600_000;
        float speed = 1f / 360;
        // A fresh timeline for each of the other two stats, built with the same speed over the
        // same window.
        Timeline Full() => TimelineUtils.CreateStatTimeline(now, last, last, 1f, 0.9f, speed);
        var joy = TimelineUtils.CreateStatTimeline(now, last, last + holdSecs * 1000L, level, after, speed);
        // Expected growth seconds: 600 when the hold outlasts the window, 180 + 0.1 * 360 = 216
        // for a hold then an emptying fall, and 36 = 0.1 * 360 when the hold ends before the
        // window.
        Assert.Equal(grownSecs, TimelineUtils.GetProgressChange(joy, Full(), Full(), 0.001f), 2);
    }
}
