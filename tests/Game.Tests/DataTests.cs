/*
 * Checks the balance lookups against the shipped data, and checks that a DataService table written
 * and closed can be read on a new connection opened with the same two arguments.
 */
using System.Linq;
using GameItems;
using Xunit;

public class DataTests : GameSceneTest
{
    [Fact]
    public void TheBalanceLookupsAnswerFromTheShippedData()
    {
        StartNewGame();
        Assert.Equal("Wood", BalanceManager.IdToName((int)AllItems.Wood));
        Assert.Equal((int)AllItems.Wood, BalanceManager.NameToId("Wood"));
        // An unknown name gives -1 and an unknown id gives null, and neither throws.
        Assert.Equal(-1, BalanceManager.NameToId("NoSuchItem"));
        Assert.Null(BalanceManager.GetItemData(-5));

        var wood = BalanceManager.ShopBalance.First(s => s.Name == "Wood");
        Assert.Equal(20, wood.HP);
        Assert.Equal(10, wood.files[0].Cnt);
        Assert.Equal("Tree_01", BalanceManager.GetItemRes("Tree_01").Name);
        Assert.Contains(BalanceManager.SourceBalance, r => r.Name == "Rock_01");
    }

    [Fact]
    public void AnInventoryRecordWrittenThroughDataServiceIsReadBackOnANewConnection()
    {
        StartNewGame();
        var db = new DataService("ForestSurvivior_Inventory", "9");
        db.CreatDatabase<InventoryDB_Record>();
        db.GetTable<InventoryDB_Record>().Add(new InventoryDB_Record { id = (int)AllItems.Stone, name = "Stone", count = 7 });
        // Write and Close both run before the second DataService opens, so the new connection
        // reads the saved row with count 7.
        db.Write<InventoryDB_Record>();
        db.Close();

        var again = new DataService("ForestSurvivior_Inventory", "9");
        Assert.Equal(7, again.GetTable<InventoryDB_Record>().Single(r => r.id == (int)AllItems.Stone).count);
        again.Close();
    }
}
