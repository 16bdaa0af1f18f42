using UnityEngine;

public static partial class Scenes
{
    static void Level()
    {
        Make("Player", tag: "Player", layer: 8);
    }
}
