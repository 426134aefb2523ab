using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Picks moves the way a player reading the board would: the colour that touches a player's
// region most often.
public static class Play
{
    public static readonly string[] Buttons = { "", "01_Red", "02_Green", "03_Blue", "04_Yellow", "05_Pink", "06_Brown" };
    static readonly Dictionary<Tile.Type, int> Colors = new Dictionary<Tile.Type, int> {
        { Tile.Type.Roses, 1 }, { Tile.Type.Grass, 2 }, { Tile.Type.Water, 3 }, { Tile.Type.Wheat, 4 }, { Tile.Type.Candy, 5 }, { Tile.Type.Stone, 6 } };

    public static int BestColor(Tile.Type player)
    {
        Tile[][] tiles = GameLoop.getGameLoop().GetBoard().BoardToPaint;
        int[] count = new int[7];
        for (int y = 0; y < tiles.Length; y++)
            for (int x = 0; x < tiles[y].Length; x++)
            {
                if (tiles[y][x] == null || tiles[y][x].GetTileType() != player) continue;
                foreach (int[] d in new[] { new[] { 1, 0 }, new[] { -1, 0 }, new[] { 0, 1 }, new[] { 0, -1 } })
                {
                    int nx = x + d[0], ny = y + d[1];
                    if (ny < 0 || ny >= tiles.Length || nx < 0 || nx >= tiles[ny].Length || tiles[ny][nx] == null) continue;
                    int c;
                    if (Colors.TryGetValue(tiles[ny][nx].GetTileType(), out c)) count[c]++;
                }
            }
        int best = 1;
        for (int c = 2; c <= 6; c++) if (count[c] > count[best]) best = c;
        return best;
    }

    public static string Button(int color, bool playerTwo = false)
    {
        return "GUI_Button_" + (playerTwo ? "P2_" : "") + Buttons[color];
    }

    static bool Enabled(string name)
    {
        GameObject go = GameObject.Find(name);
        return go != null && !go.GetComponent<GUIButton>().IsDisabled();
    }

    // Presses a colour of player one (the best one when none is given) and waits for the answer.
    public static void Press(Session s, int color = 0)
    {
        s.Do("click " + Button(color == 0 ? BestColor(Tile.Type.Player1) : color));
        Settle(s);
    }

    // Waits until a side may move again or the game has ended.
    public static void Settle(Session s)
    {
        for (int i = 0; i < 40 && !GUIGame.getInstance().isEndgame && !Enabled(Button(1)) && !Enabled(Button(1, true)); i++) s.Do("wait 0.5");
    }

    // Presses the best colour for whichever side may move until the end screen shows.
    public static int ToEnd(Session s, int maxMoves = 80)
    {
        int moves = 0;
        while (!GUIGame.getInstance().isEndgame && moves < maxMoves)
        {
            if (Enabled(Button(1))) s.Do("click " + Button(BestColor(Tile.Type.Player1)));
            else if (Enabled(Button(1, true))) s.Do("click " + Button(BestColor(Tile.Type.Player2), true));
            moves++;
            Settle(s);
        }
        s.Do("wait 2");
        return moves;
    }

    public static string EndScreen()
    {
        foreach (Transform child in GameObject.Find("End_Game_BG").transform)
            if (child.gameObject.name.EndsWith("(Clone)") && !child.gameObject.name.StartsWith("Mission_Star")) return child.gameObject.name.Replace("(Clone)", "");
        return null;
    }
}
