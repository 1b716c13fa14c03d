// Stand-in for Unity UI Extensions: the game imports this namespace but calls nothing of it.
namespace UnityEngine.UI.Extensions.ExtendedToggleGroup { internal static class Unused { } }
