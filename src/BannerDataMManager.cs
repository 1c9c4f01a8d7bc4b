/*
 * Builds the banners shown at a given time by joining period records with link records, and splits
 * them into collaboration banners and ordinary ones. Create rebuilds all lists, AddBanner appends
 * given IDs, and RemoveOutPeriodData drops entries that have left their period. The three lists
 * share the same BannerDataM objects. Create also records the earliest start among banners not yet
 * begun, so that IsValid can tell a caller when to rebuild.
 */
using System;
using System.Collections.Generic;

public class BannerDataMManager {
  public BannerDataMManager() {
    this.bannerDataMList = new List<BannerDataM>();
    this.bannerDataMCommonList = new List<BannerDataM>();
    this.bannerDataMCollaboList = new List<BannerDataM>();
    this.pageUrl = string.Empty;
  }

  public List<BannerDataM> GetBannerDataMCommonList() {
    return this.bannerDataMCommonList;
  }

  public List<BannerDataM> GetBannerDataMCollaboList() {
    return this.bannerDataMCollaboList;
  }

  /// <summary>
  /// True only while the time is strictly before the next pending start: with a start at 11:00,
  /// 10:59 gives true and 11:00 gives false, because CompareTo returns 0 there.
  /// </summary>
  public bool IsValid(DateTime date_time) {
    return date_time.CompareTo(this._nextUpdateTime) < 0;
  }

  public void Create(DateTime date_time, string pageUrl) {
    this.bannerDataMList.Clear();
    this.bannerDataMCommonList.Clear();
    this.bannerDataMCollaboList.Clear();

    // A far-future value, so the first pending banner replaces it; with no pending banner, IsValid
    // stays true.
    this._nextUpdateTime = new DateTime(2099, 1, 1);
    this._lastUpdateTime = date_time;
    this.pageUrl = pageUrl;

    List<BannerPeriodDataM> banner_period_data_m_list = BannerPeriodDataM.GetDataMList();

    List<int> banner_id_list = new List<int>();
    // First pass: ended banners are dropped, pending ones only pull the next update time earlier,
    // and the rest form the ID list for the link lookup. For starts at 12:00 and 11:00 checked at
    // 10:00, the next update time ends at 11:00.
    foreach (BannerPeriodDataM banner_period_data_m in banner_period_data_m_list) {
      if (banner_period_data_m.IsEnd(date_time)) {
        // 期間外なら表示しない
        continue;
      } else if (!banner_period_data_m.IsStart(date_time)) {
        // 開始していなければ更新時間とする
        DateTime start_time = TimeManager.String2DateTime2(banner_period_data_m._start_time);

        // 次の更新時間は直近を適用する
        if (start_time.CompareTo(this._nextUpdateTime) < 0) {
          this._nextUpdateTime = start_time;
        }
        continue;
      }

      if (banner_period_data_m._banner_id == 5000) {
        // クロスプロモーションは表示しない
        continue;
      }
      banner_id_list.Add(banner_period_data_m._banner_id);
    }

    List<BannerCompanyDataM> banner_company_data_m_list = BannerCompanyDataM.GetDataMList(banner_id_list);

    // The second pass walks every period record again. Ended, pending and skipped ones find no
    // link record, because links were fetched only for first-pass IDs, so they drop out at the
    // null check.
    foreach (BannerPeriodDataM banner_period_data_m in banner_period_data_m_list) {
      BannerCompanyDataM banner_company_data_m = null;
      foreach (BannerCompanyDataM item in banner_company_data_m_list) {
        if (banner_period_data_m._banner_id != item._banner_id) {
          continue;
        }
        banner_company_data_m = item;
        break;
      }

      if (banner_company_data_m == null) {
        continue;
      }

      // A platform link replaces the common one only when it is non-empty. The chosen link, with
      // its placeholders filled, is written back into _transition before BannerDataM is built, and
      // an empty link becomes an empty string.
      string transition = banner_company_data_m._transition;
      if (Common.GetPlatformType() == Common.PlatformType.PLATFORM_APPLE && !string.IsNullOrEmpty(banner_company_data_m._transition_ios)) {
        transition = banner_company_data_m._transition_ios;
      } else if (Common.GetPlatformType() == Common.PlatformType.PLATFORM_AMAZON && !string.IsNullOrEmpty(banner_company_data_m._transition_amazon)) {
        transition = banner_company_data_m._transition_amazon;
      }

      if (!string.IsNullOrEmpty(transition)) {
        banner_company_data_m._transition = this.ReplaceTransition(transition);
      } else {
        banner_company_data_m._transition = string.Empty;
      }

      BannerDataM bannerDataM = new BannerDataM(banner_period_data_m, banner_company_data_m);
      this.bannerDataMList.Add(bannerDataM);

      if (this.IsCollabo(bannerDataM.Transition)) {
        // コラボはコラボリストに追加
        this.bannerDataMCollaboList.Add(bannerDataM);
      } else {
        // 通常はコモンリストに追加
        this.bannerDataMCommonList.Add(bannerDataM);
      }
    }

    // 表示順でソートしておく
    this.bannerDataMCommonList.Sort(
      delegate (BannerDataM a, BannerDataM b) {
        // Ascending view order; only the common list is sorted.
        return a.ViewSort - b.ViewSort;
      }
    );
  }

  /// <summary>
  /// Adds banners for the given IDs without a period check. IDs already held are removed from the
  /// caller's list in place. New entries go to the end of the lists and are not re-sorted.
  /// </summary>
  public void AddBanner(List<int> bannerIdList) {
    if (bannerIdList.Count == 0) {
      return;
    }

    foreach (BannerDataM bannerDataM in this.bannerDataMList) {
      if (bannerIdList.Contains(bannerDataM.BannerId)) {
        bannerIdList.Remove(bannerDataM.BannerId);
      }
    }

    if (bannerIdList.Count == 0) {
      return;
    }

    List<BannerPeriodDataM> banner_period_data_m_list = BannerPeriodDataM.GetDataMList(bannerIdList);

    List<int> banner_id_list = new List<int>();
    foreach (BannerPeriodDataM banner_period_data_m in banner_period_data_m_list) {
      banner_id_list.Add(banner_period_data_m._banner_id);
    }

    List<BannerCompanyDataM> banner_company_data_m_list = BannerCompanyDataM.GetDataMList(banner_id_list);

    foreach (BannerPeriodDataM banner_period_data_m in banner_period_data_m_list) {
      BannerCompanyDataM banner_company_data_m = null;
      foreach (BannerCompanyDataM item in banner_company_data_m_list) {
        if (banner_period_data_m._banner_id != item._banner_id) {
          continue;
        }
        banner_company_data_m = item;
        break;
      }

      if (banner_company_data_m == null) {
        continue;
      }

      string transition = banner_company_data_m._transition;
      if (Common.GetPlatformType() == Common.PlatformType.PLATFORM_APPLE && !string.IsNullOrEmpty(banner_company_data_m._transition_ios)) {
        transition = banner_company_data_m._transition_ios;
      } else if (Common.GetPlatformType() == Common.PlatformType.PLATFORM_AMAZON && !string.IsNullOrEmpty(banner_company_data_m._transition_amazon)) {
        transition = banner_company_data_m._transition_amazon;
      }

      if (!string.IsNullOrEmpty(transition)) {
        banner_company_data_m._transition = this.ReplaceTransition(transition);
      } else {
        banner_company_data_m._transition = string.Empty;
      }

      BannerDataM bannerDataM = new BannerDataM(banner_period_data_m, banner_company_data_m);
      this.bannerDataMList.Add(bannerDataM);

      if (this.IsCollabo(bannerDataM.Transition)) {
        // コラボはコラボリストに追加
        this.bannerDataMCollaboList.Add(bannerDataM);
      } else {
        // 通常はコモンリストに追加
        this.bannerDataMCommonList.Add(bannerDataM);
      }
    }
  }

  public void RemoveOutPeriodData(DateTime dateTime) {
    if (this.bannerDataMList == null || this.bannerDataMList.Count == 0) {
      return;
    }
    // Entries are gathered first because removing from a List while enumerating it with foreach
    // throws InvalidOperationException.
    List<BannerDataM> removeList = new List<BannerDataM>();
    foreach (BannerDataM bannerDataM in this.bannerDataMList) {
      if (!bannerDataM.IsInPeriod(dateTime)) {
        removeList.Add(bannerDataM);
      }
    }

    // Each entry leaves all three lists; List.Remove does nothing where it is absent.
    foreach (BannerDataM bannerDataM in removeList) {
      this.bannerDataMList.Remove(bannerDataM);
      this.bannerDataMCommonList.Remove(bannerDataM);
      this.bannerDataMCollaboList.Remove(bannerDataM);
    }
  }

  /// <summary>
  /// True only when a '/'-separated segment is exactly "code", so a segment such as "codes" does
  /// not match.
  /// </summary>
  private bool IsCodeInput(string transition) {
    string target = "code";
    string[] transitionSplit = transition.Split('/');
    foreach (string item in transitionSplit) {
      if (target == item) {
        return true;
      }
    }

    return false;
  }

  private bool IsCollabo(string transition) {
    string target = "collaboration";
    string[] transitionSplit = transition.Split('/');
    if (transition.IndexOf(target) > 0) {
      return true;
    }

    return false;
  }

  /// <summary>
  /// Fills three placeholders: the page URL given to Create, the current user ID, and the platform
  /// type as a number. A link without them is returned unchanged.
  /// </summary>
  private string ReplaceTransition(string transition) {
    string amazon_page = string.Empty;
    amazon_page = this.pageUrl;
    transition = transition.Replace("!replace_obretia_page!", amazon_page);
    transition = transition.Replace("!replace_ui!", UserData.GetUserId().ToString());
    transition = transition.Replace("!replace_pf!", ((int)Common.GetPlatformType()).ToString());

    return transition;
  }

  protected DateTime _lastUpdateTime;

  protected DateTime _nextUpdateTime;

  private List<BannerDataM> bannerDataMList;

  private List<BannerDataM> bannerDataMCommonList;

  private List<BannerDataM> bannerDataMCollaboList;

  private string pageUrl;
}
