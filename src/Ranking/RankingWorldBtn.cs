/*
 * A button that switches between the world ranking and the other view. Pressing it stores its own
 * _world_flg in RankingSaveData, asks RankingMonth to change the ranking, shows the partner button
 * and hides its own interface. Change hides that interface when the saved flag already matches
 * this button's flag and shows it otherwise.
 */
using UnityEngine;

namespace Ranking
{
public class RankingWorldBtn : ButtonAction {
	
	
	[SerializeField]
	private GameObject _other_btn;
	[SerializeField]
	private GameObject _this_interface;
	
	[SerializeField]
	private bool _world_flg = true;

	// Use this for initialization
	public void Awake () {
		base.Awake();
		SetActionFunction(PushButton);
	}
		
	// Use this for initialization
	public void Start () {
		base.Start ();
	}
	
	// Update is called once per frame
	public void Update () {
		base.Update();		
	}
	
	public void PushButton()
	{
		ResetState();
		
		SingletonMonoBehaviour<RankingSaveData>.Instance._world_flg = _world_flg; 
		SingletonMonoBehaviour<RankingMonth>.Instance.ChangeRanking();
		_other_btn.SetActive (true);
		_this_interface.SetActive (false);
	}
	
	public void Change()
	{
		if(SingletonMonoBehaviour<RankingSaveData>.Instance._world_flg == _world_flg){
			_this_interface.SetActive (false);
		}
		else{
			_this_interface.SetActive (true);
		}
	}
}
}
