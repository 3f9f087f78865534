/*
 * Turns one level's data dictionary into goal records for a baking board, then chooses which of
 * those goals the level will use. The constructor first builds an integer grid from "tiles" and
 * then passes each optional section to its own parser; the cream and jamjar parsers count special
 * tiles on that grid and add them to their totals. SetupCollect runs last and turns the parsed
 * records into CollectPiece entries in a fixed order, with a cap of three. A record that does not
 * fit is set back to null, so the public fields hold only goals that are in play. CandyParam is a
 * small holder for a candy's id, column, row and power.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Parallel lists: entry i of CollectID is a candy type and entry i of CollectNum is how many of it
/// to collect.
/// </summary>
public class NormalCollect
{
    public List<int> CollectID;
    public List<int> CollectNum;
}

public class CreamCollect
{
    /// <summary>
    /// Total to collect, equal to SpawnNum plus the feed tiles found on the board at load.
    /// </summary>
    public int CollectNum;
    public int SpawnNum;
    public int SpawnRate;
}

public class CupcakeCollect
{
    public int CollectNum;
}

public class CookieCollect
{
    public int CollectNum;
    /// <summary>
    /// Clamped to the range 0 to 2 when parsed.
    /// </summary>
    public int SpawnLevel;
    public int SpawnNum;
    public int SpawnRate;
}

public class JamJarCollect
{
    public int CollectNum;
    /// <summary>
    /// Number of jamjar tiles on the board at load; it is already included in CollectNum.
    /// </summary>
    public int InBoardJamCount;
    /// <summary>
    /// One inner list per wave entry in the level data. Every element adds one to CollectNum,
    /// whatever its value.
    /// </summary>
    public List<List<int>> Waves;
}

public class ChocolateCatCollect
{
    public enum Direction
    {
        UP,
        DOWN,
        LEFT,
        RIGHT
    }

    /// <summary>
    /// The three cat arrays run in parallel, so index i describes one cat. Each position holds the
    /// column as x and the row as y.
    /// </summary>
    public Vector2[] CatPositions;
    public int[] CatTypes;
    public Direction[] CatDirection;
    /// <summary>
    /// Grid read from the level's "jellies" list, parsed the same way as the board.
    /// </summary>
    public int[][] JellyTiles;
}

/// <summary>
/// One goal: an id, which is either a candy type or a CollectType value, and the count required.
/// </summary>
public class CollectPiece
{
    public int CollectID;
    public int CollectNum;

    public CollectPiece(int id, int num)
    {
        CollectID = id;
        CollectNum = num;
    }
}

public class BakingModel
{
    /// <summary>
    /// Most goals a level can hold. AddPieceToCollectPieces refuses any piece past this count.
    /// </summary>
    private const int MAX_COLLECT_TYPE = 3;

    private NormalCollect Normal;
    public CreamCollect Cream;
    private CupcakeCollect Cupcake;
    public JamJarCollect Jamjar;
    public ChocolateCatCollect ChocolateCat;
    public CookieCollect Cookie;
    public List<CollectPiece> CollectPieces = new List<CollectPiece>();
    public string Reward = string.Empty;//Gift to reward

    /// <summary>
    /// "Reward" and "tiles" are read with the indexer, so both keys must be present. The other
    /// sections use TryGetValue and pass null when missing, which each parser treats as no goal.
    /// The board has to be built before the cream and jamjar parsers because they count its tiles,
    /// and SetupCollect has to run after every parser.
    /// </summary>
    public BakingModel(Dictionary<string, object> data)
    {
        Reward = data["Reward"] as string;

        int[][] board = GetBoard(data["tiles"] as List<object>);

        object collect;

        data.TryGetValue("Normal", out collect);
        GetNormalCollect((Dictionary<string, object>)collect);

        data.TryGetValue("Cream", out collect);
        GetCreamCollect((Dictionary<string, object>)collect, board);

        data.TryGetValue("Cupcake", out collect);
        GetCupcakeCollect((Dictionary<string, object>)collect, board);

        data.TryGetValue("Cookie", out collect);
        GetCookieCollect((Dictionary<string, object>)collect);

        data.TryGetValue("Jamjar", out collect);
        GetJamjarCollect((List <object>)collect, board);

        data.TryGetValue("ChocolateCat", out collect);
        object jelly;
        data.TryGetValue("jellies", out jelly);
        // The cat goal is built only when both its list and "jellies" are present.
        GetChocolateCatCollect((List<object>)collect, (List<object>)jelly);

        SetupCollect();
    }

    /// <summary>
    /// Builds a jagged array with one row per outer entry, so rows may differ in length.
    /// Convert.ToInt16 throws OverflowException for values that do not fit in a short.
    /// </summary>
    private int[][] GetBoard(List<object> mapTiles)
    {
        var tiles = mapTiles.ToArray();
        var board = new int[tiles.Length][];
        for (int i = 0; i < tiles.Length; i++)
        {
            var tileCol = tiles[i] as List<object>;
            board[i] = new int[tileCol.Count];
            for (int j = 0; j < tileCol.Count; j++)
            {
                board[i][j] = Convert.ToInt16(tileCol[j]);
            }
        }
        return board;
    }

    /// <summary>
    /// Assigns a different random candy type to each count in "CollectNum". For example, with types
    /// {1,2,3,4} and counts [10,15], the first draw might take 3 and remove it, so the second draw
    /// comes from {1,2,4}. The number of counts must not exceed the number of candy types.
    /// </summary>
    private void GetNormalCollect(Dictionary<string, object> collect)
    {
        if (collect != null && collect.Count > 0)
        {
            var normals = collect["CollectNum"] as List<object>;
            Normal = new NormalCollect();
            Normal.CollectID = new List<int>();
            Normal.CollectNum = new List<int>();

            int randIndex;
            // Works on a copy, so removing picked types leaves GameModel's list unchanged.
            var typeList = new List<int>(GameModel.Instance.candyTypeList);
            for (int i = 0; i < normals.Count; i++)
            {
                randIndex = UnityEngine.Random.Range(0, typeList.Count);
                Normal.CollectID.Add(typeList[randIndex]);
                Normal.CollectNum.Add(Convert.ToInt16(normals[i]));
                typeList.RemoveAt(randIndex);
            }
        }
    }

    /// <summary>
    /// Counts both plain feed tiles and feed-in-trap tiles. For example, SpawnNum 5 on a board with
    /// 3 such tiles gives CollectNum 8.
    /// </summary>
    private void GetCreamCollect(Dictionary<string, object> collect, int[][] board)
    {
        if (collect != null && collect.Count > 0)
        {
            Cream = new CreamCollect();
            Cream.SpawnNum = Convert.ToInt16(collect["SpawnNum"]);

            var feedCount = 0;
            for (int i = 0; i < board.GetLength(0); i++)
            {
                // board[i].GetLength(0) is the length of row i, so ragged rows are scanned in
                // full.
                for (int j = 0; j < board[i].GetLength(0); j++)
                {
                    if (board[i][j] == GameModel.Instance.TILE_TYPE_FEED ||
                        board[i][j] == GameModel.Instance.TILE_TYPE_FEED_IN_TRAP)
                    {
                        feedCount++;
                    }
                }
            }

            Cream.CollectNum = Cream.SpawnNum + feedCount;
            Cream.SpawnRate = Convert.ToInt16(collect["SpawnRate"]);
        }
    }

    /// <summary>
    /// Reads only "CollectNum" from the section.
    /// </summary>
    private void GetCupcakeCollect(Dictionary<string, object> collect, int[][] board)
    {
        if (collect != null && collect.Count > 0)
        {
            Cupcake = new CupcakeCollect();

            Cupcake.CollectNum = Convert.ToInt16(collect["CollectNum"]);
        }
    }

    /// <summary>
    /// All four keys are required. SpawnLevel is clamped, so 5 becomes 2 and -1 becomes 0.
    /// </summary>
    private void GetCookieCollect(Dictionary<string, object> collect)
    {
        if (collect != null && collect.Count > 0)
        {
            Cookie = new CookieCollect();

            Cookie.CollectNum = Convert.ToInt16(collect["CollectNum"]);
            Cookie.SpawnNum = Convert.ToInt16(collect["SpawnNum"]);
            Cookie.SpawnRate = Convert.ToInt16(collect["SpawnRate"]);
            Cookie.SpawnLevel = Convert.ToInt16(collect["SpawnLevel"]);
            if(Cookie.SpawnLevel < 0)
            {
                Cookie.SpawnLevel = 0;
            }
            else if(Cookie.SpawnLevel > 2)
            {
                Cookie.SpawnLevel = 2;
            }
        }
    }

    /// <summary>
    /// Each list entry is a dictionary whose "Wave" list is one wave. For example, 2 jar tiles on
    /// the board and waves [1,3] and [2] give CollectNum 2 + 3 = 5.
    /// </summary>
    private void GetJamjarCollect(List<object> collects, int[][] board)
    {
        if (collects != null && collects.Count > 0)
        {
            var numJamInBoard = 0;
            for (int i = 0; i < board.GetLength(0); i++)
            {
                for (int j = 0; j < board[i].GetLength(0); j++)
                {
                    if (board[i][j] == GameModel.Instance.TILE_TYPE_BAKING_JAMJAR)
                    {
                        numJamInBoard++;
                    }
                }
            }
            Jamjar = new JamJarCollect();
            Jamjar.InBoardJamCount = numJamInBoard;
            Jamjar.Waves = new List<List<int>>();
            var spawnJam = 0;
            for (int i = 0; i < collects.Count; i++)
            {
                Dictionary<string, object> subJam = collects[i] as Dictionary<string, object>;
                var subWaves = subJam["Wave"] as List<object>;
                var subList = new List<int>();
                for (int j = 0; j < subWaves.Count; j++)
                {
                    subList.Add(Convert.ToInt16(subWaves[j]));
                    spawnJam++;
                }
                Jamjar.Waves.Add(subList);
            }
            Jamjar.CollectNum = numJamInBoard+spawnJam;
        }
    }

    private void GetChocolateCatCollect(List<object> collects, List<object> jellies)
    {
        if (collects != null && collects.Count > 0 && jellies != null)
        {
            ChocolateCat = new ChocolateCatCollect();
            ChocolateCat.CatPositions = new Vector2[collects.Count];
            ChocolateCat.CatTypes = new int[collects.Count];
            ChocolateCat.CatDirection = new ChocolateCatCollect.Direction[collects.Count];
            for (int i = 0; i < collects.Count; i++)
            {
                Dictionary<string, object> tile = (Dictionary<string, object>)collects[i];
                ChocolateCat.CatPositions[i] = new Vector2(Convert.ToInt16(tile["Col"]), Convert.ToInt16(tile["Row"]));
                ChocolateCat.CatTypes[i] = Convert.ToInt16(tile["Type"]);

                // Any other text, or a missing string, falls through to UP.
                switch (tile["Direction"] as string)
                {
                    case "down":
                        ChocolateCat.CatDirection[i] = ChocolateCatCollect.Direction.DOWN;
                        break;

                    case "left":
                        ChocolateCat.CatDirection[i] = ChocolateCatCollect.Direction.LEFT;
                        break;

                    case "right":
                        ChocolateCat.CatDirection[i] = ChocolateCatCollect.Direction.RIGHT;
                        break;

                    default:
                        ChocolateCat.CatDirection[i] = ChocolateCatCollect.Direction.UP;
                        break;
                }
            }

            var tiles = jellies.ToArray();
            ChocolateCat.JellyTiles = new int[tiles.Length][];
            for (int i = 0; i < tiles.Length; i++)
            {
                var tileCol = tiles[i] as List<object>;
                ChocolateCat.JellyTiles[i] = new int[tileCol.Count];
                for (int j = 0; j < tileCol.Count; j++)
                {
                    ChocolateCat.JellyTiles[i][j] = Convert.ToInt16(tileCol[j]);
                }
            }
        }
    }

    /// <summary>
    /// The order of the blocks sets priority: normal candies, then cream, cupcake, cookie, jamjar
    /// and cat. For example, two normal goals plus cream and cookie sections give cream the third
    /// slot, while cookie is refused and Cookie becomes null. Normal pieces that are refused are
    /// dropped without clearing any field.
    /// </summary>
    private void SetupCollect()
    {
        CollectPiece piece;

        //Normal candy collect
        if (Normal != null)
        {
            for (int i = 0; i < Normal.CollectID.Count; i++)
            {
                piece = new CollectPiece(Normal.CollectID[i], Normal.CollectNum[i]);
                AddPieceToCollectPieces(piece);
            }
        }

        //Cream collection
        if (Cream != null)
        {
            piece = new CollectPiece((int)CollectType.CREAM, Cream.CollectNum);
            if (!AddPieceToCollectPieces(piece))
            {
                Cream = null;
            }
        }

        //Cupcake collection
        if (Cupcake != null)
        {
            piece = new CollectPiece((int)CollectType.CUPCAKE, Cupcake.CollectNum);
            if (!AddPieceToCollectPieces(piece))
            {
                Cupcake = null;
            }
        }

        //Cookie collection
        if (Cookie != null)
        {
            piece = new CollectPiece((int)CollectType.COOKIE, Cookie.CollectNum);
            if (!AddPieceToCollectPieces(piece))
            {
                Cookie = null;
            }
        }

        //Jamjar collection
        if (Jamjar != null)
        {
            piece = new CollectPiece((int)CollectType.JAMJAR, Jamjar.CollectNum);
            if (!AddPieceToCollectPieces(piece))
            {
                Jamjar = null;
            }
        }

        //Cat collection
        if (ChocolateCat != null)
        {
            // The cat goal's count is the number of cats.
            piece = new CollectPiece((int)CollectType.CAT, ChocolateCat.CatPositions.Length);
            if (!AddPieceToCollectPieces(piece))
            {
                ChocolateCat = null;
            }
        }
    }

    /// <summary>
    /// Recreates the list if it is null. Returns false, without adding, once three pieces are
    /// already present.
    /// </summary>
    private bool AddPieceToCollectPieces(CollectPiece piece)
    {
        if (CollectPieces == null)
        {
            CollectPieces = new List<CollectPiece>();
        }

        if (CollectPieces.Count < MAX_COLLECT_TYPE)
        {
            CollectPieces.Add(piece);
            return true;
        }

        return false;
    }
}

public class CandyParam : IDisposable
{
    public int id;
    public int col;
    public int row;
    public int pow;

    public CandyParam(int i, int c, int r, int p)
    {
        id = i;
        col = c;
        row = r;
        pow = p;
    }

    /// <summary>
    /// Dispose only calls GC.SuppressFinalize on the instance.
    /// </summary>
    public void Dispose()
    {
        GC.SuppressFinalize(this);
    }
}
