/*
 * Drives an arena scoreboard of player rows and a countdown clock. Player and point data arrive
 * through UpdateListUser, updatePlayerInPos, UpdatePoint and UpdateListPoint. Each of them writes
 * into the PlayerPointController on a row, sorts the PlayerPoints list in place by descending
 * _curPoint, and passes rows their new index through reSortRank. Because the list is reordered, an
 * index means the row currently in that place, not a fixed seat. The clock is a coroutine that
 * counts playingTime down once per second, and UpdateServerTime can overwrite that value while it
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArenaTablePointManager : MonoBehaviour
{
    /// <summary>
    /// Seconds left on the clock; the counter coroutine decrements it and UpdateServerTime
    /// overwrites it.
    /// </summary>
    [SerializeField]
    private int playingTime = 90;

    [SerializeField]
    private Text txtTime;

    /// <summary>
    /// Scoreboard rows, each carrying a PlayerPointController; UpdateListUser indexes the first
    /// four, so the list needs at least four entries.
    /// </summary>
    [SerializeField]
    private List<GameObject> PlayerPoints = new List<GameObject>();

    /// <summary>
    /// Models for seated players in the order they were loaded; rebuilt by UpdateListUser and
    /// appended to by updatePlayerInPos.
    /// </summary>
    [SerializeField]
    private List<PlayerPointModel> _listPlayerPoints = new List<PlayerPointModel>();

    [SerializeField]
    private List<GameObject> players;

    private Coroutine counter;

    public void StartCounterGameTime(int time)
    {
        // Stopping a running counter first keeps two coroutines from both decrementing
        // playingTime, which would run the clock at double speed.
        if (counter != null)
        {
            StopCoroutine(counter);
        }
        playingTime = time;
        counter = StartCoroutine(counterTime());
    }

    /// <summary>
    /// Only replaces the remaining seconds; a running counter picks up the new value on its next
    /// tick, and no coroutine is started.
    /// </summary>
    public void UpdateServerTime(int time)
    {
        playingTime = time;
    }

    private IEnumerator counterTime()
    {
        // Decrements before drawing, so a start of 90 shows 89 at once and 0 after 89 more
        // seconds; the loop then ends and the text keeps that last value.
        while (playingTime > 0)
        {
            playingTime--;
            txtTime.text = MPHelper.ForMatTimeCounter(playingTime);
            yield return new WaitForSeconds(1f);
        }
    }

    public void UpdateListUser(List<User> listUser)
    {
        _listPlayerPoints.Clear();
        // Exactly four slots are filled; missing users and users with watch set get
        // LoadPlayerPoint(null), and seated users take rank i + 1 from their place in listUser.
        for (int i = 0; i < 4; i++)
        {
            if (i < listUser.Count)
            {
                User user = listUser[i];
                if (user.watch != true)
                {
                    PlayerPointModel playerPoint = new PlayerPointModel();
                    playerPoint.name = user.UserName;
                    playerPoint.point = user.point;
                    playerPoint.rank = i + 1;
                    playerPoint.uid = user.userId;
                    playerPoint.pos = user.postion;
                    _listPlayerPoints.Add(playerPoint);
                    PlayerPoints[i].GetComponent<PlayerPointController>().LoadPlayerPoint(playerPoint);
                }
                else
                {
                    PlayerPoints[i].GetComponent<PlayerPointController>().LoadPlayerPoint(null);
                }
            }
            else
            {
                PlayerPoints[i].GetComponent<PlayerPointController>().LoadPlayerPoint(null);
            }

            // rank is set to the pre-sort index before the sort below assigns the final order
            // through reSortRank.
            PlayerPoints[i].GetComponent<PlayerPointController>().rank = i;
        }

        // Sorts by _curPoint, highest first; List.Sort is not stable, so rows with equal points
        // may swap places.
        PlayerPoints.Sort((x, y) => y.GetComponent<PlayerPointController>()._curPoint
            .CompareTo(x.GetComponent<PlayerPointController>()._curPoint));

        for (int i = 0; i < PlayerPoints.Count; i++)
        {
            PlayerPoints[i].GetComponent<PlayerPointController>().reSortRank(i);
        }
    }

    public void updatePlayerInPos(User player)
    {
        //SortRank (add player)
        PlayerPointModel playerPoint = new PlayerPointModel();
        playerPoint.name = player.UserName;
        playerPoint.point = player.point;
        // The new player gets rank -1 until the sort below places its row.
        playerPoint.rank = -1;
        playerPoint.uid = player.userId;
        playerPoint.pos = player.postion;
        _listPlayerPoints.Add(playerPoint);
        // Fills the first row whose object is inactive; if every row is active, the model is still
        // kept in _listPlayerPoints but no row shows it.
        for (int i = 0; i < PlayerPoints.Count; i++)
        {
            if (!PlayerPoints[i].GetComponent<PlayerPointController>().gameObject.activeSelf)
            {
                PlayerPoints[i].GetComponent<PlayerPointController>().LoadPlayerPoint(playerPoint);
                break;
            }
        }

        PlayerPoints.Sort((x, y) => y.GetComponent<PlayerPointController>()._curPoint
            .CompareTo(x.GetComponent<PlayerPointController>()._curPoint));

        for (int i = 0; i < PlayerPoints.Count; i++)
        {
            PlayerPoints[i].GetComponent<PlayerPointController>().reSortRank(i);
        }
    }

    // ReSort + Update Point

    public void UpdatePoint(int point, int posPlayer)
    {
        for (int i = 0; i < PlayerPoints.Count; i++)
        {
            GameObject row = PlayerPoints[i];
            // posPlayer is the seat number; only the first matching row is updated, and with no
            // match only the re-sort runs.
            if (row.GetComponent<PlayerPointController>().posPlayer == posPlayer)
            {
                row.GetComponent<PlayerPointController>().updatePoint(point);
                break;
            }
        }

        PlayerPoints.Sort((x, y) => y.GetComponent<PlayerPointController>()._curPoint
            .CompareTo(x.GetComponent<PlayerPointController>()._curPoint));

        for (int i = 0; i < PlayerPoints.Count; i++)
        {
            // Only rows whose index changed are passed to reSortRank, unlike UpdateListUser, which
            // calls it on every row.
            if (PlayerPoints[i].GetComponent<PlayerPointController>().rank != i)
            {
                PlayerPoints[i].GetComponent<PlayerPointController>().reSortRank(i);
            }
        }
    }

    public void UpdateListPoint(string points)
    {
        // Values are '#'-separated, one per seat starting at seat 1; e.g. "10#-1#5#0" sets seat 1
        // to 10, seat 3 to 5 and seat 4 to 0 and skips seat 2 because it is negative. An item that
        // is not a number makes short.Parse throw.
        string[] arrpoint = points.Split(new string[] { "#" }, StringSplitOptions.None);
        if (arrpoint.Length >= 4)
        {
            int i = 1;
            foreach (string item in arrpoint)
            {
                if (short.Parse(item) >= 0)
                {
                    UpdatePoint(short.Parse(item), i);
                }
                i++;
            }
        }
        // Runs even when fewer than four parts arrive, re-sorting rows on their current points.
        PlayerPoints.Sort((x, y) => y.GetComponent<PlayerPointController>()._curPoint
            .CompareTo(x.GetComponent<PlayerPointController>()._curPoint));

        for (int i = 0; i < PlayerPoints.Count; i++)
        {
            if (PlayerPoints[i].GetComponent<PlayerPointController>().rank != i)
            {
                PlayerPoints[i].GetComponent<PlayerPointController>().reSortRank(i);
            }
        }
    }

    // Reset next map

    public void resetNextMap()
    {
        // Sets every row's point to -1 and its rank to its current index without sorting, so rows
        // keep their present order for the next map.
        for (int i = 0; i < PlayerPoints.Count; i++)
        {
            PlayerPoints[i].GetComponent<PlayerPointController>().rank = i;
            PlayerPoints[i].GetComponent<PlayerPointController>()._curPoint = -1;
            PlayerPoints[i].GetComponent<PlayerPointController>().reSortRank(i);
        }
    }
}
