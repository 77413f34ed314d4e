/*
 * Implements the SDK interface on Android by forwarding each request to the current Unity activity
 * through JNI. Commands go through one Java method as an integer code from SendAndroid plus a
 * string payload. The ad flags and isSupportExit are read by calling Java methods by name. Every
 * call passes through SDKCall, which logs and swallows exceptions, so a missing or failing Java
 * method never reaches the game as an exception.
 */
using LitJson;
using System;
using UnityEngine;
using U8SDK;
public class SDKInterfaceAndroid : U8SDKInterface
{
	private AndroidJavaObject jo;

	public SDKInterfaceAndroid()
	{
		using (AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			// Only the UnityPlayer class wrapper is disposed by the using block; the activity
			// object it returned stays held in jo for every later call.
			jo = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}

	/// <summary>
	/// On any exception the error is logged and default(T) is returned, so the bool getters report
	/// false when the Java side fails.
	/// </summary>
	private T SDKCall<T>(string method, params object[] param)
	{
		try
		{
			return jo.Call<T>(method, param);
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}
		return default(T);
	}

	private void SDKCall(string method, params object[] param)
	{
		try
		{
			jo.Call(method, param);
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}
	}

	/// <summary>
	/// Passes an integer code and a payload to the activity's ReciveMessageFromUnity method;
	/// commands that carry no data send an empty string.
	/// </summary>
	public void SendMessageToAndroid(int Type, string msg)
	{
		SDKCall("ReciveMessageFromUnity", Type, msg);
	}

	public override void checkBigNative()
	{
		SendMessageToAndroid(SendAndroid.checkBigNative, "");
	}

	public override void Exit()
	{
		SendMessageToAndroid(SendAndroid.Exit, "");
	}

	public override bool getBigNativeFlag()
	{
		return SDKCall<bool>("getBigNativeFlag");
	}

	public override bool getIntersFlag()
	{
		return SDKCall<bool>("getIntersFlag");
	}

	public override bool getVideoFlag()
	{
		return SDKCall<bool>("getVideoFlag");
	}

	public override void Gift(string msg)
	{
		SendMessageToAndroid(SendAndroid.Gift, msg);
	}

	public override void HideBanner()
	{
		SendMessageToAndroid(SendAndroid.HideBanner, "");
	}

	public override void hideBigNative()
	{
		SendMessageToAndroid(SendAndroid.hideBigNative, "");
	}

	public override bool isSupportExit()
	{
		return SDKCall<bool>("isSupportExit");
	}

	public override void Login()
	{
		SendMessageToAndroid(SendAndroid.Login, "");
	}

	public override void Openforum()
	{
		// Sends the OpenMoment code (13); SendAndroid has no separate forum code.
		SendMessageToAndroid(SendAndroid.OpenMoment, "");
	}

	public override void OpenMoreGame()
	{
		SendMessageToAndroid(SendAndroid.OpenMoreGame, "");
	}

	public override void Pay(int Price, string ProductId, string ProductName, string ProductDesc)
	{
		// Packs the four arguments into one JSON object. For example, Price 600 and ProductId "p1"
		// give a string starting {"Price":600,"ProductId":"p1", which is sent with code 2, the
		// value of SendAndroid.Pay.
		JsonData jsonData = new JsonData();
		jsonData["Price"] = Price;
		jsonData["ProductId"] = ProductId;
		jsonData["ProductName"] = ProductName;
		jsonData["ProductDesc"] = ProductDesc;
		string value = jsonData.ToJson();
		SendMessageToAndroid(2, value);
	}

	public override void queryGameData(string Url)
	{
		SendMessageToAndroid(SendAndroid.queryGameData, Url);
	}

	public override void SetPropDeliveredComplete(string orderId)
	{
		// Code 7 equals SendAndroid.payOK.
		SendMessageToAndroid(7, orderId);
	}

	public override void ShowBanner(string msg)
	{
		SendMessageToAndroid(SendAndroid.BannerAD, msg);
	}

	public override void showBigNative()
	{
		SendMessageToAndroid(SendAndroid.showBigNative, "");
	}

	public override void ShowInters()
	{
		SendMessageToAndroid(SendAndroid.ShowInterVideo, "");
	}

	public override void ShowReward()
	{
		SendMessageToAndroid(SendAndroid.ShowRewardedVideo, "");
	}

	public override void ShowSplash()
	{
		SendMessageToAndroid(SendAndroid.ShowSplash, "");
	}
}
