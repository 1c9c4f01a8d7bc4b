/*
 * Each footer variant finds its child controls by fixed hierarchy paths under its own GameObject
 * when Unity calls Awake, which runs the subclass's FindObj. The character footer first binds its
 * tab buttons to empty actions, so taps do nothing until UpdateBtn rebinds them to a given
 * character manager; only its character-list button works from the start. The scout footer binds
 * its scene loads at once, and the players-book and half-time-shop variants only fetch shared base
 * controls. Which buttons exist is fixed by each subclass, not chosen at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract partial class MenuHiddenFooterBase : MonoBehaviour
{
	/// <summary>
	/// Awake runs once, before any Start, so every FindObj override has its references ready before
	/// other scripts use this footer in their Start.
	/// </summary>
	void Awake()
	{
		this.FindObj();
	}
}

/// <summary>
/// Footer for a single character's screen; UpdateBtn must be called with that character's manager
/// before the tab buttons do anything.
/// </summary>
public class MenuHiddenFooter_Chara : MenuHiddenFooterBase
{
	private NotificationBtn					_btnPlayersbook		= null;
	private NotificationBtn					_btnTraining		= null;
	private NotificationBtn					_btnScenario		= null;
	private NotificationBtn					_btnPresent			= null;
	private NotificationBtn					_btnSkilChange		= null;
	private NotificationBtn					_btnCostume			= null;
	private ButtonAction2					_btnCharaList		= null;

	protected override void FindObj()
	{
		this._btnMenu		= Common.GetFindGameObj_formPath(this.gameObject, "bar_black/footerButton_menu").GetComponent<ButtonAction2>();
		this._marquee		= Common.GetFindGameObj_formPath(this.gameObject, "bar_black/Text").GetComponent<Marquee2>();

		// The notification buttons sit under a shared "bar_black/buttons" parent, while the menu,
		// marquee and character-list controls are looked up from the root.
		GameObject objbuttons	= Common.GetFindGameObj_formPath(this.gameObject, "bar_black/buttons");
		this._btnPlayersbook	= new NotificationBtn(Common.GetFindGameObj_formPath(objbuttons, "footerButton_directory") );
		this._btnTraining		= new NotificationBtn(Common.GetFindGameObj_formPath(objbuttons, "footerButton_training") );
		this._btnScenario		= new NotificationBtn(Common.GetFindGameObj_formPath(objbuttons, "footerButton_scenario") );
		this._btnPresent		= new NotificationBtn(Common.GetFindGameObj_formPath(objbuttons, "footerButton_present") );
		this._btnSkilChange		= new NotificationBtn(Common.GetFindGameObj_formPath(objbuttons, "footerButton_skill") );
		this._btnCostume		= new NotificationBtn(Common.GetFindGameObj_formPath(objbuttons, "footerButton_clothes") );
		this._btnCharaList		= Common.GetFindGameObj_formPath(this.gameObject, "bar_black/footerButton_charas").GetComponent<ButtonAction2>();

		this._btnCharaList.SetActionFunction(	() => { FadeManager.GetInstance().LoadLevel("chara_list", 0.2f, -0.2f); } );

		// Forces the character-list button on, whatever its state in the prefab.
		this._btnCharaList.gameObject.SetActive(true);

		// Empty actions keep these buttons inert until UpdateBtn replaces them.
		this._btnPlayersbook.Init(()=>{} );
		this._btnTraining.Init(()=>{} );
		this._btnScenario.Init(()=>{} );
		this._btnPresent.Init(()=>{} );
		this._btnSkilChange.Init(()=>{} );
		this._btnCostume.Init(()=>{} );
	}

	/// <summary>
	/// Each call replaces all six actions, and charaData is captured now, so the players-book jump
	/// uses the character current at this call, not at tap time.
	/// </summary>
	public void UpdateBtn(Chara.CharaManager charaManager)
	{
		StdChara.CharaDataEx charaData = charaManager.GetCharData();
		// The id is written to a static field before the scene load because static fields survive
		// scene changes while this footer's objects do not.
		this._btnPlayersbook.Init(	() => { StdChara._playersbook_chara_id = charaData._chara_id; FadeManager.GetInstance().LoadLevel("players_book", 0.2f, -0.2f); } );
		this._btnTraining.Init(		() => { charaManager.ChangeTab(Chara.CharaMenu.MENU.TRAINING, null); } );
		// Only the scenario button gets a count, taken from the character's _new_scenario_num; the
		// others use the overload without one.
		this._btnScenario.Init(		() => { charaManager.ChangeTab(Chara.CharaMenu.MENU.SCENARIO, null); }, charaData._new_scenario_num );
		this._btnPresent.Init(		() => { charaManager.ChangeTab(Chara.CharaMenu.MENU.PRESENT,  null); } );
		this._btnSkilChange.Init(	() => { charaManager.ChangeTab(Chara.CharaMenu.MENU.SKILL,    null); } );
		this._btnCostume.Init(		() => { charaManager.ChangeTab(Chara.CharaMenu.MENU.APPEARANCE, null); } );
	}

	/// <summary>
	/// Overrides only the training action; a later UpdateBtn call sets it back to the tab switch.
	/// </summary>
	public void SetTrainingBtnAction(ButtonAction.DelegateFunc func)
	{
		// The wrapper lambda adapts the ButtonAction.DelegateFunc to the delegate Init expects.
		this._btnTraining.Init(()=>{func(); } );
	}
}

public class MenuHiddenFooter_Playersbook : MenuHiddenFooterBase
{
	protected override void FindObj()
	{
		this._btnMenu		= Common.GetFindGameObj_formPath(this.gameObject, "bar_black/footerButton_menu").GetComponent<ButtonAction2>();
	}
}

public class MenuHiddenFooter_Scout : MenuHiddenFooterBase
{
	private NotificationBtn					_btnShop			= null;
	private NotificationBtn					_btnScout			= null;
	private ButtonAction2					_btnOwnerroom		= null;

	protected override void FindObj()
	{
		this._btnMenu		= Common.GetFindGameObj_formPath(this.gameObject, "bar_black/footerButton_menu").GetComponent<ButtonAction2>();
		this._btnOwnerroom	= Common.GetFindGameObj_formPath(this.gameObject, "bar_black/footerButton_ownerroom").GetComponent<ButtonAction2>();

		GameObject objbuttons	= Common.GetFindGameObj_formPath(this.gameObject, "bar_black/buttons");
		this._btnScout		= new NotificationBtn(Common.GetFindGameObj_formPath(objbuttons, "footerButton_scout") );
		this._btnShop		= new NotificationBtn(Common.GetFindGameObj_formPath(objbuttons, "footerButton_shop") );

		this._btnOwnerroom.SetActionFunction(()=>             { FadeManager.GetInstance().LoadLevel("ownerroom", 0.2f, -0.2f);	} );

		// Both scout-footer buttons start with a count of 0.
		this._btnScout.Init(()=> { FadeManager.GetInstance().LoadLevel("scout", 0.2f, -0.2f);  }, 0 );
		this._btnShop.Init( ()=> { FadeManager.GetInstance().LoadLevel("shop", 0.2f, -0.2f); }, 0 );
	}

	/// <summary>
	/// Shows or hides only the scout button; the shop and owner-room buttons stay as they are.
	/// </summary>
	public void SetActive_ScoutBtn(bool active){
		_btnScout.SetActive(active);
	}
}

public class MenuHiddenFooter_HalfTimeShop: MenuHiddenFooterBase
{
	protected override void FindObj()
	{
		this._btnSceneBack	= Common.GetFindGameObj_formPath(this.gameObject, "bar_black/footerButton_sceneback").GetComponent<ButtonAction2>();
		this._marquee		= Common.GetFindGameObj_formPath(this.gameObject, "bar_black/Text").GetComponent<Marquee2>();
	}
}
