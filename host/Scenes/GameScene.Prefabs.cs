// GameScene's prefabs beside the items' (called from ItemPrefabs and GameCameras): the mark a torch leaves on a tree,
// the building pieces that join into a grid (MatrixManager), the cooking fire's GameFire and the first-person lens.
using System.Collections.Generic;
using System.Linq;
using GameItems;
using UnityEngine;
using static Inspector;

public static partial class SceneSetups
{
    /// <summary>Resources/Serif: the mark SerifController.CreateSerif leaves where a torch hits a tree.</summary>
    static void SerifPrefab()
    {
        var serif = Prefab("Serif");
        serif.Ensure<SerifController>().Set("_render", serif.Renderer()).Set("_transform", serif.transform)
            .Set("_materials", new[] { new Material((Shader)null) });
    }

    /// <summary>
    /// A piece that joins the grid of its kind (MatrixManager): the faces a neighbour covers, in the order WallDelete
    /// reads them (the next row, the previous row, the next column, the previous column), then the build points a new
    /// piece snaps to, 2 m off: each a PlaceItem naming the point, with the neighbour's cell (column, row) as its delta.
    /// The points are among the objects a placed piece shows, so a preview's own points are hidden.
    /// </summary>
    static void MatrixPart(AllItems item, CombinedPoints point, params Vector2[] cells)
    {
        var piece = Prefab("Items/" + item).GetComponent<PlaceItem>();
        if (piece.isMatrixPart) return;
        piece.isMatrixPart = true;
        piece.combineBuildName = new List<CombinedPoints> { point };
        var faces = new[] { "FaceNextRow", "FacePreviousRow", "FaceNextColumn", "FacePreviousColumn" }.Select(name => Go(name, piece));
        var points = cells.Select(cell =>
        {
            var spot = Add<SphereCollider>(point.ToString(), piece);
            spot.isTrigger = true;
            spot.transform.localPosition = new Vector3(cell.x, 0f, cell.y) * 2f;
            var build = spot.gameObject.AddComponent<PlaceItem>();
            build.placingID = (int)point;
            build.pointDelta = cell;
            build.buildingType = BuildingTypes.Trigger;
            return spot.gameObject;
        });
        piece.activate = faces.Concat(points).ToArray();
    }

    /// <summary>
    /// The cooking fire's GameFire: placed, it lights (its light, sound and flame) and the player puts it out and lights
    /// it again; the piece stays when used, so it keeps its icon.
    /// </summary>
    static void CookingFirePrefab()
    {
        var fire = Prefab("Items/" + AllItems.CookingFire).Ensure<GameFire>();
        fire.GetComponent<PlaceItem>().dontDestroy = true;
        var light = Child(fire, "Light").Ensure<Light>();
        light.enabled = false;
        var trigger = Child(fire, "FireTrigger").Ensure<SphereCollider>();
        trigger.isTrigger = true;
        trigger.enabled = false;
        var indicator = Child(fire, "LifeIndicator");
        indicator.SetActive(false);
        fire.Set("light", light).Set("audio", fire.gameObject.Ensure<AudioSource>()).Set("fireObject", Child(fire, "Fire"))
            .Set("trigger", trigger).Set("lifeIndicator", indicator).Set("lifeMaterail", indicator.Renderer());
    }

    /// <summary>The lens over the first-person view: after surfacing the spray frames run down it, then it dries.</summary>
    static void FirstPersonLens(Camera firstPerson)
    {
        var glass = Add<MeshRenderer>("Lens", firstPerson);
        glass.enabled = false;
        var frames = Enumerable.Range(0, 4).Select(_ => new Texture2D(1, 1)).ToArray();
        var lens = firstPerson.gameObject.AddComponent<AquaLens>().Set("airLensMaterial", glass.material).Set("_render", glass);
        lens.sprayFrames = frames;
        lens.sprayFramesCutout = frames;
        lens.wetTime = 1f;
        lens.dryingTime = 1.5f;
    }
}
