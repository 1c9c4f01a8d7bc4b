using UnityEngine;

namespace Team
{
	// ----------------------------------------------------------------------------
	// 監督のステータス
	// ----------------------------------------------------------------------------
	public class TeamCoachStatus : MonoBehaviour
	{
		[SerializeField]
		TextUnit	_name_txt_unit;				// @param	TextUnit	名前
		[SerializeField]
		TextUnit	_furigana_txt_unit;			// @param	TextUnit	ふりがな

		[SerializeField]
		TextUnit	_lv_txt_unit;				// @param	TextUnit	監督Lv
		[SerializeField]
		TextUnit	_next_lv_txt_unit;			// @param	TextUnit	次のレベルまで

		[SerializeField]
		GameObject	_type_1;					// @param	GameObject	監督のタイプアイコン
		[SerializeField]
		GameObject	_type_2;					// @param	GameObject	監督のタイプアイコン
		[SerializeField]
		GameObject	_type_3;					// @param	GameObject	監督のタイプアイコン
		[SerializeField]
		GameObject	_formation_1;				// @param	GameObject	フォーメーションのタイプアイコン
		[SerializeField]
		GameObject	_formation_2;				// @param	GameObject	フォーメーションのタイプアイコン
		[SerializeField]
		GameObject	_formation_3;				// @param	GameObject	フォーメーションのタイプアイコン
		[SerializeField]
		GameObject	_formation_4;				// @param	GameObject	フォーメーションのタイプアイコン
		[SerializeField]
		GameObject	_formation_5;				// @param	GameObject	フォーメーションのタイプアイコン
		[SerializeField]
		GameObject	_formation_6;				// @param	GameObject	フォーメーションのタイプアイコン

		[SerializeField]
		GameObject	_normal_obj;				// @param	GameObject	通常オブジェクト
		[SerializeField]
		GameObject	_select_obj;				// @param	GameObject	選択オブジェクト

		[SerializeField]
		TextUnit	_status_home;				// @param	TextUnit	ステータス　自宅の采配
		[SerializeField]
		TextUnit	_status_away;				// @param	TextUnit	ステータス　遠征の采配
		[SerializeField]
		TextUnit	_status_charismatic;		// @param	TextUnit	ステータス　カリスマ
		[SerializeField]
		TextUnit	_status_strategy_1;			// @param	TextUnit	ステータス　戦略
		[SerializeField]
		TextUnit	_status_strategy_2;			// @param	TextUnit	ステータス　戦略
		[SerializeField]
		TextUnit	_status_strategy_3;			// @param	TextUnit	ステータス　戦略

		[SerializeField]
		GameObject	_next_lv_label;				// @param	GameObject	次のレベルまで
		[SerializeField]
		GameObject	_lv_max_label;				// @param	GameObject	レベル最大

		public	bool		_select = false;		// @param	bool	選択時かどうか

		public string	_name = string.Empty;		// @param	string	名前
		public string	_furigana = string.Empty;	// @param	string	ふりがな
		public int		_lv = 0;					// @param	int		Lv

		public int		_next_lv = 0;				// @param	int		次のレベルまで

		public int		_home = 0;					// @param	int		ステータス　自宅の采配
		public int		_away = 0;					// @param	int		ステータス　遠征の采配
		public int		_charismatic = 0;			// @param	int		ステータス　カリスマ
		public string	_strategy_1 = string.Empty;	// @param	string	ステータス　戦略
		public string	_strategy_2 = string.Empty;	// @param	string	ステータス　戦略
		public string	_strategy_3 = string.Empty;	// @param	string	ステータス　戦略

		public int		_coach_type = 0;			// @param	int		監督タイプ
		public int		_coach_formation_type = 0;	// @param	int		監督フォーメーション
		
		/// --------------------------------------------------------------------
		/// 選択時かどうか　設定
		/// @param	bool	選択時かどうか
		/// --------------------------------------------------------------------
		public void SetSelect( bool _set ){ _select = _set; }

		/// --------------------------------------------------------------------
		/// フォーメーションアイコンの設定
		/// @param	int	フォーメーションタイプ
		/// --------------------------------------------------------------------
		public void SetFormation( int _formation_type = 0 ){
			// Every icon is hidden first so exactly one of the six formation icons ends up
			// visible, whatever was shown before.
			_formation_1.SetActive(false);
			_formation_2.SetActive(false);
			_formation_3.SetActive(false);
			_formation_4.SetActive(false);
			_formation_5.SetActive(false);
			_formation_6.SetActive(false);

			// Types 1 to 5 map to their own icon; any other value, including the default 0,
			// negatives or values above 6, shows the sixth icon.
			if		( _formation_type == 1 ){ _formation_1.SetActive(true); }
			else if ( _formation_type == 2 ){ _formation_2.SetActive(true); }
			else if ( _formation_type == 3 ){ _formation_3.SetActive(true); }
			else if ( _formation_type == 4 ){ _formation_4.SetActive(true); }
			else if ( _formation_type == 5 ){ _formation_5.SetActive(true); }
			else							{ _formation_6.SetActive(true); }
		}

		/// --------------------------------------------------------------------
		/// 初期化
		/// --------------------------------------------------------------------
		private void init()
		{
		}

		/// --------------------------------------------------------------------
		/// 初回のみ
		/// --------------------------------------------------------------------
		private void Start()
		{
			// All labels are filled once in Start, so values assigned to these public fields after
			// the first frame do not reach the screen.
			this._name_txt_unit.SetText( _name );				// 名前
			this._furigana_txt_unit.SetText( _furigana );		// ふりがな

			this._lv_txt_unit.SetText( _lv.ToString() );		// Lv
			this._next_lv_txt_unit.SetText( _next_lv.ToString() );		// 次のレベルまで

			this._status_home.SetText( _home.ToString() );				// ステータス　自宅の采配
			this._status_away.SetText( _away.ToString() );				// ステータス　遠征の采配
			this._status_charismatic.SetText( _charismatic.ToString() );// ステータス　カリスマ
			this._status_strategy_1.SetText( _strategy_1 );				// ステータス　戦略
			this._status_strategy_2.SetText( _strategy_2 );				// ステータス　戦略
			this._status_strategy_3.SetText( _strategy_3 );				// ステータス　戦略

			// The formation icon uses _coach_formation_type, where any value outside 1 to 5 falls
			// through to the sixth icon.
			this.SetFormation( _coach_formation_type );					// フォーメーション

			// Coach type 0 shows the first icon and 1 the second; every other value, including
			// negatives, shows the third.
			if( _coach_type == 0 ){
				this._type_1.SetActive( true );
				this._type_2.SetActive( false );
				this._type_3.SetActive( false );
			}else if( _coach_type == 1 ){
				this._type_1.SetActive( false );
				this._type_2.SetActive( true );
				this._type_3.SetActive( false );
			}else{
				this._type_1.SetActive( false );
				this._type_2.SetActive( false );
				this._type_3.SetActive( true );
			}
		}
		
		/// --------------------------------------------------------------------
		/// 毎フレーム更新
		/// --------------------------------------------------------------------
		void Update ()
		{
			// The normal and selected objects are toggled every frame, so a SetSelect call takes
			// effect on the next Update without a separate refresh.
			if( _select ){
				this._normal_obj.SetActive( false );
				this._select_obj.SetActive( true );
			}else{
				this._normal_obj.SetActive( true );
				this._select_obj.SetActive( false );
			}
		}
	}
}
