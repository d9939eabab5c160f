/*
 * Turns each swatter hit report into a score popup and a running total. Start subscribes PopUp to
 * Swatter_2.OnHit. PopUp builds a label whose headline depends on how many flies were hit and
 * colours it from textColors. It then moves the popup to the swatter and triggers the PopUp
 * animation. The static reference lets the game-over screen read totalScore.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScorePopUp : MonoBehaviour
{
    public int totalScore = 0;
    [SerializeField] private Swatter_2 swatter;
    [SerializeField] private TextMeshProUGUI text, scoreTitle;
    [SerializeField] private List<Color> textColors;
    [SerializeField] private int insectScore;
    Animator anim;
    public static ScorePopUp scorePopUp;
    private void Awake()
    {
        scorePopUp = this;
    }

    void Start()
    {
        anim = GetComponent<Animator>();
        swatter.OnHit += PopUp;
    }
    void PopUp(int _hits)
    {
        string _txt = "";
        Color _color = new Color();
        
        // A swing with no hits falls into default, but the check below drops it; five or more hits
        // share the fifth colour, so textColors needs at least five entries.
        switch (_hits)
        {
            case 1:                
                _txt = "+" + (insectScore * _hits).ToString();
                _color = textColors[0];
            break;
            case 2:
                _txt = "دوتا! \n+" + (insectScore * _hits).ToString();
                _color = textColors[1];
            break;
            case 3:
                _txt = "سه تا! \n+" + (insectScore * _hits).ToString();
                _color = textColors[2];
            break;
            case 4:
                _txt = "چهارتا! \n+" + (insectScore * _hits).ToString();
                _color = textColors[3];
            break;
            case 5:
                _txt = "پنج‌تا!!! \n+" + (insectScore * _hits).ToString();
                _color = textColors[4];
            break;
            default:
                _txt = "اوهااااا!!!!!!! \n+" + (insectScore * _hits).ToString();
                _color = textColors[4];
            break;


        }
        if (_hits > 0)
        {
            text.text = _txt;
            text.color = _color;
            transform.position = swatter.transform.position;
            anim.SetTrigger("PopUp");
            // Each fly is worth insectScore, so three flies with insectScore 10 add 30.
            totalScore += _hits *  insectScore;
            scoreTitle.text = totalScore.ToString();
        }
    }

    void Update()
    {

    }
}
