using UnityEngine;

namespace Downloading
{
	public class DownloadingEnemy : MonoBehaviour {
	
		// Use this for initialization
		void Start () {
	
		}
	
		// Update is called once per frame
		void Update () {
	
		}
	
		void OnTriggerEnter2D(Collider2D c)
		{
			// Any contact from the player ball ends the game by calling EnemyFinish.
			if(c.tag == "Player"){//やわらか
				DownloadingManager.Instance.EnemyFinish();
			}
		}
	
		void OnCollisionEnter(Collision col){//やわらか
			DownloadingManager.Instance.EnemyFinish();
		}
	}

}
