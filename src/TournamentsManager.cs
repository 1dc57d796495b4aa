/*
 * Shows weekly tournaments as a swipeable list of frames and keeps the selected frame's ranking
 * and the countdown to the tournament's end in step with the server. Centering on a frame requests
 * its current ranking unless that frame can already be played. The reply sets the week, detects a
 * new week, and starts a local clock from the server's current and finish dates, which Update
 * advances every frame. Requests go through the static Web events and retry up to four times
 * before giving up. SendTime separately submits a race time when it beats the stored best.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using LitJson;
using System.Globalization;


public class TournamentsManager : MonoBehaviour
{
  /// <summary>
  /// Set true once a ranking reply has supplied the tournament dates; set false again in Setup or
  /// when the countdown reaches the finish date.
  /// </summary>
  public static bool CanPlayTournament = false;

  #region " Instantiate Variables "
  [SerializeField] UICenterOnChild tournamentList;
  [SerializeField] UI2DSprite btnSwipeLeft, btnSwipeRight;
  [SerializeField] UILabel txTournamentTimer;
  [SerializeField] UIFinishTournament finisTournament;
  string _thisTime = string.Empty;
  string _endTime = string.Empty;
  TimeSpan Timer;
  DateTime progresiveTime;
  DateTime thisTime;
  DateTime endTime;
  float progressSecondTime;
  float startTime;
  public class UserRanking
  {
    public string name;
    public string id;
    public float time;
    public int position;
  }
  /// <summary>
  /// Static, so the selected frame index carries over to a new manager instance, and Start centers
  /// on that index.
  /// </summary>
  static int index = 0;
  UITournament currentFrame;
  /// <summary>
  /// Retry counter shared by the ranking, previous-week and rewards requests; a ranking or
  /// previous-week success resets it to 0.
  /// </summary>
  int tryConsult = 0;
  int currentWeek = -1;
  /// <summary>
  /// Set to currentWeek minus 1 after a ranking reply; OnLastRankingConsult does nothing while it
  /// is below 1.
  /// </summary>
  int lastWeek = 1;

  bool runningTime = false;
  public CupsManager.CupData[] Cup;
  public UITournament[] Frames;
  #endregion

  #region " Instantiate Unity Methods "
  public void Setup()
  {
    // Pairs Cup[i] with Frames[i], so Frames needs at least as many entries as Cup.
    for (int i = 0; i < Cup.Length; i++)
    {
      Frames[i].Data = Cup[i];
      Frames[i].Setup();
    }

    CanPlayTournament = false;
  }
  #endregion

  #region " Instantiate Tournaments Method "
  void Start()
  {

    MoveOn(tournamentList.transform.GetChild(index));
  }
  public void OnConsultRanking()
  {
    Web.GetRankingSuccess += GetRankingSuccess;
    Web.GetRankingFail += GetRankingFail;
    Web.GetRanking(int.MinValue, currentFrame.serieNumber, 1, 50);
    UIManager.Loader(true);
  }
  public void OnLastRankingConsult()
  {
    if (lastWeek < 1)
      return;

    Web.GetRankingSuccess = null;
    Web.GetRankingFail = null;
    Web.GetRankingSuccess += GetLastRankingSuccess;
    Web.GetRankingFail += GetLastRankingFail;
    Web.GetRanking(lastWeek, currentFrame.serieNumber, 1, 50);
    UIManager.Loader(true);
  }

  void Update()
  {
    if (runningTime)
    {
      // Advances the server time by the local seconds since the reply. For example, server time
      // 10:00:00 plus 65 s elapsed gives 10:01:05.
      progressSecondTime = Time.time - startTime;
      progresiveTime = thisTime.AddSeconds(progressSecondTime);

      if (DateTime.Compare(progresiveTime, endTime) >= 0)
      {
        runningTime = false;
        CanPlayTournament = false;
        if (currentFrame != null)
        {
          currentFrame.CanPlayTournament = false;
          // Start re-centers on the same frame, which can no longer play, so MoveOn requests its
          // ranking again.
          Start();
        }
        UIManager.Loader(true);
      }
      else
      {
        Timer = endTime.Subtract(progresiveTime);
        // Hours come from TotalHours, so a span over a day isn't wrapped. For example, with an end
        // of 12:30:15 and 10:01:05 reached, 2:29:10 remains and shows as 02:29:10.
        txTournamentTimer.text = ((int)Timer.TotalHours).ToString("00") + ":" + Timer.Minutes.ToString("00") + ":" + Timer.Seconds.ToString("00");
      }
    }
  }

  public void GetRankingSuccess(string success)
  {
    Web.GetRankingSuccess = null;
    Web.GetRankingFail = null;
    tryConsult = 0;
    startTime = Time.time;
    JSONNode n = JSON.Parse(success);
    currentWeek = n["tournament"]["week"].AsInt;
    lastWeek = currentWeek - 1;
    // A stored week that differs from the server's week (1 when nothing is stored) marks a new
    // tournament. Every frame is then reset, the finish notice shown, the new week saved and
    // rewards requested.
    int cur = CryptoPlayerPrefs.GetInt("CurrentWeekTournaments", 1);
    if (cur != currentWeek)
    {
      foreach (var f in Frames)
      {
        f.ResetTournament();
        f.Setup();
      }
      UIHiding.Show("txFinishedTournament", UIHiding.Type.FinishTournament);
      CryptoPlayerPrefs.SetInt("CurrentWeekTournaments", currentWeek);

      Web.GetRewardsSuccess += GetRewardsSuccess;
      Web.GetRewardsFail += GetRewardsFail;
      Web.GetMyRewards();
    }

    currentFrame.UpdateRankingSuccess(success);

    // Slashes are turned into dots so the server dates match the dd.MM.yyyy HH:mm:ss pattern
    // parsed below.
    _thisTime = n["tournament"]["currentDate"].Value.Replace('/', '.');
    _endTime = n["tournament"]["finishDate"].Value.Replace('/', '.');
    endTime = DateTime.ParseExact(_endTime, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
    thisTime = DateTime.ParseExact(_thisTime, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
    CanPlayTournament = true;
    runningTime = true;

    UIManager.Loader(false);
    CleanMemory();
    Debug.Log("Tournament ranking " + currentFrame.Data.name + ": " + success);
  }

  void GetRankingFail(string error)
  {
    // Allows four retries, five requests in all, before clearing the handlers and offering a
    // reconnect that calls Start.
    if (tryConsult < 4)
    {
      Web.GetRanking(int.MinValue, currentFrame.serieNumber, 1, 50);
      tryConsult++;
    }
    else
    {
      Web.GetRankingSuccess = null;
      Web.GetRankingFail = null;
      UIManager.Loader(false);
      WebConnection.Show(Start);
      Debug.Log("Current Ranking Fail " + error);
    }

  }

  void GetLastRankingSuccess(string success)
  {
    Web.GetRankingSuccess = null;
    Web.GetRankingFail = null;
    tryConsult = 0;
    currentFrame.UpdatePreviousWeekSuccess(success);

    UIManager.Loader(false);
    CleanMemory();

    Debug.Log("Tournament last ranking " + currentFrame.Data.name + ": " + success);
  }

  void GetLastRankingFail(string error)
  {
    if (tryConsult < 4)
    {
      Web.GetRanking(lastWeek, currentFrame.serieNumber, 1, 50);
      tryConsult++;
    }
    else
    {
      Web.GetRankingSuccess = null;
      Web.GetRankingFail = null;
      WebConnection.Show(OnLastRankingConsult);
      UIManager.Loader(false);
      tryConsult = 0;
    }
    Debug.Log("Last Ranking Fail " + error);
  }

  void GetRewardsSuccess(string success)
  {
    Web.GetRewardsSuccess = null;
    Web.GetRewardsFail = null;

    List<UIFinishTournament.Reward> rewards = new List<UIFinishTournament.Reward>();
    JSONNode n = JSON.Parse(success);
    // Reads rewards by index until an index returns null.
    for (int i = 0; n["rewards"][i] != null; i++)
    {
      UIFinishTournament.Reward rw = new UIFinishTournament.Reward { id = n["rewards"][i]["id"].Value, serie = n["rewards"][i]["serie"].AsInt, position = n["rewards"][i]["position"].AsInt };
      rewards.Add(rw);
    }
    // The finish popup opens only if at least one reward came back.
    if (rewards.Count > 0)
      finisTournament.Show(rewards);

    Debug.Log("My rewards success! " + success);
  }
  void GetRewardsFail(string error)
  {
    if (tryConsult < 4)
    {
      Web.GetMyRewards();
      tryConsult++;
    }
    else
    {
      Web.GetRewardsSuccess = null;
      Web.GetRewardsFail = null;
    }
    Debug.Log("My Rewards Fail " + error);
  }
  #endregion

  #region " Instantiate Send Method "
  public static void SendTime(float time)
  {
    if (string.IsNullOrEmpty(CupsManager.InfoTrack.id))
    {
      Debug.Log("You aren't in tournament");
      return;
    }
    totalTime = time;
    float bestTime;
    // With no stored best the default is float.MaxValue, so the first time sent for a track always
    // qualifies.
    bestTime = CryptoPlayerPrefs.GetFloat(CupsManager.InfoTrack.id + "-SerieTime", float.MaxValue);

    // Only a strictly better time is sent. The best is saved in SendScoreSuccess rather than here,
    // so a send that fails every try leaves the old best in place.
    if (totalTime < bestTime)
    {
      Web.SendScoreSuccess += SendScoreSuccess;
      Web.SendScoreFail += SendScoreFail;
      Web.SendScore(CupsManager.InfoTrack.SerieNumber, totalTime);
    }
  }

  /// <summary>
  /// Static so the retry and success handlers use the last time passed to SendTime.
  /// </summary>
  static float totalTime;
  static int sendTries = 0;
  static void SendScoreSuccess(string success)
  {
    Web.SendScoreSuccess = null;
    Web.SendScoreFail = null;
    sendTries = 0;
    CryptoPlayerPrefs.SetFloat(CupsManager.InfoTrack.id + "-SerieTime", totalTime);
    Debug.Log(CupsManager.InfoTrack.id + ": Sended Score Success!! " + success);
  }

  static void SendScoreFail(string error)
  {
    if (sendTries < 4)
    {
      Web.SendScore(CupsManager.InfoTrack.SerieNumber, totalTime);
      sendTries++;
    }
    else
    {
      Web.SendScoreSuccess = null;
      Web.SendScoreFail = null;
      sendTries = 0;
    }
    Debug.Log(CupsManager.InfoTrack.id + ": Sended Score Fail... " + error);
  }
  #endregion

  #region " Instantiate Swipe Methods "
  public void MoveLeft()
  {
    if (index <= 0)
      return;
    index--;
    MoveOn(tournamentList.transform.GetChild(index));
  }

  public void MoreRight()
  {
    if (index >= tournamentList.transform.childCount - 1)
      return;
    index++;
    MoveOn(tournamentList.transform.GetChild(index));
  }

  void MoveOn(Transform tourn)
  {
    tournamentList.CenterOn(tourn);
    tournamentList.index = index;
    currentFrame = tourn.GetComponent<UITournament>();

    // Handlers are cleared before adding, so only this manager's pair is subscribed for the
    // request.
    if (!currentFrame.CanPlayTournament)
    {
      Web.GetRankingSuccess = null;
      Web.GetRankingFail = null;
      Web.GetRankingSuccess += GetRankingSuccess;
      Web.GetRankingFail += GetRankingFail;
      Web.GetRanking(int.MinValue, currentFrame.serieNumber, 1, 50);
      UIManager.Loader(true);
    }
    // Each arrow is disabled at its end of the list.
    btnSwipeLeft.enabled = index > 0;
    btnSwipeRight.enabled = index < tournamentList.transform.childCount - 1;
  }
  #endregion

  void CleanMemory()
  {
    GC.Collect();
    Resources.UnloadUnusedAssets();
  }

  public static string TimeFormat(TimeSpan timeToConvert)
  {
    // Hours are dropped, so 1 h 2 min 5.042 s formats as 02:05:042.
    string mn = timeToConvert.Minutes.ToString("00");
    string sc = timeToConvert.Seconds.ToString("00");
    string ml = timeToConvert.Milliseconds.ToString("000");

    return mn + ":" + sc + ":" + ml;
  }
}
