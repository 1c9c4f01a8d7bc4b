/*
 * Holds the serialized bench-slot objects of a league formation screen and toggles the selection
 * cursor on each slot's LeagueCharaUnit. It also stores a layer name, sorting name and sorting
 * order that other code reads and writes through plain accessors; this class does not apply them
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace League
{
	/// <summary>
	/// 編成画面の控えメンバーのUI、情報を保持するクラス.
	/// </summary>
	public class LeagueBenchMember : MonoBehaviour {

		// メンバーのデリゲート.
		public delegate void DelegateFunc(int a_chara_idx, StdChara.CharaDataEx a_chara_data);

		/// <summary>
		/// Upper bound on the bench slots that SetSelectCursor visits, even if _bench_member holds
		/// more entries.
		/// </summary>
		public const int BENCH_MAX = 4;
		
		/// <summary>
		/// Each entry must carry a LeagueCharaUnit component, since SetSelectCursor calls
		/// GetComponent on it and uses the result directly.
		/// </summary>
		[SerializeField] private List<GameObject>	_bench_member;

		private int		_sorting_order = 0;
		
		private	string	_layer_name		= "Default";
		private	string	_sorting_name	= "middle";
		/// <summary>
		/// レイヤー名を取得する
		/// </summary>
		/// <returns>レイヤー名</returns>
		public string GetLayerName()
		{
			return _layer_name;
		}
		/// <summary>
		/// レイヤー名を設定する
		/// </summary>
		/// <param name="a_layer_name">レイヤー名</param>
		public void SetLayerName(string a_layer_name)
		{
			_layer_name = a_layer_name;
		}
		/// <summary>
		/// ソーティング名を取得する
		/// </summary>
		/// <returns>ソーティング名</returns>
		public string GetSortingName()
		{
			return _sorting_name;
		}
		/// <summary>
		/// ソーティング名を設定する
		/// </summary>
		/// <param name="a_sorting_name">ソーティング名</param>
		public void SetSortingName(string a_sorting_name)
		{
			_sorting_name = a_sorting_name;
		}
		/// <summary>
		/// ソーティングオーダーを取得する
		/// </summary>
		/// <returns>ソーティングオーダー</returns>
		public int GetSortingOrder()
		{
			return _sorting_order;
		}
		/// <summary>
		/// ソーティングオーダーを設定する
		/// </summary>
		/// <param name="a_sorting_order">ソーティングオーダー</param>
		public void SetSortingOrder(int a_sorting_order)
		{
			_sorting_order = a_sorting_order;
		}

		/// <summary>
		/// 選択カーソルの表示状態を更新
		/// </summary>
		/// <param name="select_num">選択番号</param>
		public void SetSelectCursor(int select_num = -1, bool is_bench = true, int mode = 0){
			//通常の選択カーソル表示
			int max_count = BENCH_MAX;
			
			// Visits at most BENCH_MAX slots and stops early when the list is shorter. With the
			// default select_num of -1 no index matches, so every visited cursor is turned off;
			// select_num 2 lights only the third slot.
			for (int i = 0; i < max_count; i++) {

				if (i >= BENCH_MAX){
					break;
				}

				if (_bench_member.Count <= i){
					break;
				}
					
				LeagueCharaUnit league_chara = _bench_member[i].GetComponent<LeagueCharaUnit>();
	
				if (select_num == i) {
					league_chara.SetCursor(true);
				} else {
					league_chara.SetCursor(false);
				}		
			}
		}

		private void Start () {
		}
		
		private void Update () {
		}
	}
}
