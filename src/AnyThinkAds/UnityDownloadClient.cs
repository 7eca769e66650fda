/*
 * Download client used off Android: setListener ignores the listener and only logs a message.
 */
using AnyThinkAds.Api;
using AnyThinkAds.Common;

namespace AnyThinkAds
{
	internal class UnityDownloadClient : IATDownloadClient
	{
		public void setListener(ATDownloadAdListener listener)
		{
			UnityEngine.Debug.Log("Must run on Android platform");
		}
	}
}
