/*
 * Checks GetPathLinkToTargetCubeFace from the UP face of the cube at the origin to the UP faces of
 * cubes around it, under different search masks. The level has a row along x and an off-row and a
 * raised cube. Along z it also has a rock, a blocker and an entity whose m_FaceBlocking is FIRE.
 * The result shows which faces a walk or a big jump reaches, and which occupied faces a mask lets
 * through.
 */
using UnityEngine;
using Xunit;
using Link = NavigationCube.PathLink.LinkType;
using Mask = NavigationCube.PathLinksSearchMask;

public class NavigationTests : GameTest
{
    [Fact]
    public void LinksJoinNeighbouringFreeFacesAndOccupiedOnesOnlyWhenTheMaskAllows()
    {
        NavigationCube from = null;
        LevelScene.Load(() =>
        {
            from = LevelScene.Cube(0, 0, 0);
            foreach (var p in new[] { (1, 0, 0), (2, 0, 0), (3, 0, 0), (1, 0, 1), (-1, 1, 0), (0, 0, 1), (0, 0, 2), (0, 0, -1) }) LevelScene.Cube(p.Item1, p.Item2, p.Item3);
            LevelScene.Entity("Rock", 0, 0, 1);
            LevelScene.Entity("Blocker", 0, 0, 2);
            Host.SetField(LevelScene.Entity("Fire", 0, 0, -1).GetComponent<NavigationCubeConnector>(), "m_FaceBlocking", Mask.FIRE);
        });
        var up = new NavigationCube.Face(from, NavigationCube.Direction.UP);
        // The link from the origin's UP face to the UP face of the cube at the given grid
        // position.
        NavigationCube.PathLink To(int x, int y, int z, Mask mask) =>
            up.GetPathLinkToTargetCubeFace(new NavigationCube.Face(NavigationCube.GetCubeByGridPosition(new Vector3(x, y, z)), NavigationCube.Direction.UP), mask);

        var self = To(0, 0, 0, Mask.NONE);
        Assert.True(self.LinkTypeValue == Link.WALK && self.OriginFace.Equals(up) && self.DestinationFace.Equals(up));
        Assert.True(To(1, 0, 0, Mask.NONE).LinkTypeValue == Link.WALK && To(1, 0, 0, Mask.NONE).DestinationFace.Cube.GridPosition == Vector3.right);
        // The cube two away needs BIG_JUMP in the mask. Three away, diagonal, raised, or with no
        // cube at all, the result is NONE even with BIG_JUMP.
        Assert.Equal(Link.NONE, To(2, 0, 0, Mask.NOT_REACHABLE | Mask.FIRE).LinkTypeValue);
        Assert.Equal(Link.BIG_JUMP, To(2, 0, 0, Mask.BIG_JUMP).LinkTypeValue);
        Assert.Equal(Link.NONE, To(3, 0, 0, Mask.BIG_JUMP).LinkTypeValue);
        Assert.Equal(Link.NONE, To(1, 0, 1, Mask.BIG_JUMP).LinkTypeValue);
        Assert.Equal(Link.NONE, To(-1, 1, 0, Mask.BIG_JUMP).LinkTypeValue);
        Assert.Equal(Link.NONE, To(5, 0, 0, Mask.BIG_JUMP).LinkTypeValue);
        // An occupied face: the rock is an obstacle, the fire only fire.
        Assert.Equal(Link.NONE, To(0, 0, 1, Mask.FIRE).LinkTypeValue);
        Assert.Equal(Link.WALK, To(0, 0, 1, Mask.NOT_REACHABLE).LinkTypeValue);
        // The blocker's face gives NONE even when big jumps are allowed.
        Assert.Equal(Link.NONE, To(0, 0, 2, Mask.BIG_JUMP).LinkTypeValue);
        Assert.Equal(Link.NONE, To(0, 0, -1, Mask.NOT_REACHABLE).LinkTypeValue);
        Assert.Equal(Link.WALK, To(0, 0, -1, Mask.FIRE).LinkTypeValue);
    }
}
