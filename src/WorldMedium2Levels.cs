/// The levels of the "medium2" series; the key and the constructor are in WorldMedium2.cs

internal partial class WorldMedium2 {

    protected override void Fill() {
        list.Add(new Level(new int[,]{{0,0,0,0,0,0,0,0,},
{0,0,0,0,0,0,0,0,},
{0,0,0,0,0,0,0,0,},
{0,0,0,1,1,0,0,0,},
{0,0,0,0,0,1,0,0,},
{0,0,0,0,0,0,0,0,},
{0,0,0,0,0,0,0,0,},
{0,0,0,0,0,0,0,0,},
}));
    }
}
