/// <summary>
/// Keeps the stage ids in a fixed order. GetStageID(0) gives tutorial, and any index outside 0 to 5
/// throws.
/// </summary>
public static class StageList {
	static readonly string[] cStageIds = {
		"tutorial",
		"juggling_easy",
		"juggling_normal",
		"juggling_hard",
		"EndingLevel",
		"juggling_difficult",
	};

	public static int GetProductStageNum() {
		return cStageIds.Length;
	}

	public static string GetStageID( int i ) {
		return cStageIds[i];
	}
}
