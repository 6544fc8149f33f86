/*
 * Runs game behaviour tests against a local proxy that answers with canned responses.
 * BundleServer's static constructor makes a self-signed certificate, points the SSL_CERT_FILE
 * trust file at it, and listens on loopback. Each connection is answered on its own task from the
 * shared Files table, and each request URL is logged in Asked. ShopTests clears that shared state
 * in its constructor, builds scene objects with Make, and moves the player in and out of trigger
 * positions with Enter and Leave. It then advances frames or seconds before asserting on UI, saved
 * data and sent analytics events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Velnotia;
using Velnotia.SimEngine;
using Xunit;
using static BundleServer;
using static UnityEngine.EngineHost;
using Item = BuyableObjectsController.ElementToBuy;
using Kind = ElementToBuyTrigger.HomeItemType;

/// <summary>
/// The bundle server on this machine (GameTest points http_proxy and https_proxy here); code 0 holds
/// an answer. An HTTPS host is answered through its tunnel with a certificate for its name, which
/// this process alone trusts.
/// </summary>
public static class BundleServer
{
    /// <summary>
    /// Keyed by full URL. A code of 0 makes Answer poll every 10 ms until the entry changes, so a
    /// test can hold a request in flight. A URL with no entry gets 404 with an empty body.
    /// </summary>
    public static readonly ConcurrentDictionary<string, (int, string)> Files = new();
    public static readonly ConcurrentQueue<string> Asked = new();
    public static readonly string Address;
    static readonly X509Certificate2 Certificate;

    /// <summary>
    /// P/Invoke to the C library's setenv; an overwrite of 1 replaces any value already set.
    /// </summary>
    [DllImport("libc")]
    static extern int setenv(string name, string value, int overwrite);

    static BundleServer()
    {
        // The trust file is created and named in SSL_CERT_FILE first; the certificate PEM is
        // written into it once the certificate exists.
        string trusted = System.IO.Path.GetTempFileName();
        setenv("SSL_CERT_FILE", trusted, 1);
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=bundles.example", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        // The host name goes into the subject alternative name as well as the CN, because TLS
        // host-name checks match against the SAN DNS entries.
        var names = new SubjectAlternativeNameBuilder();
        names.AddDnsName("bundles.example");
        request.CertificateExtensions.Add(names.Build());
        // Validity runs from a day before now to a day after, so small clock differences can't
        // make the certificate not yet valid.
        Certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        File.WriteAllText(trusted, Certificate.ExportCertificatePem());
        // Port 0 lets the OS pick a free port; Address is read back from the bound endpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        // The accept loop never ends. Each client runs on its own task, so one request held by
        // code 0 does not block the others.
        Task.Run(async () => { while (true) { var c = await listener.AcceptTcpClientAsync(); _ = Task.Run(() => Answer(c)); } });
    }

    static void Answer(TcpClient client)
    {
        using (client)
        {
            Stream s = client.GetStream();
            var r = new StreamReader(s);
            // The request line is "METHOD target VERSION". For a proxied plain request the target
            // is an absolute http: URL; for CONNECT it is "host:port".
            string url = r.ReadLine().Split(' ')[1];
            // Reads and discards headers up to the blank line that ends them.
            while (r.ReadLine() is string h && h != "") { }
            if (!url.StartsWith("http:"))
            {
                // A 200 reply opens the tunnel, and the TLS handshake then runs on the same socket
                // using the certificate for that host.
                s.Write("HTTP/1.1 200 OK\r\n\r\n"u8);
                var tls = new SslStream(s);
                tls.AuthenticateAsServer(Certificate);
                // Both the reader and s are switched to the TLS stream, so the inner request is
                // read and the response written encrypted.
                r = new StreamReader(s = tls);
                url = "https://" + url.Split(':')[0] + r.ReadLine().Split(' ')[1];
                while (r.ReadLine() is string h && h != "") { }
            }
            // Enqueued before waiting, so a test can see a request that is still being held.
            Asked.Enqueue(url);
            (int code, string body) f;
            while ((f = Files.GetValueOrDefault(url, (404, ""))).code == 0) Thread.Sleep(10);
            byte[] b = Encoding.UTF8.GetBytes(f.body);
            // Content-Length and Connection: close tell the client where the body ends. An
            // IOException, such as from a client that has gone away after a cancel, is ignored.
            try { s.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 {f.code} X\r\nContent-Length: {b.Length}\r\nConnection: close\r\n\r\n")); s.Write(b); }
            catch (IOException) { }
        }
    }
}

public class ShopTests : GameTest
{
    /// <summary>
    /// At is the bundle base URL; ".desc" and ".bundle" are appended to it for the descriptor and
    /// the bundle file.
    /// </summary>
    const string ListUrl = "https://bundles.example/com.zalvobex.hunter.story", At = "http://labs.example/b/snowscene";
    /// <summary>
    /// Serves as both the scene path and the body of the served or written bundle file; Bundles
    /// hashes this text for the expected MD5.
    /// </summary>
    const string Path = "Assets/Winter/winter_scene.unity";
    RpgPlayerController _player;

    /// <summary>
    /// xUnit builds a new instance per test, so this runs before each test. It empties the static
    /// server tables and removes any saved snowscene bundle.
    /// </summary>
    public ShopTests()
    {
        Files.Clear();
        Asked.Clear();
        BundleUtils.DeleteBundleWidthDesc("snowscene");
    }

    /// <summary>A scene object: set, windows (empty game-object fields) hidden, the rest filled; x: trigger.</summary>
    static T Make<T>(Action<T> set = null, float x = float.NaN) where T : Component
    {
        // The object stays inactive until the end, so set, the window fields and Fill are all in
        // place before its components are enabled.
        var go = Hidden(typeof(T).Name);
        var c = go.AddComponent<T>();
        set?.Invoke(c);
        // Only public GameObject fields still null after set get a hidden child; fields the caller
        // assigned are kept.
        foreach (var f in typeof(T).GetFields().Where(f => f.FieldType == typeof(GameObject) && f.GetValue(c) == null))
        {
            f.SetValue(c, Hidden(f.Name, go));
        }
        Fill(c);
        // NaN means no trigger. Any real x adds a trigger collider and places the object at (x, 0,
        // 0).
        if (!float.IsNaN(x))
        {
            go.AddComponent<Collider>().isTrigger = true;
            go.transform.position = new Vector3(x, 0, 0);
        }
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// On needs every object active and Off needs none active; both check activeSelf only, ignoring
    /// parents.
    /// </summary>
    static bool On(params GameObject[] g) => g.All(o => o.activeSelf);
    static bool Off(params GameObject[] g) => !g.Any(o => o.activeSelf);
    static string Scene => SceneManager.GetActiveScene().name;

    static GameObject Managers()
    {
        SceneManager.sceneLoaded += LaunchScenes.HandleScenes;
        return LaunchScenes.BuildManagers();
    }

    CanvasController Player()
    {
        Make<GameController>();
        Make<GeneralActions>();
        new GameObject("Analytics").AddComponent<AnalyticsController>();
        new GameObject("Input").AddComponent<PlayerInputController>();
        new GameObject("Start").AddComponent<PlayerPosMarker>();
        var canvas = Make<CanvasController>();
        // One XP step with endless levels, health 100, and a collider so the player enters trigger
        // areas.
        _player = Make<RpgPlayerController>(p =>
        {
            var rpg = p.gameObject.AddComponent<RpgSystem>();
            (rpg.xpPerLevel, rpg.isLevelsEndless) = (new[] { 100 }, true);
            p.gameObject.AddComponent<AnimalMotor>();
            p.gameObject.AddComponent<PlayerMachine>();
            p.gameObject.AddComponent<Collider>();
            p.GetComponent<Stats>().health = 100;
        });
        // One frame lets the new components start before the test uses them.
        Frame();
        return canvas;
    }

    void Leave()
    {
        // x = -50 is away from every trigger these tests place (x 10 to 40); the frame lets exit
        // events fire.
        _player.transform.position = new Vector3(-50, 0, 0);
        Frame();
    }

    void Enter(Component area)
    {
        // Leaving first makes the trigger see a fresh enter even if the player was already inside.
        Leave();
        _player.transform.position = area.transform.position;
        Frame();
    }

    static void Until(Func<bool> done)
    {
        // Up to 300 polls, each 10 ms plus a frame (about three seconds), then the final assert
        // fails the test on timeout.
        for (int i = 0; i < 300 && !done(); i++)
        {
            Thread.Sleep(10);
            Frame();
        }
        Assert.True(done());
    }

    static BuyableObjectsController Shop(Action<BuyableObjectsController> set = null)
    {
        var shop = Make<BuyableObjectsController>(s =>
        {
            foreach (var f in typeof(BuyableObjectsController).GetFields().Where(f => f.FieldType == typeof(Item)))
            {
                // Every item field gets generated data keyed by its name, priced 200. For example,
                // field secondFloor gets "secondFloorName" and "secondFloorDesc".
                f.SetValue(s, new Item { nameKey = f.Name + "Name", descriptionKey = f.Name + "Desc", price = 200, photo = new Sprite(),
                    model = Hidden(f.Name), trigger = new GameObject(f.Name + "Trigger"), previewCamera = Hidden("Camera") });
            }
            set?.Invoke(s);
        });
        // Cleared after creation so no item is selected until the player enters a trigger.
        shop.CurrentObject = null;
        return shop;
    }

    static ElementToBuyTrigger Offer(Item item, Kind kind, float x)
    {
        var t = Make<ElementToBuyTrigger>(t => { t.itemType = kind; t.elementToBuy = item.model; t.elementIcon = new GameObject("Icon"); }, x);
        // The item's placeholder trigger is replaced, so the shop refers to the trigger actually
        // placed in the scene.
        item.trigger = t.gameObject;
        return t;
    }

    /// <summary>Home shop: offer, info, preview; too few coins change nothing; buying.</summary>
    [Fact]
    public void ShopOffersPreviewsAndSellsAnItem()
    {
        var c = Player();
        var shop = Shop();
        var item = shop.secondFloor;
        var t = Offer(item, Kind.SECOND_FLOOR, 10);
        var ga = GeneralActions.Instance;
        // 150 coins is below the price of 200, so the first purchase must fail.
        RpgData.AddCoins(150);
        Enter(t);
        Assert.True(On(c.infoButton) && Off(t.elementIcon));
        ga.ShowInfoHomeElement();
        Assert.True(On(c.infoWindow));
        Assert.Equal(("secondFloorName", "secondFloorDesc", "200"), (c.infoNameLabel.text, c.infoDescriptionLabel.text, c.infoPriceLabel.text));
        Assert.Same(item.photo, c.infoPhoto.sprite);
        ga.PreviewHomeElement();
        Assert.True(On(item.previewCamera, item.model, c.previewMode) && Off(c.infoWindow, c.infoButton));
        ga.ClosePreview();
        Assert.True(Off(item.previewCamera, item.model, c.previewMode) && On(c.infoWindow, c.infoButton));
        ga.BuyHomeElement();
        // The failed buy shows the notificator and keeps the offer, the window and the unbought
        // model state unchanged.
        Assert.True(On(shop.notificator, t.gameObject, c.infoWindow) && Off(item.model));
        Assert.Equal((false, 150), (RpgData.SecondFloor, RpgData.CoinsAmount));
        RpgData.AddCoins(100);
        ga.BuyHomeElement();
        // 150 + 100 = 250 coins, minus 200, leaves the 50 checked next.
        Assert.True(RpgData.SecondFloor && On(item.model) && Off(t.gameObject, c.infoWindow, c.infoButton));
        Assert.Equal(50, RpgData.CoinsAmount);
        Assert.Contains("TrackEvent Home_elements second_floor_open 1", Tapjoy.Sent);
    }

    /// <summary>Home shop: bought items come back; the second section, reversed.</summary>
    [Fact]
    public void ShopRestoresItemsAndSecondSection()
    {
        // Set before the shop exists so the rock counts as already owned when the shop starts.
        RpgData.Rock = true;
        Player();
        ElementToBuyTrigger rock = null, section = null;
        var shop = Shop(s => { rock = Offer(s.rock, Kind.DECOR_ROCK, 10); section = Offer(s.secondSection, Kind.SECOND_SECTION, 20); });
        var part = shop.secondSection.model;
        Frame();
        // The owned rock shows its model and hides its trigger. The unbought second section
        // already shows its part, which buying hides.
        Assert.True(On(shop.rock.model, part, section.gameObject) && Off(rock.gameObject, shop.laguna.model));
        RpgData.AddCoins(200);
        Enter(section);
        var ga = GeneralActions.Instance;
        ga.ShowInfoHomeElement();
        ga.PreviewHomeElement();
        ga.ClosePreview();
        Assert.True(On(part));
        ga.BuyHomeElement();
        Assert.True(RpgData.SecondSection && Off(part, section.gameObject));
        // 200 coins minus the price of 200 leaves 0.
        Assert.Equal(0, RpgData.CoinsAmount);
        Assert.Contains("TrackEvent Home_elements second_section_open 1", Tapjoy.Sent);
    }

    /// <summary>Random turns land on sector 2 only, so a forced sector shows in the reward.</summary>
    static WheelController Wheel()
    {
        // Reuses an existing analytics controller, since WheelOffersCoinsOnceAndRefills builds the
        // wheel more than once.
        if (!AnalyticsController.Instance) new GameObject("Analytics").AddComponent<AnalyticsController>();
        var w = Make<WheelController>(w =>
        {
            w.Wheel = Make<FortuneWheelManager>(m =>
            {
                // Only the second sector has weight, so every random turn lands on sectorWins[1] =
                // 20.
                m.Sectors = Enumerable.Range(1, 8).Select(i => new FortuneWheelSector { Probability = i == 2 ? 100 : 0 }).ToArray();
                m.wheel = m.transform;
                // A one-second spin is why Spin waits 1.05 seconds before reading the result.
                m.spinTime = 1f;
            });
            w.controller = Make<SpinningWheelController>(s => s.gameObject.AddComponent<Animator>());
            w.sectorWins = new[] { 10, 20, 30, 40, 50, 60, 70, 80 };
            w.sectorLabels = w.sectorWins.Select(_ => LaunchScenes.Ui<Text>("Win", w.gameObject)).ToArray();
        });
        Frame();
        return w;
    }

    static int Spin(WheelController w)
    {
        w.Spin();
        RunSeconds(1.05f);
        return int.Parse(w.winCoinsLabel.text);
    }

    /// <summary>Wheel: 3 free spins, the last one's window, then 100 coins; the rewards; forced sectors.</summary>
    [Fact]
    public void WheelSpendsFreeSpinsThenCoins()
    {
        RpgData.AddCoins(1000);
        var w = Wheel();
        w.OpenWheelWindow();
        Assert.Equal(("3", "Free", "20"), (w.freeSpinCounterLabel.text, w.priceLabel.text, w.sectorLabels[1].text));
        // Three free spins at 20 each: 1000 + 60 = 1060, with no spin cost.
        Assert.Equal((20, 20, 20, 1060), (Spin(w), Spin(w), Spin(w), RpgData.CoinsAmount));
        Assert.Equal(("0", "100"), (w.freeSpinCounterLabel.text, w.priceLabel.text));
        Assert.True(Off(w.NoFreeSpinsWindow));
        // The no-free-spins window appears only after a further second.
        RunSeconds(1f);
        Assert.True(On(w.NoFreeSpinsWindow));
        int win = Spin(w);
        // The first paid spin is expected to land on a sector other than the weighted one, winning
        // 40 to 70.
        Assert.InRange(win, 40, 70);
        // Balance after paying 100 for the spin: 1060 - 100 + win = 960 + win.
        Assert.Equal((960 + win).ToString(), w.balanceLabel.text);
        Assert.Equal(20, Spin(w));
        Assert.Equal((3, 2), (Tapjoy.Sent.Count(s => s.EndsWith("free_spin 1")), Tapjoy.Sent.Count(s => s.EndsWith("paid_spin 1"))));
    }

    /// <summary>Wheel: the offer opens once; free spins come back after 8 minutes.</summary>
    [Fact]
    public void WheelOffersCoinsOnceAndRefills()
    {
        // One free spin and no coins, so the second spin can't be paid.
        WheelController.FreeSpinCount = 1;
        var w = Wheel();
        Spin(w);
        // Spinning without coins opens the offer once; closing it and spinning again must not
        // reopen it.
        w.Spin();
        Assert.True(On(w.moreCoinsOfferWindow) && w.spinButton.interactable);
        w.moreCoinsOfferWindow.SetActive(false);
        w.Spin();
        Assert.True(Off(w.moreCoinsOfferWindow));
        // The 20 coins come from the free spin alone, and no paid spin is recorded.
        Assert.Equal((20, 0), (RpgData.CoinsAmount, Tapjoy.Sent.Count(s => s.Contains("paid_spin"))));
        Reset();
        Wheel();
        Assert.Equal(0, WheelController.FreeSpinCount);
        long last = long.Parse(PlayerPrefs.GetString("velnotia_spin_last_time", ""));
        // Moving the saved time back 481000 ms (8 minutes 1 second) puts the refill time in the
        // past, so a rebuilt wheel restores 3 free spins.
        PlayerPrefs.SetString("velnotia_spin_last_time", (last - 481000).ToString());
        Reset();
        Wheel();
        Assert.Equal(3, WheelController.FreeSpinCount);
    }

    static GameObject Boss(string name)
    {
        var go = Hidden(name);
        go.AddComponent<MobAi>();
        go.AddComponent<AnimalMotor>();
        go.AddComponent<SnowEventBoss>();
        go.AddComponent<Collider>();
        Fill(go.AddComponent<HealthBarWorld>());
        Fill(go.AddComponent<MapMarker>());
        // Health 50, so the 100 damage dealt later kills the boss.
        go.GetComponent<Stats>().health = 50;
        MakePrefab(go).SetActive(true);
        return go;
    }

    static SnowmanBossController Winter() => Make<SnowmanBossController>(s =>
    {
        s.snowmenPrefabs = new[] { Boss("Snowman"), Boss("Yeti") };
        // Two spawn points: the controller's own position and a child moved to z = 40.
        s.spawnPoints = new[] { s.transform, Child<Transform>("Spawn", s.gameObject) };
        s.spawnPoints[1].position = new Vector3(0, 0, 40);
        s.chest = Make<DailyChestController>(null, 10);
    });

    static MobAi[] Bosses() => UnityEngine.Object.FindObjectsOfType<MobAi>().Where(b => !b.LS.isDead()).ToArray();

    /// <summary>Winter event: intro, spawn, chest, come-back time, rewards; a new round a day later.</summary>
    [Fact]
    public void WinterEventRunsToItsChestEachDay()
    {
        Player();
        // With Snowman saved as dead, the test expects only Yeti to spawn, at the second point.
        PlayerPrefs.SetInt("velnotia_mob_dead_Snowman", 1);
        var s = Winter();
        RunFrames(2);
        Assert.True(On(s.FirstTimeWindow));
        var boss = Assert.Single(Bosses());
        Assert.Equal(("Yeti", new Vector3(0, 0, 40)), (boss.name, boss.transform.position));
        Enter(s.chest);
        Assert.True(On(s.questInProgresWindow));
        boss.LS.takeDamage(100);
        Enter(s.chest);
        Assert.True(s.EventCompleted() && s.chest._isOpened);
        RunSeconds(2.1f);
        Assert.True(On(s.rewardWindow) && Off(s.timeLeftWindow));
        s.rewardWindow.SetActive(false);
        s.RewardXp();
        s.RewardCoins();
        // 700 XP and 700 coins come from the two reward calls.
        Assert.Equal((700, 700), (_player.RPGSYS.TotalXp, RpgData.CoinsAmount));
        Enter(s.chest);
        RunSeconds(2.1f);
        Assert.True(On(s.timeLeftWindow) && Off(s.rewardWindow));
        // Right after collecting, 23 hours 59 minutes remain until the next round.
        Assert.Equal(("23", "59"), (s.hoursLabel.text, s.minutesLabel.text));
        // Moving the saved time back 86401000 ms (24 hours 1 second) makes a new round due; after
        // 5.1 seconds both bosses spawn.
        PlayerPrefs.SetString("velnotia_snowevent_lasttime", (SnowmanBossController.CurrentTimeMilis() - 86401000).ToString());
        RunSeconds(5.1f);
        Assert.Equal(2, Bosses().Length);
        Frame();
        foreach (var b in Bosses()) b.LS.takeDamage(100);
        Enter(s.chest);
        RunSeconds(2.1f);
        Assert.True(On(s.rewardWindow));
    }

    /// <summary>
    /// Code defaults to 200; passing 0 holds requests for that URL.
    /// </summary>
    static void Serve(string url, string body, int code = 200) => Files[url] = (code, body);

    static string List(string name) => JsonUtility.ToJson(new AssetBundleList { bundles = { new BundleItem(name, "http://labs.example/b") } });

    /// <summary>Winter bundle: the saved list, then the remote one; a download starts.</summary>
    static LoadSceneUI Bundles(string md5 = null)
    {
        // The remote list is held (code 0), so the saved old list is what the manager sees first.
        Serve(ListUrl, List("snowscene"), 0);
        // Unless md5 is given, the descriptor carries the uppercase hex MD5 of the bundle body
        // Path, so the check passes.
        Serve(At + ".desc", JsonUtility.ToJson(new BundleDescriptor(md5 ?? Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(Path))))));
        Serve(At + ".bundle", Path);
        var m = Managers().GetComponent<AssetBundleManager>();
        // Written before the first frame so the manager starts from a cached list naming only
        // oldscene.
        File.WriteAllText(m.BundleListPath, List("oldscene"));
        var ui = Make<LoadSceneUI>(u => u.progressSlider = LaunchScenes.Bar("Slider", u.gameObject).gameObject);
        Frame();
        Assert.True(m.BundleCanBeDownloaded("oldscene") && !m.BundleCanBeDownloaded("snowscene"));
        // Releases the held list request with a 200, after which the remote list replaces the
        // saved one.
        Serve(ListUrl, List("snowscene"));
        Until(() => m.BundleCanBeDownloaded("snowscene"));
        Assert.False(m.BundleCanBeDownloaded("oldscene"));
        Assert.Contains("snowscene", File.ReadAllText(m.BundleListPath));
        ui.OpenWindow();
        Assert.True(On(ui.downloadBtn));
        ui.StartDownload();
        Assert.True(On(ui.progressSlider, ui.cancelBtn) && Off(ui.downloadBtn));
        return ui;
    }

    /// <summary>Winter bundle: descriptor, file, MD5, complete; Play loads its scene.</summary>
    [Fact]
    public void BundleDownloadsAndPlays()
    {
        var ui = Bundles();
        Until(() => ui.playBtn.activeSelf);
        // The descriptor must be fetched before the bundle, and nothing else under At.
        Assert.Equal(new[] { At + ".desc", At + ".bundle" }, Asked.Where(u => u.StartsWith(At)));
        Assert.True(BundleUtils.GetBundleDesc("snowscene").DownloadedCompletely);
        Assert.True(Off(ui.progressSlider, ui.cancelBtn, ui.errorMsg));
        ui.PlayBtn();
        Assert.Equal("LoadScene", Scene);
        RunSeconds(3f);
        Assert.Equal(("winter_scene", "snowscene"), (Scene, AssetBundleManager.Instance.LoadedBundleName));
    }

    /// <summary>Winter bundle: wrong hash, server error, invalid bundle, cancel.</summary>
    [Fact]
    public void BundleDownloadFailsOrIsCancelled()
    {
        var ui = Bundles("0123");
        Until(() => ui.errorMsg.activeSelf);
        Assert.False(ui.playBtn.activeSelf || BundleUtils.BundleExistsAndValid("snowscene"));
        ui.PlayBtn();
        // An empty active scene name shows the invalid bundle was not loaded.
        Assert.Equal("", Scene);
        Assert.Contains("Trying to load not valid bundle", Log);
        // Holding the descriptor keeps the new download in flight, so the earlier error must
        // already be hidden.
        Serve(At + ".desc", "", 0);
        ui.StartDownload();
        Assert.True(Off(ui.errorMsg));
        Serve(At + ".desc", "", 500);
        Until(() => ui.errorMsg.activeSelf);
        var bar = ui.progressSlider.GetComponent<ProgressBarGradient>();
        // Set to full after the failure; the frame must leave it at 1.
        bar.progress = 1;
        Frame();
        Assert.Equal(1, bar.progress);
        Serve(At + ".desc", JsonUtility.ToJson(new BundleDescriptor("x")));
        // The bundle request is held so the cancel happens mid-download.
        Serve(At + ".bundle", "", 0);
        Asked.Clear();
        ui.StartDownload();
        Until(() => Asked.Contains(At + ".bundle"));
        ui.CancelDownload();
        Until(() => ui.downloadBtn.activeSelf);
        Assert.True(Off(ui.errorMsg, ui.cancelBtn, ui.playBtn));
    }

    /// <summary>Analytics: scene-prefixed names where the code prefixes them.</summary>
    [Fact]
    public void AnalyticsPrefixesSceneNames()
    {
        SceneManager.LoadScene("desert_scene");
        var a = new GameObject("Analytics").AddComponent<AnalyticsController>();
        Tapjoy.Sent.Clear();
        a.Eat();
        a.HurtPlayer("Hyena");
        a.OpenSettings("Home");
        a.CubStatsOpen();
        // Only Eat and HurtPlayer carry the scene prefix; the settings and stats events do not.
        Assert.Equal(new[] { "TrackEvent  desert_scene_Eat ", "TrackEvent  desert_scene_HurtPlayer Source=Hyena", "TrackEvent  HomeOpenSettings ", "TrackEvent  STATS_Opened " }, Tapjoy.Sent);
    }

    /// <summary>Settings: quality on start and on loading; the camera switch.</summary>
    [Fact]
    public void SettingsApplyQualityAndSwitchTheCamera()
    {
        Player();
        Make<RpgCameraController>();
        var b = Make<CameraChooseController>(c => { c.gameObject.AddComponent<Image>(); c.Fixed = new Sprite(); c.Free = new Sprite(); });
        var icon = b.GetComponent<Image>();
        RpgData.QualityLevel = QualityController.LevelOfQuality.HIGH;
        Make<QualityController>();
        Frame();
        // HIGH gives quality level 2 and 60 fps at start; MID later gives level 1 after loading a
        // scene.
        Assert.Equal((2, 60), (QualitySettings.GetQualityLevel(), Application.targetFrameRate));
        Assert.Same(b.Fixed, icon.sprite);
        b.OnPointerDown(null);
        Assert.Equal((false, 1), (RpgData.IsCameraFixed, PlayerPrefs.GetInt("velnotia_is_camera_fixed")));
        Assert.Same(b.Free, icon.sprite);
        RpgData.QualityLevel = QualityController.LevelOfQuality.MID;
        Managers();
        LoadingSceneController.LoadScene("Home");
        Frame();
        Assert.Equal(1, QualitySettings.GetQualityLevel());
    }

    static void ValidBundle()
    {
        // A descriptor marked complete plus a bundle file with Path as its body makes the bundle
        // count as present, without any download.
        BundleUtils.SaveBundleDescriptor("snowscene", new BundleDescriptor("x") { DownloadedCompletely = true });
        File.WriteAllText(BundleUtils.GetBundlePath("snowscene"), Path);
    }

    /// <summary>Travel: fade, then the scene through the loading scene.</summary>
    [Theory]
    [InlineData("TakeHome", "Home")]
    [InlineData("TakeToDesertWithFamily", "desert_scene")]
    [InlineData("TakeToDesertFromWinter", "desert_scene")]
    [InlineData("TakeToWinter", "winter_scene")]
    public void TravelFadesThenLoadsItsScene(string way, string scene)
    {
        SessionStarted = true;
        ValidBundle();
        Managers();
        var c = Make<CanvasController>();
        Make<LoadSceneUI>();
        var m = typeof(GeneralActions).GetMethod(way);
        // Methods that take a parameter are passed true.
        m.Invoke(Make<GeneralActions>(), m.GetParameters().Length == 0 ? null : new object[] { true });
        Assert.True(On(c.fadeInOut));
        // After 1.6 seconds the fade is done and the loading scene is active; the target scene
        // follows 3 seconds later.
        RunSeconds(1.6f);
        Assert.Equal("LoadScene", Scene);
        RunSeconds(3f);
        Assert.Equal((scene, way == "TakeToDesertWithFamily"), (Scene, RpgData.IsHuntingWithFamily));
    }

    /// <summary>Travel: desert and winter (level 10) triggers, doors, teleport area.</summary>
    [Fact]
    public void TravelTriggersDoorsAndTeleport()
    {
        SceneManager.LoadScene("Home");
        var c = Player();
        ValidBundle();
        Make<AssetBundleManager>();
        Make<LoadSceneUI>();
        var desert = Make<TakeToDesertTrigger>(null, 10);
        var winter = Make<TakeToWinterTrigger>(null, 20);
        c.layDownButtonGroup.SetActive(true);
        c.desertUI.SetActive(true);
        Enter(desert);
        Assert.True(On(c.takeToDesertButton) && Off(c.layDownButtonGroup, c.desertUI));
        Leave();
        Assert.True(Off(c.takeToDesertButton) && On(c.layDownButtonGroup, c.desertUI));
        // 900 XP is not enough for the winter trigger; one more point below reaches the required
        // level.
        _player.RPGSYS.IncXp(900);
        Enter(winter);
        Assert.True(On(c.levelRequiredWindow) && Off(c.takeToWinterButton));
        Leave();
        Assert.True(Off(c.levelRequiredWindow));
        _player.RPGSYS.IncXp(1);
        Enter(winter);
        Assert.True(On(c.takeToWinterButton) && Off(c.levelRequiredWindow));
        var door = Make<DoorOpener>(d => { d.leftAngle = -90; d.rightAngle = 90; }, 30);
        Enter(door);
        // Six seconds lets the doors finish opening. Left -90 reads as a Y angle of 270 and right
        // as 90.
        RunSeconds(6f);
        Enter(door);
        Assert.InRange(door.leftDoor.transform.rotation.eulerAngles.y, 269f, 271f);
        Assert.InRange(door.rightDoor.transform.rotation.eulerAngles.y, 89f, 91f);
        var area = Make<TeleportArea>(null, 40);
        // A collider placed inside the area before the player enters; the test expects exactly one
        // go-home log line.
        new GameObject("Wolf").AddComponent<Collider>().transform.position = area.transform.position;
        Enter(area);
        Assert.Single(Log, "Show go home button");
    }
}
