using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void Game()
        {
        }

        static void GamePrefabs()
        {
        }
    }
}
