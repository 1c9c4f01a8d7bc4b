/*
 * Drives one scout thumbnail in a row owned by a GachaManager. Init stores the parent and resets
 * the button state. SetScout assigns the set id, builds both sprites and wires a click that asks
 * the parent to slide to this set. UpdateData then places the thumbnail by index and switches
 * between the selected and unselected looks. The new badge is backed by a FlagManager SCOUT flag
 * keyed by set id, so a set that has been seen stays unmarked.
 */
namespace Gacha
{
    using UnityEngine;

    public class GachaThumbnail : ButtonAction
    {
        public enum NEW_STATE
        {
            OFF, ON
        }

        public enum SELECT
        {
            NONE, SELECTED
        }

        [SerializeField]
        private SpriteRenderer _sprite_none = null;
        [SerializeField]
        private SpriteRenderer _sprite_selected = null;
        [SerializeField]
        private GameObject _obj_none = null;
        [SerializeField]
        private GameObject _obj_new = null;

        /// <summary>
        /// Must be set by Init before SetScout's click or UpdateData run, because both dereference
        /// it.
        /// </summary>
        private GachaManager _parent = null;
        /// <summary>
        /// Spacing in local units; thumbnails run right to left, so index 2 sits at x = -2.1.
        /// </summary>
        private float _interval = 1.05f;
        public int SetId { get { return _set_id; } }
        private bool _set_new = false;
        private int _set_id = -1;

        public void Init(GachaManager a_parent)
        {
            this._parent = a_parent;

            this.SetDecisionState(State.NONE);
        }

        public void SetScout(int a_set_id, bool a_set_new, Texture2D a_texture_none,
                             Texture2D a_texture_selected)
        {
            this._set_id = a_set_id;
            this._set_new = a_set_new;

            if(a_texture_none != null)
            {
                // The pivot of (0.5, 0.5) centers the sprite; a null texture leaves the existing
                // sprite in place.
                this._sprite_none.sprite = Sprite.Create(a_texture_none, new Rect(0.0f, 0.0f, a_texture_none.width, a_texture_none.height), new Vector2(0.5f, 0.5f));
            }
            if(a_texture_selected != null)
            {
                this._sprite_selected.sprite = Sprite.Create(a_texture_selected, new Rect(0.0f, 0.0f, a_texture_selected.width, a_texture_selected.height), new Vector2(0.5f, 0.5f));
            }

            // Passes init = true, so the badge shown here never writes the seen flag.
            this.SetNewState((this._set_new) ? NEW_STATE.ON : NEW_STATE.OFF, true);
            this.SetActionFunction(
                            delegate () {
                                // The closure reads _set_id at click time, so a later SetScout
                                // changes which set is slid to.
                                this._parent.SlideScout(_set_id);
                            }
                );
        }

        public void UpdateData(int a_index, bool a_init = false)
        {
            this.gameObject.transform.localPosition = new Vector3(-this._interval * a_index, 0.0f, 0.0f);
            // Only the thumbnail matching the parent's current set is shown selected and marked
            // invalid; every other one is shown unselected and re-enabled.
            if(this._parent.now_set_id == this._set_id)
            {
                if (a_init == false)
                {
                    this.SetNewState(NEW_STATE.OFF);
                }
                this.SetSelectState(true);
                this._invalid_flg = true;
            }
            else
            {
                this.SetSelectState(false);
                this._invalid_flg = false;
            }
        }

        public void SetNewState(NEW_STATE a_set, bool a_init = false)
        {
            if(a_set == NEW_STATE.ON)
            {
                // An ON request becomes OFF once the flag is set, so a seen set never shows the
                // badge again.
                var check_new = FlagManager.GetFlag(FlagManager.FLAG_TYPE.SCOUT, this._set_id);
                if(check_new == true)
                {
                    a_set = NEW_STATE.OFF;
                }
            }
            
            this._obj_none.SetActive(a_set == NEW_STATE.OFF);
            this._obj_new.SetActive(a_set == NEW_STATE.ON);

            // The flag is written only for OFF calls outside init, such as UpdateData selecting
            // this set.
            if (a_init == false && a_set == NEW_STATE.OFF)
            {
                FlagManager.SetFlag(FlagManager.FLAG_TYPE.SCOUT, this._set_id, true);
            }
        }

        public void SetSelectState(bool a_select)
        {
            // Toggles the parents of the two renderers, so anything grouped under each parent
            // switches along with it.
            this._sprite_selected.gameObject.transform.parent.gameObject.SetActive(a_select);
            this._sprite_none.gameObject.transform.parent.gameObject.SetActive(!a_select);
        }

        new void Awake()
        {
            base.Awake();
        }

        // Use this for initialization
        new void Start()
        {
            base.Start();
        }

        // Update is called once per frame
        new void Update()
        {
            base.Update();

        }
    }
}
