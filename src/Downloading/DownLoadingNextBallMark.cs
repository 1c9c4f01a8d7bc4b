/*
 * Shows a queue of the next three ball types for the downloading mini-game, with each type drawn
 * from DownloadingManager.
 */
using UnityEngine;

namespace Downloading{
	public class DownLoadingNextBallMark : MonoBehaviour {
		[SerializeField] private DownLoadingNextBallSymbol _next_ball_1;
		[SerializeField] private DownLoadingNextBallSymbol _next_ball_2;
		[SerializeField] private DownLoadingNextBallSymbol _next_ball_3;

		
		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
		
		}

		/// <summary>
		/// Draws three types in order, so slot 1 gets the first type drawn.
		/// </summary>
		public void initBallSet(){
			int a = DownloadingManager.Instance.getNextBallType();
			int b = DownloadingManager.Instance.getNextBallType();
			int c = DownloadingManager.Instance.getNextBallType();

			_next_ball_1.init();
			_next_ball_2.init();
			_next_ball_3.init();

			
			_next_ball_1.setBallsymbol( a );
			_next_ball_2.setBallsymbol( b );
			_next_ball_3.setBallsymbol( c );


		}

		/// <summary>
		/// Returns the front slot and shifts the queue forward. For example, with slots 0, 1 and 2
		/// it returns 0, and the slots become 1, 2 and a newly drawn type.
		/// </summary>
		public int getNextBalltype(){
			int _returnType = 0;

			_returnType = _next_ball_1.getBallType();

			
			_next_ball_1.setBallsymbol(	_next_ball_2.getBallType() );
		
			
			_next_ball_2.setBallsymbol(	_next_ball_3.getBallType() );


			_next_ball_3.setBallsymbol(	DownloadingManager.Instance.getNextBallType()	);

			return _returnType;
		}
	}
}
