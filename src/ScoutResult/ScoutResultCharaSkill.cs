/*
 * Skill entry button. Init fills the icon, name, category label and description, then collapses
 * the description. Each press goes through Action and toggles the description object, and
 * _detail_flg remembers whether it is expanded.
 */
using UnityEngine;
using GameLib;

namespace ScoutResult
{
    public class ScoutResultCharaSkill : ButtonAction
    {
        [SerializeField]
        private ObjectIcon _icon;
        [SerializeField]
        private TextUnit _text_skill_name;
        [SerializeField]
        private TextUnit _text_skill_category;
        [SerializeField]
        private GameObject _obj_skill_text;
        [SerializeField]
        private TextUnit _text_skill_text;

        /// <summary>
        /// Expanded state of the description. It changes only through SetDetail, so the flag and
        /// the object's active state stay in step.
        /// </summary>
        private bool _detail_flg;


        public void Init(SkillData a_skill_data)
        {
            //スキルアイコン設定
            _icon.SetIcon(ObjectIcon.TYPE.SKILL,
                            ObjectIcon.SIZE.SIZE_48,
                            a_skill_data._skill_id,
                            0,
                            0,
                            ObjectIcon.FRAME.NONE);

            //スキル名
            _text_skill_name.SetText(a_skill_data._skill_name);
            //カテゴリー名
            _text_skill_category.SetText(SkillData.CATEGORY_NAME[a_skill_data._skill_category]);
            //説明文
            _text_skill_text.SetText(a_skill_data._skill_text, 12);
            
            //詳細取っ払う
            SetDetail(false);
        }
        
        public override void Action()
        {

            // The base press handling runs first, and then the description is toggled.
            base.Action();

            SetDetail(!_detail_flg);
        }

        public void SetDetail(bool a_flg)
        {
            _detail_flg = a_flg;
            _obj_skill_text.SetActive(_detail_flg);
        }

        /// <summary>
        /// Unity calls these private lifecycle methods by name. Each one forwards to the
        /// ButtonAction version so that the base setup and per-frame logic still run.
        /// </summary>
        private void Awake()
        {
            base.Awake();

        }

        private void Start()
        {
            base.Start();
        }

        private void Update()
        {
            base.Update();
        }
    }
}
