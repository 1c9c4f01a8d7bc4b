/*
 * Holds the scroll list and its camera for rental cards and hands them to other code. It also
 * empties the list by stopping the icon timer, setting the count to zero and deleting every child
 * object.
 */
using UnityEngine;

namespace League {
	public class LeagueRentalList : MonoBehaviour {
		[SerializeField] private ScrollControlListCamera _rental_list_camera;	// スクロールリスト用のカメラ
		[SerializeField] private ScrollControlList _rental_list;				// レンタルカード一覧用のスクロールリストコンポーネント

		// リストの参照処理ができるように取得できるようにする
		public ScrollControlListCamera GetRentalListCamera() {
			return _rental_list_camera;
		}

		public ScrollControlList GetRentalList() {
			return _rental_list;
		}

		// レンタルデータを削除する
		public void ClearRentalListData() {
			// アイコンパラメータのタイマーをとめる
			TimeCounter.StopTimer( "IconParam" );
			
			// 最大値は0にする
			ScrollControlList t_rental_scroll = _rental_list.GetComponent< ScrollControlList >();
			// The count is reset before the children are removed, so the list does not keep a
			// count of entries that no longer exist.
			t_rental_scroll.SetNum( 0 );

			Common.DeleteChildAll( _rental_list.gameObject );
		}

		// Use this for initialization
		void Start () {
	
		}
	
		// Update is called once per frame
		void Update () {
	
		}
	}
}
