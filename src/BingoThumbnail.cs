/*
 * Makes a set of bingo thumbnails act as a single-choice selector. Clicking one shows its selected
 * sprite, switches the others to their unselected sprite and reports the card index through the
 * callback given to Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class BingoThumbnail : MonoBehaviour
{
	public delegate void SelectThumbnailFunc(int bingo_index);
	
	private SelectThumbnailFunc _thumbnail_func;
	
	private GameObject _select_img_obj;
	private GameObject _no_select_img_obj;
	private List<BingoThumbnail> _other_list;
	
	private int _bingo_index;
	
	private void FindObj()
	{
		if(_select_img_obj == null)
		{
			_select_img_obj = Common.GetFindGameObj_formPath(gameObject, "Selected/img");
		}
		if(_no_select_img_obj == null)
		{
			_no_select_img_obj = Common.GetFindGameObj_formPath(gameObject, "None/img");
		}
	}
	
	public void Init(Sprite select_sprite, Sprite no_select_sprite, int bingo_index, SelectThumbnailFunc func)
	{
	    //オブジェクト探索
		FindObj();
	    //スプライト設定
	    _select_img_obj.GetComponent<SpriteRenderer>().sprite = select_sprite;
	    _no_select_img_obj.GetComponent<SpriteRenderer>().sprite = no_select_sprite;
		
		_thumbnail_func = func;
		
		_bingo_index = bingo_index;
		// The click selects this thumbnail before calling func, so the other thumbnails are
		// already switched off when the callback runs.
		gameObject.GetComponent<ButtonAction>().SetActionFunction(()=>
		{
			Select(true);
			func(_bingo_index);
		});
	}
	
	public void SetOtherThumbnail(List<BingoThumbnail> other_list)
	{
		_other_list = other_list;
	}
	
	public void Select(bool is_select)
	{
		// A selected thumbnail disables its own collider so it can't be clicked again; deselecting
		// turns the collider back on.
		GetComponent<Collider2D>().enabled = !is_select;
	    _select_img_obj.SetActive(is_select);
	    _no_select_img_obj.SetActive(!is_select);
		
		if(is_select)
		{
			// SetOtherThumbnail must run before any selection, or this loop throws on a null list.
			// The list must not include this thumbnail, or the loop would switch it back off.
			foreach(BingoThumbnail other in _other_list)
			{
				other.Select(false);
			}
		}
	}
}
