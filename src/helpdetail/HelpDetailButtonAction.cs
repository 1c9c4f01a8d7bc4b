using UnityEngine;

namespace helpdetail
{
	/// <summary>
	/// Category label button. The name is set in both Awake and Start, so a _name assigned after
	/// instantiation but before Start still shows.
	/// </summary>
	public class HelpDetailButtonAction : ButtonAction {

		[SerializeField]
		public string		_name = null;	
		
		[SerializeField]
		private TextUnit _category_name;	

		void Awake(){
			base.Awake();

			//前の画面から受け取ったカテゴリー名を代入。
			_category_name.SetText(_name);
			
		}
		
		// Use this for initialization
		void Start()
		{
			base.Start();

			//前の画面から受け取ったカテゴリー名を代入。
			_category_name.SetText(_name);
		}
		

		
		// Update is called once per frame
		void Update()
		{
			base.Update();
		}
		
		// 押したとき.
		public override void Action()
		{
			base.Action();
		}
	}
}
