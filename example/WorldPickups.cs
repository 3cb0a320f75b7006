// The world's weapons and pickups: the start sword on the ground in home, the old bug's sword in the
// toll area, the dark frog's blade in stream east, the meadow's leaves and health upgrade, and the
// player's sword pressure bar.
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        static partial void BuildPickupContent(GameManager gm)
        {
            // The start sword on the stump right behind the wounded bug: Init gives it the saved or
            // the starter stats (isReceiveWeapon).
            Obj("stump", Areas[0].transform, new Vector3(0f, 0.25f, 3.5f));
            var start = DroppedWeapon("startSword", Areas[0], new Vector3(0f, 1f, 3.5f));
            start.isReceiveWeapon = true;

            var oldBug = DroppedWeapon("oldBugSword", Areas[2], new Vector3(2.5f, 1f, 2.5f));
            oldBug.isOldBugSword = true;
            SetStats(oldBug, "old needle", 3, 5, 3, 4, 0, WeaponData.WeaponType.Blue);

            var darkFrog = DroppedWeapon("darkFrogBlade", Areas[4], new Vector3(-2.5f, 1f, 2.5f));
            darkFrog.isDarkFrogSword = true;
            SetStats(darkFrog, "dark fang", 4, 7, 2, 4, 1, WeaponData.WeaponType.Purple);

            // Their save index is the order their Start runs: at the scene root (each shows only in
            // its area), so they register on the first frame in this order, before any leaf an
            // enemy drops. They lie in the meadow's back corners, off the ways between its spawns.
            var meadow = Areas[1];
            Leaf("leafGreen", meadow, new Vector3(-3f, 0.3f, -3f), LeafCurrency.CurrencyType.Green);
            Leaf("leafBlue", meadow, new Vector3(-3.75f, 0.3f, -3f), LeafCurrency.CurrencyType.Blue);
            Leaf("leafRed", meadow, new Vector3(-4.5f, 0.3f, -3f), LeafCurrency.CurrencyType.Red);
            var flower = Obj("healthUpgrade", (Transform)null, new Vector3(3f, 0.5f, -3f));
            Obj("content", flower);
            flower.AddComponent<HealthUpgrade>().myAreaScript = meadow;

            // The player's sword pressure bar, on the player UI.
            var bar = Obj("pressureBar", gm.playerUIObject).AddComponent<UIBar>();
            bar.myBarType = UIBar.BarType.Weapon;
            bar.isPlayer = true;
            bar.barMeshRenderer = bar.gameObject.AddComponent<MeshRenderer>();
            bar.matUse = new Material();
        }

        /// <summary>A sword lying in an area: the sword template's children, dropped on start so it falls and lands.</summary>
        static WeaponScript DroppedWeapon(string name, AreaScript area, Vector3 position)
        {
            var go = SwordTemplate(area.transform);
            go.name = name;
            go.transform.localPosition = position;
            var weapon = go.GetComponent<WeaponScript>();
            weapon.droppedOnStart = true;
            weapon.myAreaScript = area;
            return weapon;
        }

        static void SetStats(WeaponScript w, string name, int level, int damage, int speed, int durability, int improve, WeaponData.WeaponType type)
        {
            w.nameString = name;
            w.level = level;
            w.damage = damage;
            w.speed = speed;
            w.durability = durability;
            w.improveIndex = improve;
            w.myWeaponType = type;
            w.myWeaponClass = WeaponData.WeaponClass.Sword;
        }

        static void Leaf(string name, AreaScript area, Vector3 position, LeafCurrency.CurrencyType type)
        {
            var go = Obj(name, (Transform)null, position);
            var content = Obj("content", go).transform;
            foreach (var colour in System.Enum.GetNames(typeof(LeafCurrency.CurrencyType))) Obj(colour, content);
            var leaf = go.AddComponent<LeafCurrency>();
            leaf.myAreaScript = area;
            leaf.myCurrencyType = type;
            leaf.collideLayerMasks = (1 << GroundLayer) | (1 << WallLayer);
        }
    }
}
