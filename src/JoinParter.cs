/*
 * Holds a participant's level, medal count and name, and round-trips them through JSON under the
 * keys l, m and n.
 */
using LitJson;

public class JoinParter
{
	public int				_level;
	public int				_medal;
	public string			_name					= string.Empty;

	public JoinParter(int level, int medal, string name)
	{
		_level		= level;
		_medal		= medal;
		_name		= name;
	}

	public JoinParter(JsonData data)
	{
		UnSerialize(data);
	}

	public JsonData Serialize()
	{
		JsonData jd		= new JsonData();

		jd["l"]			= (long)_level;
		jd["m"]			= (long)_medal;
		jd["n"]			= _name;

		return jd;
	}
	public void UnSerialize(JsonData data)
	{
		// Each value is read through ToString before parsing, so a missing key or non-numeric text
		// makes the parse fail.
		_level			= int.Parse(data["l"].ToString());
		_medal			= int.Parse(data["m"].ToString());
		_name			= data["n"].ToString();
	}
}
