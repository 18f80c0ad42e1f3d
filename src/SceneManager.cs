/// <summary>
/// The game's own scene flow (not UnityEngine.SceneManagement.SceneManager).
/// </summary>
public static class SceneManager {

	// Starts a run from the lobby (LobbyGUIManager.OnButtonTapToPlay, TutorialManager.checkOpenLobby).
	public static void OpenGame() { GameManager.Instance.ChangeGameStage(GameManager.GameStage.Game); }
}
