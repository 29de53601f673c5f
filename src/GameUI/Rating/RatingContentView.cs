/*
 * Fills one leaderboard row from a GetRatingInfo: a number, a name with a fallback, a score shown
 * as a duration or as a plain number, and a background tint.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Rating
{
    public class RatingContentView : MonoBehaviour
    {
        public Text playerNum;
        public Text playerLvl;
        public Text playerName;
        public Text playerRatingValue;

        public Image background;

        public void SetData(GetRatingInfo data)
        {
            SetData(data, Color.white);
        }

        public void SetData(GetRatingInfo data, Color c)
        {
            playerNum.text = data.level.ToString();
            playerLvl.text = string.Empty;
            // Empty or null names show as Noname.
            playerName.text = (!string.IsNullOrEmpty(data.userName)) ? data.userName : "Noname";

            var scoreText = string.Empty;
            // scoreType 2 treats the score as seconds and lists only the nonzero parts: 3725 gives
            // "1h:2m:5s".
            if (data.scoreType == 2)
            {
                TimeSpan time = TimeSpan.FromSeconds(data.score);

                if (time.Days > 0)
                {
                    scoreText += time.Days + "d:";
                }
                if (time.Hours > 0)
                {
                    scoreText += time.Hours + "h:";
                }
                if (time.Minutes > 0)
                {
                    scoreText += time.Minutes + "m:";
                }
                if (time.Seconds > 0)
                {
                    scoreText += time.Seconds + "s";
                }
            }
            else
            {
                // Other score types show the number, and a zero or negative score shows as 0.
                scoreText = data.score > 0 ? data.score.ToString() : "0";
            }
            playerRatingValue.text = scoreText;

            SetColors(c);
        }

        private void SetColors(Color c)
        {
            background.color = c;
        }
    }
}
