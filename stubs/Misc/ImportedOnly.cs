// Stand-in for outside packages that src/ imports but uses nothing from: their namespaces only (TigerForge: the two types named by `using static`).
namespace WebSocket.Converter { }
namespace SQLite4Unity3d { }
namespace SimpleJSON { }
namespace MovementEffects { }
namespace PathologicalGames { }
namespace TigerForge { public static class GameEvents { } public static class EventName { } }
namespace NaughtyAttributes { }
namespace MoreMountains.NiceVibrations { }
namespace ChartAndGraph { }
namespace DanielLochner.Assets.SimpleSideMenu { }
namespace GreenerGames { }
namespace Pancake.UI { }
namespace GameEssence { }
namespace SA.Functional.Data { }
namespace ExtensionMethod { }
namespace BraveSDK.Core { }
namespace LSCore.Crypto { }
namespace Packt.Shared { }
namespace ChromeExtension.File { }
namespace SpineTools.SlotShader { }
