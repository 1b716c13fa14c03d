// Stand-in for Rewired (input): the game imports the namespace but calls nothing of it.
namespace Rewired { internal static class Unused { } }
