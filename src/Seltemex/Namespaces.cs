// Namespaces of the maker's that some scripts import and use nothing from; each needs one type to exist.
namespace Seltemex.Sound { internal static class NamespaceAnchor { } }
namespace Seltemex.Analytics { internal static class NamespaceAnchor { } }
namespace Seltemex.Common { internal static class NamespaceAnchor { } }
namespace Seltemex.JumpJetRex.Gui { internal static class NamespaceAnchor { } }
namespace Seltemex.JumpJetRex.Level { internal static class NamespaceAnchor { } }
namespace Seltemex.JumpJetRex.Levels.Dynamic { internal static class NamespaceAnchor { } }
namespace Seltemex.JumpJetRex.Cooplayer { internal static class NamespaceAnchor { } }
namespace Seltemex.JumpJetRex.Effects { internal static class NamespaceAnchor { } }
namespace Seltemex.JumpJetRex.GameMode { internal static class NamespaceAnchor { } }
namespace Seltemex.JumpJetRex.Powerups { internal static class NamespaceAnchor { } }
namespace Seltemex.JumpJetRex.SaveLoadPlugin { internal static class NamespaceAnchor { } }
namespace Seltemex.JumpJetRex.Player.Models { internal static class NamespaceAnchor { } }
namespace Seltemex.JumpJetRex.Player.Weapons { internal static class NamespaceAnchor { } }
namespace Cosmos { internal static class NamespaceAnchor { } }
namespace globals { internal static class NamespaceAnchor { } }
