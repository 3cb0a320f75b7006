// The world's small scene components: a plant at home that swings (RotateSelf) and a lantern kept
// midway between two posts (SetBetweenPoints).
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static partial void BuildComponentContent(GameManager gm)
        {
            var home = Areas[0].transform;
            var plant = Obj("plant", home, new Vector3(-2.5f, 0f, -2.5f)).AddComponent<RotateSelf>();
            plant.time = new Vector3(0f, 0f, 1.5f);
            plant.fac = new Vector3(0f, 0f, 8f);

            var lantern = Obj("lantern", home).AddComponent<SetBetweenPoints>();
            lantern.pointA = Obj("postLeft", home, new Vector3(-2.5f, 2f, 5f)).transform;
            lantern.pointB = Obj("postRight", home, new Vector3(2.5f, 2f, 5f)).transform;
        }
    }
}
