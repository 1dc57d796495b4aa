/*
 * Seven seconds after the race ends, shows the results in Cups mode. Cars are sorted by race time,
 * and each one gets the points for its place, which are also saved through CupsManager. The
 * visible rows are filled through RankingUser, with the player's row coloured and marked by a
 * badge that shows the player's time. In any other mode it skips straight to OnComplete, which
 * hides the panel and raises GM.EndScore.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RankingGUI : MonoBehaviour
{
    [SerializeField] GameObject badge;
    [SerializeField] Text badgePoints;

    [SerializeField] RankingUser[] positions;

    [SerializeField] Color playerColor;
    [SerializeField] Color aiColor;

    /// <summary>
    /// Indexed by finishing place, so it needs at least as many entries as there are cars.
    /// </summary>
    [SerializeField] int[] points;
    [SerializeField] Animator anim;

    public void Setup()
    {
        GM.EndRace += OnEndrace;
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        GM.EndRace -= OnEndrace;
    }

    void OnEndrace()
    {
        Invoke("End", 7);
    }

    void End()
    {
        if (GT.Game != GT.TypeGame.Cups)
        {
            OnComplete();
            return;
        }
        gameObject.SetActive(true);


        var l = new List<Car>(GM.cars);
        // Ascending time order puts the fastest car at index 0, which therefore receives
        // points[0].
        l.Sort((x, y) => x.properties.time.CompareTo(y.properties.time));

        for (int i = 0; i < l.Count; i++)
        {
            var specCar = l[i];
            Color color = aiColor;
            string charName = specCar.properties.character;
            string charTime = Chronometer.GetTimeString(specCar.properties.time);

            if (specCar == GM.mainCar)
            {
                if (i < positions.Length)
                {
                    // The badge is moved onto the player's row with its local y set to 0. If the
                    // player finished below the last visible row, the badge is destroyed.
                    badge.transform.SetParent(positions[i].transform, false);
                    Vector3 pos = badge.transform.localPosition;
                    pos.y = 0;
                    badge.transform.localPosition = pos;
					badgePoints.text = charTime;
                    color = playerColor;
                }
                else
                    Destroy(badge);
                // The player's score is saved under "Me"; every other car's score is saved under
                // its character name.
                charName = "Me";
            }

            specCar.properties.points += points[i];
            CupsManager.SaveScore(charName, points[i]);
            // The player's final time is sent once, on the player's row.
            if (specCar == GM.mainCar)
                CupsManager.SendTime(GUIManager.finalTime);
            if (i < positions.Length)
            {
                positions[i].Configue(specCar.properties.character, color, charTime);
            }
		}
    }

    public void OnComplete()
    {
        gameObject.SetActive(false);
        if (GM.EndScore != null)
            GM.EndScore();
    }
}
