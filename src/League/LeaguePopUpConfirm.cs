/*
 * Shows a scrollable confirm list built from one detail string. ShowWindow clears the previous
 * list, splits the text on the full-width ＠ separator, creates one left-aligned 3D text line per
 * part under the list parent, registers each with the scroll list and then opens the dialog
 * through ConfirmBase.On; HideWindow closes it again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace League
{
    public class LeaguePopUpConfirm : ConfirmBase
    {

        // Inspectorで設定するオブジェクトリスト
        [SerializeField]    private GameObject _obj_list_parent;
        [SerializeField]    private ScrollControlList _scroll_control_list;


        //--------------------------------------------------

        // Awake → OnEnable → Start → Update　の順

        // Awake処理
        private void Awake()
        {
            base.Awake();
        }


        // Start処理
        private void Start()
        {
            base.Start();
        }


        //----------------------------------------


        // Update処理 override
        private void Update()
        {
            base.Update();
        }


        //--------------------------------------------------

        // 初期化
        public void Init()
        {
        }


        //--------------------------------------------------

        // 確認ウィンドウを表示
        public void ShowWindow(string a_popup_title = "", string a_popup_detail = "")
        {
            // Resets the scroll count before old children are removed and new lines are added
            // through AddNum.
            _scroll_control_list.SetNum(0);

            foreach (Transform child in _obj_list_parent.transform)
            {
                // Unity destroys these at the end of the frame, so the old lines still exist while
                // the new ones are created.
                Object.Destroy(child.gameObject);
            }


            // リストを生成

            var pre_text = Resources.Load("Prefabs/Common/Text") as GameObject;

            string _popup_detail = a_popup_detail;

            List<string> _splitText = Common.SplitText(_popup_detail, "＠");

            for (int i = 0; i < _splitText.Count; i++)
            {

                // テキストオブジェクトを生成
                var _listText = Instantiate(pre_text);
                TextUnit _listTextUnit = _listText.GetComponent<TextUnit>();

                Common.SetLayer(_listText, "ConfirmList");

                // 3D Textの設定
                TextMesh _textMesh = _listText.GetComponent<TextMesh>();
                _textMesh.characterSize = 0.1f;
                _textMesh.lineSpacing = 0.7f;
                _textMesh.alignment = TextAlignment.Left;
                _textMesh.anchor = TextAnchor.UpperLeft;

                // テキストの設定
                _listTextUnit.SetSize(28);
                _listTextUnit.SetColor(Color.white);

                _listTextUnit.SetText(_splitText[i]);


                // Parented before localPosition is set, so the offset is relative to the list
                // parent; each line sits 0.5 units below the previous one, e.g. 'A＠B＠C' places
                // lines at y 0, -0.5 and -1.0.
                _listText.transform.parent = _obj_list_parent.transform;
                _listText.transform.localPosition = new Vector3(0.0f, -0.5f * i, 0.0f);



                // ScrollControlListに登録
                _scroll_control_list.AddNum(_listText);
            }

            Common.SetLayer(_obj_list_parent, "ConfirmList");


            // Opened only after every line is built and registered.
            base.On();

        }


        // 確認ウィンドウを完全に隠す
        public void HideWindow()
        {
            base.Off();
        }

    }
}
