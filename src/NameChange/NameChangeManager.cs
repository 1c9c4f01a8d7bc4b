/*
 * Runs the name-change scene and draws its text input with immediate-mode GUI. StartScene reads
 * the change type from StdNameChange, hands it to the change button, shows the team or owner set
 * of objects, and loads the current name into the field. OnGUI then edits that string each frame
 * while the field is visible and the main menu object is inactive. The change and confirm-close
 * buttons reach this manager through CommonManager.Instance to read the typed name, toggle the
 * field and store the result.
 */
using System.Collections.Generic;

using UnityEngine;

using GameLib;

namespace NameChange
{
    public class NameChangeManager : CommonManager
    {
        // シーン名＿マネージャー名のAPIで叩く方法がよく使われていたのでこのままで
        private const string		ASSET_LOAD_KEY		= "NameChangeManager";
        private const string		ASSET_CTRL_KEY		= "NameChangeManager";

        // プレファブで挙げている
        [SerializeField] private Message _navi;
        [SerializeField] private Font _font;
        [SerializeField] private TextUnit _text_field;
        [SerializeField] private NameChangeChangeButton _change_button;
        [SerializeField] private NameChangeOverConfirm _over_confirm;
        
        [SerializeField] private List<GameObject> _team_obj_list;
        [SerializeField] private List<GameObject> _owner_obj_list;

        private string _new_team_name = string.Empty;// 新しくつける予定のチーム・オーナー名
        private int _change_type = 0;//0は０チーム名変更1はオーナー名変更
        
        private GuiScaler _gui_scaler;// GUIの位置計算
        private bool _is_visible = true;// GUIの表示非表示

		// 最初の実行（１フレームしかない）
		public override void StartBefore()
		{
            // GuiScaler is built from 1138 and 640 and supplies the rect and the font scale rate
            // used in OnGUI.
            _gui_scaler = new GuiScaler( 1138, 640 );
            SetTextFieldVisible(true);
		}

		// 初期化
        public override void Init()
        {
		}

		// シーン初期化
		public override void InitScene()
		{
			// 外部リソースを読み込んでいく
            LoadBGAsset( ASSET_LOAD_KEY );	

			// ネットにつないで何かしたい場合は、メニューの初期化を返事を返すようにする
            GameMgr.GetInstance().InitStartMenu();
				
			//フッターの指定
			GameMgr.GetInstance().InitFooterManager( MenuHiddenFooterManager.FooterType.Common );
		}
		
		// 準備が終わったか？
		public override bool IsStartSceneOK()
		{
			// ネットにつないで何かしたい場合は、メニューの初期化を待つようにする
			if( !GameMgr.GetInstance().IsFinishInitMenu() )
            {
				return false;
            }

			//設定した外部リソースが読み込みでキッたか？
			if( !Singleton<GameAssetMgr>.GetInstance().IsEndLoadAsset( ASSET_LOAD_KEY ) )
            {
				return false;
			}

			return true;
		}
		
		// シーン開始
		public override void StartScene()
        {
            // 背景
            SetupBG();

            base.StartScene();

            // The type is copied once here. OnGUI uses the copy, while displayTeamName and
            // UpdateTeamName read StdNameChange again.
            _change_type = StdNameChange.getChangeType(); 
            
            _change_button.setChangeType( _change_type );
            setObject( _change_type );
            
            displayTeamName();  
        }

        void OnGUI()
        {
            // The field is hidden while a result dialog is up, because NameChangeChangeButton
            // calls SetTextFieldVisible(false) before sending.
            if( !_is_visible )
            {
                return;
            }

            MenuVer5 menu = GameMgr.GetInstance().GetMenu();
            if( menu == null )
            {
                return; 
            }


            // The field is drawn and the button state updated only while the main menu object is
            // inactive.
            if (GameMgr.GetInstance().GetMenu().gameObject.activeSelf == false)
            {
                TouchScreenKeyboard.hideInput = false;
                GUIStyle streTF = new GUIStyle();
                // Example: a scale rate of 0.5 turns the base size of 36 into an 18-point font.
                streTF.fontSize = (int)( 36f * _gui_scaler.GetScaleRate() );
                streTF.normal.textColor = Color.white;
                streTF.alignment = TextAnchor.MiddleCenter;
                if( _font != null )
                {
                    streTF.font = _font;    
                }

                Rect tf_rect = _gui_scaler.GetRect( 150, 278, 550, 50 );

                int max_len = 8;
                if( _change_type == 0 ) {
                    max_len = 8;
                } else {
                    max_len = 8;
                }
                string setTF = ObretiaGUIText.TextField(tf_rect, _new_team_name, max_len, streTF);
                _new_team_name = _gui_scaler.SetNoLineBreakString(setTF);
                
                // The change button is enabled only while at least one character is entered. An
                // empty field sets both its invalid flag and its invalid state.
                if( 1 <= _new_team_name.Length )
                {
                    _change_button._invalid_flg = false;
                    _change_button.ChangeStateNone();
                }
                else
                {
                    _change_button._invalid_flg = true;
                    _change_button.ChangeStateInvalid();
                }
            }
        }
        
        public string GetNewTeamName() { return _new_team_name; }
        public void InitTeamName() { _new_team_name = string.Empty; }
        public void displayTeamName() {
            // Takes the type from StdNameChange, not from _change_type, and overwrites whatever
            // was typed with the stored name.
            if( StdNameChange.getChangeType() == 0 ) {
               _new_team_name = UserData.GetTeamName();
            } else {
               _new_team_name = UserData.GetOwnerName();
            }
        }

        public void SetTextFieldVisible( bool flag ) 
        {
           _is_visible = flag;
        }

        /// <summary>
        /// Type 0 shows the team objects and hides the owner objects; any other value does the
        /// reverse.
        /// </summary>
        private void setObject( int _t = 0 ) {
            if( _t == 0 ) {
                for( int i = 0; i < _team_obj_list.Count; i++ ) {
                   _team_obj_list[ i ].gameObject.SetActive( true );
                }
                for( int i = 0; i < _owner_obj_list.Count; i++ ) {
                   _owner_obj_list[ i ].gameObject.SetActive( false );
                }
            } else {
                for( int i = 0; i < _team_obj_list.Count; i++ ) {
                   _team_obj_list[ i ].gameObject.SetActive( false );
                }
                for( int i = 0; i < _owner_obj_list.Count; i++ ) {
                   _owner_obj_list[ i ].gameObject.SetActive( true );
                }
            }
        }
        public void UpdateTeamName( string name )
        {
            if( StdNameChange.getChangeType() == 0 ) {
                UserData.SetTeamName( name );
            } else {
                UserData.SetOwnerName( name );

                // An owner change also refreshes the menu's owner display; a team change does not.
                GameMgr.GetInstance().GetMenu().GetOwnerInfo().UpdateOwnerName();
            }
        }
    }
}
