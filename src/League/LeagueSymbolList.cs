/*
 * Shows one league's symbol panel. SetSymbolData stores the LeagueData and requests the league
 * image from the data server. For an event league, it also fills and shows the limited-time panel
 * with the end date, points, rank, a ranking button and help buttons. The image arrives later
 * through onEndLoadImg, which turns the texture into the Symbol sprite. Divisions registered
 * through AddDivisionOne are kept by id, so Update can disable them all once an event league's
 * time runs out.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLib;

namespace League
{
	public class LeagueSymbolList : MonoBehaviour {

		[SerializeField] private ScrollControlListCamera _division_list_camera;	// ディビジョンリスト用のカメラ
		[SerializeField] private ScrollControlList _division_list;	// ディビジョンオブジェクトを格納するリスト
		/// <summary>
		/// Keyed by division id and filled only through AddDivisionOne, where the first
		/// registration for an id is kept.
		/// </summary>
		Dictionary<int, LeagueDivisionOne> _division_one_list = new Dictionary<int, LeagueDivisionOne>();	// _division_listから取ってきた、ディビジョンコントロール操作クラスのList
		[SerializeField] private GameObject _event_obj;   // 期間限定リーグパネルオブジェクト
		LeagueData _league_data;	// シンボルリストの持つリーグデータ

		public ScrollControlListCamera GetDivisionListCamera() { return _division_list_camera; }
		public ScrollControlList GetDivisionList() { return _division_list; }
		public LeagueData GetLeagueData() { return _league_data; }

		// _division_one_listに、イベントからディビジョン一つずつ追加する
		public void AddDivisionOne( int a_division_id, LeagueDivisionOne a_division_one )
		{
			// 既に同IDのDivisionが登録済みだったら、追加するのはスキップされる↓
			if( _division_one_list.ContainsKey( a_division_id ) == false )
			{
				_division_one_list.Add( a_division_id, a_division_one);
			}
		}

		// ------------------------------------------
		/**
		 * @brief シンボルリストデータの設定処理
		 */
		public void SetSymbolData( LeagueData a_league_data, bool a_event_detail_open_flg = false, bool a_event_sp_open_flg = false )
		{
			_league_data = a_league_data;

			// リーグ画像の表示
			string image_url = Common.GetDataServerURL(_league_data._image, "cmn/");
			Dictionary<string, object> param = new Dictionary<string, object>();
			// The load is asynchronous; the sprite is set later in onEndLoadImg.
			DataLoaderMgr.GetInstance().requestLoad(
				1,
				image_url,
				param,
				onEndLoadImg
			);

			// グレードアップバトルの有効化
			Common.GetFindGameObj( this.gameObject, "_if_gradeup_battle" ).SetActive( false ); // 初期化

			// 期間限定リーグパネルの有効化
			_event_obj.SetActive( false ); // 初期化
			// Only a flag value of exactly 1 shows the panel, while Update treats any value of 1
			// or more as an event.
			if( _league_data._event_flg == 1 )
			{
				Common.SetFindTextVal( _event_obj, "_dytext_date", _league_data._end_time_str, 0 );
				Common.SetFindTextVal( _event_obj, "_dytext_point", Common.GetValueCommaStr( _league_data._event_pt ), 0 );
				// A rank of 0 shows "-"; any other rank is formatted the same way as the points.
				Common.SetFindTextVal( _event_obj, "_dytext_ranking", (_league_data._event_rank == 0) ? "-" : Common.GetValueCommaStr( _league_data._event_rank ), 0 );
				// クリックイベント設定
				Common.GetFindGameObj( _event_obj, "btn_event_ranking" ).GetComponent<ButtonAction>().SetActionFunction( () =>
				{
					SingletonMonoBehaviour2<FadeManager>.GetInstance().LoadLevel( "ranking_event", 0.2f, -0.2f );
				});
				_event_obj.SetActive( true );

				// 注釈ボタンのイベント設定
				ButtonAction event_detail_btn_act = Common.GetFindGameObj( _event_obj, "btn_event_detail" ).GetComponent<ButtonAction>();
				event_detail_btn_act.SetActionFunction( () =>
				{
					((LeagueManager)CommonManager.Instance).OpenLeagueEventDetailHelp();
				});
				ButtonAction event_sp_btn_act = Common.GetFindGameObj( _event_obj, "btn_event_sp" ).GetComponent<ButtonAction>();
				event_sp_btn_act.SetActionFunction( () =>
				{
					((LeagueManager)CommonManager.Instance).OpenLeagueEventSpHelp();
				});
				// ポップアップを開く
				if( a_event_detail_open_flg == true )
				{
					((LeagueManager)CommonManager.Instance).OpenLeagueEventDetailHelp();
				}
				else if( a_event_sp_open_flg == true )
				{
					((LeagueManager)CommonManager.Instance).OpenLeagueEventSpHelp();
				}
			}
		}

		// ----------------------------------------
		// イメージのロードと反映
		private void onEndLoadImg(bool isSuccess, int type, string url, object loadingData, object cbParam)
		{
			if (isSuccess)
			{
				Texture loadingTexture = loadingData as Texture;
				// The object may be destroyed while the load is pending; Unity's null check keeps
				// the sprite from being set in that case.
				if( this.gameObject != null )
				{
					SpriteRenderer symbol_render = Common.GetFindGameObj(this.gameObject, "Symbol").GetComponent<SpriteRenderer>();
					Texture2D symbol_tex = (Texture2D)loadingTexture;
					// The sprite covers the whole texture with a centred pivot.
					Sprite symbol_sprite = Sprite.Create(symbol_tex, new Rect(0,0,symbol_tex.width, symbol_tex.height), new Vector2(0.5f, 0.5f));
					symbol_render.sprite = symbol_sprite;
				}
			}
		}

		// Use this for initialization
		void Start () {
		}

		// Update is called once per frame
		void Update () {
			// 期間限定リーグ開催中のみ
			if (_league_data != null) {
				if (_league_data._event_flg >= 1) {
					// When the remaining-time string is "0:00", every registered division is
					// disabled and the date text shows "終了"; this repeats on every frame after the
					// end.
					string time_str = Common.GetTimeLeft (0, 1, _league_data._end_time, 0, "", 0);
					// イベント終了した場合、イベント内未クリアのリーグが挑戦できないように
					if (time_str == "0:00") {
						foreach (int division_id in _division_one_list.Keys) {
							_division_one_list [division_id].InactiveAllCase ();
						}
						Common.SetFindTextVal (this.gameObject, "_dytext_date", "終了", 0);
					}
				}
			}
		}
	}
}
