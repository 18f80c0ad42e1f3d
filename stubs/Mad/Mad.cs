// Stand-in for the namespaces of Mad Pixel Machine's assets (Mad, Mad.Sample, MadLevelManager): the game's files only
// import them (LobbyGUIManager, SoldierBoom, SoldierShooter) and use nothing from them.
namespace Mad { static class NamespacePlaceholder { } }
namespace Mad.Sample { static class NamespacePlaceholder { } }
namespace MadLevelManager { static class NamespacePlaceholder { } }
