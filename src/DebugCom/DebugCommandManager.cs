/*
 * Builds the debug command screen. InitScene lays out the DebugPage tabs in a row, shows only the
 * page at _now_page_index, and wires the tab, back, character-debug and previous/next buttons.
 * Every handler that changes pages writes _now_page_index first and then calls SetPageActive on
 * every page, so only the chosen page is active. _page_btn needs at least two entries.
 */
namespace DebugCom
{
	using UnityEngine;

	public class DebugCommandManager : CommonManager
	{
		[SerializeField]
		private DebugPage[]            _debugPageAry	= null;

		[SerializeField]
		private DebugInputButton       _back_btn		= null;

		[SerializeField]
		private DebugInputButton       _chara_debug_btn	= null;


		[SerializeField]
		private DebugInputButton[]     _page_btn	= null;


		/// <summary>
		/// Static, so the chosen page survives scene loads and InitScene reopens it. It must stay
		/// within 0..Length-1 of _debugPageAry.
		/// </summary>
		public static int _now_page_index = 0;
		
		// Update is called once per frame
		void Update ()
		{
			base.Update();
		}
		
		public override void InitScene()

		{
			int x = 640;
			int y = 480;

			for (int i = 0; i < _debugPageAry.Length; i++)
			{
				DebugPage page = _debugPageAry[i];
				
				// Tabs start at X = 480 and step 120 per page, all at Y = 640. For example, the
				// third tab sits at X = 720.
				page.setX(y);
				page.setY(x);
				
				// One-based two-digit label: index 0 shows "01", and index 11 shows "12".
				string label = string.Format("{0:D2}",i+1);
				page.SetLabel(label);
				
				page.Init();
				
				y += 120;
				
				if (i == _now_page_index)
				{
					_debugPageAry[i].SetPageActive(true);
				}
				else
				{
					_debugPageAry[i].SetPageActive(false);
				}

				// Finds the clicked tab by reference among the pages and makes it the current
				// page.
				_debugPageAry[i].SetAction((DebugInputBase btn)=>{
					for(int a = 0; a < _debugPageAry.Length; a++)
					{
						if(btn==_debugPageAry[a])
						{
							_now_page_index = a;
							_debugPageAry[a].SetPageActive(true);
						}
						else
						{
							_debugPageAry[a].SetPageActive(false);
						}
					}
				});

			}
			{
				_back_btn.setX(0);
				_back_btn.setY(530);
				_back_btn.SetAction((DebugInputBase btn)=>{
					FadeManager.GetInstance().LoadLevel("title", 0.2f, -0.2f);
				});

			}


			{
				_chara_debug_btn.setX(550);
				_chara_debug_btn.setY(530);
				_chara_debug_btn.SetAction((DebugInputBase btn)=>{
					FadeManager.GetInstance().LoadLevel("debug_chara", 0.2f, -0.2f);
				});

			}
			{
				_page_btn[0].setX(300);
				_page_btn[0].setY(530);
				_page_btn[0].SetAction((DebugInputBase btn)=>{
					// Previous, with wraparound: with 3 pages, index 0 becomes 2 and index 2
					// becomes 1.
					_now_page_index =_now_page_index <= 0 ? _debugPageAry.Length - 1: _now_page_index - 1;
					for(int a = 0; a < _debugPageAry.Length; a++)
					{
						if(_now_page_index==a)
						{
							_debugPageAry[a].gameObject.SetActive(true);
						}
						_debugPageAry[a].SetPageActive(_now_page_index==a);
					}
				});

			}
			
			{
				_page_btn[1].setX(440);
				_page_btn[1].setY(530);
				_page_btn[1].SetAction((DebugInputBase btn)=>{
					// Next, with wraparound: with 3 pages, index 2 becomes 0.
					_now_page_index =_now_page_index >= _debugPageAry.Length - 1 ? 0: _now_page_index + 1;
					for(int a = 0; a < _debugPageAry.Length; a++)
					{
						if(_now_page_index==a)
						{
							_debugPageAry[a].gameObject.SetActive(true);
						}
						_debugPageAry[a].SetPageActive(_now_page_index==a);
					}
				});
			}
		}
	

	}
}
