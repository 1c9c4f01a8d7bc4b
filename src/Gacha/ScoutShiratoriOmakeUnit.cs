/*
 * Shows one bonus reward. On first use SetIcon has Init instantiate the common icon prefab under
 * _obj_icon, then fills it with object data looked up by type, id and count, and writes the name
 * followed by "× count".
 */
using UnityEngine;

namespace Gacha
{
    public class ScoutShiratoriOmakeUnit : MonoBehaviour
    {
        [SerializeField] private GameObject _obj_icon; // アイコン

        private ObjectIcon _icon; // 管理しているアイコン

        [SerializeField] private TextUnit _text_name; // 名前 + 数

        public void Init()
        {
            if (_icon == null)
            {
                var icon_obj = UnityEngine.GameObject.Instantiate(Resources.Load("Prefabs/Common/Icon")) as GameObject;
                icon_obj.transform.parent = _obj_icon.transform;
                icon_obj.transform.localPosition = Vector3.zero;

                _icon = icon_obj.GetComponent<ObjectIcon>();
                // Layers are set when the icon is created and again in SetIcon after it is
                // refilled.
                _icon.SetLayer("Default", "middle", 100);
            }
        }

        public void SetIcon(int a_type, int a_id, int a_num)
        {
            Init();
             var icon_data = GameLib.GameMgr.GetInstance().GetObjectData2(a_type, a_id, a_num);
            _icon.SetIcon(icon_data, ObjectIcon.SIZE.SIZE_48, ObjectIcon.FRAME.NOT_TOUCH);
            _icon.SetLayer("Default", "middle", 100);

            _text_name.SetText(icon_data._object_name + " × " + a_num);
        }
    }
}
