/*
 * Supplies platform services for the connection: a new timer on each call, HMAC signing handed
 * straight to GameSparksUtil, and a web socket initialized with the caller's URL and callbacks
 * before it is returned.
 */
using GameSparks.Api.Messages;
namespace GameSparks.Platforms{
using GameSparks.Core;
using GameSparks.Platforms;

public class DefaultPlatform : PlatformBase
{
	public DefaultPlatform()
	{
	}

	public override IGameSparksTimer GetTimer()
	{
		return new GameSparksTimer();
	}

	public override string MakeHmac(string stringToHmac, string secret)
	{
		return GameSparksUtil.MakeHmac(stringToHmac, secret);
	}

	public override IGameSparksWebSocket GetSocket(string url, System.Action<string> messageReceived, System.Action closed,System.Action opened, System.Action<string> error)
	{
		GameSparksWebSocket ret = new GameSparksWebSocket();
		ret.Initialize(url,messageReceived,closed,opened,error);
		return ret;
	}
}

}
