/*
 * Moves the character in a jump-and-fall arc with iTween tweens and a three-state machine. Jump
 * starts a rise toward y 0.23 only from STOP. Update switches to the prepared fall tween once y
 * reaches 0.2, and the tween's completion callback Falled returns the state to STOP. Contacts
 * report GameOver to the manager.
 */
using System.Collections;
using UnityEngine;

namespace Downloading
{
	public class DownloadingPlayer : MonoBehaviour {
		
		private enum JUMP_STATE{
			STOP,
			JUMP,FALL
		}
		
		private JUMP_STATE _jump_state;
		const float _fall_speed = 0.35f;
		
		/// <summary>
		/// The fall tween parameters are built once in Awake and reused on each jump; oncomplete
		/// names Falled on this object.
		/// </summary>
		Hashtable _fall_table = new Hashtable();
		
		private void Awake () {
			_fall_table.Add("y", -0.8943112f);
			_fall_table.Add("time", _fall_speed);
			_fall_table.Add("oncomplete", "Falled");
			_fall_table.Add("oncompletetarget", this.gameObject);
		}
		
		private void Update () {
			
			switch (_jump_state) {
				case JUMP_STATE.STOP:
					break;
				
				case JUMP_STATE.JUMP:
					// The switch point 0.2 is below the rise target 0.23, so the fall tween starts
					// before the rise finishes.
					if (this.transform.position.y >= 0.2f){
						iTween.MoveTo(this.gameObject, _fall_table);
						_jump_state = JUMP_STATE.FALL;
					}
					break;
				case JUMP_STATE.FALL:
					break;
			}
		}
		
		public void Jump () {
		
			if(_jump_state != JUMP_STATE.STOP) return;
			iTween.MoveTo(this.gameObject, new Vector3(-1.187088f, 0.23f, 0.0f), 0.5f);
		
			_jump_state = JUMP_STATE.JUMP;		
		}		
		
		private void Falled () {
		
			_jump_state = JUMP_STATE.STOP;
			
		}
		
		private void OnTriggerEnter2D (Collider2D c) {
			// Only 2D triggers tagged Player count, while any 3D collision calls GameOver.
			if (c.tag == "Player") {
				DownloadingManager.Instance.GameOver();
			}			
		}
		
		private void OnCollisionEnter(Collision col)
		{
			
			DownloadingManager.Instance.GameOver();
			
		}
	}
}
