/*
 * Shows a prompt asking the user to post a review, with buttons to write one, close it, put it
 * off, or open the contact form. Writing starts a reward request, records that the user went to
 * review both through ConfirmReviewModel and as a user-data field, opens the store page, then
 * hides the mask and closes; the close and later buttons only hide the mask and close. The contact
 * button builds a contact-page address with the user id, platform number and client version as
 * query parameters and opens it, leaving the prompt open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Confirm_Review
{
	/// <summary>
	/// レビュー促し画面.
	/// </summary>
    public class ConfirmReview : ConfirmBase 
	{
		//----------------------------------------
		// 内部定数
		private const string CONFIRM_REVIEW_TEXT = "";
	    
	    [SerializeField]
	    private ButtonAction _button_write;
	    [SerializeField]
	    private ButtonAction _button_ato;
	    [SerializeField]
	    private ButtonAction _button_contact;
	    [SerializeField]
	    private	TextUnit _confirm_text;
		//----------------------------------------
		
		static private HttpLoader _http_loader;
		
		/// <summary>
		/// 初期化
		/// </summary>
		public override void Awake()
		{
			base.Awake();

			//書く
	        _button_write.SetActionFunction( delegate() {
	            
				this.GetCofirmReviewReward();
				// 不正防止
				ConfirmReviewModel.updateGoReview();
				
				// Sets go_review to 1 in the user data, alongside the model update above.
				Dictionary<string, object> gonerviewInfo = new Dictionary<string, object>();
				gonerviewInfo["go_review"] = 1;
				UserData.UpdSetUserData(gonerviewInfo);
				
	            Application.OpenURL("https://play.google.com/");
	            _obj_mask.SetActive(false);

	            this.Off();
	        } );
			
			// 今はやめておく
			_button_close.SetActionFunction(delegate() {
				_obj_mask.SetActive(false);
				this.Off();
			});		        
			//後で
	        _button_ato.SetActionFunction( delegate() {
	            _obj_mask.SetActive(false);
	            this.Off();
	        } );
	         //問い合わせ
	        _button_contact.SetActionFunction( delegate() {
	        	
				// Mouse見た目処理
				_button_contact.OnMouseExit();
				
				// 問い合わせURL
				string user_id = UserData.GetUserId().ToString();
				string client_version = Common.GetBinVersion();
				string platform = ((int)Common.GetPlatformType()).ToString();
				
				string contact_url = "";
				
				contact_url = Common.GetWebPageServerURL("web/contact/contact_input.php");
				contact_url = Common.AddURLGetQuery(contact_url, "c_type=" + (int)CommonPages.CONTACT_TYPE.CONTACT);
				contact_url = Common.AddURLGetQuery(contact_url, "id=" + user_id);
				contact_url = Common.AddURLGetQuery(contact_url, "platform=" + WWW.EscapeURL(platform));
				contact_url = Common.AddURLGetQuery(contact_url, "version=" + client_version);
				
				Application.OpenURL(contact_url);
	        } );

	        _confirm_text.SetText( string.Empty );
        }
        
        /// <summary>
        /// クリックして書くと特典
        /// </summary>
        private void GetCofirmReviewReward()
        {
	        // Started by method name, so the string must match the coroutine's name exactly; a
	        // rename is not caught at compile time.
	        StartCoroutine("ReviewReward");
        }

		/// <summary>.
		/// 特典付与のためのAPIコール
		/// </summary>
		private IEnumerator ReviewReward()
        {
	        Dictionary<string, object> set_query = new Dictionary<string, object>();
	            set_query["a_msg"] = "レビュー投稿報酬です";
	    		set_query["a_type"] = StdPresent.PRESENT_TYPE.ADMINISTRATION;
	
				// A new loader replaces the static one on every call.
				_http_loader = new HttpLoader ();
				_http_loader.Startup ();
				
				_http_loader.AddRequest ("scene_start", Common.GetWebServerURL ("web/confirmreview/get_confirmreview_reward_data.php"), set_query, HttpRequest2.SIMPLE_MODE.NONE, true);
				_http_loader.StartRequest ();
				
				// Waits until the request completes; the response is not read here.
				while (!_http_loader.IsCmpAll()) {
					yield return 0;
				}
		}
		
		#region Unity_Function
	    void Start()
	    {
			base.Start();
	    }

	    void Update()
	    {
			base.Update();
	    }
	    #endregion
    }
}
