/*
 * Checks two physical interactions in the day scene: which pickable counts as closest while the
 * player walks, and how a dragged book snaps into its slot.
 */
using UnityEngine;
using Xunit;

public class PhysicsTests
{
    [Fact]
    public void WalkingIntoAPickablesReachShowsItsText()
    {
        DayScene scene = Scenes.Day();
        GameObject jam = DayScene.Pickable("Jam", new Vector3(1, 0.8f, 0), "Press E to take the jam");
        scene.Step();
        Assert.False(scene.textAboveObj.activeSelf);

        // After walking right for 1.3 seconds the jam is in reach, its text shows and its first
        // child is switched on.
        scene.Walk(KeyCode.D, 1.3f);
        Assert.Equal(jam, PlayerController.currentClosestObject);
        Assert.True(scene.textAboveObj.activeSelf);
        Assert.Equal("Press E to take the jam", scene.textAbove.text);
        Assert.True(jam.transform.GetChild(0).gameObject.activeSelf);

        // A farther pickable that comes after the closest one leaves the closest one's text on.
        GameObject comb = DayScene.Pickable("Comb", scene.player.transform.position + new Vector3(-0.8f, 0, 0), "Press E to take the comb");
        // The comb is placed 0.8 units left of the player. It only becomes closest after a short
        // walk left, and the jam takes over again after walking back.
        scene.Run(0.1f);
        Assert.Equal(jam, PlayerController.currentClosestObject);
        scene.Walk(KeyCode.A, 0.2f);
        Assert.Equal(comb, PlayerController.currentClosestObject);
        scene.Walk(KeyCode.D, 0.2f);
        Assert.Equal(jam, PlayerController.currentClosestObject);
        Assert.True(scene.textAboveObj.activeSelf);
        Assert.Equal("Press E to take the jam", scene.textAbove.text);
    }

    [Fact]
    public void ABookDraggedOntoItsSlotIsPlaced()
    {
        DayScene scene = Scenes.Day();
        // The overlay is switched on directly, without Open. The book leaves bookContainer for its
        // slot, and the container drops from five books to four.
        scene.booksOverlay.SetActive(true);
        scene.Step();
        GameObject book = GameObject.Find("Books2");
        GameObject slot = GameObject.Find("Books2Place");

        scene.Drag(book.transform.position, slot.transform.position);
        Assert.Equal(slot.transform, book.transform.parent);
        Assert.Equal(4, scene.bookContainer.transform.childCount);
    }
}
