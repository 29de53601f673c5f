/*
 * Drives a tutorial creature toward the player in a coroutine until its health reaches zero. On
 * each frame it finds the player by tag when needed, waits out a roar animation, and steers the
 * navmesh agent to the player. It also feeds its forward speed into the animator and turns
 * smoothly to face the player. As the distance shrinks, the game slows down in steps and finally
 * the player attack is triggered. After the loop, the time scale and the player attack animation
 * speed are restored and the dead state is set. Destroy stops and disables the agent and the
 * collider.
 */
using UnityEngine;
using System.Collections;

public class TutorialCreep_Scr : EnvironmentObject
{
    public Transform player;
    public Collider rigidCollider;
    public Animation creepAnim;
    public Animator creepAnimator;
    public Transform selfTrans;
    public NavMeshAgent navMesh;
    public GameObject[] dropPrafabs;
    public const float endTime = 0.05f;
    Vector3 oldPos;

    public IEnumerator IEUpdate()
    {
        creepAnimator.enabled = true;
        // The player attack animation runs at four times speed during the encounter and is reset
        // to 1 after the loop.
        PlayerAttack.instance.anim.speed = 4f;
        while (Health.Percents > 0)
        {
            yield return null;

            if (player == null)
            {
                if (GameObject.FindGameObjectWithTag("Player"))
                {
                    player = GameObject.FindGameObjectWithTag("Player").transform;
                }
                else
                {
                    continue;
                }
            }

            while (creepAnimator.GetCurrentAnimatorStateInfo(0).IsName("roar"))
            {
                yield return null;
            }
            navMesh.stoppingDistance = 0;
            if (navMesh.enabled)
            {
                navMesh.SetDestination(player.position);
            }

            // Speed comes from this frame's movement in local space: moving 0.02 forward over 0.01
            // unscaled seconds gives 2, clamped between 0 and the agent's speed.
            Vector3 differencePosition = transform.position - oldPos;
            oldPos = transform.position;
            differencePosition = transform.InverseTransformDirection(differencePosition);
            float speedFW = Mathf.Clamp(differencePosition.z / Time.unscaledDeltaTime, 0, navMesh.speed);

            // Lerp eases the animator's State parameter toward that speed instead of jumping to
            // it.
            creepAnimator.SetFloat("State", Mathf.Lerp(creepAnimator.GetFloat("State"), speedFW, Time.unscaledDeltaTime * 2f));
            float distance = Vector3.Distance(selfTrans.position, player.position);
            Quaternion oldRot = selfTrans.rotation;
            selfTrans.LookAt(player.position);
            selfTrans.rotation = Quaternion.Slerp(oldRot, selfTrans.rotation, Time.unscaledDeltaTime * 1f);
            // Distance bands, nearest first: under 3 triggers the player attack along the camera's
            // view. From 3 to 3.5 sets the time scale to endTime and makes the user control
            // aggressive. From 3.5 to 4 sets a quarter speed, and from 4 to 4.5 half speed. From
            // 4.5 to 5 fires the Jump trigger, and beyond 5 nothing changes.
            if (distance < 3)
            {
                PlayerAttack.instance.Attack(new Ray(Camera.main.transform.position, Camera.main.transform.forward));
            }
            else
                if (distance < 3.5f)
                {
                    Time.timeScale = endTime;
                    UserControl.Instance.SetAgresive(true);
                }
                else
                    if (distance < 4f)
                    {
                        Time.timeScale = 0.25f;
                    }
                    else
                        if (distance < 4.5f)
                        {
                            Time.timeScale = 0.5f;
                        }
                        else
                            if (distance < 5f)
                            {
                                creepAnimator.SetTrigger("Jump");
                            }
        }

        Time.timeScale = 1;
        PlayerAttack.instance.anim.speed = 1;

        Debug.LogError("LionDead");

        creepAnimator.SetBool("Dead", true);
    }

    public override bool Destroy()
    {
        if (gameObject.activeSelf)
        {
            if (GetComponent<NavMeshAgent>().enabled)
            {
                GetComponent<NavMeshAgent>().Stop();
            }
        }
        navMesh.Stop();
        navMesh.enabled = false;
        rigidCollider.enabled = false;
        return true;
    }
}
