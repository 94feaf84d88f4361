/// <summary>
/// Holds the chosen quality level, which starts at eHigh.
/// </summary>
[System.Serializable]
public class Settings {
	public eQualityLevel mQualityLevel = eQualityLevel.eHigh;

	public eQualityLevel GetQualityLevel() {
		return mQualityLevel;
	}
}
