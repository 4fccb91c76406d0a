/// The World that contains all levels of the "master" series

public class WorldMaster : World {

    public override string Key() {
        return "master";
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
