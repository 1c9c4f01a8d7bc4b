/*
 * Shows a vertical menu of stamina-costed command buttons and records the one chosen. Startup
 * supplies the league, the parent object and the template button, and it must precede
 * AddCmd_UseStamina. Each added command clones the template, and its click handler stores the
 * command's DATA in _result_data. ExeInput_Coroutine lays out and shows the buttons and waits for
 * that field to be set, then hides and destroys them. The selection can also be set directly by id
 * or at random, and it is read back through GetCmdId or GetResultData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LeagueGame2;

namespace LeagueGame2
{

	/// <summary>
	/// 新コマンドくん.
	/// </summary>
	public class LeagueCommand
	{
		public class DATA
		{
			public GameObject obj;
			public int id;
			public int use_stamina;
			public object[] param_ary;
		}

		protected LeagueGame2 _league;
		protected GameObject _item_root_obj;
		protected GameObject _command_node_org;
		
		protected DATA _result_data = null;
		List<DATA> _list = new List<DATA>();

		/// <summary>
		/// 初期.
		/// </summary>
		public void Startup( LeagueGame2 league, GameObject item_root_obj, GameObject command_node_org )
		{
			_league = league;
			_item_root_obj = item_root_obj;
			_command_node_org = command_node_org;
		}

		public void AddCmd_UseStamina( Chara target_chara, string cmd_name, int id, int use_stamina, params object[] param_ary  )
		{
			//ノード複製
			GameObject obj = GameObject.Instantiate( _command_node_org );
			obj.transform.SetParent( _item_root_obj.transform );
		
			//テキスト調整
			GameObject txt_obj = Common.GetFindGameObj( obj, "text" );
			TextUnit text_unit = txt_obj.GetComponent<TextUnit>();
			// The label shows the cost as negative; "Shoot" costing 20 appears as "Shoot:-20".
			text_unit._text = cmd_name + ":" + (-use_stamina);
			
			obj.SetActive(true);
			
			ButtonAction btn_act;
			DATA data = new DATA();
			data.obj = obj;
			data.id = id;
			data.use_stamina = use_stamina;
			data.param_ary = param_ary;
			btn_act = obj.GetComponent<ButtonAction>();
			
			// The button is marked invalid when the character's stamina is below the cost; equal
			// stamina is enough.
			if( target_chara.GetStamina() < use_stamina ){
				btn_act._invalid_flg = true;
			}else{
				btn_act._invalid_flg = false;
			}
			btn_act.SetUserParamObj( data );
			btn_act.SetActionFunction2( (ButtonAction pressed_btn ) => {
				DATA pressed_data = pressed_btn.GetUserParamObj() as DATA;
				_result_data = pressed_data;
			});
			
			_list.Add( data );
		}

		/// <summary>
		/// Coroutine 入力処理
		/// </summary>
		public IEnumerator ExeInput_Coroutine( MonoBehaviour mono_behaviour )
		{
			_result_data = null;
			// Rows start at (-1.18, 0.82) and move down 0.6 each, so three commands sit at y 0.82,
			// 0.22 and -0.38.
			Layout( -1.18f, 0.82f, -0.6f );
			SetActive( true );
			while( _result_data == null ){
				yield return null;
			}
			SetActive( false );
			// Clear destroys the buttons but leaves _result_data, so the choice can still be read
			// after the coroutine ends.
			Clear();
		}

		public bool IsCmd( int id )
		{
			for( int i=0; i<_list.Count; ++i ){
				DATA data = _list[i];
				if( data.id == id ){
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// With duplicate ids the last match wins; with no match the selection is left null.
		/// </summary>
		public void SetSelectCmd( int id )
		{
			_result_data = null;
			for( int i=0; i<_list.Count; ++i ){
				DATA data = _list[i];
				if( data.id == id ){
					_result_data = data;
				}
			}
		}
		
		public void SetSelectCmd_Randam()
		{
			_result_data = null;
			if( _list.Count <= 0 ){
				return;
			}
			// The index comes from GetRandVal(0, count); an empty list leaves the selection null.
			Int32 rand = _league.GetRandVal( 0, _list.Count );
			_result_data = _list[rand];
		}

		/// <summary>
		/// Stay 選択されたコマンドを取得
		/// </summary>
		public int GetCmdId()
		{
			// -1 means no command has been selected yet.
			if( _result_data == null ){
				return -1;
			}
			return _result_data.id;
		}

		public DATA GetResultData()
		{
			return _result_data;
		}

		public void ResetResultData()
		{
			_result_data = null;
		}

		protected void Layout( float x, float y, float margin_y )
		{
			float base_x = x;
			float base_y = y;
			for( int i=0; i<_list.Count; ++i ){
				DATA data = _list[i];
				data.obj.transform.localPosition = new Vector3( base_x, base_y );					
				base_y += margin_y;
			}
		}

		/// <summary>
		/// Empties the list but does not reset _result_data.
		/// </summary>
		public void Clear()
		{
			SetActive( false );
			for( int i=0; i<_list.Count; ++i ){
				GameObject.Destroy( _list[i].obj );
			}
			_list.Clear();
		}

		public void SetActive( bool val )
		{
			for( int i=0; i<_list.Count; ++i ){
				DATA data = _list[i];
				data.obj.SetActive( val );
			}
		}
	}
}
