/*
 * Sets the sprites or the visibility of a list of symbol objects from a level and a facility type,
 * both stored by the setters, which must be called before setSymbolData.
 */
using System.Collections.Generic;
using Manage;
using UnityEngine;

/// <summary>
/// 管理：控えの種類毎への施設説明図を制御するクラス
/// </summary>
public class ManageSymbolControl : MonoBehaviour
{
    [SerializeField] private List<GameObject> _tab_obj = new List<GameObject>();
    /// <summary>
    /// A 1-based level that picks which tab is visible and, minus one, the sprite index.
    /// </summary>
    [SerializeField] private int _symbol_lv = 1;
    private int _manage_type;
    
    private void OnValidate()
    {
        
    }


    public void setSymbolData( int set_type = 1)
    {
        // Type 0 shows only the tab whose 1-based position equals _symbol_lv; for example, level 2
        // activates _tab_obj[1] and hides all the others.
        if( set_type == 0 )
        {
            for( int tab_index = 0; tab_index < _tab_obj.Count; tab_index++ )
            {
                int after_lv = tab_index + 1;

                if( after_lv == _symbol_lv )
                {
                    _tab_obj[tab_index].SetActive(true);
                }
                else
                {
                    _tab_obj[tab_index].SetActive(false);
                }
            }
        }
        else
        {
            // Any other type gives every tab the same sprite, chosen by facility type and level.
            for( int tab_index = 0; tab_index < _tab_obj.Count; tab_index++ )
            {
                SpriteRenderer symbol_sprite = _tab_obj[tab_index].GetComponent<SpriteRenderer>();

                // Types 0, 1 and 2 select the company, stadium and clubhouse resources; any other
                // value leaves the sprites as they were.
                switch( _manage_type )
                {
                    // 会社
                    case 0:

                        symbol_sprite.sprite = SpriteManager.SetSprite(
                            Resource.GetPath( Resource.Type.Manage, Resource.Kind.Company, _symbol_lv ), _symbol_lv -1 );
                        break;
                    
                    // スタジアム
                    case 1:

                        symbol_sprite.sprite = SpriteManager.SetSprite(
                            Resource.GetPath( Resource.Type.Manage, Resource.Kind.Stadium, _symbol_lv ), _symbol_lv -1 );
                        break;
                    
                    case 2:

                        symbol_sprite.sprite = SpriteManager.SetSprite(
                            Resource.GetPath( Resource.Type.Manage, Resource.Kind.Clubhouse, _symbol_lv ), _symbol_lv -1 );
                        break;
                }
            }
        }
    }

    public void setSymbolManageType( int a_type )
    {
        _manage_type = a_type;
    }
    
    public void setSymbolObgect( List<GameObject> a_obj_list )
    {
        // Replaces the list with the caller's own list object.
        _tab_obj = a_obj_list;
    }

    public void setSymbolLv( int a_lv )
    {
        _symbol_lv = a_lv;
    }
}
