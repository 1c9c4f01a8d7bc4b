/*
 * Animates a LineRenderer through a list of points while a marker object, carrying the captain's
 * SD character, follows the growing tip. SetParam resets the line and stores the points, then
 * starts a coroutine. That coroutine loads the captain's assets, builds the running SD once,
 * writes the division's current points and sets the start flag. Update then draws one segment at a
 * time, starting a one-step UpdateLineRenderer coroutine each frame that advances the tip and
 * moves on to the next segment when it reaches the segment's end. Destroy releases the SD
 * character.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;

namespace League
{
	public class LeagueWinPointLine : MonoBehaviour
	{
		private const string ASSET_CTRL_KEY_TEAM = "LeagueManagerTeam";//チームフォルダのキー
		
		[SerializeField] private GameObject _line_obj;//ラインオブジェクト
		[SerializeField] private GameObject _line_point_obj;//ポイントオブジェクト
		[SerializeField] private Vector3 _line_start_pos;//ラインの開始座標
		[SerializeField] private Vector3 _line_end_pos;//ラインの終了座標
		[SerializeField] private GameObject _win_point_fukidashi;	// ポイントプレートオブジェクト
		[SerializeField] private TextUnit _win_point_text_unit;	// ポイントプレートオブジェクト

		private LineRenderer _line_renderer;//ラインレンダラー
		private Vector3[] _line_pos_list;//ラインレンダラに追加する座標配列
		/// <summary>
		/// Index of the segment end being drawn; segment k runs from point k-1 to point k, so
		/// drawing starts at 1.
		/// </summary>
		private int _line_pos_idx;//レンダラーに追加したポイントのインデックス
		private float _how_long;//ラインの開始座標から終了座標の差

		private float _now_x;//現在の距離（線の入る量）
		/// <summary>
		/// Interpolation factor that starts at 0 and rises by 0.1 / _line_draw_speed each frame.
		/// </summary>
		private float _count;//移動イージンググラフから取得した動きのマップ
		private bool _start_draw_flg;//線を描くフラグ
		[SerializeField]
		private float _line_draw_speed;//線を描くスピード
		/// <summary>
		/// True on the first frame of each segment, when the vertex count and the segment end
		/// points must be set.
		/// </summary>
		private bool _set_param_flg;

		private SSPUnit _sd_chara;//SD用ssp
		private GameObject _sd_chara_view;
		private Texture2D _sd_face;//顔
		private Texture2D _sd_body;//体

		// Use this for initialization
		void Start ()
		{
			Common.Log("LeagueWinPointLine Start() -------------------------------------------");
		}
		
		// Update is called once per frame
		void Update ()
		{
			if (_start_draw_flg)
			{
				// Drawing stops once the index passes the last point, so a list with one point or
				// none ends at once.
				if (_line_pos_idx < _line_pos_list.Length)
				{
					if (_set_param_flg)
					{
						// The vertex count grows to idx+1 and the reached point idx-1 is pinned;
						// for example, idx 1 gives two vertices with vertex 0 at the first point.
						_line_renderer.SetVertexCount(_line_pos_idx + 1);
						_line_renderer.SetPosition(_line_pos_idx - 1, _line_pos_list[_line_pos_idx - 1]);

						_line_start_pos = _line_pos_list[_line_pos_idx - 1];
						_line_end_pos = _line_pos_list[_line_pos_idx];

						_how_long = Vector3.Distance(_line_start_pos, _line_end_pos);
						_now_x = 0;
						_count = 0;
						Common.Log("LeagueWinPointLine set param how_long:" + _how_long);

						_line_point_obj.SetActive(true);
						_set_param_flg = false;
					}

					//ラインをひく
					StartCoroutine(UpdateLineRenderer(_line_pos_idx, _line_start_pos, _line_end_pos, _how_long));
				}
				else
				{
					Common.Log("LeagueWinPointLine all end!!!!!!!");
					//全部終了
					_start_draw_flg = false;
				}
			}
		}

		//イージング
		public IEnumerator UpdateLineRenderer(int a_pos_idx, Vector3 a_line_start_pos, Vector3 a_line_end_pos, float a_how_long)
		{
			if (_now_x < a_how_long)
			{
                // Lerp clamps the factor to 1, so with speed 1 the tip reaches the end after about
                // 10 frames, and the next frame snaps it there and moves on; speed 2 takes about
                // 20 frames.
                _count += (0.1f / _line_draw_speed);
				_now_x = Mathf.Lerp(0, a_how_long, _count);

				Vector3 point_along_line = _now_x * Vector3.Normalize(a_line_end_pos - a_line_start_pos) + a_line_start_pos;
				_line_renderer.SetPosition(a_pos_idx, point_along_line);

				// The marker sits 0.47 units above the tip.
				if ( _line_point_obj != null ) { _line_point_obj.transform.position = new Vector3( point_along_line.x, point_along_line.y+0.47f, point_along_line.z ); }

				yield return 0;
			}
			else
			{
				// Snaps the vertex exactly to the segment end, then advances the index and flags
				// setup for the next segment.
				Vector3 point_along_line = a_how_long * Vector3.Normalize(a_line_end_pos - a_line_start_pos) + a_line_start_pos;
				_line_renderer.SetPosition(a_pos_idx, point_along_line);

				if ( _line_point_obj != null ) { _line_point_obj.transform.position = new Vector3( point_along_line.x, point_along_line.y+0.47f, point_along_line.z ); }

				_line_pos_idx++;
				_set_param_flg = true;
				yield break;
			}

		}

		//描くラインのパラメーターを設定
		public void SetParam(DivisionData a_division_data, Vector3[] a_pos)
		{
			Common.Log("LeagueWinPointLine SetParam() ------------------------------- " + a_pos.Length);

			// Index 1 and the setup flag make the first Update frame configure the segment from
			// point 0 to point 1, and the start flag stays cleared until the asset coroutine sets
			// it.
			_line_pos_idx = 1;
			_set_param_flg = true;

			_line_point_obj.SetActive(false);

			_line_renderer = _line_obj.GetComponent<LineRenderer>();
			_line_renderer.SetVertexCount(0);
			_line_renderer.SetWidth(0.01f, 0.01f);
			_start_draw_flg = false;
			_count = 0;
			
			_line_pos_list = a_pos;

			StartCoroutine(UpdateLinePointObjectAsset(a_division_data));
		}

		public void Destroy () {
			if( _sd_chara != null ) {
				_sd_chara.Delete();
			}
		}

		//ラインのスタート
		public void SetStartDrawFlg(bool a_start_draw_flg)
		{
			Common.Log("LeagueWinPointLine Start() ------------------------------------------- " + (a_start_draw_flg == true ? 1 : 0));
			_start_draw_flg = a_start_draw_flg;
		}

		IEnumerator UpdateLinePointObjectAsset(DivisionData a_division_data)
		{
			// A captain chara_id of -1 ends the coroutine early, so this method sets neither the
			// SD, the points text nor the start flag.
			Common.Log ("LeagueWinPointLine captain_chara_id = " + (int)StdLeague.GetLeagueDeckData()._captain_data["chara_id"] );

			if ( (int)StdLeague.GetLeagueDeckData()._captain_data["chara_id"] == -1 ) {
				yield break;
			}

			//キャラクターのアセットを読み込んでいく（指定キャラのみ）
			GameMgr game_mgr = GameMgr.GetInstance();
			List<int> chara_id_list = new List<int>();
			chara_id_list.Add((int)StdLeague.GetLeagueDeckData()._captain_data["chara_id"]);
			game_mgr.StartLoad_CharaLeague(chara_id_list);

			Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_Ssp(this, "ssp_player_run1",ASSET_CTRL_KEY_TEAM);

			// Waits for both the SSP asset key and the character loading to finish before building
			// the SD.
			while(!Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset(ASSET_CTRL_KEY_TEAM))
			{
				yield return 0;
			}
			while ( GameMgr.GetInstance().IsLoading_CharaLeague() ) {
				yield return 0;
			}

			// The SD is built only once per component, and later SetParam calls reuse it.
			if( _sd_chara == null )
			{

				LeagueCharaSd league_chara_sd = _line_point_obj.GetComponent<LeagueCharaSd>();

				// 顔のロード
				_sd_face = Singleton<GameAssetMgr>.GetInstance().Load2_chara_league<Texture2D>(
					(int)StdLeague.GetLeagueDeckData()._captain_data["chara_id"], "sd_face_00");

				// animation_type is set to RUN here, so the RUN case is the one that runs below.
				LeagueCharaSd.ANIMATION_TYPE animation_type = LeagueCharaSd.ANIMATION_TYPE.RUN;
		
				_sd_chara_view = SSPUnit.CreateSSPViewObj(league_chara_sd.GetCharaParent(animation_type));
				_sd_chara = new SSPUnit();



				switch( animation_type )
				{
					case LeagueCharaSd.ANIMATION_TYPE.RUN:
						_sd_body = Resources.Load<Texture2D>("League/player_uf");
						_sd_chara.LoadFile_fromResourceObj( 
							Singleton<GameAssetMgr>.GetInstance().Load2_ssp<GameObject>("ssp_player_run1","player_run1"),false,
							_sd_chara_view );
						break;
					case LeagueCharaSd.ANIMATION_TYPE.JUMP1:
						_sd_body = Resources.Load<Texture2D>("League/player_uf");
						_sd_chara.LoadFile_fromResourceObj( 
							Singleton<GameAssetMgr>.GetInstance().Load2_ssp<GameObject>("ssp_player_jump1","player_jump1"),false,
							_sd_chara_view );
						break;
					case LeagueCharaSd.ANIMATION_TYPE.JUMP2:
						_sd_body = Resources.Load<Texture2D>("League/player_uf");
						_sd_chara.LoadFile_fromResourceObj( 
							Singleton<GameAssetMgr>.GetInstance().Load2_ssp<GameObject>("ssp_player_jump2","player_jump2"),false,
							_sd_chara_view );
						break;		
				}

				//SSPを持ってるgameobjectを親の持ってるleague_chara_sdに登録
				league_chara_sd.SetSdChara(
					_sd_chara, _sd_face, _sd_body,
					new Vector3(0f,0f,0f), new Vector3(-0.5f,0.5f,0.5f), 
					_sd_chara_view, animation_type
				);

				league_chara_sd.PlaySdChara(animation_type);

				Common.GetFindGameObj( _line_point_obj, "captain_mark" ).SetActive( false );
				Common.GetFindGameObj( _line_point_obj, "rentaledMark" ).SetActive( false );
				Common.GetFindGameObj( _line_point_obj, "Condition" ).SetActive( false );
				Common.GetFindGameObj( _line_point_obj, "kage" ).SetActive( false );
			}

			// win_pointの更新
			_win_point_text_unit.SetText(string.Format("{0:D}点",a_division_data._now_point),0,false);

			// Drawing begins only after the assets and the points text are ready.
			_start_draw_flg = true;

		}
	}
}
