/*
 * Drives one icon prefab that shows a character, item, skill, currency or rental-point sprite,
 * plus overlays for frame, rarity, injury, condition, stat text, affiliation badge, deck stat and
 * event bonus. Every SetIcon overload, and SetIconTraining, ends in the SetIcon(TYPE, SIZE, int,
 * ...) core, which stores type, size, id and params, resets the overlays, picks and scales the
 * sprite, then calls SetFrame. InitLayer gives each part a sorting order relative to a base value
 * and, if the object is inactive, waits until OnEnable to run again. Character icons with data are
 * refreshed by their own Update every 31 frames and by the static UpdateIcon over a shared list
 * that Start fills and OnDestroy empties. A static table keyed by string tracks one selected icon
 * per cursor key.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

/// <summary>
/// アイコン
/// </summary>
public class ObjectIcon : MonoBehaviour
{
    //レイヤー設定
    bool _set_enabled = false;
    /// <summary>
    /// Layer name InitLayer applies; if LayerMask.NameToLayer cannot resolve it, InitLayer returns
    /// without changing anything.
    /// </summary>
    [SerializeField]
    string _init_layer = "Default";

    //コンポーネントの表示優先度
    [SerializeField]
    string _init_sortiong_layer = "middle";
    /// <summary>
    /// Base from which InitLayer derives every part's order: back at +0, frames at +9, icon at +10,
    /// overlays at +30, their labels and marks at +31. With the default 30 the icon draws at 40 and
    /// the stat text at 61.
    /// </summary>
    [SerializeField]
    int _init_base_sorting_order = 30;

    //タイプ
    public enum TYPE
    {
        /// <summary>
        /// CHARA and CHARA_ICON are tested together everywhere in this class, for sprite lookup,
        /// frame choice, parameter display and periodic refresh.
        /// </summary>
        NONE = -1,
        CHARA = 0,
        CHARA_ICON,
        ITEM,
        SKILL,
        G,
        VC,
        RENTAL_POINT,
    }
    /// <summary>
    /// Current kind, written by the core SetIcon; it decides which frame array SetFrame uses and
    /// whether parameter text, deck text and periodic refresh apply.
    /// </summary>
    [SerializeField]
    protected TYPE _type = TYPE.NONE;

    //サイズ
    public enum SIZE
    {
        /// <summary>
        /// Values double as indices: SetFrame computes (int)size * 3 + frame and indexes a
        /// three-entry size-name table, which is why SIZE_48, placed last, is excluded from frames.
        /// </summary>
        NONE = -1,
        SIZE_76 = 0,
        SIZE_96,
        SIZE_120,
        SIZE_48,
    }
    [SerializeField]
    protected SIZE _size = SIZE.NONE;
    /// <summary>
    /// A localScale of 1 corresponds to this size; SIZE_RATE divides by it.
    /// </summary>
    public static readonly float BASE_SIZE = 120;	//最大サイズ
    /// <summary>
    /// Scale factors the core SetIcon applies to the icon sprite: 48/120 = 0.4, 96/120 = 0.8,
    /// 120/120 = 1, and SIZE_76 uses the literal 0.63. SIZE.NONE has no entry, so SetIcon skips
    /// scaling for it.
    /// </summary>
    public static readonly Dictionary<SIZE, float> SIZE_RATE = new Dictionary<SIZE, float>()
	{
		{ SIZE.SIZE_48, 48f / BASE_SIZE },
		{ SIZE.SIZE_76, 0.63f },
		{ SIZE.SIZE_96, 96f / BASE_SIZE },
		{ SIZE.SIZE_120, BASE_SIZE / BASE_SIZE },
	};

    //フレーム
    public enum FRAME
    {
        /// <summary>
        /// Added to size * 3 in SetFrame, so NONE (0) shows no frame; e.g. SIZE_96 (1) with
        /// NOT_TOUCH (2) picks frame index 1 * 3 + 2 = 5.
        /// </summary>
        NONE = 0,		//なし
        TOUCH = 1,		//押された状態
        NOT_TOUCH = 2,	//押されていない
    }
    /// <summary>
    /// Last frame passed to the core SetIcon; SetFrame itself works from its argument plus _size
    /// and _type.
    /// </summary>
    [SerializeField]
    protected FRAME _frame = FRAME.NONE;

    /// <summary>
    /// Frame counter for Update, reset to 0 once it passes 30.
    /// </summary>
    int update_timer = 0;
    /// <summary>
    /// The attribute names InitLayer and a label; this class never reads the field's own value.
    /// </summary>
    [Button("InitLayer", "レイヤー設定")]
    public int LayerButton = 0;
    /// <summary>
    /// Set when InitLayer was called while the object was inactive in the hierarchy; OnEnable
    /// checks it and runs InitLayer again.
    /// </summary>
    bool _init_update = false;

    //ID
    [SerializeField]
    protected int _id = -1;

    //持ち物データ（渡されたらそっちを当てる
    //プレイヤー
    protected StdChara.CharaDataEx _chara_data = null;

    //パラメータタイプ
    public enum PARAM
    {
        /// <summary>
        /// Values from SHOOT onward are used as indices into _obj_param_type by SetParam, so their
        /// order must match the order of the serialized parameter-type objects.
        /// </summary>
        NONE = -1,
        //実力
        SHOOT = 0,
        DRIBBLE,
        PASS,
        TECHNIC,

        //能力
        STAMINA,
        RECOVERY,
        COMPANY,
        STADIUM,
        CLUBHOUSE,
        FAVOR,

        //主人公限定
        LV,
        CONDITION,

        //共通限定
        INJURY,

        //VC限定
        NAME,

        //ポイント交換（装備品）限定
        FAVORITE,

        COSTUME,		//主にスカウトしたホヤホヤプレイヤー用なので主人公は未対応

        AFFILIATION,	//所属状態(★サーバーAPIで取得できた場合は取得した値を利用)
    }

    /// <summary>
    /// SetDeckParam matches these values against indices of _obj_deck_param_type; RARITY hides the
    /// deck plate instead of showing text.
    /// </summary>
    public enum DECK_PARAM
    {
        NONE = -1,
        //実力
        SHOOT = 0,
        DRIBBLE,
        PASS,
        TECHNIC,
        RARITY,
    }

    //パラメータ
    [SerializeField]
    protected int _param0 = 0;
    /// <summary>
    /// For character icons the core SetIcon receives pose and costume here as _param0 and _param1;
    /// other types pass 0 and 0, which SetFrame reads as the plain back plate.
    /// </summary>
    [SerializeField]
    protected int _param1 = 0;

    /// <summary>
    /// Last parameter shown; UpdateParam re-renders text only when it is CONDITION or INJURY, the
    /// two time-left strings.
    /// </summary>
    protected PARAM _param_type = PARAM.NONE;
    protected DECK_PARAM _deck_param_type = DECK_PARAM.NONE;

    //コンディションフラグ
    protected bool _condition = false;

    /// <summary>
    /// Injury and condition colours win over any colour passed to SetParam, and a passed colour
    /// wins over this normal colour.
    /// </summary>
    [Header("■パラメータ文字色(通常)")]
    [SerializeField]
    private Color _color_param_normal = new Color(0.243f, 0.012f, 0.102f);
    [Header("■パラメータ文字色(ケガ)")]
    [SerializeField]
    private Color _color_param_injury = new Color(0.7f, 0, 0);
    [Header("■パラメータ文字色(コンディション)")]
    [SerializeField]
    private Color _color_param_condition = new Color(0.922f, 0.251f, 0.58f);

    /// <summary>
    /// Values index _obj_back_type; SetBack(BACK) only ever activates the RENTAL entry, and only at
    /// SIZE_76.
    /// </summary>
    public enum BACK
    {
        NONE = 0,
        CAPTAIN,
        RENTAL,
        HEADCOACH,
        STAFF,
        PLAYER,
    }

    //リストにアイコン配置
    protected static Dictionary<string, ObjectIconCursor> _cursor = new Dictionary<string, ObjectIconCursor>();

    //更新予約リスト
    protected static List<ObjectIcon> _icon_list = new List<ObjectIcon>();

    /// <summary>
    /// Normal frames indexed by size * 3 + frame; null entries are skipped when SetFrame hides
    /// them.
    /// </summary>
    [SerializeField]
    private GameObject[] _obj_frame = null;									//フレーム
    /// <summary>
    /// Character frames with the same indexing; each may hold face{size}_back and face{size}_back2
    /// children that SetFrame toggles, and a Shadow renderer that InitLayer sorts below the icon.
    /// </summary>
    [SerializeField]
    private GameObject[] _obj_frame_chara = null;								//キャラ用フレーム
    [SerializeField]
    private GameObject _obj_icon = null;										//アイコン
    [SerializeField]
    private GameObject _obj_injury = null;										//負傷
    [SerializeField]
    private GameObject _obj_rarity = null;										//レアリティ
    [SerializeField]
    private GameObject[] _obj_condition = null;								//コンディション
    [SerializeField]
    private GameObject _obj_back = null;										//背景
    [SerializeField]
    private GameObject[] _obj_back_type = null;								//背景(種類別)
    [SerializeField]
    private TextUnit _text_obj_back_id = null;								//背景(数字)
    [SerializeField]
    private GameObject _obj_param = null;										//パラメータ
    [SerializeField]
    private GameObject[] _obj_param_type = null;								//パラメータ(種類別)
    /// <summary>
    /// For FAVORITE, the element whose index equals the parsed value is shown instead of text; this
    /// array may be null.
    /// </summary>
    [SerializeField]
    private GameObject[] _obj_param_favorite = null;							//パラメータ(お気に入り別)
    [SerializeField]
    private TextUnit _text_param = null;										//パラメータ(数字)
    [SerializeField]
    private TextUnit _text_name = null;										//パラメータ(Name)
    [SerializeField]
    private GameObject _obj_expedition = null;								//派遣中
    /// <summary>
    /// Indexed by POSITION; FW, MF and DF badges carry children named 1 to 10 for the back number,
    /// and the GK badge a child named 11.
    /// </summary>
    [SerializeField]
    private GameObject[] _obj_position_icon = null;							//所属
    [SerializeField]
    private GameObject _obj_deck_param = null;                                //マイデッキパラメータ
    [SerializeField]
    private GameObject[] _obj_deck_param_type = null;                         //マイデッキパラメータ(種類別)
    [SerializeField]
    private TextUnit _text_deck_param = null;									//マイデッキパラメータ(数字)
    [SerializeField]
    private GameObject _obj_event_point_up = null;							//イベント加算PointUp

    /// <summary>
    /// Clone of the first position badge made on demand by SetPosition for the TEAM badge;
    /// InitLayer sorts it only once it exists.
    /// </summary>
    protected GameObject _obj_position_extra = null;							//所属(追加表示用)
    /// <summary>
    /// Cache of back-number children, rows indexed by POSITION and columns by number 1 to 10; GK
    /// uses only column 0. SetPosition fills entries on first lookup.
    /// </summary>
    protected GameObject[,] _obj_position_no = new GameObject[5, 10];           //所属(背番号)

    //特殊自動タイマー
    private bool _timer = true;

    /// <summary>
    /// Keeps Start from adding this icon to the shared refresh list twice; the _timer field, set by
    /// the character SetIcon, decides whether that add may start the shared timer.
    /// </summary>
    private bool _is_update_list_add_flag = false;

    /// <summary>
    /// Maps a sort key to the parameter a list should display, so ascending and descending sorts on
    /// the same stat show that stat; any sort key without a case yields PARAM.NONE.
    /// </summary>
    public static PARAM GetParam_fromSort(StdChara.SORT a_sort)
    {
        PARAM param = PARAM.NONE;

		switch( a_sort )
		{
			case StdChara.SORT.SHOOT_DESC:
			case StdChara.SORT.SHOOT_ASC:
				{
					param = PARAM.SHOOT;
				}
				break;
			case StdChara.SORT.DRIBBLE_DESC:
			case StdChara.SORT.DRIBBLE_ASC:
				{
					param = PARAM.DRIBBLE;
				}
				break;
			case StdChara.SORT.PASS_DESC:
			case StdChara.SORT.PASS_ASC:
				{
					param = PARAM.PASS;
				}
				break;
			case StdChara.SORT.TECHNIC_DESC:
			case StdChara.SORT.TECHNIC_ASC:
				{
					param = PARAM.TECHNIC;
				}
				break;
			case StdChara.SORT.STAMINA_DESC:
			case StdChara.SORT.STAMINA_ASC:
				{
					param = PARAM.STAMINA;
				}
				break;
			case StdChara.SORT.RECOVERY_DESC:
			case StdChara.SORT.RECOVERY_ASC:
				{
					param = PARAM.RECOVERY;
				}
				break;
			case StdChara.SORT.COMPANY_DESC:
			case StdChara.SORT.COMPANY_ASC:
				{
					param = PARAM.COMPANY;
				}
				break;
			case StdChara.SORT.STADIUM_DESC:
			case StdChara.SORT.STADIUM_ASC:
				{
					param = PARAM.STADIUM;
				}
				break;
			case StdChara.SORT.CLUBHOUSE_DESC:
			case StdChara.SORT.CLUBHOUSE_ASC:
				{
					param = PARAM.CLUBHOUSE;
				}
				break;
			case StdChara.SORT.FAVOR_DESC:
			case StdChara.SORT.FAVOR_ASC:
				{
					param = PARAM.FAVOR;
				}
				break;
			case StdChara.SORT.LV_DESC:
			case StdChara.SORT.LV_ASC:
				{
					param = PARAM.LV;
				}
				break;
			case StdChara.SORT.CONDITION_DESC:
			case StdChara.SORT.CONDITION_ASC:
				{
					param = PARAM.CONDITION;
				}
				break;
			case StdChara.SORT.NAME_DESC:
			case StdChara.SORT.NAME_ASC:
				{
					param = PARAM.NAME;
				}
				break;
			case StdChara.SORT.FAVORITE_DESC:
			case StdChara.SORT.FAVORITE_ASC:
				{
					param = PARAM.FAVORITE;
				}
				break;
			case StdChara.SORT.COSTUME_DESC:
			case StdChara.SORT.COSTUME_ASC:
				{
					param = PARAM.COSTUME;
				}
				break;
			case StdChara.SORT.AFFILIATION_DESC:
			case StdChara.SORT.AFFILIATION_ASC:
				{
					param = PARAM.AFFILIATION;
				}
				break;
		}

        return param;
    }

    //type を Icon に合体させる
    public static TYPE ConvertObjectType(int a_type)
    {
        // Numeric object type to icon type: 1 gives CHARA_ICON, 2, 4 and 7 give ITEM, 3 gives G, 5
        // gives VC, 10 gives RENTAL_POINT, and anything else NONE. The dictionary SetIcon
        // additionally converts type 4 ids with TrainingMenuId2ItemId.
        TYPE type = TYPE.NONE;

		switch( a_type )
		{
			case 1:
				{
					type = TYPE.CHARA_ICON;
				}
				break;
			case 2:
			case 7:
				{
					type = TYPE.ITEM;
				}
				break;
			case 4:
				{
					type = TYPE.ITEM;
				}
				break;
			case 5:
				{
					type = TYPE.VC;
				}
				break;
			case 3:
				{
					type = TYPE.G;
				}
				break;
			case 10:
				{
					type = TYPE.RENTAL_POINT;
				}
				break;
		}

        return type;
    }

    //カーソル取得
    public static ObjectIcon GetCursorIcon(string a_key)
    {
        // Returns the selected icon for a key only while that cursor's flag is set; unknown keys
        // and cursors turned off give null.
        if (!_cursor.ContainsKey(a_key))
        {
            return null;
        }

        if (!_cursor[a_key].flg)
        {
            return null;
        }

        return _cursor[a_key].select_icon;
    }

    //カーソル状態にする
    public static void SetCursorOn(string a_key, ObjectIcon a_target)
    {
        //カーソル解除
        SetCursorOff(a_key);

        // Entries are created on first use and kept; since SetCursorOff runs first, switching
        // targets always passes through Off before On.
        if (!_cursor.ContainsKey(a_key))
        {
            _cursor[a_key] = new ObjectIconCursor();
        }
        _cursor[a_key].On(a_target);
    }

    //カーソル状態にする
    public static void SetCursorOff(string a_key)
    {
        // Turning off a key that was never set does nothing.
        if (_cursor.ContainsKey(a_key))
        {
            _cursor[a_key].Off();
        }
    }

    //アイコン追加
    private static void AddIcon(ObjectIcon a_icon, bool a_timer = true)
    {
        // An icon is listed at most once, so repeated adds neither duplicate it nor restart the
        // timer.
        if (_icon_list.Contains(a_icon))
        {
            return;
        }

        //リストが0の時はリスト更新タイマー開始
        if (_icon_list.Count == 0
            && a_timer)
        {
			// The shared timer starts only when the list goes from empty to non-empty, with
			// UpdateIcon as its callback. If the first icon comes with a_timer false, none starts,
			// and later adds into the now non-empty list don't start one either.
			TimeCounter.StartTimer("ObjectIcon", 1, UpdateIcon, false);
        }

        _icon_list.Add(a_icon);
    }

    //アイコン削除
    public static void RemoveIcon(ObjectIcon a_icon)
    {
        // Removing an icon that isn't listed is a no-op; OnDestroy calls this so destroyed icons
        // leave the list.
        if (!_icon_list.Contains(a_icon))
        {
            return;
        }

        _icon_list.Remove(a_icon);
    }

    //リスト更新
    public static void UpdateIcon()
    {
        // Refreshes listed character icons that hold character data; other types and icons without
        // data are skipped, and an icon whose ToString returns "null" is logged instead of
        // updated.
        foreach (ObjectIcon icon in _icon_list)
        {
            if (icon._type == TYPE.CHARA || icon._type == TYPE.CHARA_ICON)
            {
                if (icon._chara_data == null)
                {
                    continue;
                }
                if (icon.ToString() == "null")
                {
                    Debug.Log("icon:null");
                }
                else
                {
                    icon.UpdateParam();
                }
            }
        }
    }

    /// <summary>
    /// Writes both enabled and _set_enabled so that Start, which copies _set_enabled into enabled,
    /// keeps the setting. SetParam calls this with true for CONDITION and injured INJURY so Update
    /// keeps those texts current.
    /// </summary>
    public void SetEnabled(bool set_enabled)
    {
        this.enabled = set_enabled;
        _set_enabled = set_enabled;
    }

    public string init_layer
    {
        get { return _init_layer; }
    }
    public string init_sortiong_layer
    {
        get { return _init_sortiong_layer; }
    }
    public int init_base_sorting_order
    {
        get { return _init_base_sorting_order; }
    }

    /// <summary>
    /// These setters only store the value; nothing is redrawn until InitLayer runs, which SetLayer
    /// does itself.
    /// </summary>
    public void SetInitLayer( string a_init_layer )
    {
        _init_layer = a_init_layer;
    }

    public void SetInitSortingLayer( string a_init_sorting_layer )
    {
        _init_sortiong_layer = a_init_sorting_layer;
    }

    public void SetInitBaseSortingOrder( int a_init_base_sorting_order )
    {
        _init_base_sorting_order = a_init_base_sorting_order;
    }

    public void SetLayer( string a_init_layer, string a_init_sorting_layer, int a_init_base_sorting_order )
    {
        _init_layer = a_init_layer;
        _init_sortiong_layer = a_init_sorting_layer;
        _init_base_sorting_order = a_init_base_sorting_order;

        // レイヤー情報変更に伴い強制更新
        InitLayer();
    }

	/// <summary>
	/// レイヤー情報変更に伴い強制更新を行う
	///  -> レイヤー位置、Sortingレイヤー、BaseSortingOrderで変更
	/// </summary>
	public void InitLayer()
	{
		// Set時点でinit情報が壊れていそうならば処理しない
		if (LayerMask.NameToLayer(_init_layer) == -1)
		{
			// An unknown layer name stops InitLayer here, leaving all existing layers and orders
			// untouched.
			return;
		}
		// Only these four sorting layer names pass; any other value makes InitLayer return without
		// changes.
		if (_init_sortiong_layer != "Default" &&
			_init_sortiong_layer != "front" &&
			_init_sortiong_layer != "middle" &&
			_init_sortiong_layer != "background")
		{
			return;
		}
		// 呼んだ時点でまだActiveになっていない場合は再度OnEnableの時に関数を呼んであげる
		if (!gameObject.activeInHierarchy)
		{
			_init_update = true;
		}
		else
		{
			// Clearing the flag here stops a later OnEnable from applying the same orders a second
			// time.
			_init_update = false;

			// 各オブジェクトの情報を整理する
			Common.SetLayer(gameObject, _init_layer);
			// Root layer, sorting layer and base order are set first; the calls below then
			// override specific parts, so they must stay after these.
			SpriteManager.SetSortingLayer(gameObject, _init_sortiong_layer);
			SpriteManager.SetSortingOrder(gameObject, _init_base_sorting_order);

			// 小分け
			SpriteManager.SetSortingOrder(_obj_back, _init_base_sorting_order);
			// Text labels take sorting layer and order together; the back id text sits one above
			// the back plate, at base + 1.
			_text_obj_back_id.SetSortingLayer(_init_sortiong_layer, _init_base_sorting_order + 1);

			// Icon at base + 10 and every frame one below at base + 9; with base 30 the icon draws
			// at 40 and frames at 39.
			SpriteManager.SetSortingOrder(_obj_icon, _init_base_sorting_order + 10);
			foreach (var v in _obj_frame)
			{
				SpriteManager.SetSortingOrder(v, _init_base_sorting_order + 10 - 1);
			}
			foreach (var v in _obj_frame_chara)
			{
				SpriteManager.SetSortingOrder(v, _init_base_sorting_order + 10 - 1);
			}

			// Injury, rarity and condition marks at base + 30 draw above icon and frames.
			SpriteManager.SetSortingOrder(_obj_injury, _init_base_sorting_order + 30);
			SpriteManager.SetSortingOrder(_obj_rarity, _init_base_sorting_order + 30);
			foreach (var v in _obj_condition)
			{
				SpriteManager.SetSortingOrder(v, _init_base_sorting_order + 30);
			}

			SpriteManager.SetSortingOrder(_obj_param, _init_base_sorting_order + 30);
			// Parameter type marks and text at base + 31 sit on the parameter plate at base + 30;
			// null marks are skipped and the favourite array may itself be null.
			foreach (var v in _obj_param_type)
			{
				if (v != null)
				{
					SpriteManager.SetSortingOrder(v, _init_base_sorting_order + 31);
				}
			}
			_text_param.SetSortingLayer(_init_sortiong_layer, _init_base_sorting_order + 31);
			if (_obj_param_favorite != null)
			{
				foreach (var v in _obj_param_favorite)
				{
					if (v != null)
					{
						SpriteManager.SetSortingOrder(v, _init_base_sorting_order + 31);
					}
				}
			}

			// Position badges and the TEAM clone share base + 30.
			foreach (var v in _obj_position_icon)
			{
				SpriteManager.SetSortingOrder(v, _init_base_sorting_order + 30);
			}
			if (_obj_position_extra != null)
			{
				SpriteManager.SetSortingOrder(_obj_position_extra, _init_base_sorting_order + 30);
			}

			SpriteManager.SetSortingOrder(_obj_deck_param, _init_base_sorting_order + 30);
			foreach (var v in _obj_deck_param_type)
			{
				SpriteManager.SetSortingOrder(v, _init_base_sorting_order + 31);
			}
			_text_deck_param.SetSortingLayer(_init_sortiong_layer, _init_base_sorting_order + 31);

			if (_obj_event_point_up != null)
			{
				SpriteManager.SetSortingOrder(_obj_event_point_up, _init_base_sorting_order + 30);
			}
			// Runs last so it overrides the base + 9 given to whole character frames above: inside
			// each, Shadow goes to base + 8, the six back-plate names stay at base + 9, and every
			// other renderer rises to base + 11 above the icon. With base 30 that is 38, 39 and
			// 41.
			foreach (var v in _obj_frame_chara)
			{
				SpriteRenderer[] children = v.transform.GetComponentsInChildren<SpriteRenderer>();
				foreach (var o in children)
				{
					if (o.name == "Shadow")
					{
						o.sortingOrder = _init_base_sorting_order + 10 - 2;
					}
					else if (
					  o.name == "face76_back" ||
					  o.name == "face96_back" ||
					  o.name == "face120_back" ||
					  o.name == "face76_back2" ||
					  o.name == "face96_back2" ||
					  o.name == "face120_back2"
					)
					{
						o.sortingOrder = _init_base_sorting_order + 10 - 1;
					}
					else
					{
						o.sortingOrder = _init_base_sorting_order + 10 + 1;
					}
				}
			}
		}
	}

	/// <summary>
	/// Active時フック
	///  -> Active時でないと設定されない箇所の修正問題に使用される
	/// </summary>
	public void OnEnable()
	{
		// Only acts when an earlier InitLayer call was deferred because the object was inactive.
		if (_init_update)
		{
			InitLayer();
		}
	}

    /// <summary>
    /// The as cast yields null when the icon's renderer is not a SpriteRenderer.
    /// </summary>
    public SpriteRenderer GetIconRenderer()
    {
        return _obj_icon.GetComponent<Renderer>() as SpriteRenderer;
    }

	 /// <summary>
	 /// GameObjectDataから設定
	 /// </summary>
	 public void SetIcon( ObjectManager.ObjectData a_object_data, SIZE a_size, FRAME a_frame = FRAME.NONE )
    {
        // Repackages the object data as a type, id and num dictionary so both ObjectData variants
        // go through the dictionary overload.
        Dictionary<string, object> obj_data = new Dictionary<string, object>();
        obj_data["type"] = a_object_data._type;
        obj_data["id"] = (int)a_object_data._id;
        obj_data["num"] = (int)a_object_data._num;

        SetIcon(obj_data, a_size, a_frame);
    }

    /// <summary>
    /// GameDataから設定
    /// </summary>
    public void SetIcon( GameLib.ObjectData a_object_data, SIZE a_size, FRAME a_frame = FRAME.NONE )
    {
        Dictionary<string, object> obj_data = new Dictionary<string, object>();
        obj_data["type"] = a_object_data._type;
        obj_data["id"] = a_object_data._id;

        // For character types the id is replaced by the string from CharaFormat(id, pose, costume)
        // parsed as an int, which the dictionary overload splits again with CharaFormat(int);
        // int.Parse throws if that string is not numeric.
        var type = ConvertObjectType((int)obj_data["type"] );

		if (type == TYPE.CHARA || type == TYPE.CHARA_ICON)
		{
			obj_data["id"] = int.Parse(StdChara.CharaFormat(a_object_data._id, a_object_data._chara_pose, a_object_data._chara_costume));
		}

		obj_data["num"] = (int)a_object_data._num;

        SetIcon(obj_data, a_size, a_frame);
    }

    /// <summary>
    /// ObjectDataから設定
    /// </summary>
    public void SetIcon( Dictionary<string, object> a_object_data, SIZE a_size, FRAME a_frame = FRAME.NONE )
    {
		// The casts need "type" and "id" boxed as int; any other boxed numeric type throws
		// InvalidCastException.
		int obj_type = (int)a_object_data["type"];
        var type = ConvertObjectType(obj_type);

		if (type == TYPE.CHARA || type == TYPE.CHARA_ICON)
		{
		    // Character ids are split into chara_id, pose and costume, which reach the core as id,
		    // param0 and param1.
		    var dict = StdChara.CharaFormat( (int)a_object_data["id"] );
			SetIcon( type, a_size, dict["chara_id"], dict["pose"], dict["costume"], a_frame );
		}
		else if (obj_type == 4)
		{
			// Type 4 ids go through TrainingMenuId2ItemId, the same conversion SetIconTraining
			// uses, before the item sprite is loaded.
			SetIcon(type, a_size, ItemManager.TrainingMenuId2ItemId((int)a_object_data["id"]), 0, 0, a_frame);
		}
		else
		{
			SetIcon(type, a_size, (int)a_object_data["id"], 0, 0, a_frame);
		}
    }

    /// <summary>
    /// プレイヤー
    /// </summary>
    public void SetIcon( StdChara.CharaDataEx a_chara_data, SIZE a_size, FRAME a_frame = FRAME.NONE, bool a_timer = true )
    {
        // Storing the data is what lets Update and UpdateIcon refresh this icon; the other
        // overloads leave any earlier _chara_data in place.
        _chara_data = a_chara_data;
        // Only has an effect if Start has not yet added this icon to the shared list.
        _timer = a_timer;

        SetIcon( TYPE.CHARA_ICON, a_size, a_chara_data._chara_id, a_chara_data._pose, a_chara_data._costume,
            a_frame );
    }

    /// <summary>
    /// アイテム
    /// </summary>
    public void SetIcon( ItemManager.ItemData a_item_data, SIZE a_size, FRAME a_frame = FRAME.NONE )
    {
        SetIcon( TYPE.ITEM, a_size, a_item_data._item_id, 0, 0, a_frame );
    }

    /// <summary>
    /// スキル
    /// </summary>
    /// <param name="a_skill_data"></param>
    /// <param name="a_size"></param>
    /// <param name="a_frame"></param>
    public void SetIcon( SkillData a_skill_data, SIZE a_size, FRAME a_frame = FRAME.NONE )
    {
        // データ保持されてなければスキル種類から適当にアイコン番号を設定する
        int icon_num = a_skill_data._skill_icon == -1
            ? (int)a_skill_data._skill_category
            : a_skill_data._skill_icon;
        // A skill without its own icon (-1) falls back to its category number as the icon id; the
        // core then loads it from the item icon set.
        SetIcon( TYPE.SKILL, a_size, icon_num, 0, 0,
            a_frame );
    }

    //トレーニングメニュー番号で取得する特殊ケース
    public void SetIconTraining(int a_training_menu_id, SIZE a_size, FRAME a_frame = FRAME.NONE)
    {
        int item_id = ItemManager.TrainingMenuId2ItemId(a_training_menu_id);

        SetIcon(TYPE.ITEM, a_size, item_id, 0, 0, a_frame);
    }

    /// <summary>
    /// その他
    /// </summary>
    public void SetIcon( TYPE a_type, SIZE a_size, int a_id, int a_param0 = 0, int a_param1 = 0, FRAME a_frame = FRAME.NONE )
    {
        // Without an icon object nothing is stored or reset.
        if ( _obj_icon == null )
        {
            return;
        }

        //サイズ設定
        _type = a_type;
        _size = a_size;
        _frame = a_frame;
        _id = a_id;
        _param0 = a_param0;
        _param1 = a_param1;

        // Every overlay is reset before the sprite is chosen, so callers must re-apply injury,
        // rarity, condition, parameter, position and bonus displays after each SetIcon.
        SetInjury( false );

        SetRarity( -1 );

        SetCondition( StdChara.CONDITION.NONE );

        SetBack( false, -1 );

        // This leaves the parameter plate active; character icons get empty text in the normal
        // colour and other types an empty plate.
        SetParam( PARAM.NONE, string.Empty );

        SetExpeditionActive( false );

        SetPosition( -1, -1, -1, false );

        SetDeckParamActive( false );

        SetEventPointUpActive( false );

        SetTeamBtlPointUpActive( false );

		// Characters use a sprite found by id, pose and costume named icon_ plus the formatted
		// pose and costume; items and skills load by id from the item set; G, VC and RENTAL_POINT
		// ignore a_id and load fixed item entries. An id of -1 for character, item or skill, or
		// type NONE, clears the sprite.
		if (a_id != -1 && (a_type == TYPE.CHARA || a_type == TYPE.CHARA_ICON))
		{
			string path = Resource.GetPath(Resource.Type.CharaExtra, Resource.Kind.Icon, a_id, a_param0, a_param1);
			string name = "icon_" + StdChara.CharaFormat(a_param0, a_param1);

			Sprite sprite = SpriteManager.SetSprite(path, name);
			(_obj_icon.GetComponent<Renderer>() as SpriteRenderer).sprite = sprite;
		}
		else if (a_id != -1 && a_type == TYPE.ITEM)
		{
			(_obj_icon.GetComponent<Renderer>() as SpriteRenderer).sprite =
				SpriteManager.SetSprite(Resource.GetPath(Resource.Type.Item, Resource.Kind.Icon, a_id));
		}
		else if (a_type == TYPE.G)
		{
			(_obj_icon.GetComponent<Renderer>() as SpriteRenderer).sprite =
				SpriteManager.SetSprite(Resource.GetPath(Resource.Type.Item, Resource.Kind.Icon, 4));
		}
		else if (a_id != -1 && a_type == TYPE.SKILL)
		{
			(_obj_icon.GetComponent<Renderer>() as SpriteRenderer).sprite =
				SpriteManager.SetSprite(Resource.GetPath(Resource.Type.Item, Resource.Kind.Icon, a_id));
		}
		else if (a_type == TYPE.VC)
		{
			(_obj_icon.GetComponent<Renderer>() as SpriteRenderer).sprite =
				SpriteManager.SetSprite(Resource.GetPath(Resource.Type.Item, Resource.Kind.Icon, 1));
		}
		else if (a_type == TYPE.RENTAL_POINT)
		{
			(_obj_icon.GetComponent<Renderer>() as SpriteRenderer).sprite =
				SpriteManager.SetSprite(Resource.GetPath(Resource.Type.Item, Resource.Kind.Icon, 13));
		}
		else
		{
			(_obj_icon.GetComponent<Renderer>() as SpriteRenderer).sprite = null;
		}

		// SIZE.NONE keeps the current scale because SIZE_RATE has no entry for it; e.g. SIZE_96
		// scales to (0.8, 0.8, 1).
		if ( a_size != SIZE.NONE )
		{
			_obj_icon.transform.localScale = new Vector3( SIZE_RATE[a_size], SIZE_RATE[a_size], 1 );
		}

		// Runs last, after _size and _type are stored, because SetFrame reads both.
		SetFrame( a_frame, a_param0, a_param1 );
	}

	public void SetFrame( FRAME a_frame, int a_param0 = 0, int a_param1 = 0 )
    {
        // Both frame arrays are hidden first, so FRAME.NONE simply clears every frame.
        for ( int i = 0; i < _obj_frame.Length; i++ )
        {
            if ( _obj_frame[i] != null )
            {
                _obj_frame[i].gameObject.SetActive( false );
            }
        }

        for ( int i = 0; i < _obj_frame_chara.Length; i++ )
        {
            if ( _obj_frame_chara[i] != null )
            {
                _obj_frame_chara[i].gameObject.SetActive( false );
            }
        }

        // No frame at SIZE_48 or NONE. Example: SIZE_120 (2) with TOUCH (1) gives 2 * 3 + 1 = 7;
        // an index beyond the array length shows nothing.
        if ( a_frame != FRAME.NONE && _size != SIZE.SIZE_48 && _size != SIZE.NONE )
        {
            int frame_id = (int)_size * 3 + (int)a_frame;
            if (_type == TYPE.CHARA || _type == TYPE.CHARA_ICON)
            {
                if (_obj_frame_chara.Length > frame_id)
                {
                    _obj_frame_chara[frame_id].gameObject.SetActive(true);
                    string[] size_str = { "76", "96", "120" };
                    // Pose and costume both zero show the plain back plate, otherwise back2; e.g.
                    // pose 0, costume 2 at SIZE_96 shows face96_back2. A direct SetFrame call
                    // without params therefore shows the plain plate.
                    bool default_flg = (a_param0 == 0) && (a_param1 == 0);
                    GameObject back = Common.GetFindGameObj(_obj_frame_chara[frame_id].gameObject, "face" + size_str[(int)_size] + "_back");
                    GameObject back2 = Common.GetFindGameObj(_obj_frame_chara[frame_id].gameObject, "face" + size_str[(int)_size] + "_back2");
                    if (back != null)
                    {
                        back.SetActive(default_flg);
                    }
                    if (back2 != null)
                    {
                        back2.SetActive(!default_flg);//衣装違いがついてある場合
                    }
                }
            }
            else
            {
                if (_obj_frame.Length > frame_id)
                {
                    _obj_frame[frame_id].gameObject.SetActive(true);
                }
            }
        }
    }

    public void SetInjury( StdChara.CharaDataEx a_chara_data )
    {
        SetInjury( a_chara_data.GetInjury() != 0 );
    }

    public void SetInjury( bool a_flg )
    {
        _obj_injury.SetActive( a_flg );
    }

    public void SetRarity( StdChara.CharaDataEx a_chara_data )
    {
        SetRarity( a_chara_data._rarity, a_chara_data._rank );
    }

    /// <summary>
    /// -1 hides the rarity badge; any other value shows it with the sprite for that rarity and rank
    /// from icondata. Without a rarity object the call does nothing.
    /// </summary>
    public void SetRarity( int a_rarity, int a_rank = 1 )
    {
        if ( _obj_rarity != null )
        {
            if ( a_rarity != -1 )
            {
                _obj_rarity.SetActive( true );
                (_obj_rarity.GetComponent<Renderer>() as SpriteRenderer).sprite =
                    SpriteManager.SetSprite(
                        Resource.GetRarity(
                            (StdChara.RARITY)a_rarity, a_rank,
                            "icondata"
                        )
                    );
            }
            else
            {
                _obj_rarity.SetActive( false );
            }
        }
    }

    public void HideRarity()
    {
        _obj_rarity.SetActive( false );
    }

    /// <summary>
    /// Only players show condition. An injured player gets the injury mark and _condition is
    /// cleared; otherwise _condition is set so UpdateParam keeps re-deriving the mark from current
    /// data.
    /// </summary>
    public void SetCondition( StdChara.CharaDataEx a_chara_data)
    {
        if ( a_chara_data.CharaType != StdChara.CHARA_TYPE.PLAYER )
        {
            return;
        }

        if ( a_chara_data.GetInjury() != 0 )
        {
            _condition = false;
            SetInjury( a_chara_data );
        }
        else
        {
            _condition = true;
            SetCondition( StdChara.GetCondition( a_chara_data.GetCondition() ) );
        }
    }

    /// <summary>
    /// Shows only the mark whose index equals the condition value; a value matching no index hides
    /// every mark.
    /// </summary>
    public void SetCondition( StdChara.CONDITION a_condition )
    {
        if ( _obj_condition == null )
        {
            return;
        }

        for ( int i = 0; i < _obj_condition.Length; i++ )
        {
            _obj_condition[i].SetActive( i == (int)a_condition );
        }
    }

    public void HideCondition()
    {
        // Clearing the flag stops UpdateParam from turning the mark back on.
        _condition = false;

        for ( int i = 0; i < _obj_condition.Length; i++ )
        {
            _obj_condition[i].SetActive( false );
        }
    }

	//派遣中表示
	public void SetExpeditionActive( bool a_active )
	{
		if( _obj_expedition == null )
		{
			return;
		}

		_obj_expedition.SetActive( a_active );
	}

	//背景
	public bool GetBackActive()
	{
		return _obj_back.activeSelf;
	}

    public void SetBackActive( bool a_active )
    {
        _obj_back.SetActive( a_active );
    }

    /// <summary>
    /// Hides every back-type variant whatever the arguments; the core SetIcon uses it as a reset.
    /// </summary>
    public void SetBack( bool a_captain, int a_none = -1 )
    {
        for ( int i = 0; i < _obj_back_type.Length; i++ )
        {
            _obj_back_type[i].SetActive( false );
        }
    }
    /// <summary>
    /// Clears all variants first, then shows the rental back only at SIZE_76; every other size or
    /// BACK value leaves them all hidden.
    /// </summary>
    public void SetBack( BACK a_back )
    {
        for (int i = 0; i < _obj_back_type.Length; i++)
        {
            _obj_back_type[i].SetActive(false);
        }

        if (_size == SIZE.SIZE_76)
        {
            switch (a_back)
            {
                case BACK.RENTAL:
                    {
                        _obj_back_type[(int)BACK.RENTAL].SetActive(true);
                    }
                    break;
            }
        }
    }

    public void SetParamActive( bool a_active )
    {
        _obj_param.SetActive( a_active );
    }

    /// <summary>
    /// Builds the display string from character data, passes it to the string-and-colour overload,
    /// then writes the name label. CONDITION on an injured character becomes INJURY, and
    /// non-players return early for both, leaving the previous text in place.
    /// </summary>
    public void SetParam( PARAM a_param_type, StdChara.CharaDataEx a_data )
    {
        if ( a_param_type == PARAM.CONDITION && a_data.GetInjury() != 0 )
        {
            a_param_type = PARAM.INJURY;
        }

        if (a_data.CharaType != StdChara.CHARA_TYPE.PLAYER)
        {
            if (a_param_type == PARAM.CONDITION || a_param_type == PARAM.INJURY)
            {
                return;
            }
        }

        string param = string.Empty;
        Color color = Color.clear;

		// Stats become plain integer text, e.g. a shoot value of 85 shows "85".
		if (a_param_type == PARAM.SHOOT)
		{
			param = a_data._shoot.ToString();
		}
		else if (a_param_type == PARAM.DRIBBLE)
		{
			param = a_data._dribble.ToString();
		}
		else if (a_param_type == PARAM.PASS)
		{
			param = a_data._pass.ToString();
		}
		else if (a_param_type == PARAM.TECHNIC)
		{
			param = a_data._technic.ToString();
		}
		else if (a_param_type == PARAM.STAMINA)
		{
			param = a_data._stamina.ToString();
		}
		else if (a_param_type == PARAM.RECOVERY)
		{
			param = a_data._recovery.ToString();
		}
		else if (a_param_type == PARAM.COMPANY)
		{
			param = a_data._company.ToString();
		}
		else if (a_param_type == PARAM.STADIUM)
		{
			param = a_data._stadium.ToString();
		}
		else if (a_param_type == PARAM.CLUBHOUSE)
		{
			param = a_data._clubhouse.ToString();
		}
		else if (a_param_type == PARAM.FAVOR)
		{
			// Favour is read from the current appearance data rather than from the character
			// record.
			param = a_data._now_appearance_data._favor.ToString();
		}
		else if (a_param_type == PARAM.LV)
		{
			param = "Lv." + a_data._lv; //★サーバーAPI対応をせず、暫定的にこれで行く(2016/01/21)
		}
		else if (a_param_type == PARAM.CONDITION)
		{
			//省略値 0:00
			int condition_max_time = int.Parse(Def.GetConstData(Def.MAX_CHARA_CONDITION_TIME));
			// Both limits come from constant data through int.Parse, which throws on a non-numeric
			// value; together with the condition time they feed GetTimeLeft.
			int condition_recovery = int.Parse(Def.GetConstData(Def.REC_CHARA_CONDITION_INTERVAL));
			param = Common.GetTimeLeft(a_data.GetCondition(), condition_max_time, a_data.GetConditionTime(), condition_recovery, "0:00");

			// Enabling the component lets Update refresh this text every 31 frames.
			SetEnabled(true);
		}
		else if (a_param_type == PARAM.INJURY)
		{
			if (a_data.GetInjury() != 0)
			{
				// Injury text uses GetTimeLeft with fixed 0, 1 and 0 around the injury time; a
				// healed character gets empty text and does not enable the component.
				param = Common.GetTimeLeft(0, 1, a_data.GetInjuryTime(), 0, string.Empty);
				SetEnabled(true);
			}
			else
			{
				param = string.Empty;
			}
		}
		else if (a_param_type == PARAM.FAVORITE)
		{
			param = a_data._favorite.ToString();
		}
		else if (a_param_type == PARAM.COSTUME)
		{
			// One appearance entry is not counted, e.g. three entries give "2"; the string
			// overload then shows ×2, or nothing at 0.
			param = (a_data._appearance_data.Count - 1).ToString();
		}
		else if (a_param_type == PARAM.AFFILIATION)
		{
			// Affiliations 1 to 3 give fixed labels in green; any other value lists the decks that
			// contain this character.
			if (a_data._affiliation == 1) //affiliationはサーバー側のcharalistから取ってくる値
			{
				param = "会社";
				color = ColorManager.GetColor("#137b09");
			}
			else if (a_data._affiliation == 2)
			{
				param = "スタジアム";
				color = ColorManager.GetColor("#137b09");
			}
			else if (a_data._affiliation == 3)
			{
				param = "クラブハウス";
				color = ColorManager.GetColor("#137b09");
			}
			else
			{
				// Each deck id becomes a circled number 1 to 20, coloured by slot: the priority
				// deck is checked first, then position values 0 to 3 and -1 each get a colour, and
				// others stay uncoloured. E.g. deck 2 at position 1 adds <color=#BC8900>②</color>.
				// An empty list leaves text empty and colour clear.
				Dictionary<int, int> deck_id_list = GameLib.GameMgr.GetInstance().GetSettingDeckId_PositionList(a_data._man_id);
				if (deck_id_list.Count > 0)
				{
					color = ColorManager.GetColor("#3E031A");
					param = string.Empty;

					foreach (int key in deck_id_list.Keys)
					{
						string col = null;
						if (key == StdChara._priority_deck_id)
						{
							col = "#008000"; //緑
						}
						else if (deck_id_list[key] == 0)
						{
							col = "#E41C5E"; //FW赤
						}
						else if (deck_id_list[key] == 1)
						{
							col = "#BC8900"; //MF黄色
						}
						else if (deck_id_list[key] == 2)
						{
							col = "#00A8FF"; //DF青
						}
						else if (deck_id_list[key] == 3)
						{
							col = "#1A9613"; //GK緑
						}
						else if (deck_id_list[key] == -1)
						{
							col = "#0556A9"; //所属,その他
						}

						if (col != null)
						{
							param += "<color=" + col + ">" + GetStringValue(key) + "</color>";
						}
						else
						{
							param += GetStringValue(key);
						}
					}
				}
			}
		}

		SetParam(a_param_type, param, color);

		// The name label is written after the parameter, only when one exists.
		if (_text_name != null)
		{
			_text_name.SetText(a_data._name);
		}
	}

    public void SetParam( PARAM a_param_type, int a_param )
    {
        SetParam( a_param_type, a_param.ToString() );
    }

    public void SetParam( PARAM a_param_type, string a_param )
    {
        SetParam( a_param_type, a_param.ToString(), Color.clear );
    }

    /// <summary>
    /// Turns the plate on and hides every mark and the text, then re-shows pieces only for
    /// character icons; other icon types end up with an empty plate.
    /// </summary>
    public void SetParam( PARAM a_param_type, string a_param, Color a_color )
    {
        _param_type = a_param_type;

        SetParamActive( true );

        for ( int i = 0; i < _obj_param_type.Length; i++ )
        {
		    if ( _obj_param_type[i] != null )
            {
                _obj_param_type[i].SetActive( false );
            }
        }

        _text_param.gameObject.SetActive( false );

		if (_type == TYPE.CHARA || _type == TYPE.CHARA_ICON)
		{
			// COSTUME shows ×n only for a positive count; a non-numeric string throws from
			// int.Parse.
			if (_param_type == PARAM.COSTUME)
			{
				if (int.Parse(a_param) > 0)
				{
					_text_param.gameObject.SetActive(true);
					_text_param.SetText("×" + a_param.ToString());
				}
			}
			else if (_param_type != PARAM.FAVORITE)
			{
				_text_param.gameObject.SetActive(true);
				_text_param.SetText(a_param.ToString());
			}
			else if (_obj_param_favorite != null)
			{
				// FAVORITE shows the favourite mark at the parsed index instead of text.
				for (int i = 0; i < _obj_param_favorite.Length; ++i)
				{
					_obj_param_favorite[i].SetActive(i == int.Parse(a_param));
				}
			}

			// Color.clear stands for no colour passed, so it falls back to the normal colour;
			// injury and condition colours take precedence either way.
			if (_param_type == PARAM.INJURY)
			{
				_text_param.SetColor(_color_param_injury);
			}
			else if (_param_type == PARAM.CONDITION)
			{
				_text_param.SetColor(_color_param_condition);
			}
			else if (a_color != Color.clear)
			{
				_text_param.SetColor(a_color);
			}
			else
			{
				_text_param.SetColor(_color_param_normal);
			}

			// Shows the type mark whose index matches the parameter; NONE (-1) matches none.
			// COSTUME's mark, like its text, appears only for a positive count.
			for (int i = 0; i < _obj_param_type.Length; i++)
			{
				if (i == (int)_param_type)
				{
					if (_obj_param_type[i] != null)
					{
						if (_param_type == PARAM.COSTUME)
						{
							_obj_param_type[i].SetActive(int.Parse(a_param) > 0);
						}
						else
						{
							_obj_param_type[i].SetActive(true);
						}
					}

					break;
				}
			}
		}
    }

    /// <summary>
    /// Re-reads _chara_data and refreshes only time-dependent parts: the condition mark if
    /// SetCondition(chara) flagged it, the injury mark while it shows, and the text if it is
    /// CONDITION or INJURY. Both callers in this class check _chara_data for null first.
    /// </summary>
    public void UpdateParam()
    {
		if (_condition)
		{
			SetCondition( StdChara.GetCondition( _chara_data.GetCondition() ) );
		}

		// Once the injury ends, SetInjury hides the mark, and later calls stop checking it.
		if( _obj_injury.activeSelf )
		{
			SetInjury(_chara_data);
		}

        if ( _param_type == PARAM.CONDITION )
        {
            SetParam( PARAM.CONDITION, _chara_data );
        }
        else if ( _param_type == PARAM.INJURY )
        {
            SetParam( PARAM.INJURY, _chara_data );
        }
    }

    //所属
    public enum POSITION
    {
        /// <summary>
        /// Values index _obj_position_icon and the rows of _obj_position_no; TEAM comes only from
        /// affiliation 0 with the extra flag set.
        /// </summary>
        NONE = -1,
        FW,
        MF,
        DF,
        GK,
        BENCH,
        COMPANY,
        STADIUM,
        CLUBHOUSE,
        TEAM,//特別枠
    }
    public void SetPosition( StdChara.CharaDataEx a_chara_data)
    {
        SetPosition( a_chara_data._affiliation_position, a_chara_data._affiliation, a_chara_data._affiliation_position_no );
    }

    /// <summary>
    /// Ignores position and number and passes the extra flag, so affiliation 0 shows TEAM instead
    /// of BENCH.
    /// </summary>
    public void SetPositionEx( StdChara.CharaDataEx a_chara_data )
    {
        SetPosition( -1, a_chara_data._affiliation, -1, true );
    }

    public void SetPosition( int a_position, int a_affiliation = -1, int a_position_no = -1, bool a_extra = false )
    {
        if ( _obj_position_icon == null )
        {
            return;
        }

        POSITION pos = POSITION.NONE;

        //ポジションは問答無用
        if ( a_position == 0 )
        {
            pos = POSITION.FW;
        }
        else if ( a_position == 1 )
        {
            pos = POSITION.MF;
        }
        else if ( a_position == 2 )
        {
            pos = POSITION.DF;
        }
        else if ( a_position == 3 )
        {
            pos = POSITION.GK;
        }
        else //ポジションなしなら所属場所で表示
        {
            if( a_affiliation == 0 )
            {
                pos = a_extra ? POSITION.TEAM : POSITION.BENCH;
            }
            else if ( a_affiliation == 1 )
            {
                pos = POSITION.COMPANY;
            }
            else if ( a_affiliation == 2 )
            {
                pos = POSITION.STADIUM;
            }
            else if ( a_affiliation == 3 )
            {
                pos = POSITION.CLUBHOUSE;
            }
        }

        // Shows only the badge at index pos; NONE hides them all. FW, MF and DF show child (no +
        // 1), so numbers 0 to 9 select children 1 to 10; GK shows child 11 only for number 10.
        // E.g. MF with number 4 shows child 5 of badge 1.
        for ( int i = 0; i < _obj_position_icon.Length; i++ )
        {
            _obj_position_icon[i].SetActive( i == (int)pos );

			if (i == (int)pos)
			{
				if (pos == POSITION.FW || pos == POSITION.MF || pos == POSITION.DF)
				{
					for (int j = 0; j < 10; ++j)
					{
						if (_obj_position_no[i, j] == null)
						{
							// Children are looked up by name on first use and cached in
							// _obj_position_no.
							_obj_position_no[i, j] = Common.GetFindGameObj_formPath(_obj_position_icon[i], (j + 1).ToString());
						}
						_obj_position_no[i, j].SetActive(a_position_no == j);
					}
				}
				else if (pos == POSITION.GK)
				{
					if (_obj_position_no[i, 0] == null)
					{
						_obj_position_no[i, 0] = Common.GetFindGameObj_formPath(_obj_position_icon[i], "11");
					}
					_obj_position_no[i, 0].SetActive(a_position_no == 10);
				}
			}
        }

        //追加処理
        if(a_extra && pos == POSITION.TEAM )
        {
            // The TEAM badge is a clone of badge 0 with the same parent and local position but
            // another sprite, made once and reused.
            if ( _obj_position_extra == null )
            {
                _obj_position_extra = Object.Instantiate(_obj_position_icon[0]);
                _obj_position_extra.transform.parent = _obj_position_icon[0].transform.parent;
                _obj_position_extra.transform.localPosition = _obj_position_icon[0].transform.localPosition;
                _obj_position_extra.GetComponent<SpriteRenderer>().sprite = SpriteManager.SetSprite( "Texture/Icon/icondata", "posi_team" );
            }
            _obj_position_extra.SetActive( true );
        }
        else if ( _obj_position_extra != null )
        {
            // Hidden in every other case, including the reset from the core SetIcon.
            _obj_position_extra.SetActive( false );
        }
    }

    //所属会場トランスフォーム設定
    public void SetPositionTransform( StdChara.CharaDataEx a_chara_data, Vector3 a_pos, Vector3 a_scale )
    {
        SetPositionTransform( a_chara_data._affiliation_position, a_pos, a_scale );
    }

    public void SetPositionTransform( int a_position, Vector3 a_pos, Vector3 a_scale )
    {
        // Positions outside the badge array are ignored; otherwise the badge's parent, not the
        // badge, is moved and scaled.
        if ( a_position < 0 || a_position > _obj_position_icon.Length - 1 )
        {
            return;
        }

        _obj_position_icon[a_position].transform.parent.localPosition = a_pos;
        _obj_position_icon[a_position].transform.parent.localScale = a_scale;
    }
    
    //マイデッキパラメータ
    public void SetDeckParamActive( bool a_active )
    {
        if ( _obj_deck_param == null )
        {
            return;
        }

        _obj_deck_param.SetActive( a_active );
    }

    public void SetDeckParam( DECK_PARAM a_param_type, StdChara.CharaDataEx a_data )
    {
        // Only the four stats produce text; RARITY and NONE pass an empty string on, and RARITY
        // then hides the deck plate.
        string param = string.Empty;

		if (a_param_type == DECK_PARAM.SHOOT)
		{
			param = a_data._shoot.ToString();
		}
		else if (a_param_type == DECK_PARAM.DRIBBLE)
		{
			param = a_data._dribble.ToString();
		}
		else if (a_param_type == DECK_PARAM.PASS)
		{
			param = a_data._pass.ToString();
		}
		else if (a_param_type == DECK_PARAM.TECHNIC)
		{
			param = a_data._technic.ToString();
		}

        SetDeckParam( a_param_type, param );
    }

    public void SetDeckParam( DECK_PARAM a_param_type, int a_param )
    {
        SetDeckParam( a_param_type, a_param.ToString() );
    }

    public void SetDeckParam( DECK_PARAM a_param_type, string a_param )
    {
        if ( _obj_deck_param_type == null )
        {
            return;
        }

        // RARITY hides the plate and leaves _deck_param_type unchanged.
        if ( a_param_type == DECK_PARAM.RARITY )
        {
            SetDeckParamActive( false );
            return;
        }
        _deck_param_type = a_param_type;

        SetDeckParamActive( true );

        for ( int i = 0; i < _obj_deck_param_type.Length; i++ )
        {
            if ( _obj_deck_param_type[i] != null )
            {
                _obj_deck_param_type[i].SetActive( false );
            }
        }

        _text_deck_param.gameObject.SetActive( false );

		// Text shows only for character icons whose type value is a valid index into the
		// type-object array; NONE shows nothing, and the type objects stay hidden.
		if (_type == TYPE.CHARA || _type == TYPE.CHARA_ICON)
		{
			for (int i = 0; i < _obj_deck_param_type.Length; i++)
			{
				if (i == (int)_deck_param_type)
				{
					_text_deck_param.gameObject.SetActive(true);
					_text_deck_param.SetText(a_param.ToString());

					break;
				}
			}
		}

    }

    public void SetTeamBtlPointUpActive(bool a_active)
    {
        // The child is looked up by path on each call; if it is absent nothing happens.
        GameObject point_up = Common.GetFindGameObj_formPath(this.gameObject, "teambtl_pointUp");
        if (point_up != null)
        {
            point_up.SetActive(a_active);
        }
    }
    public void SetTeamBtlPointUp(int val)
    {
        // Zero or negative values leave the display as it was; otherwise the number and the
        // three-digit plus child go to a NumericObj obtained through Add_OR_GetComponent.
        if (val <= 0) { return; }
        GameObject point_up = Common.GetFindGameObj_formPath(this.gameObject, "teambtl_pointUp");
        if (point_up != null)
        {
            NumericObj num_obj = Common.Add_OR_GetComponent<NumericObj>(point_up);
            num_obj.SetNum(val, Common.GetFindGameObj_formPath(point_up, "+(3ケタの時のみ使用)"));
            point_up.SetActive(true);
        }
    }

    public void SetEventPointUpActive( bool a_active )
    {
        if ( _obj_event_point_up == null )
        {
            return;
        }
        _obj_event_point_up.SetActive( a_active );
    }
	public void SetEventPointUp_old(StdChara.CharaDataEx a_chara_data_ex, int a_event_id = 0)
    {
        int event_pt = 0;
        List<int> event_id_list = new List<int>();
        // Sums the event-point special bonus over one event (a_event_id ≥ 1, counted only if
        // active) or over all active events (0); a negative id sums over an empty list.
        if (a_event_id >= 1)
        {
            foreach (int event_id in GameLib.EventDataMgr.GetInstance().GetEventActiveIds())
            {
                if(event_id == a_event_id){
                    event_id_list.Add(event_id);
                }
            }
        }
        else if (a_event_id == 0)
        {
            event_id_list = GameLib.EventDataMgr.GetInstance().GetEventActiveIds();
        }

        event_pt = a_chara_data_ex.GetSpecialTotalParam(event_id_list, new List<int>() { int.Parse(Def.GetConstData(Def.CHARA_SPECIAL_TYPE_EVENT_PT)) }, true);

        SetEventPointUp(event_pt);
    }
	
	public void SetEventPointUp_old(int a_chara_id, int a_rarity, int a_event_id = 0)
	{
		int event_pt = 0;
		List<int> event_id_list = new List<int>();
		if (a_event_id >= 1)
		{
			foreach (int event_id in GameLib.EventDataMgr.GetInstance().GetEventActiveIds())
			{
				if (event_id == a_event_id)
				{
					event_id_list.Add(event_id);
				}
			}
		}
		else if (a_event_id == 0)
		{
			event_id_list = GameLib.EventDataMgr.GetInstance().GetEventActiveIds();
		}

		// Same choice of events, but the total comes from master data for the given character and
		// rarity.
		event_pt = GameLib.GameMgr.GetInstance().GetCharaMasterData(a_chara_id).
			GetSpecialTotalParam((StdChara.RARITY)a_rarity, event_id_list, new List<int>() { int.Parse(Def.GetConstData(Def.CHARA_SPECIAL_TYPE_EVENT_PT)) });

		SetEventPointUp(event_pt);
	}

	/// <summary>
	/// イベントボーナス値セット
	/// </summary>
	public void SetEventPointUp(StdChara.CharaDataEx chara_data_ex, int a_event_id = 0, LEAGUE_TYPE league_type = LEAGUE_TYPE.NONE, int league_id = -1, int division_id = -1)
	{
		// Id 0 means the first active event; with none active it stays 0 and is passed on as is.
		if (a_event_id == 0)
		{
			List<int> event_ids = GameLib.EventDataMgr.GetInstance().GetEventActiveIds();
			if (event_ids.Count > 0)
			{
				a_event_id = event_ids[0];
			}
		}
		int dui = GetCalcCharaSpVal(chara_data_ex, a_event_id, league_type, league_id, division_id);

		SetEventPointUp(dui);
	}

	/// <summary>
	/// Event-point special bonus for one event plus a rarity bonus from league data if any exists
	/// for this character, pose and costume; a null character or unknown event gives 0. E.g. 20
	/// plus a rarity bonus of 5 gives 25.
	/// </summary>
	public int GetCalcCharaSpVal(StdChara.CharaDataEx chara_data_ex, int event_id, LEAGUE_TYPE league_type = LEAGUE_TYPE.NONE, int league_id = -1, int division_id = -1)
	{
		if (chara_data_ex == null)
		{
			return 0;
		}

		GameMgr mgr = GameLib.GameMgr.GetInstance();
		EventDataMgr event_mgr = GameLib.EventDataMgr.GetInstance();

		EventDataMgr.OneEventData event_data = event_mgr.GetEventData(event_id);
		if (event_data == null)
		{
			return 0;
		}

		int dui = 0;

		dui = chara_data_ex.GetSpecialTotalParam(new List<int>() { event_id }, new List<int>() { int.Parse(Def.GetConstData(Def.CHARA_SPECIAL_TYPE_EVENT_PT)) }, true);

		// レアリティ別ボーナス計算
		var m = mgr.GetEventLeagueCharaSpDataM(event_id, league_type, league_id, division_id, chara_data_ex._chara_id, chara_data_ex._pose, chara_data_ex._costume);
		if (m != null)
		{
			dui += m.GetBonusVal(chara_data_ex._rarity);
		}

		return dui;
	}

	public void SetEventPointUp(int a_event_point_up)
	{
		// Non-positive values leave the display unchanged, so a zero result does not hide a bonus
		// shown earlier; the core SetIcon is what hides it.
		if (a_event_point_up <= 0)
		{
			return;
		}
		if (_obj_event_point_up != null)
		{
			NumericObj num_obj = Common.Add_OR_GetComponent<NumericObj>(_obj_event_point_up);
			num_obj.SetNum(a_event_point_up, Common.GetFindGameObj_formPath(_obj_event_point_up, "+(3ケタの時のみ使用)"));
			SetEventPointUpActive(true);
		}
	}

	public void SetEventPointUpTransform( Vector3 a_pos, Vector3 a_scale )
    {
        if ( _obj_event_point_up != null )
        {
            _obj_event_point_up.transform.localPosition = a_pos;
            _obj_event_point_up.transform.localScale = a_scale;
        }
    }

    //行動更新
    void Update()
    {
        // Every 31st frame (the counter passes 30, then resets) a character icon with data
        // refreshes its time-dependent parts; Unity calls this only while the component is
        // enabled.
        update_timer++;
        if (update_timer > 30)
        {
            update_timer = 0;
            if (_type == TYPE.CHARA || _type == TYPE.CHARA_ICON)
            {
                //アクティブアイコンでなければ更新しない
                if (_chara_data == null)
                {
                    return;
                }
                if (this.ToString() == "null")
                {
                    Debug.Log("icon:null");
                    return;
                }
                UpdateParam();
            }
        }
    }

    public void Start()
    {
        // Copies _set_enabled into enabled, then joins the shared refresh list, passing _timer so
        // an icon set with a_timer false does not start the shared timer.
        this.enabled = _set_enabled;

        //リストがない時は追加する
        if (!_is_update_list_add_flag)
        {
            AddIcon(this, _timer);

            _is_update_list_add_flag = true;
        }
    }

    void OnDestroy()
    {
        // Leaves the shared list so UpdateIcon no longer reaches this icon.
        RemoveIcon(this);
    }

    string GetStringValue(int a_value)
    {
        string value = string.Empty;

        // Maps 1 to 20 to circled digits ① to ⑳; any other value gives empty, so deck ids outside
        // that range add only their colour tags.
        switch (a_value)
        {
            case 1:
                {
                    value = "①";
                }
                break;
            case 2:
                {
                    value = "②";
                }
                break;
            case 3:
                {
                    value = "③";
                }
                break;
            case 4:
                {
                    value = "④";
                }
                break;
            case 5:
                {
                    value = "⑤";
                }
                break;
            case 6:
                {
                    value = "⑥";
                }
                break;
            case 7:
                {
                    value = "⑦";
                }
                break;
            case 8:
                {
                    value = "⑧";
                }
                break;
            case 9:
                {
                    value = "⑨";
                }
                break;
            case 10:
                {
                    value = "⑩";
                }
                break;
            case 11:
                {
                    value = "⑪";
                }
                break;
            case 12:
                {
                    value = "⑫";
                }
                break;
            case 13:
                {
                    value = "⑬";
                }
                break;
            case 14:
                {
                    value = "⑭";
                }
                break;
            case 15:
                {
                    value = "⑮";
                }
                break;
            case 16:
                {
                    value = "⑯";
                }
                break;
            case 17:
                {
                    value = "⑰";
                }
                break;
            case 18:
                {
                    value = "⑱";
                }
                break;
            case 19:
                {
                    value = "⑲";
                }
                break;
            case 20:
                {
                    value = "⑳";
                }
                break;

            default:
                {
                    value = string.Empty;
                }
                break;
        }

        return value;
    }
}
