using System.Collections;
using HelperSystem;
using UnityEngine;

namespace Cutscenes
{
    /// <summary>
    /// The opening of a new game. When it has played for duration seconds it reports
    /// HelperEventType.TutorialPhase1, which starts the tutorial; a loaded game skips it.
    /// </summary>
    public class NewGameCutscene : MonoBehaviour
    {
        [SerializeField]
        private float duration = 5f;
        /// <summary>
        /// The player in the cutscene; the player's own object when unset.
        /// </summary>
        [SerializeField]
        private Transform player;

        /// <summary>
        /// Where the player stands, from which the first tutorial step measures how far they
        /// walked.
        /// </summary>
        public Vector3 GetPlayerPosition()
        {
            if (player == null && PlayerStats.instance != null)
            {
                player = PlayerStats.instance.transform;
            }
            return player != null ? player.position : transform.position;
        }

        IEnumerator Start()
        {
            if (!MySingleton.isNewGame)
            {
                yield break;
            }
            yield return new WaitForSeconds(duration);
            if (SingletonMonoBehaviour<HelperController>.HasInstance && SingletonMonoBehaviour<HelperController>.Instance.EventListener != null)
            {
                SingletonMonoBehaviour<HelperController>.Instance.EventListener.ReportEvent(HelperEventType.TutorialPhase1);
            }
        }
    }
}
