/*
 * Builds and runs the menu's banner area: a rotating carousel of common notices, one event banner
 * and one collaboration banner. It also has small wrappers for a notification button and a help
 * button, each with an unread badge. MenuBanner.InitCoroutine must run first: it gets banner and
 * event records from the menu data manager, queues one image download per record, and waits until
 * the loader is idle. It then passes the filled ConvertBannerData and ConvertEventBannerData
 * holders to MenuBannerData, SubBannerData and MenuBannerCollabo, which set sprites, text and tap
 * handlers. After that, Update counts frames, and flicks can start the same switch coroutine on
 * the shared system MonoBehaviour, with _isMove blocking overlapping switches and taps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

//通知ボタン
public class NotificationBtn
{
	private GameObject _obj;
	private ButtonAction2 _btn;
	
	private NotificationIcon _notificationIcon;

	/// <summary>
	/// Expects obj to have children named button_content, which carries ButtonAction2, and
	/// unread_bg, which becomes the unread-count badge.
	/// </summary>
	public NotificationBtn(GameObject obj)
	{
		_obj = obj;
		_btn = Common.GetFindGameObj(obj, "button_content").GetComponent<ButtonAction2>();

		GameObject notifyIconObj = Common.GetFindGameObj(obj, "unread_bg");
		_notificationIcon = new NotificationIcon(notifyIconObj);
	}

	/// <summary>
	/// func is wrapped in a lambda so the button calls the caller's delegate on tap; num defaults
	/// to 0, so Init without a count sets the badge to zero.
	/// </summary>
	public void Init(ButtonAction2.DelegateFunc func, int num = 0)
	{
		_btn.SetActionFunction(() => func());
		_notificationIcon.SetNum(num);
	}

	public void SetNum(int num)
	{
		_notificationIcon.SetNum(num);
	}

	public void SetActive(bool isActive)
	{
		_obj.SetActive(isActive);
	}

	//ボタンに！をつける
	public void EnableExclamation()
	{
		_notificationIcon.EnableExclamation();
	}
}

//ヘルプボタン
public class NotificationHelpBtn
{
	public GameObject _obj;
	private help.HelpButtonAction2 _btn;
	
	private NotificationIcon _notificationIcon;

	/// <summary>
	/// Same child layout as NotificationBtn, but the button component is help.HelpButtonAction2.
	/// </summary>
	public NotificationHelpBtn(GameObject obj)
	{
		_obj = obj;
		_btn = Common.GetFindGameObj(obj, "button_content").GetComponent<help.HelpButtonAction2>();

		GameObject notifyIconObj = Common.GetFindGameObj(obj, "unread_bg");
		_notificationIcon = new NotificationIcon(notifyIconObj);
	}

	/// <summary>
	/// The num passed here only sets the first badge value. On tap, the handler registered below
	/// stores the current time as the last time information was seen, zeroes the stored information
	/// count, persists that time and today's date in yyyyMMdd form as the boot time, and clears the
	/// badge.
	/// </summary>
	public void Init(string helpUrl, int num)
	{
		_btn.SetHelpUrl(helpUrl);
		//通知ボタンを押した時の処理
		_btn.AddActionFunction(() => {
			//お知らせを見た時刻を記録
			System.DateTime dtNow = TimeManager.GetNowDateTime(false);
			// The time is read once, so UserInfo in memory and the persisted view time get the
			// same value.
			Singleton<UserInfo>.GetInstance().LastSawInformationTime = dtNow;
			Singleton<UserInfo>.GetInstance().InformationNum = 0;
			UserData.setViewInfoDatetime(dtNow);
			
			//ブート時刻も更新
			UserData.setBootTime(TimeManager.GetNowTime("yyyyMMdd"));
			
			//未読アイコン終了
			_notificationIcon.SetNum(0);
	
		} );
		_notificationIcon.SetNum(num);
	}
	
	/// <summary>
	/// Reads InformationNum from UserInfo before acting, so a count changed elsewhere since Init is
	/// shown.
	/// </summary>
	public void OpenHelp()
	{
		//最新のお知らせ数に更新
		int num = Singleton<UserInfo>.GetInstance().InformationNum;
		_notificationIcon.SetNum(num);
		//ボタンを押した時の処理
		_btn.ActionScene();
	}
	
	//画面が開いているか否か
	public bool IsOpenHelp() {
		return _btn.IsOpenConfirm();
	}
}

public class MenuBanner : MonoBehaviour {
	
	//自動で切り替わるまでの時間（240 => 4秒、フリックしたら初期化しなければいけない）
	private const int _autoMoveCntMax = 240;
	
	/// <summary>
	/// Set in the Inspector or, if left empty, found or added on this GameObject by FindObj.
	/// </summary>
	[SerializeField] private MenuBannerFlick _flick;
	
	/// <summary>
	/// Used directly in Mathf.Cos and Mathf.Sin, so _mainBackBannerAngle is the arc in radians
	/// covered by one switch. _mainBannerRadius is the circle's radius in world units.
	/// </summary>
	[SerializeField] private float _mainBackBannerAngle;
	[SerializeField] private float _mainBannerRadius;
	
	private GameObject _mainBannerParent;
	
	private GameObject _mainBanner;
	private GameObject _mainBackBanner;
	
	private GameObject _subBanner;
	private SubBannerData _menuBannerDataSub;
	
	/// <summary>
	/// Common-notice banners in load order; _nowMainBannerIndex points into this list and wraps at
	/// both ends.
	/// </summary>
	private List<MenuBannerData> _menuBannerDataMainList = new List<MenuBannerData>();
	
	private MenuBannerCollabo _collaboBannerData;
	
	private Vector3 _mainBannerPos;
	private int _nowMainBannerIndex;
	
	/// <summary>
	/// Set at the start of BannerChangeCoroutine and cleared at its end; while set, AutoMove,
	/// FlickAction and TouchAction return early.
	/// </summary>
	private bool _isMove;
	
	// 自動切り替え用カウンタ
	private int _autoMoveCnt;
	
	private bool _isFinishInit;
	
	/// <summary>
	/// _normalMaterial is the built-in sprite material, and _actionMaterial is a copy of the
	/// ButtonMaterial resource shown while a finger is down.
	/// </summary>
	private Material _normalMaterial;
	private Material _actionMaterial;
	
	/// <summary>
	/// The switch coroutines run on the shared system MonoBehaviour rather than on this component,
	/// so these handles are what OnDestroy uses to stop them.
	/// </summary>
	private Coroutine _bannerChangeCoroutine;
	private Coroutine _bannerChangeAnimCoroutine;

	private MenuVer5 _menu;
	
	/// <summary>
	/// Each lookup runs only while its field is null, so repeated calls reuse the same flick
	/// component, parent and materials instead of adding more.
	/// </summary>
	private void FindObj()
	{
		if (_flick == null)
		{
			_flick = gameObject.GetComponent<MenuBannerFlick>();
			if (_flick == null)
			{
				_flick = gameObject.AddComponent<MenuBannerFlick>();
			}
		}
		
		if (_mainBannerParent == null)
		{
			_mainBannerParent = Common.GetFindGameObj(gameObject, "carousel");
		}
		
		if(_normalMaterial == null) {
			_normalMaterial = Resources.GetBuiltinResource( typeof(Material) , "Sprites-Default.mat" ) as Material;
		}
		
		if(_actionMaterial == null) {
			// Instantiate gives a private copy of the loaded material, so this component never
			// changes the shared asset.
			_actionMaterial = Instantiate(Resources.Load("Shader/ButtonMaterial")) as Material;
		}
	}
	
	//初期化
	private void Init()
	{
		// Resets the carousel state, then wires the flick component. Vertical flicks go next on
		// Minus and previous on Plus, a click follows the current banner's link, and touch start
		// and release swap the pressed material.
		_isMove = false;
		_autoMoveCnt = 0;
		_nowMainBannerIndex = 0;
		_isFinishInit = false;

		FindObj();
		
		_flick.SetDirectionType(MenuBannerFlick.FlickDirectionType.UpAndDown);
		_flick.AddFlickCallback(() => FlickAction(true), MenuBannerFlick.FlickCallback.Direction.Minus);
		_flick.AddFlickCallback(() => FlickAction(false), MenuBannerFlick.FlickCallback.Direction.Plus);
		_flick.SetClickCallback(TouchAction);
		_flick.SetTouchStartCallBack(TouchStart);
		_flick.SetTouchReleaseCallBack(TouchRelease);
	}
	
	// 初期化
	public IEnumerator InitCoroutine(MenuVer5 menu, List<int> testBannerIdList)
	{
		// Callers poll IsFinishInit. It becomes true right away when there is no banner or event
		// data at all, or otherwise once all images are loaded and the three banner groups are
		// built. Test banner ids are added to the manager before its lists are read.
		_menu = menu;
		
		Init();
		
		// Read once, so every event in this pass is classed by phase against the same moment.
		System.DateTime dateTimeNow = TimeManager.GetNowDateTime(false);
		
		BannerDataMManager bannerDataMManager = menu.GetMenuDataManager().GetBannerDataMManager();
		//テスト用のバナー
		bannerDataMManager.AddBanner(testBannerIdList);
		
		List<BannerDataM> bannerDataMList = bannerDataMManager.GetBannerDataMCommonList();
		
		MenuDataManager menuDataManager = _menu.GetMenuDataManager();
		List<EventDataM> evntBannerDataMList = menuDataManager.GetEventDataMList();
		
		List<BannerDataM> collaboBannerDataMList = bannerDataMManager.GetBannerDataMCollaboList();
		
		// バナーがひとつもない場合は下を実行しない
		if (bannerDataMList.Count == 0 && evntBannerDataMList.Count == 0 && collaboBannerDataMList.Count == 0)
		{
			_isFinishInit = true;
			yield break;
		}
		
		// バナー画像のロード
		List<ConvertBannerData> convertBannerDataList = new List<ConvertBannerData>();
		
		// ImgId is parsed as an integer and zero-padded to four digits, so "7" gives
		// banner/ownerroom/0007.png; a non-numeric ImgId makes int.Parse throw.
		foreach (BannerDataM bannerDataM in bannerDataMList)
		{
			string tmpPath = string.Empty;
			bool isNewBanner = true;
			if (isNewBanner)
			{
				tmpPath = string.Format("banner/ownerroom/{0:d4}.png", int.Parse(bannerDataM.ImgId));
			}
			else
			{
				tmpPath = string.Format("banner/452x106/{0:d4}.png", int.Parse(bannerDataM.ImgId));
			}
			var url = Common.GetDataServerURL(tmpPath, "cmn/", null);
			
			// The holder joins the list before its load is requested and the callback fills _img
			// later, so list order, not load-finish order, sets carousel order.
			ConvertBannerData convertBannerData = new ConvertBannerData();
			convertBannerData._bannerDataM = bannerDataM;
			convertBannerDataList.Add(convertBannerData);
			
			Singleton<DataLoaderMgr>.GetInstance().requestLoad((int)DataLoaderMgr.DataType.IMG, url, convertBannerData, onEndLoadBannerImg);
		}

		List<ConvertEventBannerData> convertEventBannerDataList = new List<ConvertEventBannerData>();
		
		// Phases are tested teaser, then open, then result, so the first match sets both the link
		// and the image path; an event in none of them gets no holder and no load.
		foreach (EventDataM evntBannerDataM in evntBannerDataMList)
		{
			string transition = string.Empty;
			string url = string.Empty;
			string tmpPath = string.Empty;
			
			if (evntBannerDataM.IsTeaser(dateTimeNow))
			{
				transition = evntBannerDataM._transition_teaser;
				tmpPath = evntBannerDataM._banner_teaser;
			} else if (evntBannerDataM.IsOpen(dateTimeNow))
			{
				transition = evntBannerDataM._transition_open;
				tmpPath = evntBannerDataM._banner_open;
			} else if (evntBannerDataM.IsResult(dateTimeNow))
			{
				transition = evntBannerDataM._transition_result;
				tmpPath = evntBannerDataM._banner_result;
			} else
			{
				continue;
			}
			
			ConvertEventBannerData convertEventBannerData = new ConvertEventBannerData();
			convertEventBannerData._eventDataM = evntBannerDataM;
			convertEventBannerData._nowTransition = transition;
			convertEventBannerDataList.Add(convertEventBannerData);
			
			// The image path's 320x160 segment becomes ownerroom_event, so event/320x160/a.png is
			// requested as event/ownerroom_event/a.png.
			bool isReplace = true;
			if (isReplace)
			{
				//list は付けておく（共通告知と区別する）
				tmpPath = tmpPath.Replace("320x160", "ownerroom_event");
			}
			url = Common.GetDataServerURL(tmpPath, "cmn/", null);
			
			Singleton<DataLoaderMgr>.GetInstance().requestLoad((int)DataLoaderMgr.DataType.IMG, url, convertEventBannerData, onEndLoadEventBannerImg);
		}
		
		// バナー画像のロード
		List<ConvertBannerData> convertCollaboBannerDataList = new List<ConvertBannerData>();
		
		// Uses the same path rule and the same callback as the common banners, but is kept in its
		// own list for InitCollaboBanner.
		foreach (BannerDataM bannerDataM in collaboBannerDataMList)
		{
			string tmpPath = string.Empty;
			bool isNewBanner = true;
			if (isNewBanner)
			{
				tmpPath = string.Format("banner/ownerroom/{0:d4}.png", int.Parse(bannerDataM.ImgId));
			}
			else
			{
				tmpPath = string.Format("banner/452x106/{0:d4}.png", int.Parse(bannerDataM.ImgId));
			}
			var url = Common.GetDataServerURL(tmpPath, "cmn/", null);
			
			ConvertBannerData convertBannerData = new ConvertBannerData();
			convertBannerData._bannerDataM = bannerDataM;
			convertCollaboBannerDataList.Add(convertBannerData);
			
			Singleton<DataLoaderMgr>.GetInstance().requestLoad((int)DataLoaderMgr.DataType.IMG, url, convertBannerData, onEndLoadBannerImg);
		}
		
		// Waits for every queued loader request, not only the ones made here. A failed load leaves
		// _img null, and the banner then keeps the image it has.
		while (!Singleton<DataLoaderMgr>.GetInstance().isLoadingEnd())
		{
			// yield return 0 waits one frame before polling the loader again.
			yield return 0;
		}
		
		//バナー作成
		InitMainBanner(convertBannerDataList);
		InitSubBanner(convertEventBannerDataList);
		InitCollaboBanner(convertCollaboBannerDataList);
		
		//バナー初期化完了
		_isFinishInit = true;
	}
	
	/// <summary>
	/// cbParam is the holder given to requestLoad. On failure nothing is written, so _img stays
	/// null and the prefab's own sprite stays in place.
	/// </summary>
	private void onEndLoadBannerImg(bool isSuccess, int type, string url, object loadingData, object cbParam)
	{
		if (isSuccess)
		{
			ConvertBannerData convertBannerData = cbParam as ConvertBannerData;
			Texture loadTexture = loadingData as Texture;
			convertBannerData._img = loadTexture;
		}
	}
	
	/// <summary>
	/// Same as onEndLoadBannerImg, for event holders.
	/// </summary>
	private void onEndLoadEventBannerImg(bool isSuccess, int type, string url, object loadingData, object cbParam)
	{
		if (isSuccess)
		{
			ConvertEventBannerData convertEventBannerData = cbParam as ConvertEventBannerData;
			Texture loadTexture = loadingData as Texture;
			convertEventBannerData._img = loadTexture;
		}
	}
	
	//現在登録されている共通告知を削除
	public void ClearBanner()
	{
		// Destroys the carousel instances and empties the list. _nowMainBannerIndex, _mainBanner
		// and the event and collaboration banners are left as they are.
		foreach(MenuBannerData bannerData in _menuBannerDataMainList)
		{
			Destroy(bannerData.GetObj());
		}
		
		_menuBannerDataMainList.Clear();
	}

	//共通告知バナーの初期化
	private void InitMainBanner(List<ConvertBannerData> convertBannerDataList)
	{
		// Every common banner gets its own inactive instance of this prefab, parented under
		// carousel with worldPositionStays false so it takes the parent's layout.
		GameObject baseObj = Resources.Load<GameObject>("Prefabs/MenuVer5/MenuMainBanner");

		//バナーの作成
		foreach(ConvertBannerData convertBannerData in convertBannerDataList)
		{
			//インスタンス作成
			GameObject bannerObj = GameObject.Instantiate(baseObj);
			//非表示にする（あとで差し替える）
			bannerObj.SetActive(false);
			
			//共通告知クラス
			MenuBannerData bannerDataMain = new MenuBannerData(bannerObj, convertBannerData);
			
			_menuBannerDataMainList.Add(bannerDataMain);
			
			//親子付け
			bannerObj.GetComponent<RectTransform>().SetParent(_mainBannerParent.GetComponent<RectTransform>(), false);
		}
		
		// Only the banner at _nowMainBannerIndex, which Init sets to 0, is activated; the rest
		// stay hidden until BannerChangeCoroutine brings them in.
		if (_menuBannerDataMainList.Count == 0)
			return;
		
		//通常の共通告知バナーは、矢印キーで回すので、何個あってもいいように
		//実際に使用する分だけ表示させておく
		_mainBanner = _menuBannerDataMainList[_nowMainBannerIndex].GetObj();
		_mainBanner.SetActive(true);
		
		_mainBannerPos = _mainBanner.transform.position;
	}
	
	//イベント告知バナーの初期化
	private void InitSubBanner(List<ConvertEventBannerData> convertEventBannerDataList)
	{
		// Shows a single event, the one with the smallest _banner_view_sort. With no candidate, or
		// none left after filtering, the banner_event object is hidden.
		GameObject bannerObj = Common.GetFindGameObj(gameObject, "banner_event");
		
		//表示対象イベントがひとつもなければ、空白を出力
		if (convertEventBannerDataList.Count == 0)
		{
			bannerObj.SetActive(false);
			return;
		}
		
		// 表示対象イベントが1つでもあったときの処理
		// ここからイベントを選びたくなったら表示順にする
		ConvertEventBannerData convertEventBannerData = null;

		foreach (var data in convertEventBannerDataList)
		{
			int banner_view_sort = 1000000; // ※※ 表示順が指定ない場合１００万で ※※

			if (data._eventDataM != null)
			{
				// チーム対項対処 ========
				if (data._eventDataM.IsTeamBtl() && !data._eventDataM.IsOpen(_menu.GetMenuDataManager().GetInitDateTime()))
				{
					// Team battle events count only if open at the data manager's init time, which
					// is a separate timestamp from the one InitCoroutine used to pick phases.
					continue;
				}
				// ====================
				banner_view_sort = data._eventDataM._banner_view_sort;
			}

            // Ties keep the earlier entry because of <=; sorts 5, 3, 3 in list order pick the
            // second entry, since 3 replaces 5 and the next 3 is skipped.
            if (convertEventBannerData != null && convertEventBannerData._eventDataM._banner_view_sort <= banner_view_sort)
            {
                continue;
            }

            convertEventBannerData = data;
		}
		
		//表示すべきイベントがひとつもなければ、空白を出力
		if (convertEventBannerData == null)
		{
			bannerObj.SetActive(false);
			return;
		}
		
		// The init time is passed again, so SubBannerData picks its text by phase at that moment.
		_menuBannerDataSub = new SubBannerData(bannerObj, convertEventBannerData, _menu.GetMenuDataManager().GetInitDateTime());
		
		_subBanner = bannerObj;
	}
	
	//コラボバナーの初期化
	private void InitCollaboBanner(List<ConvertBannerData> convertCollaboBannerDataList)
	{
		// Only the last holder is used because the loop keeps overwriting convertBannerData; three
		// collaboration banners show the third.
		GameObject bannerObj = Common.GetFindGameObj(gameObject, "banner_cropro");
		
		//表示対象イベントがひとつもなければ、空白を出力
		if (convertCollaboBannerDataList.Count == 0)
		{
			bannerObj.SetActive(false);
			return;
		}
		
		ConvertBannerData convertBannerData = null;
		foreach(ConvertBannerData tmpConvertBannerData in convertCollaboBannerDataList)
		{
			convertBannerData = tmpConvertBannerData;
		}

		_collaboBannerData = new MenuBannerCollabo(bannerObj, convertBannerData);
		bannerObj.SetActive(true);
	}
	
	public bool IsFinishInit()
	{
		return _isFinishInit;
	}
	
	private void Update()
	{
		//一定時間のカウント
		AutoMove();
	}
	
	//自動切り替え用の処理
	private void AutoMove()
	{
		//スクロール中だったら処理しない
		if (_isMove)
			return;
		
		//共通告知が2つ以上なかったら処理しない
		if (_menuBannerDataMainList.Count <= 1)
			return;

		if (_flick.IsTouch())
			return;
		
		// Update calls this every frame, so the limit is counted in frames; 240 frames is 4
		// seconds only at 60 fps. While a finger is down the count pauses without being reset.
		_autoMoveCnt++;

		//一定時間が経ったら切り替え処理を行う
		if (_autoMoveCnt >= _autoMoveCntMax)
		{
			// The count is not reset here. BannerChangeCoroutine zeroes it and sets _isMove before
			// its first yield, which runs inside StartCoroutine, so the next Update returns early.
			_bannerChangeCoroutine = GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(BannerChangeCoroutine(true) );
		}
	}
	
	// バナーを切り替える処理
	IEnumerator BannerChangeCoroutine(bool isNext)
	{
		//動いている最中でなうようにする
		_isMove = true;
		//一定時間が経ったら移動処理開始なので、一回初期化
		_autoMoveCnt = 0;
		
		// The index wraps both ways: with 3 banners, next from 2 gives 0, and previous from 0
		// gives 2.
		int nextMainBannerIndex = _nowMainBannerIndex + 1;
		
		if (!isNext)
		{
			nextMainBannerIndex = _nowMainBannerIndex - 1;
		}
		
		if (nextMainBannerIndex < 0) {
			nextMainBannerIndex = _menuBannerDataMainList.Count - 1;
		}
		else if (nextMainBannerIndex >= _menuBannerDataMainList.Count) {
			nextMainBannerIndex = 0;
		}

		// With one banner, next equals current and the coroutine ends here.
		if (_nowMainBannerIndex == nextMainBannerIndex)
			yield break;

		//裏のバナーを移動分リストから取得
		_mainBackBanner = _menuBannerDataMainList[nextMainBannerIndex].GetObj();

		//そのまま処理待ち
		_bannerChangeAnimCoroutine = GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(BannerChangeAnimationCoroutine(isNext));
		// Yielding the Coroutine waits until the animation has finished before the swap below.
		yield return _bannerChangeAnimCoroutine;

		//終了後、現在の画像を移動処理をしているバナーに入れ替える
		//現在の画像は、移動させてバックで準備しておき、次回に移動させる用に
		_mainBanner = _menuBannerDataMainList[nextMainBannerIndex].GetObj();
		_mainBackBanner = _menuBannerDataMainList[_nowMainBannerIndex].GetObj();
		
		//現在のバナーは表示
		_mainBanner.SetActive(true);
		//裏で次のバナーを準備
		_mainBackBanner.SetActive(false);
		//現在のバナーのIDを変更
		_nowMainBannerIndex = nextMainBannerIndex;

		//移動終了
		_isMove = false;
		//改めて一定時間のカウント開始
		//座標も最後に必ず指定せずに、先頭に戻す処理が走るようにしておく
		_bannerChangeCoroutine = null;
	}
	
	//バナーチェンジのアニメーション
	//角度の数字とか、時間は、自動切り替えのものをそのまま使い回しているので、
	//うまくその汎用性にあっていない時がある
	IEnumerator BannerChangeAnimationCoroutine(bool isNext)
	{
		// The circle's centre lies one radius left of the current banner, so that banner starts at
		// angle 0. For next (sign -1) the current banner swings downward while the incoming one
		// starts at +angle above and moves down to 0; for previous the directions flip.
		float plusMinusSign = -1;
		if (!isNext)
		{
			plusMinusSign = 1;
		}

		//アニメーションする円の中心
		Vector2 moveCircleCenter = new Vector2(_mainBanner.transform.position.x - _mainBannerRadius, _mainBanner.transform.position.y);
		
		//--這入的
		CanvasGroup mainBannerCanvasGroup = _mainBanner.GetComponent<CanvasGroup>();
		//back的
		CanvasGroup mainBannerBackCanvasGroup = _mainBackBanner.GetComponent<CanvasGroup>();
		
		//現在のバナーと、その裏にある移動するバナーを表示
		_mainBackBanner.SetActive(true);
		
		// Both banners get the normal material, so a pressed look left on either is cleared before
		// moving.
		Image[] mainImageAry = _mainBanner.transform.GetComponentsInChildren<Image>();
		foreach (Image image in mainImageAry)
		{
			image.material = _normalMaterial;
		}
		
		//背面のバナー
		Image[] mainBackImageAry = _mainBackBanner.transform.GetComponentsInChildren<Image>();
		foreach (Image image in mainBackImageAry)
		{
			image.material = _normalMaterial;
		}
		
		// Seven steps of one frame each, with the wait before each step. percentage runs 0, 1/7 …
		// 6/7 and never reaches 1 in the loop; the values after the loop complete the move.
		int moveCntMax = 7;
		int moveCnt = 0;
		//このcntがmaxになるまで、アニメーションさせる
		moveCnt = 0;

		while (moveCnt < moveCntMax)
		{
			//1フレーム待つ
			yield return 0;
			
			//バナーの切り替えのアニメーション
			float percentage = (float)moveCnt / moveCntMax;
			// With _mainBackBannerAngle 0.7 at step 3, percentage is 3/7, about 0.43, and angle is
			// 0.3. The current banner's alpha is about 0.57 and the incoming banner's about 0.43.
			float angle = _mainBackBannerAngle * percentage;
			//中心の現在のバナー
			_mainBanner.transform.position = new Vector3(moveCircleCenter.x + Mathf.Cos(angle * plusMinusSign) * _mainBannerRadius, moveCircleCenter.y + Mathf.Sin(angle * plusMinusSign) * _mainBannerRadius, _mainBanner.transform.position.z);
			//后面那个
			float backBanerAngle = (angle - _mainBackBannerAngle) * plusMinusSign;
			_mainBackBanner.transform.position = new Vector3(moveCircleCenter.x +  Mathf.Cos(backBanerAngle) * _mainBannerRadius, moveCircleCenter.y + Mathf.Sin(backBanerAngle) * _mainBannerRadius, _mainBackBanner.transform.position.z);
			
			mainBannerCanvasGroup.alpha = 1 - percentage;
			mainBannerBackCanvasGroup.alpha = percentage;
		
			moveCnt++;
		}
		
		//1ではなく0にしておく　（else文で、1にすると、扉絵を表示したときに画像が出ないので）
		mainBannerCanvasGroup.alpha = 0;
		mainBannerBackCanvasGroup.alpha = 1;
		
		//移動ぴったりにしておく
		//最後の角度で固定する
		_mainBanner.transform.position = new Vector3(moveCircleCenter.x + Mathf.Cos(_mainBackBannerAngle * plusMinusSign) * _mainBannerRadius, moveCircleCenter.y + Mathf.Sin(_mainBackBannerAngle * plusMinusSign) * _mainBannerRadius, _mainBackBanner.transform.position.z);
		//最後は、ここで強制的に中心に戻している（角度指定しないで、普通に指定）
		_mainBackBanner.transform.position = new Vector3(moveCircleCenter.x + _mainBannerRadius, moveCircleCenter.y, _mainBanner.transform.position.z);
		
		// Cleared when the animation completes, so OnDestroy only stops a handle that may still be
		// running.
		_bannerChangeAnimCoroutine = null;
	}
	
	//フリック時のアクション
	private void FlickAction(bool isNext)
	{
		// The flick sound plays only when a switch will start; flicks during a switch or with
		// fewer than two banners are ignored.
		if (_isMove)
			return;

		if (_menuBannerDataMainList.Count <= 1)
			return;

		AudioManager.PlaySe("se_0050");
		_bannerChangeCoroutine = GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(BannerChangeCoroutine(isNext));
	}
	
	//共通告知をタッチ時のアクション
	private void TouchAction()
	{
		if (_isMove)
			return;

		AudioManager.PlaySe("se_0001");
		// Follows the link of whichever banner is current, which is the one left visible after the
		// last completed switch.
		_menuBannerDataMainList[_nowMainBannerIndex].TouchAction();
	}
	
	//バナーを押した画像にする
	private void TouchStart()
	{
		// Affects every Image under the current banner; TouchRelease puts the normal material
		// back.
		Image[] mainImageAry = _mainBanner.transform.GetComponentsInChildren<Image>();
		foreach (Image image in mainImageAry)
		{
			image.material = _actionMaterial;
		}
	}
	
	//バナーから指を離したら、押してない画像にする
	private void TouchRelease()
	{
		Image[] mainImageAry = _mainBanner.transform.GetComponentsInChildren<Image>();
		foreach (Image image in mainImageAry)
		{
			image.material = _normalMaterial;
		}
	}
	
	// コルーチン停止
	private void StopCoroutine() {
		// Both coroutines were started on the system MonoBehaviour, so they must be stopped there;
		// the handles are not cleared here.
		if(_bannerChangeAnimCoroutine != null) {
			GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StopCoroutine(_bannerChangeAnimCoroutine);
		}
		if(_bannerChangeCoroutine != null) {
			GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StopCoroutine(_bannerChangeCoroutine);
		}
	}

	// 破棄時にコルーチン停止
	private void OnDestroy() {
		StopCoroutine();
	}
	
	/// <summary>
	/// Carries a banner record to the image-load callback and on to MenuBannerData or
	/// MenuBannerCollabo; _img stays null if the load failed.
	/// </summary>
	public class ConvertBannerData{
		public BannerDataM _bannerDataM;
		public Texture _img;
	}
	
	public class ConvertEventBannerData{
		public EventDataM _eventDataM;
		/// <summary>
		/// _nowTransition holds the link for the phase the event was in when loaded.
		/// </summary>
		public string _nowTransition;
		public Texture _img;
	}
}

/// <summary>
/// Sets the collaboration banner's sprite when a texture loaded, and enables its button only when
/// the record has a transition link.
/// </summary>
public class MenuBannerCollabo {
	
	//バナー自身
	private GameObject _obj;
	private string _url;
	
	//オブジェクト指定
	public MenuBannerCollabo(GameObject bannerObj, MenuBanner.ConvertBannerData bannerData)
	{
		_obj = bannerObj;
		
		//画像を継ぎなおす
		Texture2D tex = (Texture2D)bannerData._img;
		if (tex != null)
		{
			// The sprite covers the whole texture with a centred pivot.
			Sprite spTex = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f) );
			_obj.GetComponent<Image>().sprite = spTex;
		}

		ButtonAction2 action = _obj.GetComponent<ButtonAction2>();
		
		_url =  bannerData._bannerDataM.Transition;
		
		//遷移先URLがあれば有効に
		if (!string.IsNullOrEmpty(_url))
		{
			action.SetActionFunction(() => TouchAction());
		} else
		{
			action.SetActive(false);
		}
	}

	//バナーをタッチしたときのアクション
	private void TouchAction()
	{
		if (string.IsNullOrEmpty(_url))
			return;
		
		//シーン遷移
		if (_url.IndexOf("scene://") == 0)
		{
			string sceneName = _url.Replace("scene://", string.Empty);
			FadeManager.GetInstance().LoadLevel(sceneName, 0.2f);
		}
		//外部リンク（URLで飛ばす）
		else if (_url.IndexOf("http") == 0)
		{
			Application.OpenURL(_url);
		}
	}
}

//メニュー上部バナー
public class MenuBannerData {
	
	//バナー自身
	private GameObject _bannerObj;
	private string _url;
	
	//オブジェクト指定
	public MenuBannerData(GameObject bannerObj, MenuBanner.ConvertBannerData bannerData)
	{
		// Fills the child banner_ image, if a texture loaded, and the Text_bunnerDetail text from
		// the record's EventText.
		_bannerObj = bannerObj;
		
		Texture2D tex = (Texture2D)bannerData._img;
		string url = bannerData._bannerDataM.Transition;
		
		if (tex != null)
		{
			Sprite spTex = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f) );
			Common.GetFindGameObj(_bannerObj, "banner_").GetComponent<Image>().sprite = spTex;
		}
		
		_url = url;
		
		Common.GetFindGameObj(_bannerObj, "Text_bunnerDetail").GetComponent<Text>().text = bannerData._bannerDataM.EventText;
	}
	
	//バナーをタッチしたときのアクション
	public void TouchAction()
	{
		if (string.IsNullOrEmpty(_url))
			return;
		
		//シーン遷移
		if (_url.IndexOf("scene://") == 0)
		{
			//リンク先で分岐する
			string sceneName = _url.Replace("scene://", string.Empty);
			//('%1')のような形になっているため、分割させる
			List<string> transitionValueKinds = Common.SplitText(sceneName, ",");
			
			//スカウトページの場合は
			if (transitionValueKinds[0] == "scout" && transitionValueKinds.Count > 1) {
				//表示する選択肢のIDを指定
				Singleton<SceneManager>.GetInstance()._scout_init_id = int.Parse(transitionValueKinds[1]);
			}

			FadeManager.GetInstance().LoadLevel(transitionValueKinds[0], 0.2f);
		}
		//外部リンク（URLで飛ばす）
		else if (_url.IndexOf("http") == 0)
		{
			Application.OpenURL(_url);
		}
	}
	
	//オブジェクトを返す
	public GameObject GetObj()
	{
		return _bannerObj;
	}

}

//メニュー下部バナー
public class SubBannerData {
	
	//バナー自身
	private GameObject _bannerObj;
	private string _url;
	
	private int _eventId;
	
	//オブジェクト指定
	public SubBannerData(GameObject bannerObj, MenuBanner.ConvertEventBannerData bannerData, System.DateTime nowDate)
	{
		// The text is chosen by the event's phase at nowDate; if the event is in none of the three
		// phases, the prefab text stays.
		_bannerObj = bannerObj;
		_url = bannerData._nowTransition;
		
		//イベントを期間に合わせて切り替える
		//テキストの切り替え
		Text textSet = Common.GetFindGameObj(bannerObj, "Text").GetComponent<Text>();
		
		if (bannerData._eventDataM.IsTeaser(nowDate))
		{
			textSet.text = bannerData._eventDataM._banner_text_teaser;
		} else if (bannerData._eventDataM.IsOpen(nowDate))
		{
			textSet.text = bannerData._eventDataM._banner_text_open;
		} else if (bannerData._eventDataM.IsResult(nowDate))
		{
			textSet.text = bannerData._eventDataM._banner_text_result;
		}
		
		ButtonAction2 action = _bannerObj.GetComponent<ButtonAction2>();

		//画像を継ぎなおす
		Texture2D tex = (Texture2D)bannerData._img;
		if (tex != null)
		{
			Sprite spTex = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f) );
			_bannerObj.GetComponent<Image>().sprite = spTex;
		}

		//バナーロック用のオブジェクト
		GameObject objLock = Common.GetFindGameObj(bannerObj, "Lock");

		//表示対象イベントがあるか判定
		if (bannerData._eventDataM != null) {
			
			_bannerObj.SetActive(true);
			action.SetActive(true);

			_eventId = bannerData._eventDataM._event_id;

			//バナーのロックのかけ方を変える	※ もともとは、レベル170でバナーを見せなかったが、ここから見せるように変更
			if (bannerData._eventDataM._banner_open_user_lv <= UserData.GetOwnerLv())
			{
				action._invalid_flg = false;
				objLock.SetActive(false);
			} else {
				action._invalid_flg = true;
				objLock.SetActive(true);

				//テキスト設定
				Text lockText = Common.GetFindGameObj(objLock, "Text").GetComponent<Text>();
				lockText.text = lockText.text.Replace("#LEVEL#", bannerData._eventDataM._banner_open_user_lv.ToString());
			}


			// Result-phase events are fully set up and then hidden, so the event slot shows
			// nothing during results.
			if (bannerData._eventDataM.IsResult(nowDate))
			{
				_bannerObj.SetActive(false);
			}
		} 
		//ひとつもなければ、空白を出力
		else
		{
			_bannerObj.SetActive(false);
			objLock.SetActive(false);
		}

		//遷移先URLがあれば有効に
		if (!string.IsNullOrEmpty(_url))
		{
			// A locked banner without a link keeps its button active, because only an unlocked one
			// is turned off here.
			action.SetActionFunction(() => TouchAction());
		} else if (!action._invalid_flg)
		{
			action.SetActive(false);
		}
	}
	
	//バナーをタッチしたときのアクション
	public void TouchAction()
	{
		if (string.IsNullOrEmpty(_url))
			return;
		
		//シーン遷移
		if (_url.IndexOf("scene://") == 0)
		{
			//リンク先で分岐する
			string sceneName = _url.Replace("scene://", string.Empty);
			
			//チームバトルならフラグとイベントＩＤを渡してリーグ管理ページに飛ばす
			if (sceneName.Contains("league%0") || sceneName.Contains("league%1")) {
				//バナーをタップしたことを知らせるフラグ
				GameLib.GameMgr.GetInstance().SetEventBannerFlg(true);
				GameLib.GameMgr.GetInstance().SetEventBannerId(_eventId);
			}
			
			FadeManager.GetInstance().LoadLevel(sceneName, 0.2f);
		}
		//外部リンク（URLで飛ばす）
		else if (_url.IndexOf("http") == 0)
		{
			Application.OpenURL(_url);
		}
	}
	
	//オブジェクトを返す
	public GameObject GetObj()
	{
		return _bannerObj;
	}
	
}
