/*
 * Runs the start-of-game sequence once the player stats raise the player start event. Depending on
 * its flags, the sequence can stand the character up, play the camera intro and switch to first
 * person, show the sensitivity panel, and open the settings dialog. Each part waits for its
 * animation, camera or flag before the next one starts. Step panels are shown one at a time, and a
 * stored key decides whether they start at the beginning or past the end.
 */
using UnityEngine;
using System.Collections;

public class TutorialSystem : MonoBehaviour
{
    public GameObject sensetivityCanvas;
    public GameObject[] panels;

    public GameObject[] playerFirstDeativate;

    private static readonly string tutorialKey = "TUTORIAL";
    private int step;
    public bool isUpAtStart;
    public bool doTutorial;
    public bool setSence;

    public Animator animator
    {
        get
        {
            return Control.ThirdPersonUserControl.instance.m_Character.m_Animator;
        }
    }    

    public bool setSettings;

    private IEnumerator tutorial;

    /// <summary>
    /// The first run stores the key and starts at step 0. Later runs set the step to the panel
    /// count, which keeps NextStep from showing any panel.
    /// </summary>
    private void Start()
    {
        if(!PlayerPrefs.HasKey(tutorialKey))
        {
            step = 0;
            PlayerPrefs.SetInt(tutorialKey, 1);
        }
        else
        {
            step = panels.Length;
        }
    }

    private void Awake()
    {
        // Both cameras are turned off only when both exist.
        if(!SettingsController.Instance.TPCamera || !SettingsController.Instance.FPCamera)
            return;

        SettingsController.Instance.TPCamera.enabled = false;
        SettingsController.Instance.FPCamera.enabled = false;
    }

    private void OnEnable()
    {
        PlayerStats.playerStart += StartTutorial;
    }

    private void OnDisable()
    {
        PlayerStats.playerStart -= StartTutorial;
    }

    void StartTutorial()
    {
        SettingsController.Instance.TPCamera.enabled = false;
        SettingsController.Instance.FPCamera.enabled = false;
        StartCoroutine(Scripting());        
    }

    /// <summary>
    /// Advances by i only while the step is before the last panel, then shows just the panel at the
    /// new step and hides the others. With 3 panels and step 1, NextStep(1) shows panel 2, and
    /// later calls do nothing. With i equal to 0, it shows the current step's panel again.
    /// </summary>
    public void NextStep(int i)
    {
        if(step < panels.Length - 1)
        {
            step += i;
            foreach(GameObject panel in panels)
            {
                panel.SetActive(step < panels.Length ? panel == panels[step] : false);
            }
        }
    }

    IEnumerator Scripting()
    {        
        SettingsController.Instance.SetCamerasEnable(false);
        // Sensitivity setup runs only until the "setSence" key has been stored, which the settings
        // step does at its end.
        if(!PlayerPrefs.HasKey("setSence"))
        {
            setSence = true;
        }
        else
        {
            setSence = false;
        }
        if(isUpAtStart)
        {
            yield return StandUp();            
        }
        if(doTutorial)
        {
            yield return Tutorial();
        }
        if (setSence)
        {
            yield return SetSensetivity();
        }
        if(setSettings)
        {
            yield return SetSettings();
        }
    }

    bool sensetivityFlag = false;
    public void SetSensetivityFlag(bool state)
    {
        sensetivityFlag = state;
    }

    IEnumerator SetSensetivity()
    {
        InterfaceController.Instance.SetActivePanel(sensetivityCanvas);
        // Waits until SetSensetivityFlag(true) is called, then switches to panel 1.
        while(!sensetivityFlag)
        {
            yield return null;
        }
        InterfaceController.Instance.SetActivePanel(1);
    }

    bool settingsFlag = false;
    public void SetSettingsFlag(bool state)
    {
        settingsFlag = state;
    }

    IEnumerator SetSettings()
    {
        SettingsController.Instance.OpenDialog();
        // Stays in the settings dialog until SetSettingsFlag(true) is called.
        while(!settingsFlag)
        {
            yield return null;
        }

        PlayerPrefs.SetString("setSence", string.Empty);
    }

    IEnumerator StandUp()
    {
        Debug.LogWarning("StandUp");
        animator.SetBool("Start", true);
        SettingsController.Instance.SetCamerasEnable(false);
        InterfaceController.Instance.SetActivePanel(null);
        // Holds until the animator's base layer reaches the laying state, then clears the Start
        // bool.
        while(!animator.GetCurrentAnimatorStateInfo(0).IsName("laying"))
        {
            yield return null;
        }
        animator.SetBool("Start", false);
    }

    IEnumerator Tutorial()
    {
        Debug.LogWarning("Tutorial");
        SettingsController.Instance.TPCamera.enabled = true;

        // Fixed waits of 6 seconds, then 2 seconds after FirstPlayer is set on the camera
        // animator. The loop then turns the third-person camera off each frame until it stays off,
        // after which first person and panel 1 take over and the current step panel is shown.
        yield return new WaitForSeconds(6f);

        SettingsController.Instance.TPCamera.GetComponent<Animator>().SetBool("FirstPlayer", true);

        yield return new WaitForSeconds(2f);

        while(SettingsController.Instance.TPCamera.enabled)
        {
            yield return null;
            SettingsController.Instance.TPCamera.enabled = false;
        }

        SettingsController.Instance.FPCamera.enabled = true;
        InterfaceController.Instance.SetActivePanel(1);
        yield return null;
        NextStep(0);
    }
}
