/*
 * Builds a footer of scene-navigation buttons with a help button and a menu button. Init, which
 * Start calls only if it has not already run, sets up the help button from its URL. It then walks
 * every ButtonScene under "FooterMenu/motion_base" and sets each one's _invalid_flg from the
 * currently loaded scene's name, and hooks that object's "header_menu" child to open a menu
 * prefab. ShowToOwnerRoomBtn and ShowReturnBtn both go through SetSceneMoveBtn, which shows either
 * the owner-room button or a return button that fades to a given scene. The menu instance lives in
 * _menuWindowObj from the menu press until its close callback destroys it, and IsShowMenu reports
 * that state.
 */
using UnityEngine;
using help;
using Menu;

namespace FooterNew
{
    public class FooterNew2 : MonoBehaviour
    {

        [SerializeField]
        protected HelpButtonAction _button_help;

        [SerializeField]
        [Header("■ヘルプURL")]
        private string _help_url = "web/html/help/help_menu.html";
        [SerializeField]
        [Header("■ヘルプid")]
        private int _help_id = -1;

        [SerializeField]
        protected float _menu_z;

        private bool _init_flg = false;
        private GameObject _menuWindowObj;
        
        public void Start()
        {
            if (!_init_flg)
            {
                Init();
            }
        }
        
        public void Init()
        {
            //help
            if (_help_url != string.Empty)
            {
                //URLが有効であればヘルプボタンを表示するように。
                _button_help.gameObject.SetActive(true);
                _button_help.SetHelpUrl(_help_url);
                _button_help._id = _help_id;
            }
            else
            {
                //URLが設定されていないのであればヘルプボタンを表示しない。
                _button_help.gameObject.SetActive(false);
            }
			
            // The active scene's name is the value each button's _scene is compared against below.
            string sceneName = Application.loadedLevelName;

            GameObject footer_menu = Common.GetFindGameObj_formPath(gameObject, "FooterMenu/motion_base");
            if (footer_menu != null)
            {
                ButtonScene[] child_node = footer_menu.GetComponentsInChildren<ButtonScene>();
                foreach (ButtonScene child_button in child_node)
                {
                    if (child_button._scene == "ownerroom")
                    {
                        //_invalid_flg が true だと btn_collect のベルマークを表示するとき、判断できなくなるのでスルー
                        continue;
                    }


                    //キャラ一覧とステータスはキャラ一覧のときに非表示
                    if (sceneName == "chara_list" || sceneName == "condition")
                    {
                        // In the condition scene, for example, the chara_list button gets true
                        // even though the names differ. The continue keeps the next assignment
                        // from resetting it to false.
                        if (child_button._scene == "chara_list")
                        {
                            child_button._invalid_flg = true;
                            continue;
                        }
                    }

                    // Every remaining button is overwritten here: true only when its _scene equals
                    // the current scene, and false otherwise. For example, in chara_list a button
                    // whose _scene is "condition" gets false.
                    child_button._invalid_flg = (child_button._scene == sceneName);
                }

                // Searched relative to motion_base, so the menu button is hooked only when
                // motion_base was found.
                GameObject menu = Common.GetFindGameObj_formPath(footer_menu, "header_menu");
                ButtonAction menu_action = menu.GetComponent<ButtonAction>();
                menu_action.SetActionFunction(onMenuBtnDown);
            }
            _init_flg = true;
        }

        /// <summary>
        /// ホームボタンをオーナールームに戻るためのボタンにする
        /// </summary>
        public void ShowToOwnerRoomBtn()
        {
            SetSceneMoveBtn(true, null);
        }

        /// <summary>
        /// ホームボタンを指定のシーンに偽するためのボタンにする
        /// </summary>
        public void ShowReturnBtn(string retScene)
        {
            SetSceneMoveBtn(false, retScene);
        }

        /// <summary>
        /// Both buttons are looked up by path on each call. When isShowOwnerroom is true, retScene
        /// is not used, which is why ShowToOwnerRoomBtn passes null.
        /// </summary>
        private void SetSceneMoveBtn(bool isShowOwnerroom, string retScene)
        {
            GameObject goOwnerroom = Common.GetFindGameObj_formPath(gameObject, "FooterMenu/motion_base/btn_owner_room");
            GameObject goReturnBtn = Common.GetFindGameObj_formPath(gameObject, "FooterMenu/motion_base/ButtonReturn");

            if (isShowOwnerroom)
            {
                goOwnerroom.SetActive(true);
                goReturnBtn.SetActive(false);
            }
            else
            {
                goOwnerroom.SetActive(false);
                goReturnBtn.SetActive(true);
                ButtonAction footer_action = goReturnBtn.GetComponent<ButtonAction>();
                // The lambda captures retScene, so the return button loads the scene given to this
                // call through FadeManager with the fade values 0.2f and -0.2f.
                footer_action.SetActionFunction(() =>
                {
                    FadeManager.GetInstance().LoadLevel(retScene, 0.2f, -0.2f);
                });
            }
        }

        private void onMenuBtnDown()
        {
            // Every press instantiates a new copy of the prefab. _menuWindowObj keeps only the
            // latest instance, which is the one onMenuClose destroys.
            _menuWindowObj = Instantiate(Resources.Load("Prefabs/Menu/MenuPrefab")) as GameObject;
            MenuInfoData menu = _menuWindowObj.GetComponent<MenuInfoData>();
            menu.InitUI(onMenuClose);

            Vector3 pos = _menuWindowObj.transform.position;
            // _menu_z is added to the prefab's own z position, not set as an absolute value.
            pos.z += _menu_z;
            _menuWindowObj.transform.position = pos;

            _menuWindowObj.SetActive(true);
        }

        private void onMenuClose()
        {
            if (_menuWindowObj != null)
            {
                // Clearing the reference makes IsShowMenu return false and makes a repeated close
                // do nothing.
                Destroy(_menuWindowObj);
                _menuWindowObj = null;
            }
        }

        /// <summary>
        /// ヘルプボタンの表示非表示と、ヘルプページの設定
        /// </summary>
        public void SetHelpPage(string helpPage)
        {
            _help_url = helpPage;
            _button_help.SetHelpUrl (_help_url);
        }
        /// <summary>
        /// ヘルプボタンの表示非表示
        /// </summary>
        public void SetHelpVisible(bool isVisible)
        {
            // Visibility here is independent of _help_url, so the button can be shown even when
            // the URL is empty.
            _button_help.gameObject.SetActive(isVisible);
        }

        public string help_url
        {
            get { return _help_url; }
            set { _help_url = value; }
        }

        public int help_id
        {
            get { return _help_id; }
            set { _help_id = value; }
        }

        /// <summary>
        /// メニューを表示しているか確認
        /// </summary>
        public bool IsShowMenu()
        {
            // True from a menu press until onMenuClose clears the reference.
            if (_menuWindowObj != null)
            {
                return true;
            }

            return false;
        }
    }
}
