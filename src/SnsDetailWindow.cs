/*
 * Sets up and runs the friend invite dialog. Init shows the invite count and marks reward rows as
 * obtained up to that count. It hides the SNS buttons once every reward is reached, writes the
 * invited friend's reward and the deadline, wires the LINE and Twitter buttons and starts
 * LoadCoroutine to show the reward character. Init must run first, because LoadCoroutine reads
 * _reward_chara_id, which Init sets while parsing rewards. Each button stores _snsType and
 * _sendMessage before posting, and OnResult reads both to pick a web fallback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SnsDetailWindow : ConfirmBase
{
	private readonly string ASSET_KEY = "SnsDetailWindow";

	private static GameObject _objManager;
	
	[SerializeField] private ButtonAction _btnLine;
	[SerializeField] private ButtonAction _btnTwitter;
	[SerializeField] private NaviChara _navi_chara;

	public enum SNS_TYPE
	{
		TWITTER,
		LINE,
	}

	/// <summary>
	/// Last SNS chosen; OnResult depends on it to decide which web share page to open.
	/// </summary>
	private SnsDetailWindow.SNS_TYPE _snsType;

	private static readonly string ExtensionImage = ".png";
	
	private string _sendMessage = "テキスト";
	private string _url = string.Empty;
	/// <summary>
	/// Friend code appended as the code parameter of the invite URL; it is set in Init, so a post
	/// before Init sends an empty code.
	/// </summary>
	private string _userCode = string.Empty;
	
	private int _invite_num = 0;
	
	public void Init( MonoBehaviour a_mono_behaviour )
	{
		_invite_num = Friend.StdFriend.GetUserInviteNum();
		
		var cntGameObj = Common.GetFindGameObj_formPath( gameObject, "Dialog/invite_count/_dytext_invite_count" );
		if( cntGameObj )
		{
			TextUnit textUnit = cntGameObj.GetComponent< TextUnit >();
			textUnit.SetText2( _invite_num.ToString(),0, false );
		}
		
		//招待リストからReward取得
		Dictionary<int, Dictionary<int, string>> _inviteDicData = Friend.StdFriend.GetInviteRewardData();
		Dictionary<int, Dictionary<string,string>> _rewardCharaData = Friend.StdFriend.GetRewardCharaData();
		Dictionary<int, string> _inviteList = new Dictionary<int, string>();
		// Only the first entry of the invite reward data is used, since the loop breaks after one
		// pair; an empty source leaves _inviteList empty, giving zero rows.
		foreach( KeyValuePair<int, Dictionary<int, string>> pair in _inviteDicData )
		{
			_inviteList = pair.Value;
			break;
		}
		
		GameObject  obj_over = Common.GetFindGameObj_formPath( gameObject, "Dialog/text_limitd_over" );
		GameObject  obj_btn = Common.GetFindGameObj_formPath( gameObject, "Dialog/SNS_buttons" );
		int  invite_total = _inviteList.Count;
		
		//上限で非表示
		if( _invite_num >= invite_total )
		{
			if( obj_over )
			{
				obj_over.SetActive( true );
			}
			if( obj_btn )
			{
				obj_btn.SetActive( false );
			}
		}
		else
		{
			if( obj_over )
			{
				obj_over.SetActive( false );
			}
			if( obj_btn )
			{
				obj_btn.SetActive( true );
			}
		}
		
		//リスト
		int idx = 0;
		foreach( KeyValuePair<int, string> pair in _inviteList )
		{
			// Each value is a "|"-separated list of "cmd,item_id,count" triples; the inner loop
			// breaks after its first pass, so only the first triple is shown and idx counts one
			// row per entry.
			List<string> enc_list = Common.SplitText( pair.Value,"|" );			
			foreach( string cmb_list in enc_list )
			{
				List<string> cmb_str = Common.SplitText( cmb_list,"," );
				int cmd = int.Parse( cmb_str[0] );
				int item_id = int.Parse( cmb_str[1] );
				int cnt = int.Parse( cmb_str[2] );
				string item_name = string.Empty;
				// A character reward: the first four digits of the id give the character id
				// (10230005 gives 1023), the count shows as 1, and the last such entry decides
				// which character LoadCoroutine shows.
				if( cmd == 1 )	//チャーラ
				{
					string chara_set = item_id.ToString();
					chara_set = chara_set.Substring( 0,4 );
					int chara_id = int.Parse( chara_set );
					if( _rewardCharaData[chara_id] != null )
					item_name = _rewardCharaData[chara_id]["name"];
					_reward_chara_id = chara_id;
					cnt = 1;
				}
				else if( cmd == 2 )	//アイテム
				{
					ItemManager.ItemData itemData = ItemManager.GetItemData ( item_id );
					item_name = itemData._item_name;
				}
				// Rows are found by position as unit_0, unit_1 and so on; a row missing from the
				// prefab is skipped.
				GameObject itemptr = Common.GetFindGameObj_formPath( gameObject, "Dialog/RewardList/unit_"+idx.ToString()+"/_dytext_item_name" );
				if( itemptr )
				{
					TextUnit textUnit = itemptr.GetComponent< TextUnit >();
					textUnit.SetText2( item_name+"× "+cnt.ToString(),0, false );
				}
				GameObject ifObj = Common.GetFindGameObj_formPath( gameObject, "Dialog/RewardList/unit_"+idx.ToString()+"/_if_get" );
				if( ifObj )
				{
					ifObj.SetActive( false );
					// Rows whose index is below the invite count are marked obtained, e.g. 2
					// invites mark unit_0 and unit_1.
					if( _invite_num > idx )
					{
						ifObj.SetActive( true );
					}
				}
				break;
			}
			idx++;
		}
		
		//コードデータから経過時間と報酬アイテム
		Dictionary<string,object> resData = Friend.StdFriend.GetInviteCodeData();
		if( resData != null )
		{
			if( resData.ContainsKey("reward" ) )
			{
				string addComment = "招待されたお友達にも#YELLOW#";
				string addItem = string.Empty;
				string comment = "#COLOR#をプレゼント!";
				string reward = resData["reward"].ToString();
				// Unlike the list above, every triple is used here; names are joined with "、" and
				// each count uses "#,0", so 1500 shows as 1,500.
				List<string> enc_list = Common.SplitText( reward,"|" );
				int iCount = 0;
				foreach( string cmb_list in enc_list )
				{
					List<string> cmb_str = Common.SplitText( cmb_list,"," );
					int cmd = int.Parse( cmb_str[0] );
					int item_id = int.Parse( cmb_str[1] );
					int cnt = int.Parse( cmb_str[2] );
					string item_name = string.Empty;
					if( iCount >= 1 )	addItem += "、";
					
					ItemManager.ItemData buf_data = ItemManager.GetItemData( item_id );
					item_name = buf_data._item_name;
					
					addItem = addItem+item_name+"×"+cnt.ToString( "#,0" );
					iCount++;
				}
				
				GameObject textptr = Common.GetFindGameObj_formPath( gameObject, "Dialog/Explain/_dytext_friend_reward" );
				if( textptr )
				{
					TextUnit textUnit = textptr.GetComponent< TextUnit >();
					// With more than one item a different closing text is used.
					if( iCount > 1 )	comment = "#COLOR#＠をプレゼント!";
					string allText = addComment+addItem+comment;
					textUnit.SetText2( allText,0, false );
				}
			}
			if( resData.ContainsKey("end_time" ) )
			{
				string endTime = resData["end_time"].ToString();
				DateTime dateTime = TimeManager.String2DateTime( endTime );
				// Builds "yyyy/MM/dd HH:mm" by hand, padding each part to two digits, then appends
				// the "まで" suffix.
				endTime = dateTime.Year.ToString().PadLeft(2,'0')+"/";
				endTime = endTime + dateTime.Month.ToString().PadLeft(2,'0')+"/";
				endTime = endTime + dateTime.Day.ToString().PadLeft(2,'0')+" ";
				endTime = endTime + dateTime.Hour.ToString().PadLeft(2,'0')+":";
				endTime = endTime + dateTime.Minute.ToString().PadLeft(2,'0');
				endTime = endTime + "まで";
					
				GameObject textptr = Common.GetFindGameObj_formPath( gameObject, "Dialog/TimeLimit/_dytext_limitdate" );
				if( textptr )
				{
					TextUnit textUnit = textptr.GetComponent< TextUnit >();
					textUnit.SetText2( endTime,0, false );
				}
			}
		}
		
		int code_total = ( resData != null ) ? resData.Count : 0;
		_userCode = Friend.StdFriend.getUserFriendCode();
		_sendMessage = "ビーナスイレブンびびっど！今すぐはじめよう！インストール";
		_url = "http://web.example/page/php/web/code/invite.php";
		
		if ( _btnLine )
		{
			// The post text is fetched from GetSnsPostsText at click time, replacing the message
			// set above.
			_btnLine.SetActionFunction( delegate() {
				_snsType = SnsDetailWindow.SNS_TYPE.LINE;
				_sendMessage = Friend.StdFriend.GetSnsPostsText( _snsType );
				OnPostLine( _sendMessage );
			} );
		}
		if( _btnTwitter  )
		{
			_btnTwitter.SetActionFunction( delegate() {
				_snsType = SnsDetailWindow.SNS_TYPE.TWITTER;
				_sendMessage = Friend.StdFriend.GetSnsPostsText( _snsType );
				OnPostTwitter( _sendMessage );
			} );
		}
		
	
		// Runs on the caller's MonoBehaviour rather than on this window.
		a_mono_behaviour.StartCoroutine( LoadCoroutine( a_mono_behaviour ) );

	}
	
	int _reward_chara_id = 0;
	/// <summary>
	/// Keys of characters this window has already loaded; a repeated Init for the same character,
	/// pose and costume skips the load and the indicator.
	/// </summary>
	List<string> _loaded_chara = new List<string>();
	
	private IEnumerator LoadCoroutine( MonoBehaviour a_mono_behaviour )
	{
		int pose = 0;
		int costume = 0;
		
		Dictionary<int, Dictionary<string,int>> chara_setting_data = Friend.StdFriend.GetRewardCharaSettingData();
		// Pose and costume stay 0 when the character has no setting or lacks either key.
		if( chara_setting_data.ContainsKey( _reward_chara_id ) )
		{
			if( chara_setting_data[_reward_chara_id].ContainsKey("pose") )
			{
				pose = chara_setting_data[_reward_chara_id]["pose"];
			}
			
			if( chara_setting_data[_reward_chara_id].ContainsKey("costume") )
			{
				costume = chara_setting_data[_reward_chara_id]["costume"];
			}
		}

		string key = StdChara.CharaFormat( _reward_chara_id, pose, costume );
		if( ! _loaded_chara.Contains( key ) )
		{
			// The navi character stays hidden and the indicator stays up until IsLoading_Chara
			// turns false; both are restored after SetChara.
			_navi_chara.gameObject.SetActive( false );

			// キャラ設定開始
			GameLib.GameMgr.GetInstance().StartIndicatorPanel();
			Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Chara( a_mono_behaviour, _reward_chara_id, pose, costume, ASSET_KEY+"_"+key );
			while( GameLib.GameMgr.GetInstance().IsLoading_Chara() )
			{
				yield return 0;
			}
			
			_loaded_chara.Add( key );
			
			_navi_chara._chara.ClearSpriteCache();
			_navi_chara.SetChara
			(
				_reward_chara_id,
				pose,
				costume,
				StdChara.FACE.BASIC
			);

			_navi_chara.gameObject.SetActive( true );
			
			GameLib.GameMgr.GetInstance().EndIndicatorPanel();
		}
		else
		{
			// Already loaded, so the character is set directly, with two extra false arguments and
			// no loading step.
			_navi_chara._chara.ClearSpriteCache();
			_navi_chara.SetChara
			(
				_reward_chara_id,
				pose,
				costume,
				StdChara.FACE.BASIC,
				false,
				false
			);
		}
	}
	
	/// <summary>
	/// twitter
	/// </summary>
	/// <param name="message">投稿メッセージ</param>
    public void OnPostTwitter(string message)
	{
		// _url is rebuilt from the web page URL on every post, so parameters do not pile up across
		// clicks. The first parameter uses "?" or "&" depending on whether a query exists, and
		// later ones always take "&". Example: a base with no query becomes
		// base?id=5&param=1&code=ABC.
		_url = Friend.StdFriend.GetWebPageUrl();
		int eventId = Friend.StdFriend.twitter_event_id;
		int param = 0;
		param = 1;
		if( _url.IndexOf("?") != -1 )
		_url = _url+"&id="+eventId.ToString();
		else
		_url = _url+"?id="+eventId.ToString();
		if( _url.IndexOf("?") != -1 )
		_url = _url+"&param="+param.ToString();
		else
		_url = _url+"?param="+param.ToString();
		if( _url.IndexOf("?") != -1 )
		_url = _url+"&code=" + _userCode;
		else
		_url = _url+"?code=" + _userCode;

		string subject = string.Empty;
		
		// Twitter receives the message and the URL as separate arguments, while the LINE path
		// joins them into one text.
		SWorker.SocialWorker.PostTwitter( message, _url, subject, OnResult );
    }

	/// <summary>
	/// line
	/// </summary>
	/// <param name="message">投稿メッセージ</param>
    public void OnPostLine(string message)
    {
		_url = Friend.StdFriend.GetWebPageUrl();
		int eventId = Friend.StdFriend.line_event_id;
		int param = 0;
		param = 1;
		if( _url.IndexOf("?") != -1 )
		_url = _url+"&id="+eventId.ToString();
		else
		_url = _url+"?id="+eventId.ToString();
		if( _url.IndexOf("?") != -1 )
		_url = _url+"&param="+param.ToString();
		else
		_url = _url+"?param="+param.ToString();
		if( _url.IndexOf("?") != -1 )
		_url = _url+"&code=" + _userCode;
		else
		_url = _url+"?code=" + _userCode;
		
		string subject = string.Empty;
		
        SWorker.SocialWorker.PostLine(message+_url, subject, OnResult);
    }

	/// <summary>
	/// メッセージ送信結果確認用
	/// </summary>
	/// <param name="res">投稿の成功ステータス</param>
    public void OnResult(SWorker.SocialWorkerResult res)
	{
		string result = string.Empty;
		
    	// Only NotAvailable does more than log: it opens the chosen service's web share page with
    	// the message and URL escaped into the query.
    	switch (res)
		{                                 
			case SWorker.SocialWorkerResult.Success:
			result = "Result : Success";
				break;
			case SWorker.SocialWorkerResult.NotAvailable:
			result = "Result : NotAvailable";
				switch( _snsType)
				{
					case SnsDetailWindow.SNS_TYPE.LINE:
						// LINEアプリを起動するためのURLスキーム
						Application.OpenURL("http://line.me/R/msg/text/?" + WWW.EscapeURL((_sendMessage+_url) , System.Text.Encoding.UTF8));
						break;
					case SnsDetailWindow.SNS_TYPE.TWITTER:
						Application.OpenURL ("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL ((_sendMessage+_url)));
						break;
				}
				break;
			case SWorker.SocialWorkerResult.Error:
			result = "Result : Error";
				break;
		}
		
		// Every outcome ends with this log; an unlisted result logs an empty result string.
		Common.Log2( result+" sns_type : "+_snsType.ToString(), 1 );
    }
}
