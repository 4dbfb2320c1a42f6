/*
 * Runs the match flow: Start plays music, serves the puck and, after a multiplayer match, reports
 * its score. Goal counts every goal and starts a coroutine that pauses, then serves again. State
 * stops Goal from counting while a reset is under way.
 */
using System.Collections;
using UnityEngine;

public class GameplayMenu : MonoBehaviour
{
    public static GameplayMenu get;

    public VoidEvent OnGoal;
    public State State;
    private int score;

    private void Awake() => get = this;

    private void Start()
    {
        AudioManager.get.PlayMusic("Music");
        State = State.Playtime;
        ResetObjects();

        // Back from a tournament match: its result is reported and the game leaves multiplayer.
        if (AppSettings.IsMultiplayer)
        {
            AppSettings.IsMultiplayer = false;
            AppSettings.ReportScoreEvent?.Invoke(AppSettings.MultiplayerScore);
        }
    }

    private void Update()
    {
    }

    public void Goal(Players player)
    {
        // Further goals during the reset pause are ignored until the coroutine sets Playtime
        // again.
        if (this.State != State.Playtime)
            return;

        this.State = State.Goal;
        this.score++;
        StartCoroutine(ResetObjectsGoal());
    }

    private IEnumerator ResetObjectsGoal()
    {
        PuckTest.get.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        PuckTest.get.rigidbody.velocity = Vector3.zero;
        PuckTest.get.rigidbody.position = Vector3.zero;
        yield return new WaitForSeconds(1f);
        ResetObjects();
        yield return null;
        PuckTest.get.gameObject.transform.GetChild(0).gameObject.SetActive(true);
        State = State.Playtime;
    }

    public void ResetObjects()
    {
        // The serve side switches every two goals: a score of 0 or 1 gives 0 (even, AI side), and
        // a score of 2 or 3 gives 1 (odd, player side).
        if (IsOdd(score / 2))
            PuckTest.get.SpawnOnPlayerSide();
        else
            PuckTest.get.SpawnOnAISide();

        OnGoal?.Invoke();
    }

    private bool IsOdd(int value) => !(value % 2 == 0);

    void OnApplicationQuit()
    {
        PlayerPrefs.DeleteKey("AirHockeySelectedBet");
        PlayerPrefs.Save();
    }
}
