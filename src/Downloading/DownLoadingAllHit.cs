using UnityEngine;

namespace Downloading{
	/// <summary>
	/// Empty component.
	/// </summary>
	public class DownLoadingAllHit : MonoBehaviour {

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {
		
		}
	    
	}
}
