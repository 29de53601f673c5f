/*
 * Button handler in the reward scene that hands the claim to the compensation singleton and then
 * unloads the additive scene. It does nothing if no singleton exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Compensation
{
    public class CompensationUIController : MonoBehaviour
    {

        public void Btn_RecieveCompensation()
        {
            if (CompensationController.Instance == null)
                return;

            CompensationController.Instance.RecieveCompensation();

            SceneManager.UnloadScene("Wipe Reward");
        }
    }
}
