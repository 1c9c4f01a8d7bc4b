using UnityEngine;

namespace Adv
{
	/// <summary>
	/// Full-screen sheet for the FADE_BLACK, FADE_WHITE and FADE_IN commands. The callback runs when a
	/// fade ends by itself; FadeComp ends it at once without the callback.
	/// </summary>
	public class AdvFade : MonoBehaviour
	{
		[SerializeField] private SpriteRenderer _sprite;

		private Color _from;
		private Color _to;
		private float _sec;
		private float _time;
		private bool _fading = false;
		private System.Action _comp;

		public void FadeOut(Color a_color, float a_sec, System.Action a_comp = null)
		{
			Color from = a_color;
			from.a = 0.0f;
			Fade(from, a_color, a_sec, a_comp);
		}

		public void FadeIn(float a_sec, System.Action a_comp = null)
		{
			Color to = _sprite.color;
			to.a = 0.0f;
			Fade(_sprite.color, to, a_sec, a_comp);
		}

		public void FadeComp()
		{
			if(!_fading) return;

			_fading = false;
			_sprite.color = _to;
		}


		private void Fade(Color a_from, Color a_to, float a_sec, System.Action a_comp)
		{
			_from = a_from;
			_to = a_to;
			_sec = a_sec;
			_time = 0.0f;
			_comp = a_comp;
			_fading = true;
			_sprite.color = a_from;
		}

		void Update()
		{
			if(!_fading) return;

			_time += Time.deltaTime;
			if(_time < _sec)
			{
				_sprite.color = Color.Lerp(_from, _to, _time / _sec);
				return;
			}
			_fading = false;
			_sprite.color = _to;
			if(_comp != null) _comp();
		}
	}
}
