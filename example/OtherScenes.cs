// Scenes "LevelMap", "Game", "Level" and "TEST" (filled in by their jobs).
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static void BuildLevelMap()
        {
        }

        static void BuildGame()
        {
        }

        static void BuildLevel()
        {
        }

        static void BuildTest()
        {
        }
    }
}
