/*
 * Button showing the current formation type. SetData pushes a formation id into the active
 * TeamSelectManager, then shows the type of the formation data the manager returns and remembers
 * the id locally. Presses are ignored while the remembered id is -1.
 */
using UnityEngine;

namespace Team
{
    /// <summary>
    /// フォーメーション情報
    /// </summary>
    public class TeamBtnFormation : ButtonAction
    {
        // 現在フォーマットタイプ
        [SerializeField]
        private TextUnit _formation_text;

        // 現在フォーマットID
        private int _formation_id = 1;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="formation_id"></param>
        public void Init(int formation_id)
        {
            SetData(formation_id);
        }

        /// <summary>
        /// The default 0 is passed to the manager like any other id.
        /// </summary>
        public void SetData(int formation_id = 0)
        {
            ((TeamSelectManager)CommonManager.Instance).SetFormationID(formation_id);
            // フォーメーション表記更新
            GameLib.FormationMasterData.NODE format_data = ((TeamSelectManager)CommonManager.Instance).GetFormationData(); ;
            // The label comes from the manager's formation data, read after the new id is stored on
            // the manager.
            string type = format_data._type.ToString();
            // The label shows the formation's type value; the id itself is not displayed.
            _formation_text.SetText(type);
            _formation_id = formation_id;
        }

        public override void Action()
        {
            Common.Log("Action() ----------------------------------------------------");

            // An id of -1 blocks the press, so base.Action does not run.
            if (_formation_id == -1)
            {
                return;
            }
            base.Action();
        }
        public override void OnMouseDown()
        {
            Common.Log("OnMouseDown() ----------------------------------------------------");
            base.OnMouseDown();
        }

        public override void OnMouseUp()
        {
            Common.Log("OnMouseUp() ----------------------------------------------------");
            base.OnMouseUp();
        }

        public override void OnMouseDrag()
        {
            base.OnMouseDrag();
        }

        /// <summary>
        /// Awake, Start and Update are forwarded to ButtonAction so its own handling still runs.
        /// </summary>
        public void Awake()
        {
            base.Awake();
        }

        public void Start()
        {
            base.Start();
        }

        public void Update()
        {

            base.Update();
        }
    }
}
