/*
 * Shows one character's profile in two screens: a status screen with profile text, a navi
 * character, an animated SD figure and a background, and a zoom screen, rotated 90 degrees, where
 * the navi character can be pinched. Init wires every button once and must run before Open. Open
 * checks that the character exists, then starts LoadCoroutine on the system MonoBehaviour.
 * LoadCoroutine requests profile, dialogue, image, SSP, uniform and background assets under one
 * asset key, waits for them all, then calls SetChara to fill the view and shows it. The character,
 * background and appearance buttons rerun these paths through the shared fields _chara_id,
 * _nowAppearanceId and _bg_index, and SetSdChara rebuilds the SD figure that
 * LeagueCharaSdCoroutine reveals one frame later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameLib;

// キャラ図鑑メインクラス:1762

public class PlayersbookDetail : ConfirmBase {
	/// <summary>
	/// Background whose _fileId is taken from _bg_list in LoadCoroutine before its assets load;
	/// SetChara calls Setup on it at the end of every load.
	/// </summary>
	[SerializeField] private BGFromAssetBundle _bg = null;
	/// <summary>
	/// Cycles the shown appearance through the character's appearance keys; SetChara disables it
	/// when the character has one key or none.
	/// </summary>
	[SerializeField] private ButtonAction _button_change_appearance = null;

	[Header("■ステータス")]
	[SerializeField] private GameObject _obj_status = null;
	/// <summary>
	/// Parent of the overlay controls; the clear button hides and shows it so the character and
	/// background can be seen alone.
	/// </summary>
	[SerializeField] private GameObject _obj_interface = null;
	[SerializeField] private ButtonAction _button_status_clear = null;
	[SerializeField] private ButtonAction _button_status_rotate = null;
	[SerializeField] private ButtonAction _button_status_voice = null;
	[SerializeField] private ButtonAction _button_status_bg_next = null;
	[SerializeField] private ButtonAction _button_status_bg_back = null;
	[SerializeField] private ButtonAction _button_status_scenario = null;
	[SerializeField] private ButtonAction _button_status_training = null;
	[SerializeField] private ButtonAction _button_status_change = null;
	[SerializeField] private ButtonAction _button_status_chara_next = null;
	[SerializeField] private ButtonAction _button_status_chara_back = null;
	[SerializeField] private ButtonAction _button_return = null;
	/// <summary>
	/// Navi character of the status screen; it is kept in step with _navi_zoom, since both receive
	/// the same SetChara calls and voice stops.
	/// </summary>
	[SerializeField] private NaviChara _navi_status = null;

	[Header("■ステータス情報")]
	[SerializeField] private GameObject _obj_status_info_0 = null;
	[SerializeField] private PresetName _name = null;
	[SerializeField] private TextUnit _text_cv = null;
	[SerializeField] private TextUnit _text_nickname = null;
	[SerializeField] private TextUnit _text_height = null;
	[SerializeField] private TextUnit _text_weight = null;
	[SerializeField] private TextUnit _text_size = null;
	[SerializeField] private TextUnit _text_birthday = null;
	[SerializeField] private TextUnit _text_blood = null;
	[SerializeField] private TextUnit _text_birthplace = null;
	[SerializeField] private TextUnit _text_hobby = null;
	[SerializeField] private GameObject _obj_status_info_1 = null;
	[SerializeField] private TextUnit _text_chara_text = null;
	/// <summary>
	/// SD figure; when this is null, SetSdChara does nothing and no SSP objects are built.
	/// </summary>
	[SerializeField] private League.LeagueCharaSd _league_chara = null;

	[Header("■拡大回転")]
	[SerializeField] private GameObject _obj_zoom = null;
	[SerializeField] private ButtonAction _button_zoom_rotate = null;
	/// <summary>
	/// Navi character of the zoom screen, positioned and scaled by SetCharaScale to fit the rotated
	/// view.
	/// </summary>
	[SerializeField] private NaviChara _navi_zoom = null;

	// インスペクター未対応項目
	private Pinch _pinch = null;				// 拡大回転画面:ピンチ
	/// <summary>
	/// Found by path under _obj_zoom in Init instead of set in the inspector; its invalid flag
	/// follows _serif_list the same way _button_status_voice does.
	/// </summary>
	private ButtonAction _button_zoom_voice = null;
	/// <summary>
	/// 画面タイプ
	/// </summary>
	public enum SCREEN : int
	{
		/// <summary>
		/// Passed to ChangeScreen, which turns one of _obj_status and _obj_zoom on and the other
		/// off.
		/// </summary>
		STATUS = 0,
		ZOOM,
	}

	/// <summary>
	/// Set in Init; it supplies the neighbouring character ids and shows or hides the character
	/// list.
	/// </summary>
	PlayersbookManager _parent = null;

	/// <summary>
	/// Id of the character currently filled in; SetChara rebuilds the view only when the requested
	/// id differs from this one.
	/// </summary>
	int _chara_id = 0;

	// 背景画像id一覧
	List<int> _bg_list = new List<int>();

	/// <summary>
	/// Index into _bg_list, kept when moving between characters; the next and back buttons wrap it
	/// at both ends.
	/// </summary>
	int _bg_index = 0;
	/// <summary>
	/// 0 shows the profile panel and 1 shows the comment panel; SetChara resets it to 0 whenever it
	/// rebuilds.
	/// </summary>
	int _status_index = 0;

	/// <summary>
	/// Toggled by the clear button; Init resets it to true.
	/// </summary>
	bool _interface_flg = true;


	/// <summary>
	/// One key for every asset load here, so a single IsEndLoadAsset check waits on all of them
	/// together.
	/// </summary>
	const string ASSET_KEY = "PlayersbookManager";

	/// <summary>
	/// Appearance used when moving to another character; the next and back buttons, and Open with a
	/// different id, fall back to it.
	/// </summary>
	const string DEFAULT_APPEARANCEID = "0000";

	// 表示中のキャラの見た目
	private string _nowAppearanceId = DEFAULT_APPEARANCEID;

	bool _zoom_flg = false;

	// リーグ用SSP読み込み済みフラグ
	bool _load_league_ssp = false;

	// リーグ用SSP
	SSPUnit[] _ssp_league_chara = null;
	/// <summary>
	/// View objects for the SSP units, one per animation; ReleaseSSP destroys them while both
	/// arrays stay allocated for reuse.
	/// </summary>
	GameObject[] _ssp_league_chara_view_obj_ary = null;

	// ナビキャラセリフ一覧
	List<SerifData> _serif_list = null;
	/// <summary>
	/// Position in _serif_list of the last line played; the status and zoom talk buttons share it.
	/// </summary>
	int _serif_index = 0;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="a_parent">親</param>
	public void Init(PlayersbookManager a_parent)
	{
		this._parent = a_parent;

		// The indexes are reset here, and AddBg(1) below makes sure _bg_list holds at least one
		// id, so index 0 is readable by LoadCoroutine. Running Init again adds no duplicate.
		this._bg_index = 0;
		this._status_index = 0;

		this._interface_flg = true;

		this._zoom_flg = false;

		// デフォルト背景
		AddBg(1);

		// クリアボタン
		{
			this._button_status_clear.SetDecisionState(ButtonAction.State.NONE);

			// Voice is stopped first so a line does not keep playing behind the hidden interface;
			// each press flips the overlay's visibility.
			this._button_status_clear.SetActionFunction(() =>
			{
				// ナビキャラの会話音を停止
				this.StopNaviVoice();

				//インターフェース表示状態の切り替え
				this._interface_flg = !this._interface_flg;
				this._obj_interface.SetActive(this._interface_flg);
			});
		}

		// 回転ボタン
		{
			this._button_status_rotate.SetDecisionState(ButtonAction.State.NONE);

			// The pinch is reset before switching, so the zoom screen always opens unscaled and
			// centred; the footer is hidden while the zoom view is up.
			this._button_status_rotate.SetActionFunction(() =>
			{
				// ピンチ拡大率の初期化
				this._pinch.SetPinchRate(1.0f);

				// ピンチ移動位置の初期化
				this._pinch.SetPos(new Vector3(0.0f, 0.0f, 0.0f));

				// 拡大回転画面表示
				ChangeScreen(SCREEN.ZOOM);

				// フッター非表示
				GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().gameObject.SetActive(false);
			});
		}

		// 会話ボタン
		{
			this._button_status_voice.SetDecisionState(ButtonAction.State.NONE);

			this._button_status_voice.SetActionFunction(() =>
			{
				PlayNaviVoice();
			});
		}

		{
			// The zoom talk button lives under _obj_zoom and is looked up here; it must exist
			// before SetChara sets its invalid flag.
			this._button_zoom_voice = Common.GetFindGameObj_formPath(this._obj_zoom, "btn_talk").GetComponent<ButtonAction>();
			this._button_zoom_voice.SetDecisionState(ButtonAction.State.NONE);

			this._button_zoom_voice.SetActionFunction(() =>
			{
				// 会話
				PlayZoomNaviVoice();
			});
		}

		// 背景次ボタン
		this._button_status_bg_next.SetDecisionState(ButtonAction.State.NONE);

		this._button_status_bg_next.SetActionFunction(() =>
		{
			// Wraps forward: with 3 backgrounds, index 2 becomes 0. The whole LoadCoroutine then
			// runs again for the same character and appearance with the new background.
			this._bg_index = (this._bg_index + 1 < this._bg_list.Count) ? this._bg_index + 1 : 0;

			GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(this.LoadCoroutine(this._chara_id, this._nowAppearanceId, this._bg_index));
		});

		// 背景前ボタン
		this._button_status_bg_back.SetDecisionState(ButtonAction.State.NONE);

		this._button_status_bg_back.SetActionFunction(() =>
		{
			// Wraps backward: index 0 becomes Count - 1, so 2 when there are 3 backgrounds.
			this._bg_index = (this._bg_index - 1 < 0) ? this._bg_list.Count - 1 : this._bg_index - 1;

			GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(this.LoadCoroutine(this._chara_id, this._nowAppearanceId, this._bg_index));
		});

		// シナリオモードボタン
		this._button_status_scenario.SetDecisionState(ButtonAction.State.NONE);

		this._button_status_scenario.SetActionFunction(() =>
		{
			// Nothing happens when the character data is missing; otherwise the voice stops and
			// the scene changes to this character's menu.
			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(this._chara_id);

			if (chara_data != null)
			{
				// ナビキャラの会話音を停止
				StopNaviVoice();

				//  対象キャラのメニュー画面にシーンチェンジ
				StdChara.LoadLevel(chara_data._man_id, Chara.CharaMenu.MENU.SCENARIO, 0.5f, -1f);
			}
		});

		// トレーニングボタン
		this._button_status_training.SetDecisionState(ButtonAction.State.NONE);

		this._button_status_training.SetActionFunction(() =>
		{
			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(this._chara_id);

			if (chara_data != null)
			{
				// ナビキャラの会話音を停止
				StopNaviVoice();

				//  対象キャラのメニュー画面にシーンチェンジ
				StdChara.LoadLevel(chara_data._man_id, Chara.CharaMenu.MENU.TRAINING, 0.5f, -1f);
			}
		});

		// 全体/キャラボタン
		this._button_status_change.SetDecisionState(ButtonAction.State.NONE);

		this._button_status_change.SetActionFunction(() =>
		{
			// Toggles between the two panels: 0 becomes 1 and 1 becomes 0.
			this._status_index = (this._status_index + 1 < 2) ? this._status_index + 1 : 0;

			SetStatusInfo(this._status_index);
		});

		// キャラ次ボタン
		this._button_status_chara_next.SetDecisionState(ButtonAction.State.NONE);

		this._button_status_chara_next.SetActionFunction(() =>
		{
			// ナビキャラの会話音を停止
			StopNaviVoice();

			// The appearance is reset before the load so the neighbouring character starts from
			// the default look; the background index carries over.
			int next = this._parent.GetNextChara(this._chara_id);

			//キャラクターの見た目を未入手の状態に戻す
			_nowAppearanceId = DEFAULT_APPEARANCEID;

			GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(this.LoadCoroutine(next, _nowAppearanceId, this._bg_index));
		});

		// キャラ前ボタン
		this._button_status_chara_back.SetDecisionState(ButtonAction.State.NONE);

		this._button_status_chara_back.SetActionFunction(() =>
		{
			// ナビキャラの会話音を停止
			StopNaviVoice();

			int back = this._parent.GetBackChara(this._chara_id);

			//キャラクターの見た目を未入手の状態に戻す
			_nowAppearanceId = DEFAULT_APPEARANCEID;

			GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(this.LoadCoroutine(back, _nowAppearanceId, this._bg_index));
		});

		// 戻るボタン
		this._button_return.SetDecisionState(ButtonAction.State.NONE);

		this._button_return.SetActionFunction(() =>
		{
			// ナビキャラの会話音を停止
			StopNaviVoice();

			// Returns to the list: the list is shown, the common footer is restored and this
			// dialog is switched off.
			this._parent.SetListActive(true);
			GameLib.GameMgr.GetInstance().GetFooterManager().ChangeActiveFooter(MenuHiddenFooterManager.FooterType.Common);
			this.Off();
		});

		// 回転ボタン(拡大回転画面)
		this._button_zoom_rotate.SetDecisionState(ButtonAction.State.NONE);

		// SetSdChara leaves the SD figure hidden, so LeagueCharaSdCoroutine is started to show it
		// a frame later; the footer comes back with the status screen.
		this._button_zoom_rotate.SetActionFunction(() =>
		{
			// ステータス画面表示
			ChangeScreen(SCREEN.STATUS);
			//SSPキャラ表示
			SetSdChara(this._chara_id, this._nowAppearanceId);
			GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(LeagueCharaSdCoroutine());

			// フッター表示
			GameLib.GameMgr.GetInstance().GetFooterManager().GetNowFooter().gameObject.SetActive(true);
		});

		// 見た目を変えるボタン
		this._button_change_appearance.SetDecisionState(ButtonAction.State.NONE);

		this._button_change_appearance.SetActionFunction(() =>
		{
			
			// ピンチ拡大率の初期化
			this._pinch.SetPinchRate(1.0f);

			// ピンチ移動位置の初期化
			this._pinch.SetPos(new Vector3(0.0f, 0.0f, 0.0f));

			// This coroutine runs on this component, unlike the load coroutines, which start on
			// the system MonoBehaviour.
			StartCoroutine(this.ChangeAppearance());
		});

		// インスペクター未対応項目
		{
			// ピンチ
			{
				// _pinch is assigned here, after the handlers that use it are registered; those
				// handlers run only on a tap, by which time it is set.
				this._pinch = Common.GetFindGameObj_formPath(this.gameObject, "Dialog/Zoom/Pinch").GetComponent<Pinch>();

				this._pinch.SetPinchRateLimit(0.5f, 2.0f);		// ピンチ拡大率制限値設定
				this._pinch.SetPos(new Vector3(0.0f, 0.0f, 0.0f));				// ピンチ移動位置初期化
				this._pinch.SetChildRect(new Rect(-5.0f, -2.5f, 10.0f, 5.0f));	// ピンチ移動範囲
				this._pinch.SetPinchRate(1.0f);			// ピンチ拡大率初期化
			}
		}

		// 消す
		Off();
	}

	/// <summary>
	/// 開く
	/// </summary>
	public void Open(int a_chara_id, bool a_loading_panel = false)
	{
		// Unknown id: nothing is loaded. The caller's loading panel is closed here because
		// LoadCoroutine, which would normally close it, never starts.
		if (GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(a_chara_id) == null)
		{
			if (a_loading_panel == true)
			{
				//ローディングパネルを閉じる
				GameLib.GameMgr.GetInstance().EndLoadingPanel();
			}
			return;
		}
		else
		{
			//選択中のキャラクターと違うキャラクタのIdだった場合は未取得の見た目で良い
			string appearanceId = _nowAppearanceId;
			// Reopening the same character keeps its current appearance; SetChara then skips its
			// rebuild because the id matches, and only the background is set up again.
			if(_chara_id != a_chara_id)
			{
				appearanceId = DEFAULT_APPEARANCEID;
			}

			GameLib.GameMgr.GetInstance().GetFooterManager().ChangeActiveFooter(MenuHiddenFooterManager.FooterType.Playersbook);
			// a_loading_panel tells LoadCoroutine that a loading panel is already up, so it skips
			// its own indicator and closes that panel at the end.
			GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(this.LoadCoroutine(a_chara_id, appearanceId, this._bg_index, a_loading_panel));
		}
	}

	/// <summary>
	/// キャラのデータ設定
	/// </summary>
	/// <param name="a_chara_id">キャラid</param>
	/// <param name="a_appearanceId">キャラidのidPattern</param>
	public void SetChara(int a_chara_id, string a_appearanceId)
	{
		// Repeated calls for the same id reach only the _bg.Setup call at the end.
		if (this._chara_id != a_chara_id)
		{
			this._chara_id = a_chara_id;
			this._nowAppearanceId = a_appearanceId;

			StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(this._chara_id);
			CharaProfData chara_prof_data = GameLib.GameMgr.GetInstance().GetCharaProfData(this._chara_id);
			CharaMasterData chara_master_data = GameLib.GameMgr.GetInstance().GetCharaMasterData(this._chara_id);

			// 見た目情報取得
			Dictionary<string, int> appearance_data = StdChara.CharaAppearance(a_appearanceId);

			// ナビキャラ生成
			{
				// ナビキャラ生成
				this._navi_status.SetChara(chara_data._chara_id, appearance_data["pose"], appearance_data["costume"], StdChara.FACE.BASIC, false, false);
				// Both navi characters get the same pose and costume from the appearance id, so
				// switching screens shows the same look.
				this._navi_zoom.SetChara(chara_data._chara_id, appearance_data["pose"], appearance_data["costume"], StdChara.FACE.BASIC, false, false);

				// SDキャラ生成
				SetSdChara(a_chara_id, a_appearanceId);
			}

			// ナビキャラセリフ
			{
				// The list is rebuilt for each character and the index reset. Because
				// PlayNaviVoice advances before it plays, the first tap plays entry 1 when there
				// are two or more lines.
				this._serif_list = new List<SerifData>();
				this._serif_index = 0;
				SerifData[] serif_datas = GameLib.GameMgr.GetInstance().GetSerifData(this._chara_id, -1, true);
				foreach (SerifData serif_data in serif_datas)
				{
					// 音声が無い場合は飛ばす
					if (string.IsNullOrEmpty(serif_data._voice) == true)
					{
						continue;
					}

					// タッチ会話以外は飛ばす
					if (serif_data._place >= 100)
					{
						continue;
					}

					// 条件を満たしているか
					bool reaction = false;
					// reaction is needed for the ref parameter; its value is not used here.
					if (NaviChara.IsSerifCondition(serif_data, chara_data, ref reaction) == false)
					{
						continue;
					}

					this._serif_list.Add(serif_data);
				}

				// セリフ無い場合は選択できないようにする
				this._button_status_voice._invalid_flg = (this._serif_list.Count <= 0);
				// When no line qualifies, both talk buttons are disabled; PlayNaviVoice also
				// checks for an empty list.
				this._button_zoom_voice._invalid_flg = (this._serif_list.Count <= 0);
			}

			// ステータス
			{
				// Profile fields are written as the prof data gives them; LoadCoroutine waits
				// until GetCharaProfData is non-null before calling SetChara.
				this._name.SetName(chara_data._name);
				this._name.SetFurigana(chara_data._furigana);

				this._text_cv.SetText(chara_prof_data._voice_actor, 0, false);
				this._text_nickname.SetText(chara_prof_data._nickname, 0, false);
				this._text_height.SetText(chara_prof_data._hight, 0, false);
				this._text_weight.SetText(chara_prof_data._weight, 0, false);
				this._text_size.SetText(chara_prof_data._size, 0, false);
				this._text_birthday.SetText(chara_prof_data._birthday, 0, false);
				this._text_blood.SetText(chara_prof_data._blood, 0, false);
				this._text_birthplace.SetText(chara_prof_data._birthplace, 0, false);
				this._text_hobby.SetText(chara_prof_data._hobby, 0, false);
				this._text_chara_text.SetText(chara_prof_data._comment, 16, false);
			}

			// ステータス情報
			{
				this._status_index = 0;
				// Index 0 shows the profile panel and starts LeagueCharaSdCoroutine, which reveals
				// the SD figure built above.
				SetStatusInfo(this._status_index);
			}

			//見た目を変えるボタン

			//見た目が選択不可かどうか
			List<string> appearanceList = new List<string>(chara_data._appearance_data.Keys);
			// A character with only one appearance key gets a disabled button, because
			// ChangeAppearance would land on the same key again.
			_button_change_appearance._invalid_flg = appearanceList.Count <= 1;

			// Rotation to the zoom screen is allowed only when the master flag is exactly 1; any
			// other value disables the button.
			if (chara_master_data._rotate_flg == 1)
			{
				this._button_status_rotate._invalid_flg = false;
			}
			else
			{
				this._button_status_rotate._invalid_flg = true;
			}
		}


		// 背景設定
		this._bg.Setup();
	}

	/// <summary>
	/// SDキャラ設定
	/// </summary>
	private void SetSdChara(int a_chara_id, string a_appearanceId)
	{
		// The figure is rebuilt only when _league_chara is set and LoadCoroutine has requested the
		// SSP assets (_load_league_ssp); otherwise this method does nothing.
		GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();

		if (this._league_chara != null)
		{
			if (this._load_league_ssp == true)
			{
				//ssp解放
				ReleaseSSP();

				// Earlier view objects and units are released first, then each array is allocated
				// once with ANIMATION_NUM slots and reused by later calls.
				if (this._ssp_league_chara == null)
				{
					//alloc
					this._ssp_league_chara = new SSPUnit[League.LeagueCharaSd.ANIMATION_NUM];
				}
				if (this._ssp_league_chara_view_obj_ary == null)
				{
					//objアロケート
					this._ssp_league_chara_view_obj_ary = new GameObject[League.LeagueCharaSd.ANIMATION_NUM];
				}

				GameLib.GameAssetMgr _iGameAssetMgr = Singleton<GameLib.GameAssetMgr>.GetInstance();

				//ユニフォーム情報の取得
				CharaDataM chara_data_m = game_mgr.GetCharaDataM(a_chara_id);
				// The uniform textures and the head texture are shared by every animation set
				// built below.
				string uniformId = chara_data_m.GetUniformId3(UserData.GetLeagueSelectUnifromColorType(), false);
				Texture2D uniform_00 = _iGameAssetMgr.Load2_chara_uniform3<Texture2D>(uniformId, "uniform_00");
				Texture2D uniform_01 = _iGameAssetMgr.Load2_chara_uniform3<Texture2D>(uniformId, "uniform_01");

				Texture2D head_rr_texture = SpriteManager.SetSprite(Resource.GetPath(Resource.Type.CharaExtra, Resource.Kind.Head, a_chara_id), 0).texture;

				// Each row holds an animation type, a slot not read here, the SSP asset name and
				// the resource name inside it; row i feeds SSP unit i.
				object[,] ssp_param_ary = new object[,]{
				{ League.LeagueCharaSd.ANIMATION_TYPE.RUN,	null, "ssp_player_run1",	"player_run1"},
				{ League.LeagueCharaSd.ANIMATION_TYPE.JUMP1,	null, "ssp_player_jump1",	"player_jump1"},
				{ League.LeagueCharaSd.ANIMATION_TYPE.JUMP2,	null, "ssp_player_jump2",	"player_jump2"},
			};

				//ssp設定
				if (this._load_league_ssp == true)
				{
					// The loop runs over ANIMATION_NUM slots and reads row i of the table, so the
					// table needs one row per slot.
					for (int i = 0; i < this._ssp_league_chara.Length; i++)
					{
						//obj作成
						GameObject ssp_obj = SSPUnit.CreateSSPViewObj(this._league_chara.GetCharaParent((League.LeagueCharaSd.ANIMATION_TYPE)(int)ssp_param_ary[i, 0]));
						// The view object is created under the figure's parent for that animation
						// type and stored so that ReleaseSSP can destroy it.
						this._ssp_league_chara_view_obj_ary[i] = ssp_obj;
						//SSPクラスの宣言
						this._ssp_league_chara[i] = new SSPUnit();

						// The SSP data comes from the assets that LoadCoroutine requested under
						// the same names.
						this._ssp_league_chara[i].LoadFile_fromResourceObj(
								Singleton<GameLib.GameAssetMgr>.GetInstance().Load2_ssp<GameObject>(ssp_param_ary[i, 2].ToString(), ssp_param_ary[i, 3].ToString()), false, ssp_obj
						);


						//sdキャラ設定
						this._league_chara.SetSdChara(this._ssp_league_chara[i],
																			head_rr_texture,
																			uniform_00,
																			uniform_01,
																			new Vector3(0.0f, 0.0f, 0.0f),	//pos
																			new Vector3(1.0f, 1.0f, 1.0f),	//scale
																			ssp_obj,
																			(League.LeagueCharaSd.ANIMATION_TYPE)(int)ssp_param_ary[i, 0]	//type
																			);
					}

					//再生タイプ
					League.LeagueCharaSd.ANIMATION_TYPE type = League.LeagueCharaSd.ANIMATION_TYPE.RUN;
					// Playback starts in RUN; each later tap on the figure moves on to another
					// type.
					this._league_chara.ChangeAnimationType(type);
					//走る再生
					this._league_chara.PlaySdChara(type, 0, 0, -1, 0.0f);

					_league_chara.SetDecisionState(ButtonAction.State.NONE);
					// 再生
					this._league_chara.SetActionFunction(() =>
					{
						//再生タイプ
						League.LeagueCharaSd.ANIMATION_TYPE next_type = (League.LeagueCharaSd.ANIMATION_TYPE)(((int)this._league_chara.GetAnimationType() >= (int)League.LeagueCharaSd.ANIMATION_TYPE.JUMP2) ? 0 : ((int)this._league_chara.GetAnimationType() + 1));
						// Each tap adds 1 to the type value, wrapping to 0 at JUMP2 or above. A
						// paused animation is resumed, one neither paused nor playing is started,
						// and one already playing is left as is.
						this._league_chara.ChangeAnimationType(next_type);

						//登録されているかcheck
						if (this._league_chara.CheckPauseSdChara(next_type) == true)
						{
							//待機中だった場合
							this._league_chara.PauseSdChara(false, next_type);
						}
						else
						{
							//モーションに入っているかcheck
							if (this._league_chara.CheckPlaySdChara(next_type) == false)
							{
								this._league_chara.PlaySdChara(next_type, 0, 0, -1, 0.0f);
							}
						}
					});

					//ssp再生時にサイズが0or1で動くため一旦非表示にしておく
					this._league_chara.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// SDキャラ再設定
	/// </summary>
	/// <returns></returns>
	private IEnumerator LeagueCharaSdCoroutine()
	{
		//判定が非表示状態で再生されるので、一瞬表示を切り替えて表示しなおす
		yield return 0;

		// Shows the figure one frame after SetSdChara hid it; nothing is shown if the SSP loads
		// were never requested.
		if (this._load_league_ssp == true)
		{
			this._league_chara.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 読み込み処理
	/// </summary>
	/// <param name="a_chara_id">キャラid</param>
	/// <param name="a_appearanceId">キャラidのidPattern</param>
	/// <param name="a_bg_index">背景id</param>
	/// <param name="a_loading_panel">ローディングパネルです</param>
	private IEnumerator LoadCoroutine(int a_chara_id, string a_appearanceId, int a_bg_index, bool a_loading_panel = false)
	{
		// 見た目情報取得
		Dictionary<string, int> appearance_data = StdChara.CharaAppearance(a_appearanceId);

		// chara_data is read before any wait; Open has already checked that it is not null for its
		// id.
		StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(a_chara_id);

		//　ローディングパネルを出す
		if (a_loading_panel == false)
		{
			// With no loading panel from the caller, an indicator panel covers the load; the end
			// of the coroutine closes whichever panel applies.
			GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);
		}

		// One frame is yielded so the panel can appear before the loads start.
		yield return 0;

		MonoBehaviour system_mb = GameLib.GameMgr.GetInstance().GetSystemMonobehaviour();


		// ナビキャラのセリフ読み込み
		{
			List<int> chara_id_list = new List<int>();
			chara_id_list.Add(a_chara_id);

			NaviChara.LoadSerifData(system_mb, chara_id_list, -1, true);
		}

		//キャラクターのデータの読み込み
		GameLib.GameMgr.GetInstance().ReadCharaProfDataRequest(a_chara_id);


		//キャラ固有イメージファイル(ファイルの転送確定)
		GameLib.GameMgr.GetInstance().StartLoad_CharaLeague(a_chara_id);

		//リーグ用SSP
		if (this._load_league_ssp == false)
		{
			// The SSP animations are requested only on the first load. The flag is set right
			// after, and SetSdChara reads it to know that these assets were requested.
			Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Ssp(GameLib.GameMgr.GetInstance().GetSystemMonobehaviour(), "ssp_player_run1", ASSET_KEY);
			Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Ssp(GameLib.GameMgr.GetInstance().GetSystemMonobehaviour(), "ssp_player_jump1", ASSET_KEY);
			Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Ssp(GameLib.GameMgr.GetInstance().GetSystemMonobehaviour(), "ssp_player_jump2", ASSET_KEY);

			this._load_league_ssp = true;
		}

		// アセット読み込み
		GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
		{
			// 背景
			{
				// a_bg_index must fall within _bg_list; the background buttons keep it there by
				// wrapping.
				this._bg._fileId = this._bg_list[a_bg_index];
				this._bg.LoadAsset(ASSET_KEY, GameLib.GameMgr.GetInstance().GetSystemMonobehaviour());
			}

			// キャラ
			{
				// Pose and costume come from the appearance id, so each appearance loads its own
				// character body.
				Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Chara(GameLib.GameMgr.GetInstance().GetSystemMonobehaviour(), a_chara_id, appearance_data["pose"], appearance_data["costume"], ASSET_KEY);
			}

			// ユニフォーム
			{
				CharaDataM chara_data_m = game_mgr.GetCharaDataM(chara_data._chara_id);
				string uniformId = chara_data_m.GetUniformId3(UserData.GetLeagueSelectUnifromColorType(), false);

				Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_CharaUniform3(GameLib.GameMgr.GetInstance().GetSystemMonobehaviour(), uniformId, ASSET_KEY);
			}
		}

		//ステータス情報がロードされるまで待機
		while (GameLib.GameMgr.GetInstance().GetCharaProfData(a_chara_id) == null)
		{
			// The waits run in this order: profile data, every ASSET_KEY asset, league images,
			// character body, then dialogue. All must finish before SetChara reads them.
			yield return 0;
		}

		// キャラ固有イメージ
		while (Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_KEY) == false)
		{
			yield return 0;
		}

		//ssp読み込み待ち
		while (GameLib.GameMgr.GetInstance().IsLoading_CharaLeague() == true)
		{
			yield return 0;
		}

		// キャラ本体生成待ち
		while (GameLib.GameMgr.GetInstance().IsLoading_Chara() == true)
		{
			yield return 0;
		}

		// ナビキャラのセリフ読み込み完了待ち
		while (NaviChara.IsLoadingSerifData() == true)
		{
			yield return 0;
		}

		// 各データ設定
		this.SetChara(a_chara_id, a_appearanceId);
		// The view is turned on and the list hidden only after SetChara, so the screen never shows
		// half-filled data.
		this.On();
		this._parent.SetListActive(false);

		// ローディングパネルを消す
		if (a_loading_panel == true)
		{
			// Closes the panel the caller opened; otherwise the indicator started at the top is
			// closed.
			GameLib.GameMgr.GetInstance().EndLoadingPanel();
		}
		else
		{
			GameLib.GameMgr.GetInstance().EndIndicatorPanel();
		}
	}

	/// <summary>
	/// 見た目を変える処理
	/// </summary>
	/// <returns>The appearance.</returns>
	private IEnumerator ChangeAppearance()
	{
		GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
		LocalData local_data = game_mgr.Loacl_data;

		StdChara.CharaDataEx chara_data = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(this._chara_id);	//キャラデータ

		List<string> appearance_list = new List<string>(chara_data._appearance_data.Keys);	//キャラクターのidPatternリスト
		// IndexOf gives -1 when the current id is not a key, so -1 + 1 = 0 picks the first key.
		// With three keys and the current one at index 2, 3 is not below 3, so the index wraps to
		// 0.
		int now_index = appearance_list.IndexOf(this._nowAppearanceId);											//現在使っているキャラクターのidPattern
		string change = appearance_list[(now_index + 1 < appearance_list.Count) ? (now_index + 1) : 0];	//次のキャラクターのidPattern

		// _nowAppearanceId changes before the assets load, so other handlers already see the new
		// appearance.
		this._nowAppearanceId = change;							// nowAppearanceId変更
		Dictionary<string, int> appearance_data = StdChara.CharaAppearance(change);	//見た目情報取得

		// Only the status screen shows the SD figure, so the figure is rebuilt only while that
		// screen is active.
		if(_obj_status.activeSelf)
		{
			//sspキャラを変える
			SetSdChara(this._chara_id, this._nowAppearanceId);
			GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(LeagueCharaSdCoroutine());
		}

		// ナビキャラの会話音を停止
		this.StopNaviVoice();

		// ナビキャラのセリフ読み込み
		{
			List<int> chara_id_list = new List<int>();
			chara_id_list.Add(chara_data._chara_id);

			NaviChara.LoadSerifData(GameLib.GameMgr.GetInstance().GetSystemMonobehaviour(), chara_id_list, -1, true);
		}

		// Assets go under ASSET_KEY, so the wait below also covers any loads still pending under
		// that key.
		Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Chara(GameLib.GameMgr.GetInstance().GetSystemMonobehaviour(), chara_data._chara_id, appearance_data["pose"], appearance_data["costume"], ASSET_KEY);

		//ユニフォーム
		{
			CharaDataM chara_data_m = game_mgr.GetCharaDataM(chara_data._chara_id);
			string uniformId = chara_data_m.GetUniformId3(UserData.GetLeagueSelectUnifromColorType(), false);

			Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_CharaUniform3(GameLib.GameMgr.GetInstance().GetSystemMonobehaviour(), uniformId, ASSET_KEY);
		}
		//ローディングパネル挟み込み
		GameLib.GameMgr.GetInstance().StartIndicatorPanel(0.5f);

		// 本体生成待ち
		while (Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_KEY) == false)
		{
			// The indicator starts after the loads are requested and closes before the navi
			// characters are rebuilt.
			yield return 0;
		}

		// キャラ本体生成待ち
		while (GameLib.GameMgr.GetInstance().IsLoading_Chara() == true)
		{
			yield return 0;
		}

		// ナビキャラのセリフ読み込み完了待ち
		while (NaviChara.IsLoadingSerifData() == true)
		{
			yield return 0;
		}

		//ローディングパネル閉じる
		GameLib.GameMgr.GetInstance().EndIndicatorPanel();

		// Both navi characters switch pose and costume only after their assets are ready.
		this._navi_status.SetChara(chara_data._chara_id, appearance_data["pose"], appearance_data["costume"], StdChara.FACE.BASIC, false, false);
		this._navi_zoom.SetChara(chara_data._chara_id, appearance_data["pose"], appearance_data["costume"], StdChara.FACE.BASIC, false, false);

		//回転画面のキャラを切り替える場合顔キャラクターの枠に合わせる
		if(_obj_zoom.activeSelf)
		{
			// A new character body on the zoom screen needs its rotation, scale and offset applied
			// again.
			SetCharaScale(SCREEN.ZOOM);
		}
	}

	/// <summary>
	/// ステータス画面を初期化する
	/// </summary>
	private void InitStatus()
	{
		// Undoes the rotation and scale that InitZoom applies.
		this._bg.gameObject.transform.localEulerAngles = Vector3.zero;
		this._bg.gameObject.transform.localScale = Vector3.one;

		//回転ボタン解除
		this._button_change_appearance.gameObject.transform.localEulerAngles = Vector3.zero;
	}

	/// <summary>
	/// 拡大画面を初期化する
	/// </summary>
	private void InitZoom()
	{
		this.SetCharaScale(SCREEN.ZOOM);

		// The zoom screen is shown rotated 90 degrees; the background is rotated and scaled up so
		// it fills the rotated view.
		this._bg.gameObject.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 90.0f);

		// 背景の横と縦の比
		float bg_scale = 1.778125f;
		// 1.778125 equals 1138 / 640, the same width and height that SetCharaScale passes to
		// GetScaleRate.
		this._bg.gameObject.transform.localScale = new Vector3(bg_scale, bg_scale, 1.0f);

		//回転ボタン解除
		this._button_change_appearance.gameObject.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 90.0f);
		
	}

	/// <summary>
	/// キャラのスケール値を設定する
	/// </summary>
	private void SetCharaScale(SCREEN a_screen)
	{
		// Only ZOOM is handled; for STATUS the status navi is left unchanged.
		if (a_screen == SCREEN.ZOOM)
		{
			this._navi_zoom.gameObject.transform.localPosition = Vector3.zero;
			this._navi_zoom.gameObject.transform.localScale = Vector3.one;
			this._navi_zoom.gameObject.transform.localEulerAngles = Vector3.zero;

			// The inner _chara._trans is reset to identity here and not touched again, so only the
			// outer object carries the rotation, scale and offset.
			this._navi_zoom._chara._trans.gameObject.transform.localPosition = Vector3.zero;
			this._navi_zoom._chara._trans.gameObject.transform.localScale = Vector3.one;

			// 角度
			this._navi_zoom.gameObject.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 90.0f);

			// スケール調整
			float rate = this._navi_zoom._chara.GetScaleRate(1138, 640);

			// The rate is capped at 1, so the character can shrink to fit but never grows: 1.3
			// becomes 1.0 and 0.8 stays 0.8.
			if (rate > 1.0f)
			{
				rate = 1.0f;
			}

			this._navi_zoom.gameObject.transform.localScale = new Vector3(rate, rate, 1.0f);

			// 座標調整
			Vector2 offset = this._navi_zoom._chara.GetPivotOffset();

			// The pivot offset is applied after scaling so the character sits in the frame.
			this._navi_zoom.gameObject.transform.localPosition = new Vector3(offset.x, offset.y, 0.0f);
		}

	}

	/// <summary>
	/// 画面表示
	/// </summary>
	/// <param name="a_screen">画面タイプ</param>
	private void ChangeScreen(SCREEN a_screen)
	{
		// ナビキャラの会話音を停止
		this.StopNaviVoice();

		// 画面表示状態設定
		if (a_screen == SCREEN.STATUS)
		{
			// ステータス
			{
				// For either screen value, one screen ends up active and the other hidden;
				// InitStatus or InitZoom then resets the background and appearance-button
				// transforms for that screen.
				this._obj_status.SetActive(true);
				this._obj_zoom.SetActive(false);

				InitStatus();
			}
		}
		else if (a_screen == SCREEN.ZOOM)
		{
			// 拡大回転
			{
				this._obj_status.SetActive(false);
				this._obj_zoom.SetActive(true);

				InitZoom();
			}
		}
	}

	/// <summary>
	/// ナビキャラのセリフ再生を進める
	/// </summary>
	public void PlayNaviVoice()
	{
		// ナビキャラの会話音を停止
		this.StopNaviVoice();

		// With an empty list nothing plays, and the voice has already been stopped.
		if (this._serif_list.Count > 0)
		{
			// The index advances before playing and wraps: with 3 lines, index 2 goes to 0; with 1
			// line it stays at 0.
			this._serif_index = (this._serif_index >= this._serif_list.Count - 1) ? 0 : this._serif_index + 1;

			// 再生
			SerifData serif_data = this._serif_list[this._serif_index];
			this._navi_status.SetCommentReaction(serif_data);
		}
	}
	/// <summary>
	/// Same as PlayNaviVoice but speaks through the zoom navi; the two share _serif_index, so
	/// switching screens continues the same cycle.
	/// </summary>
	public void PlayZoomNaviVoice()
	{
		// ナビキャラの会話音を停止
		this.StopNaviVoice();

		if (this._serif_list.Count > 0)
		{
			this._serif_index = (this._serif_index >= this._serif_list.Count - 1) ? 0 : this._serif_index + 1;

			// 再生
			SerifData serif_data = this._serif_list[this._serif_index];
			this._navi_zoom.SetCommentReaction(serif_data);
		}
	}

	/// <summary>
	/// ナビキャラの会話音を停止
	/// </summary>
	public void StopNaviVoice()
	{
		// Both navi characters are stopped whichever screen is shown, so no line carries across a
		// screen or character change.
		this._navi_status.StopNaviVoice();
		this._navi_zoom.StopNaviVoice();
	}

	/// <summary>
	/// SSP解放
	/// </summary>
	public void ReleaseSSP()
	{
		//ssp開放
		if (this._ssp_league_chara != null)
		{
			// Only _ssp_league_chara being set is checked. View objects are destroyed and their
			// slots cleared and the units deleted, but the arrays are kept for SetSdChara to
			// refill.
			for (int i = 0; i < this._ssp_league_chara_view_obj_ary.Length; i++)
			{
				UnityEngine.Object.Destroy(this._ssp_league_chara_view_obj_ary[i]);
				this._ssp_league_chara_view_obj_ary[i] = null;
			}
			for (int i = 0; i < this._ssp_league_chara.Length; i++)
			{
				this._ssp_league_chara[i].Delete();
			}
		}
	}

	/// <summary>
	/// ステータス情報を設定する(左下)
	/// </summary>
	public void SetStatusInfo(int a_index)
	{
		// Index 0 also restarts LeagueCharaSdCoroutine to show the SD figure; any other index
		// shows the comment panel.
		if (a_index == 0)
		{
			this._obj_status_info_0.SetActive(true);
			this._obj_status_info_1.SetActive(false);

			GameLib.GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine(LeagueCharaSdCoroutine());
		}
		else
		{
			this._obj_status_info_0.SetActive(false);
			this._obj_status_info_1.SetActive(true);
		}
	}

	/// <summary>
	/// 背景追加
	/// </summary>
	public void AddBg(int a_bg)
	{
		// Duplicates are ignored, so each id appears once and the background buttons cycle through
		// distinct ids.
		if (this._bg_list.Contains(a_bg) == false)
		{
			this._bg_list.Add(a_bg);
		}
	}

	//--------------------------------------------------
	// Unity関数
	//--------------------------------------------------
	/// <summary>
	/// Awake時に一度だけ実行される関数
	/// </summary>
	private new void Awake()
	{
		// Unity calls this private method by name; it hides the base method with new, so the base
		// Awake runs only through this call.
		base.Awake();
	}

	/// <summary>
	/// Start時に一度だけ実行される関数
	/// </summary>
	private new void Start()
	{
		// As with Awake, the base Start runs only because it is called here.
		base.Start();
	}

	/// <summary>
	/// 更新
	/// </summary>
	private new void Update()
	{
		// As with Awake, the base per-frame Update runs only through this call.
		base.Update();
	}
}
