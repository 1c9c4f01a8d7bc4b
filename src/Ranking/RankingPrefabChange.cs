/*
 * Picks one look from _prefab_ary by index and shows it while hiding the rest, and applies one
 * alpha to every element.
 */
using UnityEngine;


namespace Ranking
{
	public class RankingPrefabChange : MonoBehaviour
	{
		[SerializeField]
		protected GameObject[] _prefab_ary;
	
		// Use this for initialization
		void Start ()
		{
		}
	
		// Update is called once per frame
		void Update ()
		{
		}

		/**
		* 指定した見た目に切り替え
		*/
		public void Change(int id)
		{
			// An out-of-range id, such as -1 or Length, returns before anything is hidden, so the
			// current look stays.
			if(id >= _prefab_ary.Length || id < 0)
			{
				return;
			}
			for(int i = 0; i < _prefab_ary.Length; i ++)
			{
				_prefab_ary[i].SetActive(false);
			}
			
			_prefab_ary[id].SetActive(true);
		}
		
		public void SetAlpha(float alpha)
		{
			for(int i = 0; i < _prefab_ary.Length; i ++)
			{
				// Each element needs a SpriteRenderer, and its RGB is kept.
				Color col = _prefab_ary[i].GetComponent<SpriteRenderer>().color;
				_prefab_ary[i].GetComponent<SpriteRenderer>().color = new Color(col.r, col.g, col.b, alpha);
			}
		}
	}
}
