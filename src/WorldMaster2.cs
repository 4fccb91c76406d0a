/// The World that contains all levels of the "master2" series

public class WorldMaster2 : World {

    public override string Key() {
        return "master2";
    }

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
