using UnityEngine;

/// <summary>
/// Page-number button; it stores a zero-based page and displays it one-based.
/// </summary>
public class VotePage : ButtonAction
{
//prm
	[SerializeField] private GameObject _obj_select;
	[SerializeField] private TextUnit _text_page;

	private int _page;


//func
	public void Init( RankingVote.VoteManager a_parent ){

		//デフォルトを選択可能な状態に初期化する
		SetDecisionState( State.NONE );

		//自分が押された時の処理を登録
		SetActionFunction( delegate() {
			// Reads _page when clicked, not when Init runs, so the page set later by SetPage is
			// the one sent.
			a_parent.SetPage( _page );
		});
	}


	/// <summary>
	/// 表示するページをセットする
	/// </summary>
	public void SetPage( int a_page ){

		//ページセット
		_page = a_page;

		//選択中に出るオブジェクトを非表示
		_invalid_flg = false;
		// Clearing _invalid_flg makes the button clickable again after an earlier SetSelect.
		_obj_select.SetActive( false );

		//ページ表記は表示
		_text_page.gameObject.SetActive( true );
		// Zero-based page 0 is shown as "1".
		_text_page.SetText( (a_page+1).ToString() , 0);
	}

	/// <summary>
	/// 選択中の状態にする
	/// </summary>
	public void SetSelect( int a_page = -1 ){

		//選択できない状態にして、選択用のオブジェクトを表示
		_invalid_flg = true;
		// The selected page is made unclickable so it cannot be chosen again.
		_obj_select.SetActive( true );

		//ページをセットされているなら、ページ数を表示
		if( a_page != -1 )
		{
			_text_page.gameObject.SetActive( true );
			_text_page.SetText( (a_page+1).ToString() , 0);
		}
	}

	// ---------------------------------------

	void Awake(){
		base.Awake();
	}

	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
	}
}
