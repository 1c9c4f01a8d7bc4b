/*
 * Plays two splash images in turn, then loads the "_common" scene. ResetSystem must run before
 * UpdateAfter, since it creates the Key tracker and subscribes the first step. Each UpdateAfter
 * refreshes input, writes _fadeAlpha into the SpriteRenderer alpha and raises SceneSequenseEvent.
 * Its one subscribed step swaps itself for the next: start, idle, then end for each splash. Fades
 * run as coroutines and report through _isFade, which the end steps wait on.
 */
using UnityEngine;
using System.Collections;

public class StandaloneBootManager : CommonManager {

	private class Key {

		private int _key;
		private int _keyUp;
		private int _keyDown;

		public Key() {
			_key = 0;
		}

		/// <summary>
		/// Edge detection by XOR with the last frame: previous 0 and now 1 give holdKey 1 and
		/// _keyDown 1, so Down is true for that one frame; a release sets Up instead. The left
		/// mouse button or any touch counts as pressed.
		/// </summary>
		public void Update() {
			int value = (Input.GetMouseButton(0) ? 1 : 0) | ((Input.touchCount > 0) ? 1 : 0);
			int holdKey = value ^ _key;

			_keyUp = holdKey & _key;
			_keyDown = holdKey & (~_key);

			_key = value;
		}

		public bool Up { get { return (_keyUp == 0) ? false : true; } }
		public bool Down { get { return (_keyDown == 0) ? false : true; } }
	}

	private bool _isFade;
	private float _fadeAlpha;
	private float _timeElapsed;

	Key _key;

    public Sprite _splash1Sprite;
	public Sprite _splash2Sprite;

	delegate void OnSceneSequense(SpriteRenderer splashSpriteRenderer);
	/// <summary>
	/// Starts with an empty delegate, so invoking it never hits null even when no step is
	/// subscribed.
	/// </summary>
	event OnSceneSequense SceneSequenseEvent = delegate(SpriteRenderer a) {};

    protected override void ResetSystem()
    {
		_isFade = false;
		_fadeAlpha = 0.0f;
		_timeElapsed = 0;

		_key = new Key();

        SceneSequenseEvent += OnSplash1Start;
    }

	public override void UpdateAfter ()
    {
		_key.Update();

		SpriteRenderer splashSpriteRenderer = gameObject.GetComponent<SpriteRenderer>();

		Color col = splashSpriteRenderer.color;
		col.a = _fadeAlpha;
		splashSpriteRenderer.color = col;
	
		SceneSequenseEvent (splashSpriteRenderer);
	}

	IEnumerator FadeInCoroutine(float a_interval)
	{
		_isFade = true;

		_fadeAlpha = 0;
		float out_time = 0;

		while(out_time <= a_interval)
		{
			// Alpha rises from 0 to 1 over a_interval seconds and is then pinned to 1, since the
			// last frame can stop short of the end.
			_fadeAlpha = Mathf.Lerp(0, 1, out_time / a_interval);
			out_time += Time.deltaTime;
			yield return 0;
		}
		
		_isFade = false;
		_fadeAlpha = 1;
	}
	
	IEnumerator FadeOutCoroutine(float a_interval)
	{
		_isFade = true;
		
		_fadeAlpha = 1;		
		float in_time = 0;
		
		while(in_time <= a_interval)
		{
			_fadeAlpha = Mathf.Lerp(1, 0, in_time / a_interval);
			in_time += Time.deltaTime;
			yield return 0;
		}
		
		_isFade = false;
		_fadeAlpha = 0;
	}

    void OnSplash1Start ( SpriteRenderer splashSpriteRenderer )
    {
		SceneSequenseEvent -= OnSplash1Start;

		splashSpriteRenderer.sprite = _splash1Sprite;

		StartCoroutine(FadeInCoroutine(0.2f));
		_timeElapsed = 0.0f;

		SceneSequenseEvent += OnSplash1Idle;
	}

	void OnSplash1Idle ( SpriteRenderer splashSpriteRenderer )
    {
		bool changeScene = false;
		_timeElapsed += Time.deltaTime;

		// Moves on after 3 seconds or on a new press, and a press during the fade in also counts.
		if (_timeElapsed >= 3.0f) {

			changeScene = true;

		} else if (_key.Down) {

			changeScene = true;
		}

		if (changeScene) {

			SceneSequenseEvent -= OnSplash1Idle;

			StartCoroutine(FadeOutCoroutine(0.2f));

			SceneSequenseEvent += OnSplash1End;
		}
	}

    void OnSplash1End ( SpriteRenderer splashSpriteRenderer )
    {
		// Waits for the fade out to finish before the next step is subscribed.
		if( ! _isFade )
		{
			SceneSequenseEvent -= OnSplash1End;
			SceneSequenseEvent += OnSplash2Start;
		}
	}

    void OnSplash2Start ( SpriteRenderer splashSpriteRenderer )
    {
		SceneSequenseEvent -= OnSplash2Start;

		splashSpriteRenderer.sprite = _splash2Sprite;

		StartCoroutine(FadeInCoroutine(0.2f));
		_timeElapsed = 0.0f;

		SceneSequenseEvent += OnSplash2Idle;
	}

	void OnSplash2Idle ( SpriteRenderer splashSpriteRenderer )
	{
		bool changeScene = false;
		_timeElapsed += Time.deltaTime;
		
		if (_timeElapsed >= 3.0f) {
			
			changeScene = true;
			
		} else if (_key.Down) {
			
			changeScene = true;
		}
		
		if (changeScene) {
			
			SceneSequenseEvent -= OnSplash2Idle;
			
			StartCoroutine(FadeOutCoroutine(0.2f));
			
			SceneSequenseEvent += OnSplash2End;
		}
	}
	
	void OnSplash2End ( SpriteRenderer splashSpriteRenderer )
	{
		if( ! _isFade )
		{
			SceneSequenseEvent -= OnSplash2End;

			// The sequence ends here; no step remains subscribed, so later frames only run the
			// empty delegate.
			Application.LoadLevel( "_common" );
		}
	}
}
