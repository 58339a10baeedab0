/*
 * Contract with two ad operations: requesting an ad and showing one.
 */
namespace XamlConnection
{
	public interface UnityBridge
	{
		void RequestAd();
		void ShowAd();
	}
}
