/*
 * Wraps the PartyTrack calls the game makes: it starts the tracker with the app id and key, sets
 * the user id, sends events by id and reports payments. It also makes sure the scene holds a
 * NoahHandler object to receive Noah's results.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ad and install tracking: PartyTrack start, user, events and payments, and the Noah handler.
/// </summary>
public static class Advertise
{
	// PartyTrackのアプリID・キー(launchと同じ).
	private const int PARTYTRACK_APP_ID = 1;
	private const string PARTYTRACK_APP_KEY = "sample";

	/// PartyTrackのイベント.
	public enum PARTYTRACK_EVENTTYPE
	{
		TUTORIAL,		// チュートリアル終了
		OWNERLEVEL,		// オーナーレベル到達
	}

	// イベントID(PartyTrackの管理画面で発行したもの、-1は未発行).
	private static Dictionary<PARTYTRACK_EVENTTYPE, int> PARTYTRACK_EVENT_ID = new Dictionary<PARTYTRACK_EVENTTYPE, int>()
	{
		{ PARTYTRACK_EVENTTYPE.TUTORIAL, -1 },
		{ PARTYTRACK_EVENTTYPE.OWNERLEVEL, -1 },
	};

	public static void PartyTrackInit()
	{
		Partytrack.start(PARTYTRACK_APP_ID, PARTYTRACK_APP_KEY);
	}

	/// ユーザーIDを設定.
	public static void PartyTrackSetConfigure(string a_user_id)
	{
		Partytrack.setConfigure("user_id", a_user_id);
	}

	public static int GetPartytrackEventID(PARTYTRACK_EVENTTYPE a_type)
	{
		// Indexing throws KeyNotFoundException for any event type that has no entry in the table.
		return PARTYTRACK_EVENT_ID[a_type];
	}

	public static void PartyTrackEventObserve(int a_event_id)
	{
		Partytrack.sendEvent(a_event_id);
	}

	/// 課金成功.
	public static void PartyTrackPaymentObserve(string a_item_name, int a_item_num, double a_price, int a_currency_type)
	{
		// The payment is reported with the currency code JPY.
		Partytrack.sendPayment(a_item_name, a_item_num, "JPY", a_price);
	}

	/// Noahの結果を受けるNoahHandlerを置く(無ければ).
	public static void NoahInit()
	{
		// FindObjectOfType only sees active objects, so a NoahHandler whose object is inactive
		// does not stop a new one from being made.
		if( Object.FindObjectOfType(typeof(NoahHandler)) == null ) {
			new GameObject("NoahHandler").AddComponent<NoahHandler>();
		}
	}
}
