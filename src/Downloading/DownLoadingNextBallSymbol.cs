/*
 * Shows one queue slot as a normal, pink or gold ball and remembers the type it was given.
 */
using UnityEngine;

namespace Downloading{
	public class DownLoadingNextBallSymbol : MonoBehaviour {
		[SerializeField] private GameObject normal_ball;
		[SerializeField] private GameObject pink_ball;
		[SerializeField] private GameObject gold_ball;
		int b_type ;
		
		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
		
		}

		/// <summary>
		/// Shows the normal ball but leaves b_type unchanged.
		/// </summary>
		public void init(){
			normal_ball.SetActive(true);
			pink_ball.SetActive(false);
			gold_ball.SetActive(false);
		}
		
		public void setBallsymbol( int type = 0 ){
			if(type == 1){
				normal_ball.SetActive(false);
				pink_ball.SetActive(true);
				gold_ball.SetActive(false);
					
			}else	if(type == 2){
				normal_ball.SetActive(false);
				pink_ball.SetActive(false);
				gold_ball.SetActive(true);
			}else{
				normal_ball.SetActive(true);
				pink_ball.SetActive(false);
				gold_ball.SetActive(false);
				
			}
			// The raw value is stored even for types other than 1 or 2. A type of 5, for example,
			// shows the normal ball but getBallType returns 5.
			b_type = type;
		}

		public int getBallType(){
			return b_type;
		}
	}
}
