// The game's stage is spelled two ways: GameManager.GameStage and GameState are one enum.
global using GameState = GameManager.GameStage;
