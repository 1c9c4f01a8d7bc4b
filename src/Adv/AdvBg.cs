using UnityEngine;

namespace Adv
{
	/// <summary>
	/// The story background: shows the bg asset bundle the manager loaded, and shakes with the
	/// SHAKE command.
	/// </summary>
	public class AdvBg : MonoBehaviour
	{
		[SerializeField] private SpriteRenderer _sprite;
		[SerializeField] private TransUnit2D _trans;

		private int _bg_id = -1;

		void Awake()
		{
			_trans.SetPos(transform.position.x, transform.position.y);
		}

		void Update()
		{
			transform.position = _trans.GetPos(gameObject);
		}

		/// <summary>
		/// -1 keeps the present background.
		/// </summary>
		public void SetBg(int a_bg_id)
		{
			if(a_bg_id == -1 || a_bg_id == _bg_id) return;

			Sprite[] bgs = Singleton<GameLib.GameAssetMgr>.GetInstance().LoadAll2_bg<Sprite>(a_bg_id);
			_sprite.sprite = (bgs != null && bgs.Length > 0) ? bgs[0] : null;
			_bg_id = a_bg_id;
		}


		public void Shake(float a_pow){ _trans.Shake(a_pow); }

		public void ShakeComp(){ _trans.ShakeStop(); }
	}
}
