// Ad services stand-in, not an ad service: no banner shows, so it takes no height.
public static class MBanner
{
	public static float height = 0;

	public static void resize()
	{
	}
}
