/*
 * Edit-mode helper for building item and resource data. NewXML clears the static TEMP list and
 * fills it with armour entries: two written by hand with ids 127 and 128, then five sets of five
 * from SetTEMP, which takes ids from a static counter. Update watches three inspector booleans and
 * resets each one after acting. create logs the persistent data path, set loads ItemDataDB.xml
 * into InventoryDB and writes it, and add reads the resource list and appends one tree resource.
 */
using System.Collections.Generic;
using System.IO;
using static BalanceManager;
using GameItems;
using static GALMEZA.Patterns.Base;
using UnityEngine;

[ExecuteInEditMode]
public class XMLCreating : MonoBehaviour
{
    public static List<ItemDataDB> TEMP = new List<ItemDataDB>();
    /// <summary>
    /// Next id SetTEMP assigns, incremented per item; the first run uses 129 to 153 for the 25
    /// items.
    /// </summary>
    private static int id = 129;
    /// <summary>
    /// Values are used as equip slots: Weapon 0, Head 1, Hands 2, Shoes 3, Chest 4, Legs 5.
    /// </summary>
    public enum Correspondence
    {
        Weapon,
        Head,
        Hands,
        Shoes,
        Chest,
        Legs,
    }
    [ContextMenu("Save XML")]
    private static void NewXML()
    {
        TEMP.Clear();

        var temp = new ItemDataDB();
        temp.id = 127;
        temp.itemType = (int)ItemTypes.Armour;
        temp.equip = (int)Correspondence.Shoes;
        temp.runSpeed = -0.1f;
        temp.bonusHp = 40;
        temp.durability = 10;
        temp.damageReduce = 1;//defence; 
        temp._typeItem = "LeatherBoots";
        TEMP.Add(temp);

        temp = new ItemDataDB();
        temp.id = 128;
        temp.itemType = (int)ItemTypes.Armour;
        temp.equip = (int)Correspondence.Hands;
        temp.runSpeed = -0.1f;
        temp.bonusHp = 40;
        temp.durability = 10;
        temp.damageReduce = 1;//defence; 
        temp._typeItem = "LeatherVambraces";
        TEMP.Add(temp);
        SetTEMP(0.1f, 0, 0,
            new string[] { "ReedHat", "ReedVambraces", "BraidedSandals", "ShroudOfLeaves", "ReedSkirt" },
            10);
        // Arguments are runSpeed, bonusHp, damageReduce, names and durability; here the defence
        // value comes from the ArmorClass enum.
        SetTEMP(-0.2f, 80, (int)ArmorClass.BoneArl,
            new string[] { "BoneHelmet", "BoneVambraces", "BoneBoots", "BoneJacket", "BonePants" },
            20);

        SetTEMP(0.2f, 0, 0,
            new string[] { "ClothHood", "MittsOfFabric", "BootsOfFabric", "PaddedSuit", "BreechesOfBurlap" },
            20);
        SetTEMP(-0.3f, 120, (int)ArmorClass.IronArl,
            new string[] { "IronHelmet", "IronVambraces", "IronBoots", "IronJacket", "IronPants" },
            30);

        SetTEMP(0.3f, 0, 0,
            new string[] { "BroadBrim", "EmbroideredGloves", "ElegantBoots", "CoatWithEmbroidery", "EmbroideredPants" },
            30);
    }


    private static void SetTEMP(float runSpeed, int bonusHp, int damageReduce, string[] typeItems, int durability)
    {
        // j runs 1 to 5, which gives slots Head to Legs, matching each name array's order of head,
        // hands, feet, chest and legs items.
        for (int j = 1; j != 6; j++)
        {
            var temp = new ItemDataDB();
            temp.id = id;
            temp.equip = j;
            temp.itemType = (int)ItemTypes.Armour;
            temp.runSpeed = runSpeed;
            temp.bonusHp = bonusHp;
            temp.damageReduce = damageReduce;//defence; 
            // typeItems needs at least five entries or this index throws.
            temp._typeItem = typeItems[j - 1];
            temp.durability = durability;
            TEMP.Add(temp);
            id++;
        }
    }

    public bool create, set, add;
    private void Update()
    {
        if (create)
        {
            // Resetting the flag makes each tick of the box run the action once.
            create = !create;
            Debug.Log(Application.persistentDataPath);
        }

        if (set)
        {
            set = !set;
            // Built with the platform's separator so the path works on each OS.
            var temp = XmlSerial.ReadXml<List<ItemDataDB>>(Application.persistentDataPath + Path.DirectorySeparatorChar + "ItemDataDB.xml");
            Debug.Log(temp.Count);
            // The cache is replaced first so WriteAll persists the loaded items.
            InventoryDB.itemsDB.InsertOrReplaceCache(temp);
            InventoryDB.itemsDB.WriteAll();
        }
        if (add)
        {
            add = !add;
            // Reads "_ItemSources" under StreamingAssets, with no file extension.
            List<Resource> list = XmlSerial.ReadXml<List<Resource>>(Application.streamingAssetsPath + "/_ItemSources");

            Resource resource = new Resource();
            resource.Id = 58;
            resource.Name = "PG_Tree_01_a";
            resource.Type = "Tree";
            resource.HP = 1000;
            resource.DropPeriod = 25;

            // Three drop entries: Log at 0.33, Log at 0.066 and Leaves at 0.066, each giving one
            // item.
            List<BalanceManager.Drops> drops = new List<BalanceManager.Drops>();
            var temp = new BalanceManager.Drops();
            temp.Item = "Log";
            temp.Cnt = 1;
            temp.Percent = 0.33f;
            drops.Add(temp);

            temp = new BalanceManager.Drops();
            temp.Item = "Log";
            temp.Cnt = 1;
            temp.Percent = 0.066f;
            drops.Add(temp);

            temp = new BalanceManager.Drops();
            temp.Item = "Leaves";
            temp.Cnt = 1;
            temp.Percent = 0.066f;
            drops.Add(temp);

            resource.files = drops;
            list.Add(resource);

            Debug.Log(Application.persistentDataPath);
        }
    }
}
