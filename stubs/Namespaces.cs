// Stand-in: namespaces the game's files name in a using and take nothing from (the FPS input
// demos, another input asset, the network library, two plug-ins, the engine's networking).
// This file is compiled into the game itself, where an empty namespace is enough.
namespace ControlFreak2.Demos { }
namespace CnControls { }
namespace Photon.Realtime { }
namespace Leet { }
namespace GarterProtection { }
namespace DalvoMex.Utilities.Unity { }
namespace UnityEngine.Networking { }
