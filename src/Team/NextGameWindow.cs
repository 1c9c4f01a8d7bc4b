/*
 * Fills the alliance battle's half-time next-match dialog with a user's name, team name and level,
 * and shows the character icon for the given character id. It also sets the icon's layering and
 * wires the next button to a faded load of the league_game2 scene. The button does nothing until
 * SetWindowInfo has attached that handler.
 */
using UnityEngine;

namespace Team
{
    /// <summary>
    /// 同盟戦 ハーフタイム次試合ダイアログ
    /// </summary>
    public class NextGameWindow : MonoBehaviour
    {
        /// <summary>
        /// ボタン
        /// </summary>
        [SerializeField]
        private ButtonAction _btn_next;

        [SerializeField]
        private TextUnit _user_name;
        [SerializeField]
        private TextUnit _team_name;
        [SerializeField]
        private TextUnit _lv;
        [SerializeField]
        private ObjectIcon _icon;

        public void SetWindowInfo(int target_user_id, string user_name, string team_name, string lv, int chara_id)
        {
            _user_name.SetText(user_name);
            _team_name.SetText(team_name);
            _lv.SetText(lv);

            //チームリーダーのキャラアイコンを表示する
            StdChara.CharaDataEx data = GameLib.GameMgr.GetInstance().GetCharaData_fromCharaId(chara_id);
            // When no character data exists for the id, the icon is left as it was, but the layer
            // setup below still runs.
            if(data != null){
                _icon.SetIcon(data, ObjectIcon.SIZE.SIZE_76, ObjectIcon.FRAME.NONE, true);
            }

            // The layer, the "front" sorting layer and base order 150 are all set before InitLayer
            // is called last.
            _icon.SetInitLayer("TopMenu");
            _icon.SetInitSortingLayer("front");
            _icon.SetInitBaseSortingOrder( 150 );
            _icon.InitLayer();

            if(_btn_next != null){
                // Pressing next loads the league_game2 scene through the fade manager, using the
                // two fade timing values shown.
                _btn_next.SetActionFunction(() => {
                    FadeManager.Instance.LoadLevel("league_game2", 0.2f, -0.2f);
                });
            }
        }

        // Use this for initialization
        private void Start()
        {

        }

        // Update is called once per frame
        private void Update()
        {

        }
    }
}
