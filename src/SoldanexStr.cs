/// <summary>
/// Strips the extension: a/b.png gives a/b, while a.d/b is returned unchanged.
/// </summary>
public static class SoldanexStr {
	// 最後のパス要素の拡張子を外す
	public static string UnExtension( string path ) {
		int dot = path.LastIndexOf('.');
		if ( dot < 0 || dot < path.LastIndexOf('/') ) {
			return path;
		}
		return path.Substring(0, dot);
	}
}
