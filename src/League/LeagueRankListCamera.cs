/*
 * Adds a TransUnit2D in Awake, seeded from this object's own position, then copies its position
 * back onto the transform every frame.
 */
using UnityEngine;

namespace League {
	public class LeagueRankListCamera : MonoBehaviour {
		public TransUnit2D _trans;
		public bool _free_move_flg = false;

		void Awake() {
			gameObject.AddComponent<TransUnit2D>();
			_trans = gameObject.GetComponent<TransUnit2D>();
			_trans.SetPos(gameObject);
			_trans.SetScale(Vector2.one);
			_trans.SetRotate(Vector3.zero);
			_trans.SetColor(Color.white);
		}

		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
			// Setting this flag stops the per-frame copy, so other code can move the transform
			// freely.
			if( !_free_move_flg ) {
				// 移動方向コントロールする
				transform.position = _trans.GetPos(gameObject);
			}
		}
	}
}
