/*
 * Shows the owner's header panel: name, level, experience gauge, gold, an item count and a
 * motivation gauge with a countdown to full. Init finds the objects and fills them once; Update
 * then refreshes motivation, the item count and gold every frame, while the name changes only
 * through UpdateOwnerName. The nested MenuMotivation class owns the motivation widgets and is
 * created inside FindObj, so its display is filled during Init. Each element is null-checked in
 * Init and Update, but UpdateOwnerName is not.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuOwnerInfo : MonoBehaviour
{
	private GameObject					_userNameObj;
	private GameObject					_levelObj;
	private Image						_imageExp;
	private MenuMotivation				_motivation;
	private GameObject					_goldObj;
	private GameObject					_venusHeartObj;

	private ButtonAction2				_btnOwnerInfo;

	/// <summary>
	/// Wraps the motivation gauge: the constructor finds its widgets and draws once, then Update
	/// recomputes and redraws each frame.
	/// </summary>
	private class MenuMotivation
	{
		//		回復までの時間
		private Text						_textResetTime;
		private Text						_textMotivation;
		private Image						_imageMotivation;

		public MenuMotivation(GameObject obj)
		{
			this._textResetTime				= Common.GetFindGameObj_formPath(obj, "Text_restTime").GetComponent<Text>();
			GameLib.GameMgr.GetInstance().AddCanvasText(this._textResetTime);

			this._textMotivation			= Common.GetFindGameObj_formPath(obj, "Gauge_bg/Text_powerValue").GetComponent<Text>();
			GameLib.GameMgr.GetInstance().AddCanvasText(this._textMotivation);

			this._imageMotivation			= Common.GetFindGameObj_formPath(obj, "Gauge_bg/Gauge").GetComponent<Image>();

			MotivationManager mMmanager		= Common.GetFindGameObj_formPath(obj, "Yaruki").GetComponent<MotivationManager>();
			mMmanager.Init(true);
			mMmanager.SetAccountItemData(GameLib.GameMgr.GetInstance().GetVirtualCurrancySum(), -1);
			// Draws immediately so the gauge is filled before the first Update.
			this.UpdateMotivationUI();
		}

		public void Update()
		{
			// UserData.UpdateMotivation runs before reading the values, so the redraw sees the
			// newly computed ones.
			UserData.UpdateMotivation(false);
			this.UpdateMotivationUI();
		}

		private void UpdateMotivationUI()
		{
			int	motivationNow				= UserData.GetMotivationNow(false);
			int	motivationMax				= UserData.GetMotivationMax(false);
			string	motivationTime			= UserData.GetMotivationTime(false);

			// At or above the maximum the countdown shows "0:00:00" and the bar is full, skipping
			// the time maths.
			if(motivationNow >= motivationMax)
			{
				this._textResetTime.text	= "0:00:00";
				this._textMotivation.text	= motivationNow.ToString() + "/" + motivationMax.ToString();
				this._imageMotivation.fillAmount = 1.0f;
				return;
			}

			TimeSpan spanTime				= TimeManager.DiffTime(motivationTime);
			// Adds (max - now - 1) more recovery intervals plus one second to the span from
			// DiffTime. For example, max 10, now 7 and an interval of 300 add 601 s; with a
			// 2-minute span that gives 12:01.
			int nextAllCureTime				= (motivationMax - motivationNow - 1) * int.Parse(GameLib.Def.GetConstData(GameLib.Def.REC_ACT_TIME_INTERVAL)) + 1;
			spanTime						= spanTime.Add(new TimeSpan(0, 0, nextAllCureTime) );
			// Hours include whole days times 24, so a span of 1 day 2 hours shows as "26:00:00"
			// rather than wrapping.
			string timeText					= string.Format("{0:D}:{1:D2}:{2:D2}", spanTime.Days * 24 + spanTime.Hours, spanTime.Minutes, spanTime.Seconds);

			this._textResetTime.text		= timeText;
			this._textMotivation.text		= motivationNow.ToString() + "/" + motivationMax.ToString();

			// Float division, e.g. 7 of 10 gives 0.7; integer division would give 0.
			float fillAmount				= motivationNow / (float)motivationMax;
			this._imageMotivation.fillAmount	= fillAmount;
		}
	}

	private void FindObj()
	{
		this._userNameObj				= Common.GetFindGameObj_formPath(this.gameObject, "OwnerName_bg/Text_OwnerName");
		this._levelObj					= Common.GetFindGameObj_formPath(this.gameObject, "Lv/Text_Lv");
		this._imageExp					= Common.GetFindGameObj_formPath(this.gameObject, "Lv/Gauge_bg/Gauge").GetComponent<Image>();

		this._goldObj					= Common.GetFindGameObj_formPath(this.gameObject, "moneys/Text");

		this._venusHeartObj				= Common.GetFindGameObj_formPath(this.gameObject, "hearts/Text");

		GameObject allMotivation		= Common.GetFindGameObj_formPath(this.gameObject, "WillPower");
		this._motivation				= new MenuMotivation(allMotivation);

		this._btnOwnerInfo				= Common.GetFindGameObj_formPath(this.gameObject, "Lv").GetComponent<ButtonAction2>();
	}

	public void Init()
	{
		this.FindObj();

		if(this._userNameObj != null)
		{
			Text userNameText			= this._userNameObj.GetComponent<Text>();
			GameLib.GameMgr.GetInstance().AddCanvasText(userNameText);
			userNameText.text			= UserData.GetOwnerName();
		}

		if(this._levelObj != null)
		{
			Text levelText				= this._levelObj.GetComponent<Text>();
			GameLib.GameMgr.GetInstance().AddCanvasText(levelText);
			levelText.text				= UserData.GetOwnerLv().ToString();
		}

		if(this._imageExp != null)
		{
			int ownerLv					= UserData.GetOwnerLv();
			GameLib.GameMgr.UserGrowData	data			= GameLib.GameMgr.GetInstance().GetUserGrowData(ownerLv);
			GameLib.GameMgr.UserGrowData	nextData		= GameLib.GameMgr.GetInstance().GetUserGrowData(ownerLv + 1);
			// The gauge shows progress within the current level: with level exp 1000, next-level
			// exp 1500 and user exp 1200, it is 200/500 = 0.4.
			long	diffMax				= nextData._exp - data._exp;
			long	diffNow				= UserData.GetUserExp() - data._exp;
			float	fillAmount			= diffNow / (float)diffMax;
			this._imageExp.fillAmount	= fillAmount;
		}

		if(this._goldObj != null)
		{
			Text gold					= this._goldObj.GetComponent<Text>();
			GameLib.GameMgr.GetInstance().AddCanvasText(gold);
			// "#,0" groups thousands, e.g. 1234567 shows as 1,234,567 with the current culture's
			// separator.
			gold.text					= UserData.GetGold().ToString("#,0");
		}

		if(this._venusHeartObj != null)
		{
			UserItemHolder uhm			= Singleton<UserItemHolder>.GetInstance();
			// Reads the count of the item with id "1".
			int venusHeart 				= uhm.GetItemNum(1.ToString());
			Text venusHeartText			= this._venusHeartObj.GetComponent<Text>();
			GameLib.GameMgr.GetInstance().AddCanvasText(venusHeartText);
			venusHeartText.text			= venusHeart.ToString("#,0");
		}

		if(this._btnOwnerInfo != null)
		{
			// The coroutine is started on this component, so it ends if this panel is deactivated.
			this._btnOwnerInfo.SetActionFunction(()=>{
				this.StartCoroutine( OwnerRoom.OwnerInfoDisp.CreateCoroutine() );
			});
		}
	}

	/// <summary>
	/// Per-frame refresh; the texts were already registered with AddCanvasText in Init, so only
	/// their values are set here.
	/// </summary>
	private void Update()
	{
		if(this._motivation != null)
		{
			this._motivation.Update();
		}

		// ベニスハート
		if(this._venusHeartObj != null)
		{
			UserItemHolder uhm			= Singleton<UserItemHolder>.GetInstance();
			int venusHeart 				= uhm.GetItemNum(1.ToString());
			Text venusHeartText			= this._venusHeartObj.GetComponent<Text>();
			venusHeartText.text			= venusHeart.ToString("#,0");
		}

		// オーナー　ゴールド
		if(this._goldObj != null)
		{
			Text gold					= this._goldObj.GetComponent<Text>();
			gold.text					= UserData.GetGold().ToString("#,0");
		}
	}

	/// <summary>
	/// There is no null check here, so Init must have found the name object first.
	/// </summary>
	public void UpdateOwnerName()
	{
		Text userNameText			= this._userNameObj.GetComponent<Text>();
		userNameText.text			= UserData.GetOwnerName();
	}
}
