/// <summary>
/// Maps a flat id to a name and an index, two ids per ePapyrusName value. With three names the ids
/// run 0 to 5, and id 3 gives Club, 1. Any other id throws.
/// </summary>
public static class Papyrus {
	// 名前ごとの枚数
	const int NUM_PER_NAME = 2;

	public static int GetPapyrusTotalSize() {
		return NUM_PER_NAME * System.Enum.GetValues(typeof(ePapyrusName)).Length;
	}

	public static void IdToNameIdx( int id, out ePapyrusName name, out int idx ) {
		if ( id < 0 || id >= GetPapyrusTotalSize() ) {
			throw new System.ArgumentOutOfRangeException("id", id, "no such papyrus");
		}
		name = (ePapyrusName)(id / NUM_PER_NAME);
		idx = id % NUM_PER_NAME;
	}
}
