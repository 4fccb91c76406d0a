/// The World that contains all levels of the "medium" series

public class WorldMedium : World {

    public override string Key() {
        return "medium";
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
