/*
 * Shows a help panel with two pages, costume and skill, where each page's button switches to the
 * other page and Open picks the starting page and shows the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using static StdChara;
using GameLib;

namespace Chara
{
	// ==========================================================================
	public class ConfirmCharaHelp : ConfirmBase 
	{
		[SerializeField] private GameObject _obj_costume;
		[SerializeField] private ButtonAction _button_to_skill;
		
		[SerializeField] private GameObject _obj_skill;
		[SerializeField] private ButtonAction _button_to_costume;

		public enum TYPE
		{
			COSTUME,
			SKILL,
		}

		// ==========================================================================
		public void Init()
		{
			_button_to_skill.SetDecisionState(ButtonAction.State.NONE);
			_button_to_skill.SetActionFunction(() =>
				{
					Change(TYPE.SKILL);
				});
			
			_button_to_costume.SetDecisionState(ButtonAction.State.NONE);
			_button_to_costume.SetActionFunction(() =>
				{
					Change(TYPE.COSTUME);
				});

			// The panel stays hidden until Open is called.
			Off();
		}
		
		public void Open(TYPE a_type = TYPE.COSTUME)
		{
			Change(a_type);
			On();
		}
		
		public void Change(TYPE a_type)
		{
			// Exactly one page root is active at a time.
			_obj_costume.SetActive(a_type == TYPE.COSTUME);
			_obj_skill.SetActive(a_type == TYPE.SKILL);
		}
		
		// 汎用
		void Awake ()
		{
			base.Awake();
		}
		
		// 汎用
		void Start () 
		{
			base.Start();
		}

		// 汎用
		void Update () 
		{
			base.Update();
		}
	}
}
