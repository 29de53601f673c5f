// The world's segment scenes that LocationManager_v2 streams in (Assets/StreamingAssets/_globalMap.xml):
// island_1000 (ground, trees, rocks, a banana, the lake, a boar and a deer nest) and island_1001 (a further shore).
using GameItems;
using UnityEngine;
using static Inspector;

public static partial class SceneSetups
{
    /// <summary>
    /// Height of the islands' ground: above the 10 m at or below which the game takes a navmesh point for the shore
    /// (MinionPlacing, CreepController); the sea (GameWater.WaterLevel) lies at 8.
    /// </summary>
    public const float GroundHeight = 12f;

    [Scene("island_1000")]
    static void Island1000()
    {
        Ground(new Vector3(50f, 0f, 50f));
        Tree("Tree_01", new Vector3(55f, GroundHeight, 50f), 100001);
        Tree("Tree_01 (1)", new Vector3(58f, GroundHeight, 44f), 100002);
        Rock("Rock_01", new Vector3(45f, GroundHeight, 52f), 100003);

        var banana = Add<DB_Core>("Banana", null);
        banana.transform.position = new Vector3(52f, GroundHeight, 46f);
        banana.items = new[] { new Item { id = (int)AllItems.Banana, name = "Banana", count = 1, rate = 1 } };
        banana.isPickupAble = true;
        banana.pickupTime = 0.5f;
        banana.gameObject.AddComponent<SphereCollider>().radius = 0.3f;

        // The lake: fresh water for the bucket and the rod.
        var lake = Add<BoxCollider>("Lake", null);
        lake.gameObject.tag = "Water";
        lake.isTrigger = true;
        lake.transform.position = new Vector3(70f, GroundHeight + 0.05f, 70f);
        lake.size = new Vector3(10f, 0.1f, 10f);
        var water = lake.gameObject.AddComponent<DB_Core>();
        water.items = new[] { new Item { id = (int)AllItems.FreshWater, name = "FreshWater", count = 1, rate = 1 } };
        lake.gameObject.AddComponent<Island_1000_Lake>();

        Nest("Boar", 1, new Vector3(80f, GroundHeight, 30f), 1000001);
        Nest("Deer", 2, new Vector3(20f, GroundHeight, 80f), 1000002);
    }

    /// <summary>A nest: the group (SmartAIGroup) spawns its animals around the nest (tag "Nest").</summary>
    static SmartAIGroup Nest(string animal, int animalId, Vector3 position, int spawnSpot)
    {
        var group = Add<SmartAIGroup>(animal + "Group", null);
        group.transform.position = position;
        group.SpawnSpotInstID = spawnSpot;
        group.CreepToSpawn = AnimalPrefab(animal, animalId);
        group.possibleCreeps = new[] { group.CreepToSpawn };
        var nest = Add<EnvironmentItemSource>("Nest_01", group);
        nest.gameObject.tag = "Nest";
        nest.objectType = DamageType.Nest;
        nest.UniqueId = spawnSpot;
        nest.gameObject.AddComponent<BoxCollider>();
        return group;
    }

    /// <summary>
    /// An animal's prefab (Resources/NewAnimals/&lt;name&gt;): its model (the first child), the body's collider,
    /// the reaction sphere, the navigation agent, the animator and the collar shown when tamed.
    /// </summary>
    static GameObject AnimalPrefab(string name, int animalId)
    {
        var prefab = Resources.Load<GameObject>("NewAnimals/" + name);
        if (prefab.GetComponent<AI.SmartAI>() != null) return prefab;
        var model = Go("Model", prefab.transform);
        model.AddComponent<Animator>();
        var skin = model.AddComponent<SkinnedMeshRenderer>();
        prefab.AddComponent<LODGroup>().SetLODs(new[] { new LOD(0.5f, new Renderer[] { skin }) });
        var body = prefab.AddComponent<CapsuleCollider>();
        body.radius = 0.4f; body.height = 1f; body.center = new Vector3(0f, 0.5f, 0f);
        prefab.AddComponent<SphereCollider>().isTrigger = true;
        prefab.AddComponent<NavMeshAgent>().speed = 3f;
        prefab.AddComponent<AudioSource>();
        prefab.AddComponent<PositionCorrection>().Set("_rotationChild", model.transform).Set("_сastPoint", model.transform)
            .Set("_legs", new AnimalIK.BoneSequence[0]).Set("_neck", new AnimalIK.BoneSequence[0]).Set("_tailings", new AnimalIK.BoneSequence[0]);
        var ai = prefab.AddComponent<AI.SmartAI>();
        ai.SourceId = animalId;
        ai.SourceName = name;
        ai.Health = new GALMEZA.Reusable.RangedFloatValue(0f, 100f, 100f);
        ai.objectType = DamageType.Animal;
        ai.DinoCollar = Go("Collar", prefab.transform).transform;
        ai.DinoCollar.gameObject.AddComponent<MeshRenderer>();
        return prefab;
    }

    [Scene("island_1001")]
    static void Island1001()
    {
        Ground(new Vector3(550f, 0f, 50f));
        Rock("Rock_01", new Vector3(550f, GroundHeight, 50f), 100101);
    }

    /// <summary>A segment's ground (tag "Terrain"): 100 x 100 around the centre, its top at GroundHeight.</summary>
    static void Ground(Vector3 centre)
    {
        var ground = Add<BoxCollider>("Terrain", null);
        ground.gameObject.tag = "Terrain";
        ground.transform.position = new Vector3(centre.x, GroundHeight - 0.5f, centre.z);
        ground.size = new Vector3(100f, 1f, 100f);
    }

    /// <summary>A tree: the trunk's collider and the crown (ReCombine) that falls when it is cut.</summary>
    static EnvironmentItemSource Tree(string name, Vector3 position, int id)
    {
        var tree = Add<EnvironmentItemSource>(name, null);
        tree.transform.position = position;
        tree.UniqueId = id;
        tree.objectType = DamageType.Tree;
        var trunk = Add<BoxCollider>("Trunk", tree);
        trunk.center = new Vector3(0f, 2f, 0f);
        trunk.size = new Vector3(0.6f, 4f, 0.6f);
        var top = Go("Top", tree);
        top.transform.localPosition = new Vector3(0f, 4f, 0f);
        top.AddComponent<MeshRenderer>();
        tree.gameObject.AddComponent<ReCombine>().treeTopGO = top;
        return tree;
    }

    static EnvironmentItemSource Rock(string name, Vector3 position, int id)
    {
        var rock = Add<EnvironmentItemSource>(name, null);
        rock.transform.position = position;
        rock.UniqueId = id;
        rock.objectType = DamageType.Rock;
        rock.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1f, 1.5f);
        return rock;
    }
}
