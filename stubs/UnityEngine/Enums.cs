// Stand-in for Unity's SystemLanguage and RuntimePlatform enums: the values the engine and the scripts name, with Unity's numbers.
namespace UnityEngine
{
	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		German = 15,
		Italian = 21,
		Spanish = 34
	}

	public enum RuntimePlatform
	{
		PS3 = 9,
		Android = 11
	}
}
