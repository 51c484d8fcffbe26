/*
 * Maps a finishing rank to a star reward, keeping one table for each total enemy count of 15, 20
 * or 25. LoadConfig fills the static dictionary and must run before GetStar, which otherwise
 * returns 0. Each table is a list of inclusive rank ranges, scanned in order, and the first match
 * wins.
 */
using System.Collections.Generic;
using UnityEngine;


public struct GetStarInfo
{
    private int minRank;
    private int MaxRank;
    public int RecordStar;

    public GetStarInfo(int min, int max, int recordStar)
    {
        minRank = min;
        MaxRank = max;
        RecordStar = recordStar;
    }

    /// <summary>
    /// Both bounds are inclusive, so a range built as (2, 7) accepts ranks 2 through 7.
    /// </summary>
    public bool CheckValue(int rank)
    {
        if (rank >= minRank && rank <= MaxRank)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}

public static class StarConfig
{

    private static Dictionary<int, List<GetStarInfo>> StarDic = new Dictionary<int, List<GetStarInfo>>();

    public static void LoadConfig()
    {
        List<GetStarInfo> infoList = new List<GetStarInfo>();
        infoList.Add(new GetStarInfo(1, 1, 5));
        infoList.Add(new GetStarInfo(2, 7, 4));
        infoList.Add(new GetStarInfo(8, 12, 3));
        infoList.Add(new GetStarInfo(13, 14, 2));
        infoList.Add(new GetStarInfo(15, 15, 1));

        // The ContainsKey checks let LoadConfig run again without Dictionary.Add throwing on a
        // duplicate key.
        if (!StarDic.ContainsKey(15))
        {
            StarDic.Add(15, infoList);
        }

        infoList = new List<GetStarInfo>();
        infoList.Add(new GetStarInfo(1, 1, 5));
        infoList.Add(new GetStarInfo(2, 7, 4));
        infoList.Add(new GetStarInfo(8, 14, 3));
        infoList.Add(new GetStarInfo(15, 18, 2));
        infoList.Add(new GetStarInfo(19, 20, 1));
        if (!StarDic.ContainsKey(20))
        {
            StarDic.Add(20, infoList);
        }

        infoList = new List<GetStarInfo>();
        infoList.Add(new GetStarInfo(1, 1, 5));
        infoList.Add(new GetStarInfo(2, 10, 4));
        infoList.Add(new GetStarInfo(11, 15, 3));
        infoList.Add(new GetStarInfo(16, 20, 2));
        infoList.Add(new GetStarInfo(21, 25, 1));

        if (!StarDic.ContainsKey(25))
        {
            StarDic.Add(25, infoList);
        }
    }

    /// <summary>
    /// Example: GetStar(20, 10) matches range 8 to 14 and returns 3. An enemy count other than 15,
    /// 20 or 25, or a rank outside every range, returns 0.
    /// </summary>
    public static int GetStar(int MaxEnemy, int rank)
    {
        List<GetStarInfo> infoList;
        if (!StarDic.TryGetValue(MaxEnemy, out infoList) || infoList == null)
        {
            return 0;
        }

        foreach (var info in infoList)
        {
            if (info.CheckValue(rank))
            {
                return info.RecordStar;
            }
        }
        return 0;
    }
}
