using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows the result. On a win the score counts up from zero over duration seconds.
/// </summary>
public class GameOverCanvas : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI VictoryTitle;
    [SerializeField] private Image ScoreStrip;
    [SerializeField] private TextMeshProUGUI ScoreCounter;
    [SerializeField] private float duration;
    int totalScore;
    float lerp = 0; bool count = false;
    float score = 0;
    SoundPlayer soundPlayer;
    public void StartCounting()
    {
        count = true;
        soundPlayer.PlaySound("clap");

    }
    public void ResetScene()
    {
        // GameManager's static replay flag makes the reloaded scene start playing at once.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    void CountScore()
    {
        // Reads the total from ScorePopUp each frame, so the winning swing's points, added after the game ends, count.
        totalScore = ScorePopUp.scorePopUp.totalScore;
        lerp += Time.deltaTime / duration;
        // Lerp clamps at 1 and the cast truncates, so the count ends exactly at totalScore. For
        // example, 150 over 2 s shows 75 after 1 s.
        score = (int)(Mathf.Lerp(0, totalScore, lerp));
        ScoreCounter.text = score.ToString();
        ScoreStrip.fillAmount = score / totalScore;
        if(score == totalScore)
        {
            count = false;
        }
    }
    public void Lose()
    {
        ScoreStrip.gameObject.SetActive(false);
        VictoryTitle.text = "شما برنده نشدید :D";
        VictoryTitle.color = Color.red;
        soundPlayer.PlaySound("fail");
    }
    void Start()
    {
        soundPlayer = GetComponent<SoundPlayer>();
    }

    void Update()
    {
        if (count)
        {
            CountScore();
        }
    }
}
