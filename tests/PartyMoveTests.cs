using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PartyMoveTests
{
    [Fact]
    public void MovesGoAlongFreeRowsColumnsAndDiagonalsOnly()
    {
        Engine.Reset();
        Party party = new GameObject("Party").AddComponent<Party>();
        Jelly a = new GameObject("Jelly").AddComponent<Jelly>();
        Jelly b = new GameObject("Jelly").AddComponent<Jelly>();

        // From outside the board (-1) a jelly may go to any empty cell.
        Assert.True(party.MoveTo(a, 0, 0, false));
        Assert.True(party.MoveTo(b, 5, 2, false));

        Assert.True(party.MoveTo(a, 0, 5, false));
        Assert.True(party.MoveTo(a, 6, 5, false));
        Assert.True(party.MoveTo(a, 3, 2, false));
        Assert.False(party.MoveTo(a, 4, 4, false));
        Assert.False(party.MoveTo(a, 7, 2, false));
        Assert.False(party.MoveTo(a, 5, 2, false));
        Assert.False(party.MoveTo(a, 3, 8, false));
        Assert.False(party.MoveTo(b, 3, 2, false));
        Assert.Equal((3, 2), (a.dx, a.dy));
        Assert.Equal(new Vector2(Jelly.continuousXLocal(3), Jelly.continuousYLocal(2)), (Vector2)a.transform.localPosition);
    }
}
