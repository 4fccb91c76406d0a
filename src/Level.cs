/*
 * Holds an 8x8 level grid; Count returns the number of non-zero cells.
 */
using UnityEngine;

public class Level {

    public int[,] grid;

    public Level(int[,] _grid)
    {
        grid = _grid;
    }

    public int Count()
    {
        int cnt = 0;
        for(int x=0;x<8;x++)
            for(int y=0;y<8;y++)
                if(grid[x, y] != 0)
                    cnt++;
        return cnt;
    }
}
