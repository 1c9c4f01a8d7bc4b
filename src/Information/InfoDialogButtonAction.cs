/*
 * A list button that shows one notice title and, when activated, asks the information dialog to
 * switch to view 1 for its id. Mouse presses are relayed to an optional scroll camera, so the list
 * can be dragged through the button.
 */
using UnityEngine;
/// <summary>
/// お知らせボタンアクション
/// </summary>
namespace Information
{
    public class InfoDialogButtonAction : ButtonAction
    {
        // カテゴリー名称
        [SerializeField]
        private TextUnit _category_name = null;
        private int _id;
        private string _title;
        // 親カメラ
        public ScrollControlListCamera _scroll_list_camera;
        // お知らせダイアログ
        public InformationDialogManager _info_dialog;
        public override void Action()
        {
            base.Action();
            _info_dialog.changeInformationView(1, _id, _title);
        }
        //文章内容の変更
        public void Init(int a_id,string a_title)
        {
            // Init must run before Action, which passes on the stored _id and _title; 25 is passed
            // to SetText2 as is.
            _id = a_id;
            _title = a_title;
            _category_name.SetText2(_title,25);
        }
        // 初期化
        void Awake()
        {
            base.Awake();
        }

        // 初回呼び出し
        void Start()
        {
            base.Start();
        }

        // 更新
        void Update()
        {
            base.Update();
        }

        public override void OnMouseDown()
        {
            base.OnMouseDown();
            // 親カメラ初期化
            if (_scroll_list_camera)
            {
                // The check above uses Unity's object truth test, so an unassigned or destroyed
                // camera skips the relay.
                _scroll_list_camera.DragStart();
            }
        }

        public override void OnMouseUp()
        {
            base.OnMouseUp();
            // 親カメラ解除
            if (_scroll_list_camera)
            {
                _scroll_list_camera.DragRelease();
            }
        }

        public override void OnMouseDrag()
        {
            base.OnMouseDrag();
            if (_scroll_list_camera)
            {
                // While a press is active, a drag that fails the camera's 0.1f Y test resets the
                // state to NONE. The drag itself is forwarded in either case.
                if (GetState() != State.NONE)
                {
                    if (_scroll_list_camera.IsButtonOutY(0.1f))
                    {
                        SetState(State.NONE);
                    }
                }
                _scroll_list_camera.Drag();
            }
        }
    }

}
