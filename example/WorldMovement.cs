// The world's movement content: the rain area's rain drop spawner and ambience, and the meadow's
// obstacle (the areas, their edges and spawns, and the player are built in Scenes.cs).
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static partial void BuildMovementContent(GameManager gm)
        {
            var rain = Areas[5];
            var spawner = Obj("rainDropSpawner", rain.transform).AddComponent<RainDropSpawner>();
            spawner.myAreaScript = rain;
            spawner.spawnRadius = AreaHalfSize;
            spawner.spawnRateMin = 2;
            spawner.spawnRateMax = 6;

            // AmbientAudioManager finds its area as its parent and fades every child AudioSource.
            var ambience = Obj("ambience", rain.transform).AddComponent<AmbientAudioManager>();
            Obj("rainLoop", ambience.transform).AddComponent<AudioSource>().volume = 0.5f;
            Obj("windLoop", ambience.transform).AddComponent<AudioSource>().volume = 0.25f;

            var meadow = Areas[1];
            var obstacle = Obj("obstacle", meadow.transform, new Vector3(1.5f, 0.5f, 2.5f));
            obstacle.AddComponent<BoxCollider>();
            obstacle.AddComponent<ObstacleScript>().myAreaScript = meadow;
        }
    }
}
