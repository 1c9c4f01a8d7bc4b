/*
 * Turns a button into a character card that works in one of two modes. SetVoteData shows the icon
 * with a touch frame, shows the player's vote count when above 0, and opens the vote dialog for
 * the character on click. SetTopRankData shows the icon with a no-touch frame and the champion
 * banner with the round number and the matching rank case, and replaces the click action with one
 * that does nothing. Init must run first, since it looks up the banner's text and case children
 * that both modes use.
 */
using System.Collections.Generic;
using UnityEngine;

public class VoteUnit : ButtonAction
{
//prm

	[SerializeField] private ObjectIcon _icon;		//!< キャラアイコン

	[SerializeField] private GameObject _champ;		//!< 優勝時のオブジェクト
	[SerializeField] private GameObject _vote;		//!< 投票中のオブジェクト

	private GameObject _obj_icon;				//!< アイコンオブジェクト
	private int _chara_id;						//!< キャラのID

	private TextUnit _champ_ranking_id_text;	//!< "第n回"表記
	/// <summary>
	/// Filled in Init in rank order, so index 0 is the first-place case, 1 second and 2 third.
	/// </summary>
	private List<GameObject> _champ_rank_list = new List<GameObject>();	//!< 順位ごとのバナー

	private TextUnit _vote_num_text;	//!< 投票数


//func
	// ---------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		//アイコン生成
		_icon.SetLayer( "List", "middle", 30 );
		_icon.gameObject.SetActive( true );
		AddSpriteRenderer( _icon.GetIconRenderer() );

		//クリックイベント停止状態に初期化する
		SetDecisionState( State.NONE );

		//クリックイベント有りの状態にする
		_invalid_flg = false;

		//優勝時に描画するバナー
		_champ_ranking_id_text = Common.GetFindGameObj( _champ, "_dytext_num" ).GetComponent<TextUnit>();
		_champ_rank_list.Add( Common.GetFindGameObj( _champ, "_case_1" ) );	//1位優勝
		_champ_rank_list.Add( Common.GetFindGameObj( _champ, "_case_2" ) );	//2位優勝
		_champ_rank_list.Add( Common.GetFindGameObj( _champ, "_case_3" ) );	//3位優勝

		//投票時に描画するバナー
		_vote_num_text = Common.GetFindGameObj( _vote, "_dytext_num" ).GetComponent<TextUnit>();
	}

	// ---------------------------------------
	/// <summary>
	/// 投票データをセットする
	/// </summary>
	public void SetVoteData( int chara_id, int vote_num = 0 )
	{
		//投票データをセットする処理
		_chara_id = chara_id;
		// The master data supplies only the name shown under the icon.
		GameLib.CharaMasterData cara_data = GameLib.GameMgr.GetInstance().GetCharaMasterData( chara_id );
		_icon.SetIcon( ObjectIcon.TYPE.CHARA, ObjectIcon.SIZE.SIZE_120, _chara_id, 0, 0, ObjectIcon.FRAME.TOUCH );
		_icon.SetParam( ObjectIcon.PARAM.NAME, cara_data._name );

		//自分が投票したキャラかどうか
		if( vote_num > 0 )
		{
			_vote.SetActive( true );	//投票したキャラの場合は、自分が投票した数を描画する。
			_vote_num_text.SetText( Common.GetValueCommaStr( vote_num ) + "票", 0);
		}else{
			_vote.SetActive( false );	//投票年はしていないキャラ
		}

		//優勝バナーの方は非表示にする
		_champ.SetActive( false );

		//クリック時のイベント設定(投票POPUPを開く)
		SetActionFunction( delegate() {
			// The current CommonManager.Instance has to be a RankingVote.VoteManager, or the cast
			// throws when the card is clicked.
			StartCoroutine( ((RankingVote.VoteManager)CommonManager.Instance).OpenDialogVote( _chara_id ) );
		});
	}

	// ---------------------------------------
	/// <summary>
	/// 最終順位のデータをセットする
	/// </summary>
	// chara_id -> 投票したキャラ, ranking_id -> 何回目のランキングか, rank -> 順位
	public void SetTopRankData( int chara_id, int ranking_id, int rank )
	{
		//優勝時の処理
		_chara_id = chara_id;
		GameLib.CharaMasterData cara_data = GameLib.GameMgr.GetInstance().GetCharaMasterData( chara_id );
		_icon.SetIcon( ObjectIcon.TYPE.CHARA, ObjectIcon.SIZE.SIZE_120, _chara_id, 0, 0, ObjectIcon.FRAME.NOT_TOUCH );
		_icon.SetParam( ObjectIcon.PARAM.NAME, cara_data._name );

		//優勝バナーの表示
		_champ.SetActive( true );
		// The round number is written as 第n回: ranking_id 5 gives 第5回.
		_champ_ranking_id_text.SetText( "第" + ranking_id.ToString() + "回", 0);
		_champ_ranking_id_text.gameObject.SetActive( true );

		for( int i = 0; i < _champ_rank_list.Count; ++i )
		{
			// A rank outside 1 to 3 leaves every case hidden.
			bool is_active = (i == rank -1);	//i=0(1位表記のバナー)はrank=1の時に表示
			_champ_rank_list[i].SetActive( is_active );
		}

		//投票中のバナーを非表示にしておく
		_vote.SetActive( false );

		//クリック時のイベント設定
		SetActionFunction( delegate() {
		});
	}
}
