/*
 * A debug screen for previewing one character: the user enters a character, pose, costume and
 * voice number, and the screen fetches that character's stand image, icons, cut-in image, voices,
 * SD face and uniform textures and a web image. It then shows them across five pages, with one
 * line of error text for each asset that failed. Init wires the buttons and starts InitCoroutine,
 * which builds ten SD figures; IsStartSceneOK stays false until that finishes. The character
 * button runs loadCharaPosCos, which releases the previous downloads, starts DownloadCls and
 * DownloadWebCls coroutines on this behaviour and waits for them. UpdateBefore then drives arrows,
 * placeholders and SD idle animations each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DebugCharaManager : CommonManager
{
	/// <summary>
	/// Asset-group key for everything loaded per character: the stand image, icons and voices.
	/// ReleaseResource frees this whole group at the start of each new load, and loadVoice reuses
	/// it.
	/// </summary>
	private const string ASSET_CTRL_KEY_DEBUG_CHARA = "ASSET_CTRL_KEY_DEBUG_CHARA";
	/// <summary>
	/// Asset-group key for the four SSP animation files that InitCoroutine loads once. InitSDChara
	/// reads them by name after the whole group has finished.
	/// </summary>
	private const string ASSET_CTRL_KEY = "ASSET_CTRL_KEY";

	/// <summary>
	/// Input box rectangles in design units, turned into screen rects by a_scaler.GetRect in OnGUI.
	/// The C, POS and COS boxes are drawn together on page 1 as three rows.
	/// </summary>
	private const int C_NUM_INPUT_BOX_X = (210);
	private const int C_NUM_INPUT_BOX_Y = (87);
	private const int C_NUM_INPUT_BOX_WIDTH = (200);
	private const int C_NUM_INPUT_BOX_HEIGHT = (50);

	private const int POS_NUM_INPUT_BOX_X = (210);
	private const int POS_NUM_INPUT_BOX_Y = (167);
	private const int POS_NUM_INPUT_BOX_WIDTH = (200);
	private const int POS_NUM_INPUT_BOX_HEIGHT = (50);

	private const int COS_NUM_INPUT_BOX_X = (210);
	private const int COS_NUM_INPUT_BOX_Y = (242);
	private const int COS_NUM_INPUT_BOX_WIDTH = (200);
	private const int COS_NUM_INPUT_BOX_HEIGHT = (50);

	/// <summary>
	/// The VOS box is drawn alone on page 2, so it can reuse the Y of the first page-1 row.
	/// </summary>
	private const int VOS_NUM_INPUT_BOX_X = (210);
	private const int VOS_NUM_INPUT_BOX_Y = (87);
	private const int VOS_NUM_INPUT_BOX_WIDTH = (200);
	private const int VOS_NUM_INPUT_BOX_HEIGHT = (50);

	private const int SD_NUM_INPUT_BOX_X = (210);
	private const int SD_NUM_INPUT_BOX_Y = (167);
	private const int SD_NUM_INPUT_BOX_WIDTH = (200);
	private const int SD_NUM_INPUT_BOX_HEIGHT = (50);

	/// <summary>
	/// True while the zoomed standing view is shown. While this or cutin_flg is set, UpdateBefore
	/// hides the page arrows and OnGUI draws no text fields.
	/// </summary>
	private bool chara_stand_flg = false;
	private bool _getCharaFlag = false;
	/// <summary>
	/// True while the cut-in image is shown; showCutin flips it on each press.
	/// </summary>
	private bool cutin_flg = false;

	/// <summary>
	/// Current page, from 1 to 5. pageMove sets it, and the arrow handlers, UpdateBefore and OnGUI
	/// all branch on it.
	/// </summary>
	private int _now_page_number = 1;

	// routine:画面系
	[SerializeField]
	private GameObject _obj_back = null;
	[SerializeField]
	private GameObject _obj_back2 = null;
	[SerializeField]private TextUnit _text_dbg_connection = null;

	[SerializeField]
	private GameObject _page1_obj = null;
	[SerializeField]
	private GameObject _page2_obj = null;
	[SerializeField]
	private GameObject _page3_obj = null;
	[SerializeField]
	private GameObject _page4_obj = null;
	[SerializeField]
	private GameObject _page5_obj = null;
	[SerializeField]
	private GameObject _zoom_obj = null;

	// routine:ボタン系
	[SerializeField]
	private ButtonAction btn_rotation = null;
	[SerializeField]
	private ButtonAction btn_rotation_zoom = null;
	[SerializeField]
	private GameObject _page_move_obj = null;
	[SerializeField]
	private ButtonAction _csr_left = null;
	[SerializeField]
	private ButtonAction _csr_right = null;

	[SerializeField]
	private ButtonAction _chara_num_btn_p1 = null;


	[SerializeField]
	private ButtonAction _sabun_1 = null;
	[SerializeField]
	private ButtonAction _sabun_2 = null;
	[SerializeField]
	private ButtonAction _sabun_3 = null;
	[SerializeField]
	private ButtonAction _sabun_4 = null;
	[SerializeField]
	private ButtonAction _sabun_5 = null;
	[SerializeField]
	private ButtonAction _sabun_6 = null;
	[SerializeField]
	private ButtonAction _sabun_7 = null;
	[SerializeField]
	private ButtonAction _sabun_8 = null;
	[SerializeField]
	private ButtonAction _sabun_9 = null;
	[SerializeField]
	private ButtonAction _sabun_10 = null;
	[SerializeField]
	private ButtonAction _sabun_11 = null;
	[SerializeField]
	private ButtonAction _sabun_12 = null;
	[SerializeField]
	private ButtonAction _sabun_13 = null;

	[SerializeField]
	private ButtonAction _sabun_dere = null;

	[SerializeField]
	private ButtonAction _cutin_btn = null;
	[SerializeField]
	private GameObject _cutin_obj = null;

	[SerializeField]
	private ButtonAction _voice_btn = null;
	[SerializeField]
	private ButtonAction _sd_btn = null;

	// ナビキャラ
	[SerializeField]
	private NaviChara _navichara = null;
	[SerializeField]
	private NaviChara _navi_chara_zoom = null;

	// icon
	[SerializeField]
	private ObjectIcon _icon_1 = null;
	[SerializeField]
	private ObjectIcon _icon_2 = null;
	[SerializeField]
	private ObjectIcon _icon_3 = null;
	[SerializeField]
	private ObjectIcon _icon_4 = null;

	// btn
	[SerializeField]
	private ButtonAction _btn_to_top = null;

	// txt
	[SerializeField]
	private GameObject _c_num_txt_p1 = null;
	[SerializeField]
	private GameObject _pos_num_txt_p1 = null;

	[SerializeField]
	private GameObject _cos_num_txt = null;
	[SerializeField]
	private GameObject _vos_num_txt = null;
	[SerializeField]
	private GameObject _sd_num_txt = null;

	// 入力文字
	private string _input_chara_num = (string.Empty);
	private string _input_pose_num = (string.Empty);
	private string _input_cos_num = (string.Empty);
	private string _input_voice_num = (string.Empty);
	private string _input_sd_num = (string.Empty);

	private string _pre_chara_num = (string.Empty);
	private string _pre_pose_num = (string.Empty);
	private string _pre_cos_num = (string.Empty);

	private HttpLoader _http_loader = new HttpLoader();

	private string ctl_key_str = "DEBUGCHARA";
	private int ctl_key_cnt = 0;

	[SerializeField]
	private UnityEngine.GameObject[] _sd_chara_list = null;
	[SerializeField]
	private UnityEngine.GameObject[] _sd_chara_list2 = null;
	SSPUnit[,] _starting_sd_chara = null;
	GameObject[,] _starting_sd_chara_view = null;
	Texture2D[] _starting_face = null;
	Texture2D[] _starting_body = null;
	SSPUnit[,] _starting_sd_chara2 = null;
	GameObject[,] _starting_sd_chara_view2 = null;
	Texture2D[] _starting_face2 = null;
	Texture2D[] _starting_body2 = null;

	/// <summary>
	/// One SD figure slot: its LeagueCharaSd component, the SSP animation unit, the view object the
	/// unit draws under, and the animation type the slot plays.
	/// </summary>
	class SSPObjectData
	{
		public League.LeagueCharaSd _leagueCharaSd = null;
		public SSPUnit _ssp = null;
		public GameObject _parent = null;
		public League.LeagueCharaSd.ANIMATION_TYPE _animeType;
	};
	/// <summary>
	/// InitSDChara fills each list with five slots. List 1 pairs with _sd_chara_list and the light
	/// textures; list 2 pairs with _sd_chara_list2 and the full textures in setSDchara.
	/// </summary>
	private List<SSPObjectData> _sspObjDataList1 = new List<SSPObjectData>();
	private List<SSPObjectData> _sspObjDataList2 = new List<SSPObjectData>();

	/** エラー表示 */
	[SerializeField]
	private ButtonAction _btn_e_close = null;
	[SerializeField]
	private ButtonAction _btn_chara_up1 = null;
	[SerializeField]
	private ButtonAction _btn_chara_down1 = null;
	[SerializeField]
	private ButtonAction _btn_pos_up1 = null;
	[SerializeField]
	private ButtonAction _btn_pos_down1 = null;
	[SerializeField]
	private ButtonAction _btn_cos_up1 = null;
	[SerializeField]
	private ButtonAction _btn_cos_down1 = null;
	[SerializeField]
	private ButtonAction _btn_voice_up = null;
	[SerializeField]
	private ButtonAction _btn_voice_down = null;

	public GameObject _ssp_view = null;

	[SerializeField]
	private GameObject _ErrorText = null;
	[SerializeField]
	private TextUnit _page5ErrorText = null;

	private StdChara.CharaDataEx _chara_data = null;

	/// <summary>
	/// Passed to both navi characters by setNavichara. The dere button flips it and redraws with
	/// the current face.
	/// </summary>
	private bool _dere_flg = false;

	/// <summary>
	/// These downloads outlive loadCharaPosCos because their bundles are read later, by showCutin
	/// and setSDchara. ReleaseResource unloads and nulls them at the start of the next load.
	/// </summary>
	private DownloadCls _charaCutinImgDLC = null;
	private DownloadCls _faceDLC = null;
	private DownloadCls _faceLightDLC = null;
	private DownloadCls _bodyDLC = null;
	private DownloadCls _bodyLightDLC = null;
	private DownloadWebCls _vividTownDLC = null;

	/// <summary>
	/// Created in InitScene; OnGUI draws nothing while it is still null.
	/// </summary>
	private GuiScaler a_scaler = null;

	/// <summary>
	/// Set as the last step of InitCoroutine and read by IsStartSceneOK.
	/// </summary>
	private bool _isInitEnd = false;

	/// <summary>
	/// Face last chosen with a face button. setNavichara and InitZoom reuse it, and inputCharaNum
	/// resets it to BASIC before each load.
	/// </summary>
	private StdChara.FACE _chara_face = StdChara.FACE.BASIC;

	[SerializeField]
	private SpriteRenderer _vividTownSp = null;
	private Sprite _vividTownSprite = null;

	[SerializeField]
	private RarityEmblem _rarity_emblem = null;

	//--------------------------------------------------------------------------------
	/* 一回しか呼ばれない */
	public override void AwakeBefore()
	{
	}
	//--------------------------------------------------------------------------------
	/* 一回しか呼ばれない */
	public override void AwakeAfter()
	{
	}
	//--------------------------------------------------------------------------------
	/* シーンの初期化処理が呼ばれるたびに走る */
	public override void Init()
	{
		// Background music is stopped each time the scene initialises.
		SingletonMonoBehaviour2<AudioManager>.instance.StopSoundBgm();

		// 初期呼び出し
		hideObject();

		cout_up_ctr_key();
		// A fresh Init always starts on page 1, outside zoom and cut-in.
		_now_page_number = 1;
		chara_stand_flg = false;
		cutin_flg = false;

		_rarity_emblem.gameObject.SetActive(false);

		// routine:画面系
		_page1_obj.SetActive(true);
		_page2_obj.SetActive(false);
		_page3_obj.SetActive(false);
		_page4_obj.SetActive(false);
		_page5_obj.SetActive(false);
		_zoom_obj.SetActive(true);

		_now_page_number = 1;
		_page_move_obj.SetActive(true);

		_navi_chara_zoom.gameObject.SetActive(false);

		// routine:独自メソッド動作指定系
		// 下三角
		_csr_left.SetActionFunction(() =>
			{
				// Steps back one page. Nothing happens on page 1, and UpdateBefore hides this
				// arrow there.
				if (_now_page_number == 1)
				{
					// nothing
				}
				else if (_now_page_number == 2)
				{
					pageMove(1);
				}
				else if (_now_page_number == 3)
				{
					pageMove(2);
				}
				else if (_now_page_number == 4)
				{
					pageMove(3);
				}
				else if (_now_page_number == 5)
				{
					pageMove(4);
				}
			});

		// 上三角
		_csr_right.SetActionFunction(() =>
			{
				// Steps forward one page. There is no branch for page 5, so page 5 is the last.
				if (_now_page_number == 1)
				{
					pageMove(2);
				}
				else if (_now_page_number == 2)
				{
					pageMove(3);
				}
				else if (_now_page_number == 3)
				{
					pageMove(4);
				}
				else if (_now_page_number == 4)
				{
					pageMove(5);
				}
			});

		// キャラで回転
		btn_rotation.SetActionFunction(() =>
			{
				// Toggles between the page 1 layout and the zoomed standing view. Entering zoom
				// hides page 1, the cut-in button and the small navi character, then lays out the
				// zoom character with InitZoom. Leaving zoom restores page 1, resets the
				// background with InitStatus and keeps the small navi character hidden.
				chara_stand_flg = !chara_stand_flg;
				if (chara_stand_flg)
				{
					_zoom_obj.SetActive(true);
					_page1_obj.SetActive(false);
					_cutin_btn.gameObject.SetActive(false);
					_navichara.gameObject.SetActive(false);

					_navi_chara_zoom.gameObject.SetActive(true);

					InitZoom();
				}
				else
				{
					_zoom_obj.SetActive(false);
					_page1_obj.SetActive(true);
					_cutin_btn.gameObject.SetActive(true);
					_navichara.gameObject.SetActive(false);

					_navi_chara_zoom.gameObject.SetActive(false);

					InitStatus();
				}
			});

		btn_rotation_zoom.SetActionFunction(() =>
			{
				// Same toggle as btn_rotation and shares chara_stand_flg with it. The difference
				// is that leaving zoom from here shows the small navi character again.
				chara_stand_flg = !chara_stand_flg;
				if (chara_stand_flg)
				{
					_zoom_obj.SetActive(true);
					_page1_obj.SetActive(false);
					_cutin_btn.gameObject.SetActive(false);
					_navichara.gameObject.SetActive(false);

					_navi_chara_zoom.gameObject.SetActive(true);

					InitZoom();
				}
				else
				{
					_zoom_obj.SetActive(false);
					_page1_obj.SetActive(true);
					_cutin_btn.gameObject.SetActive(true);
					_navichara.gameObject.SetActive(true);

					_navi_chara_zoom.gameObject.SetActive(false);

					InitStatus();
				}
			});

		_cutin_btn.SetActionFunction(() =>
			{
				// Each press alternates between showing and hiding the cut-in.
				showCutin();
			});

		_chara_num_btn_p1.SetActionFunction(() =>
			{
				inputCharaNum("1");
			});

		_sabun_1.SetActionFunction(() =>
			{
				// Each face button stores its face, so later reloads and the zoom view keep it,
				// then redraws both navi characters.
				_chara_face = StdChara.FACE.BASIC;
				setNavichara(_chara_face);
			});

		_sabun_2.SetActionFunction(() =>
			{
				_chara_face = StdChara.FACE.JOY;
				setNavichara(_chara_face);
			});

		_sabun_3.SetActionFunction(() =>
			{
				_chara_face = StdChara.FACE.ANGRY;
				setNavichara(_chara_face);
			});

		_sabun_4.SetActionFunction(() =>
			{
				_chara_face = StdChara.FACE.SORROW;
				setNavichara(_chara_face);
			});

		_sabun_5.SetActionFunction(() =>
			{
				_chara_face = StdChara.FACE.FUN;
				setNavichara(_chara_face);
			});

		_sabun_6.SetActionFunction(() =>
			{
				_chara_face = StdChara.FACE.SURPRISE;
				setNavichara(_chara_face);
			});

		_sabun_7.SetActionFunction(() =>
			{
				_chara_face = StdChara.FACE.THINK;
				setNavichara(_chara_face);
			});

		_sabun_8.SetActionFunction(() =>
			{
				_chara_face = StdChara.FACE.EX_1;
				setNavichara(_chara_face);
			});

		_sabun_9.SetActionFunction(() =>
			{
				_chara_face = StdChara.FACE.EX_2;
				setNavichara(_chara_face);
			});

		_sabun_10.SetActionFunction(() =>
			{
				_chara_face = StdChara.FACE.EX_3;
				setNavichara(_chara_face);
			});

		_sabun_11.SetActionFunction(() =>
			{
				_chara_face = StdChara.FACE.EX_4;
				setNavichara(_chara_face);
			});

		_sabun_12.SetActionFunction(() =>
			{
				// Toggles the small navi character's mouth animation flag without redrawing it.
				if (_navichara._mouse_anim)
				{
					_navichara._mouse_anim = false;
				}
				else
				{
					_navichara._mouse_anim = true;
				}
			});

		_sabun_13.SetActionFunction(() =>
			{
				// Toggles eye animation on the character held by the small navi only.
				if(_navichara._chara.GetEyeAnim())
				{
					_navichara._chara.SetEyeAnim(false);
				}
				else
				{
					_navichara._chara.SetEyeAnim(true);
				}
			});

		_sabun_dere.SetActionFunction(() =>
			{
				// Flips the dere flag, then redraws both navi characters with the face already
				// selected.
				if (_dere_flg)
				{
					_dere_flg = false;
				}
				else
				{
					_dere_flg = true;
				}
				setNavichara(_chara_face);
			});

		_voice_btn.SetActionFunction(() =>
			{
				playVoice();
			});

		_sd_btn.SetActionFunction(() =>
			{
			});

		_btn_to_top.SetActionFunction(() =>
			{
				// Returns to the title scene through a fade.
				FadeManager.GetInstance().LoadLevel("title", 0.2f, -0.2f);
			});

		_btn_e_close.SetActionFunction(() =>
			{
				// Closes the shared error panel, then runs Init again. That re-registers these
				// handlers and restarts InitCoroutine.
				Singleton<GameLib.ErrorPanelCtrl>.GetInstance().EndErrorPanel();
				Init();
			});
		// The button stays hidden until UpdateBefore sees an error panel open.
		_btn_e_close.gameObject.SetActive(false);

		_btn_chara_up1.SetActionFunction(() =>
			{
				charaNumUp();
			});

		_btn_chara_down1.SetActionFunction(() =>
			{
				charaNumDown();
			});

		_btn_pos_up1.SetActionFunction(() =>
			{
				posNumUp();
			});

		_btn_pos_down1.SetActionFunction(() =>
			{
				posNumDown();
			});

		_btn_cos_up1.SetActionFunction(() =>
			{
				cosNumUp();
			});

		_btn_cos_down1.SetActionFunction(() =>
			{
				cosNumDown();
			});

		_btn_voice_up.SetActionFunction(() =>
			{
				voiceNumUp();
			});

		_btn_voice_down.SetActionFunction(() =>
			{
				voiceNumDown();
			});
		_ErrorText.SetActive(false);

		// Scene start waits on this coroutine through IsStartSceneOK.
		StartCoroutine(InitCoroutine());
	}
	//--------------------------------------------------------------------------------
	private IEnumerator InitCoroutine()
	{
		// Waits in turn for game startup, asset boot and install, because the SSP loads below go
		// through the asset manager.
		while (!GameLib.GameMgr.GetInstance().IsStartupGame())
		{
			yield return 0;
		}

		// Boot init is started only if it has not run yet. Otherwise the coroutine goes straight
		// to the install wait.
		if (!GameLib.AssetBank.IsBootInit())
		{
			GameLib.AssetBank.BootInit(this);
			
			while (!GameLib.AssetBank.IsBootInitEnd())
			{
				yield return 0;
			}
		}

		while(!GameLib.InstallMgr.GetInstance().IsEndInstall())
		{
			yield return 0;
		}

		// These are the four SSP files named in InitSDChara's table. InitSDChara runs only after
		// the whole ASSET_CTRL_KEY group reports done.
		Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Ssp(this, "ssp_player_jump1", ASSET_CTRL_KEY);
		Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Ssp(this, "ssp_player_jump2", ASSET_CTRL_KEY);
		Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Ssp(this, "ssp_player_run1", ASSET_CTRL_KEY);
		Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Ssp(this, "ssp_player_kakunin1", ASSET_CTRL_KEY);

		while(!Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY))
		{
			yield return 0;
		}

		InitSDChara();

		_isInitEnd = true;
	}
	//--------------------------------------------------------------------------------
	/* シーン開始時に呼び出される
	 * trueを返して初めて、演出の初期化処理が始まる。
	 */
	public override bool IsStartSceneOK()
	{
		// Returns false until InitCoroutine has built the SD figures.
		if (_isInitEnd)
		{
			return true;
		}

		return false;
	}
	//--------------------------------------------------------------------------------
	public override void DestoryScene()
	{
	}
	//--------------------------------------------------------------------------------
	public override void Preparation()
	{
	}
	//--------------------------------------------------------------------------------
	public override void StartBefore()
	{
	}
	//--------------------------------------------------------------------------------
	public override void StartAfter()
	{
	}
	//--------------------------------------------------------------------------------
	public override void UpdateBefore()
	{
		// Arrows appear only on the normal page view. The left arrow is hidden on page 1, the
		// right arrow on page 5, and the whole arrow bar is hidden in zoom or cut-in.
		if (!chara_stand_flg && !cutin_flg)
		{
			if (_now_page_number == 1)
			{
				_page_move_obj.SetActive(true);
				_csr_left.gameObject.SetActive(false);
				_csr_right.gameObject.SetActive(true);
			}
			else if (_now_page_number == 2)
			{
				_page_move_obj.SetActive(true);
				_csr_left.gameObject.SetActive(true);
				_csr_right.gameObject.SetActive(true);
			}
			else if (_now_page_number == 3)
			{
				_page_move_obj.SetActive(true);
				_csr_left.gameObject.SetActive(true);
				_csr_right.gameObject.SetActive(true);
			}
			else if (_now_page_number == 4)
			{
				_page_move_obj.SetActive(true);
				_csr_left.gameObject.SetActive(true);
				_csr_right.gameObject.SetActive(true);
			}
			else if (_now_page_number == 5)
			{
				_page_move_obj.SetActive(true);
				_csr_left.gameObject.SetActive(true);
				_csr_right.gameObject.SetActive(false);
			}
		}
		else
		{
			_page_move_obj.SetActive(false);
		}

		// Each placeholder text object is shown only while its field is empty.
		if (_input_chara_num != string.Empty)
		{
			_c_num_txt_p1.SetActive(false);
		}
		else
		{
			_c_num_txt_p1.SetActive(true);
		}

		if (_input_pose_num != string.Empty)
		{
			_pos_num_txt_p1.SetActive(false);
		}
		else
		{
			_pos_num_txt_p1.SetActive(true);
		}

		if (_input_cos_num != string.Empty)
		{
			_cos_num_txt.SetActive(false);
		}
		else
		{
			_cos_num_txt.SetActive(true);
		}

		if (_input_voice_num != string.Empty)
		{
			_vos_num_txt.SetActive(false);
		}
		else
		{
			_vos_num_txt.SetActive(true);
		}

		if (_input_sd_num != string.Empty)
		{
			_sd_num_txt.SetActive(false);
		}
		else
		{
			_sd_num_txt.SetActive(true);
		}

		// Advances the SD idle animations once per frame.
		updateSDChara();

		// The close button mirrors whether the shared error panel is open.
		if (Singleton<GameLib.ErrorPanelCtrl>.GetInstance().IsErrorPanel())
		{
			_btn_e_close.gameObject.SetActive(true);
		}
		else
		{
			_btn_e_close.gameObject.SetActive(false);
		}
	}
	//--------------------------------------------------------------------------------
	public override void UpdateAfter()
	{
	}
	//--------------------------------------------------------------------------------
	public override void InitScene()
	{
		// Connection number 2 selects the first background; any other number selects the second.
		// The number is also shown as "DB" followed by the number, for example "DB2".
		DebugConnectionFolder debug_manager_test = DebugConnectionFolder.GetInstance();
		int n = debug_manager_test.GetConnectionNo();
		if (n == 2)
		{
			_obj_back.SetActive(true);
			_obj_back2.SetActive(false);
		}
		else
		{
			_obj_back.SetActive(false);
			_obj_back2.SetActive(true);
		}
		if (_text_dbg_connection != null)
		{
			_text_dbg_connection.SetText2("DB" + n.ToString());
		}
		// The scaler maps design coordinates to the screen for OnGUI; until this line runs, OnGUI
		// returns at once.
		a_scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT, false);
	}
	//--------------------------------------------------------------------------------
	public override void StartScene()
	{
	}
	//--------------------------------------------------------------------------------
	/* シーン開始時に呼び出ステップ2 */
	public override void InitScene_Step2()
	{
		// Starts the shared character icon load. IsStartSceneOK_Step2 returns true without waiting
		// for it.
		GameLib.GameMgr.GetInstance().StartLoad_CharaIcon();
	}
	//--------------------------------------------------------------------------------
	/* シーン開始時に呼び出ステップ2 */
	public override bool IsStartSceneOK_Step2()
	{
		return true;
	}
	//--------------------------------------------------------------------------------
	/* シーン開始時に呼び出ステップ2 */
	public override void StartScene_Step2()
	{
	}

	//--------------------------------------------------------------------------------
	void OnGUI()
	{
		// OnGUI can run before InitScene has created the scaler.
		if (a_scaler == null)
		{
			return;
		}

		if (!chara_stand_flg && !cutin_flg)
		{
			if (_now_page_number == 1)
			{
				// 入力を有効にする
				TouchScreenKeyboard.hideInput = false;

				// スタイル・入力ボックス生成
				GUIStyle style_1 = new GUIStyle();
				// Font size scales with the screen; for example, a scale rate of 1.5 gives a size
				// of 54.
				style_1.fontSize = (int)(36 * a_scaler.GetScaleRate());
				style_1.normal.textColor = Color.white;
				style_1.alignment = TextAnchor.MiddleCenter;
				Rect rect_1 = a_scaler.GetRect(C_NUM_INPUT_BOX_X, C_NUM_INPUT_BOX_Y, C_NUM_INPUT_BOX_WIDTH, C_NUM_INPUT_BOX_HEIGHT);
				Rect rect_2 = a_scaler.GetRect(POS_NUM_INPUT_BOX_X, POS_NUM_INPUT_BOX_Y, POS_NUM_INPUT_BOX_WIDTH, POS_NUM_INPUT_BOX_HEIGHT);

				// These are immediate-mode fields. Each call draws its box and returns the edited
				// text, which is written straight back into the input field, so typing takes
				// effect on the next read.
				_input_chara_num = ObretiaGUIText.TextField( rect_1, _input_chara_num, 8, style_1);
				_input_pose_num = ObretiaGUIText.TextField( rect_2, _input_pose_num, 8, style_1);
				
				Rect rect_3 = a_scaler.GetRect(COS_NUM_INPUT_BOX_X, COS_NUM_INPUT_BOX_Y, COS_NUM_INPUT_BOX_WIDTH, COS_NUM_INPUT_BOX_HEIGHT);
				_input_cos_num = ObretiaGUIText.TextField( rect_3, _input_cos_num, 8, style_1);
			}
			else if (_now_page_number == 2)
			{
				// 入力を有効にする
				TouchScreenKeyboard.hideInput = false;

				// スタイル・入力ボックス生成
				GUIStyle style_2 = new GUIStyle();
				style_2.fontSize = (int)(36 * a_scaler.GetScaleRate());
				style_2.normal.textColor = Color.white;
				style_2.alignment = TextAnchor.MiddleCenter;
				// Page 2 has only the voice number field.
				Rect rect_4 = a_scaler.GetRect(VOS_NUM_INPUT_BOX_X, VOS_NUM_INPUT_BOX_Y, VOS_NUM_INPUT_BOX_WIDTH, VOS_NUM_INPUT_BOX_HEIGHT);
				_input_voice_num = ObretiaGUIText.TextField( rect_4, _input_voice_num, 8, style_2);
			}
			else if (_now_page_number == 3)
			{
				// 入力を有効にする
				TouchScreenKeyboard.hideInput = false;

				// スタイル生成
				GUIStyle style_3 = new GUIStyle();
				// Page 3 builds a style but draws no field.
				style_3.fontSize = (int)(36 * a_scaler.GetScaleRate());
				style_3.normal.textColor = Color.white;
				style_3.alignment = TextAnchor.MiddleCenter;
			}
		}
	}
	//--------------------------------------------------------------------------------
	/* 各ページの移動処理 */
	void pageMove(int pageNumber = 1)
	{
		// Exactly one page object is shown. The zoom object and cut-in button appear only on page
		// 1. Values outside 1 to 5 change nothing, including _now_page_number.
		if (pageNumber == 1)
		{
			_page1_obj.SetActive(true);
			_page2_obj.SetActive(false);
			_page3_obj.SetActive(false);
			_page4_obj.SetActive(false);
			_page5_obj.SetActive(false);
			_zoom_obj.SetActive(true);
			_cutin_btn.gameObject.SetActive(true);
			_now_page_number = 1;
		}
		else if (pageNumber == 2)
		{
			_page1_obj.SetActive(false);
			_page2_obj.SetActive(true);
			_page3_obj.SetActive(false);
			_page4_obj.SetActive(false);
			_page5_obj.SetActive(false);
			_zoom_obj.SetActive(false);
			_cutin_btn.gameObject.SetActive(false);
			_now_page_number = 2;
		}
		else if (pageNumber == 3)
		{
			_page1_obj.SetActive(false);
			_page2_obj.SetActive(false);
			_page3_obj.SetActive(true);
			_page4_obj.SetActive(false);
			_page5_obj.SetActive(false);
			_zoom_obj.SetActive(false);
			_cutin_btn.gameObject.SetActive(false);
			_now_page_number = 3;
		}
		else if (pageNumber == 4)
		{
			_page1_obj.SetActive(false);
			_page2_obj.SetActive(false);
			_page3_obj.SetActive(false);
			_page4_obj.SetActive(true);
			_page5_obj.SetActive(false);
			_zoom_obj.SetActive(false);
			_cutin_btn.gameObject.SetActive(false);
			_now_page_number = 4;
		}
		else if (pageNumber == 5)
		{
			_page1_obj.SetActive(false);
			_page2_obj.SetActive(false);
			_page3_obj.SetActive(false);
			_page4_obj.SetActive(false);
			_page5_obj.SetActive(true);
			_zoom_obj.SetActive(false);
			_cutin_btn.gameObject.SetActive(false);
			_now_page_number = 5;
		}
	}

	//--------------------------------------------------------------------------------
	private void inputCharaNum(string _a = "0")
	{
		// The face is reset to BASIC before the full load starts for the numbers currently in the
		// fields.
		_chara_face = StdChara.FACE.BASIC;
		StartCoroutine(loadCharaPosCos());
	}

	//--------------------------------------------------------------------------------
	private void setNavichara(StdChara.FACE _c_f = StdChara.FACE.BASIC)
	{
		// Empty pose and costume fields are turned into "0" in place. An empty character field
		// uses the same default id as GetCharaId.
		if (_input_pose_num == string.Empty)
		{
			_input_pose_num = "0";
		}

		if (_input_cos_num == string.Empty)
		{
			_input_cos_num = "0";
		}

		// Both the small and the zoom navi characters receive the same ids, face and dere flag.
		// The pose and costume text must hold digits for int.Parse.
		_navichara.SetChara(GetCharaId(), int.Parse(_input_pose_num.ToString()), int.Parse(_input_cos_num.ToString()), _c_f, _dere_flg, false);

		_navi_chara_zoom.SetChara(GetCharaId(), int.Parse(_input_pose_num.ToString()), int.Parse(_input_cos_num.ToString()), _c_f, _dere_flg, false);
	}

	//--------------------------------------------------------------------------------
	/* カットイン挿入 */
	private void showCutin()
	{
		// The first press shows the cut-in and hides page 1, the navigation and both rotate
		// buttons. The second press restores them.
		if (!cutin_flg)
		{
			_page1_obj.SetActive(false);
			_cutin_obj.SetActive(true);
			_page_move_obj.SetActive(false);
			btn_rotation.gameObject.SetActive(false);
			btn_rotation_zoom.gameObject.SetActive(false);
			cutin_flg = true;

			int charaId = GetCharaId();
			int pose = GetPoseId();
			int costume = GetCostumeId();

			// The resource name is built from two-digit pose and costume; pose 1 with costume 3
			// gives "cutin_0103_00". The last part is always 00.
			string resobjName = string.Format("cutin_{0:D2}{1:D2}_{2:D2}", pose, costume, 0);
			{
				// If no cut-in bundle is loaded or the sprite is not found, the renderer keeps its
				// previous sprite.
				Sprite spr = (_charaCutinImgDLC != null) ? _charaCutinImgDLC.GetResource<Sprite>(resobjName) : null;
				SpriteRenderer spr_rend = _cutin_obj.GetComponent<SpriteRenderer>();
				if (spr != null)
				{
					spr_rend.sprite = spr;
				}
			}
		}
		else
		{
			_page1_obj.SetActive(true);
			_cutin_obj.SetActive(false);
			_page_move_obj.SetActive(true);
			btn_rotation.gameObject.SetActive(true);
			btn_rotation_zoom.gameObject.SetActive(true);
			cutin_flg = false;
		}
	}
	
	//--------------------------------------------------------------------------------
	/* ユニフォーム、キャラ表示、ポーズ表示 */
	private IEnumerator loadCharaPosCos()
	{
		// The ids are read once, so every download in this run uses the same numbers even if the
		// fields change while it waits.
		int charaId = GetCharaId();
		int pose = GetPoseId();
		int costume = GetCostumeId();
		string errorStr = string.Empty;

		GameLib.GameMgr game_mgr = GameLib.GameMgr.GetInstance();
		// ReleaseResource unloads the previous character's bundles and debug asset group before
		// the same kinds of files are requested again.
		game_mgr.StartIndicatorPanel(0.5f);
		ReleaseResource();

		cout_up_ctr_key();

		// Each DownloadCls starts its coroutine in the constructor, so all the downloads below run
		// at the same time.
		string filePath = GameLib.GameAssetMgr.GetPath_chara(charaId, pose, costume) + ".dat";
		DownloadCls charaImgDL = new DownloadCls(this, charaId, costume, pose, filePath);
		filePath = GameLib.GameAssetMgr.GetPath_chara_icon(charaId, pose, costume) + ".dat";
		DownloadCls charaIconImgDL = new DownloadCls(this, charaId, costume, pose, filePath);

		filePath = GameLib.GameAssetMgr.GetPath_chara_voice(charaId, 1);
		DownloadCls voice1DL = new DownloadCls(this, charaId, costume, pose, filePath);

		filePath = GameLib.GameAssetMgr.GetPath_chara_voice3(charaId, costume);
		DownloadCls voice3DL = new DownloadCls(this, charaId, costume, pose, filePath);

		// ユニフォーム、フェイス用
		bool before_league_light_draw_mode = game_mgr.Loacl_data._league_light_draw_mode;
		CharaDataM chara_data_m = game_mgr.GetCharaDataM(charaId);
		string uniform_id = chara_data_m.GetUniformId3(UserData.GetLeagueSelectUnifromColorType(), false);

		filePath = GameLib.GameAssetMgr.GetPath_chara_cutin(charaId, pose, costume) + ".dat";
		_charaCutinImgDLC = new DownloadCls(this, charaId, costume, pose, filePath);

		game_mgr.Loacl_data._league_light_draw_mode = false;
		filePath = GameLib.GameAssetMgr.GetPath_chara_league(charaId) + ".dat";
		_faceDLC = new DownloadCls(this, charaId, costume, pose, filePath);

		filePath = GameLib.GameAssetMgr.GetPath_chara_uniform3(uniform_id) + ".dat";
		_bodyDLC = new DownloadCls(this, charaId, costume, pose, filePath);

		GameLib.GameMgr.GetInstance().Loacl_data._league_light_draw_mode = true;

		filePath = GameLib.GameAssetMgr.GetPath_chara_league(charaId) + ".dat";
		_faceLightDLC = new DownloadCls(this, charaId, costume, pose, filePath);

		filePath = GameLib.GameAssetMgr.GetPath_chara_uniform3(uniform_id) + ".dat";
		_bodyLightDLC = new DownloadCls(this, charaId, costume, pose, filePath);

		GameLib.GameMgr.GetInstance().Loacl_data._league_light_draw_mode = before_league_light_draw_mode;

		// Only the stand image and icon are awaited first, because the memory loads that follow
		// depend on whether they succeeded.
		while (!charaImgDL.IsDownloadEnd() || !charaIconImgDL.IsDownloadEnd())
		{
			yield return 0;
		}

		if (charaImgDL.IsError())
		{
			errorStr += "Load Error:立ち絵\n";
		}

		if (charaIconImgDL.IsError())
		{
			errorStr += "Load Error:キャラクタアイコン\n";
		}

		// デフォ立ち絵
		bool isErrorTatie = charaImgDL.IsError();
		charaImgDL.Release();
		if (!isErrorTatie)
		{
			Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Chara_ToMemory(this, charaId, pose, costume, ASSET_CTRL_KEY_DEBUG_CHARA);
			_navichara.gameObject.SetActive(true);
		}
		else
		{
			_navichara.gameObject.SetActive(false);
		}

		// デフォアイコン
		bool isErrorIcon = charaIconImgDL.IsError();
		charaIconImgDL.Release();
		if (!isErrorIcon)
		{
			Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon(this, charaId, pose, costume, ASSET_CTRL_KEY_DEBUG_CHARA);
			_icon_1.gameObject.SetActive(true);
			_icon_2.gameObject.SetActive(true);
			_icon_3.gameObject.SetActive(true);
			_icon_4.gameObject.SetActive(true);
		}
		else
		{
			_icon_1.gameObject.SetActive(false);
			_icon_2.gameObject.SetActive(false);
			_icon_3.gameObject.SetActive(false);
			_icon_4.gameObject.SetActive(false);
		}

		// Waits for the asset-manager loads just started for the stand image and icon.
		while (!Singleton<GameLib.GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY_DEBUG_CHARA))
		{
			yield return 0;
		}

		// Then waits for the other seven downloads, which have been running since they were
		// created.
		while (!_charaCutinImgDLC.IsDownloadEnd() || !voice1DL.IsDownloadEnd()
			|| !voice3DL.IsDownloadEnd() || !_faceDLC.IsDownloadEnd()
			|| !_bodyDLC.IsDownloadEnd() || !_faceLightDLC.IsDownloadEnd() || !_bodyLightDLC.IsDownloadEnd())
		{
			yield return 0;
		}

		// Each failure appends one line to errorStr. If errorStr is still empty at the end, the
		// page 5 error text is shown as none.
		if (_charaCutinImgDLC.IsError())
		{
			errorStr += "Load Error:カットイン画像\n";
		}

		if (voice1DL.IsError())
		{
			errorStr += "Load Error:ボイス1\n";
		}

		if (voice3DL.IsError())
		{
			errorStr += "Load Error:ボイス3\n";
		}

		if (_faceDLC.IsError())
		{
			errorStr += "Load Error:face\n";
		}

		if (_bodyDLC.IsError())
		{
			errorStr += "Load Error:体\n";
		}

		if (_faceLightDLC.IsError())
		{
			errorStr += "Load Error:face(軽量)\n";
		}

		if (_bodyLightDLC.IsError())
		{
			errorStr += "Load Error:体(軽量)\n";
		}

		// vividTown
		filePath = GetVividtownWebDataPath(charaId, pose, costume);
		_vividTownDLC = new DownloadWebCls(this, filePath);

		while (!_vividTownDLC.IsDownloadEnd())
		{
			yield return 0;
		}

		if (_vividTownDLC.IsError())
		{
			errorStr += "Load Error:vividtown\n";
		}
		else
		{
			Texture2D tex = _vividTownDLC.GetTexture();
			if (tex != null)
			{
				// The sprite covers the whole texture, with a centre pivot and 100 pixels per
				// unit.
				_vividTownSp.sprite = Sprite.Create(tex, new Rect(0f,0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100.0f);
				Common.Log2("tex size " + tex.width + " :" + tex.height, 1);
			}
			else
			{
				errorStr += "Load Error:vividtown tex is null\n";
			}
		}

		// Any error turns on the error marker and lists each failed asset on page 5.
		if (!string.IsNullOrEmpty(errorStr))
		{
			_ErrorText.SetActive(true);
			_page5ErrorText.SetText(errorStr );
		}
		else
		{
			_ErrorText.SetActive(false);
			_page5ErrorText.SetText("なし");
		}

		// SD textures are applied even after failed downloads. GetResource returns null when no
		// bundle was kept, so a failed download gives null textures.
		setSDchara();

		// 生成
		if (!isErrorTatie)
		{
			setNavichara(_chara_face);
		}
		if (!isErrorIcon)
		{
			setIcon();
		}

		// ローディングストップ
		GameLib.GameMgr.GetInstance().EndIndicatorPanel();
	}

	//--------------------------------------------------------------------------------
	/* ナビキャラ、アイコン、SDキャラを隠す */
	private void hideObject()
	{
		// Hides the navi character and icons until a character has loaded.
		_navichara.gameObject.SetActive(false);

		_icon_1.gameObject.SetActive(false);
		_icon_2.gameObject.SetActive(false);
		_icon_3.gameObject.SetActive(false);
		_icon_4.gameObject.SetActive(false);

		// SDキャラ
		for (long i = 1; i < _sd_chara_list.Length; ++i)
		{
			_sd_chara_list[i].gameObject.SetActive(false);
		}

		for (long i = 1; i < _sd_chara_list2.Length; ++i)
		{
			_sd_chara_list2[i].gameObject.SetActive(false);
		}
	}
	//--------------------------------------------------------------------------------
	/* アイコンを設定する */
	public void setIcon()
	{
		int charaId = GetCharaId();
		int pose = GetPoseId();
		int costume = GetCostumeId();

		// The four icons show the same character at sizes 120, 96, 76 and 48. Only the smallest
		// uses FRAME.NONE.
		_icon_1.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_120, charaId, pose, costume, ObjectIcon.FRAME.NOT_TOUCH);
		_icon_2.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_96, charaId, pose, costume, ObjectIcon.FRAME.NOT_TOUCH);
		_icon_3.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_76, charaId, pose, costume, ObjectIcon.FRAME.NOT_TOUCH);
		_icon_4.SetIcon(ObjectIcon.TYPE.CHARA_ICON, ObjectIcon.SIZE.SIZE_48, charaId, pose, costume, ObjectIcon.FRAME.NONE);
	}

	//--------------------------------------------------------------------------------
	public void InitStatus()
	{
		// Undoes the rotation and scale that InitZoom applies to the background.
		_obj_back.transform.localEulerAngles = Vector3.zero;
		_obj_back.transform.localScale = Vector3.one;
	}
	//--------------------------------------------------------------------------------
	public void InitZoom()
	{
		// Empty pose and costume fields become "0" in place, as in setNavichara.
		if (_input_pose_num == string.Empty)
		{
			_input_pose_num = "0";
		}

		if (_input_cos_num == string.Empty)
		{
			_input_cos_num = "0";
		}

		// The zoom character gets the dere flag as false here, whereas setNavichara passes
		// _dere_flg.
		_navi_chara_zoom.SetChara(GetCharaId(), int.Parse(_input_pose_num.ToString()), int.Parse(_input_cos_num.ToString()), _chara_face, false, false);

		// Transforms are reset before measuring, so the scale rate and pivot offset are read from
		// a neutral state.
		_navi_chara_zoom.gameObject.transform.localPosition = Vector3.zero;
		_navi_chara_zoom.gameObject.transform.localScale = Vector3.one;
		_navi_chara_zoom.gameObject.transform.localEulerAngles = Vector3.zero;
		_navi_chara_zoom._chara._trans.gameObject.transform.localPosition = Vector3.zero;
		_navi_chara_zoom._chara._trans.gameObject.transform.localScale = Vector3.one;
		// Rotated 90 degrees about Z, the same rotation given to the background below.
		_navi_chara_zoom.gameObject.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 90.0f);

		// The scale is clamped to at most 1, so the character can shrink to fit but is never
		// enlarged. A rate of 1.3 becomes 1; a rate of 0.8 stays 0.8.
		float scale_rate = _navi_chara_zoom._chara.GetScaleRate(1138.0f, 640.0f);
		if (scale_rate > 1.0f)
		{
			scale_rate = 1.0f;
		}
		_navi_chara_zoom.gameObject.transform.localScale = new Vector3(scale_rate, scale_rate, 1.0f);


		// The pivot offset is measured after scaling and becomes the local position.
		Vector2 position_offset = _navi_chara_zoom._chara.GetPivotOffset();
		_navi_chara_zoom.gameObject.transform.localPosition = new Vector3(position_offset.x, position_offset.y, 0.0f);


		_obj_back.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 90.0f);

		float object_back_scale = 1.778125f;
		_obj_back.transform.localScale = new Vector3(object_back_scale, object_back_scale, 1.0f);
	}


	//--------------------------------------------------------------------------------
	void playVoice()
	{
		// Each press starts a new load-and-play coroutine.
		StartCoroutine("loadVoice");

	}

	//--------------------------------------------------------------------------------
	IEnumerator loadVoice()
	{
		// Empty pose, costume and voice fields become "0" in place before parsing.
		if (_input_pose_num == string.Empty)
		{
			_input_pose_num = "0";
		}

		if (_input_cos_num == string.Empty)
		{
			_input_cos_num = "0";
		}

		if (_input_voice_num == string.Empty)
		{
			_input_voice_num = "0";
		}

		GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();
		// The character field is parsed here without a default, so it must already hold digits.
		int chara_id = int.Parse(_input_chara_num);
		int voice_id = int.Parse(_input_voice_num);
		// The voice id selects which pack to load. Below 6000 loads the base pack; 6000 to 6999
		// loads Voice3 for the costume; 7000 to 7999 loads Voice4 with the costume and -1; 8000
		// and up loads Voice5 with -1. For example, 6503 loads Voice3 for the entered costume.
		if (voice_id < 6000)
		{
			asset_mgr.StartLoadAsset_CharaVoice_ToDisk(chara_id, ASSET_CTRL_KEY_DEBUG_CHARA);
		}
		else if (voice_id < 7000)
		{
			asset_mgr.StartLoadAsset_CharaVoice3_ToDisk(chara_id, int.Parse(_input_cos_num.ToString()), ASSET_CTRL_KEY_DEBUG_CHARA);
		}
		else if (voice_id < 8000)
		{
			asset_mgr.StartLoadAsset_CharaVoice4_ToDisk(chara_id, int.Parse(_input_cos_num.ToString()), -1, ASSET_CTRL_KEY_DEBUG_CHARA);
		}
		else
		{
			asset_mgr.StartLoadAsset_CharaVoice5_ToDisk(chara_id, -1, ASSET_CTRL_KEY_DEBUG_CHARA);
		}

		// Playback waits until the pack is on disk under the debug key.
		while (!asset_mgr.IsEndLoadAsset(ASSET_CTRL_KEY_DEBUG_CHARA))
		{
			yield return 0;
		}


		// Any voice still playing in the CharaDebug group is stopped first, so two voices do not
		// play at once.
		if (AudioManager.IsPlayVoiceGroup("CharaDebug"))
		{
			AudioManager.StopVoiceGroup("CharaDebug");
		}

		if (_input_voice_num == string.Empty)
		{
			_input_voice_num = "0";
		}

		AudioManager.PlayVoice(int.Parse(_input_chara_num.ToString()), int.Parse(_input_voice_num.ToString()), "CharaDebug", true, null, int.Parse(_input_cos_num.ToString()));
	}
	//--------------------------------------------------------------------------------
	void setSDchara()
	{
		// Installed characters are skipped here, and updateSDChara skips them too.
		int charaId = GetCharaId();
		int pose = GetPoseId();
		int costume = GetCostumeId();

		if (GameLib.GameAssetMgr.IsCharaInstalled(charaId))
		{
			return;
		}

		GameLib.GameAssetMgr asset_mgr = GameLib.GameAssetMgr.GetInstance();

		// ロードするSDキャラ種別ループ
		for (int i = 0; i < 2; ++i)
		{
			List<SSPObjectData> sspObjDataList = null;
			Texture2D face = null;
			Texture2D body1 = null;
			Texture2D body2 = null;
			GameObject[] sd_chara_list = null;

			// Pass 0 dresses list 1 with the light face and uniform textures. Pass 1 dresses list
			// 2 with the full ones, and the face resource names differ between the two passes.
			if (i == 0)
			{
				sd_chara_list = _sd_chara_list;
				sspObjDataList = _sspObjDataList1;
				face = _faceLightDLC.GetResource<Texture2D>("sd_face_00_mini");
				body1 = _bodyLightDLC.GetResource<Texture2D>("uniform_00");
				body2 = _bodyLightDLC.GetResource<Texture2D>("uniform_01");
			}
			else
			{
				sd_chara_list = _sd_chara_list2;
				sspObjDataList = _sspObjDataList2;
				face = _faceDLC.GetResource<Texture2D>("sd_face_00");
				body1 = _bodyDLC.GetResource<Texture2D>("uniform_00");
				body2 = _bodyDLC.GetResource<Texture2D>("uniform_01");
			}

			// とりあえず5体分設定
			for (int j = 0; j < 5; ++j)
			{
				sspObjDataList[j]._leagueCharaSd.SetSdChara(sspObjDataList[j]._ssp, face,
					body1, body2, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(-1.0f, 1.0f, 1.0f), sspObjDataList[j]._parent, sspObjDataList[j]._animeType);
			}
		}
	}

	//--------------------------------------------------------------------------------
	/* SDキャラのアニメーション処理 */
	private void updateSDChara()
	{
		// Like setSDchara, this does nothing for installed characters.
		int charaId = GetCharaId();

		if (GameLib.GameAssetMgr.IsCharaInstalled(charaId))
		{
			return;
		}

		for (int i = 0; i < 2; ++i)
		{
			List<SSPObjectData> sspObjDataList = null;
			if (i == 0)
			{
				sspObjDataList = _sspObjDataList1;
			}
			else
			{
				sspObjDataList = _sspObjDataList2;
			}

			for (int j = 0; j < sspObjDataList.Count; ++j)
			{
				League.LeagueCharaSd leagueCharaSd = sspObjDataList[j]._leagueCharaSd;

				// Slots that InitSDChara has not finished are skipped.
				if (!leagueCharaSd._is_set)
				{
					continue;
				}

				// For each slot, only the enum value equal to its current animation type is
				// processed; NONE never is.
				foreach (League.LeagueCharaSd.ANIMATION_TYPE etype in System.Enum.GetValues(typeof(League.LeagueCharaSd.ANIMATION_TYPE)))
				{
					if (etype == League.LeagueCharaSd.ANIMATION_TYPE.NONE)
					{
						continue;
					}

					// キャラの状態と同じでなければ処理しない
					if (etype != leagueCharaSd.GetAnimationType())
					{
						continue;
					}

					// A figure that is already playing and not paused is left alone.
					if (!leagueCharaSd.CheckPauseSdChara(etype) && leagueCharaSd.CheckPlaySdChara(etype))
					{
						continue;
					}

					// Otherwise _pass_frame counts frames up to the wait frame, then the figure
					// resumes if paused or starts if stopped. If the wait frame is 30, starting
					// from 0 the figure resumes on the 31st frame.
					if (leagueCharaSd._pass_frame < leagueCharaSd.GetRandomWaitFrame())
					{
						leagueCharaSd._pass_frame++;
					}
					else
					{
						if (leagueCharaSd.CheckPauseSdChara(etype))
						{
							leagueCharaSd.PauseSdChara(false, etype);
						}
						else
						{
							if (!leagueCharaSd.CheckPlaySdChara(etype))
							{
								leagueCharaSd.PlaySdChara(etype, 0, 0, -1, 0.0f);
							}
						}
					}
				}
			}
		}
	}

	//--------------------------------------------------------------------------------
	void cout_up_ctr_key()
	{
	}

	//--------------------------------------------------------------------------------
	private void charaNumUp()
	{
		// An empty field counts as 0, so the first press on an empty field gives "1".
		if (_input_chara_num == string.Empty)
		{
			_input_chara_num = "0";
		}

		_input_chara_num = (int.Parse(_input_chara_num)+1).ToString();
	}

	//--------------------------------------------------------------------------------
	private void charaNumDown()
	{
		if (_input_chara_num == string.Empty)
		{
			_input_chara_num = "0";
		}

		// The result is clamped at 0, so "0" or an empty field both give "0".
		int ans = int.Parse(_input_chara_num)-1;
		if (ans < 0)
		{
			ans = 0;
		}

		_input_chara_num = (ans).ToString();
	}

	//--------------------------------------------------------------------------------
	private void posNumUp()
	{
		// Same stepping as charaNumUp, for the pose field.
		if (_input_pose_num == string.Empty)
		{
			_input_pose_num = "0";
		}

		_input_pose_num = (int.Parse(_input_pose_num)+1).ToString();
	}

	//--------------------------------------------------------------------------------
	private void posNumDown()
	{
		if (_input_pose_num == string.Empty)
		{
			_input_pose_num = "0";
		}

		// Same clamp at 0 as charaNumDown, for the pose field.
		int ans = int.Parse(_input_pose_num)-1;
		if (ans < 0)
		{
			ans = 0;
		}

		_input_pose_num = (ans).ToString();
	}

	//--------------------------------------------------------------------------------
	private void cosNumUp()
	{
		if (_input_cos_num == string.Empty)
		{
			_input_cos_num = "0";
		}

		// Same stepping as charaNumUp, for the costume field.
		_input_cos_num = (int.Parse(_input_cos_num)+1).ToString();
	}

	//--------------------------------------------------------------------------------
	private void cosNumDown()
	{
		if (_input_cos_num == string.Empty)
		{
			_input_cos_num = "0";
		}

		// Same clamp at 0, for the costume field.
		int ans = int.Parse(_input_cos_num)-1;
		if (ans < 0)
		{
			ans = 0;
		}

		_input_cos_num = (ans).ToString();
	}

	//--------------------------------------------------------------------------------
	private void voiceNumUp()
	{
		if (_input_voice_num == string.Empty)
		{
			_input_voice_num = "0";
		}

		// Same stepping, for the voice field. OnGUI then shows the new value on page 2.
		_input_voice_num = (int.Parse(_input_voice_num)+1).ToString();
	}

	//--------------------------------------------------------------------------------
	private void voiceNumDown()
	{
		if (_input_voice_num == string.Empty)
		{
			_input_voice_num = "0";
		}

		// Same clamp at 0, for the voice field.
		int ans = int.Parse(_input_voice_num)-1;
		if (ans < 0)
		{
			ans = 0;
		}

		_input_voice_num = (ans).ToString();
	}
	//--------------------------------------------------------------------------------
	void InitSDChara()
	{
		// Builds five SD slots for each of the two object arrays, so each serialized array needs
		// at least five entries. Must run after the four SSP assets have loaded.
		for (int i = 0; i < 2; ++i)
		{
			UnityEngine.GameObject[] sd_chara_list = null;
			List<SSPObjectData> sspObjDataList = null;
			if (i == 0)
			{
				sd_chara_list = _sd_chara_list;
				sspObjDataList = _sspObjDataList1;
			}
			else
			{
				sd_chara_list = _sd_chara_list2;
				sspObjDataList = _sspObjDataList2;
			}

			for (int j = 0; j < 5; ++j)
			{
				SSPObjectData sspObjData = new SSPObjectData();
				sspObjDataList.Add(sspObjData);

				sd_chara_list[j].gameObject.SetActive(true);
				// The captain_mark child of each figure is hidden.
				Common.GetFindGameObj(sd_chara_list[j], "captain_mark").SetActive(false);

				League.LeagueCharaSd leagueCharaSd = sd_chara_list[j].GetComponent<League.LeagueCharaSd>();
				sspObjData._leagueCharaSd = leagueCharaSd;

				// 動く種類(0-2/3-5(==-3が同じアニメになる)
				League.LeagueCharaSd.ANIMATION_TYPE animeType = (League.LeagueCharaSd.ANIMATION_TYPE)(j % 3);

				// Row j names the SSP file and animation for slot j: two kakunin variants, run,
				// and two jump variants. These are the same files InitCoroutine loads.
				string[,] assetNameTbls =
				{
					{ "ssp_player_kakunin1", "player_kakunin1" },
					{ "ssp_player_kakunin1", "player_kakunin2" },
					{ "ssp_player_run1", "player_run1" },
					{ "ssp_player_jump1", "player_jump1" },
					{ "ssp_player_jump2", "player_jump2" }
				};

				sspObjData._animeType = animeType;

				GameObject res_quad = Singleton<GameLib.GameAssetMgr>.GetInstance().Load2_ssp<GameObject>(assetNameTbls[j,0], assetNameTbls[j,1]);
				// The view object is created under the figure's parent for this animation type,
				// and the SSP unit loads into it.
				sspObjData._parent = SSPUnit.CreateSSPViewObj(leagueCharaSd.GetCharaParent(animeType));
				sspObjData._ssp = new SSPUnit();
				sspObjData._ssp.LoadFile_fromResourceObj(res_quad, false, sspObjData._parent);

				// Textures are null at this point; setSDchara supplies them after a character
				// loads.
				leagueCharaSd.SetSdChara(sspObjData._ssp, null, null, null, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(-1.0f, 1.0f, 1.0f), sspObjData._parent, animeType);

				// Started and then paused at once, so the figure waits until updateSDChara's frame
				// count releases it.
				leagueCharaSd.PlaySdChara(animeType, 0, 0, -1, 0.0f);
				leagueCharaSd.PauseSdChara(true, animeType);
				
				leagueCharaSd._pass_frame = 0;
				// Marks the slot as ready; updateSDChara skips slots without this flag.
				leagueCharaSd._is_set = true;
			}
		}
	}

	//--------------------------------------------------------------------------------
	/* キャラクターID */
	private int GetCharaId()
	{
		// An empty field falls back to 3001; any other text must parse as an int.
		int charaId = 3001;
		if (!string.IsNullOrEmpty(_input_chara_num))
		{
			charaId = int.Parse(_input_chara_num);
		}
		return charaId;
	}

	//--------------------------------------------------------------------------------
	/* 衣装ID */
	private int GetCostumeId()
	{
		// An empty field means 0. Unlike the button handlers, this does not rewrite the field.
		int costume = 0;
		if (!string.IsNullOrEmpty(_input_cos_num))
		{
			costume = int.Parse(_input_cos_num);
		}
		return costume;
	}

	//--------------------------------------------------------------------------------
	/* ポーズID */
	private int GetPoseId()
	{
		// An empty field means 0; the field is left unchanged.
		int pose = 0;
		if (!string.IsNullOrEmpty(_input_pose_num))
		{
			pose = int.Parse(_input_pose_num);
		}
		return pose;
	}

	//--------------------------------------------------------------------------------
	/* 強制的に１を返す */
	private int GetAppearanceId()
	{
		return 1;
	}

	//--------------------------------------------------------------------------------
	private void ReleaseResource()
	{
		// Frees every asset-manager load under the debug key, then each download that was kept.
		Singleton<GameLib.GameAssetMgr>.GetInstance().ReleaseAsset(ASSET_CTRL_KEY_DEBUG_CHARA);


		// Each Release unloads a bundle together with the assets taken from it. The fields are
		// nulled so that showCutin sees no bundle while the next load runs.
		if (_faceDLC != null)
		{
			_faceDLC.Release();
			_faceDLC = null;
		}

		if (_faceLightDLC != null)
		{
			_faceLightDLC.Release();
			_faceLightDLC = null;
		}

		if (_bodyDLC != null)
		{
			_bodyDLC.Release();
			_bodyDLC = null;
		}

		if (_bodyLightDLC != null)
		{
			_bodyLightDLC.Release();
			_bodyLightDLC = null;
		}

		if (_charaCutinImgDLC != null)
		{
			_charaCutinImgDLC.Release();
			_charaCutinImgDLC = null;
		}

		// The web download's Release destroys its texture, which also leaves the page sprite made
		// from it without an image.
		if (_vividTownDLC != null)
		{
			_vividTownSprite = null;
			_vividTownDLC.Release();
			_vividTownDLC = null;
		}
	}
	//--------------------------------------------------------------------------------
	/* ダウンロードクラス */
	class DownloadCls
	{
		/// <summary>
		/// Runs one file download as a coroutine on the given behaviour. Each exit of downloadMain
		/// sets _isEnd, so callers that poll IsDownloadEnd stop waiting. _isError is set for voice
		/// files of installed characters and for WWW errors.
		/// </summary>
		int _charaId;
		int _costume;
		int _pose;
		MonoBehaviour _monobehaviour;
		private string _fileName;
		private string _errorStr;
		private bool _isError;
		private bool _isEnd;
		/// <summary>
		/// Set when the asset manager already holds the file. No bundle is kept in that case, so
		/// GetResource returns null.
		/// </summary>
		private bool _isGameAssetMgrLoaded;
		private AssetBundle _assetBundle;
		/// <summary>
		/// Set by WriterCallback once the cache write has finished.
		/// </summary>
		private bool _isDiskWriteEnd;

		//--------------------------------------------------------------------------------
		public DownloadCls(MonoBehaviour monobehaviour, int charaId, int costume, int pose, string filename)
		{
			_charaId = charaId;
			_costume = costume;
			_pose = pose;
			_monobehaviour = monobehaviour;
			_fileName = filename;
			_errorStr = string.Empty;
			_isError = false;
			_isEnd = false;
			_isGameAssetMgrLoaded = false;

			// Because the download starts in the constructor, it is already under way when the
			// caller receives the object.
			Start();
		}

		//--------------------------------------------------------------------------------
		private void Start()
		{
			_monobehaviour.StartCoroutine(downloadMain());
		}

		//--------------------------------------------------------------------------------
		public bool IsDownloadEnd()
		{
			return _isEnd;
		}

		//--------------------------------------------------------------------------------
		public bool IsError()
		{
			return _isError;
		}
		
		//--------------------------------------------------------------------------------
		public void Release()
		{
			if (_assetBundle != null)
			{
				// Unload(true) also destroys objects already loaded from the bundle.
				_assetBundle.Unload(true);
				_assetBundle = null;
			}
		}
		
		//--------------------------------------------------------------------------------
		public T GetResource<T>(string resName) where T : Object
		{
			// Returns null when no bundle was kept: after an error, for voice files, or when the
			// asset manager already had the file.
			if (_assetBundle != null)
			{
				return _assetBundle.LoadAsset<T>(resName);
			}

			return null;
		}

		//--------------------------------------------------------------------------------
		private IEnumerator downloadMain()
		{
			string url;
			if (GameLib.GameAssetMgr.IsCharaInstalled(_charaId))
			{
				if (_fileName.IndexOf("voice") != -1)
				{
					_isError = true;
					_isEnd = true;
					yield break;
				}

				// iconなら
				if (_fileName.IndexOf("icon") != -1)
				{
					url = Common.GetTargetDataServerURL(_fileName);
				}
				else
				{
					url = Common.GetLocalInstallFilePath(_fileName);
					url = "file://" + url;
				}
			}
			else
			{
				url = Common.GetTargetDataServerURL(_fileName);
			}

			{
				// The asset name is the path without ".dat". If the asset manager has it loaded,
				// no download is made.
				string assetName = _fileName.Replace(".dat", string.Empty);

				if (GameLib.GameAssetMgr.GetInstance().IsLoadAsset(assetName))
				{
					_isGameAssetMgrLoaded = true;
					_isEnd = true;
					_isError = false;
					yield break;
				}
			}

			WWW www = new WWW(url);
			while (!www.isDone)
			{
				yield return 0;
			}
			
			// 接続不可ならエラー表示
			if (!string.IsNullOrEmpty(www.error))
			{
				_isEnd = true;
				_isError = true;
				yield break;
			}

			// For installed characters the bundle is kept and nothing is written. Otherwise the
			// bytes are written to the data cache directory, through a sound writer for voice
			// files or a generic writer for other non-icon files.
			if (GameLib.GameAssetMgr.IsCharaInstalled(_charaId))
			{
				_assetBundle = www.assetBundle;
			}
			else
			{
				GameLib.ResFileWriterOne writer = null;
				string directory = Common.GetDataCacheDirPath();
				if (_fileName.IndexOf("voice") != -1)
				{
					GameLib.CharaSoundFileWriter soundWriter = new GameLib.CharaSoundFileWriter();
					soundWriter._rootDicrectory = directory;
					// Tags are checked in order voice1, voice3, voice4, and the first match sets
					// the sound writer's folder and file.
					if (_fileName.IndexOf("voice1") != -1)
					{
						soundWriter._outFolder = GameLib.GameAssetMgr.GetLocalVoice1Path(_charaId);
						soundWriter._fileName = GameLib.GameAssetMgr.GetLocalVoice1ExistFilePath(_charaId);
					}
					else if (_fileName.IndexOf("voice3") != -1)
					{
						soundWriter._outFolder = GameLib.GameAssetMgr.GetLocalVoice3Path(_charaId, _costume);
						soundWriter._fileName = GameLib.GameAssetMgr.GetLocalVoice3ExistFilePath(_charaId, _costume);
					}
					else if (_fileName.IndexOf("voice4") != -1)
					{
						soundWriter._outFolder = GameLib.GameAssetMgr.GetLocalVoice4Path(_charaId, _costume, UserData.GetUserId());
						soundWriter._fileName = GameLib.GameAssetMgr.GetLocalVoice4ExistFilePath(_charaId, _costume, UserData.GetUserId());
					}
					soundWriter._charaId = _charaId;
					writer = soundWriter;
				}
				else
				{
					// iconなら
					if (_fileName.IndexOf("icon") != -1)
					{
						writer = null;
					}
					else
					{
						writer = new GameLib.ResFileWriterOne();
						writer._rootDicrectory = directory;
						writer._fileName = _fileName;
					}
					// Non-voice files keep their bundle in memory; icons keep theirs but are not
					// written to disk.
					_assetBundle = www.assetBundle;
				}

				if (writer != null)
				{
					// The write callback must arrive before _isEnd is set, so IsDownloadEnd turns
					// true only after the write.
					writer.Write(www.bytes, WriterCallback);
					while (!_isDiskWriteEnd)
					{
						yield return 0;
					}
				}
			}

			_isEnd = true;
		}

		//--------------------------------------------------------------------------------
		private void WriterCallback()
		{
			_isDiskWriteEnd = true;
		}
	}

	//--------------------------------------------------------------------------------
	internal string GetVividtownWebDataPath(int charaId, int pose, int costume)
	{
		// D4 and D2 pad with zeros to at least that width: character 12, pose 3 and costume 10
		// give "0012/0310.png".
		return Common.RequestDomainAsset + string.Format("web/vividtown/chara/{0:D4}/{1:D2}{2:D2}.png", charaId, pose, costume);
	}

	//--------------------------------------------------------------------------------
	internal bool IsVividtownWebDataPath(string url)
	{
		// True when the URL contains the vividtown chara path segment anywhere.
		if (url.IndexOf("web/vividtown/chara/") != -1)
		{
			return true;
		}
		return false;
	}

	class DownloadWebCls
	{
		/// <summary>
		/// Fetches one texture from a full URL. It uses the same start-in-constructor design and
		/// _isEnd/_isError polling as DownloadCls, but keeps no asset bundle and writes nothing to
		/// disk.
		/// </summary>
		MonoBehaviour _monobehaviour;
		private string _url;
		private bool _isError;
		private bool _isEnd;
		private bool _isGameAssetMgrLoaded;
		private Texture2D _tex;

		//--------------------------------------------------------------------------------
		public DownloadWebCls(MonoBehaviour monobehaviour, string url)
		{
			_monobehaviour = monobehaviour;
			_url = url;
			_isError = false;
			_isEnd = false;
			_isGameAssetMgrLoaded = false;

			Start();
		}

		//--------------------------------------------------------------------------------
		private void Start()
		{
			_monobehaviour.StartCoroutine(downloadMain());
		}

		//--------------------------------------------------------------------------------
		public bool IsDownloadEnd()
		{
			return _isEnd;
		}

		//--------------------------------------------------------------------------------
		public bool IsError()
		{
			return _isError;
		}

		//--------------------------------------------------------------------------------
		public Texture2D GetTexture()
		{
			return _tex;
		}

		//--------------------------------------------------------------------------------
		public void Release()
		{
			if (_tex != null)
			{
				// Destroying the texture also leaves any sprite made from it without an image.
				Object.Destroy(_tex);
				_tex = null;
			}
		}

		//--------------------------------------------------------------------------------
		private IEnumerator downloadMain()
		{

			WWW www = new WWW(_url);
			while (!www.isDone)
			{
				yield return 0;
			}
			
			// 接続不可ならエラー表示
			if (!string.IsNullOrEmpty(www.error))
			{
				_isEnd = true;
				_isError = true;
				yield break;
			}

			// The texture is kept until Release destroys it.
			_tex = www.texture;

			_isEnd = true;
		}
	}
}
