/*
 * Picks the digit sprite for one place of a level number.
 */
using UnityEngine;
using System.Collections.Generic;


public class ManageImgLvControl : MonoBehaviour {


	[SerializeField]
	private List<Sprite> _tab_num_sprite = new List<Sprite>();
	
	public Sprite getNumSprite(int a_lv, int a_num_type){
		Sprite result_sprite;
		int cnt_lv = a_lv;

		// Type 0 gives the ones digit, so 37 gives 7; other types give 3 for 37 and 0 below 10.
		if (a_num_type == 0) {
			cnt_lv %= 10;
		}else if (10 <= cnt_lv){
			cnt_lv /= 10;
		}else{
			cnt_lv = 0;
		}
		result_sprite = _tab_num_sprite [cnt_lv];
		return result_sprite;
	}
}
