/*
 * These tests drive static state in TimeManager, Common and ThreadManager, so each test resets
 * what it changes before it ends: the clock offset goes back to zero, the domain is reset, and the
 * task limit is raised again. Clock checks run against a fixed Base time. They accept a window of
 * a few seconds, because the game clock keeps running after SetBaseTime. The item, recovery and
 * period tests all call SetClock first, because expiry and recovery are judged against
 * TimeManager's current time.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Amazing;
using Xunit;

// Rules carried by the game's core classes: the game clock and its periods, item expiry,
// the copy of reply keys into fields, the server URLs and the thread pool's queue.
public class CoreRulesTests
{
    /// <summary>
    /// Fixed reference time. Every clock assertion is a range starting here, so the result does not
    /// depend on the machine's real time.
    /// </summary>
    static readonly DateTime Base = new DateTime(2016, 4, 1, 12, 0, 0);

    static void SetClock(DateTime now)
    {
        // The offset is cleared before the base is set, so a 3600 s debug offset left by another
        // test cannot shift this clock.
        TimeManager.SetTimeOffset(0f, 0, 1f);
        TimeManager.SetBaseTime(now);
    }

    [Fact]
    public void Clock_follows_the_server_time_and_periods_hold_only_inside_their_window()
    {
        SetClock(Base);
        Assert.InRange(TimeManager.GetNowDateTime(), Base, Base.AddSeconds(5));

        Assert.True(TimeManager.IsPeriod(Base.AddHours(-1), Base.AddHours(1)));
        Assert.False(TimeManager.IsPeriod(Base.AddHours(1), Base.AddHours(2)));   // not yet begun
        Assert.False(TimeManager.IsPeriod(Base.AddHours(-2), Base.AddSeconds(-1))); // already over
        // The string overload is parsed, and a whole-day window around Base counts as current.
        Assert.True(TimeManager.IsPeriod("2016-04-01 00:00:00", "2016-04-02 00:00:00"));

        // A suspend of 30 seconds moves the base back by 30 seconds.
        TimeManager.AddBaseTime(-30f);
        // The base moved back 30 s, so now falls between Base-30 and Base-25, allowing for elapsed
        // time.
        Assert.InRange(TimeManager.GetNowDateTime(), Base.AddSeconds(-30), Base.AddSeconds(-25));

        // The server's debug offset moves the game clock but not the plain server clock.
        SetClock(Base);
        TimeManager.SetTimeOffset(3600f, 0, 1f);
        Assert.InRange(TimeManager.GetNowDateTime(), Base.AddHours(1), Base.AddHours(1).AddSeconds(5));
        // GetNowDateTimeNoTimeOffs ignores the 3600 s offset, so it stays near Base.
        Assert.InRange(TimeManager.GetNowDateTimeNoTimeOffs(), Base, Base.AddSeconds(5));
        // The offset is restored here because TimeManager is shared with every other test.
        TimeManager.SetTimeOffset(0f, 0, 1f);
    }

    [Fact]
    public void Expired_items_count_as_none()
    {
        SetClock(Base);
        UserItemHolder holder = new UserItemHolder();
        string fmt = "yyyy-MM-dd HH:mm:ss";
        holder.SetItemNum("301", 3, string.Empty);                                         // no expiry
        holder.SetItemNum("301", 2, TimeManager.DateTime2String(Base.AddDays(1), fmt));    // still valid
        holder.SetItemNum("301", 4, TimeManager.DateTime2String(Base.AddSeconds(-1), fmt)); // expired

        // 3 with no expiry plus 2 valid until tomorrow make 5. The 4 that expired a second ago are
        // not counted.
        Assert.Equal(5, holder.GetItemNum("301"));
        // An item id never set reads as 0.
        Assert.Equal(0, holder.GetItemNum("302"));

        // Setting the same expiry again replaces its count.
        holder.SetItemNum("301", 0, string.Empty);
        // The no-expiry entry is set to 0, so only the 2 expiring tomorrow remain.
        Assert.Equal(2, holder.GetItemNum("301"));

        // Once the clock passes the expiry, the item is gone.
        SetClock(Base.AddDays(2));
        // At Base+2 days the day-1 expiry has passed, so nothing is left.
        Assert.Equal(0, holder.GetItemNum("301"));
    }

    [Fact]
    public void Recovery_adds_a_point_for_each_interval_passed_up_to_the_max()
    {
        SetClock(Base);
        int val = 7;
        // The next point was due 301 s ago with a 300 s interval. Points fall due at -301 and -1,
        // so two are added: 7 becomes 9, and next moves 600 s ahead to Base+299.
        string next = TimeManager.DateTime2String(Base.AddSeconds(-301), "yyyy-MM-dd HH:mm:ss");

        Assert.True(Common.updateCure(ref val, 10, ref next, 300));
        Assert.Equal(9, val);
        Assert.Equal(Base.AddSeconds(299), TimeManager.String2DateTime(next));

        // Nothing more before the next point's time.
        Assert.False(Common.updateCure(ref val, 10, ref next, 300));
        Assert.Equal(9, val);

        // Full is full, however long it has been.
        int full = 10;
        string old = "2000-01-01 00:00:00";
        // At the maximum (10 of 10) nothing is added and the result is false, even for a 2000
        // date.
        Assert.False(Common.updateCure(ref full, 10, ref old, 300));
        Assert.Equal(10, full);
    }

    class Reply
    {
        public enum Kind { A, B, C }
        public string _name;
        public int _count;
        public bool _open;
        public Kind _kind;
        public long _money;
        /// <summary>
        /// Starts at 42 so the exclusion is visible: the reply carries kept 7.
        /// </summary>
        public int _kept = 42;
    }

    [Fact]
    public void Reply_keys_are_copied_into_the_fields_of_the_same_name()
    {
        Dictionary<string, object> meta = Common.JsonData2DictionaryEx(LitJson.JsonMapper.ToObject(
            "{\"name\":\"Lion\",\"count\":\"12\",\"open\":1,\"kind\":2,\"money\":12345678901,\"kept\":7,\"unknown\":5,\"list\":[10,20]}"));

        // JSON arrays come back as dictionaries keyed by index, numbers as numbers.
        Dictionary<string, object> list = (Dictionary<string, object>)meta["list"];
        Assert.Equal(20, list["1"]);
        Assert.IsType<int>(meta["kind"]);

        Reply r = new Reply();
        // JSON keys without the underscore fill the underscored fields. The string "12" becomes
        // int 12, 1 becomes true, 2 becomes the enum's third value C, and a number past int range
        // becomes long. "unknown" matches no field.
        Common.SetMemberValue_fromMetaObj(r, meta, new string[] { "_kept" });

        Assert.Equal("Lion", r._name);
        Assert.Equal(12, r._count);
        Assert.True(r._open);
        Assert.Equal(Reply.Kind.C, r._kind);
        Assert.Equal(12345678901L, r._money);
        Assert.Equal(42, r._kept); // excluded
    }

    [Fact]
    public void Server_urls_are_built_from_the_domain_reply()
    {
        Common.ResetDomain();
        Assert.False(Common.isSetDomain);

        Common.DomainServerURL = "http://127.0.0.1:18080/domain";
        // GetDomainServerURL(0) returns DomainServerURL as it was set.
        Assert.Equal("http://127.0.0.1:18080/domain", Common.GetDomainServerURL(0));

        Common.web_domain = "http://127.0.0.1:18080/";
        Common.asset_domain = "http://127.0.0.1:18081/";
        Common.SetWebFolder("game/");
        Common.SetAssetFolder("asset/");
        Common.DATA_CACHE_NO = "3";
        Assert.True(Common.isSetDomain);

        // A web URL is web_domain plus the web folder plus the path.
        Assert.Equal("http://127.0.0.1:18080/game/web/user/create_user.php", Common.GetWebServerURL("web/user/create_user.php"));
        Assert.Equal("http://127.0.0.1:18080/game/web/help/get_help_detail.php", Common.RequestDomain + "web/help/get_help_detail.php");
        // A data URL is asset_domain, the asset folder, the subfolder and the path, followed by
        // ?cv=. A null version falls back to DATA_CACHE_NO (3); the next line passes 9 explicitly.
        Assert.Equal("http://127.0.0.1:18081/asset/cmn/banner/0001.png?cv=3", Common.GetDataServerURL("banner/0001.png", "cmn/", null));
        Assert.Equal("http://127.0.0.1:18081/asset/scenario/1?cv=9", Common.GetDataServerURL("scenario/1", "", "9"));

        // The first query is joined with ?, later ones with &.
        string url = Common.AddURLGetQuery(Common.GetWebServerURL("web/a.php"), "user_id=5");
        url = Common.AddURLGetQuery(url, "dbg_type=1");
        Assert.Equal("http://127.0.0.1:18080/game/web/a.php?user_id=5&dbg_type=1", url);

        // HTTPS mode changes only the scheme, and switching it off restores http.
        Common.SetHTTPSMode(true);
        Assert.Equal("https://127.0.0.1:18080/game/web/a.php", Common.GetWebServerURL("web/a.php"));
        Common.SetHTTPSMode(false);
        Assert.Equal("http://127.0.0.1:18080/game/web/a.php", Common.GetWebServerURL("web/a.php"));

        Common.ResetDomain();
    }

    class Owner : UnityEngine.MonoBehaviour { }

    [Fact]
    public void Cleaning_threads_drops_only_the_waiting_tasks_whose_owner_is_gone()
    {
        Owner alive = new UnityEngine.GameObject("alive").AddComponent<Owner>();
        Owner gone = new UnityEngine.GameObject("gone").AddComponent<Owner>();
        var ran = new ManualResetEventSlim();
        // With one slot, the second entry has to wait.
        ThreadManager.SetMaxTask(1);
        // The first task loops until it is aborted, so it holds the only slot.
        ThreadTask first = ThreadManager.EntryThread(alive, t => { while (t.IsThreadStart()) Thread.Sleep(1); });
        ThreadManager.EntryThread(alive, t => ran.Set());  // waits for the one slot
        ThreadManager.EntryThread(gone, t => { });
        UnityEngine.Object.DestroyImmediate(gone.gameObject);

        // Only the task owned by the destroyed object is dropped. The counts show one task running
        // and one still waiting.
        ThreadManager.CleanThread();
        Assert.Equal(1, ThreadManager.TaskNum);
        Assert.Equal(1, ThreadManager.TaskWaitNum);

        // Once the slot is free, the kept task runs.
        ThreadManager.AbortThread(first);
        // Aborting the first task frees the slot; the test waits up to 5 s for the kept task to
        // run.
        Assert.True(ran.Wait(5000));
        ThreadManager.AbortThreadAll();
        // Sets the limit back to 20 so later tests are not held to one slot.
        ThreadManager.SetMaxTask(20);
    }
}
