/*
 * Runs an exercise where answers fly across the screen and the player taps the correct ones.
 * Initialize picks a random subset of correct and wrong answers, builds them under the launcher
 * and queues them; StartPlayingActivity starts the launcher. Taps arrive through OnAnswerCallback
 * and answers leaving the play area through OnAnswerOutOfBounds; both mark the answer done and
 * destroy it. ActivityUpdate ends the exercise with Victory once every answer is done.
 */
using UnityEngine;

public class LaunchedAnswerActivity : BaseActivity {

    public GameObject wrongPrefab;
    public AnswerLauncher answerLauncher;

    public LaunchedAnswerActivity() : base() {
    }

    public override void Awake() {
        base.Awake();

        // Answers already placed under this object in the scene join the launch queue alongside
        // the ones Initialize creates.
        LaunchedAnswerBehaviour[] queueableAnswers = GetComponentsInChildren<LaunchedAnswerBehaviour>();
        foreach (var answer in queueableAnswers) {
            answerLauncher.LoadAnswerForLaunch(answer);
        }
    }

    public override void OnAnswerCallback(params BaseAnswer[] behaviour) {
        Debug.Log("Answer");
        // Only a call with exactly one launched answer is handled; any other call is ignored.
        if (behaviour.Length == 1) {
            LaunchedAnswerBehaviour answerBehaviour = behaviour[0] as LaunchedAnswerBehaviour;

            if (answerBehaviour != null) {
                OnAnswerPressed(answerBehaviour);
            }
        }
    }

    /// <summary>
    /// A correct answer escaping counts as missed; a wrong one escaping costs nothing.
    /// </summary>
    public void OnAnswerOutOfBounds(LaunchedAnswerBehaviour behaviour) {
        if (behaviour.isCorrect) {
            MissedCorrectAnwer();
        }

        behaviour.SetAnswered();
        behaviour.PerformDeleteAnimation();
    }

    public override void Initialize(ActivityInfo info) {
        base.Initialize(info);

        LaunchedAnswerActivityInfo localInfo = info as LaunchedAnswerActivityInfo;

        questionText.text = localInfo.title;

        /*  Redimensiona a questionText do activity em função do tamanho da mesma; strings muito grandes estavam saindo da caixa.
            O número 20 foi escolhido observando a quantidade de caracteres nas outras activities que mantém o tamanho original
            da fonte. O tamanho padrão é 0,1 - se mudar, esse mudar o valor aqui.
        */
        if (questionText.text.Length > 20)
        {
            questionText.characterSize = 0.07f; 
        }

        // Requests are capped by what is available: asking for 5 correct answers with 3 listed
        // creates 3.
        int correctAmount = Mathf.Min(localInfo.correctAmount, localInfo.correctAnswers.Count);
        int wrongAmount = Mathf.Min(localInfo.wrongAmount, localInfo.wrongAnswers.Count);

        SpriteOrTextAnswer[] correctAnswers = localInfo.correctAnswers.ToArray();
        SpriteOrTextAnswer[] wrongAnswers = localInfo.wrongAnswers.ToArray();

        // Shuffling before taking the first N picks a different random subset each run.
        ActivityUtil.ShuffleArray<SpriteOrTextAnswer>(correctAnswers);
        ActivityUtil.ShuffleArray<SpriteOrTextAnswer>(wrongAnswers);

        for (int i = 0; i < correctAmount; i++) {
            CreateAnswer(correctAnswers[i], true);
        }

        for (int i = 0; i < wrongAmount; i++) {
            CreateAnswer(wrongAnswers[i], false);
        }

        // Counts only the answers created here, not those found in Awake.
        activityScore.totalElementsAmount = correctAmount + wrongAmount;
        gameObject.SetActive(true);
    }

    protected override void StartPlayingActivity() {
        //Answer Launcher ativado pelo readyGO
        answerLauncher.StartLaunching(GetComponentInParent<ActivityLevel>().readyGO);
    }

    protected override void ActivityUpdate() {
        bool activityOver = true;
        // Victory fires once, when every answer reports answered, whether tapped or missed.
        foreach (LaunchedAnswerBehaviour answer in answers) {
            if (!answer.HasBeenAnswered()) {
                activityOver = false;
            }
        }

        // If there are no answers at all, the loop never clears the flag and the exercise ends on
        // the first update.
        if (activityOver && state == ActivityState.PLAYING) {
            Victory();
        }
    }

    protected void CreateAnswer(SpriteOrTextAnswer answer, bool isCorrect) {
        LaunchedAnswerBehaviour behaviour;
        if (answer.isText) {
            behaviour = CreateTextAnswer(answer.text, answerLauncher.transform) as LaunchedAnswerBehaviour;
        } else {
            behaviour = CreateSpriteAnswer(answer.sprite, answerLauncher.transform) as LaunchedAnswerBehaviour;
        }

        behaviour.isCorrect = isCorrect;

        answerLauncher.LoadAnswerForLaunch(behaviour);
    }

    private void OnAnswerPressed(LaunchedAnswerBehaviour behaviour) {

        // Presses while the activity is inactive in the hierarchy are ignored and the answer stays
        // in play.
        if (gameObject.activeInHierarchy) {
            if (behaviour.isCorrect) {
                //Efeito comemorativo de certo
                AnsweredCorrect();
                // DontRequireReceiver lets this message go unhandled without an error.
                SendMessage("OnPressCorrectAnswer", behaviour.transform, SendMessageOptions.DontRequireReceiver);
            } else {
                // Wrong-answer feedback is spawned at the answer's position before the answer is
                // destroyed below.
                GameObject wrong = Instantiate(wrongPrefab) as GameObject;
                wrong.transform.position = behaviour.gameObject.transform.position;
                AnsweredWrong();
            }
            behaviour.SetAnswered();
            behaviour.PerformDeleteAnimation();
        }
    }
}
