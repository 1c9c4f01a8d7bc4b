/*
 * Shows an integer of up to five digits as sprites. Each decimal digit picks a template from
 * num_obj_list by its value, and a copy goes under the slot object for its place, from ones to
 * ten-thousands. set_num first destroys and unparents the copies from the last call, so the slots
 * hold only the current number's digits. set_color tints whatever digit sits in each slot right
 * now. The copies come fresh from the templates, so it has to be called again after set_num for
 * the new digits to take a tint.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Downloading
{
	public class DownLoadingNumUnit : MonoBehaviour {
		/// <summary>
		/// Slot objects, one per decimal place. Each digit copy is parented to its slot and moved
		/// onto it, so where the slots sit in the scene sets the digit layout.
		/// </summary>
		[SerializeField]
		private GameObject num_postion_obj_1;
		[SerializeField]
		private GameObject num_postion_obj_10;
		[SerializeField]
		private GameObject num_postion_obj_100;
		[SerializeField]
		private GameObject num_postion_obj_1000;
		[SerializeField]
		private GameObject num_postion_obj_10000;
		/// <summary>
		/// Digit templates indexed by digit value. Entry 0 must be the zero sprite and entry 9 the
		/// nine, because each digit of the number is used directly as the index.
		/// </summary>
		[SerializeField]
		private List<GameObject> num_obj_list = new List<GameObject>();
		/// <summary>
		/// The copies made by set_num, one per place, kept so the next call can destroy them. A
		/// place that the current number does not reach is not reassigned.
		/// </summary>
		private GameObject n_1;
		private GameObject n_10;
		private GameObject n_100;
		private GameObject n_1000;
		private GameObject n_10000;
	
		// Use this for initialization
		void Start () {
	
		}
	
		// Update is called once per frame
		void Update () {
		}
	
		/// <summary>
		/// Tints the first SpriteRenderer found under each non-empty slot. Empty slots are skipped;
		/// after set_num(7), for example, that is the tens through ten-thousands slots.
		/// </summary>
		public void set_color(Color color){
			if(num_postion_obj_1.transform.childCount>0){
				num_postion_obj_1.GetComponentInChildren<SpriteRenderer>().color = color;
			}
	
			if(num_postion_obj_10.transform.childCount>0){
				num_postion_obj_10.GetComponentInChildren<SpriteRenderer>().color = color;
			}
	
			if(num_postion_obj_100.transform.childCount>0){
				num_postion_obj_100.GetComponentInChildren<SpriteRenderer>().color = color;
			}
	
			if(num_postion_obj_1000.transform.childCount>0){
				num_postion_obj_1000.GetComponentInChildren<SpriteRenderer>().color = color;
			}
	
			if(num_postion_obj_10000.transform.childCount>0){
				num_postion_obj_10000.GetComponentInChildren<SpriteRenderer>().color = color;
			}
		}
	
		/// <summary>
		/// Clears all five slots, then branches on the size of _num to decide how many digits to
		/// build. Each digit is read from the decimal string, so character 0 is always the highest
		/// place.
		/// </summary>
		public void set_num(int _num = 0){
			if(num_postion_obj_1.transform.IsChildOf(num_postion_obj_1.transform)){
				// Destroy only removes the object at the end of the frame, so DetachChildren is
				// what empties the slot at once. Without it, set_color's child check could still
				// find the old digit during this frame.
				Destroy(n_1);
				num_postion_obj_1.transform.DetachChildren();
			}
			if(num_postion_obj_10.transform.IsChildOf(num_postion_obj_10.transform)){
				Destroy(n_10);
				num_postion_obj_10.transform.DetachChildren();
			}
			if(num_postion_obj_100.transform.IsChildOf(num_postion_obj_100.transform)){
				Destroy(n_100);
				num_postion_obj_100.transform.DetachChildren();
			}
			if(num_postion_obj_1000.transform.IsChildOf(num_postion_obj_1000.transform)){
				Destroy(n_1000);
				num_postion_obj_1000.transform.DetachChildren();
			}
			if(num_postion_obj_10000.transform.IsChildOf(num_postion_obj_10000.transform)){
				Destroy(n_10000);
				num_postion_obj_10000.transform.DetachChildren();
			}
	
	
			// Single digit: the value itself is the list index. For example, 7 uses
			// num_obj_list[7] in the ones slot only.
			if(_num < 10){
				n_1 =  Instantiate(num_obj_list[_num]);
				n_1.transform.parent = num_postion_obj_1.transform;
				n_1.transform.position = num_postion_obj_1.transform.position;
	
				// Activated after parenting and positioning, so a template kept inactive in
				// num_obj_list still gives a visible digit.
				n_1.SetActive(true);
			}
			else if(10<=_num && _num < 100){
				// For 47 the string is "47": character 0 gives _10 = 4 and character 1 gives _1 =
				// 7.
				string _str = _num.ToString();
				int _10 = int.Parse(_str.Substring(0,1));
				int _1 = int.Parse(_str.Substring(1,1));
				n_1 =  Instantiate(num_obj_list[_1]);
				n_1.transform.parent = num_postion_obj_1.transform;
				n_1.transform.position = num_postion_obj_1.transform.position;
				n_10 = Instantiate(num_obj_list[_10]);
				n_10.transform.parent = num_postion_obj_10.transform;
				n_10.transform.position = num_postion_obj_10.transform.position;
	
				n_1.SetActive(true);
				n_10.SetActive(true);
			}
			else if(100<=_num && _num < 1000){
				// For 305 this gives _100 = 3, _10 = 0 and _1 = 5. A zero digit still gets the
				// zero sprite, so inner zeros are drawn.
				string _str = _num.ToString();
				int _100 = int.Parse(_str.Substring(0,1));
				int _10 = int.Parse(_str.Substring(1,1));
				int _1 = int.Parse(_str.Substring(2,1));
				n_1 =  Instantiate(num_obj_list[_1]);
				n_1.transform.parent = num_postion_obj_1.transform;
				n_1.transform.position = num_postion_obj_1.transform.position;
				n_10 = Instantiate(num_obj_list[_10]);
				n_10.transform.parent = num_postion_obj_10.transform;
				n_10.transform.position = num_postion_obj_10.transform.position;
				n_100 =  Instantiate(num_obj_list[_100]);
				n_100.transform.parent = num_postion_obj_100.transform;
				n_100.transform.position = num_postion_obj_100.transform.position;
	
				n_1.SetActive(true);
				n_10.SetActive(true);
				n_100.SetActive(true);
			}
			else if(1000<=_num && _num < 10000){
				string _str = _num.ToString();
				int _1000 = int.Parse(_str.Substring(0,1));
				int _100 = int.Parse(_str.Substring(1,1));
				int _10 = int.Parse(_str.Substring(2,1));
				int _1 = int.Parse(_str.Substring(3,1));
				n_1 =  Instantiate(num_obj_list[_1]);
				n_1.transform.parent = num_postion_obj_1.transform;
				n_1.transform.position = num_postion_obj_1.transform.position;
				n_10 = Instantiate(num_obj_list[_10]);
				n_10.transform.parent = num_postion_obj_10.transform;
				n_10.transform.position = num_postion_obj_10.transform.position;
				n_100 =  Instantiate(num_obj_list[_100]);
				n_100.transform.parent = num_postion_obj_100.transform;
				n_100.transform.position = num_postion_obj_100.transform.position;
				n_1000 =  Instantiate(num_obj_list[_1000]);
				n_1000.transform.parent = num_postion_obj_1000.transform;
				n_1000.transform.position = num_postion_obj_1000.transform.position;
	
				n_1.SetActive(true);
				n_10.SetActive(true);
				n_100.SetActive(true);
				n_1000.SetActive(true);
			}
			else if(10000<=_num){
				// The leading five characters are read from highest place to lowest: 12345 gives
				// 1, 2, 3, 4, 5 for ten-thousands through ones.
				string _str = _num.ToString();
				int _10000 = int.Parse(_str.Substring(0,1));
				int _1000 = int.Parse(_str.Substring(1,1));
				int _100 = int.Parse(_str.Substring(2,1));
				int _10 = int.Parse(_str.Substring(3,1));
				int _1 = int.Parse(_str.Substring(4,1));
				n_1 =  Instantiate(num_obj_list[_1]);
				n_1.transform.parent = num_postion_obj_1.transform;
				n_1.transform.position = num_postion_obj_1.transform.position;
				n_10 = Instantiate(num_obj_list[_10]);
				n_10.transform.parent = num_postion_obj_10.transform;
				n_10.transform.position = num_postion_obj_10.transform.position;
				n_100 =  Instantiate(num_obj_list[_100]);
				n_100.transform.parent = num_postion_obj_100.transform;
				n_100.transform.position = num_postion_obj_100.transform.position;
				n_1000 =  Instantiate(num_obj_list[_1000]);
				n_1000.transform.parent = num_postion_obj_1000.transform;
				n_1000.transform.position = num_postion_obj_1000.transform.position;
				n_10000 =  Instantiate(num_obj_list[_10000]);
				n_10000.transform.parent = num_postion_obj_10000.transform;
				n_10000.transform.position = num_postion_obj_10000.transform.position;
	
				n_1.SetActive(true);
				n_10.SetActive(true);
				n_100.SetActive(true);
				n_1000.SetActive(true);
				n_10000.SetActive(true);
			}
	
	
		}
	}
}
