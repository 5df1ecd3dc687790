using System.Runtime.InteropServices;
using UnityEngine;


public class GeneralSharingiOSBridge {
#if UNITY_IOS
    [DllImport("__Internal")]
    public static extern void _Share(string message, string link, string image, string subject, string excludedActivityTypes);
    [DllImport("__Internal")]
    public static extern void _ShareWithCompletion(string message, string link, string image, string subject, string excludedActivityTypes, int callbackId);
#endif
}

#if UNITY_IOS
public class GeneralSharingiOS
{
	public static void Share(string message, string link = "", string image = "", string subject = "", string excludedActivityTypes = "")
	{
		GeneralSharingiOSBridge._Share(message, link, image, subject, excludedActivityTypes);
	}
	
	public static void ShareWithCompletion(string message, string link = "", string image = "", string subject = "", string excludedActivityTypes = "", int callbackId = -1)
	{
		GeneralSharingiOSBridge._ShareWithCompletion(message, link, image, subject, excludedActivityTypes, callbackId);
	}
}
#endif
