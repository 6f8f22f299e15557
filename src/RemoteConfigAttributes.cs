/*
 * The attributes RemoteConfigManager sends with its fetch; the game targets no settings by user
 * or app, so both are empty.
 */
public partial class RemoteConfigManager
{
	public struct UserAttributes { }
	public struct AppAttributes { }
}
