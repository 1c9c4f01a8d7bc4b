/*
 * Lets the player join one of two teams for the team battle linked to an exhibition match.
 * StartupWnd hides the normal background and menu, then runs two coroutines on the root: one shows
 * the second background and the team image and raises the ready flag that IsOKStartWnd reports,
 * the other blocks touches for four seconds. StartWnd wires both team buttons and fills in the
 * entry period text. Choosing a team asks for confirmation, sends the choice to the server, stores
 * the returned team battle data and moves to the exhibition select window, while EndWnd restores
 * what StartupWnd hid.
 */
using System.Diagnostics;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;
using Debug = UnityEngine.Debug;

namespace League2Select
{
	/**
	 * @class SubWnd_TeamBtlTeamSelect
	 * @brief チーム戦　所属するチーム選択
	 */
	public class SubWnd_TeamBtlTeamSelect : SubWnd
	{
		// メンバ.
		private Main_League2Select			_root;				/**< ルートクラス			*/
		/// <summary>
		/// Set by InitWnd and read for team battle data by StartWnd, tmp_UpdateImg and
		/// ExeSelctTeamId, so InitWnd has to run before the window starts.
		/// </summary>
		private Exhibition2DataM			_exhibtion_data_m;	/**< 対象の親善試合データ	*/
		/// <summary>
		/// Reset to false in StartupWnd and set to true by tmp_StartupWndCoroutine once the
		/// background and team image are in place.
		/// </summary>
		private bool						_is_startup_wnd;	/**< ウィンドウ起動したか	*/


		/**
		 * コンストラクタ
		 */
		public SubWnd_TeamBtlTeamSelect()
		{
		}

		//----------------------------------------------
		// SubWndエリア開始（基本的に文言調整とフォーカス設定のみ行う）.
		//----------------------------------------------
		public void Startup(Main_League2Select root)
		{
			_root	= root;
		}
		public void InitWnd(Exhibition2DataM exhibition_data_m)
		{
			this._exhibtion_data_m = exhibition_data_m;
		}
		public override void StartupWnd()
		{
			// Until the startup coroutine finishes, IsOKStartWnd reports false.
			this._is_startup_wnd = false;

			// 背景一旦消す.
			GameObject bg_obj = Common.GetFindGameObj_formPath( this._root.gameObject, "Back");
			bg_obj.SetActive( false);

			// メニュー消去.
			_root.SetActiveMenu_Token( false);

			// アニメ開始.
			_root.StartCoroutine( tmp_StartupWndCoroutine());
			// Both coroutines run on the root object; this window's own object is only activated
			// later, in StartWnd.
			_root.StartCoroutine( tmp_StartupWndCoroutine_anim());
		}
		private IEnumerator tmp_StartupWndCoroutine()
		{
			// 背景.
			GameObject bg_obj = Common.GetFindGameObj_formPath( this._root.gameObject, "Back2");
			bg_obj.SetActive( true);
			// Setup on the background component is called one frame after Back2 is activated.
			yield return null;
			BGFromAssetBundle bg_cls = bg_obj.GetComponent< BGFromAssetBundle>();
			bg_cls.Setup();

			// 画像表示.
			this.tmp_UpdateImg();

			// 準備OK.
			this._is_startup_wnd = true;

			yield return null;
		}
		private IEnumerator tmp_StartupWndCoroutine_anim()
		{
			// 4秒操作を受け付けなくする処理.
			GameObject mask = Common.GetFindGameObj_formPath( this.gameObject, "team_not_hit_mask");
			mask.SetActive( true);
			// The four seconds count from StartupWnd, not from StartWnd, so the mask may already
			// be down or still up when the buttons are wired.
			yield return new UnityEngine.WaitForSeconds(4.0f);
			mask.SetActive( false);
		}
		public override bool IsOKStartWnd()
		{
			return this._is_startup_wnd;
		}
		public override void StartWnd()
		{
			TeamBtlDataM team_btl_data_m = this._exhibtion_data_m.GetTeamBtlDataM();

			// 1番目.
			GameObject animation_base_1		= Common.GetFindGameObj_formPath( this.gameObject, "animation_base/image_team_select/team_1");
			ButtonAction ba1				= animation_base_1.GetComponent<ButtonAction>();
			// Each button passes a fixed team id; both lead into the same confirmation flow.
			ba1.SetActionFunction(()=>{
				this.ExeSelctTeamId( TEAM_BTL_TEAM_ID.TEAM1);
			});

			// 2番目.
			GameObject animation_base_2		= Common.GetFindGameObj_formPath( this.gameObject, "animation_base/image_team_select/team_2");
			ButtonAction ba2				= animation_base_2.GetComponent<ButtonAction>();
			ba2.SetActionFunction(()=>{
				this.ExeSelctTeamId( TEAM_BTL_TEAM_ID.TEAM2);
			});



			// 注意書き.
			GameObject caoution_obj				= Common.GetFindGameObj_formPath( this.gameObject, "animation_base/caoution");
			string str = string.Empty;
			// The entry period is shown as the start time and the entry end time, each as
			// month/day hour:minute, joined by a wave dash.
			str = string.Format( "{0}～{1}",
				team_btl_data_m.GetStartTimeStr("MM/dd HH:mm"),
				team_btl_data_m.GetEntryEndTimeStr("MM/dd HH:mm")
			);
			Common.SetFindTextVal2( caoution_obj, "_dytext_entry_day", str);

			this.gameObject.SetActive( true);
		}

		// イメージ情報の更新.
		private void tmp_UpdateImg()
		{
			TeamBtlDataM team_btl_data_m = this._exhibtion_data_m.GetTeamBtlDataM();

			// チーム画像.
			GameObject img_obj					= Common.GetFindGameObj_formPath( this.gameObject, "animation_base/image_team_select/image");
			SpriteRenderer img_sp				= img_obj.GetComponent< SpriteRenderer>();
			Texture2D texture					= team_btl_data_m.GetTeamSelectImage();
			// The sprite covers the whole texture with its pivot at the centre.
			Sprite sprite						= Sprite.Create( texture, new Rect(0,0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			img_sp.sprite						= sprite;
		}



		//----------------------------------------------
		// SubWndスタート.
		//----------------------------------------------
		public override void StartupMenu()
		{
			// The left footer action returns via MovePrevWnd; the string is the prompt asking the
			// player to touch a team.
			this._root.SetCustomFooterMenu(
				// 左.
				()=>{
					this.MovePrevWnd();
				},
				"好きな方をタッチして団体戦にエントリーしよう！"
			);
		}
		public override void EndWnd(bool is_back)
		{
			// After the base handling, this undoes StartupWnd in reverse: Back2 off, Back on, menu
			// on.
			base.EndWnd( is_back);

			// 表示物.
			GameObject back_obj1 = Common.GetFindGameObj_formPath( this._root.gameObject, "Back2");
			back_obj1.SetActive( false);

			// 表示物.
			GameObject back_obj = Common.GetFindGameObj_formPath( this._root.gameObject, "Back");
			back_obj.SetActive( true);

			// メニュー表示.
			_root.SetActiveMenu_Token( true);


		}
		//-----------------------------------
		// 選択イベント.
		//-----------------------------------
		private void ExeSelctTeamId( TEAM_BTL_TEAM_ID select_team_id)
		{
			Debug.Log( "select_team_id:"+ select_team_id);
			// Unlike the startup coroutines, this one runs on the window itself.
			StartCoroutine( this.tmp_ExeSelectTeamCoroutine( this._exhibtion_data_m.GetTeamBtlDataM(), select_team_id));
		}
		private IEnumerator tmp_ExeSelectTeamCoroutine( TeamBtlDataM team_btl_m, TEAM_BTL_TEAM_ID select_team_id)
		{
			AudioManager.PlaySe( "se_0001");

			// ダイアログオープン.
			GameObject qa_obj = Common.GetFindGameObj_formPath( this.gameObject, "team_competition_entry_dialog");
			qa_obj.SetActive( true);
			Common.SetFindTextVal2(
				qa_obj,
				"dialog/text/text_entry_confirm",
				string.Format( "「{0}」に所属します\nよろしいですか？", team_btl_m.GetTeamName( select_team_id))
			);
			// Both flags are captured by the dialog button closures; the coroutine polls is_cmp
			// each frame and then reads is_ok to learn which button was pressed.
			bool is_cmp = false;
			bool is_ok	= false;
			{
				// 0番目を選択.
				GameObject btn_0 = Common.GetFindGameObj_formPath( this.gameObject, "team_competition_entry_dialog/dialog/btn_yes");
				ButtonAction btn_0s = btn_0.GetComponent<ButtonAction>();
				btn_0s.SetActionFunction( ()=>{
					qa_obj.SetActive( false);
					is_cmp = true;
					is_ok  = true;
				});
			}
			{
				// 1番目を選択.
				GameObject btn_1 = Common.GetFindGameObj_formPath( this.gameObject, "team_competition_entry_dialog/dialog/btn_no");
				ButtonAction btn_1s = btn_1.GetComponent<ButtonAction>();
				btn_1s.SetActionFunction( ()=>{
					qa_obj.SetActive( false);
					is_cmp = true;
					is_ok  = false;
				});
			}

			while( is_cmp == false)
			{
				yield return null;
			}

			// On No the coroutine ends and the window stays open, so the player can pick again.
			if( is_ok == false)
			{
				// キャンセルされた.
				yield break;
			}

			// 所属チーム選択.
			HttpLoader http_loader = new HttpLoader();
			{
				Dictionary<string, object> query = new Dictionary<string, object>();
				query[ "exhibition_id"]		= team_btl_m.GetExhibitionId();
				// The team id is sent as its integer value.
				query[ "select_team_id"]	= (int)select_team_id;

				http_loader.Startup();
				http_loader.AddRequest( "exe_team_btl_select_team", Common.GetWebServerURL( "web/league2/exe_team_btl_select_team.php"), query);
			}
			http_loader.StartRequest();
			// Waits frame by frame until every queued request has completed.
			while( http_loader.IsCmpAll() == false)
			{
				yield return null;
			}
			Dictionary<string, object> res_data = http_loader.GetResponceData( "exe_team_btl_select_team");
			// Data is only updated when the response carries team_btl_data_i; the move to the next
			// window happens either way.
			if( res_data.ContainsKey( "team_btl_data_i"))
			{
				TeamBtlDataI team_btl_i = new TeamBtlDataI();
				team_btl_i.SetData_fromMetaObj( (IDictionary<string, object>)res_data[ "team_btl_data_i"]);

				// データ更新.
				this._root.SetTeamBtlDataI( team_btl_i);
				TeamBtlData tmp_data = Singleton<UserDataManager>.GetInstance()._teamBattleData;
				// If the user data has no team battle data yet, a new one is created and then
				// written back so later reads see the new team.
				if( tmp_data == null)
				{
					tmp_data = new TeamBtlData();
				}
				tmp_data.SetTeamBtlDataI( team_btl_i);
				Singleton<UserDataManager>.GetInstance()._teamBattleData = tmp_data;
			}

			this.MoveNextWnd();

			yield return null;
		}



		//-----------------------------------
		// 遷移処理.
		//-----------------------------------
		public override void MoveNextWnd( int param_val = 0, params object[] param_obj_ary)
		{
			// 選択中の親善試合へ遷移.
			SubWnd_ExhibitionSelect next_wnd = this._root.GetSubWndClass< SubWnd_ExhibitionSelect>();
			// The exhibition select window is initialised and refreshed before the move, so it
			// shows the updated team data.
			next_wnd.InitWnd();
			next_wnd.UpdateParam();
			this._root.SetMoveWnd( next_wnd);
		}

		public override void MovePrevWnd( int param_val = 0, params object[] param_obj_ary)
		{
			// クイック終了.
			SubWnd_ExhibitionSelect wnd = this._root.GetSubWndClass< SubWnd_ExhibitionSelect>();
			// Going back uses the quick transition and skips the InitWnd and UpdateParam calls
			// that MoveNextWnd makes.
			this._root.SetMoveWnd_Quick( wnd);
		}
	};
};
