/// <summary>
/// Declares SetDebugMode, which FPSPanel implements to show or hide its FPS label.
/// </summary>
public interface IUseToggleDebug {
	void SetDebugMode( bool isDebugMode );
}
