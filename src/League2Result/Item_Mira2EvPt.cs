/*
 * Builds a vertical list of point ranges from the root's conversion data and scrolls a list camera
 * to the row whose range contains a given point, then waits for a tap. Startup must run first to
 * build the rows, placed LINE_HEI apart. SetActiveLine_forActionPoint picks the target row,
 * StartAnimCoroutine moves the camera there, and _is_end_anim becomes true when the tap arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameLib;
using League2Result;





namespace League2Result
{
	public class Item_Mira2EvPt : MonoBehaviour {

		/// <summary>
		/// Row i sits at y = i × 0.3, and the camera target uses the same spacing, so the two stay
		/// aligned.
		/// </summary>
		private const float		LINE_HEI	= 0.3F;	//リストの高さ
		private List<NODE>		_node_list	= new List<NODE>();

		private GameObject	_src_node_obj;
		private GameObject	_base_obj;
		private Camera		_list_camera;
		/// <summary>
		/// Camera y that the scroll aims for.
		/// </summary>
		private float		_target_active_line_pos_y;
		private GameObject	_active_line_obj;
		private bool		_is_end_anim;
		private Main_League2Result	_root;
		
		// Update is called once per frame
		public void Update ()
		{
			
		}





		/// <summary>
		/// Hides the template row and adds one clone per conversion entry, in list order.
		/// </summary>
		public void Startup( Main_League2Result root )
		{
			this._root	= root;

			this._base_obj			= Common.GetFindGameObj_formPath(this.gameObject, "PointList/base_pos");
			this._src_node_obj		= Common.GetFindGameObj_formPath(this.gameObject, "PointList/base_pos/item_text");
			this._active_line_obj	= Common.GetFindGameObj_formPath(this.gameObject, "line");
			this._list_camera		= Common.GetFindGameObj_formPath(this.gameObject, "ListCamera").GetComponent<Camera>();
			this._src_node_obj.SetActive(false);

			List<EventPointCnvDataM>		point_cnv_list		= this._root.GetEventPointCnvMList();
			for (int i = 0; i < point_cnv_list.Count; ++i) {
				NODE		node	= new NODE();
				node.Startup(point_cnv_list[i], GameObject.Instantiate(this._src_node_obj) );
				this.AddNode(node);
			}

		}



		/// <summary>
		/// Moves the list camera back to y 0, the first row.
		/// </summary>
		public void ResetActiveLine()
		{
			// lineの表示位置をリセットする
			Vector3	pos	= this._list_camera.transform.localPosition;
			pos.y	= 0.0f;
			this._list_camera.transform.localPosition	= pos;
		}

		/// <summary>
		/// Resets the camera to row 0, picks the target row, then scrolls at 0.11 per frame. A tap
		/// on touch_mask cuts the scroll short and snaps to the target.
		/// </summary>
		public IEnumerator StartAnimCoroutine( int action_point )
		{
			this._is_end_anim		= false;


			GameObject		touch_mask	= Common.GetFindGameObj_formPath(this.gameObject, "touch_mask");
			touch_mask.SetActive(true);
			ButtonAction	touch_act	= touch_mask.GetComponent<ButtonAction>();

			this.ResetActiveLine();
			this.SetActiveLine_forActionPoint(action_point);
			yield return new WaitForSeconds(0.4f);

			Vector3		pos		= this._list_camera.transform.localPosition;
			float		val		= this._target_active_line_pos_y - pos.y;
			bool		loop	= true;
			float		spped	= 0.11f;


			touch_act.SetActionFunction(() => { loop = false; });

			if (val < 0.0f) {
				spped	= - spped;
			}

			// Example: target row 5 (y 1.5) from y 0 stops after 13 moves at 1.43, since 0.07 ≤
			// 0.11. The line after the loop then snaps the camera to 1.5.
			while (loop) {
				pos.y					+= spped;
				this._list_camera.transform.localPosition	= pos;
	
				// Checked after each move so a tap from the previous frame ends the scroll at
				// once.
				if (!loop)
					break;

				if (Mathf.Abs(this._target_active_line_pos_y - pos.y) <= spped)
					break;

				yield return null;
			}

			pos.y	= this._target_active_line_pos_y;
			this._list_camera.transform.localPosition	= pos;


			//タップ待ち
			yield return base.StartCoroutine(this.tmp_wait_click(touch_mask));


			
			this._is_end_anim		= true;
		}


		/// <summary>
		/// Replaces the mask's action, so a new tap is needed even if the scroll was skipped by
		/// tapping.
		/// </summary>
		private IEnumerator tmp_wait_click( GameObject mask)
		{
			ButtonAction	btn_act	= mask.GetComponent<ButtonAction>();
			bool			is_wait	= true;

			btn_act.SetActionFunction( () => { is_wait = false; } );
			while (is_wait) {
				yield return null;
			}
		}





		//ノードの追加
		private void AddNode( NODE node )
		{
			// Each new row is placed at count × LINE_HEI before it is added, so the first row is
			// at y 0.
			node.UpdateParam();

			node._game_obj.SetActive(true);
			node._game_obj.transform.SetParent(this._base_obj.transform, false );
			Vector3		pos	= node._game_obj.transform.localPosition;
	
			pos.y						= Item_Mira2EvPt.LINE_HEI * this._node_list.Count;
			node._game_obj.transform.localPosition		= pos;

			this._node_list.Add(node);
		}


		//指定インデックスのラインをアクティブにする
		public void SetActiveLine( int index )
		{
			this._target_active_line_pos_y	= index * Item_Mira2EvPt.LINE_HEI;
		}

		/// <summary>
		/// A negative min means no lower bound and a negative max means no upper bound. The first
		/// matching row wins, and no match falls back to row 0. Example: with rows [0..99],
		/// [100..199] and [200..−1], point 250 selects row 2.
		/// </summary>
		public void SetActiveLine_forActionPoint( int action_point )
		{
			int		hit_index	= 0;

			for (int i = 0; i < this._node_list.Count; ++i) {
				NODE	node	= this._node_list[i];
				
				if (node.GetMin() < 0) {
					if (node.GetMax() >= action_point) {
						hit_index	= i;
						break;
					}
				} else if (node.GetMax() < 0) {
					if (node.GetMin() <= action_point) {
						hit_index	= i;
						break;
					}
				} else {
					if (node.GetMin() <= action_point  &&  node.GetMax() >= action_point) {
						hit_index	= i;
						break;
					}
				}
			}

			this.SetActiveLine(hit_index);
		}





		/// <summary>
		/// Pairs one conversion entry with its cloned row object.
		/// </summary>
		public class NODE {

			private EventPointCnvDataM	_data;
			public GameObject			_game_obj;



			public NODE() {
			}


			public int GetMax()
			{
				return this._data._max;
			}

			public int GetMin()
			{
				return this._data._min;
			}

			public int GetPoint()
			{
				return this._data._point;
			}




			public void Startup( EventPointCnvDataM data, GameObject game_obj ) {
				this._data		= data;
				this._game_obj	= game_obj;
			}

			public void UpdateParam() {
				// Writes point, min and max texts; a negative max is shown blank to mark an open
				// upper end.
				Common.SetFindTextVal2(this._game_obj, "item_text_prts/pt_text",  this.GetPoint().ToString());

				Common.SetFindTextVal2(this._game_obj, "item_text_prts/min_text",  this.GetMin().ToString());

				int		tmp_max_val	= this.GetMax();
				if (tmp_max_val < 0 ) {
					Common.SetFindTextVal2(this._game_obj, "item_text_prts/max_text", string.Empty);
				} else {
					Common.SetFindTextVal2(this._game_obj, "item_text_prts/max_text",  this.GetMax().ToString());
				}
			}

			

		}
	} // the end of script
}
