 
/// <summary>
/// Declares an event ID enum and three argument key strings.
/// </summary>
public class Events{
	public enum ID{UnitDeathEvent}
	public static string keyUId = "UntiId";
	public static string keyUType = "UnitType";
	public static string keyPos = "UnitPos";
}
