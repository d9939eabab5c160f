/*
 * Runs one round. A countdown appears in Persian digits, and a per-second event drives the tick
 * and beep sounds. Each kill event is counted, and the count is checked against the Waves list to
 * change fly speeds, add flies and revive them. Reaching the last wave's threshold ends in a win,
 * and running out of time ends in a loss. Awake sets the singleton before Start subscribes the
 * handlers. A static replay flag makes a reloaded scene start the next game at once.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    #region Visuals
    public static GameManager gameManager;
    public Action OnKillPerformed;
    [SerializeField] private List<FlyVisual> FlyVisuals;
    [SerializeField] private List<Fly_3> Flies;
    [SerializeField] private List<Wave> Waves;

    /// <summary>
    /// lastActiveFly is the index of the last fly started, with -1 meaning none; flyState cycles 1
    /// to 6 through GiveFlyState.
    /// </summary>
    int KillCount = 0, visualCounter = 0, lastActiveFly = -1, currentWave = 0, flyState = 1;
    private const int flyStateLimit = 7;

    /// <summary>
    /// Timer
    /// </summary>
    [SerializeField] TextMeshProUGUI TimerText;
    /// <summary>
    /// Timer_ is the starting number of seconds; Timer counts down from it.
    /// </summary>
    [SerializeField] float Timer_;
    [SerializeField] float Timer;
    public Action<int> OnTimeIsOver;
    Action<int> OnSecondPassed;
    public Action<bool> OnGameOver;
    System.TimeSpan timeSpan;
    float lastSecond;
    bool StopTimer = true;
    int counter = 0;
    [SerializeField] WatchTick ticktock, beep, music;
    SoundPlayer soundPlayer;
    /// <summary>
    /// Static, so it survives the scene reload in ResetScene; once a game has started, each later
    /// load starts a new game from Start.
    /// </summary>
    static bool replay;
    #endregion
    private void Awake()
    {
        gameManager = this;
    }
    void Start()
    {
        OnKillPerformed += KillPerformed;
        lastSecond = Timer = Timer_;
        soundPlayer = GetComponent<SoundPlayer>();
        OnSecondPassed += WatchSound;
        OnTimeIsOver += TimeOver;
        OnGameOver += GameOver;
        if (replay)
        {
            StartGame();
            CanvasManager.canvasManager.SwitchCanvas("GameMenu");
        }
    }
    void Update()
    {
        StopWatch();
    }
    public void StartGame()
    {
        ChangeWave();
        StopTimer = false;
        // Raising count 0 lets WatchSound compare the full round length against the sound periods
        // at once.
        OnSecondPassed(0);
        replay = true;
    }
    private void StopWatch()
    {
        if (StopTimer)
            return;

        timeSpan = System.TimeSpan.FromSeconds(Timer);

        // For example, Timer 65.25 shows 00:01:05.250; the leading 00 is a fixed field.
        var str = string.Format("00:{0:00}:{1:00}.{2:000}", timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds);
        TimerText.text = FarsiDigit.fd(str);
        // lastSecond lags behind Timer, and each whole second drained raises counter by one, so
        // counter counts elapsed seconds.
        if (lastSecond - Timer >= 1)
        {
            OnSecondPassed(++counter);
            lastSecond = Timer;
        }
        if (Timer > 0)
            Timer -= Time.deltaTime;
        else
        {
            // StopTimer makes this branch run only once; TimeOver ignores the argument.
            OnTimeIsOver(12345);
            StopTimer = true;
            TimerText.text = FarsiDigit.fd("00:00:00.000");
            OnSecondPassed(++counter);

        }
        
        
    }
    private void WatchSound(int _c)
    {
        // _t is the seconds left at this count; with Timer_ 30 and beep.period 5, a beep sounds at
        // 5, 4, 3, 2, 1 and 0 seconds left.
        float _t = Timer_ - _c;
        if (_t <= beep.period)
        {
            soundPlayer.PlaySound(beep.sound);
        }
        // isPlayed makes the ticking start only once; it stops at zero or on a win.
        if(!ticktock.isPlayed && _t <= ticktock.period)
        {
            soundPlayer.PlaySound(ticktock.sound);
            ticktock.isPlayed = true;
        }
        if(_t <= 0)
        {
            
            soundPlayer.StopSound(ticktock.sound);
            soundPlayer.PlaySound("timer");
        }
    }
    private void TimeOver(int a)
    {
        KillAllFlies();
        OnGameOver(false);
    }
    /// <summary>
    /// On a win, this stops the timer and the flies here; a loss comes from StopWatch, which stops
    /// the timer and, through TimeOver, the flies.
    /// </summary>
    private void GameOver(bool win)
    {
        CanvasManager.canvasManager.SwitchCanvas("GameOverMenu");
        GameOverCanvas _canvas = FindObjectOfType<GameOverCanvas>();
        
        if (win)
        {
            StopTimer = true;
            KillAllFlies();
            _canvas.StartCounting();
            soundPlayer.StopSound(ticktock.sound);
        }
        else
        {
            _canvas.Lose();
        }
    }
    void KillPerformed()
    {
        KillCount++;
        ChangeWave();
    }
    void ChangeWave()
    {
        // A wave applies only when the kill total equals its threshold exactly, so thresholds must
        // rise, and the first call from StartGame needs the first wave's killCount to be 0.
        if (KillCount == Waves[currentWave].killCount)
        {
            Wave _w = Waves[currentWave];

            // A zero or negative speed leaves the current animator speed unchanged.
            if (_w.flySpeed > 0)
                foreach (Fly_3 fly in Flies)
                    fly.SetFlySpeed(_w.flySpeed);
            if (_w.respawnSpeed > 0)
                foreach (Fly_3 fly in Flies)
                    fly.SetRespawnSpeed(_w.respawnSpeed);
            
            // Starts up to addFlies more flies in list order and stops at the end of Flies; with 5
            // flies, lastActiveFly 2 and addFlies 4, only indices 3 and 4 start.
            if (_w.addFlies > 0 && lastActiveFly < Flies.Count - 1)
            {
                for(int i = 0; i < _w.addFlies && lastActiveFly < Flies.Count - 1; i++)
                {
                    lastActiveFly++;
                    Flies[lastActiveFly].StartFlying();
                }
            }
            // Every active fly gets Revive, so flies killed during the last wave return together.
            for (int i = 0; i <= lastActiveFly; i++)
            {
                Flies[i].Revive();
            }
            // The last wave's threshold ends the game with a win instead of advancing.
            if(Waves.Count - 1 > currentWave)
            {
                currentWave++;
            }
            else
            {
                OnGameOver(true);
            }
            
        }
    }
    public FlyVisual GiveVisual(FlyVisual _currentVisual)
    {
        // Wraps before reading, so the index stays inside the list and visuals cycle in order.
        if (visualCounter == FlyVisuals.Count)
        {
            visualCounter = 0;
        }

        return FlyVisuals[visualCounter++];
    }
    public int GiveFlyState()
    {
        if (flyState < flyStateLimit)
        {
            return flyState++;
        }
        else
        {
            flyState = 1;
            return flyState++;
        }
    }
    void KillAllFlies()
    {
        foreach (Fly_3 f in Flies)
            f.StopFlying();
    }
    [System.Serializable]
    public class FlyVisual
    {
        public Color color;
        public Sprite icon;
        public bool inUse;

    }
    [System.Serializable]
    private struct Wave
    {
        public float flySpeed, respawnSpeed;
        /// <summary>
        /// killCount is the total number of kills at which this wave's changes apply.
        /// </summary>
        public int addFlies, killCount;
    }
    [System.Serializable]
    public struct WatchTick
    {
        public bool isPlayed;
        public string sound;
        /// <summary>
        /// period is the number of seconds left at or below which the sound plays.
        /// </summary>
        public float period;
    }
}
