/// <summary>
/// Static state shared across scene loads: chosen world, level and number; field order matters,
/// since level reads world.
/// </summary>
class Intent
{
	
	public static int level_id = 0;

	public static bool rules_before_game = false;
	public static World world = new WorldBeginner();
	public static Level level = world.Get (1);
}
