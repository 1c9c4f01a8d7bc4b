/*
 * Fills a preset-screen parameter panel from a character's data. SetParam reads each requested
 * parameter kind into per-kind dictionaries, derives capped and position-adjusted values, and
 * writes them into parallel label arrays, where label index i always shows the kind at position i
 * of the target list. SetParam also calls SetFavorGauge, SetStaminaGauge and GetParamProper; the
 * last supplies the position bonus used for the total column. SetPlusParam and SetColor later
 * overwrite or recolor one column chosen by PARAM_TYPE, and SetParam_Unknown replaces totals,
 * favor and stamina with dashes. Serialized arrays may be shorter than the parameter list, and
 * most writes are guarded by IsInRange.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 	プリセット画面用のパラメータ
/// </summary>
public class PresetParam : MonoBehaviour {

	/// <summary>
	/// 	パラメータ識別
	/// </summary>
	public enum PARAM_TYPE
	{
		/// <summary>
		/// 	トータル
		/// </summary>
		TOTAL,

		/// <summary>
		/// 	好感度
		/// </summary>
		FAVOR,

		/// <summary>
		/// 	スタミナ
		/// </summary>
		STAMINA,

		/// <summary>
		/// 	基礎
		/// </summary>
		BASE,

		/// <summary>
		/// 	スキル補正
		/// </summary>
		SKILL,

		/// <summary>
		/// 	衣装補正
		/// </summary>
		APPEARANCE,

		/// <summary>
		/// 	経営
		/// </summary>
		MANAGE,

		/// <summary>
		/// 	特訓
		/// </summary>
		TRAINING,
	}

	/// <summary>
	/// 	ポジションパネル
	/// </summary>
	[Header( "■ポジションパネル" )]
	[SerializeField]
	private PositionPanel _position_panel = null;

	/// <summary>
	/// 	トータルパラメータ
	/// </summary>
	[Header( "■トータルパラメータ" )]
	[SerializeField]
	private TextUnit[] _text_param_total = null;

	/// <summary>
	/// 	トータルパラメータが最大
	/// </summary>
	[SerializeField]
	private GameObject[] _obj_max_total = null;

	/// <summary>
	/// 	トータルパラメータ(ポジション適性反映)
	/// </summary>
	[Header( "■トータルパラメータ(ポジション適正)" )]
	[SerializeField]
	private TextUnit[] _text_param_pos_maching = null;

	/// <summary>
	/// 	基本の好感度
	/// </summary>
	[Header( "■好感度" )]
	[SerializeField]
	private GameObject _obj_favor_base = null;

	/// <summary>
	/// 	エクストラ好感度
	/// </summary>
	[SerializeField]
	private GameObject _obj_favor_extra = null;

	/// <summary>
	/// 	好感度
	/// </summary>
	[SerializeField]
	private TextUnit _text_favor = null;

	/// <summary>
	/// 	好感度ゲージ
	/// </summary>
	[SerializeField]
	private SpriteUtil.BarSpriteRenderer _bar_favor = null;

	/// <summary>
	/// 	スタミナ
	/// </summary>
	[Header( "■スタミナ" )]
	[SerializeField]
	private TextUnit _text_stamina = null;

	/// <summary>
	/// 	スタミナゲージ
	/// </summary>
	[SerializeField]
	private SpriteUtil.BarSpriteRenderer _bar_stamina = null;

	/// <summary>
	/// 	詳細パラメータ
	/// </summary>
	[Header( "■詳細パラメータ" )]
	[SerializeField]
	private GameObject _obj_detail = null;

	/// <summary>
	/// 	詳細アイコン
	/// </summary>
	[SerializeField]
	private GameObject[] _obj_icon_detail = null;

	/// <summary>
	/// 	基礎パラメータ
	/// </summary>
	[Header( "■基礎パラメータ" )]
	[SerializeField]
	private TextUnit[] _text_param_base = null;

	/// <summary>
	/// 	特訓パラメータ
	/// </summary>
	[Header( "■特訓パラメータ" )]
	[SerializeField]
	private TextUnit[] _text_param_training = null;

	/// <summary>
	/// 	上限パラメータ
	/// </summary>
	[Header( "■上限パラメータ" )]
	[SerializeField]
	private TextUnit[] _text_param_max = null;

	/// <summary>
	/// 	基本パラメータ(基礎+特訓)
	/// </summary>
	[Header( "■基本パラメータ(基礎+特訓)" )]
	[SerializeField]
	private TextUnit[] _text_param_basic = null;

	/// <summary>
	/// 	スキル補正パラメータ
	/// </summary>
	[Header( "■スキル補正パラメータ" )]
	[SerializeField]
	private TextUnit[] _text_param_skill = null;

	/// <summary>
	/// 	衣装補正パラメータ
	/// </summary>
	[Header( "■衣装補正パラメータ" )]
	[SerializeField]
	private TextUnit[] _text_param_appearance = null;

	/// <summary>
	/// 	経営パラメータ
	/// </summary>
	[Header( "■経営パラメータ" )]
	[SerializeField]
	private TextUnit[] _text_param_manage = null;

	/// <summary>
	/// 	パラメータセット
	/// </summary>
	/// <param name="a_chara_data">キャラデータ</param>
	/// <param name="a_detail">詳細パラメータを表示するか</param>
	/// <param name="a_favor">好感度を表示するか</param>
	/// <param name="a_deck_num">セットするデッキ番号</param>
	/// <param name="a_param_list">表示するパラメータリスト</param>
	public void SetParam( StdChara.CharaDataEx a_chara_data, bool a_detail = true, bool a_favor = false, int a_deck_num =  -1, int[] a_param_list = null )
	{
		// Only toggles the detail block when it is assigned; the per-column writes below still run
		// on their own a_detail checks.
		if(  !this._obj_detail.IsNull() == true )
		{
			this._obj_detail.SetActive( a_detail );
		}

		// The position panel is optional here and gets the bool overload, while SetProper below
		// passes an explicit position instead.
		if ( this._position_panel.IsNull() == false)
		{
			this._position_panel.SetProper(a_chara_data, true);
		}
		//--------------------------------

		int[] target_param = (a_param_list == null) ? new int[]{ (int)ManageParam.KIND.SPEED, (int)ManageParam.KIND.STAMINA, (int)ManageParam.KIND.POWER, (int)ManageParam.KIND.GUTS } : a_param_list;

		// パラメータ辞書
		Dictionary< int, int > now_param_list		= new Dictionary< int, int >();
		// When a_param_list is null, four default kinds are used in the order speed, stamina,
		// power, guts, and that order fixes which label index shows which kind. All dictionaries
		// are keyed by kind value, not by label index, so a duplicate kind in the list only
		// overwrites the same entries.
		Dictionary< int, int > now_base_param_list	= new Dictionary< int, int >();
		Dictionary< int, int > now_skill_param_list	= new Dictionary< int, int >();
		Dictionary<int, int> now_training_param_list = new Dictionary<int, int>();
		Dictionary<int, int> now_board_param_list = new Dictionary<int, int>();
		Dictionary< int, int > now_appearance_param_list	= new Dictionary< int, int >();
		Dictionary<int, int> param_max_list = new Dictionary<int, int>();
		Dictionary<int, bool> param_max_flag_list = new Dictionary<int, bool>();
		Dictionary<int, int> now_basic_param_list = new Dictionary<int, int>();

		foreach ( int i in target_param )
		{
			now_param_list[ i ]				= a_chara_data._param[ i ];
			now_base_param_list[ i ]		= a_chara_data._base_param[ i ];
			now_skill_param_list[ i ]		= a_chara_data._skill_param[ i ];
			// Training and board bonuses come from getters rather than arrays, and only WIST uses
			// the board value below.
			now_training_param_list[i] = a_chara_data.GetTrainingParam( i );
			now_board_param_list[i] = a_chara_data.GetBoardParam(i);
			now_appearance_param_list[ i ]	= a_chara_data._appearance_param[ i ];
			param_max_list[i] = a_chara_data.GetParamMax(i);
			// This limit flag drives both the max marker in the total column and the detail icon.
			param_max_flag_list[i] = a_chara_data.IsBaseParamLimit(i);

			// WIST is the one kind whose basic value includes the board bonus and is not capped;
			// its max is replaced by the sum itself, e.g. base 200 + training 30 + board 20 gives
			// basic 250 and max 250.
			if( i == (int)ManageParam.KIND.WIST)
			{
				now_basic_param_list[i] = now_base_param_list[i] + now_training_param_list[i] + now_board_param_list[i];
				param_max_list[i] = now_basic_param_list[i];
			}
			else
			{
				// Other kinds ignore the board bonus and clamp base plus training to the
				// character's max, e.g. max 500, base 450, training 80 gives 500.
				now_basic_param_list[i] = Mathf.Min(param_max_list[i], now_base_param_list[i] + now_training_param_list[i]);
			}
		}

		// 経営パラメータ辞書
		Dictionary< int, int > now_manage_param_list = new Dictionary< int, int >();
		// Manage labels use fixed slots 0, 1 and 2 for company, stadium and clubhouse, independent
		// of target_param.
		now_manage_param_list[ 0 ] = a_chara_data._company;
		now_manage_param_list[ 1 ] = a_chara_data._stadium;
		now_manage_param_list[ 2 ] = a_chara_data._clubhouse;

		// 好感度
		if( a_favor == true )
		{
			// Favor prefers the appearance entry keyed "0000". A null entry there shows an empty
			// 0/1 gauge, and only a missing key falls back to the currently worn appearance.
			if ( a_chara_data._appearance_data.ContainsKey( "0000" ) == true )
			{
				var base_app_data = a_chara_data._appearance_data[ "0000" ];
				if ( base_app_data != null )
				{
					// Default arguments apply: vertical bar, no "now/max" text, and the value
					// clamped to the max.
					SetFavorGauge( base_app_data._favor, base_app_data._max_favor, false );
				}
				else
				{
					SetFavorGauge( 0, 1, false );
				}
			}
			else
			{
				SetFavorGauge( a_chara_data._now_appearance_data._favor, a_chara_data._now_appearance_data._max_favor, false );
			}
		}

		// スタミナ
		SetStaminaGauge( a_chara_data._stamina, a_chara_data._stamina );


		// Label arrays shorter than target_param leave the later kinds unshown in that column.
		for( int i = 0; i < target_param.Length; ++i)
		{
			// トータルパラメータ
			if ( this._text_param_total.IsInRange( i ) == true )
			{
				// With a position-adjusted label available, both labels are blanked first, then
				// exactly one is activated and filled: the raw total when the bonus adds nothing,
				// otherwise the adjusted value.
				if (this._text_param_pos_maching.IsInRange(i) == true)
				{
					this._text_param_total[i].SetText(string.Empty, SpriteFont.ALIGN_OFFSET.L_CENTER);
					this._text_param_pos_maching[i].SetText(string.Empty, SpriteFont.ALIGN_OFFSET.L_CENTER);

					// Example: raw 300 with a proper level of 1 under the matching position key
					// gives 315, which is greater than 300, so the adjusted label shows 315.
					int prop_param = GetParamProper(a_chara_data, now_param_list[target_param[i]], a_deck_num);
					if (prop_param <= now_param_list[target_param[i]])
					{
						this._text_param_total[i].gameObject.SetActive(true);
						this._text_param_total[i].SetText(now_param_list[target_param[i]].ToString(), SpriteFont.ALIGN_OFFSET.L_CENTER);
					}
					else
					{
						this._text_param_pos_maching[i].gameObject.SetActive(true);
						this._text_param_pos_maching[i].SetText(prop_param.ToString(), SpriteFont.ALIGN_OFFSET.L_CENTER);
					}
				}
				else
				{
					// Without a paired adjusted label, the raw total is written directly, with no
					// position bonus and no change to activation.
					this._text_param_total[i].SetText(now_param_list[target_param[i]].ToString(), SpriteFont.ALIGN_OFFSET.L_CENTER);
				}

			}
			if( this._obj_max_total.IsInRange( i ) == true )
			{
				// The max marker is shown exactly when the base parameter has hit its limit.
				this._obj_max_total[ i ].SetActive( param_max_flag_list[ target_param[ i ] ] );
			}

			// 詳細パラメータ
			if( a_detail == true )
			{
				// 基礎パラメータ
				if ( this._text_param_base.IsInRange( i ) == true )
				{
					this._text_param_base[ i ].SetText( now_base_param_list[ target_param[ i ] ].ToString(), SpriteFont.ALIGN_OFFSET.L_CENTER );
				}
				if( this._obj_icon_detail.IsInRange( i ) == true )
				{
					this._obj_icon_detail[ i ].SetActive( param_max_flag_list[ target_param[ i ] ] );
				}
				// 基本パラメータ
				if ( this._text_param_basic.IsInRange( i ) == true )
				{
					// Basic is base plus training capped at max, or the uncapped sum including
					// board for WIST, as computed in the first loop.
					this._text_param_basic[ i ].SetText( now_basic_param_list[ target_param[ i ] ].ToString(), SpriteFont.ALIGN_OFFSET.L_CENTER );
				}
				// 最大パラメータ
				if ( this._text_param_max.IsInRange( i ) == true )
				{
					// Shows the max after the WIST override, so for WIST it equals the basic
					// value.
					this._text_param_max[ i ].SetText( string.Empty + param_max_list[target_param[i]], SpriteFont.ALIGN_OFFSET.L_CENTER );
				}
				// 特訓パラメータ
				if (this._text_param_training.IsInRange(i) == true)
				{
					// For WIST, a positive board bonus takes this column instead of training, so
					// the training value is not shown whenever the board bonus is above zero.
					if (target_param[i] == (int)ManageParam.KIND.WIST && now_board_param_list[target_param[i]] > 0)
					{
						this._text_param_training[i].gameObject.SetActive(true);
						this._text_param_training[i].SetText("+"+now_board_param_list[target_param[i]], SpriteFont.ALIGN_OFFSET.L_CENTER);
					}
					else if ( now_training_param_list[ target_param[ i ] ] > 0 )
					{
						this._text_param_training[ i ].gameObject.SetActive( true );
						this._text_param_training[ i ].SetText( "+" + now_training_param_list[ target_param[ i ] ], SpriteFont.ALIGN_OFFSET.L_CENTER );
					}
					else
					{
						// Zero and negative bonuses both show a dash, and every branch activates
						// the label.
						this._text_param_training[ i ].gameObject.SetActive( true );
						this._text_param_training[ i ].SetText( "-", SpriteFont.ALIGN_OFFSET.L_CENTER );
					}

				}

				// スキル補正
				if ( this._text_param_skill.IsInRange( i ) == true )
				{
					// The skill and outfit columns below follow the same rule: "+n" when positive,
					// a dash otherwise.
					if ( now_skill_param_list[ target_param[ i ] ] > 0 )
					{
						this._text_param_skill[ i ].gameObject.SetActive( true );
						this._text_param_skill[ i ].SetText( "+" + now_skill_param_list[ target_param[ i ] ], SpriteFont.ALIGN_OFFSET.L_CENTER );
					}
					else
					{
						this._text_param_skill[ i ].gameObject.SetActive( true );
						this._text_param_skill[ i ].SetText( "-", SpriteFont.ALIGN_OFFSET.L_CENTER );
					}
				}
				// 衣装補正
				if ( this._text_param_appearance.IsInRange( i ) == true )
				{
					if ( now_appearance_param_list[ target_param[ i ] ] > 0 )
					{
						this._text_param_appearance[ i ].gameObject.SetActive( true );
						this._text_param_appearance[ i ].SetText( "+" + now_appearance_param_list[ target_param[ i ] ], SpriteFont.ALIGN_OFFSET.L_CENTER );
					}
					else
					{
						this._text_param_appearance[ i ].gameObject.SetActive( true );
						this._text_param_appearance[ i ].SetText( "-", SpriteFont.ALIGN_OFFSET.L_CENTER );
					}
				}
			}

		}


		// 経営パラメータ
		if ( a_detail == true && this._text_param_manage.IsNull() == false )
		{
			// Each of the three slots is written only if the array reaches that index.
			if ( this._text_param_manage.IsInRange( 0 ) )
			{
				this._text_param_manage[ 0 ].SetText( now_manage_param_list[ 0 ].ToString(), SpriteFont.ALIGN_OFFSET.L_CENTER );
			}
			if ( this._text_param_manage.IsInRange( 1 ) )
			{
				this._text_param_manage[ 1 ].SetText( now_manage_param_list[ 1 ].ToString(), SpriteFont.ALIGN_OFFSET.L_CENTER );
			}
			if ( this._text_param_manage.IsInRange( 2 ) )
			{
				this._text_param_manage[ 2 ].SetText( now_manage_param_list[ 2 ].ToString(), SpriteFont.ALIGN_OFFSET.L_CENTER );
			}
		}
	}

	// 不明な能力
	public void SetParam_Unknown()
	{
		// The other setters check for null first, but this one does not, so _text_param_total,
		// _text_favor and _text_stamina must all be assigned. Gauges, detail columns and manage
		// labels keep their previous contents.
		for( int i = 0; i < this._text_param_total.Length; ++i)
		{
			this._text_param_total[i].SetText( "-", SpriteFont.ALIGN_OFFSET.L_CENTER );
		}
		this._text_favor.SetText( "-", SpriteFont.ALIGN_OFFSET.L_CENTER );
		this._text_stamina.SetText("-", SpriteFont.ALIGN_OFFSET.L_CENTER);
	}

	/// <summary>
	/// 	適正セット
	/// </summary>
	public void SetProper( StdChara.CharaDataEx a_chara_data, int a_position =  -1 )
	{
		// Forwards to the position panel with an explicit position; with no null check, the panel
		// must be assigned.
		this._position_panel.SetProper( a_chara_data, a_position );
	}

	/// <summary>
	/// 	好感度のゲージをセット
	/// </summary>
	/// <param name="a_now">現在好感度</param>
	/// <param name="a_max">最大好感度</param>
	/// <param name="a_extra">エクストラか</param>
	public void SetFavorGauge( int a_now, int a_max, bool a_extra = false, SpriteUtil.BarSpriteRenderer.DIR a_bar_dir = SpriteUtil.BarSpriteRenderer.DIR.VERTICAL, bool a_max_view = false, bool a_round = true )
	{
		// With a_round, a value above the max is clamped before both the label and the bar use it,
		// e.g. 120 with max 100 shows 100, or "100/100" with a_max_view. Without it the label can
		// read "120/100".
		if (a_round == true)
		{
			a_now = Mathf.Min(a_now, a_max);
		}

		if ( this._text_favor.IsNull() == false )
		{
			//最大好感度表示(エクストラカード用)
			if (a_max_view == true)
			{
				this._text_favor.SetText(a_now.ToString() + "/" + a_max.ToString(), SpriteFont.ALIGN_OFFSET.L_CENTER);
			}
			else
			{
				this._text_favor.SetText(a_now.ToString(), SpriteFont.ALIGN_OFFSET.L_CENTER);
			}
		}
		if( this._bar_favor.IsNull() == false )
		{
			// Val, MaxVal and Dir are all set before UpdateSprite so the bar redraws with the new
			// ratio and direction.
			this._bar_favor.Val = a_now;
			this._bar_favor.MaxVal = a_max;
			this._bar_favor.Dir = a_bar_dir;
			this._bar_favor.UpdateSprite();
		}
	}

	/// <summary>
	/// 	スタミナゲージ
	/// </summary>
	/// <param name="a_now">現在スタミナ</param>
	/// <param name="a_max">最大スタミナ</param>
	public void SetStaminaGauge( int a_now, int a_max )
	{
		// SetParam passes stamina as both a_now and a_max, so from there the bar is drawn as a
		// full gauge.
		if( this._text_stamina.IsNull() == false )
		{
			this._text_stamina.SetText( a_now.ToString(), SpriteFont.ALIGN_OFFSET.L_CENTER );
		}
		if( this._bar_stamina.IsNull() == false )
		{
			this._bar_stamina.Val = a_now;
			this._bar_stamina.MaxVal = a_max;
			// Direction is fixed horizontal here, unlike the favor bar, whose direction is a
			// parameter.
			this._bar_stamina.Dir = SpriteUtil.BarSpriteRenderer.DIR.HORIZONTAL;
			this._bar_stamina.UpdateSprite();
		}
	}

	/// <summary>
	/// 	プラスパラメータセット
	/// </summary>
	/// <param name="a_param">セットするパラメータ</param>
	/// <param name="a_parent">親オブジェクト見るか</param>
	/// <param name="a_param_type">表示するパラメータ種別</param>
	public void SetPlusParam( int[] a_param, bool a_parent = false, PARAM_TYPE a_param_type = PARAM_TYPE.TOTAL )
	{
		// Each value is formatted as "+n" when positive, its own signed text when negative, or "-"
		// when zero, e.g. {5, -3, 0} gives "+5", "-3", "-". Only the label array matching
		// a_param_type is then written, so FAVOR, STAMINA and MANAGE change nothing.
		for ( int i = 0; i < a_param.Length; i++ )
		{
			string param = string.Empty;
			if ( a_param[ i ] > 0 )
			{
				param = "+" + a_param[ i ];
			}
			else if ( a_param[ i ] < 0 )
			{
				param = a_param[ i ].ToString();
			}
			else
			{
				param = "-";
			}

			if ( this._text_param_total.IsNull() == false && a_param_type == PARAM_TYPE.TOTAL )
			{
				if ( this._text_param_total.IsInRange( i ) )
				{
					// Every branch above yields a non-empty string, so the label, and with
					// a_parent its parent object, is activated here. Values beyond the array's
					// length are skipped.
					this._text_param_total[ i ].gameObject.SetActive( param != string.Empty );
					if ( a_parent == true )
					{
						this._text_param_total[ i ].transform.parent.gameObject.SetActive( param != string.Empty );
					}

					if ( param != string.Empty )
					{
						this._text_param_total[ i ].SetText( param, SpriteFont.ALIGN_OFFSET.L_CENTER );
					}
				}
			}

			if ( this._text_param_base.IsNull() == false && a_param_type == PARAM_TYPE.BASE )
			{
				if ( this._text_param_base.IsInRange( i ) )
				{
					this._text_param_base[ i ].gameObject.SetActive( param != string.Empty );
					if ( a_parent == true )
					{
						this._text_param_base[ i ].transform.parent.gameObject.SetActive( param != string.Empty );
					}

					if ( param != string.Empty )
					{
						this._text_param_base[ i ].SetText( param, SpriteFont.ALIGN_OFFSET.L_CENTER );
					}
				}
			}

			if ( this._text_param_training.IsNull() == false && a_param_type == PARAM_TYPE.TRAINING )
			{
				if ( this._text_param_training.IsInRange( i ) )
				{
					this._text_param_training[ i ].gameObject.SetActive( param != string.Empty );
					if ( a_parent == true )
					{
						this._text_param_training[ i ].transform.parent.gameObject.SetActive( param != string.Empty );
					}

					if ( param != string.Empty )
					{
						this._text_param_training[ i ].SetText( param, SpriteFont.ALIGN_OFFSET.L_CENTER );
					}
				}
			}

			if ( this._text_param_skill.IsNull() == false && a_param_type == PARAM_TYPE.SKILL )
			{
				if ( this._text_param_skill.IsInRange( i ) )
				{
					this._text_param_skill[ i ].gameObject.SetActive( param != string.Empty );
					if ( a_parent == true )
					{
						this._text_param_skill[ i ].transform.parent.gameObject.SetActive( param != string.Empty );
					}

					if ( param != string.Empty )
					{
						this._text_param_skill[ i ].SetText( param, SpriteFont.ALIGN_OFFSET.L_CENTER );
					}
				}
			}

			if ( this._text_param_appearance.IsNull() == false && a_param_type == PARAM_TYPE.APPEARANCE )
			{
				if ( this._text_param_appearance.IsInRange( i ) )
				{
					this._text_param_appearance[ i ].gameObject.SetActive( param != string.Empty );
					if ( a_parent == true )
					{
						this._text_param_appearance[ i ].transform.parent.gameObject.SetActive( param != string.Empty );
					}

					if ( param != string.Empty )
					{
						this._text_param_appearance[ i ].SetText( param, SpriteFont.ALIGN_OFFSET.L_CENTER );
					}
				}
			}
		}
	}

	/// <summary>
	/// 	色の変更
	/// </summary>
	/// <param name="a_param_type"></param>
	/// <param name="a_param"></param>
	/// <param name="a_color"></param>
	public void SetColor( PARAM_TYPE a_param_type, int a_param, string a_color = "#FFFA00" )
	{
		// Only label indices 0 to 3 are recolored; any other a_param, and the FAVOR, STAMINA and
		// MANAGE types, leave everything unchanged. The color string is resolved through
		// ColorManager.GetColor on each call.
		if ( a_param_type == PARAM_TYPE.TOTAL && this._text_param_total.IsNull() == false )
		{
			if ( a_param == 0 && this._text_param_total.IsInRange( 0 ) )
			{
				this._text_param_total[ 0 ].SetColor( ColorManager.GetColor( a_color ) );
			}

			if ( a_param == 1 && this._text_param_total.IsInRange( 1 ) )
			{
				this._text_param_total[ 1 ].SetColor( ColorManager.GetColor( a_color ) );
			}

			if ( a_param == 2 && this._text_param_total.IsInRange( 2 ) )
			{
				this._text_param_total[ 2 ].SetColor( ColorManager.GetColor( a_color ) );
			}

			if ( a_param == 3 && this._text_param_total.IsInRange( 3 ) )
			{
				this._text_param_total[ 3 ].SetColor( ColorManager.GetColor( a_color ) );
			}
		}

		if ( a_param_type == PARAM_TYPE.BASE && this._text_param_base.IsNull() == false )
		{
			if ( a_param == 0 && this._text_param_base.IsInRange( 0 ) )
			{
				this._text_param_base[ 0 ].SetColor( ColorManager.GetColor( a_color ) );
			}

			if ( a_param == 1 && this._text_param_base.IsInRange( 1 ) )
			{
				this._text_param_base[ 1 ].SetColor( ColorManager.GetColor( a_color ) );
			}

			if ( a_param == 2 && this._text_param_base.IsInRange( 2 ) )
			{
				this._text_param_base[ 2 ].SetColor( ColorManager.GetColor( a_color ) );
			}

			if ( a_param == 3 && this._text_param_base.IsInRange( 3 ) )
			{
				this._text_param_base[ 3 ].SetColor( ColorManager.GetColor( a_color ) );
			}
		}

		if ( a_param_type == PARAM_TYPE.TRAINING && this._text_param_training.IsNull() == false )
		{
			if ( a_param == 0 && this._text_param_training.IsInRange( 0 ) )
			{
				this._text_param_training[ 0 ].SetColor( ColorManager.GetColor( a_color ) );
			}

			if ( a_param == 1 && this._text_param_training.IsInRange( 1 ) )
			{
				this._text_param_training[ 1 ].SetColor( ColorManager.GetColor( a_color ) );
			}

			if ( a_param == 2 && this._text_param_training.IsInRange( 2 ) )
			{
				this._text_param_training[ 2 ].SetColor( ColorManager.GetColor( a_color ) );
			}

			if ( a_param == 3 && this._text_param_training.IsInRange( 3 ) )
			{
				this._text_param_training[ 3 ].SetColor( ColorManager.GetColor( a_color ) );
			}
		}

		if ( a_param_type == PARAM_TYPE.SKILL && this._text_param_skill.IsNull() == false )
		{
			if ( a_param == 0 && this._text_param_skill.IsInRange( 0 ) )
			{
				this._text_param_skill[ 0 ].SetColor( ColorManager.GetColor( a_color ) );
			}

			if ( a_param == 1 && this._text_param_skill.IsInRange( 1 ) )
			{
				this._text_param_skill[ 1 ].SetColor( ColorManager.GetColor( a_color ) );
			}

			if ( a_param == 2 && this._text_param_skill.IsInRange( 2 ) )
			{
				this._text_param_skill[ 2 ].SetColor( ColorManager.GetColor( a_color ) );
			}

			if ( a_param == 3 && this._text_param_skill.IsInRange( 3 ) )
			{
				this._text_param_skill[ 3 ].SetColor( ColorManager.GetColor( a_color ) );
			}
		}

		if ( a_param_type == PARAM_TYPE.APPEARANCE && this._text_param_appearance.IsNull() == false )
		{
			if ( a_param == 0 && this._text_param_appearance.IsInRange( 0 ) )
			{
				this._text_param_appearance[ 0 ].SetColor( ColorManager.GetColor( a_color ) );
			}

			if ( a_param == 1 && this._text_param_appearance.IsInRange( 1 ) )
			{
				this._text_param_appearance[ 1 ].SetColor( ColorManager.GetColor( a_color ) );
			}

			if ( a_param == 2 && this._text_param_appearance.IsInRange( 2 ) )
			{
				this._text_param_appearance[ 2 ].SetColor( ColorManager.GetColor( a_color ) );
			}

			if ( a_param == 3 && this._text_param_appearance.IsInRange( 3 ) )
			{
				this._text_param_appearance[ 3 ].SetColor( ColorManager.GetColor( a_color ) );
			}
		}
	}

	/// <summary>
	/// Looks up chara_data._proper under "position" plus the deck number plus one, so deck 0 reads
	/// "position1" and the default -1 reads "position0". Level 1 adds 5 percent and any higher
	/// level 10 percent, truncated to an int, and a bonus below 1 is dropped, e.g. param 300 gives
	/// 315 at level 1 and 330 at level 2, while param 15 at level 1 gives 0.75 and stays 15.
	/// </summary>
	public int GetParamProper(StdChara.CharaDataEx chara_data, int param, int select_deck_num)
	{
		int prop_param = param;

		//適正ポジションにいるなら加算される
		foreach (var prop_key in chara_data._proper.Keys)
		{
			// Only one key can equal the built name, so at most one bonus is added even though
			// every key is scanned.
			if (prop_key == "position" + (select_deck_num+1) && chara_data._proper[prop_key] >= 1)
			{
				float add_param = param;
				float temp_param = 0.0f;

				if (chara_data._proper[prop_key] == 1)
				{
					temp_param = add_param * 0.05f;
				}
				else
				{
					temp_param = param * 0.1f;
				}

				if (temp_param >= 1.0f)
				{
					prop_param = prop_param + (int)temp_param;
				}
			}
		}
		// Returns param unchanged when no key matches or the stored level is below 1.
		return prop_param;
	}
}
