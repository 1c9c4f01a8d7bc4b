/*
 * Shows a row of character or item icons in fixed slots and drives their fade animations.
 * CharaIconList owns a serialized array of CharaIcon slots. Init links each slot back to the list,
 * setup fills and shows the first N slots and hides the rest, and SetAnimationEnd puts the list
 * and every shown slot in their stop states. Each CharaIcon builds its icon child lazily, so its
 * data and animation methods also work before Start has run.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CharaIconListNp
{
    public class CharaIcon : MonoBehaviour
    {
        private ObjectIcon _icon;
        private Animator _anime;
        /// <summary>
        /// Set by SetAnimationEnd and never cleared here, so after that call OnEnable no longer
        /// restarts the fade-in.
        /// </summary>
        private bool _isAnimationEnd = false;

        private CharaIconList _parentList;

        [SerializeField]
        private float _animationAlpha = 0;

        /// <summary>
        /// アクティブ遷移した時
        /// </summary>
        void OnEnable()
        {
            // OnEnable runs before Start, so on first activation this call is what triggers setup
            // and creates the icon.
            SetAnimationFirst();
        }

        void Start()
        {

            setup();
        }

        void setup()
        {
            if (_icon == null)
            {
                GameObject obj = Instantiate(Resources.Load("Prefabs/Common/Icon")) as GameObject;

                obj.name = "icon";
                obj.transform.SetParent(transform, false);
                obj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

                _icon = obj.GetComponent<ObjectIcon>();

                _anime = gameObject.GetComponent<Animator>();
                _anime.StopPlayback();
            }
        }

        public void Init(CharaIconList iconList)
        {
            _parentList = iconList;
        }

        public void setData(StdChara.CharaDataEx charaData, int pose, int costume, ObjectIcon.FRAME a_frame = ObjectIcon.FRAME.NOT_TOUCH)
        {
            if (_icon == null)
            {
                setup();
            }

            _icon.SetIcon(ObjectIcon.TYPE.CHARA, ObjectIcon.SIZE.SIZE_120, charaData._chara_id, pose, costume, a_frame);
        }

        public void setData_Item(int a_item_id, ObjectIcon.FRAME a_frame = ObjectIcon.FRAME.NOT_TOUCH)
        {
            if (_icon == null)
            {
                setup();
            }

            _icon.SetIcon(ObjectIcon.TYPE.ITEM, ObjectIcon.SIZE.SIZE_120, a_item_id, 0, 0, a_frame);
        }

        // 一番最初に呼ばれて欲しい場合で非表示状態から立ち上がる時
        public void SetAnimationFirst()
        {
            if (_anime == null)
            {
                setup();
            }
            // Once ended, the slot keeps its stop state. Otherwise colors are reset through
            // ColorSetter, if one is attached, before the fade-in restarts on layer 0.
            if (_isAnimationEnd == false)
            {
                ColorSetter setter = gameObject.GetComponent<ColorSetter>();
                if (setter != null)
                {
                    setter.Init(true, true);
                }
                _anime.Play("scout_chara_one_fadeIn", 0);
            }
        }

        public void SetAnimationEnd()
        {
            if (_anime == null)
            {
                setup();
            }
            _isAnimationEnd = true;
            _anime.Play("scout_chara_one_fadeIn--stop", 0, 0.0f);
        }

        public void onAnimationEndCallBack()
        {
            if (_parentList != null)
            {
                _parentList.PlayNext();
            }
        }
    }

    public class CharaIconList : MonoBehaviour
    {
        [SerializeField]
        private CharaIcon[] _charaIconAry;

        private int _dispIconNum;

        private System.Action _callback;
        public void Init( System.Action a_callback = null )
        {
            _callback = a_callback;
            for (int i = 0; i < _charaIconAry.Length; i++)
            {
                _charaIconAry[i].Init(this);
            }
        }

        public void setup(List<StdChara.CharaDataEx> charaDataList, List<GameLib.ScoutResultData.ScoutCharaData> scoutCharaDataList, ObjectIcon.FRAME a_frame = ObjectIcon.FRAME.NOT_TOUCH)
        {
            // Remembered so that SetAnimationEnd touches only the slots shown here. Example: 3
            // entries and 5 slots show slots 0 to 2 and hide 3 and 4. Entries beyond the slot
            // count are ignored.
            _dispIconNum = charaDataList.Count;
            for (int i = 0; i < _charaIconAry.Length; i++)
            {
                if (i < _dispIconNum)
                {
                    _charaIconAry[i].gameObject.SetActive(true);
                    // scoutCharaDataList is indexed in step with charaDataList, so it must be at
                    // least as long.
                    var data = scoutCharaDataList[i];
                    // DataType 1 shows a character with the entry's pose and costume and the
                    // caller's frame. Every other type shows an item icon with a fixed NOT_TOUCH
                    // frame.
                    if (data.DataType == 1)
                    {
                        _charaIconAry[i].setData(charaDataList[i], data.Pose, data.Costume, a_frame);
                    }
                    else
                    {
                        // DataType 3, 5 and 10 replace the entry's id with the fixed ids 4, 1 and
                        // 13. Other types pass CharaId through as the item id.
                        int charaID = data.CharaId;
                        if (data.DataType == 3)
                        {
                            charaID = 4;
                        }
                        if (data.DataType == 5)
                        {
                            charaID = 1;
                        }
                        if (data.DataType == 10)
                        {
                            charaID = 13;
                        }

                        _charaIconAry[i].setData_Item(charaID, ObjectIcon.FRAME.NOT_TOUCH);
                    }
                }
                else
                {
                    // Hidden slots stay inactive until a later setup with a longer list shows
                    // them again.
                    HideIcon(_charaIconAry[i]);
                }
            }
        }

        public void SetAnimationEnd()
        {
            // The list's own Animator and each shown slot are both set to stop states, so the
            // sequence ends without playing any fade.
            Animator anime = GetComponent<Animator>();
            anime.Play("charas_fade--stop", 0, 0.0f);

            for (int i = 0; i < _charaIconAry.Length; i++)
            {
                if (i < _dispIconNum)
                {
                    _charaIconAry[i].SetAnimationEnd();
                }
            }
        }

        public void PlayAnimation()
        {
            Animator anime = GetComponent<Animator>();
            anime.Play("charas_fade", 0, 0.0f);
        }
        internal void PlayNext()
        {

        }

        internal void PlayEnd()
        {
            if( _callback != null )
            {
                _callback();
            }
        }

        private void HideIcon( CharaIcon icon)
        {
            icon.gameObject.SetActive(false);
        }
        /// <summary>
        /// Returns the serialized array itself, so changes made by the caller affect the list's
        /// slots.
        /// </summary>
        public CharaIcon[] getCharaIconAry()
        {
            return _charaIconAry;
        }
    }
}
