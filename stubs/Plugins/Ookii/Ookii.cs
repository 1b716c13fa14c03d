// Stand-in for Ookii.Dialogs: the game imports the namespace but calls nothing of it.
namespace Ookii.Dialogs { internal static class Unused { } }
