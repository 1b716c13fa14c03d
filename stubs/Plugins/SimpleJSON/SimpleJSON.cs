// Stand-in for SimpleJSON: the game imports the namespace but calls nothing of it.
namespace SimpleJSON { internal static class Unused { } }
