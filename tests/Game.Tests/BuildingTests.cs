/*
 * Tests building from the bag through the shared GameSceneTest helpers. Each test starts a new
 * game, gives items with Give, opens a preview with StartPlacing, and then presses the AcceptPlace
 * or CancelPlace button it finds by name. The result is read back from the bag count,
 * PlacingItemSystem's current preview, MatrixManager's grids and the scene's singletons.
 */
using System.Linq;
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Building from the bag (PlacingItemSystem).</summary>
public class BuildingTests : GameSceneTest
{
    /// <summary>
    /// Read on every use; PlacingItem is the preview in hand, or null when there is none.
    /// </summary>
    static PlacingItemSystem Placing => PlacingItemSystem.Instance;

    [Fact]
    public void APiecePlacedFromTheBagStandsSpendsOneItemAndTheNextPlacedBesideItJoinsIt()
    {
        StartNewGame();
        Give(AllItems.WoodenWall, 3);
        // Taken before the first accept so that the single placement's +5 can be checked.
        int experience = PlayerStats.experience;

        var wall = StartPlacing(AllItems.WoodenWall);
        // The preview lies on the ground ahead of the player while the attack button is hidden.
        Assert.Equal(SceneSetups.GroundHeight, wall.transform.position.y, 3);
        Assert.False(Hud._playerControls.hit.activeSelf);
        Find<Button>("AcceptPlace").onClick.Invoke();

        // Three walls were given and one was accepted, leaving 2; a collider that is no longer a
        // trigger means the piece now stands solid.
        Assert.Equal(2, Count(AllItems.WoodenWall));
        Assert.False(wall.GetComponent<BoxCollider>().isTrigger);
        Assert.Equal(experience + 5, PlayerStats.experience);
        Assert.True(Events.IsEventExist("PlaceItem"));

        // One more is left, so a new preview follows: aimed at the wall's end, it snaps there and, placed, joins the
        // wall's grid, the faces between the two hidden.
        var end = AimAtBuildPoint(wall, Vector2.right);
        // Accepting with walls still in the bag opens this new preview, which AimAtBuildPoint has
        // already turned toward the returned point.
        var next = Placing.PlacingItem;
        Assert.Equal(end, next.transform.position);
        Find<Button>("AcceptPlace").onClick.Invoke();

        // Single on matrixList means both walls share one grid, and grid.Single() means that grid
        // has one row holding wall, then next.
        var grid = Assert.Single(MatrixManager.instance.matrixList).placeItemMatrix;
        Assert.Equal(new[] { wall, next }, grid.Single().Select(p => p.gameObject));
        var faces = wall.GetComponent<PlaceItem>().activate;
        var nextFaces = next.GetComponent<PlaceItem>().activate;
        // Only the touching faces are hidden (index 2 of the first wall, 3 of the second); the
        // opposite indices stay active.
        Assert.False(faces[2].activeSelf);
        Assert.False(nextFaces[3].activeSelf);
        Assert.True(faces[3].activeSelf && nextFaces[2].activeSelf);

        // The last one's preview: cancelling drops it.
        Assert.NotNull(Placing.PlacingItem);
        // Cancelling spends nothing, so the third wall stays in the bag and the attack button
        // comes back.
        Find<Button>("CancelPlace").onClick.Invoke();
        Assert.Null(Placing.PlacingItem);
        Assert.True(Hud._playerControls.hit.activeSelf);
        Assert.Equal(1, Count(AllItems.WoodenWall));
    }

    [Fact]
    public void APieceCannotOverlapOneOfItsKind()
    {
        StartNewGame();
        Give(AllItems.WoodenFoundation, 3);
        StartPlacing(AllItems.WoodenFoundation);
        Find<Button>("AcceptPlace").onClick.Invoke();
        // With one foundation left, a new preview opens; the player has not moved, so it sits on
        // the piece just placed.
        Frames(2);

        Find<Button>("AcceptPlace").onClick.Invoke();

        // Three given, one placed and the second refused: 2 remain.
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

        // Only one fire was given, so no preview follows the accept.
        Assert.Contains(CraftManager.instance.EnabledWorkbenches, w => w.Type == Workbench.CookingFire);
        Assert.True(fire.GetComponent<GameFire>().IsFire);
        Assert.Contains(fire.transform, DayTime.Instance.SimplGameFires);
        Assert.Null(Placing.PlacingItem);
    }
}
