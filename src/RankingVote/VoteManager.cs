/*
 * Drives a ranking-vote screen: it loads the vote state from the web server, builds pages of
 * candidate characters and shows them with a fixed pool of unit objects. InitScene fetches data
 * through GetDataCoroutine, InitScene_Step2 then builds the unit pool sized from that data, and
 * StartScene_Step2 wires the buttons and shows the first page through ParamInit. SetPage and
 * LoadCharaIconCoroutine turn the current page index into visible units. SortCharaList and
 * DrawTopCharaList build the page lists they read. The shared _loaded flag marks both load
 * completion and that no web request or dialog load is running. Voting and ticket exchange post to
 * the server and refresh the counters from the response.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLib;

namespace RankingVote
{
	/// <summary>
	/// Scene manager for the vote screen. It holds every UI reference, the server data and the
	/// paging state, and lives through the CommonManager scene steps.
	/// </summary>
	public class VoteManager : CommonManager
	{
		// アセットキー
		private const string ASSET_KEY = "RankingVoteManager";

		/// <summary>
		/// Number of page buttons shown per group; the offset buttons move through pages in groups
		/// of this size.
		/// </summary>
		private const int PAGE_OFFSET_NUM = 4;
		/// <summary>
		/// Characters per page; also the upper bound on how many unit objects LoadResourceCoroutine
		/// normally creates.
		/// </summary>
		private const int PAGE_NUM = 18;

		// 投票に使うチケットID
		public const int USE_TICKET_ID = 1;



		// スクロールコントロール
		[SerializeField]
		private ScrollControl _scroll;
		// リストコントロール
		[SerializeField]
		private ScrollControlList	_list = null;

		/// <summary>
		/// Page buttons; button i shows page i + _page_offset * PAGE_OFFSET_NUM.
		/// </summary>
		[SerializeField]
		private VotePage[] _page;

		/// <summary>
		/// Moves to the previous group of page buttons.
		/// </summary>
		[SerializeField]
		private ButtonAction _button_offset_up;
		/// <summary>
		/// Moves to the next group of page buttons.
		/// </summary>
		[SerializeField]
		private ButtonAction _button_offset_down;


		// 投票締め切り日テキスト
		[SerializeField]
		private TextUnit _time_limit;
		// チケット枚数テキスト
		[SerializeField]
		private TextUnit _ticket_text;
		// 本日まだ投票できるチケット枚数テキスト
		[SerializeField]
		private TextUnit _today_ticket_text;
		// ファンポイントテキスト
		[SerializeField]
		private TextUnit _fan_text;

		// ファン活動資金交換ボタン
		[SerializeField]
		private ButtonAction _button_buy_ticket;

		// 投票ダイアログ
		[SerializeField]
		private DialogVote _dialog_vote;
		// ファン活動資金交換ダイアログ
		[SerializeField]
		private DialogChangeVote _dialog_change_vote;
		// レアで絞るダイアログ
		[SerializeField]
		private DialogNarrow _dialog_narrow;
		// レアで絞るベースオブジェクト
		[SerializeField]
		private GameObject _narrow_obj_base;
		// レアで絞るボタン
		[SerializeField]
		private ButtonAction _button_narrow;
		// レアで絞るテキスト
		[SerializeField]
		private TextUnit _narrow_text;

		/// <summary>
		/// Switches the list to the top-rank characters.
		/// </summary>
		[SerializeField]
		private ButtonAction _button_draw_top_rank;
		/// <summary>
		/// Switches the list back to the vote candidates; only one of this pair is active at a
		/// time.
		/// </summary>
		[SerializeField]
		private ButtonAction _button_draw_vote_chara;

		// 本戦ランキングオブジェクト
		[SerializeField]
		private GameObject _main_ranking_obj;
		// 予選ランキングオブジェクト
		[SerializeField]
		private GameObject _sub_ranking_obj;

		// ファン活動資金交換リザルト
		[SerializeField]
		private GameObject _get_ticket_result;
		// ファン活動資金交換リザルトテキスト
		[SerializeField]
		private TextUnit _get_ticket_result_text;
		// 投票リザルト
		[SerializeField]
		private GameObject _vote_result;
		// 投票リザルトテキスト
		[SerializeField]
		private TextUnit _vote_result_num_text;
		/// <summary>
		/// Shows the name of the character just voted for.
		/// </summary>
		[SerializeField]
		private TextUnit _vote_result_name_text;

		/// <summary>
		/// Announcement panel; its TextMessage template is filled in GetDataCoroutine.
		/// </summary>
		[SerializeField]
		private GameObject _no_vote_obj;

		// 投票エラー
		[SerializeField]
		private ConfirmVoteError _confirm_error;

		// 現在のページ
		private int _page_index;
		// ページの総数
		private int _page_max;
		// ページオフセット
		private int _page_offset;

		// キャラ一覧のキャラ総数
		private int _chara_list_cnt;

		// レアで絞るフラグ
		private int _rarity_narrow;

		// 獲得率１位のキャラを表示しているか
		private bool _is_draw_top_rank_chara;

		// 読み込みが終わっているか
		private bool _loaded;

		// アナウンスを表示するか
		private bool _is_no_vote_obj;

		// マスターデータ
		private VoteMasterData _master_data = new VoteMasterData();

		// 投票キャラデータ
		private MultiVoteCharaData _multi_vote_chara_data = new MultiVoteCharaData();
		// ファン活動資金交換チケットデータ
		private MultiBuyTicketData _multi_buy_ticket_data = new MultiBuyTicketData();

		// ユーザー投票情報
		private VoteUserData _vote_user_data = new VoteUserData(0, 0, string.Empty);

		// 各キャラの获得数
		private Dictionary<int, int> _chara_vote_num_data = new Dictionary<int, int>();

		// ユーザーが投票したキャラ一覧
		private Dictionary<int, CharaMasterData> _user_vote_chara_data = new Dictionary<int, CharaMasterData>();
		// 獲得率１位のキャラ一覧
		private Dictionary<int, CharaMasterData> _top_chara_data = new Dictionary<int, CharaMasterData>();
		// キャラ一覧
		private Dictionary<int, CharaMasterData> _chara_data = new Dictionary<int, CharaMasterData>();

		// 候補キャラページリスト
		private Dictionary<int, List<int>> _chara_page_list = new Dictionary<int, List<int>>();
		// 獲得率１位のキャラページリスト
		private Dictionary<int, List<int>> _top_chara_page_list = new Dictionary<int, List<int>>();
		// 候補キャラ一覧
		private List<int> _chara_all_list = new List<int>();
		// キャラユニット一覧
		private List<VoteUnit> _unit_list = new List<VoteUnit>();

		// 通信マネージャ
		private HttpLoader _http_loader = new HttpLoader();

		// ロードする音
		private readonly string[] _load_se = {
			"se_0107",
		};

		/// <summary>
		/// コンストラクター
		/// </summary>
		public VoteManager()
		{
		}

		/// <summary>
		/// パラメーターで初期化
		/// </summary>
		public void ParamInit()
		{
			// 候補キャラ一覧を並び変え
			SortCharaList();

			// ページ初期化
			foreach( var page in _page )
			{
				// Hands each page button this manager before any SetPage call updates them.
				page.Init( this );
			}

			// 前の候補キャラページボタン
			_button_offset_up.SetDecisionState( ButtonAction.State.NONE );
			// Jumps to the previous group and selects its last page, e.g. offset 2 becomes 1 and
			// page 1*4+4-1 = 7 is selected.
			_button_offset_up.SetActionFunction
			(
				() => 
				{
					SetPageOffset( _page_offset - 1 );
					SetPage( _page_offset * PAGE_OFFSET_NUM + PAGE_OFFSET_NUM - 1 );
				}
			);

			// 次の候補キャラページボタン
			_button_offset_down.SetDecisionState( ButtonAction.State.NONE );
			// Jumps to the next group and selects its first page, e.g. offset 1 becomes 2 and page
			// 8 is selected.
			_button_offset_down.SetActionFunction
			(
				() => 
				{
					SetPageOffset( _page_offset + 1 );
					SetPage( _page_offset * PAGE_OFFSET_NUM );
				}
			);
			// The offset must follow _page_index before SetPage, because SetPage maps each button
			// to a page through _page_offset.
			SetPageOffset_fromPage();

			// キャラ一覧表示
			SetPage( _page_index );



			// 投票するチケットを交換ボタン
			_button_buy_ticket.SetActionFunction
			(
				() => 
				{
					OpenDialogChangeVote();
				}
			);


			// Top-rank view: swaps the toggle buttons, rebuilds the page lists from
			// _top_chara_data, hides the rarity filter and the announcement, and returns to page
			// 0.
			_button_draw_top_rank.SetActionFunction
			(
				() => 
				{
					_button_draw_vote_chara.gameObject.SetActive( true );
					_button_draw_top_rank.gameObject.SetActive( false );

					_is_draw_top_rank_chara = true;

					// 表示キャラリスト
					DrawTopCharaList();

					_narrow_obj_base.SetActive( false );

					_page_index = 0;
					SetPageOffset_fromPage();
					// キャラ一覧表示
					SetPage( _page_index );

					_no_vote_obj.SetActive( false );
				}
			);

			// Candidate view: clears the rarity filter and the narrow dialog, rebuilds the
			// candidate pages, and restores the announcement to the visibility GetDataCoroutine
			// decided.
			_button_draw_vote_chara.SetActionFunction
			(
				() => 
				{
					_button_draw_vote_chara.gameObject.SetActive( false );
					_button_draw_top_rank.gameObject.SetActive( true );

					_is_draw_top_rank_chara = false;

					SetRarityNarrow( 0 );
					_dialog_narrow.Reset();
					// 投票するキャラを並び変え
					SortCharaList();

					_narrow_obj_base.SetActive( true );

					_page_index = 0;
					SetPageOffset_fromPage();
					// キャラ一覧表示
					SetPage( _page_index );

					_no_vote_obj.SetActive( _is_no_vote_obj );
				}
			);
			_button_draw_top_rank.gameObject.SetActive( true );
			_button_draw_vote_chara.gameObject.SetActive( false );
			// With no top-rank characters from the server the top-rank toggle is marked invalid.
			_button_draw_top_rank._invalid_flg = _top_chara_data.Count == 0;

			// レアで絞るボタン
			_button_narrow.SetActionFunction
			(
				() => 
				{
					// Opens the rarity dialog; the label below starts at the no-filter text.
					_dialog_narrow.Open();
				}
			);

			// 投票するキャラを選ぶダイアログ初期化
			_dialog_vote.Init();
			// ファン活動資金を交換するダイアログ初期化
			_dialog_change_vote.Init();
			// レアで絞るダイアログ
			_dialog_narrow.Init();

			// レアで絞るテキストを設定
			SetRarityNarrow( 0 );
		}

		/// <summary>
		/// Webからデータを取ってくる
		/// </summary>
		private IEnumerator GetDataCoroutine()
		{
			// Asks GameMgr for the menu response before the request is sent; the menu and footer
			// are set up only after the response arrives.
			GameMgr.GetInstance().RequestMenuResponse();
			
			_http_loader.Startup();

			var query = new Dictionary<string, object>();
			// The ranking data request carries an empty query.
			_http_loader.AddRequest( "get_ranking_vote", Common.GetWebServerURL( "web/ranking_vote/get_ranking_vote.php" ), query, HttpRequest2.SIMPLE_MODE.NONE );
			_http_loader.StartRequest();

			// Polls once per frame until every queued request has finished.
			while( !_http_loader.IsCmpAll() ) 
			{
				yield return 0;
			}

			GameMgr.GetInstance().InitStartMenu();
			GameMgr.GetInstance().InitFooterManager( MenuHiddenFooterManager.FooterType.Common );


			// 投票情報取得
			Dictionary<string, object> ret_data = null;
			// May be null; in that case every parse below is skipped and only _loaded is set, so
			// the scene still starts with the lists cleared here.
			ret_data = _http_loader.GetResponceData( "get_ranking_vote" );

			// Vote counts and both candidate sets are rebuilt from scratch on each fetch, which
			// AfterError relies on when it reloads.
			_chara_vote_num_data.Clear();

			_chara_data.Clear();
			_user_vote_chara_data.Clear();
			_chara_vote_num_data.Clear();

			// 投票情報が取れていれば
			if( ret_data != null )
			{
				// A ranking_id above zero means voting is open; otherwise no candidate list,
				// deadline or daily limit is read.
				int ranking_id = int.Parse(ret_data["ranking_id"].ToString());
				int round_id = int.Parse(ret_data["round_id"].ToString());

				// Stays 0 while voting is closed, so the remaining-today text becomes 0 minus
				// today_vote_num.
				int date_vote_max = 0;

				// キャラマスターデータ
				Dictionary<int, CharaMasterData> temp_data = GameMgr.GetInstance().GetCharaMasterDataArray();

				// 投票できるなら
				if( ranking_id > 0 )
				{
					// キャラのリストを取得
					Dictionary<string, object> disp_chara_data = ret_data["disp_chara_data"] as Dictionary<string, object>;

					// もしキャラ一覧が取れれば
					if( disp_chara_data.Count > 0 )
					{
						// ユーザーが投票したキャラ
						foreach(var chara_data_tmp in ( disp_chara_data["user_vote_chara"] as Dictionary<string, object> ).Values )
						{
							// Entries are nested dictionaries whose values are parsed from their
							// string form.
							Dictionary<string, object> chara_data = chara_data_tmp as Dictionary<string, object>;

							int chara_id = int.Parse(chara_data["chara_id"].ToString());

							int vote_num = int.Parse(chara_data["vote_num"].ToString());

							// キャラのマスターデータがなければ
							if( ! temp_data.ContainsKey( chara_id ) )
							{
								continue;
							}

							// プレイヤーキャラでなければ飛ばす
							if( StdChara.GetCharaType( chara_id ) != StdChara.CHARA_TYPE.PLAYER )
							{
								continue;
							}

							// Only characters the user already voted for get a vote count entry;
							// other candidates show 0 through the fallback in
							// LoadCharaIconCoroutine.
							_user_vote_chara_data[chara_id] = temp_data[chara_id];
							if( ! _chara_vote_num_data.ContainsKey( chara_id ) )
							{
								_chara_vote_num_data.Add( chara_id, vote_num );
							}
							_chara_vote_num_data[chara_id] = vote_num;
						}

						// ユーザーが投票したキャラ以外
						foreach(var chara_data_tmp in ( disp_chara_data["other_chara"] as Dictionary<string, object> ).Values )
						{
							Dictionary<string, object> chara_data = chara_data_tmp as Dictionary<string, object>;

							int chara_id = int.Parse(chara_data["chara_id"].ToString());
							int vote_num = int.Parse(chara_data["vote_num"].ToString());

							// キャラのマスターデータがなければ
							if( ! temp_data.ContainsKey( chara_id ) )
							{
								continue;
							}

							// プレイヤーキャラでなければ飛ばす
							if( StdChara.GetCharaType( chara_id ) != StdChara.CHARA_TYPE.PLAYER )
							{
								continue;
							}

							// Characters the user has not voted for go to a separate set, which
							// SortCharaList pages after the voted ones.
							_chara_data[chara_id] = temp_data[chara_id];
						}
					}

					// 締切日時を設定
					var end_time = System.DateTime.Parse( ret_data["end_time"].ToString() );
					// Builds month, day, hour and minute with Japanese unit suffixes, e.g. a
					// deadline on March 5 at 18:30 gives 3月5日18時30分まで.
					string time_limit_str = end_time.Month.ToString() + "月";
					time_limit_str += end_time.Day.ToString() + "日";
					time_limit_str += end_time.Hour.ToString() + "時";
					time_limit_str += end_time.Minute.ToString() + "分まで";

					_time_limit.SetText( time_limit_str );

					// 今日投票できる上限を取得
					date_vote_max = int.Parse(ret_data["date_vote_max"].ToString());
				}
				// 投票できないなら
				else
				{
					// With voting closed, the deadline text reads that voting is not possible.
					_time_limit.SetText( "投票できません" );
				}

				// ユーザー獲得情報
				Dictionary<string, object> user_vote_data = ret_data["user_vote_data"] as Dictionary<string, object>;

				// ファンポイント
				_vote_user_data.fan_point = int.Parse(user_vote_data["fan_point"].ToString());
				// 本日の投票枚数
				_vote_user_data.today_vote_num = int.Parse(user_vote_data["today_vote_num"].ToString());
				// Creates the shared VoteData on demand so the daily count can be stored there and
				// later updated by WebVote.
				if( Singleton<UserDataManager>.GetInstance()._voteData == null )
				{
					Singleton<UserDataManager>.GetInstance()._voteData = new VoteData();
				}
				Singleton<UserDataManager>.GetInstance()._voteData._today_vote_num = int.Parse(user_vote_data["today_vote_num"].ToString());

				// 最後に投票した時間
				_vote_user_data.last_vote_time = user_vote_data["last_vote_time"].ToString();

				// ユーザー所有チケットデータ
				{
					// Each ticket entry is a pair keyed "0" for the ticket id and "1" for the
					// count held.
					Dictionary<string, object> ticket_data_array = user_vote_data["ticket_data"] as Dictionary<string, object>;
					foreach( var data_tmp in ticket_data_array.Values )
					{
						Dictionary<string, object> data = data_tmp as Dictionary<string, object>;

						string ticket_id = data["0"].ToString();
						string ticket_num = data["1"].ToString();

						_vote_user_data.SetTicket( int.Parse(ticket_id), int.Parse(ticket_num) );
					}
				}

				// ファンポイントを設定
				_fan_text.SetText( Common.GetValueCommaStr( _vote_user_data.fan_point ) );
				// 保持しているチケット枚数を設定
				_ticket_text.SetText( Common.GetValueCommaStr( _vote_user_data.GetTicketNum( USE_TICKET_ID ) ) );

				// ランキング情報をセット
				_master_data.SetRankingData( ranking_id, round_id, date_vote_max, ret_data["end_time"].ToString() );

				// チケット情報をセット
				{
					// Master ticket data maps each ticket id to its fan point cost and the votes
					// one ticket is worth; WebVote and OpenDialogVote read it.
					Dictionary<string, object> ticket_data_array = ret_data["ticket_data"] as Dictionary<string, object>;
					foreach( var data in ticket_data_array.Values )
					{
						var ticket_data = data as Dictionary<string, object>;

						int ticket_id = int.Parse(ticket_data["ticket_id"].ToString());
						int use_fan = int.Parse(ticket_data["use_fan"].ToString());
						int vote_num = int.Parse(ticket_data["vote_num"].ToString());

						_master_data.SetTicketData( ticket_id, use_fan, vote_num );
					}
				}
				// 獲得率１位のキャラ情報リスト
				{
					// Top-rank entries feed both the character set for display and the rank
					// details that LoadCharaIconCoroutine reads per character.
					Dictionary<string, object> top_chara_data_array = ret_data["top_chara_data"] as Dictionary<string, object>;
					foreach( var top_chara_data_tmp in top_chara_data_array.Values )
					{
						var top_chara_data = top_chara_data_tmp as Dictionary<string, object>;

						int top_chara_ranking_id = int.Parse(top_chara_data["ranking_id"].ToString());
						int top_chara_id = int.Parse(top_chara_data["chara_id"].ToString());
						int rank = int.Parse(top_chara_data["rank"].ToString());

						// キャラのマスターデータがなければ
						if( ! temp_data.ContainsKey( top_chara_id ) )
						{
							continue;
						}

						// プレイヤーキャラでなければ飛ばす
						if( StdChara.GetCharaType( top_chara_id ) != StdChara.CHARA_TYPE.PLAYER )
						{
							continue;
						}

						_top_chara_data[top_chara_id] = temp_data[top_chara_id];
						_master_data.SetTopRankCharaData( top_chara_ranking_id, top_chara_id, rank );
					}
				}

				// 今日まだ投票できる
				_today_ticket_text.SetText( Common.GetValueCommaStr( _master_data.GetRankingData().date_vote_max - _vote_user_data.today_vote_num ) );

				// is_main equal to 1 shows the main ranking object, any other value the
				// preliminary one.
				bool is_main = int.Parse(ret_data["is_main"].ToString()) == 1 ? true : false;
				_main_ranking_obj.SetActive( is_main );
				_sub_ranking_obj.SetActive( ! is_main );

				// アナウンスを表示
				Dictionary<string, object> announce_data = ret_data["announce_data"] as Dictionary<string, object>;
				// Any entry in announce_data shows the announcement panel, and the flag is kept so
				// the candidate view can restore it.
				_is_no_vote_obj = announce_data.Count > 0;
				_no_vote_obj.SetActive( _is_no_vote_obj );
				if( _is_no_vote_obj )
				{
					// The panel's current text is used as a template for the substitution below.
					TextUnit no_vote_obj_text = Common.GetFindGameObj( _no_vote_obj, "TextMessage" ).GetComponent<TextUnit>();

					string get_text = no_vote_obj_text._text;
					string text_tmp = string.Empty;
					bool is_read = true;
					int set_cnt = 0;

					List<string> set_text_list = new List<string>();
					// Substitution values in order: ranking id, then the round label and the
					// next-vote label chosen by is_main.
					set_text_list.Add( announce_data["ranking_id"].ToString() );
					if( int.Parse(announce_data["is_main"].ToString()) == 1 )
					{
						set_text_list.Add( "本選" );
						set_text_list.Add( "次回投票" );
					}
					else
					{
						set_text_list.Add( "予選" );
						set_text_list.Add( "本選投票" );
					}

					// Each '{' inserts the next value and skips characters until '}', e.g.
					// template A{x}B{y}C gives A + ranking id + B + round label + C.
					for( int i = 0; i < no_vote_obj_text._text.Length; i++ )
					{
						if( no_vote_obj_text._text[i] == '{' )
						{
							text_tmp += set_text_list[set_cnt];
							set_cnt++;
							is_read = false;
						}
						else if( no_vote_obj_text._text[i] == '}' )
						{
							is_read = true;
						}
						else if( is_read )
						{
							text_tmp += no_vote_obj_text._text[i];
						}
					}
					no_vote_obj_text.SetText( text_tmp );
				}
			}

			// Signals IsStartSceneOK that the data is ready.
			_loaded = true;

			yield return 0;
		}



		/// <summary>
		/// シーンの初期化
		/// </summary>
		public override void InitScene()
		{
			// The coroutine runs on GameMgr's system MonoBehaviour; IsStartSceneOK waits for it to
			// set _loaded.
			GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine( GetDataCoroutine() ) ;
		}

		/// <summary>
		/// シーンの初期化が終わっているか
		/// </summary>
		/// <returns>シーンが開始できるか否か</returns>
		public override bool IsStartSceneOK()
		{
			// Both the menu and the vote data must be ready.
			if( ! GameMgr.GetInstance().IsFinishInitMenu() )
			{
				return false;
			}
			if( ! _loaded )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// シーンの開始
		/// </summary>
		public override void StartScene()
		{
		}



		/// <summary>
		/// シーンの初期化
		/// </summary>
		public override void InitScene_Step2()
		{
			// _loaded is reused for the second stage; clearing it makes IsStartSceneOK_Step2 wait
			// for the unit pool.
			_loaded = false;

			// BGのアセットの読み込み開始
			LoadBGAsset( ASSET_KEY );

			// 音の読み込み開始
			foreach( var se in _load_se )
			{
				// Loads the sound played after a vote and after a ticket exchange; DestoryScene
				// unloads the same list.
				AudioManager.LoadSe( se );
			}

			// ロード開始
			GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine( LoadResourceCoroutine() );
		}

		/// <summary>
		/// シーンの初期化が終わっているか
		/// </summary>
		/// <returns>シーンが開始できるか否か</returns>
		public override bool IsStartSceneOK_Step2()
		{
			if( ! _loaded )
			{
				return false;
			}
			if( ! Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset( ASSET_KEY ) )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// シーンの開始
		/// </summary>
		public override void StartScene_Step2()
		{
			// BGをセットアップ
			SetupBG();

			// Runs only after the pool exists, since SetPage fills those units.
			ParamInit();
		}


		/// <summary>
		/// シーンの後始末
		/// </summary>
		public override void DestoryScene()
		{
			// Releases the base asset key and the _vote key that OpenDialogVote loads characters
			// under.
			GameMgr.GetInstance().ReleaseChara();
			Singleton<GameAssetMgr>.GetInstance().ReleaseAsset( ASSET_KEY );

			Singleton<GameAssetMgr>.GetInstance().ReleaseAsset( ASSET_KEY + "_vote" );

			foreach( var se in _load_se )
			{
				AudioManager.UnloadSe( se );
			}
		}
		/// <summary>
		/// Creates the pool of VoteUnit objects reused by every page. Its size depends on counts
		/// from GetDataCoroutine, so it must run after that data is in.
		/// </summary>
		private IEnumerator LoadResourceCoroutine()
		{
			var request_list = new Dictionary<int, ResourceRequest>();

			// Pool size: PAGE_NUM when there are at least 18 candidates; otherwise the candidate
			// count, raised to the top-rank count if that is larger, e.g. 5 candidates and 10 top
			// characters give 10 units.
			int load_num = PAGE_NUM;
			if( load_num > _user_vote_chara_data.Count + _chara_data.Count )
			{
				load_num = _user_vote_chara_data.Count + _chara_data.Count;
				if( ( _user_vote_chara_data.Count + _chara_data.Count ) < _top_chara_data.Count )
				{
					load_num = _top_chara_data.Count;
				}
			}

			// プレハブロード
			for( int i = 0; i < load_num; i++ )
			{
				// One asynchronous prefab load per unit, keyed by pool index.
				request_list.Add( i, Resources.LoadAsync( "Prefabs/vote/voteCharaUnit" ) );
			}

			yield return 0;

			// Waits until every load request reports done, checking once per frame.
			while(true)
			{
				bool loaded = true;
				foreach( var request in request_list.Values )
				{
					if ( !request.isDone )
					{
						loaded = false;
						break;
					}
				}
				
				if( loaded )
				{
					break;
				}
				
				yield return 0;
			}

			yield return 0;

			// Each instance is registered in the scroll list at the next slot, initialised and
			// hidden until a page fills it.
			foreach( var index in request_list.Keys )
			{
				var obj = Instantiate(request_list[index].asset) as GameObject;
				
				// リストに登録
				_list.SetObjectParam( ref obj, _list.GetNum() );
				var unit = obj.GetComponent<VoteUnit>();
				unit.Init();
				unit.gameObject.SetActive( false );
				_unit_list.Add( unit );
				_list.AddNum( obj );
			}

			yield return 0;

			// Lets IsStartSceneOK_Step2, and AfterError, continue.
			_loaded = true;
		}

		/// <summary>
		/// ページを更新
		/// </summary>
		private void UpdatePage()
		{
			// Page count from the list size with integer division, e.g. 40 characters give 39/18 =
			// 2, plus 1 = 3 pages; 36 give 2 pages and 0 give 1.
			_page_max = Mathf.CeilToInt( ( _chara_list_cnt - 1 )/ PAGE_NUM ) + 1;

			// Only an index above _page_max is pulled back, to the last page.
			if( _page_max < _page_index )
			{
				_page_index = _page_max - 1;
			}
		}

		/// <summary>
		/// ページのオフセットを設定
		/// </summary>
		public void SetPageOffset( int a_page_offset )
		{
			// ページのオフセットを設定
			_page_offset = a_page_offset;
			// Highest offset from whole groups, e.g. 9 pages give 9/4 = 2; asking for 3 then sets
			// 1.
			int max = Mathf.FloorToInt( _page_max / PAGE_OFFSET_NUM );
			if( max < _page_offset )
			{
				_page_offset = max - 1;
			}
		}

		/// <summary>
		/// ページのオフセットを候補ページから設定
		/// </summary>
		public void SetPageOffset_fromPage()
		{
			// ページのオフセットを設定
			var offset = Mathf.FloorToInt( _page_index / PAGE_OFFSET_NUM );
			// Chooses the group holding the current page, e.g. page 5 lies in group 5/4 = 1.
			SetPageOffset( offset );
		}

		/// <summary>
		/// ページを設定
		/// </summary>
		public void SetPage( int a_page )
		{
			// 現在のページを設定
			_page_index = a_page;

			// ページ更新
			UpdatePage();

			// キャラアイコンの表示
			for( int i = 0; i < _page.Length; i++ )
			{
				// 表示しない
				if( i + _page_offset * PAGE_OFFSET_NUM >= _page_max )
				{
					// Buttons past the last page are hidden.
					_page[i].gameObject.SetActive( false );
				}
				// 表示
				else
				{
					_page[i].gameObject.SetActive( true );
					// The button for the current page is drawn selected, the others as plain page
					// numbers.
					if( i + _page_offset * PAGE_OFFSET_NUM == _page_index )
					{
						_page[i].SetSelect( i + _page_offset * PAGE_OFFSET_NUM );
					}
					else
					{
						_page[i].SetPage( i + _page_offset * PAGE_OFFSET_NUM );
					}
				}
			}

			// ページボタンを設定
			_button_offset_up._invalid_flg = _page_offset <= 0;
			// Next-group is disabled once the offset reaches the last group, e.g. 9 pages give
			// (9-1)/4 = 2.
			_button_offset_down._invalid_flg = _page_offset >= Mathf.FloorToInt( ( _page_max - 1 ) / PAGE_OFFSET_NUM );

			// 必要なアイコンを読み込む
			GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine( LoadCharaIconCoroutine() );
		}
		/// <summary>
		/// Fills the unit pool for the current page from whichever page list the current view uses.
		/// A page with no list hides every unit.
		/// </summary>
		private IEnumerator LoadCharaIconCoroutine()
		{
			// The indicator panel stays up until the icons are loaded and the units are set.
			GameMgr.GetInstance().StartIndicatorPanel(0.5f);

			List<int> chara_list = null;

			if( _is_draw_top_rank_chara )
			{
				if( _top_chara_page_list.ContainsKey( _page_index ) )
				{
					chara_list = _top_chara_page_list[_page_index];
				}
			}
			else
			{
				if( _chara_page_list.ContainsKey( _page_index ) )
				{
					chara_list = _chara_page_list[_page_index];
				}
			}

			if( chara_list != null )
			{
				// データを読み込み
				foreach( var chara_id in chara_list )
				{
					// Icons load under ASSET_KEY, so the wait below also covers any other asset
					// still loading under that key.
					Singleton<GameAssetMgr>.GetInstance().StartLoadAsset_CharaIcon( this, chara_id, 0, 0, ASSET_KEY );
				}
				while(true)
				{
					if( Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset( ASSET_KEY ) )
					{
						break;
					}
					yield return 0;
				}

				// Units beyond the page's character count are hidden; a page longer than the pool
				// leaves its extra characters undrawn.
				for( int i = 0; i < _unit_list.Count; i++ )
				{
					if ( chara_list.Count <= i )
					{
						_unit_list[i].gameObject.SetActive( false );
						continue;
					}

					// ランキング１位のキャラを表示していたら
					if( _is_draw_top_rank_chara )
					{
						// Top-rank entries get their Collider2D switched off and show rank data;
						// candidate entries get it back and show vote counts.
						_unit_list[i].GetComponent<Collider2D>().enabled = false;
						var top_chara_data = _master_data.GetTopRankCharaData( chara_list[i] );
						_unit_list[i].SetTopRankData( chara_list[i], top_chara_data.ranking_id, top_chara_data.rank );
					}
					// 表示していなければ
					else
					{
						_unit_list[i].GetComponent<Collider2D>().enabled = true;
						
						// Characters without a recorded count show 0.
						int vote_num = 0;
						if( _chara_vote_num_data.ContainsKey( chara_list[i] ) )
						{
							vote_num = _chara_vote_num_data[chara_list[i]];
						}

						// 投票オブジェクト初期化
						_unit_list[i].SetVoteData( chara_list[i], vote_num );
					}
					_unit_list[i].gameObject.SetActive( true );
				}
			}
			else
			{
				// No list for this page index, e.g. after a filter leaves nothing, so all units
				// are hidden.
				for( int i = 0; i < _unit_list.Count; i++ )
				{
					_unit_list[i].gameObject.SetActive( false );
				}
			}

			GameMgr.GetInstance().EndIndicatorPanel();

			yield return 0;
		}


		/// <summary>
		/// Shows or hides the list object currently selected in the scroll control, if there is
		/// one.
		/// </summary>
		public void SetListActive( bool a_active )
		{
			var obj = _scroll.GetSelectList();
			if( obj != null )
			{
				obj.SetActive( a_active );
			}
		}


		/// <summary>
		/// キャラリストを並び変える
		/// </summary>
		/// <param name="a_sort">ソートの指定</param>
		/// <param name="a_filter">フィルターの指定</param>
		public void SortCharaList( StdChara.SORT a_sort = StdChara.SORT.NAME_ASC, StdChara.FILTER a_filter = StdChara.FILTER.NONE )
		{
			// Builds the candidate pages: the user's voted characters first, then the rest, each
			// set sorted separately, at most PAGE_NUM per page. It also leaves top-rank mode.
			_is_draw_top_rank_chara = false;

			_chara_page_list.Clear();
			_top_chara_page_list.Clear();

			int idx = 0;
			_chara_list_cnt = 0;

			// ユーザーが投票したキャラリスト
			foreach( var chara_id in StdChara.SortCharaData( a_sort, a_filter, _user_vote_chara_data ) )
			{
				var data = GameMgr.GetInstance().GetCharaMasterData( chara_id );

				// A rarity filter of 0 keeps everything; otherwise only characters with exactly
				// that _rarity stay.
				if( _rarity_narrow > 0 )
				{
					if( _rarity_narrow != data._rarity )
					{
						continue;
					}
				}

				// A page list is created on first use and the index moves on when it fills, e.g.
				// 20 voted and 5 other characters give 18 on page 0 and 7 on page 1.
				if( ! _chara_page_list.ContainsKey( idx ) )
				{
					_chara_page_list[idx] = new List<int>();
				}
				_chara_page_list[idx].Add( chara_id );
				if( _chara_page_list[idx].Count >= PAGE_NUM )
				{
					idx++;
				}
				// Counts only characters that passed the filter; UpdatePage derives the page count
				// from it.
				_chara_list_cnt++;
			}

			// ユーザーが投票したキャラ以外のリスト
			foreach( var chara_id in StdChara.SortCharaData( a_sort, a_filter, _chara_data ) )
			{
				var data = GameMgr.GetInstance().GetCharaMasterData( chara_id );

				if( _rarity_narrow > 0 )
				{
					if( _rarity_narrow != data._rarity )
					{
						continue;
					}
				}

				if( ! _chara_page_list.ContainsKey( idx ) )
				{
					_chara_page_list[idx] = new List<int>();
				}
				_chara_page_list[idx].Add( chara_id );
				if( _chara_page_list[idx].Count >= PAGE_NUM )
				{
					idx++;
				}
				_chara_list_cnt++;
			}
		}

		/// <summary>
		/// 候補１位のキャラリストを表示する
		/// </summary>
		public void DrawTopCharaList()
		{
			// Pages the top-rank set in dictionary order, with the same page size and counter as
			// the candidate lists.
			_is_draw_top_rank_chara = true;

			_chara_page_list.Clear();
			_top_chara_page_list.Clear();

			int idx = 0;
			_chara_list_cnt = 0;

			// 獲得率１位のキャラリスト
			foreach( var data in _top_chara_data.Values )
			{
				if( ! _top_chara_page_list.ContainsKey( idx ) )
				{
					_top_chara_page_list[idx] = new List<int>();
				}
				_top_chara_page_list[idx].Add( data._chara_id );
				if( _top_chara_page_list[idx].Count >= PAGE_NUM )
				{
					idx++;
				}
				_chara_list_cnt++;
			}
		}

		/// <summary>
		/// 投票詳細ダイアログを開く
		/// </summary>
		public IEnumerator OpenDialogVote( int chara_id )
		{
			// Ignores the tap while another load or request holds _loaded false, and holds it
			// false itself until the character is loaded.
			if( ! _loaded )
			{
				yield break;
			}
			_loaded = false;
			GameMgr.GetInstance().StartIndicatorPanel(0.5f);

			// キャラを読み込む
			GameMgr.GetInstance().StartLoad_Chara( ASSET_KEY + "_vote", chara_id, 0, 0 );
			while(true)
			{
				if( Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset( ASSET_KEY + "_vote" ) && ! GameMgr.GetInstance().IsLoading_Chara() )
				{
					break;
				}
				yield return 0;
			}
			GameMgr.GetInstance().EndIndicatorPanel();

			_loaded = true;

			// Passes the ticket's vote value, the tickets held, today's count and the daily limit
			// to the dialog before it opens.
			_dialog_vote.SetTicketData( USE_TICKET_ID, _master_data.GetTicketData( USE_TICKET_ID ).vote_num, _vote_user_data.GetTicketNum( USE_TICKET_ID ), _vote_user_data.today_vote_num, _master_data.GetRankingData().date_vote_max );

			_dialog_vote.Open( chara_id );
		}

		/// <summary>
		/// 投票チケット交換ダイアログを開く
		/// </summary>
		public void OpenDialogChangeVote()
		{
			// 投票チケット交換ダイアログを表示
			_dialog_change_vote.Open( _vote_user_data.fan_point, _vote_user_data.GetTicketNum(USE_TICKET_ID) );
		}

		/// <summary>
		/// レアで絞り込む
		/// </summary>
		public void NarrowCharaDataList()
		{
			// 候補キャラを並び変え
			SortCharaList();

			_page_index = 0;
			SetPageOffset_fromPage();
			// キャラ一覧表示
			SetPage( _page_index );
		}

		/// <summary>
		/// 投票するキャラの設定
		/// </summary>
		public void SetVoteCharaData( int chara_id, int ticket_id, int ticket_num )
		{
			// Records the pending vote that WebVote sends; the data is reset after every vote
			// attempt.
			_multi_vote_chara_data.Set( chara_id, ticket_id, ticket_num );
		}

		/// <summary>
		/// 投票チケットを交換する設定
		/// </summary>
		public void SetChangeVoteData( int ticket_id, int ticket_num )
		{
			// Records the pending exchange that WebBuyTicket sends.
			_multi_buy_ticket_data.Set( ticket_id, ticket_num );
		}

		/// <summary>
		/// マスターデータの取得
		/// </summary>
		public VoteMasterData GetMasterData()
		{
			return _master_data;
		}

		/// <summary>
		/// レアで絞るを設定
		/// </summary>
		public void SetRarityNarrow( int rarity_narrow )
		{
			// 0 means no filter; other values are shown as a star and the value minus one, e.g. 3
			// gives ★2. The lists only change when SortCharaList next runs.
			_rarity_narrow = rarity_narrow;

			string text_tmp = string.Empty;
			if( _rarity_narrow > 0 )
			{
				text_tmp = "★" + ( _rarity_narrow - 1 );
			}
			else
			{
				text_tmp = "すべて";
			}

			_narrow_text.SetText( text_tmp );
		}



		/// <summary>
		/// 投票するボタンを押した
		/// </summary>
		public void PushVoteBtn()
		{
			// Clearing _loaded blocks OpenDialogVote until WebVote finishes.
			_loaded = false;

			StartCoroutine( WebVote() );
		}
		/// <summary>
		/// Starts a ticket exchange and blocks dialog loading until it ends.
		/// </summary>
		public void PushBuyTicketBtn()
		{
			_loaded = false;

			StartCoroutine( WebBuyTicket() );
		}
		/// <summary>
		/// Sends the pending vote, then refreshes the counters and the current page's units from
		/// the response, or shows the server's error. The dialog is closed and the pending data
		/// reset whatever the outcome.
		/// </summary>
		private IEnumerator WebVote()
		{

			// 投票のリクエストを送る
			var query = new Dictionary<string, object>();
			// The query carries the pending vote data plus the ranking and round ids stored by
			// GetDataCoroutine.
			query["vote_chara_data_list"] = _multi_vote_chara_data.GetWebData();
			query["ranking_id"] = _master_data.GetRankingData().ranking_id;
			query["round_id"] = _master_data.GetRankingData().round_id;


			_http_loader.Startup();
			_http_loader.AddRequest( "exe_ranking_vote", Common.GetWebServerURL( "web/ranking_vote/exe_ranking_vote.php" ), query, HttpRequest2.SIMPLE_MODE.NONE );
			_http_loader.StartRequest();

			while( !_http_loader.IsCmpAll() ) 
			{
				yield return 0;
			}

			Dictionary<string, object> ret_data = _http_loader.GetResponceData( "exe_ranking_vote" );
			// Success needs a response whose is_success parses as true; a response without success
			// goes to the error branch, and no response only closes the dialog.
			if( ret_data != null && bool.Parse( ret_data["is_success"].ToString() ) )
			{
				var user_base_data = ret_data["user_base_data"] as Dictionary<string, object>;

				// 本日の投票枚数
				_vote_user_data.today_vote_num = int.Parse(user_base_data["today_vote_num"].ToString());
				// Writes to the VoteData instance that GetDataCoroutine creates when it is
				// missing.
				Singleton<UserDataManager>.GetInstance()._voteData._today_vote_num = int.Parse(user_base_data["today_vote_num"].ToString());

				// 最後に投票した時間
				_vote_user_data.last_vote_time = user_base_data["last_vote_time"].ToString();
				
				// ユーザー所有チケットデータ
				var user_ticket_data = user_base_data["ticket_data"] as Dictionary<string, object>;
				foreach( var data in user_ticket_data.Values )
				{
					var tmp_data = data as Dictionary<string, object>;

					string ticket_id = tmp_data["0"].ToString();
					string ticket_num = tmp_data["1"].ToString();

					_vote_user_data.SetTicket( int.Parse(ticket_id), int.Parse(ticket_num) );
				}

				// 保持しているチケット枚数を設定
				_ticket_text.SetText( Common.GetValueCommaStr( _vote_user_data.GetTicketNum( USE_TICKET_ID ) ) );

				// 　今日まだ投票できる
				_today_ticket_text.SetText( Common.GetValueCommaStr( _master_data.GetRankingData().date_vote_max - _vote_user_data.today_vote_num ) );


				// データを更新
				var vote_chara_data = ret_data["vote_chara_data"] as Dictionary<string, object>;
				foreach( var data in vote_chara_data.Values )
				{
					var chara_data = data as Dictionary<string, object>;

					int chara_id = int.Parse(chara_data["chara_id"].ToString());
					int vote_num = int.Parse(chara_data["vote_num"].ToString());
					if( ! _chara_vote_num_data.ContainsKey( chara_id ) )
					{
						_chara_vote_num_data.Add( chara_id, vote_num );
					}
					_chara_vote_num_data[chara_id] = vote_num;
				}



				// キャラリストを作成しなおす
				List<int> chara_list = _chara_page_list[_page_index];

				// Redraws the current candidate page with the new counts, without reloading icons.
				for( int i = 0; i < _unit_list.Count; i++ )
				{
					if ( chara_list.Count <= i )
					{
						_unit_list[i].gameObject.SetActive( false );
						continue;
					}
					
					int vote_num = 0;
					if( _chara_vote_num_data.ContainsKey( chara_list[i] ) )
					{
						vote_num = _chara_vote_num_data[chara_list[i]];
					}


					// 投票オブジェクト初期化
					_unit_list[i].SetVoteData( chara_list[i], vote_num );
				}


				// The result shows the last entry of the pending data: ticket vote value times
				// tickets used, e.g. 10 votes per ticket times 3 tickets shows 30.
				var vote_chara_data_tmp = _multi_vote_chara_data.GetData();
				int anim_chara_id = 0;
				int anim_vote_num = 0;
				foreach( var data in vote_chara_data_tmp.Values )
				{
					anim_chara_id = data.chara_id;
					anim_vote_num = _master_data.GetTicketData( data.ticket_id ).vote_num * data.ticket_num;
				}

				AudioManager.PlaySe( "se_0107", null, false, null );

				_vote_result_num_text.SetText( Common.GetValueCommaStr( anim_vote_num ) );
				_vote_result_name_text.SetText( GameMgr.GetInstance().GetCharaMasterData( anim_chara_id )._name + "さんに" );
				_vote_result.SetActive( true );
				// The result panel hides itself when its animation reports finished.
				_vote_result.GetComponentInChildren<AnimationCallback>().SetCallbackAnimationFinish( () => 
                                 { 
				                       _vote_result.SetActive( false ); 
			                       } );
			}
			else if( ret_data != null )
			{
				// An error is shown only when its title is not empty; closing it runs AfterError
				// to rebuild the screen from fresh data.
				var error_message = ret_data["error_message"] as Dictionary<string, object>;
				string title_text = error_message["title"].ToString();
				string message_text = error_message["message"].ToString();

				if( title_text != string.Empty )
				{
					_confirm_error.SetText( title_text, message_text );
					_confirm_error.gameObject.SetActive( true );
					_confirm_error.SetFunctionCloseButton( () => StartCoroutine( AfterError() ) );
				}
			}

			// Unblocks the screen before the dialog is closed and the pending vote is reset.
			_loaded = true;

			// ダイアログを閉じる
			_dialog_vote.Off();

			// 投票するキャラのリクエストデータをリセット
			_multi_vote_chara_data.Reset();
		}

		/// <summary>
		/// Exchanges fan points for tickets, updates the counters and shows how many tickets were
		/// gained.
		/// </summary>
		private IEnumerator WebBuyTicket()
		{
			// チケット購入のリクエストを送る
			var query = new Dictionary<string, object>();
			query["ticket_data"] = _multi_buy_ticket_data.GetWebData();
			query["ranking_id"] = _master_data.GetRankingData().ranking_id;
			query["round_id"] = _master_data.GetRankingData().round_id;


			_http_loader.Startup();
			_http_loader.AddRequest( "exe_buy_vote_ticket", Common.GetWebServerURL( "web/ranking_vote/exe_buy_vote_ticket.php" ), query, HttpRequest2.SIMPLE_MODE.NONE );
			_http_loader.StartRequest();

			while( !_http_loader.IsCmpAll() ) 
			{
				yield return 0;
			}

			Dictionary<string, object> ret_data = _http_loader.GetResponceData( "exe_buy_vote_ticket" );
			// Without a response or either required key, the exchange is dropped: the screen is
			// unblocked, the request reset and the dialog closed.
			if( ret_data == null || ! ret_data.ContainsKey( "fan_point" ) || ! ret_data.ContainsKey( "user_ticket_data" ) )
			{
				_loaded = true;
				_multi_buy_ticket_data.Reset();
				_dialog_change_vote.Off();
				yield break;
			}



			// ファンポイント量
			_vote_user_data.fan_point = int.Parse(ret_data["fan_point"].ToString());

			// Kept so the gain can be shown after the new counts arrive.
			var before_ticket_num = _vote_user_data.GetTicketNum( USE_TICKET_ID );

			// ユーザー所有チケットデータ
			var user_ticket_data = ret_data["user_ticket_data"] as Dictionary<string, object>;
			foreach( var data in user_ticket_data.Values )
			{
				var tmp_data = data as Dictionary<string, object>;

				string ticket_id = tmp_data["0"].ToString();
				string ticket_num = tmp_data["1"].ToString();

				_vote_user_data.SetTicket( int.Parse(ticket_id), int.Parse(ticket_num) );

				// Logs each ticket id and count from the response.
				Debug.Log( "ticket_id:" + ticket_id );
				Debug.Log( "ticket_num:" + ticket_num );
			}


			// 更新後の値を設定
			_fan_text.SetText( Common.GetValueCommaStr( _vote_user_data.fan_point ) );
			_ticket_text.SetText( Common.GetValueCommaStr( _vote_user_data.GetTicketNum( USE_TICKET_ID ) ) );
			_today_ticket_text.SetText( Common.GetValueCommaStr( _master_data.GetRankingData().date_vote_max - _vote_user_data.today_vote_num ) );

			_loaded = true;

			// 投票チケットのリクエストデータをリセット
			_multi_buy_ticket_data.Reset();

			// ダイアログを閉じる
			_dialog_change_vote.Off();

			AudioManager.PlaySe( "se_0107", null, false, null );

			// Gain is new count minus old, e.g. 5 tickets becoming 8 shows 3.
			_get_ticket_result_text.SetText( Common.GetValueCommaStr( _vote_user_data.GetTicketNum(USE_TICKET_ID) - before_ticket_num ) );
			_get_ticket_result.SetActive( true );
			_get_ticket_result.GetComponentInChildren<AnimationCallback>().SetCallbackAnimationFinish( () => {
				_get_ticket_result.SetActive( false );
			} );
		}

		/// <summary>
		/// Rebuilds the screen after a vote error: refetches the server data, destroys and
		/// recreates the unit pool, then rebuilds the candidate pages on page 0 and clears the
		/// rarity label.
		/// </summary>
		private IEnumerator AfterError()
		{
			_loaded = false;

			GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine( GetDataCoroutine() );

			// GetDataCoroutine sets _loaded when done.
			while( !_loaded )
			{
				yield return 0;
			}

			// The old units are destroyed and the scroll list emptied, so the new pool fills it
			// from slot 0.
			for( int i = 0; i < _unit_list.Count; i++ )
			{
				Destroy( _unit_list[i].gameObject );
			}

			_unit_list.Clear();

			_list.ClearObjectList();
			_list.ClearRendererList();
			_list.SetNum(0);


			// Cleared again so the wait below tracks the new pool load.
			_loaded = false;

			GameMgr.GetInstance().GetSystemMonobehaviour().StartCoroutine( LoadResourceCoroutine() );

			while( !_loaded )
			{
				yield return 0;
			}

			// Sorts with the current _rarity_narrow; the label is reset to no filter afterwards.
			SortCharaList();

			_page_index = 0;
			SetPageOffset_fromPage();
			SetPage( _page_index );


			// レアリティ絞り込み初期化
			SetRarityNarrow( 0 );
		}
	}
}
