/*
 * A notice list entry that shows _title and, when activated, stores its id and title in static
 * fields of StdInformation before loading the "information_detail" scene. Mouse down, up and drag
 * go to the base button and then to _scroll_list_camera.
 */
using UnityEngine;

/// <Summary>
/// お知らせ
/// お知らせボタンアクション
/// </Summary>
namespace Information
{
    public class InformationButtonAction : ButtonAction
    {
        // ID
        [SerializeField]
        public int _id = 0;
        [SerializeField]
        public string _title;
        // カテゴリー名称
        [SerializeField]
        private TextUnit _category_name = null;
        // 親カメラ
        [SerializeField]
        public ScrollListCamera _scroll_list_camera;
        // 初期化
        void Awake()
        {
            base.Awake();
            _category_name.SetText(_title);
        }

        // 初回呼び出し
        void Start()
        {
            base.Start();
            _category_name.SetText(_title);
        }

        // 更新
        void Update()
        {
            base.Update();
            // The title is written in Awake, in Start and on every Update, so a change to _title
            // shows on the next frame.
            _category_name.SetText(_title);
        }
        /// <summary>
        /// アクション
        /// </summary>
        public override void Action()
        {
            base.Action();
            // These statics are set before LoadLevel runs, so they already hold this entry's
            // values when the detail scene starts.
            StdInformation._select_id = _id;
            StdInformation._select_title = _title;
            FadeManager.Instance.LoadLevel("information_detail", 0.2f, -0.2f);
        }

        void OnMouseDown()
        {
            base.OnMouseDown();
            // マウスを押した瞬間の処理
            _scroll_list_camera.UpdateDown();
        }

        void OnMouseUp()
        {
            base.OnMouseUp();
            // マウスを押した状態で離した瞬間の処理
            _scroll_list_camera.UpdateUp();
        }

        void OnMouseExit()
        {
            base.OnMouseExit();
        }
        void OnMouseEnter()
        {
            base.OnMouseEnter();
        }
        void OnMouseOver()
        {
            base.OnMouseOver();
        }

        void OnMouseDrag()
        {
            base.OnMouseDrag();
            _scroll_list_camera.UpdateDrag();
        }
    }
}
