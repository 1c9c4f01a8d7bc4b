/*
 * Animates a LineRenderer along a list of points, growing one segment at a time across frames.
 * SetParam stores the points, anchors the renderer at the first point and stores the callback.
 * SetStartDrawFlg then turns drawing on. Each Update sets up the current segment and lets
 * UpdateLineRenderer extend its tip, passing the tip to the callback every frame until all points
 * are reached.
 */
using UnityEngine;
using System.Collections.Generic;

namespace League2Select
{
	public class League2WinPointLine : MonoBehaviour{

		public delegate void UpdateLineCallback(Vector3 nowEndPos);
		const string ASSET_CTRL_KEY_TEAM = "LeagueManagerTeam";

		[SerializeField]private GameObject _line_obj;
		[SerializeField]private GameObject _line_point_obj;
		[SerializeField]private Vector3 _line_start_pos;
		[SerializeField]private Vector3 _line_end_pos;
		[SerializeField]private float _line_draw_speed;
		private LineRenderer _line_renderer;

		private List<Vector3> _line_pos_list;
		private int _line_pos_idx;

		private float _how_long;
		private float _now_x;
		private float _count;

		private bool _start_draw_flg;
		private bool _set_param_flg;

		private Vector3 _endPos;

		private UpdateLineCallback _callback;

		void Update()
		{
			if (_start_draw_flg) {
				if (_line_pos_idx < _line_pos_list.Count) {
					// At the start of each segment, this adds a vertex, pins the previous vertex
					// to its exact point and measures the new segment's length.
					if (_set_param_flg) {
						_line_renderer.SetVertexCount (_line_pos_idx + 1);
						_line_renderer.SetPosition (_line_pos_idx - 1, _line_pos_list [_line_pos_idx - 1]);

						_line_start_pos = _line_pos_list [_line_pos_idx - 1];
						_line_end_pos = _line_pos_list [_line_pos_idx];

						_how_long = Vector3.Distance (_line_start_pos, _line_end_pos);
						
						_now_x = 0;
						_count = 0;
						
						Common.Log ("LeagueWinPointLine set param how_long:" + _how_long);

						_set_param_flg = false;
					}

					UpdateLineRenderer (_line_pos_idx, _line_start_pos, _line_end_pos, _how_long);
				}
				else {
					Common.Log("LeagueWinPointLine all end!!!!!!!");
					_start_draw_flg = false;
				}

				// This runs on every frame while drawing is on, including the frame on which
				// drawing ends.
				_callback(_endPos);
			}
		}

		public void UpdateLineRenderer(int a_pos_idx, Vector3 a_line_start_pos, Vector3 a_line_end_pos, float a_how_long)
		{
			if(_now_x < a_how_long){
				// With _line_draw_speed 1, _count rises by 0.1 a frame, so the tip covers the
				// segment in about 10 frames; a larger speed is slower.
				_count += 0.1f/_line_draw_speed;
				_now_x = Mathf.Lerp(0f,a_how_long,_count);
				Vector3 now_pos = _now_x*Vector3.Normalize(a_line_end_pos - a_line_start_pos)+a_line_start_pos;
				_line_renderer.SetPosition(a_pos_idx,now_pos);

				_endPos = now_pos;
			}
			else{
				// Snaps the tip to the exact end point, then moves the index on so the next Update
				// sets up the following segment.
				Vector3 now_pos = a_how_long*Vector3.Normalize(a_line_end_pos - a_line_start_pos)+ a_line_start_pos;
				_line_renderer.SetPosition(a_pos_idx,now_pos);
				
				_endPos = now_pos;


				_line_pos_idx++;
				_set_param_flg = true;
			}
		}

		public void SetParam(List<Vector3> a_pos, UpdateLineCallback callback){

			Common.Log ("LeagueWinPointLine SetParam() ------------------------------- " + a_pos.Count);

			_line_pos_list = a_pos;
			_line_pos_idx = 1;

			_line_renderer = this.gameObject.GetComponent<LineRenderer>();
			_line_renderer.SetWidth(0.01f,0.01f); 
			_line_renderer.SetVertexCount(1);
			_line_renderer.SetPosition(0,_line_pos_list[0]);

			// With a single point, _line_pos_idx 1 is not below Count 1, so drawing ends on its
			// first frame.
			if (_line_pos_list.Count >= 2) {
				_set_param_flg = true;
			} else {
				_set_param_flg = false;
			}
			_start_draw_flg = false;

			_count = 0;

			_callback = callback;
		}

		public void SetStartDrawFlg(bool a_start_draw_flg){
			Common.Log ("LeagueWinPointLine Start() ------------------------------------------- " + (a_start_draw_flg ? 1 : 0));
			_start_draw_flg = a_start_draw_flg;
		}

	}
}
