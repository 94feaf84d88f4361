/// <summary>
/// Names three items, Opening, Ending and EndingAfter, with the values 0 to 2.
/// </summary>
public enum MovieItem {
	Opening,
	Ending,
	EndingAfter
}
