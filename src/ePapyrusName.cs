/// <summary>
/// Three names; Papyrus gives each one two entries, so the total size is six.
/// </summary>
public enum ePapyrusName {
	Ball,
	Club,
	Ring
}
