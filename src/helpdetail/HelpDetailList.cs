using UnityEngine;
namespace helpdetail
{
	/// <summary>
	/// Forwards mouse input on list items to the scroll camera so that dragging on an item still
	/// scrolls the view.
	/// </summary>
	public class HelpDetailList : MonoBehaviour {
		
		// インスペクタ設定用に一時的にpublicにしてるが、本来はpublicでないのが正しいと思います
		[SerializeField]
		public ScrollListCamera _camera;
		
		// Use this for initialization
		void Start () {
			
		}
		
		// Update is called once per frame
		void Update () {
			
		}
		
		
		//scrollviewと連動して動くリストのクリック地点から、scrollviewの判定を呼んでいる
		void OnMouseDown() {
			_camera.UpdateDown();
		}
		void OnMouseUp() {
			_camera.UpdateUp();
		}

		void OnMouseExit() {
			
		}
		void OnMouseEnter() {
			
		}
		void OnMouseOver() {
			
		}
		void OnMouseDrag() {
			_camera.UpdateDrag();
		}
	}
}
