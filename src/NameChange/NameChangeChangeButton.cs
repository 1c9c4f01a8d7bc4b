/*
 * Submits the typed name to the server when pressed and shows the matching result dialog. Action
 * hides the GUI text field, Base64-encodes the UTF-8 name taken from NameChangeManager, and posts
 * it together with the change type. Success then reads the reply: on success it stores the name
 * and shows a confirm window, otherwise it shows an error window. The type must be set with
 * setChangeType before the press, which NameChangeManager.StartScene does; 0 selects the team
 * dialogs and any other value the owner dialogs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GameLib;

using UnityEngine;

namespace NameChange
{
    public class NameChangeChangeButton : ButtonAction
    {
        [SerializeField] private NameChangeOverConfirm _confirm1;
        [SerializeField] private NameChangeOverConfirm _confirm2;
        
        [SerializeField] private NameChangeOverConfirm _owner_confirm1;
        [SerializeField] private NameChangeOverConfirm _owner_confirm2;
        /// <summary>
        /// 0 means team name and any other value means owner name. It selects which confirm windows
        /// Success opens and is sent to the server as "type".
        /// </summary>
        private int _type = 0;

        /// <summary>
        /// Default error text, shown when the reply carries no usable error_message.
        /// </summary>
        private string _text_error = "・文字数オーバー\n・チーム名が入力されていない\n・絵文字、機種依存文字が使用された\n・禁止ワードが入力されているため";

        // Use this for initialization
        void Start()
        {
            base.Start();
        }

        // Update is called once per frame
        void Update()
        {
            base.Update();
        }



		// 押下
		public override void Action()
		{
			base.Action();

            (CommonManager.Instance as NameChangeManager).SetTextFieldVisible( false );
            string changed = (CommonManager.Instance as NameChangeManager).GetNewTeamName();
            // Example: "ABC" gives the UTF-8 bytes 41 42 43, which encode to "QUJD".
            string base64_changed = Convert.ToBase64String( Encoding.UTF8.GetBytes( changed ) );
            HttpLoader leader = new HttpLoader(); 
            Dictionary<string, object> request = new Dictionary<string, object>();
            request["team_name"] = base64_changed;
            request["type"] = _type; 
            
            leader.Startup();
            // The key "php1" is the same key Success uses to read the reply from the loader.
            leader.AddRequest("php1", Common.GetWebServerURL( "web/namechange/exe_name_change.php" ), request, HttpRequest2.SIMPLE_MODE.NONE, true);
            leader.SetCmpCallback( Success );
            leader.StartRequest();
        }

        // 通信した
        private void Success(HttpLoader leader)
        {
            Dictionary<string,object> response = leader.GetResponceData( "php1" );

            // Only "is_update" equal to 1 counts as success; any other value, an error reply or
            // a missing key shows an error dialog.
            int is_updated = 0;
            if( response != null && response.ContainsKey( "is_update" ) && response[ "is_update" ] != null )
            {
                int.TryParse( response[ "is_update" ].ToString(), out is_updated );
            }
            if( is_updated != 1 )
            {
                // The server's error_message replaces the default text only when the key is
                // present and its value is not null.
                string message = _text_error;
                if( response != null && response.ContainsKey( "error_message" ) )
                {
                    if( response[ "error_message" ] != null )
                    {
                        //マスピにもあるエラーが作られた。
                        message = response[ "error_message" ].ToString();
                    }
                }
                // Nothing in this method shows the text field again;
                // NameChangeConfirmCloseButton.Action is what does that.
                if( _type == 0 ) {
                    _confirm2.ShowWindow( message );
                } else {
                    _owner_confirm2.ShowWindow( message );
                }
            }
            else {
                (CommonManager.Instance as NameChangeManager).UpdateTeamName( (CommonManager.Instance as NameChangeManager).GetNewTeamName() );
                // The local name is updated before the dialog opens, so closing it through
                // NameChangeConfirmCloseButton reloads and shows the new name.
                if( _type == 0 ) {
                    _confirm1.ShowWindow();
                } else {
                    _owner_confirm1.ShowWindow();
                }
            }
        }
        public void setChangeType( int _t = 0) { _type = _t; }
	}
}
