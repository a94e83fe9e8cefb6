using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void Menu()
        {
        }

        static void MenuPrefabs()
        {
        }
    }
}
