/*
 * Releases queued answer objects one at a time, each from a random point in a rectangle around the
 * launcher with a random velocity, at random intervals. Answers are parked hidden through
 * LoadAnswerForLaunch, and nothing is launched until StartLaunching is called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AnswerLauncher : MonoBehaviour {

    public Vector2 minLaunchPosition;
    public Vector2 maxLaunchPosition;
    public Vector2 minLaunchSpeed;
    public Vector2 maxLaunchSpeed;

    public float minLaunchDelay = 1;
    public float maxLaunchDelay = 5;

    /// <summary>
    /// targetLaunchTime starts at 0, so the first launch happens on the first frame that allows
    /// one.
    /// </summary>
    protected float deltaSinceLastLaunch;
    protected float targetLaunchTime;
    protected float elapsedTime;
    protected bool isActive = false;
    protected int countDownTime = 5;

    protected GameObject readyGO;
    protected List<LaunchedAnswerBehaviour> loadedAnswers = new List<LaunchedAnswerBehaviour>();

    private void Update() {

        // elapsedTime counts from this component's first frame, not from StartLaunching.
        elapsedTime += Time.deltaTime;

        // Both branches launch the same way; with a readyGO object the launcher also waits until
        // elapsedTime passes countDownTime, 5 seconds by default.
        if (isActive) {
            if (readyGO == null) {
                if (deltaSinceLastLaunch >= targetLaunchTime && loadedAnswers.Count > 0) {
                    AudioManager.Instance.Play(AudioManager.Instance.Data.LaunchAnswer);

                    // Integer Random.Range excludes the maximum, so the index stays inside the
                    // list; removing the entry means each answer is launched once.
                    int index = UnityEngine.Random.Range(0, loadedAnswers.Count);
                    LaunchedAnswerBehaviour behaviour = loadedAnswers[index];
                    loadedAnswers.RemoveAt(index);
                    Launch(behaviour);

                    targetLaunchTime = UnityEngine.Random.Range(minLaunchDelay, maxLaunchDelay);
                    deltaSinceLastLaunch = 0;
                }

                deltaSinceLastLaunch += Time.deltaTime;
            } else if (elapsedTime > countDownTime) {
                if (deltaSinceLastLaunch >= targetLaunchTime && loadedAnswers.Count > 0) {
                    AudioManager.Instance.Play(AudioManager.Instance.Data.LaunchAnswer);

                    int index = UnityEngine.Random.Range(0, loadedAnswers.Count);
                    LaunchedAnswerBehaviour behaviour = loadedAnswers[index];
                    loadedAnswers.RemoveAt(index);
                    Launch(behaviour);

                    targetLaunchTime = UnityEngine.Random.Range(minLaunchDelay, maxLaunchDelay);
                    deltaSinceLastLaunch = 0;
                }

                deltaSinceLastLaunch += Time.deltaTime;
            }
        }
    }

    protected void Launch(LaunchedAnswerBehaviour behaviour) {

        Vector3 position = new Vector3(UnityEngine.Random.Range(minLaunchPosition.x, maxLaunchPosition.x), UnityEngine.Random.Range(minLaunchPosition.y, maxLaunchPosition.y), behaviour.transform.position.z);
        // Horizontal speed points toward the launcher's centre: an offset of x = -3 gives a
        // positive speed, x = 2 a negative one.
        Vector2 velocity = new Vector2(UnityEngine.Random.Range(minLaunchSpeed.x, maxLaunchSpeed.x) * (position.x < 0 ? 1 : -1), UnityEngine.Random.Range(minLaunchSpeed.y, maxLaunchSpeed.y));

        // The random offset is added to the launcher's world position, while z stays the answer's
        // own.
        behaviour.transform.position = position + new Vector3(transform.position.x, transform.position.y);
        behaviour.rigidbody.velocity = velocity;
        behaviour.gameObject.SetActive(true);
    }

    public void LoadAnswerForLaunch(LaunchedAnswerBehaviour answer) {
        loadedAnswers.Add(answer);
        answer.transform.position = transform.position;
        answer.gameObject.SetActive(false);
    }

    public void StartLaunching(GameObject readyGO) {
        this.readyGO = readyGO;
        isActive = true;
    }
}
