/*
 * Drives the game's editor helpers from tests: context-menu entries found by reflection, Inspector
 * flags that act over the next frames, the screenshot tool, the XML item-database tools and the
 * quest tools. Scene objects are built by hand after a start with no first scene, or inside a new
 * game where the scene's dependency container is needed. Each test then runs frames or a menu
 * entry and checks the result in the scene, on disk or in the databases.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Core.QuestSystem;
using Core.QuestSystem.Configuration;
using Core.QuestSystem.Tests;
using GameItems;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using Zenject;
using static GALMEZA.Patterns.Base;

public class EditorToolsTests : GameSceneTest
{
    /// <summary>Runs the component's context-menu entry, as the editor's menu does.</summary>
    static void Menu(object target, string item)
    {
        // A Type stands for a class whose entry is static; any other object is searched through
        // its runtime type.
        var type = target as System.Type ?? target.GetType();
        var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .Single(m => m.GetCustomAttributes<UnityEngine.ContextMenuAttribute>().Any(a => a.menuItem == item));
        // Static entries are invoked with no target, and every entry must take no arguments.
        method.Invoke(method.IsStatic ? null : target, null);
    }

    [Fact]
    public void InspectorSwitchesDoTheirWorkOnce()
    {
        Start(null);
        var layer = new GameObject("Layered").AddComponent<SetGOLayer>();
        layer.set = true;
        layer.Layer = 13;

        var spot = new GameObject("Spot");
        spot.SetActive(false);
        var group = spot.AddComponent<SmartAIGroup>();
        new GameObject("Spots").AddComponent<SetSpawnSpotInstID>().Set("_spawnSpots", new[] { spot }).Set("_setData", true);

        var lod = new GameObject("Rock").AddComponent<LODGroup>();
        lod.SetLODs(new[] { new LOD(0.5f, new Renderer[0]) });
        var mesh = new GameObject("Mesh").AddComponent<MeshRenderer>();
        mesh.transform.SetParent(lod.transform);
        lod.gameObject.AddComponent<SetLODLevel>();

        var trees = new GameObject("Trees").AddComponent<TreesToTerrain>();
        var tree = new GameObject("Tree");
        tree.transform.SetParent(new GameObject("Zone").transform);
        tree.transform.parent.SetParent(trees.transform);
        var ground = new GameObject("Ground").AddComponent<MeshCollider>();
        ground.size = new Vector3(10f, 1f, 10f);
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        trees.Set("setParent", true);

        // Two frames let each switch act once: the layer is applied and its flag cleared, the
        // inactive spot's ID reaches its group, the child renderer fills LOD 0 and SetLODLevel
        // removes itself, and the tree moves under the ground collider.
        Frames(2);
        Assert.Equal(13, layer.gameObject.layer);
        Assert.False(layer.set);
        Assert.Equal(spot.GetInstanceID(), group.SpawnSpotInstID);
        Assert.Equal(new Renderer[] { mesh }, lod.GetLODs()[0].renderers);
        Assert.Null(lod.GetComponent<SetLODLevel>());
        Assert.Same(ground.transform, tree.transform.parent);
    }

    [Fact]
    public void TheScreenShoterShowsEachObjectAloneForItsShotsAndWritesThem()
    {
        Start(null);
        var shooter = new GameObject("Shooter").AddComponent<ScreenShoter>();
        var front = new GameObject("Front").AddComponent<Camera>();
        var side = new GameObject("Side").AddComponent<Camera>();
        var axe = new GameObject("Axe");
        var bow = new GameObject("Bow");
        axe.transform.position = bow.transform.position = new Vector3(5f, 5f, 5f);
        shooter.objts = new[] { axe, bow };
        shooter.Set("frontCamera", front).Set("sideCamera", side).Set("Capture", true).Set("ShotThis", true);

        // After 75 frames the first object stands alone at the origin for its shots; 60 more bring
        // the second, with the side camera the one enabled.
        Frames(75);
        Assert.True(axe.activeSelf && !bow.activeSelf);
        Assert.Equal(Vector3.zero, axe.transform.position);
        Frames(60);
        Assert.True(bow.activeSelf && !axe.activeSelf);
        Assert.Equal(Vector3.zero, bow.transform.position);
        Assert.True(side.enabled && !front.enabled);
        // Each shot is a PNG of the screen's size.
        foreach (var shot in new[] { "ShotThis0", "Axefront", "Axeside", "Bowfront", "Bowside" })
        {
            var png = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, shot + ".PNG"));
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
            // A PNG's width is the big-endian integer in bytes 16 to 19, in the IHDR chunk after
            // the 8-byte signature; a width of 1920 is stored as 00 00 07 80.
            Assert.Equal(Screen.width, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
        }
    }

    [Fact]
    public void XmlToolsWriteTheFilesTheyRead()
    {
        Start(null);
        Menu(typeof(XMLCreating), "Save XML");
        Assert.Equal(27, XMLCreating.TEMP.Count);
        // The 27 ids run from 127 to 153.
        Assert.Equal(Enumerable.Range(127, 27), XMLCreating.TEMP.Select(i => i.id));
        XmlSerial.WriteXml(Path.Combine(Application.persistentDataPath, "ItemDataDB.xml"), XMLCreating.TEMP);
        // With the flag set, the component reads the file just written back into the item database
        // within the next two frames.
        new GameObject("Xml").AddComponent<XMLCreating>().set = true;

        var spawns = new GameObject("Spawns").AddComponent<SpawnForID>();
        Frames(2);
        Assert.Equal("ReedHat", InventoryDB.itemsDB.GetTable<ItemDataDB>().Single(i => i.id == 129)._typeItem);
        Assert.Contains(InventoryDB.itemsDB._connection.Table<ItemDataDB>(), i => i.id == 129);
        Assert.True(File.Exists(SpawnForID.fullPath));
        spawns.LoadSpawnTable();
        Assert.Single(spawns.SpawnRecords);
    }

    [Fact]
    public void QuestToolsCompleteAQuestAndApplyItsReward()
    {
        StartNewGame();
        var container = Object.FindObjectOfType<SceneContext>().Container;
        var tools = new GameObject("QuestTools");
        // Building the components through the scene container gives them its bindings; Set chooses
        // the quest the tester acts on.
        var tester = container.InstantiateComponent<QuestTester>(tools).Set("_questID", 1);
        var util = container.InstantiateComponent<QUEST_UTIL>(tools);
        var quests = container.Resolve<QuestGameManager>();

        Menu(tester, "Put quest to active and complete it");
        Assert.Equal(QuestState.Complete, quests.ActiveQuests.Single(q => q.ID == 1).State);
        int gold = Wallet.GetCurrency(Wallet.GOLD_PREFS_NAME);
        // Quest 1's reward adds quest 2 to the active quests as they are walked.
        Menu(util, "apply rewards");
        Assert.Equal(gold + 10, Wallet.GetCurrency(Wallet.GOLD_PREFS_NAME));
        Assert.Equal(QuestState.New, quests.GetQuest(2).State);
    }

    [Fact]
    public void AGeneratedQuestConfigGivesItsTitle()
    {
        StartNewGame();
        var util = Object.FindObjectOfType<SceneContext>().Container.InstantiateComponent<QUEST_UTIL>(new GameObject("QuestTools"));
        string json = null;
        // Only a message opening with "[" is kept, since the config arrives as a logged JSON
        // array; the handler is removed right after the entry runs, so later log messages cannot
        // replace it.
        System.Action<string, string, LogType> log = (message, stack, type) => { if (message.TrimStart().StartsWith("[")) json = message; };
        Application.logMessageReceived += log;
        Menu(util, "Generate quest config");
        Application.logMessageReceived -= log;

        var config = JsonConvert.DeserializeObject<List<QuestConfig>>(json, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None })[0];
        Assert.Equal("NAME", new QuestUnit(config).GetTitle());
    }
}
