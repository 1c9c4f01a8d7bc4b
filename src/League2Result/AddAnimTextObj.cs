/*
 * Counts a number shown in a TextUnit from a start value to an end value over a set number of
 * frames. Startup stores the range and shows the start value, StartAnim runs the counting
 * coroutine, and IsFinish reports when it has ended.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace League2Result {
	public class AddAnimTextObj : MonoBehaviour {
		private long _start_val;
		private long _end_val;

		private int _frame;

		private TextUnit _target_text;
		private Coroutine _coroutine;

		private string _se_id;

		private bool _is_finish;

		public void Startup( long start_val, long end_val, int frame, GameObject target_obj, string se_id ) {
			_start_val = start_val;
			_end_val = end_val;
			_target_text = target_obj.GetComponent<TextUnit>();
			_frame = frame;
			_se_id = se_id;

			UpdateParam( _start_val );

			_is_finish = false;
		}

		public void StartAnim() {
			// A count that is already running is stopped first, so two coroutines never write the
			// same text.
			if( _coroutine != null ) {
				StopCoroutine( _coroutine );
				_coroutine = null;
			}

			_coroutine = StartCoroutine( tmp_func() );
		}

		private void UpdateParam( long now_val ) {
			_target_text.SetText( Common.GetValueCommaStr( now_val ) );
		}

		/// <summary>
		/// Each frame adds the difference integer-divided by _frame: 100 to 200 over 60 frames adds
		/// 1 per frame and reaches 160, then the final UpdateParam sets exactly 200. The sound
		/// plays on frames 0, 3, 6 and so on.
		/// </summary>
		IEnumerator tmp_func() {
			long val = _end_val - _start_val;

			if( _frame > 0 ) {
				long add_val = val / _frame;

				long now_val = _start_val;

				for( int i = 0; i < _frame; i++ ) {
					if( !string.IsNullOrEmpty( _se_id ) && i % 3 == 0 ) {
						AudioManager.PlaySe( _se_id );
					}

					now_val += add_val;

					UpdateParam( now_val );

					yield return null;
				}
			}

			UpdateParam( _end_val );

			_is_finish = true;

			yield return null;
		}

		public bool IsFinish() {
			return _is_finish;
		}
	}
}
