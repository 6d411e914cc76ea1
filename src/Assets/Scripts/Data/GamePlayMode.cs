/// <summary>
/// Play modes, parsed by name; in a Host start, Multi_ names may take ":ai".
/// </summary>
public enum GamePlayMode
{
	Single_Stage = 0,
	Single_Mode,
	Single_Mini,

	Multi_1 = 3,
	Multi_2,
	Multi_3,
	Multi_4,
	Multi_5,
	Multi_6,
	Multi_7,

	OfflineBattle,
	MultiClassic_1,

	Multi_1v1,
	Multi_1v3,
	Multi_2v2,
	Multi_2v4,
	Multi_3v3,
}
