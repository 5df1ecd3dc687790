/*
 * A lazily created shared instance that wraps social actions: it logs in and invites friends
 * through Soomla Profile on Facebook, tests connectivity and shares a score screenshot on Android.
 * MultiShare must run as a coroutine, because it waits for the end of the frame and then reads the
 * screenshot stored in GameData.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using Soomla.Profile;
using Soomla.Store;
using UnityEngine;

public class SocialIntegration{
	private static SocialIntegration instance;

	public static SocialIntegration GetInstance () {
		if (instance == null) {
			instance = new SocialIntegration ();
		}
		return instance;
	}

	public void FacebookLogin(){
		SoomlaProfile.Login (Provider.FACEBOOK);
	}

	public IEnumerator InviteFriendsOnFacebook () {
		yield return null;
		SoomlaProfile.Invite (Provider.FACEBOOK, "Please join me in iRunChase", "iRun Chase");
	}

	#region Check Internet Connection
	/// <summary>
	/// Opens a fixed web address and reports true if that succeeds. Any exception gives false, and
	/// the call blocks until the request completes or fails.
	/// </summary>
	public static bool CheckForInternetConnection()
	{
		try
		{
			using (var client = new WebClient())
			{
				using (var stream = client.OpenRead("http://www.bing.com"))
				{
					return true;
				}
			}
		}
		catch
		{
			UnityEngine.Debug.Log("No internet");
			return false;
		}
	}
	#endregion

	public IEnumerator MultiShare (int _score) {
		// This waits until the frame has finished rendering before it reads the screenshot.
		yield return new WaitForEndOfFrame ();
		Texture2D tex = GameData.GetInstance().ScreenShotImage;
		byte[] bytes = tex.EncodeToPNG();
		// Each share overwrites the same file in persistent storage.
		string path = Application.persistentDataPath + "/MyImage.png";
		File.WriteAllBytes(path, bytes);

		string score = _score.ToString ();
		string message = "I scored " + score.ToString () + " in #iRunChase. Accept my challenge to beat me in #iRunChase game.\nLink: https://play.google.com/store/apps/details?id=com.DrataDor.iRunChase";

		// This builds an Android send intent through JNI with a subject, title, text and image
		// type, so it only works on Android.
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "image/*");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "iRunChase");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), "iRunChase");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);

		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaClass fileClass = new AndroidJavaClass("java.io.File");
		AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", path);
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);

		bool fileExist = fileObject.Call<bool>("exists");
		Debug.Log("File exist : " + fileExist);

		// The image is attached only if the file exists; otherwise, the share carries only the
		// text.
		if(fileExist) {
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		}

		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		// The intent is launched from the current Unity activity.
		currentActivity.Call ("startActivity", intentObject);
	}
}
