/*
 * An App42 callback that keeps the text of the last answer or error for PushRegistration to show.
 */
using System;
using com.shephertz.app42.paas.sdk.csharp;

namespace AssemblyCSharpfirstpass
{
	public class Callback : App42CallBack
	{
		private string result = string.Empty;

		public void OnSuccess(object response)
		{
			result = response.ToString();
		}

		public void OnException(Exception e)
		{
			result = e.Message;
		}

		public string GetResult()
		{
			return result;
		}
	}
}
