using UnityEngine;

namespace Downloading{
	/// <summary>
	/// Stores a type number for a hit object.
	/// </summary>
	public class DownLoadingHitObject : MonoBehaviour {
		public int _type;
		
		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
		
		}

		public int getType(){
			return _type;
		}

		public void setType(int _t = 0){
			_type = _t;
		}
	}
}
