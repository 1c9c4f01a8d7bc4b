/*
 * Runs a PIN-based Twitter sign-in, records the link on the game server and posts tweets, with the
 * request and access tokens as shared state. StartGetRequestTokenAndPinCodePage_Coroutine must run
 * first: it stores the request token and opens the authorization page.
 * StartGetAccessToken_Coroutine then trades that token and the user's PIN for an access token and
 * registers it with the server. ClearData_Coroutine unregisters and drops the tokens.
 * PostTweetText signs in through a dialog when needed, asks for confirmation, posts, and leaves
 * its outcome in flags read through IsCancel and IsTweetSuccess.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TwitterMgr : Singleton<TwitterMgr>
{
	public const string	CONSUMER_KEY	= "YOUR_CONSUMER_KEY";
	public const string	CONSUMER_SECRET	= "YOUR_CONSUMER_SECRET";

	// 重複ステータス
	// https://dev.twitter.com/overview/api/response-codes
	const int STATUS_CODE_DUPLICATE = 187;

	Twitter.RequestTokenResponse	m_RequestTokenResponse;
	Twitter.AccessTokenResponse		m_AccessTokenResponse;

	bool	_is_tweet_success;
	bool	_is_cancel;
	/// <summary>
	/// When true, a failed post whose error body carries code STATUS_CODE_DUPLICATE still counts as
	/// success. SetStatusDuplicateSuccess changes this value.
	/// </summary>
	bool	_is_status_duplicate_success	= true;		// 基本的に「重複でも成功」とみなす

	//--------------------------------------------------------
	public IDictionary<string, object> CreateDictionary()
	{
		// Only the access token is saved. An empty table means signed out, and SetMetaData reads
		// it back that way.
		Dictionary<string, object>		tbl = new Dictionary<string, object>();
	
		if (m_AccessTokenResponse != null) {
			tbl.Add("AccessTokenResponse", m_AccessTokenResponse.CreateDictionary());
		}
		
		return tbl;
	}
	
	//--------------------------------------------------------
	// テーブル => 復元
	//--------------------------------------------------------
	public void SetMetaData(IDictionary<string, object> meta_obj)
	{
		// Cleared first, so restoring a table without the key signs the user out instead of
		// keeping an earlier token.
		m_AccessTokenResponse	= null;
		
		if (meta_obj.ContainsKey("AccessTokenResponse")) {
			m_AccessTokenResponse	= new Twitter.AccessTokenResponse();
			m_AccessTokenResponse.SetMetaData((IDictionary<string, object>)meta_obj["AccessTokenResponse"]);
		}

	}

	//---------------------------------------------------
	// アクセス
	//---------------------------------------------------
	public Twitter.AccessTokenResponse GetAccessToken()
	{
		return(m_AccessTokenResponse);
	}

	//---------------------------------------------------
	// Twitter							アクセストークンを開始
	//---------------------------------------------------
	public IEnumerator StartGetAccessToken_Coroutine(MonoBehaviour mono, string pin_code)
	{
		// The old access token is dropped before the request-token check, so calling this without
		// a request token leaves the user unlinked.
		m_AccessTokenResponse = null;
		
		bool	is_cmp	= false;
		
		if (m_RequestTokenResponse == null) {
			yield break;
		}

		// The loop below also waits for is_cmp, so the method continues only after the callback
		// has stored or rejected the response.
		yield return(mono.StartCoroutine(Twitter.API.GetAccessToken(CONSUMER_KEY, CONSUMER_SECRET, m_RequestTokenResponse.Token, pin_code, (bool success, Twitter.AccessTokenResponse response) => {
			m_AccessTokenResponse	= null;
			is_cmp					= true;
			
			if (success) {
				m_AccessTokenResponse	= response;
			}
		})));
		
		while(!is_cmp) {
			yield return(null);
		}
		
		if (m_AccessTokenResponse == null) {
			yield break;
		}
		
		//--- 認証が出来たので、DBに登録
		HttpLoader http_loader = new HttpLoader();
		
		http_loader.Startup();
		
		// Twitter連携処理開始
		http_loader.AddRequest("exe_twitter",
						       Common.GetWebServerURL("web/user/exe_set_twitter_data.php"),
						       new Dictionary<string, object> {
									{"user_id",				UserData.GetUserId()},
									{"twitter_user_id",		m_AccessTokenResponse.UserId},
									{"twitter_user_name",	m_AccessTokenResponse.ScreenName},
									{"is_delete",			0}
						       },
						       HttpRequest2.SIMPLE_MODE.NONE,
						       true
						       );

		http_loader.StartRequest();
		
		while(!http_loader.IsCmpAll()) {
			yield return(null);
		}
		
		// If server registration fails, both tokens are cleared and sign-in must restart from the
		// request-token step.
		if (http_loader.IsError()) {
			ClearData();
		}
	}
						
	//---------------------------------------------------
	// Twitter							トークン and PinCode入力画面、起動
	//---------------------------------------------------
	public IEnumerator StartGetRequestTokenAndPinCodePage_Coroutine(MonoBehaviour mono)
	{
		yield return(null);
		
		m_RequestTokenResponse	= null;
		
		bool	is_cmp	= false;
		
		// Unlike the access-token call, this coroutine is not yielded, so the is_cmp loop below is
		// the only wait for the callback.
		mono.StartCoroutine(Twitter.API.GetRequestToken(CONSUMER_KEY, CONSUMER_SECRET, (bool success, Twitter.RequestTokenResponse response) => {
			is_cmp	= true;
			if (success) {
				m_RequestTokenResponse	= response;
			}
		}));
		
		while(!is_cmp) {
			yield return(null);
		}
		
		// On failure m_RequestTokenResponse stays null, no page opens, and IsRequestToken reports
		// false.
		if (m_RequestTokenResponse != null) {
			// トークン通知URLを取得
			Twitter.API.OpenAuthorizationPage(m_RequestTokenResponse.Token);
		}
	
	}

	//--------------------------------------------------
	void ClearData()
	{
		m_AccessTokenResponse	= null;
		m_RequestTokenResponse	= null;
	}
	
	//--------------------------------------------------
	public IEnumerator ClearData_Coroutine()
	{
		GameLib.GameMgr game_mgr	= GameLib.GameMgr.GetInstance();
		
		// インジゲーター表示
		game_mgr.StartIndicatorPanel(0.5f);
		
		// 連携済みで有れば解除処理
		if (IsAccessToken()) {
			
			// Unlinking sends the same request as registration, but with is_delete set to 1.
			HttpLoader http_loader = new HttpLoader();
		
			http_loader.Startup();
			
			// Twitter連携処理開始
			http_loader.AddRequest("exe_twitter",
								   Common.GetWebServerURL("web/user/exe_set_twitter_data.php"),
								   new Dictionary<string, object> {
										{"user_id",				UserData.GetUserId()},
										{"twitter_user_id",		m_AccessTokenResponse.UserId},
										{"twitter_user_name",	m_AccessTokenResponse.ScreenName},
										{"is_delete",			1}
								   },
								   HttpRequest2.SIMPLE_MODE.NONE,
								   true
								   );

			http_loader.StartRequest();
			
			while(!http_loader.IsCmpAll()) {
				yield return(null);
			}
			
			// エラー発生で有れば終了(エラーでも実行する場合は回避する)
			if (http_loader.IsError()) {
				// On a server error the local tokens are kept, so the account still reads as
				// linked. The indicator is closed on this path and on the normal path.
				game_mgr.EndIndicatorPanel();
				yield break;
			}
		}

		// データを全削除
		ClearData();

		// インジゲーター削除
		game_mgr.EndIndicatorPanel();
	}
	
	//---------------------------------------------------
	// アクセストークンかどうか
	//---------------------------------------------------
	public bool IsAccessToken()
	{
		if (m_AccessTokenResponse == null) {
			return(false);
		}
		
		// A token object that reports itself empty also counts as not linked.
		if (m_AccessTokenResponse.IsEmpty()) {
			return(false);
		}
		
		return(true);
	}

	//---------------------------------------------------
	// リクエストトークンかどうか
	//---------------------------------------------------
	public bool IsRequestToken()
	{
		return(m_RequestTokenResponse != null);
	}
	
	//---------------------------------------------------
	// Tweetできる状態か
	//---------------------------------------------------
	public bool IsReadyTweet()
	{
		return(IsAccessToken());
	}
	
	//---------------------------------------------------
	// テキストのツイート
	//---------------------------------------------------
	// パターン
	//（1）表示処理・・・・・・・・・・・・＝＞Success
	//（2）表示・キャンセル・・・・・・・・＝＞Cancel
	//（3）表示・重複エラー・・・・・・・・＝＞Success
	public IEnumerator PostTweetText(MonoBehaviour mono, string text, string conf_text=null, string conf_text_sub="", GameObject parent_obj=null)
	{
		// Both flags are reset on entry. Afterwards, cancel true means the user never signed in or
		// declined. Cancel false with success false means the post itself failed.
		_is_tweet_success	= false;
		_is_cancel			= false;
		
		// テキストが無い場合は、同じとする
		if (conf_text == null) {
			conf_text	= text;
		}

		// 未認証の場合は認証する
		if (IsAccessToken() == false) {
			// The dialog runs the whole sign-in. Its result is checked afterwards through
			// IsReadyTweet, not read from the dialog.
			TwitterConnectionDlg dlg	= TwitterConnectionDlg.CreateTwitterConnectionDlg(parent_obj, true);
			
			yield return(mono.StartCoroutine(dlg.StartConnection_Coroutine(mono, true)));
			
			dlg.Delete();
		}

		// 未認証ならキャンセル
		if (IsReadyTweet() == false) {
			_is_cancel	= true;
			yield break;
		}

		// Tweet確認画面
		GameObject	src_tweet_dlg_obj	= Resources.Load<GameObject>("Prefabs/TwitterConnection/TweetDlg_VH100");
		GameObject	tweet_dlg_obj		= UnityEngine.Object.Instantiate(src_tweet_dlg_obj);

		if (parent_obj != null) {
			// Passing false keeps the prefab's local layout under the parent instead of preserving
			// its world position.
			tweet_dlg_obj.transform.SetParent(parent_obj.transform, false);
		}
		
		TweetDlg	tweet_dlg		= Common.Add_OR_GetComponent<TweetDlg_VH100>(tweet_dlg_obj);
		
		// The confirmation shows conf_text and conf_text_sub, but the post below sends text, so
		// the shown and posted text may differ.
		tweet_dlg.SetTweetMsg(conf_text);
		tweet_dlg.SetTweetMsgSub(conf_text_sub);
		
		yield return(mono.StartCoroutine(tweet_dlg.StartTweetConfirmationCoroutine()));
		
		// The dialog is deleted on both branches. Declining sets cancel and posts nothing.
		if (tweet_dlg.IsPostOk() == false) {
			tweet_dlg.Delete();

			_is_cancel	= true;
			yield break;
		}
	
		tweet_dlg.Delete();

		bool	is_tweet_cmp	= false;

		// Success is decided in the callback: either a plain success, or a duplicate-status
		// failure while _is_status_duplicate_success is set.
		yield return(mono.StartCoroutine(Twitter.API.PostTweet2(text, TwitterMgr.CONSUMER_KEY, TwitterMgr.CONSUMER_SECRET, m_AccessTokenResponse, (bool success, WWW www) => {
			is_tweet_cmp	= true;

			if (success) {
				// Tweet成功
				_is_tweet_success	= true;
			}
			else if (_is_status_duplicate_success == true && IsErrorStatus_CodeDuplicate(www) == true) {
				// 重複ステータスなら成功とする（コード「187」）
				_is_tweet_success	= true;
			}
			else {
				_is_tweet_success	= false;
			}
		})));

		while(!is_tweet_cmp) {
			yield return(null);
		}
		
		// 一応処理ずらし
		yield return(null);
	}
	
	//-------------------------------------------------------------
	private bool IsErrorStatus_CodeDuplicate(WWW www)
	{
		// データ無し
		if (www == null) {
			return(false);
		}
		
		// エラー無し
		if (string.IsNullOrEmpty(www.error)) {
			// Only a response that has both an error and a body is parsed. The body's errors entry
			// must convert to a table whose entries are tables, and each entry is checked for a
			// code.
			return(false);
		}

		// テキストがない
		if (string.IsNullOrEmpty(www.text)) {
			return(false);
		}
		
		// Json解析
		LitJson.JsonData	json	= LitJson.JsonMapper.ToObject(www.text);
		
		Dictionary<string, object>	tbl	= Common.JsonData2DictionaryEx(json);
		
		if (tbl == null) {
			return(false);
		}
		
		if (tbl != null && tbl.ContainsKey("errors") == false) {
			return(false);
		}
		
		Dictionary<string, object>	error_tbl	= tbl["errors"] as Dictionary<string, object>;
		
		if (error_tbl == null) {
			return(false);
		}
		
		foreach(KeyValuePair<string, object> pair in error_tbl) {
			Dictionary<string, object>	error	= pair.Value as Dictionary<string, object>;
			
			if (error == null) {
				continue;
			}
			
			// 重複ステータスエラー？
			if (error.ContainsKey("code")) {
				int	ercode;

				// The code is compared through its string form, so a numeric 187 and the text
				// "187" both match.
				if (int.TryParse(error["code"].ToString(), out ercode)) {
					if (ercode == STATUS_CODE_DUPLICATE) {
						return(true);
					}
				}
			}
		}
	
		return(false);
	}

	//-------------------------------------------------------------
	// コード「187」（重複エラー）が発生した場合にも、成功画面を出す場合は有効化
	public void SetStatusDuplicateSuccess(bool val)
	{
		_is_status_duplicate_success	= val;
	}
	
	//-------------------------------------------------------------
	// Tweetキャンセル
	//-------------------------------------------------------------
	public bool IsCancel()
	{
		return(_is_cancel);
	}
	
	//-------------------------------------------------------------
	// Tweet成功
	//-------------------------------------------------------------
	public bool IsTweetSuccess()
	{
		return(_is_tweet_success);
	}
}
