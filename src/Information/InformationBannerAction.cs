/*
 * A banner in a scrolling strip that loads a scene or opens an external URL, with both targets
 * named by _transition. Presses, releases and drags go first to the base button and then to
 * _banner_camera. The camera must be assigned, because these handlers do not check it for null.
 */
using UnityEngine;

///<Summary>
/// お知らせ
/// バナーボタンアクション
///</Summary>
namespace Information
{
    public class InformationBannerAction : ButtonAction
    {
        //シーン遷移
        [SerializeField]
        public string _transition;
        // 外部リンクフラグ
        public int _outside_flg = 0;
        //スクロールカメラ
        [SerializeField]
        public ScrollControl _banner_camera;
        //テクスチャ
        [SerializeField]
        public Texture2D _tex;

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

        void OnMouseDown()
        {
            base.OnMouseDown();
            _banner_camera.OnMouseDown();
        }

        void OnMouseUp()
        {
            base.OnMouseUp();
            _banner_camera.OnMouseUp();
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
            _banner_camera.OnMouseDrag();
        }
        public override void Action()
        {
            base.Action();
            // Both branches act only when the camera's local x equals exactly 4.45f; at any other
            // position, even a nearby one, the tap does nothing. An _outside_flg of 0 loads the
            // scene through FadeManager, and any other value opens _transition as a URL.
            if(_outside_flg == 0)
            {
                float a_position_x = _banner_camera.transform.localPosition.x;
                if(a_position_x == 4.45f)
                {
                    //横の長さがあれば画面遷移
                    FadeManager.Instance.LoadLevel(_transition, 0.2f, -0.2f);
                }
            }
            else
            {
                float a_position_x = _banner_camera.transform.localPosition.x;
                if(a_position_x == 4.45f)
                {
                    //外部リンク用
                    Application.OpenURL(_transition);
                }
            }
        }
    }
}
