/*
 * A singleton list area whose collider relays mouse down, up and drag to _camera's UpdateDown,
 * UpdateUp and UpdateDrag. Its other mouse handlers, Start and Update do nothing.
 */
using UnityEngine;

namespace help
{
    public class HelpList : SingletonMonoBehaviour<HelpList> {
        [SerializeField]
        ScrollControlList _scroll_list;
        [SerializeField]
        public ScrollListCamera _camera;
        
        // Use this for initialization
	    void Start () {
	    }
	
	    // Update is called once per frame
	    void Update () {
		
	    }

        void OnMouseDown()
        {
            _camera.UpdateDown();
        }

        void OnMouseUp()
        {
            _camera.UpdateUp();
        }

        void OnMouseExit()
        {
        }
        void OnMouseEnter()
        {
        }
        void OnMouseOver()
        {
        }

        void OnMouseDrag()
        {
            _camera.UpdateDrag();
        }
    }
}
