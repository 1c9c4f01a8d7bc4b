/*
 * Fills in the reward display for a released node. For a character object it shows the character
 * panel with the object name, the outfit's name and an icon built from the id. For any other
 * object it shows the item panel with a category label and the name. isSendPresent only controls
 * whether the present text is visible on the panel being shown.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using GameLib;

namespace ValsaTia {
    public class NodeReleaseEffect : MonoBehaviour {

        // イラスト用
        [SerializeField]
        private GameObject _characterObj;


        // アイテム用
        [SerializeField]
        private GameObject _itemObj;

        [SerializeField]
        private TextUnit _itemText1;

        [SerializeField]
        private TextUnit _itemText2;

        [SerializeField]
        private GameObject _presentTextObj;

        // アイコン(イラスト or アイテム)
        [SerializeField]
        private SpriteRenderer _icon;

        // イラスト名用
        [SerializeField]
        private TextUnit _characterText1;
        
        [SerializeField]
        private TextUnit _characterText2;

        [SerializeField]
        private GameObject _characterPresentTextObj;



        // 説明　アイテム名
        public void SetItemText(
            
            ValsaTiaManager manager,
            ObjectManager.ObjectData itemData,
            bool isSendPresent
        ) {

            // アイテム名取得

            string itemName = manager.GetItemObjectName(itemData);
            
            // キャラクターアイコン
            if (itemData._type == ObjectManager.OBJECT_TYPE_CHARA) {
                this._characterObj.SetActive(true);
                this._itemObj.SetActive(false);

				//id[4桁]+pose[2桁]+costume[2桁]
				Dictionary<string , int> charaFormat = StdChara.CharaFormat((int)itemData._id);

				// The appearance data is looked up only for its name, which becomes the second
				// character text line.
				StdChara.AppearanceData data = GameMgr.GetInstance().GetAppearanceData(
					charaFormat["chara_id"],
					charaFormat["pose"],
					charaFormat["costume"]
				);

                // 立ち絵名取得
                string illustName = data._name;
                
                this._characterText1.SetText(itemName);
                this._characterText2.SetText(illustName);
                this._characterPresentTextObj.SetActive(isSendPresent);
                
                // 立ち絵(150x150)
                if (this._icon.sprite != null) {
                    // The sprite held here is a copy made below by this script, so destroying it
                    // frees the previous copy without touching the loaded asset.
                    UnityEngine.Object.Destroy(this._icon.sprite);
                    this._icon.sprite = null;
                }
                GameAssetMgr gameMgr = Singleton<GameAssetMgr>.GetInstance();


				//id[4桁]+pose[2桁]+costume[2桁]
                Sprite sprite = gameMgr.Load2_chara_icon<Sprite>(
					charaFormat["chara_id"],
					charaFormat["pose"],
					charaFormat["costume"]
				);
                // Copying the loaded sprite gives this renderer its own instance, which the next
                // character call destroys before replacing it.
                Sprite instantiate = Sprite.Instantiate(sprite);
                
                this._icon.sprite = instantiate;
            }
            // アイテムアイコン
            else {
                
                // アイテムカテゴリ文字列
                string itemCategory = manager.GetItemCategory(itemData._type);
                
                this._characterObj.SetActive(false);
                this._itemObj.SetActive(true);
                
                this._itemText1.SetText(itemCategory);
                this._itemText2.SetText(itemName);
                // In the item branch the character icon sprite is left as it was, and only the
                // item panel's texts and present flag change.
                this._presentTextObj.SetActive(isSendPresent);
                
            }
        }
    }
}
