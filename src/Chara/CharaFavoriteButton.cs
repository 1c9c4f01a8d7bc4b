namespace Chara
{
	/// <summary>
	/// Cycles through favourite marks, with one renderer per mark and only the selected one
	/// visible.
	/// </summary>
	public class CharaFavoriteButton : ButtonAction {
		private int _init_favorite;			//初期状態

		private int _favorite;				//選択状態

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="a_init">Init favorite.</param>
		public void Init(int a_init)
		{
			_init_favorite = a_init;
			SetDecisionState(ButtonAction.State.NONE);
			UpdateFavorite(_init_favorite);
		}

		/// <summary>
		/// アクション
		/// </summary>
		public override void Action()
		{
			// Steps forward before running the base action, so handlers see the new mark.
			UpdateFavorite(_favorite + 1);
			base.Action();
		}

		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="a_favorite">A favorite.</param>
		public void UpdateFavorite(int a_favorite)
		{
			// An index past the last renderer wraps to 0, and so does an out-of-range initial
			// value.
			if (_renderer.Length <= a_favorite)
			{
				a_favorite = 0;
			}

			_favorite = a_favorite;

			for (int i = 0 ; i < _renderer.Length ; ++i)
			{
				_renderer[i].gameObject.SetActive(i == _favorite);
			}
		}

		/// <summary>
		/// Gets the favorite.
		/// </summary>
		/// <returns>The favorite.</returns>
		public int GetFavorite()
		{
			return _favorite;
		}

		/// <summary>
		/// These hide the base methods and call them, so Unity runs the base behaviour through
		/// these methods.
		/// </summary>
		void Awake()
		{
			base.Awake();
		}

		void Start()
		{
			base.Start();
		}

		void Update()
		{
			base.Update();
		}
	}
}
