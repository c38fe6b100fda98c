// Stand-in for the Bushimo SDK (the publisher's sign-in and contact app): there is no account here, so it answers nothing.
public class BushimoSDK
{
	public static void RequestBushimoId()
	{
	}

	public static void Login(string userCode, string gameVersion, string playerName)
	{
	}

	public static void OpenContactApp(string userCode, string gameVersion, string playerName)
	{
	}
}
