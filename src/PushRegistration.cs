/*
 * Registers the device for push messages and shows results on a debug text. Start initializes the
 * App42 API, sets this object as the native listener and then requests registration, so the token
 * arrives through onDeviceToken, which stores it under the device's unique identifier. The
 * callbacks and launch handling overwrite the message field. Store and per-user send share
 * pSCallBack, and ShowCallBackResult appends that callback's result to the debug text five seconds
 * after each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App42PushPlugin;
using AssemblyCSharp;
using AssemblyCSharpfirstpass;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.pushNotification;
using UnityEngine;
using UnityEngine.UI;

public class PushRegistration : MonoBehaviour, App42NativePushListener
{
    public const string GoogleProjectNo = "YOUR_GCM_PROJECT_NUMBER";
    public const string UserId = "AnonymousUser";
    public Text DebugText;

    private string message = "App42 Push Message";
    private int viewHeight = Screen.height / 10;
    private int viewWidth = Screen.width*3/4;
    private int leftGap = Screen.width / 10;
    private int fontSize = Screen.width / 20;

	private String userName=string.Empty;
	private String myMsg="Hi I am using Push App42";
    public string app42Response = string.Empty;
    Callback pSCallBack = new Callback();
    Constant cons = new Constant();


    // Use this for initialization
    public void Start()
    {
        DebugText.text = "In Start";
        String currentUser = SystemInfo.deviceUniqueIdentifier;
        App42API.Initialize(cons.apiKey,cons.secretKey);
        // The listener is set before registering so that the token callback is not missed.
        App42Push.setApp42PushListener(this); //Callback just after registration id is availble
        DebugText.text= "In Register for Push";
        App42Push.registerForPush(GoogleProjectNo);
        //									GCM Project No, Automatically Asks for APN token for IOS
        StartCoroutine(this.ShowCallBackResult());
        // This replaces the message set earlier whenever the app was opened from a push.
        message = App42Push.getLastPushMessage(); // It returns only if it is launched because of push notification.
    }

    #region App42PushListenerFunction

    ///Override the callback if you want to intercept the NativeCode
    public void onDeviceToken(string deviceToken)
    {
        message = "Device token from native: " +deviceToken;
		String deviceType =  App42Push.getDeviceType();
		String currentUser = SystemInfo.deviceUniqueIdentifier;
		// The token is stored only when both the type and a non-empty token are present; the
		// result display is scheduled either way.
		if(deviceType != null && deviceToken != null && deviceToken.Length > 0)
			App42API.BuildPushNotificationService().StoreDeviceToken (currentUser,deviceToken,deviceType,pSCallBack);
			
        StartCoroutine(this.ShowCallBackResult());
    }

    public void onMessage(string msg)
    {
        message = "Message From native: " +msg ;
    }
    
    public void onError(string error)
    {
        message = "Error From native: " +error ;
    }
    #endregion

    public void sendPushToUser(string userName,string msg)
    {
		App42API.BuildPushNotificationService ().SendPushMessageToUser (userName, msg, pSCallBack);
        StartCoroutine(this.ShowCallBackResult());
    }

	public void sendPushToAll(string msg)
	{
		// A fresh Callback is passed here, so ShowCallBackResult never shows this call's result.
		App42API.BuildPushNotificationService().SendPushMessageToAll(msg, new Callback());
	}

    private IEnumerator ShowCallBackResult()
    {
        yield return new WaitForSeconds(5);
        // This reads whatever pSCallBack reports after five seconds, which may come from an
        // earlier call if the current one has not finished.
        DebugText.text = DebugText.text + pSCallBack.GetResult();
    }
}
