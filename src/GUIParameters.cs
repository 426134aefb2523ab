/// <summary>
/// Three enums: six element kinds, three font colours, and GUI screen states that start at Info =
/// -1.
/// </summary>
public enum Elements	{
	ROSES,										//0
	GRASS,										//1
	WATER,										//2
	WHEAT,										//3
	CANDY,										//4
	STONE,										//5
}

public enum FontType
{
	White,
	Green,
	Red
}

public enum GUIState	{
	Info = -1,
	SartScreen,
	GameMode,
	MissionMapBase,
	MissionMap,
	Game,
}
