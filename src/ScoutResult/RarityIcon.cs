/*
 * Shows at most one rarity badge for a rarity value. Six rarities have their own serialized
 * objects. The values in rarity2path use clones of the Vr object, which are created lazily on the
 * first SetRarity call, each with its own sprite. Every SetRarity call hides all badges, clones
 * included, and then enables the one matching the value; a value with no match leaves everything
 * hidden.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ScoutResult
{
    /// <summary>
    /// レア度アイコン.
    /// </summary>
    public class RarityIcon : MonoBehaviour
    {
		/// <summary>レアアイコン.</summary>
        [SerializeField] private GameObject _rarityIconR;
        [SerializeField] private GameObject _rarityIconE;
        [SerializeField] private GameObject _rarityIconG;
        [SerializeField] private GameObject _rarityIconF;
        [SerializeField] private GameObject _rarityIconLr;
        [SerializeField] private GameObject _rarityIconVr;
        /// <summary>
        /// Clones keyed by rarity value. This dictionary stays empty until AddRarityPlus first runs
        /// and is not refilled afterwards.
        /// </summary>
        private Dictionary<int, GameObject> _obj_rarity_plus
            = new Dictionary<int, GameObject>();

        /// <summary>
        /// Maps each extra rarity value to the two-string sprite path passed to
        /// SpriteManager.SetSprite.
        /// </summary>
        private static readonly Dictionary<int, string[]> rarity2path = new Dictionary<int, string[]>()
        {
            {8, new string[]{ "Texture/Icon/icondata",              "scout_rarity_vr_1"}},
            {9, new string[]{ "Texture/Icon/icondata",              "scout_rarity_vr_2"}},
            {10, new string[]{"Texture/Icon/icondata",              "scout_rarity_vr_3"}},
            {11, new string[]{"Texture/Icon/icondata",              "scout_rarity_vr_4"}},
            {12, new string[]{"Texture/Icon/icondata",              "scout_rarity_vr_5"}},
            {13, new string[]{"Texture/Icon/icondata",              "scout_rarity_vr_6"}},
            {14, new string[]{"Texture/Icon/icondata",              "scout_rarity_svr"}},

        };

        private void AddRarityPlus()
        {
            // The Count check makes clone creation happen once, so repeated SetRarity calls reuse
            // the same seven clones.
            if (_obj_rarity_plus.Count == 0) {
                var copy_base = _rarityIconVr;
                foreach(var key in rarity2path.Keys)
                {
                    GameObject new_obj = Instantiate(copy_base);
                    // Each clone copies the Vr object's parent, position and scale, so it appears
                    // exactly where the Vr badge does.
                    new_obj.transform.parent = copy_base.transform.parent;
                    new_obj.transform.localPosition = copy_base.transform.localPosition;
                    new_obj.transform.localScale = copy_base.transform.localScale;
                    new_obj.GetComponent<SpriteRenderer>().sprite = SpriteManager.SetSprite(rarity2path[key]);
                    // Clones start hidden, so none shows until SetRarity selects it.
                    new_obj.SetActive(false);
                    _obj_rarity_plus.Add(key, new_obj);
                }
            }
        }

        public void SetCharaData(StdChara.CharaDataEx charaData)
        {
            SetRarity(charaData._rarity);
        }

        public void SetRarity(int rarity)
        {
            // AddRarityPlus runs before the hide loop so that, on the first call, the clones exist
            // and are hidden along with the fixed badges.
            AddRarityPlus();
            _rarityIconR.SetActive(false);
            _rarityIconE.SetActive(false);
            _rarityIconG.SetActive(false);
            _rarityIconF.SetActive(false);
            _rarityIconLr.SetActive(false);
            _rarityIconVr.SetActive(false);
            foreach (var plus in _obj_rarity_plus.Values)
            {
                plus.SetActive(false);
            }
            // A value that matches none of the six fixed cases falls to default. There, only a
            // value listed in rarity2path, such as 14, shows its clone.
            switch (rarity)
            {
                case (int)StdChara.RARITY.ROOKIE:
                    {
                        _rarityIconR.SetActive(true);
                        break;
                    }
                case (int)StdChara.RARITY.ELITE:
                    {
                        _rarityIconE.SetActive(true);
                        break;
                    }
                case (int)StdChara.RARITY.GENIUS:
                    {
                        _rarityIconG.SetActive(true);
                        break;
                    }
                case (int)StdChara.RARITY.FANTASISTA:
                    {
                        _rarityIconF.SetActive(true);
                        break;
                    }
                case (int)StdChara.RARITY.LEGEND:
                    {
                        _rarityIconLr.SetActive(true);
                        break;
                    }
                case (int)StdChara.RARITY.VENUS:
                    {
                        _rarityIconVr.SetActive(true);
                        break;
                    }
                default:
                    {
                        // Clones are hidden at the top, so only the matching one is shown.
                        if (_obj_rarity_plus.ContainsKey(rarity))
                        {
                            _obj_rarity_plus[rarity].SetActive(true);
                        }
                        break;
                    }
            }
        }
    }
}
