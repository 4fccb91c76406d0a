/// The World that contains all levels of the "beginner" series

public class WorldBeginner : World {

    public override string Key() {
        return "beginner";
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
