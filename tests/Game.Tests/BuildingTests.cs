using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 15: building from the bag (PlacingItemSystem).</summary>
public class BuildingTests : GameSceneTest
{
    static PlacingItemSystem Placing => PlacingItemSystem.Instance;

    static GameObject StartPlacing(AllItems item)
    {
        OpenSlot(item);
        Button(ItemDescription.Instance, "_placeButton").onClick.Invoke();
        Frames(2);
        return Placing.PlacingItem;
    }

    [Fact]
    public void APiecePlacedFromTheBagStandsSpendsOneItemAndIsSaved()
    {
        StartNewGame();
        Give(AllItems.WoodenFoundation, 2);
        int experience = PlayerStats.experience;

        var piece = StartPlacing(AllItems.WoodenFoundation);
        // The preview lies on the ground ahead of the player while the attack button is hidden.
        Assert.Equal(SceneSetups.GroundHeight, piece.transform.position.y, 3);
        Assert.False(Hud._playerControls.hit.activeSelf);
        Find<Button>("AcceptPlace").onClick.Invoke();

        Assert.Equal(1, Count(AllItems.WoodenFoundation));
        Assert.Contains(piece, SaveController.instance.objects);
        Assert.False(piece.GetComponent<BoxCollider>().isTrigger);
        Assert.Equal(experience + 5, PlayerStats.experience);
        Assert.True(Events.IsEventExist("PlaceItem"));

        // One more is left, so a new preview follows; cancelling drops it.
        Assert.NotNull(Placing.PlacingItem);
        Find<Button>("CancelPlace").onClick.Invoke();
        Assert.Null(Placing.PlacingItem);
        Assert.True(Hud._playerControls.hit.activeSelf);
        Assert.Equal(1, Count(AllItems.WoodenFoundation));
    }

    [Fact]
    public void APieceCannotOverlapOneOfItsKind()
    {
        StartNewGame();
        Give(AllItems.WoodenFoundation, 3);
        StartPlacing(AllItems.WoodenFoundation);
        Find<Button>("AcceptPlace").onClick.Invoke();
        Frames(2);

        Find<Button>("AcceptPlace").onClick.Invoke();

        Assert.Equal(2, Count(AllItems.WoodenFoundation));
        Assert.Equal(Localization.GetTip("Cant Place Here"), Find<Text>("TipText").text);
    }

    [Fact]
    public void ABuiltCookingFireIsLitAndRegisteredAsAWorkbench()
    {
        StartNewGame();
        Give(AllItems.CookingFire, 1);

        var fire = StartPlacing(AllItems.CookingFire);
        Find<Button>("AcceptPlace").onClick.Invoke();

        Assert.Contains(CraftManager.instance.EnabledWorkbenches, w => w.Type == Workbench.CookingFire);
        Assert.True(fire.GetComponent<SimpleGameFire>().IsFire);
        Assert.Contains(fire.transform, DayTime.Instance.SimplGameFires);
        Assert.Null(Placing.PlacingItem);
    }
}
