/*
 * Tracks the user's push-notification choice and whether it has been reported yet. Setting
 * UserNotificationSetting marks it unreported and records the time. GetDeviceToken polls
 * PushNotification while the setting is on and unreported, and gives up after more than five
 * seconds without a token. SetEndNotificationSend saves the setting and passes it to Tapjoy as 1
 * or 0.
 */
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;

public class PushNotificationManager : Singleton<PushNotificationManager>
{
	private DateTime _setTime;
	private bool _isSendNotification = false;
	private bool _isUserSettingOn;

    public bool UserNotificationSetting {
        set
        { 
            _isUserSettingOn = value;
            _isSendNotification = false; 
            _setTime = TimeManager.GetNowDateTime(false);
        }
        get { return _isUserSettingOn; }
    }

	public bool IsTimingSendNotification {
		// True until SetEndNotificationSend or the token timeout marks the setting as reported.
		get{ return !_isSendNotification; }
	}

	public void SetEndNotificationSend()
	{
		_isSendNotification = true;
        UserData.SetNotificationSetting( _isUserSettingOn );

        int isNotification = 0;
        if (_isUserSettingOn)
        {
            isNotification = 1;
        }

        AdvertiseTapjoy.GetInstance().SetPushNotificationEnable(isNotification);
    }
    public void StartPushNotification()
    {
        Common.Log2("StartPushNotification :" + _isUserSettingOn.ToString(), (int)Common.DEBUG_LOG_LEVEL.HIGH);

		if (_isUserSettingOn) {
			PushNotification.RegisterRemoteNotification ();
		} else {
            Common.Log2("PushNotificationManager: user setting is off", (int)Common.DEBUG_LOG_LEVEL.HIGH);
		}
    }

    public string GetDeviceToken()
    {
        Common.Log2("PushNotification.GetDeviceToken", (int)Common.DEBUG_LOG_LEVEL.HIGH);

        // With the setting off or already reported, no token is requested and null is returned.
        if ( _isUserSettingOn && !_isSendNotification )
        {
			string deviceToken = PushNotification.getToken ();
			
			if (string.IsNullOrEmpty (deviceToken)) {
				DateTime nowTime = TimeManager.GetNowDateTime(false);
				// For example, if the setting was made at time t and the token is still empty at
				// t+6 s (6 > 5), the setting turns off and polling stops. The empty token is still
				// returned on this call.
				if ((int)(nowTime - _setTime).TotalSeconds > 5) {
					_isUserSettingOn = false;
					_isSendNotification = true;
				}
			}
			
			return deviceToken;
        }

        return null;
    }

	public bool IsUseGCM()
	{
		return PushNotification.IsUseGCM ();
	}
}
